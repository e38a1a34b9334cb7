/*
 * Forwards shipping address operations to ShipAddressesDAL.Instance, keyed by ShipAddressCode and
 * SiteID. DataTableToList maps tables to model lists, and GetPageList2 pages through FYHelper with
 * a fixed column list. Default addresses are handled by three DAL calls: IsExcitDefaultAddress
 * checks, UpdateDefaultAddress sets and GetDefaultShipAddressByUserCode reads.
 */
using System.Collections.Generic;
using System.Data; 
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类ShipAddressesBLL 的摘要说明。
    /// </summary>
    public class ShipAddressesBLL
    {
        public static ShipAddressesBLL Instance
        {
            get
            {
                return DALFactory<ShipAddressesBLL>.Instance;
            }
        }

                #region  ExtensionMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(ShipAddressesModel model)
        {
            return ShipAddressesDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ShipAddressesModel model)
        {
            return ShipAddressesDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string ShipAddressCode, int SiteId)
        {

            return ShipAddressesDAL.Instance.Delete(ShipAddressCode, SiteId);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string ShipAddressCodelist)
        {
            // Only the code list is passed here; no SiteID scopes this delete, while Delete takes
            // one.
            return ShipAddressesDAL.Instance.DeleteList(ShipAddressCodelist);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ShipAddressesModel GetModel(string ShipAddressCode, int SiteID)
        {

            // The code comes first and the site second, the same order as Delete.
            return ShipAddressesDAL.Instance.GetModel(ShipAddressCode, SiteID);
        }
        //是否存在默认地址
        public bool IsExcitDefaultAddress(string UserCode, int SiteID)
        {
            return ShipAddressesDAL.Instance.IsExcitDefaultAddress(UserCode, SiteID);
        }
       
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ShipAddressesModel> DataTableToList(DataTable dt)
        {
            List<ShipAddressesModel> modelList = new List<ShipAddressesModel>();
            // An empty table gives an empty list, not null.
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ShipAddressesModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = ShipAddressesDAL.Instance.DataRowToModel(dt.Rows[n]);
                    // Rows mapped to null are dropped, so the list can be shorter than the table.
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }


        /// <summary>
        /// The caller supplies the table name, filter and order; only the column list is fixed
        /// here, and FYHelper writes the total back through the ref records.
        /// </summary>
        public DataTable GetPageList2(string tb, string where, string orderby, int pagesize, int page, ref int records)
        {
            string connstr = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            return FYHelper.GetPageList2(connstr, tb
                , "ShipAddressCode,SiteID,UserCode,IsDefault,Consignee,Mobile,Regioncode,Address,AddTime,ModTime"
                , where, orderby, pagesize, page, ref records);
        }

        /// <summary>
        /// 设置默认地址
        /// </summary>
        public int UpdateDefaultAddress(int SiteID, string ShipAddressCode)
        {
            // The DAL's int result is returned unchanged.
            return ShipAddressesDAL.Instance.UpdateDefaultAddress(SiteID, ShipAddressCode);
        }

        /// <summary>
        /// 得到默认收货地址
        /// </summary>
        public DataTable GetDefaultShipAddressByUserCode(string UserCode, int SiteID, string ShipAddressCode)
        {
            // A ShipAddressCode is passed together with UserCode and SiteID; how it narrows the
            // result is set by the DAL.
            return ShipAddressesDAL.Instance.GetDefaultShipAddressByUserCode(UserCode, SiteID, ShipAddressCode);
        }
         #endregion  ExtensionMethod
    }
}
