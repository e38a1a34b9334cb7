/*
 * Business-layer facade for order detail lines. Most calls pass straight to OrderDetailsDAL; the
 * exception is the ordered-product check, which queries one year at a time.
 */
namespace EvmeRia.BLL
{
    using System;
    using System.Collections.Generic;
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class OrderDetailsBLL
    {
        public bool IsExitOrderProcuct(int siteId, string userCode, string pCode)
        {
            bool flag = false;
            // Starts at the current year and counts down to 2016, because the loop test excludes
            // 2015, making one DAL call per year and returning at the first match. That is up to
            // (current year − 2015) calls. If the clock reads 2015 or earlier, no call is made and
            // the result is false.
            for (int i = DateTime.Now.Year; i > 2015; i--)
            {
                flag = OrderDetailsDAL.Instance.IsExitOrderProcuct(siteId, userCode, pCode, i);
                if (flag)
                {
                    return flag;
                }
            }
            // This line is reached only when no year matched, or no year was tried, so the result
            // here is always false.
            return flag;
        }

        public int UpdateOrderProductsProductState(string OSN, string RecordCode, int SiteID, int ProductState, string Note, string Pname)
        {
            return OrderDetailsDAL.Instance.UpdateOrderProductsProductState(OSN, RecordCode, SiteID, ProductState, Note, Pname);
        }

        public OrderDetailsModel GetModel(string RecordCode, int SiteID, string OSN)
        {
            return OrderDetailsDAL.Instance.GetModel(RecordCode, SiteID, OSN);
        }

        public List<OrderDetailsModel> GetProductsbyOSN(string OSN, int SiteID)
        {
            return OrderDetailsDAL.Instance.GetProductsbyOSN(OSN, SiteID);
        }

        public static OrderDetailsBLL Instance
        {
            get
            {
                return DALFactory<OrderDetailsBLL>.Instance;
            }
        }
    }
}
