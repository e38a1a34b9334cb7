/*
 * Reads level prices for a product. GetModel returns the DAL's list directly. DataTableToList
 * separately converts any DataTable of price rows into models with the DAL's row mapper.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL {
    public class ProductLevelPriceBLL {
        /// <summary>
        /// 单例
        /// </summary>
        public static ProductLevelPriceBLL Instance {
            get { return DALFactory<ProductLevelPriceBLL>.Instance; }
        }       

        /// <summary>
        /// 得到对象实体集合
        /// </summary>
        public List<ProductLevelPriceModel> GetModel(string PCode, int SiteID)
        {
            // Despite its name, this returns a list, which the DAL has already built for the
            // product code and site.
            return ProductLevelPriceDAL.Instance.GetModel(PCode, SiteID);
        }

        /// <summary>
		/// 根据数据集合转化成实体集合
		/// </summary>
		public List<ProductLevelPriceModel> DataTableToList(DataTable dt)
		{ 
			List<ProductLevelPriceModel> modelList = new List<ProductLevelPriceModel>();
			int rowsCount = dt.Rows.Count; 
            if (rowsCount > 0) 
			{ 
			    for (int n = 0; n < rowsCount;n++ )
				{
                    // Rows that map to null are left out, so an empty table yields an empty list.
                    ProductLevelPriceModel model = ProductLevelPriceDAL.Instance.DataRowToModel(dt.Rows[n]);
					if (model != null)
					{	
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}
    }
}
