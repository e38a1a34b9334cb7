/*
 * Describes one member level: its UserRd number, agent and site scope, Title, LevelWeight, Avatar,
 * Turnover, TradingTimes, VipPrice and timestamps. The class is serializable. Title starts at a
 * fixed placeholder text, Turnover and TradingTimes at -1 and VipPrice at 0. The two non-nullable
 * timestamps have no initialiser, so they start at DateTime.MinValue.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 会员等级表
    /// </summary>
    [Serializable]
    public class User_RanksModel
    {
        private int _userrd;
        /// <summary>
        /// 会员等级编号
        /// </summary>
        public int UserRd
        {
            set { _userrd = value; }
            get { return _userrd; }
        }
        private int _agentsid;
        /// <summary>
        /// 代理商ID
        /// </summary>
        public int AgentsID
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        private int _siteid;
        /// <summary>
        /// 站点ID
        /// </summary>
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// Has a non-null default text, so code testing for null never sees an unset title.
        /// </summary>
        private string _title = "暂无等级";
        /// <summary>
        /// 等级名称
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        private int _levelweight;
        /// <summary>
        /// 等级权重
        /// </summary>
        public int LevelWeight
        {
            set { _levelweight = value; }
            get { return _levelweight; }
        }
        private string _avatar;
        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar
        {
            set { _avatar = value; }
            get { return _avatar; }
        }
        /// <summary>
        /// Starts at -1, not 0, and TradingTimes below does the same. A check such as Turnover
        /// &gt;= 0 tells set from unset only while real values are never negative.
        /// </summary>
        private decimal _turnover = -1;
        /// <summary>
        /// 等级营业额
        /// </summary>
        public decimal Turnover
        {
            set { _turnover = value; }
            get { return _turnover; }
        }
        private int _tradingtimes = -1;
        /// <summary>
        /// 交易次数
        /// </summary>
        public int TradingTimes
        {
            set { _tradingtimes = value; }
            get { return _tradingtimes; }
        }
        private decimal _vipprice = 0;
        /// <summary>
        /// vip价格
        /// </summary>
        public decimal VipPrice
        {
            set { _vipprice = value; }
            get { return _vipprice; }
        }
        /// <summary>
        /// A non-nullable DateTime with no initialiser, so it starts at DateTime.MinValue rather
        /// than the current time, unlike the models that initialise to DateTime.Now.
        /// </summary>
        private DateTime _addtime;
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime _modtime;
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
    }

}
