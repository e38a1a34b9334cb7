/*
 * Records one manual change to a distributor's commission: the amounts before and after, the
 * change itself, when and why, and who made it from which address. The three money fields are
 * independent nullable decimals, and none is computed from the others. No field has an
 * initializer, so a new log is entirely null, including AdjustTime.
 */
using System;
namespace EvmeRia.Core
{
	 	//DistriCommissionAdjustLog
		public class DistriCommissionAdjustLogModel
    {

        #region Model
        /// <summary>
        /// A string key with no default, so a new entry has no code until one is assigned.
        /// </summary>
        private string _logcode;
        private Nullable<int> _siteid;
        private Nullable<int> _agentsid;
        private string _usercode;
        private string _distributorcode;
        /// <summary>
        /// The before, after and change amounts are not tied together here. For example, setting
        /// BeforeAdjust to 100 and AdjustMoney to -20 leaves AfteAdjust null, not 80, until it is
        /// assigned.
        /// </summary>
        private Nullable<decimal> _beforeadjust;
        private Nullable<decimal> _afteadjust;
        private Nullable<decimal> _adjustmoney;
        /// <summary>
        /// Not stamped at construction, unlike CommissionLogsModel.ActionTime, so it stays null
        /// unless set.
        /// </summary>
        private Nullable<DateTime> _adjusttime;
        private string _adjustreason;
        /// <summary>
        /// Operator holds a name string, while OperatorId holds the numeric id. They are set
        /// separately, and nothing here keeps them consistent.
        /// </summary>
        private string _operator;
        private Nullable<int> _operatorid;
        /// <summary>
        /// The field is named _operip, while the property below is OpperIP. Callers see only the
        /// property's spelling.
        /// </summary>
        private string _operip;
        /// <summary>
        /// 日志编号
        /// </summary>
        public string LogCode
        {
            set { _logcode = value; }
            get { return _logcode; }
        }
        /// <summary>
        /// 站点
        /// </summary>
        public Nullable<int> SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 服务商
        /// </summary>
        public Nullable<int> AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        /// <summary>
        /// 用户标识
        /// </summary>
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        /// <summary>
        /// 分销商标识
        /// </summary>
        public string DistributorCode
        {
            set { _distributorcode = value; }
            get { return _distributorcode; }
        }
        /// <summary>
        /// 调整前佣金
        /// </summary>
        public Nullable<decimal> BeforeAdjust
        {
            set { _beforeadjust = value; }
            get { return _beforeadjust; }
        }
        /// <summary>
        /// 调整后佣金
        /// </summary>
        public Nullable<decimal> AfteAdjust
        {
            set { _afteadjust = value; }
            get { return _afteadjust; }
        }
        /// <summary>
        /// 调整金额
        /// </summary>
        public Nullable<decimal> AdjustMoney
        {
            set { _adjustmoney = value; }
            get { return _adjustmoney; }
        }
        /// <summary>
        /// 调整时间
        /// </summary>
        public Nullable<DateTime> AdjustTime
        {
            set { _adjusttime = value; }
            get { return _adjusttime; }
        }
        /// <summary>
        /// 调整原因
        /// </summary>
        public string AdjustReason
        {
            set { _adjustreason = value; }
            get { return _adjustreason; }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator
        {
            set { _operator = value; }
            get { return _operator; }
        }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public Nullable<int> OperatorId
        {
            set { _operatorid = value; }
            get { return _operatorid; }
        }
        /// <summary>
        /// 操作IP
        /// </summary>
        public string OpperIP
        {
            set { _operip = value; }
            get { return _operip; }
        }
        #endregion Model
    }
}
