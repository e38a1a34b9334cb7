/*
 * Holds a refund password entry for a user, scoped by site and merchant, with a DayTimes counter
 * and timestamps. Properties only pass values to and from their fields.
 */
using System;
namespace EvmeRia.Core
{
	/// <summary>
    /// 退款密码管理
	/// </summary>
    [Serializable]
	public class RefundpasswordModel
	{


		#region Model
		private int _id;
		/// <summary>
		/// SiteId is nullable but starts at 0, so it is null only when a caller assigns null.
		/// </summary>
		private int? _siteid= 0;
		private int _agentsid=0;
		private int _userid=0;
		/// <summary>
		/// PassWord starts with a preset non-empty string, and both timestamps are set to the local
		/// time at construction.
		/// </summary>
		private string _password="1234";
		private int _daytimes=0;
		private DateTime _addtime=DateTime.Now;
		private DateTime _modtime=DateTime.Now;
		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public int? SiteId
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		public int UserId
		{
			set{ _userid=value;}
			get{return _userid;}
		}
		public string PassWord
		{
			set{ _password=value;}
			get{return _password;}
		}
		public int DayTimes
		{
			set{ _daytimes=value;}
			get{return _daytimes;}
		}
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		public DateTime ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		#endregion Model

	}
}
