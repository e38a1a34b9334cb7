/*
 * Forwards add, update and fetch of product stats records to ProductStatsDAL and returns the DAL's
 * result unchanged; the fetch is keyed by RecordCode and SiteID.
 */
namespace EvmeRia.BLL
{
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class ProductStatsBLL
    {
        public bool Add(ProductStatsModel model)
        {
            return ProductStatsDAL.Instance.Add(model);
        }

        public ProductStatsModel GetModel(string RecordCode, int SiteID)
        {
            return ProductStatsDAL.Instance.GetModel(RecordCode, SiteID);
        }

        public bool Update(ProductStatsModel model)
        {
            return ProductStatsDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;ProductStatsBLL&gt;; this class keeps no state,
        /// so each method depends only on the DAL.
        /// </summary>
        public static ProductStatsBLL Instance
        {
            get
            {
                return DALFactory<ProductStatsBLL>.Instance;
            }
        }
    }
}
