/*
 * Holds one distributor activity log entry: its code, the operator and user involved, a numeric
 * action type with a description, the time and the source address. All fields are nullable or
 * strings with no initializer, so everything starts null. ActionType is an int?, while
 * DistributorLogTypeText.GetText takes an int. A caller must unwrap it first, and reading .Value
 * on a null ActionType throws InvalidOperationException.
 */
using System;
namespace EvmeRia.Core
{
    //DistributorLogModel 
    public class DistributorLogModel
    {

        #region Model
        private string _logcode;
        private Nullable<int> _agentsid;
        private Nullable<int> _siteid;
        private Nullable<int> _uid;

        private string _operator;
        /// <summary>
        /// 操作类型
        /// </summary>
        private Nullable<int> _actiontype;
        /// <summary>
        /// 操作描述
        /// </summary>
        private string _actiondes;
        /// <summary>
        /// 操作时间
        /// </summary>
        private Nullable<DateTime> _actiontime;
        /// <summary>
        /// 操作IP
        /// </summary>
        private string _opperip;
        /// <summary>
        /// 日志编码
        /// </summary>
        public string LogCode
        {
            set { _logcode = value; }
            get { return _logcode; }
        }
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
        /// 操作人
        /// </summary>
        public string Operator
        {
            set { _operator = value; }
            get { return _operator; }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public Nullable<int> ActionType
        {
            // Nullable, so a log written without a type reads null rather than any value from the
            // type list.
            set { _actiontype = value; }
            get { return _actiontype; }
        }
        /// <summary>
        /// 操作描述
        /// </summary>
        public string ActionDes
        {
            set { _actiondes = value; }
            get { return _actiondes; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public Nullable<DateTime> ActionTime
        {
            // Not set at construction; it stays null until assigned.
            set { _actiontime = value; }
            get { return _actiontime; }
        }
        /// <summary>
        /// 操作IP
        /// </summary>
        public string OpperIP
        {
            set { _opperip = value; }
            get { return _opperip; }
        }
        #endregion Model

    }
}
