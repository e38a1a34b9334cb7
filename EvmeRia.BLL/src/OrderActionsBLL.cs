/*
 * Business-layer facade for order action records. Adding one passes straight to OrderActionsDAL.
 * Reading them by page runs a fixed select against the order connection string taken from
 * configuration.
 */
namespace EvmeRia.BLL
{
    using System.Data;
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class OrderActionsBLL
    {
        public bool Add(OrderActionsModel model)
        {
            return OrderActionsDAL.Instance.Add(model);
        }

        public DataTable GetOrderActionsByOsn(string tb, string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string OrderConnectString = ConfigHelper.GetRDBSConfig().OrderConnectString;
            // With an empty argument array and no braces, string.Format returns the text
            // unchanged, so the select is just these three columns.
            string select = string.Format("RealName,ActionDes,ActionTime", new object[0]);
            return FYHelper.GetPageList3(OrderConnectString, tb, select, where, orderby, orderbyo, pagesize, page, ref records);
        }

        public static OrderActionsBLL Instance
        {
            get
            {
                return DALFactory<OrderActionsBLL>.Instance;
            }
        }
    }
}
