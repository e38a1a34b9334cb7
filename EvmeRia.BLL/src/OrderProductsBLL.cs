/*
 * Business-layer facade for order product rows, which the methods named for the shopping car also
 * work on. Adding, updating, deleting, lookups by record code, by code list or by order number,
 * and state and count updates all pass straight to OrderProductsDAL and return its result
 * unchanged. Only the paging method builds a query of its own: it uses a fixed column list and the
 * order connection string from configuration.
 */
namespace EvmeRia.BLL
{
    using System.Collections.Generic;
    using System.Data;
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class OrderProductsBLL
    {
        public bool Add(OrderProductsModel model)
        {
            return OrderProductsDAL.Instance.Add(model);
        }

        public bool Update(OrderProductsModel model)
        {
            return OrderProductsDAL.Instance.Update(model);
        }

        public bool Delete(string RecordCode, int SiteID)
        {
            return OrderProductsDAL.Instance.Delete(RecordCode, SiteID);
        }

        public OrderProductsModel GetModel(string RecordCode, int SiteID)
        {
            return OrderProductsDAL.Instance.GetModel(RecordCode, SiteID);
        }

        public DataTable GetOrderProductsInfo(string RecordCode, int SiteID)
        {
            return OrderProductsDAL.Instance.GetOrderProductsInfo(RecordCode, SiteID);
        }

        /// <summary>
        /// Calls FYHelper.GetPageList2, which takes a single orderby and no secondary ordering
        /// argument, unlike the GetPageList3 calls in the other order facades.
        /// </summary>
        public DataTable GetPageList2(string tb, string where, string orderby, int pagesize, int page, ref int records)
        {
            string OrderConnectString = ConfigHelper.GetRDBSConfig().OrderConnectString;
            // The select names eleven columns, from RecordCode to SkuCode, so callers reading the
            // returned DataTable can rely only on these.
            return FYHelper.GetPageList2(OrderConnectString, tb, "RecordCode,SiteID,PCode,Name,SpecInfo,ShowImg,VipPrice,BuyCount,RealCount,AddTime,SkuCode", where, orderby, pagesize, page, ref records);
        }

        public bool UpdateShoppingCarSpecInfo(OrderProductsModel model)
        {
            return OrderProductsDAL.Instance.UpdateShoppingCarSpecInfo(model);
        }

        /// <summary>
        /// Takes the same arguments as GetSelectedShopping below but returns an untyped DataTable
        /// instead of a list of models. RecordCodelist goes through as one string in whatever form
        /// the DAL expects.
        /// </summary>
        public DataTable GetSelectedShoppingCar(string RecordCodelist, int SiteID)
        {
            return OrderProductsDAL.Instance.GetSelectedShoppingCar(RecordCodelist, SiteID);
        }

        public List<OrderProductsModel> GetSelectedShopping(string RecordCodelist, int SiteID)
        {
            return OrderProductsDAL.Instance.GetSelectedShopping(RecordCodelist, SiteID);
        }

        public List<OrderProductsModel> GetProductsbyOSN(string OSN, int SiteID)
        {
            return OrderProductsDAL.Instance.GetProductsbyOSN(OSN, SiteID);
        }

        /// <summary>
        /// Same signature as OrderDetailsBLL.UpdateOrderProductsProductState, but this one is
        /// routed to OrderProductsDAL instead; the int it returns comes from that DAL.
        /// </summary>
        public int UpdateOrderProductsProductState(string OSN, string RecordCode, int SiteID, int ProductState, string Note, string Pname)
        {
            return OrderProductsDAL.Instance.UpdateOrderProductsProductState(OSN, RecordCode, SiteID, ProductState, Note, Pname);
        }

        /// <summary>
        /// All eight arguments, including the shop settings model and both the sku and product
        /// codes, go through in order without checks.
        /// </summary>
        public bool ShoppingCarHasChooseProduct(string Pcode, string Usercode, string SpecInfo, int SiteID, int Buycount, Set_VshopModel shopmodel, string skucode, string productcode)
        {
            return OrderProductsDAL.Instance.ShoppingCarHasChooseProduct(Pcode, Usercode, SpecInfo, SiteID, Buycount, shopmodel, skucode, productcode);
        }

        public int GetMySohoppingCarCount(int SiteID, string userCode)
        {
            return OrderProductsDAL.Instance.GetMySohoppingCarCount(SiteID, userCode);
        }

        /// <summary>
        /// The type argument is not interpreted here; what each value does is decided in
        /// OrderProductsDAL.
        /// </summary>
        public bool UpdateShoppingCarByCount(string RecordCode, int SiteID, int type)
        {
            return OrderProductsDAL.Instance.UpdateShoppingCarByCount(RecordCode, SiteID, type);
        }

        public static OrderProductsBLL Instance
        {
            get
            {
                return DALFactory<OrderProductsBLL>.Instance;
            }
        }
    }
}
