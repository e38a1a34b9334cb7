/*
 * Business-layer facade for template records keyed by ID and site ID, plus a list lookup by site
 * ID and list ID. Each call passes straight to TemplateMoreDAL.
 */
namespace EvmeRia.BLL
{
    using System.Collections.Generic;
    using EvmeRia.Core;
    using EvmeRia.DAL;

    public class TemplateMoreBLL
    {
        public static TemplateMoreBLL Instance
        {
            get
            {
                return DALFactory<TemplateMoreBLL>.Instance;
            }
        }

        /// <summary>
        /// Add returns an int, while Update and Delete return bool; what the number holds is set by
        /// the DAL.
        /// </summary>
        public int Add(TemplateMoreModel model)
        {
            return TemplateMoreDAL.Instance.Add(model);
        }

        public bool Update(TemplateMoreModel model)
        {
            return TemplateMoreDAL.Instance.Update(model);
        }

        public bool Delete(int ID, int SiteID)
        {
            return TemplateMoreDAL.Instance.Delete(ID, SiteID);
        }

        public TemplateMoreModel GetModel(int ID, int SiteID)
        {
            return TemplateMoreDAL.Instance.GetModel(ID, SiteID);
        }

        /// <summary>
        /// The list lookup takes SiteID and ListID, whereas GetModel and Delete take a record ID
        /// and SiteID.
        /// </summary>
        public List<TemplateMoreModel> GetModelList(int SiteID, int ListID)
        {
            return TemplateMoreDAL.Instance.GetModelList(SiteID, ListID);
        }
    }
}
