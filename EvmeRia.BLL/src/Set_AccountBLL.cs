/*
 * Forwards add, delete, fetch and update of a site's Set_Account record to Set_AccountDAL, keyed
 * by SiteId for delete and fetch. Add returns an int, Delete and Update a bool.
 */
namespace EvmeRia.BLL
{
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class Set_AccountBLL
    {
        public int Add(Set_AccountModel model)
        {
            return Set_AccountDAL.Instance.Add(model);
        }

        public bool Delete(int SiteId)
        {
            return Set_AccountDAL.Instance.Delete(SiteId);
        }

        public Set_AccountModel GetModel(int SiteId)
        {
            return Set_AccountDAL.Instance.GetModel(SiteId);
        }

        public bool Update(Set_AccountModel model)
        {
            return Set_AccountDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;Set_AccountBLL&gt;; the class keeps no state of
        /// its own.
        /// </summary>
        public static Set_AccountBLL Instance
        {
            get
            {
                return DALFactory<Set_AccountBLL>.Instance;
            }
        }
    }
}
