/*
 * Business-layer facade for ProductSkusTeam records. GetModel forwards to ProductSkusTeamDAL, and
 * DataTableToList converts a DataTable into models through that DAL's row mapper.
 */
namespace EvmeRia.BLL
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class ProductSkusTeamBLL
    {
        /// <summary>
        /// Rows are converted in order and null results are dropped. An empty table gives an empty
        /// list, and dt must not be null.
        /// </summary>
        public List<ProductSkusTeamModel> DataTableToList(DataTable dt)
        {
            List<ProductSkusTeamModel> list = new List<ProductSkusTeamModel>();
            int count = dt.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ProductSkusTeamModel item = ProductSkusTeamDAL.Instance.DataRowToModel(dt.Rows[i]);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Unlike the single-model SKU lookups, this returns a list for one SkuCode and site.
        /// </summary>
        public List<ProductSkusTeamModel> GetModel(string SkuCode, int SiteID)
        {
            return ProductSkusTeamDAL.Instance.GetModel(SkuCode, SiteID);
        }

        public static ProductSkusTeamBLL Instance
        {
            get
            {
                return DALFactory<ProductSkusTeamBLL>.Instance;
            }
        }
    }
}
