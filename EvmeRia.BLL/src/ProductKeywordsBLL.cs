/*
 * Forwards keyword add, update, delete and lookup calls to ProductKeywordsDAL and returns the
 * DAL's results unchanged. GetModelList is the exception: it converts the DAL's DataTable into
 * models through DataTableToList. TransAdd passes a whole list in one call. Delete removes one
 * link, identified by site, keyword code and product code.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL {
    public class ProductKeywordsBLL {
        /// <summary>
        /// 单例
        /// </summary>
        public static ProductKeywordsBLL Instance {
            get { return DALFactory<ProductKeywordsBLL>.Instance; }
        }

        /// <summary>
        /// The whole list goes to the DAL in a single call, and the bool returned is the DAL's own
        /// result.
        /// </summary>
        public bool TransAdd(List<ProductKeywordsModel> modellist)
        {
            return ProductKeywordsDAL.Instance.TransAdd(modellist);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ProductKeywordsModel model)
        {
            return ProductKeywordsDAL.Instance.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteID, string KeywordCode, string ProductCode)
        {
            return ProductKeywordsDAL.Instance.Delete(SiteID,KeywordCode,ProductCode);
        }
	
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductKeywordsModel GetModel(string KeywordCode, int SiteID)
        {
            return ProductKeywordsDAL.Instance.GetModel(  KeywordCode, SiteID);
        }

        /// <summary>
        /// 获取集合
        /// </summary>
        public List<ProductKeywordsModel> GetModelList(int SiteID, string ProductCode,string title)
        {
            DataTable ds = ProductKeywordsDAL.Instance.GetList(SiteID, ProductCode,title);
            return DataTableToList(ds);
        }

        /// <summary>
		/// 根据数据集合转化成实体集合
		/// </summary>
		public List<ProductKeywordsModel> DataTableToList(DataTable dt)
		{ 
			List<ProductKeywordsModel> modelList = new List<ProductKeywordsModel>();
			int rowsCount = dt.Rows.Count; 
            if (rowsCount > 0) 
			{ 
			    for (int n = 0; n < rowsCount;n++ )
				{
                    // Each row is mapped by the DAL, and null results are skipped. An empty table,
                    // or one where no row maps, gives an empty list, never null.
                    ProductKeywordsModel model = ProductKeywordsDAL.Instance.DataRowToModel(dt.Rows[n]);
					if (model != null)
					{	
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

        /// <summary>
        /// 获取集合
        /// </summary>
        public List<ProductKeywordsModel> GetKeyByCodeModel(int SiteID, string ProductCode)
        {
            // Unlike GetModelList, the DAL builds this list itself, so no DataTableToList step
            // runs here.
            return ProductKeywordsDAL.Instance.GetKeyByCodeModel(SiteID,ProductCode);
        }
    }
}
