/*
 * Business-layer access to product attributes: single lookup by attribute ID, all attributes of a
 * group, row-to-model conversion, and deletion, each scoped by site ID and handed to
 * AttributesDAL.Instance.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;
using System.Data.SqlClient;

namespace EvmeRia.BLL
{
    public class AttributesBLL
    {

        public static AttributesBLL Instance
        {
            get { return DALFactory<AttributesBLL>.Instance; }
        }


        /// <summary>
        /// 根据ID得到一个对象实体
        /// </summary>
        public AttributesModel GetModel(int AttrId, int SiteID)
        {
            return AttributesDAL.Instance.GetModel(AttrId, SiteID);
        }

        public List<AttributesModel> GetModelbyGroup(int groupid, int SiteID)
        {
            return AttributesDAL.Instance.GetModelbyGroup(groupid, SiteID);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.AttributesModel> DataTableToList(System.Data.DataTable dt)
        {
            List<EvmeRia.Core.AttributesModel> modelList = new List<EvmeRia.Core.AttributesModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                EvmeRia.Core.AttributesModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // As in the other BLL classes, null models from DataRowToModel are skipped,
                    // and zero rows return an empty list.
                    model = EvmeRia.DAL.AttributesDAL.Instance.DataRowToModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// The int result comes back from the DAL unchanged; IsUse is passed by reference, so the
        /// DAL can set it and the caller must read it after the call.
        /// </summary>
        public int TransDeleteAttr(int SiteID, int AttrId, ref bool IsUse)
        {
            return EvmeRia.DAL.AttributesDAL.Instance.TransDeleteAttr(SiteID, AttrId, ref IsUse);
        }

    }
}
