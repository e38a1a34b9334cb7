/*
 * Carries one row linking a delivery area to its freight figures, identified by Eid and scoped by
 * SiteId and AgentsId. The class is marked [Serializable]. Every property is a plain accessor over
 * a field initialised to a non-null default: ints to 0, money values to 0.00M, strings to empty
 * and both timestamps to DateTime.Now at construction. The count and money pairs (FistCount with
 * FirstMoney, SecondCount with SecondMoney) and UniteMoney are stored as given, and no amount is
 * computed here.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 配送区域和运费的关系表 实体类
    /// </summary>
    [Serializable]
    public class ExpressDetailModel
    {
        private int _eid = 0;
        public int Eid
        {
            set { _eid = value; }
            get { return _eid; }
        }


         private int _siteid = 0;
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        private int _agentsid = 0;
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        private int _sendtyle = 0;
        public int SendTyle
        {
            set { _sendtyle = value; }
            get { return _sendtyle; }
        }
        private int _fistcount = 0;
        public int FistCount
        {
            set { _fistcount = value; }
            get { return _fistcount; }
        }
        /// <summary>
        /// Nullable, but it starts at 0.00M rather than null, so it is null only if a caller
        /// assigns null. 0.00M keeps a scale of two, so it formats as "0.00"; SecondMoney and
        /// UniteMoney start the same way.
        /// </summary>
        private decimal? _firstmoney = 0.00M;
        public decimal? FirstMoney
        {
            set { _firstmoney = value; }
            get { return _firstmoney; }
        }
        private int _secondcount = 0;
        public int SecondCount
        {
            set { _secondcount = value; }
            get { return _secondcount; }
        }
        private decimal? _secondmoney = 0.00M;
        public decimal? SecondMoney
        {
            set { _secondmoney = value; }
            get { return _secondmoney; }
        }
        private decimal? _unitemoney = 0.00M;
        public decimal? UniteMoney
        {
            set { _unitemoney = value; }
            get { return _unitemoney; }
        }
        /// <summary>
        /// DateTime.Now is read when each instance is constructed, so a fresh object already
        /// carries its local creation moment until overwritten. ModTime below does the same.
        /// </summary>
        private DateTime? _addtime = DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime? _modtime = DateTime.Now;
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }

        private string _title = "";
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }



        /// <summary>
        /// Starts false, so a newly built row is inactive until a caller sets it.
        /// </summary>
        private bool _isactive = false;
        public bool IsActive
        {
            set { _isactive = value; }
            get { return _isactive; }
        }


        private string _sendname = "";
        /// <summary>
        /// Sendname
        /// </summary>
        public string SendName
        {
            set { _sendname = value; }
            get { return _sendname; }
        }

        private string _estylename = "";
        public string EStyleName
        {
            get { return _estylename; }
            set { _estylename = value; }
        }

        private int _estyle = 0;
        public int EStyle
        {
            get { return _estyle; }

            set { _estyle = value; }

        }

        /// <summary>
        /// A plain stored count, set independently; nothing here keeps it in step with any actual
        /// set of areas.
        /// </summary>
        private int _areacount=0;
        public int AreaCount
        {
            get { return _areacount; }
            set { _areacount = value; }
        }
    }
}
