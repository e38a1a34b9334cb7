/*
 * Business-layer facade for template message settings keyed by site ID and list ID. It covers
 * single lookup, add, three checks for sending to the seller, the distributor or the buyer, and a
 * combined add of three settings. Every call passes straight to TemplateMessageSetDAL.
 */
namespace EvmeRia.BLL
{
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class TemplateMessageSetBLL
    {
        public static TemplateMessageSetBLL Instance
        {
            get
            {
                return DALFactory<TemplateMessageSetBLL>.Instance;
            }
        }

        public TemplateMessageSetModel GetModel(int SiteID, int ListID)
        {
            return TemplateMessageSetDAL.Instance.GetModel(SiteID, ListID);
        }

        public bool Add(TemplateMessageSetModel model)
        {
            return TemplateMessageSetDAL.Instance.Add(model);
        }

        /// <summary>
        /// The three send checks share one pattern: site ID, list ID and a flag value go through,
        /// and the DAL's bool comes back.
        /// </summary>
        public bool IsSendSeller(int siteId, int listId, int sendseller)
        {
            return TemplateMessageSetDAL.Instance.IsSendSeller(siteId, listId, sendseller);
        }

        public bool IsSendDistr(int siteId, int listId, int isdistr)
        {
            return TemplateMessageSetDAL.Instance.IsSendDistr(siteId, listId, isdistr);
        }

        public bool IsSendBuyer(int siteId, int listId, int sendbuyer)
        {
            return TemplateMessageSetDAL.Instance.IsSendBuyer(siteId, listId, sendbuyer);
        }

        /// <summary>
        /// Hands all three models to the DAL in a single call and returns an int, where the
        /// single-model Add returns a bool.
        /// </summary>
        public int AddTemplateMessageSetTranMessage(TemplateMessageSetModel model1, TemplateMessageSetModel model2, TemplateMessageSetModel model3)
        {
            return TemplateMessageSetDAL.Instance.AddTemplateMessageSetTranMessage(model1, model2, model3);
        }
    }
}
