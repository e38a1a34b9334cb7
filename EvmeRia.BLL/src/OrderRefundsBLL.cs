/*
 * Business-layer facade for refund records. Add, update, delete and single lookup each pass
 * straight to OrderRefundsDAL and return its result unchanged.
 */
namespace EvmeRia.BLL
{
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class OrderRefundsBLL
    {
        public bool Add(OrderRefundsModel model)
        {
            return OrderRefundsDAL.Instance.Add(model);
        }

        public bool Update(OrderRefundsModel model)
        {
            return OrderRefundsDAL.Instance.Update(model);
        }

        /// <summary>
        /// Delete and GetModel both require the refund code and the site ID; neither can be called
        /// with a refund code alone.
        /// </summary>
        public bool Delete(string RefundCode, int SiteID)
        {
            return OrderRefundsDAL.Instance.Delete(RefundCode, SiteID);
        }

        public OrderRefundsModel GetModel(string RefundCode, int SiteID)
        {
            return OrderRefundsDAL.Instance.GetModel(RefundCode, SiteID);
        }

        public static OrderRefundsBLL Instance
        {
            get
            {
                return DALFactory<OrderRefundsBLL>.Instance;
            }
        }
    }
}
