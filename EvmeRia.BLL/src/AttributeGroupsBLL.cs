/*
 * Business-layer pass-through for attribute groups: each lookup takes a site ID alongside the
 * group or category ID and returns whatever AttributeGroupsDAL.Instance produces, unchanged.
 */
using EvmeRia.DAL;
using EvmeRia.Core;
using System.Data.SqlClient;


namespace EvmeRia.BLL
{
    public class AttributeGroupsBLL
    {
        public static AttributeGroupsBLL Instance
        {
            get { return DALFactory<AttributeGroupsBLL>.Instance; }
        }

        public AttributeGroupsModel GetModel(int ID, int SiteID)
        {

           return AttributeGroupsDAL.Instance.GetModel(ID,SiteID);
        }

        public AttributeGroupsModel GetModelByCate(int CateID, int SiteID)
        {
            return AttributeGroupsDAL.Instance.GetModelByCate(CateID, SiteID);
        }
    }
}
