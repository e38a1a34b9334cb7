/*
 * Reads attribute values for the business layer, either one record by value ID and site ID, or a
 * list chosen by a raw filter string. GetModelList fetches a DataSet through
 * AttributeValuesDAL.Instance and converts only its first table, row by row, with the DAL's
 * DataRowToModel.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	/// <summary>
	/// AttributeValues
	/// </summary>
	public class AttributeValuesBLL
	{
        public static AttributeValuesBLL Instance
        {
            get { return DALFactory<AttributeValuesBLL>.Instance; }
        }


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public AttributeValuesModel GetModel(int Attrvalueid,int SiteID)
		{
			
			return AttributeValuesDAL.Instance.GetModel(Attrvalueid,SiteID);
		}

		public DataSet GetList(string strWhere)
		{
			// The filter text goes to the DAL as given, with no quoting or checking here.
			return EvmeRia.DAL.AttributeValuesDAL.Instance.GetList( strWhere);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.AttributeValuesModel> GetModelList(string strWhere)
        {
            DataSet ds = EvmeRia.DAL.AttributeValuesDAL.Instance.GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.AttributeValuesModel> DataTableToList(System.Data.DataTable dt)
        {
            List<EvmeRia.Core.AttributeValuesModel> modelList = new List<EvmeRia.Core.AttributeValuesModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                EvmeRia.Core.AttributeValuesModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Rows the DAL maps to null are dropped, so the list can be shorter than the
                    // table; an empty table gives an empty list, never null.
                    model = EvmeRia.DAL.AttributeValuesDAL.Instance.DataRowToModel(dt.Rows[n]);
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
