/*
 * Holds one saved shipping address for a user: codes and ids, a default flag, the consignee,
 * contact details, Regioncode, Address, ZipCode and timestamps. The class is serializable. Strings
 * start empty rather than null, numbers at 0, IsDefault at false, and both times at construction
 * time.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 用户收获地址实体类
    /// </summary>
    [Serializable]
    public class ShipAddressesModel
    {
        private string _shipaddresscode = "";
        public string ShipAddressCode
        {
            set { _shipaddresscode = value; }
            get { return _shipaddresscode; }
        }


        private int _agentsid = 0;
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }


        private int _siteid = 0;
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }


        private string _usercode = "";
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }


        /// <summary>
        /// This is only a flag on one object. Nothing here keeps a single default per user, so two
        /// addresses can both be true unless the caller clears the others.
        /// </summary>
        private bool _isdefault = false;
        public bool IsDefault
        {
            set { _isdefault = value; }
            get { return _isdefault; }
        }


        private string _consignee = "";
        public string Consignee
        {
            set { _consignee = value; }
            get { return _consignee; }
        }


        private string _mobile = "";
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }


        private string _phone = "";
        public string Phone
        {
            set { _phone = value; }
            get { return _phone; }
        }


        private string _email = "";
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }


        /// <summary>
        /// Regioncode is held apart from the free-text Address, and nothing joins them. Showing a
        /// full address means combining the two.
        /// </summary>
        private string _regioncode = "";
        public string Regioncode
        {
            set { _regioncode = value; }
            get { return _regioncode; }
        }


        private string _address = "";
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }

        private string _zipcode = "";
        public string ZipCode
        {
            set { _zipcode = value; }
            get { return _zipcode; }
        }

        /// <summary>
        /// DateTime.Now is taken at construction, so an object built from stored data keeps that
        /// construction time unless the loader overwrites it.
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
    }
}
