/*
 * Passes add, delete, fetch and update of the per-site Set_Credit record straight to Set_CreditDAL
 * and returns whatever the DAL returns. SiteID is the key for delete and fetch.
 */
namespace EvmeRia.BLL
{
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class Set_CreditBLL
    {
        public int Add(Set_CreditModel model)
        {
            return Set_CreditDAL.Instance.Add(model);
        }

        public bool Delete(int SiteID)
        {
            return Set_CreditDAL.Instance.Delete(SiteID);
        }

        public Set_CreditModel GetModel(int SiteID)
        {
            return Set_CreditDAL.Instance.GetModel(SiteID);
        }

        public bool Update(Set_CreditModel model)
        {
            return Set_CreditDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;Set_CreditBLL&gt;; every method reaches the
        /// data only through the DAL.
        /// </summary>
        public static Set_CreditBLL Instance
        {
            get
            {
                return DALFactory<Set_CreditBLL>.Instance;
            }
        }
    }
}
