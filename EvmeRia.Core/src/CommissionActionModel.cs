/*
 * Records one action taken on an order by an operator, scoped by agent and site ids: who acted,
 * when, and a text description. Every field is nullable or a string with no initializer, so a new
 * instance is entirely null and readers must check each value. Unlike most models here, it is not
 * marked [Serializable].
 */
using System;
namespace EvmeRia.Core
{
	 	//CommissionAction
		public class CommissionActionModel
		{
        private Nullable<int> _agentsid;
        private Nullable<int> _siteid;
        private Nullable<int> _uid;
       
        private string _osn;
       
        private string _realname;
       
        /// <summary>
        /// Not stamped at creation, unlike the action times in the other log models; it stays null
        /// until assigned.
        /// </summary>
        private Nullable<DateTime> _actiontime;
       
        private string _actiondes;

        /// <summary>
        /// An empty public constructor; it sets nothing, so every field remains null.
        /// </summary>
        public CommissionActionModel()
        { }
        #region Model
        /// <summary>
        /// 服务商编号
        /// </summary>
        public Nullable<int> AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        /// <summary>
        /// 站点编号
        /// </summary>
        public Nullable<int> SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 用户编号
        /// </summary>
        public Nullable<int> UId
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 订单号
        /// </summary>
        public string Osn
        {
            set { _osn = value; }
            get { return _osn; }
        }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string RealName
        {
            set { _realname = value; }
            get { return _realname; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public Nullable<DateTime> ActionTime
        {
            set { _actiontime = value; }
            get { return _actiontime; }
        }
        /// <summary>
        /// 操作描述
        /// </summary>
        public string ActionDes
        {
            set { _actiondes = value; }
            get { return _actiondes; }
        }
        #endregion Model
    }
}
