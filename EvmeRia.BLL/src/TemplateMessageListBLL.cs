/*
 * Forwards template message list records to TemplateMessageListDAL. Add returns an int, Delete and
 * Update return bools, GetModel returns one model by ID, and GetTemplateMessageList returns a
 * DataTable for a site.
 */
namespace EvmeRia.BLL
{
    using System.Data;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class TemplateMessageListBLL
    {
        public int Add(TemplateMessageListModel model)
        {
            return TemplateMessageListDAL.Instance.Add(model);
        }

        /// <summary>
        /// Delete takes both ID and SiteID, while GetModel takes only ID, so a fetch is not limited
        /// to a site in this layer.
        /// </summary>
        public bool Delete(int ID, int SiteID)
        {
            return TemplateMessageListDAL.Instance.Delete(ID, SiteID);
        }

        public TemplateMessageListModel GetModel(int ID)
        {
            return TemplateMessageListDAL.Instance.GetModel(ID);
        }

        public DataTable GetTemplateMessageList(int siteid)
        {
            return TemplateMessageListDAL.Instance.GetTemplateMessageList(siteid);
        }

        public bool Update(TemplateMessageListModel model)
        {
            return TemplateMessageListDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;TemplateMessageListBLL&gt;.
        /// </summary>
        public static TemplateMessageListBLL Instance
        {
            get
            {
                return DALFactory<TemplateMessageListBLL>.Instance;
            }
        }
    }
}
