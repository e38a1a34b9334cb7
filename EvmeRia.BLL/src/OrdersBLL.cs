/*
 * Business-layer facade for orders. Creation, checkout of selected cart records, state changes,
 * delivery, address and note edits, stock-reducing status updates and product returns all pass to
 * OrdersDAL. Most of these take an OrderActionsModel along with the change, and two also report a
 * bool back through a ref parameter. The three paging methods do not go through OrdersDAL: they
 * read the order connection string from configuration and call FYHelper directly, one with a fixed
 * joined column list and two with a select supplied by the caller.
 */
namespace EvmeRia.BLL
{
    using System.Collections.Generic;
    using System.Data;
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class OrdersBLL
    {
        public OrdersModel GetModel(string OSN, int SiteID)
        {
            return OrdersDAL.Instance.GetModel(OSN, SiteID);
        }

        public int AddOrder(OrdersModel model, OrderDetailsModel promodel)
        {
            return OrdersDAL.Instance.AddOrder(model, promodel);
        }

        /// <summary>
        /// The isover flag is passed by ref, so its value after the call may differ from the one
        /// passed in; callers should read it alongside the int result.
        /// </summary>
        public int SelectedShoppingCarPay(OrdersModel model, string RecordCodelist, string osn, int siteid, List<OrderDetailsModel> orderlist, OrderActionsModel oamodel, ref bool isover)
        {
            return OrdersDAL.Instance.SelectedShoppingCarPay(model, RecordCodelist, osn, siteid, orderlist, oamodel, ref isover);
        }

        public DataTable GetPageList3(string tb, string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string OrderConnectString = ConfigHelper.GetRDBSConfig().OrderConnectString;
            // The columns come from two aliases, orderinfo and orders, so tb must define both. The
            // embedded CRLFs and indentation are only whitespace inside the list. string.Format
            // with no arguments returns the text as is.
            string select = string.Format("orderinfo.RecordCode,orderinfo.Name,orderinfo.SiteID,orderinfo.PCode,orderinfo.SpecInfo,orderinfo.ShowImg,orderinfo.VipPrice\r\n                                            ,orderinfo.ProductState,orderinfo.BuyCount,orderinfo.AddTime,orders.OSN,orders.OrderState,orderinfo.RealCount,orderinfo.SkuCode,orders.PayFriendName\r\n                                            ,orders.Regioncode,orders.Consignee,orders.Mobile,orders.Address,orders.ShipFee,orders.SinceType,orders.ShipSN,orders.ShipFriendName\r\n                                            ,orders.ShipSystemName,orders.Buyerremark,orders.DistributionTime,orderinfo.OrderPState,orderinfo.OrderChangeCount,orders.UserCode ", new object[0]);
            return FYHelper.GetPageList3(OrderConnectString, tb, select, where, orderby, orderbyo, pagesize, page, ref records);
        }

        /// <summary>
        /// Works like GetPageList3, but the caller supplies select, so the columns in the returned
        /// table depend entirely on that string.
        /// </summary>
        public DataTable GetOrderPageList3(string tb, string select, string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string OrderConnectString = ConfigHelper.GetRDBSConfig().OrderConnectString;
            return FYHelper.GetPageList3(OrderConnectString, tb, select, where, orderby, orderbyo, pagesize, page, ref records);
        }

        public DataTable GetOrderPageList4(string tb, string select, string where, string orderby, string orderbyo, int pagesize, int firstpagesize, int page, ref int records)
        {
            string OrderConnectString = ConfigHelper.GetRDBSConfig().OrderConnectString;
            // firstpagesize is passed to FYHelper.GetPageList4 next to pagesize; how the first
            // page is sized differently is decided inside that helper.
            return FYHelper.GetPageList4(OrderConnectString, tb, select, where, orderby, orderbyo, pagesize, firstpagesize, page, ref records);
        }

        /// <summary>
        /// The payfree amount travels with the new state and the action record in one DAL call.
        /// </summary>
        public int UpdateOrderStatus(string OSN, int SiteID, int OrderState, decimal payfree, OrderActionsModel model)
        {
            return OrdersDAL.Instance.UpdateOrderStatus(OSN, SiteID, OrderState, payfree, model);
        }

        public int SendDelivery(string OSN, int SiteID, int OrderState, string ShipSN, string ShipSystemName, string ShipFriendName, OrderActionsModel model)
        {
            return OrdersDAL.Instance.SendDelivery(OSN, SiteID, OrderState, ShipSN, ShipSystemName, ShipFriendName, model);
        }

        public int UpdateOrderAddress(string OSN, int SiteID, string Consignee, string Mobile, string Address, string Regioncode, OrderActionsModel model)
        {
            return OrdersDAL.Instance.UpdateOrderAddress(OSN, SiteID, Consignee, Mobile, Address, Regioncode, model);
        }

        public int UpdateOrderNote(string OSN, int SiteID, string Note, OrderActionsModel model)
        {
            return OrdersDAL.Instance.UpdateOrderNote(OSN, SiteID, Note, model);
        }

        public DataTable GetOrderProcuctListByOsn(int siteId, string osn)
        {
            return OrdersDAL.Instance.GetOrderProcuctListByOsn(siteId, osn);
        }

        /// <summary>
        /// The record count comes back through the ref parameter, and Year is handed to the DAL
        /// unchanged as the last argument.
        /// </summary>
        public DataTable GetOrderListByUserCode(int siteId, string userCode, int pageSize, int pageIndex, ref int record, int Year)
        {
            return OrdersDAL.Instance.GetOrderListByUserCode(siteId, userCode, pageSize, pageIndex, ref record, Year);
        }

        /// <summary>
        /// Takes the order's detail list together with the type and isShow values. IsOver is passed
        /// by ref, so it can come back changed.
        /// </summary>
        public int UpdaterOrderStatusAndUpdateLessStock(string OSN, int SiteID, int OrderState, List<OrderDetailsModel> orderlist, int type, bool isShow, OrderActionsModel model, ref bool IsOver)
        {
            return OrdersDAL.Instance.UpdaterOrderStatusAndUpdateLessStock(OSN, SiteID, OrderState, orderlist, type, isShow, model, ref IsOver);
        }

        /// <summary>
        /// The argument order here differs from the other update methods: SiteID comes after the
        /// action model, and the detail model comes last.
        /// </summary>
        public int ReturnOrderProduct(string OSN, string ReCode, int OrderState, OrderActionsModel model, int SiteID, OrderDetailsModel detailModel)
        {
            return OrdersDAL.Instance.ReturnOrderProduct(OSN, ReCode, OrderState, model, SiteID, detailModel);
        }

        public static OrdersBLL Instance
        {
            get
            {
                return DALFactory<OrdersBLL>.Instance;
            }
        }
    }
}
