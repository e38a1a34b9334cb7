/*
 * Forwards home page template operations to Home_TemplateDAL.Instance, keyed by SiteID and a Url
 * string. TransAdd is the only method that changes a result: it turns the DAL's int into a bool.
 * GetModelList reads the first table of the DAL's DataSet and maps each row through
 * DataTableToList.
 */
using System.Data;
using System.Collections.Generic;

using EvmeRia.Core;
using EvmeRia.DAL;


namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类Home_TemplateBLL 的摘要说明。
    /// </summary>
    public class Home_TemplateBLL
    {
        public static Home_TemplateBLL Instance
        {
            get
            {
                return DALFactory<Home_TemplateBLL>.Instance;
            }
        }

        #region 自定义方法
      
        public bool TransAdd(Home_TemplateModel model)
        {
            // Any positive number from the DAL counts as success, and zero or a negative number
            // gives false: 1 gives true, 0 gives false.
            if (Home_TemplateDAL.Instance.TransAdd(model) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Update(Home_TemplateModel model)
        {
            return Home_TemplateDAL.Instance.Update(model);
        }
        public bool UpdateMoren(int Siteid, string Url)
        {
            return Home_TemplateDAL.Instance.UpdateMoren(Siteid, Url);
        }

        public bool Delete(int SiteID, string Url)
        {
            return Home_TemplateDAL.Instance.Delete(SiteID, Url);
        }

        /// <summary>
        /// order is passed along with SiteID and Url; what it selects is decided in
        /// Home_TemplateDAL.ClearBF.
        /// </summary>
        public bool ClearBF(int SiteID, string Url, int order)
        {
            return Home_TemplateDAL.Instance.ClearBF(SiteID,Url,order);
        }

        public Home_TemplateModel GetModel(int SiteID, string Url)
        {
            return Home_TemplateDAL.Instance.GetModel(SiteID, Url);
        }
        /// <summary>
        /// 得到使用首页
        /// </summary>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public Home_TemplateModel GetActiveModel(int SiteID)
        {
            // Only SiteID is needed here, while GetModel also needs the Url.
            return Home_TemplateDAL.Instance.GetActiveModel(SiteID);
        }
        //得到列表数据
        public List<Home_TemplateModel> GetModelList(int SiteID)
        {
            // Only Tables[0] is read; a DataSet with no tables would throw here.
            DataSet ds = Home_TemplateDAL.Instance.GetList(SiteID);
            return DataTableToList(ds.Tables[0]);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<Home_TemplateModel> DataTableToList(DataTable dt)
        {
            List<Home_TemplateModel> modelList = new List<Home_TemplateModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Home_TemplateModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = Home_TemplateDAL.Instance.DataRowToModel(dt.Rows[n]);
                    // Rows mapped to null are skipped, so the list can be shorter than the table.
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }
        #endregion
      
    }
}
