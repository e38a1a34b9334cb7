/*
 * Carries one recorded action on an order as plain mutable state: the order number, a courier
 * number and name, a numeric action type, a text description and a time. Each property is a bare
 * get/set pair with no checks. Because the class is [Serializable], field-based serializers record
 * the private field names, so renaming a field changes that stored shape.
 */
using System;

namespace EvmeRia.Core
{
	/// <summary>
	/// 订单操作历史记录实体
	/// </summary>
    [Serializable]
	public class OrderActionsModel
	{
		private string _acode;
		private int _agentsid;
		private int _siteid;
        private string _osn;
        private string _realname;
        private string _expressno;
        private string _expressname;
        private int _actiontype = 0;
        private string _actiondes;
        /// <summary>
        /// Taken from the local clock when the object is built and kept until reassigned.
        /// </summary>
        private DateTime _actiontime = DateTime.Now;
        public OrderActionsModel()
        { }
        #region Model
		
		public string ACode
		{
			set{ _acode=value;}
			get{return _acode;}
		}
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		public int SiteID
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
        public string OSN
        {
            set { _osn = value; }
            get { return _osn; }
        }
		public string RealName
		{
			set{ _realname=value;}
			get{return _realname;}
		}
		public string ExpressNo
		{
			set{ _expressno=value;}
			get{return _expressno;}
		}
		public string ExpressName
		{
			set{ _expressname=value;}
			get{return _expressname;}
		}
		public int ActionType
		{
			set{ _actiontype=value;}
			get{return _actiontype;}
		}
		public string ActionDes
		{
			set{ _actiondes=value;}
			get{return _actiondes;}
		}
		public DateTime ActionTime
		{
			set{ _actiontime=value;}
			get{return _actiontime;}
		}

		#endregion Model

	}
}
