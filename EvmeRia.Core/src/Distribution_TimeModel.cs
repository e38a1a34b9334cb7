/*
 * Holds one delivery time scheme for a merchant's site. It covers the scheme's name and enabled
 * flag, delivery and slot-selection settings, buffer and effective times, a daily start and end
 * window kept as strings, and a preset or custom week choice. Each property only wraps its field.
 * The initializers make every nullable int start at 0 rather than null and every string start
 * empty, so a fresh object reads defined values. AddTime is stamped when the instance is
 * constructed.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分销时间方案
    /// </summary>
    [Serializable]
   public class Distribution_TimeModel
    {
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public Distribution_TimeModel()
        { }

        #endregion Constructors

        #region Model

        /// <summary>
        /// 时间方案Id
        /// </summary>
        
        private int _tid;
        /// <summary>
        /// Tid has no initializer, so it reads zero until assigned.
        /// </summary>
        public int Tid { get { return _tid; } set { _tid = value; } }
        /// <summary>
        /// 商户编号
        /// </summary>
        private int _agentsid = 0;
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        private int _siteid = 0;
        /// <summary>
        /// 站点Id
        /// </summary>
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 方案名称
        /// </summary>
        private string _name = "";
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// A new scheme starts disabled.
        /// </summary>
        private bool _isenable = false;
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get { return _isenable; } set { _isenable = value; } }

        private int? _distributiontype = 0;
        /// <summary>
        /// 配送方式
        /// </summary>
        public int? DistributionType { get { return _distributiontype; } set { _distributiontype = value; } }

        private int? _timeslotway = 0;
        /// <summary>
        /// 时间选择方式
        /// </summary>
        public int? TimeSlotWay { get { return _timeslotway; } set { _timeslotway = value; } }

        /// <summary>
        /// BufferTime and EffectiveTime are nullable ints with no unit expressed in code. Both
        /// start at 0 rather than null.
        /// </summary>
        private int? _buffertime = 0;
        /// <summary>
        /// 安排配送缓冲时间（要设置成实际时间）
        /// </summary>
        public int? BufferTime { get { return _buffertime; } set { _buffertime = value; } }

        private int? _effectivetime = 0;
        /// <summary>
        /// 发货时间有效
        /// </summary>
        public int? EffectiveTime { get { return _effectivetime; } set { _effectivetime = value; } }

        private int? _nextdayservice = 0;
        /// <summary>
        /// 是否关闭次日达
        /// </summary>
        public int? NextDayService { get { return _nextdayservice; } set { _nextdayservice = value; } }

        /// <summary>
        /// The window start and end are free-form strings. Nothing here checks their format or that
        /// the start comes before the end.
        /// </summary>
        private string _daystarttime = "";
        /// <summary>
        /// 发货时间有效开始时间
        /// </summary>
        public string DayStartTime { get { return _daystarttime; } set { _daystarttime = value; } }

        private string _dayendtime = "";
        /// <summary>
        /// 发货时间有效结束时间
        /// </summary>
        public string DayEndTime { get { return _dayendtime; } set { _dayendtime = value; } }

        /// <summary>
        /// WeekWay selects between PresetWeek and CustomWeek, but both strings are stored
        /// regardless of which one is selected.
        /// </summary>
        private int? _weekway = 0;
        /// <summary>
        /// 周选择方式（0预设、1自定义）
        /// </summary>
        public int? WeekWay { get { return _weekway; } set { _weekway = value; } }

        private string _presetweek = "";
        /// <summary>
        /// 预设的周选择
        /// </summary>
        public string PresetWeek { get { return _presetweek; } set { _presetweek = value; } }

        private string _customweek="";
        /// <summary>
        /// 自定义的周选择
        /// </summary>
        public string CustomWeek { get { return _customweek; } set { _customweek = value; } }

        private int? _displayorder=0;
        /// <summary>
        /// 显示顺序
        /// </summary>
        public int? DisplayOrder { get { return _displayorder; } set { _displayorder = value; } }

        /// <summary>
        /// AddTime has no summary. It defaults to the local time at construction.
        /// </summary>
        private DateTime? _addtime = DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        #endregion Model

    }
}
