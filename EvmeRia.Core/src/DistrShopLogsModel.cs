/*
 * Holds one distributor-shop registration log record as a serializable set of properties. Each
 * property passes straight through to its private field without validation. The field initializers
 * give a new instance a site id of zero, a creation time taken when it is constructed and a
 * registration mode of 200. The action fields stay null until they are set. No member depends on
 * another, so the properties can be set in any order.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分销商注册日志表
    /// </summary>
    [Serializable]
    public class DistrShopLogsModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DistrShopLogsModel()
        { }
        #region attribute
        private int _agentsid;
        private int _siteid = 0;
        private string _distributorcode;
        private string _pardentshopname;
        /// <summary>
        /// Set from the local clock when the object is constructed, not when it is saved, so an
        /// instance built early and stored later keeps the earlier time. Assigning null clears it.
        /// </summary>
        private System.Nullable<System.DateTime> _createtime = System.DateTime.Now;
        /// <summary>
        /// Defaults to 200, the mode that the DistrRegMode summary describes as disallowing both
        /// bound-code and on-site registration. Set_DistrShopModel uses the same default for its
        /// non-nullable counterpart.
        /// </summary>
        private System.Nullable<int> _distrregmode = 200;
        private string _mobile;
        private string _username;
        private string _openid;
        /// <summary>
        /// ActionType and ActionTime have no initializer, unlike CreateTime, and start as null.
        /// </summary>
        private Nullable<int> _actiontype;
        private Nullable<DateTime> _actiontime;
        private string _actiondes;
        private string _opperip;



        /// <summary>
        /// 商户ID
        /// </summary>
        public int Agentsid
        {
            get { return _agentsid; }
            set { _agentsid = value; }
        }
        /// <summary>
        /// 站点Id
        /// </summary>
        public int SiteId
        {
            get { return _siteid; }
            set { _siteid = value; }
        }
        /// <summary>
        /// 商户店铺名
        /// </summary>
        public string DistributorCode
        {
            get { return _distributorcode; }
            set { _distributorcode = value; }
        }
        /// <summary>
        /// 商户上级店铺名
        /// </summary>
        public string PardentShopName
        {
            get { return _pardentshopname; }
            set { _pardentshopname = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.Nullable<System.DateTime> CreateTime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }
        /// <summary>
        /// 注册方式：0:两个都不限制；99:允许扫商家绑定码注册；100:允许主动找分销员现场注
        /// 册；200：都不允许，但允许独立注册（也就是链接是全链接的那个）
        /// 注意：如果同时开启两种方式注册，则需要一个总开关：IsOpenReg来控制其总开关，否则当IsOpenReg=0时需要密钥，也
        /// 就是目前支持三种方式，总开关是关闭，直接在点击下级小店注册使用密钥注册，总开关是开启，则用商家绑定码注
        /// 册，允许主动找分销员现场注册这两种方式。
        /// </summary>
        public System.Nullable<int> DistrRegMode
        {
            get { return _distrregmode; }
            set { _distrregmode = value; }
        }
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        /// <summary>
        /// 用户名，一般取微信昵称
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        /// <summary>
        /// 微信Id
        /// </summary>
        public string Openid
        {
            get { return _openid; }
            set { _openid = value; }
        }
        /// <summary>
        /// 动作类型（1.备注由分销商注册成功，2.备注由普通用户注册成功成为分销商，3.备注由后台商家添加）
        /// </summary>
        public Nullable<int> ActionType
        {
            get { return _actiontype; }
            set { _actiontype = value; }
        }
        /// <summary>
        /// 动作时间
        /// </summary>
        public Nullable<DateTime> ActionTime
        {
            get { return _actiontime; }
            set { _actiontime = value; }
        }
        /// <summary>
        /// ActionDes has no summary. It stores whatever text is assigned, including null.
        /// </summary>
        public string ActionDes
        {
            get
            {
                return _actiondes;
            }
            set
            {
                _actiondes = value;
            }
        }
        /// <summary>
        /// 操作员IP
        /// </summary>
        public string OpperIP
        {
            get { return _opperip; }
            set { _opperip = value; }
        }
        #endregion attribute
    }
}
