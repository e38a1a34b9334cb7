/*
 * Turns product-image queries into model lists. Each read method asks ProductImagesDAL for either
 * one model or a DataTable. The table results go through DataTableToList, which maps each row with
 * the DAL's DataRowToModel. The class keeps no state of its own, so its methods can be called in
 * any order.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL {
    public class ProductImagesBLL {
        /// <summary>
        /// 单例
        /// </summary>
        public static ProductImagesBLL Instance {
            get { return DALFactory<ProductImagesBLL>.Instance; }
        }       
        
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductImagesModel GetModel(string PimgCode ,int SiteID)
        {
            return ProductImagesDAL.Instance.GetModel(  PimgCode , SiteID);
        }

        /// <summary>
        /// 获取集合
        /// </summary>
        public List<ProductImagesModel> GetModelList(int SiteID , string productcode )
        {
            DataTable ds = ProductImagesDAL.Instance.GetList(  SiteID , productcode );
            // Because the table goes through DataTableToList, a query that matches no rows gives
            // an empty list rather than null.
            return DataTableToList(ds);
        }

        /// <summary>
		/// 根据数据集合转化成实体集合
		/// </summary>
		public List<ProductImagesModel> DataTableToList(DataTable dt)
		{ 
			List<ProductImagesModel> modelList = new List<ProductImagesModel>();
			int rowsCount = dt.Rows.Count; 
            if (rowsCount > 0) 
			{ 
			    for (int n = 0; n < rowsCount;n++ )
				{
                    // Rows that DataRowToModel maps to null are dropped, so the list can be
                    // shorter than the table. A null dt throws as soon as Rows is read.
                    ProductImagesModel model = ProductImagesDAL.Instance.DataRowToModel(dt.Rows[n]);
					if (model != null)
					{	
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

        /// <summary>
        /// 根据商品编码获取图片集合
        /// </summary>
        public List<ProductImagesModel> GetProductImagesListByCode(string productcode, int SiteID)
        {
            DataTable ds = ProductImagesDAL.Instance.GetProductImagesListByCode(productcode, SiteID);
            return DataTableToList(ds);
        }
    }
}
