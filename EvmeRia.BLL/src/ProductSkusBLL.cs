/*
 * Business-layer facade over ProductSkusDAL. Every public method except DataTableToList passes its
 * arguments unchanged to the object from ProductSkusDAL.Instance and returns that result.
 * DataTableToList turns a DataTable into models row by row through the same DAL.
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

    public class ProductSkusBLL
    {
        /// <summary>
        /// Converts each row with DataRowToModel in row order and skips rows for which it returns
        /// null. An empty table gives an empty list, never null, and dt itself must not be null.
        /// </summary>
        public List<ProductSkusModel> DataTableToList(DataTable dt)
        {
            List<ProductSkusModel> list = new List<ProductSkusModel>();
            int count = dt.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ProductSkusModel item = ProductSkusDAL.Instance.DataRowToModel(dt.Rows[i]);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        public string JsonStr(int SiteID, string ProductCode)
        {
            return ProductSkusDAL.Instance.JsonStr(SiteID, ProductCode);
        }

        /// <summary>
        /// The old stock and price figures and type go to the DAL as given, with no checks in this
        /// layer.
        /// </summary>
        public int TransUpdateSku(List<ProductSkusModel> psmodellist, int oldkuncun, decimal oldminmoney, decimal oldmaxmoney, int type)
        {
            return ProductSkusDAL.Instance.TransUpdateSku(psmodellist, oldkuncun, oldminmoney, oldmaxmoney, type);
        }

        /// <summary>
        /// Returns the ProductSkusBLL object held by DALFactory&lt;ProductSkusBLL&gt;.
        /// </summary>
        public static ProductSkusBLL Instance
        {
            get
            {
                return DALFactory<ProductSkusBLL>.Instance;
            }
        }

        public ProductSkusModel GetModel(string PCode, int SiteID)
        {
            return ProductSkusDAL.Instance.GetModel(PCode, SiteID);
        }

        public ProductSkusModel GetModel(string ProductCode, string SkuCode, int SiteID)
        {
            return ProductSkusDAL.Instance.GetModel(ProductCode, SkuCode, SiteID);
        }

        public ProductSkusModel GetOnShowModel(string ProductCode, string SkuCode, int SiteID)
        {
            return ProductSkusDAL.Instance.GetOnShowModel(ProductCode, SkuCode, SiteID);
        }
    }
}
