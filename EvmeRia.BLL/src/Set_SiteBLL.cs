/*
 * Passes create, delete, fetch and update of the per-site Set_Site record to Set_SiteDAL
 * unchanged, keyed by SiteID for delete and fetch, and returns the DAL's result.
 */
namespace EvmeRia.BLL
{
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class Set_SiteBLL
    {
        public int Add(Set_SiteModel model)
        {
            return Set_SiteDAL.Instance.Add(model);
        }

        public bool Delete(int SiteID)
        {
            return Set_SiteDAL.Instance.Delete(SiteID);
        }

        public Set_SiteModel GetModel(int SiteID)
        {
            return Set_SiteDAL.Instance.GetModel(SiteID);
        }

        public bool Update(Set_SiteModel model)
        {
            return Set_SiteDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;Set_SiteBLL&gt;; this layer adds no checks or
        /// state.
        /// </summary>
        public static Set_SiteBLL Instance
        {
            get
            {
                return DALFactory<Set_SiteBLL>.Instance;
            }
        }
    }
}
