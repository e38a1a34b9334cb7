using System;
namespace EvmeRia.Core
{
	/// <summary>
	/// 提现操作主表
	/// </summary>
    [Serializable]
	public class ExtractActionsModel
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ExtractActionsModel()
		{}
		#region attribute
		private string _extractactionscode;
		private int _agentsid=0;
		private int _siteid=0;
		/// <summary>
		/// CommissionCashCode and UserCode default to the string "0", not null. An unset value has
		/// to be recognised by comparing with "0".
		/// </summary>
		private string _commissioncashcode="0";
		private string _usercode="0";
		private string _operationname;
		private string _operationdes;
		/// <summary>
		/// OperationIdentity holds "1" or "2" as text, per its comment. It starts as an empty
		/// string rather than null.
		/// </summary>
		private string _operationidentity="";
		/// <summary>
		/// StatusId starts at 0, which is not one of the listed status codes 1 to 6.
		/// </summary>
		private Nullable<int> _statusid=0;
		private Nullable<DateTime> _addtime=DateTime.Now;
		
		/// <summary>
		/// 操作编号
		/// </summary>
		public string ExtractActionsCode{ get{ return _extractactionscode;} set{_extractactionscode=value;} }
		/// <summary>
		/// 商户编号
		/// </summary>
		public int AgentsId{ get{ return _agentsid;} set{_agentsid=value;} }
		/// <summary>
		/// 站点编号
		/// </summary>
		public int SiteId{ get{ return _siteid;} set{_siteid=value;} }
		/// <summary>
		/// 操作分销佣金提现编码
		/// </summary>
		public string CommissionCashCode{ get{ return _commissioncashcode;} set{_commissioncashcode=value;} }
		/// <summary>
		/// 前台用户唯一标识:UserCode+店铺唯一标识(AgentsCode) +店铺顶级标识(TopAgentId)  为唯一
		/// </summary>
		public string UserCode{ get{ return _usercode;} set{_usercode=value;} }
		/// <summary>
		/// 操作之名称（如提现、佣金转入、购物支付等）
		/// </summary>
		public string OperationName{ get{ return _operationname;} set{_operationname=value;} }
		/// <summary>
		/// 操作标识（1：减少，2：增加）
		/// </summary>
		public string OperationIdentity{ get{ return _operationidentity;} set{_operationidentity=value;} }
		/// <summary>
		/// 操作状态（1.操作成功，2.待处理，3.操作失败，4.退回，5.已取消，6.已完成）
		/// </summary>
		public Nullable<int> StatusId{ get{ return _statusid;} set{_statusid=value;} }
		/// <summary>
		/// 操作描述
		/// </summary>
		public string OperationDes{ get{ return _operationdes;} set{_operationdes=value;} }
		/// <summary>
		/// 添加时间
		/// </summary>
		public Nullable<DateTime> AddTime{ get{ return _addtime;} set{_addtime=value;} }

		#endregion
    };
}
