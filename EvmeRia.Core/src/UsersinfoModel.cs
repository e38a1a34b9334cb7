/*
 * Holds profile details for a user keyed by UserCode: agent and site ids, name, HeadPortrait,
 * phone, position, company, region, address, business and email. The class is serializable.
 * AgentsId is nullable but starts at 0, SiteId starts at 0 and UserCode at "0", while the other
 * strings stay null. AddTime starts at construction time, but ModTime is an auto-property left at
 * DateTime.MinValue.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 用户信息表，跟微分data.UserCode对象
    /// </summary>
    [Serializable]
    public class UsersinfoModel
    {

        /// <summary>
        /// Nullable here while SiteId is not, so null appears only if a caller assigns it. Code
        /// that handles both ids must allow for the two shapes.
        /// </summary>
        private int? _agentsid = 0;
        /// <summary>
        /// 代理ID
        /// </summary>
        public int? AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        private int _siteid = 0;
        /// <summary>
        /// 站点ID
        /// </summary>
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        /// <summary>
        /// Starts as the string "0", so an object never filled in still has a non-null UserCode.
        /// </summary>
        private string _usercode = "0";
        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }

        private string _username;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }

        private string _headportrait;
        /// <summary>
        /// 头像
        /// </summary>
        public string HeadPortrait
        {
            set { _headportrait = value; }
            get { return _headportrait; }
        }

        private string _phone;
        /// <summary>
        /// 手机
        /// </summary>
        public string Phone
        {
            set { _phone = value; }
            get { return _phone; }
        }

        private string _position;
        /// <summary>
        /// 职位
        /// </summary>
        public string Position
        {
            set { _position = value; }
            get { return _position; }
        }

        private string _company;
        /// <summary>
        /// 公司
        /// </summary>
        public string Company
        {
            set { _company = value; }
            get { return _company; }
        }

        private string _regioncode;
        /// <summary>
        /// 省市地区
        /// </summary>
        public string RegionCode
        {
            set { _regioncode = value; }
            get { return _regioncode; }
        }

        private string _detailaddress;
        /// <summary>
        /// 详细地址
        /// </summary>
        public string DetailAddress
        {
            set { _detailaddress = value; }
            get { return _detailaddress; }
        }

        private string _business;
        /// <summary>
        /// 行业
        /// </summary>
        public string Business
        {
            set { _business = value; }
            get { return _business; }
        }

        private string _email;
        /// <summary>
        /// email
        /// </summary>
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }

        /// <summary>
        /// Nullable, but it takes DateTime.Now when the object is built, so it is null only if a
        /// caller sets it to null.
        /// </summary>
        private DateTime? _addtime = DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        /// <summary>
        /// An auto-property with no initialiser, so it starts at DateTime.MinValue and, unlike
        /// AddTime, cannot hold null. The two timestamps therefore have different empty states.
        /// </summary>
        public DateTime ModTime { get; set; }
    }
}
