/*
 * Forwards reads and writes of a site's Set_Vshop record to Set_VshopDAL. These are whole-record
 * Add, Update, Delete and GetModel, plus several targeted updates that each pass only a few
 * site-level values. No logic or checks sit in this layer, and each result is the DAL's.
 */
namespace EvmeRia.BLL
{
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class Set_VshopBLL
    {
        public int Add(Set_VshopModel model)
        {
            return Set_VshopDAL.Instance.Add(model);
        }

        public bool Delete(int SiteId)
        {
            return Set_VshopDAL.Instance.Delete(SiteId);
        }

        /// <summary>
        /// Returns the DAL's DataTable as is, not a Set_VshopModel.
        /// </summary>
        public DataTable GetMyShop(int SiteId)
        {
            return Set_VshopDAL.Instance.GetMyShop(SiteId);
        }

        public Set_VshopModel GetModel(int SiteId)
        {
            return Set_VshopDAL.Instance.GetModel(SiteId);
        }

        /// <summary>
        /// EnableVipprice is an int passed straight through; which values it accepts is decided by
        /// the DAL.
        /// </summary>
        public bool SetMemberPrice(int SiteID, int EnableVipprice)
        {
            return Set_VshopDAL.Instance.SetMemberPrice(SiteID, EnableVipprice);
        }

        public bool UpdateProductSet(int SiteID, int Prdoduct_Is_Page, int LessStock, int StockDefault)
        {
            return Set_VshopDAL.Instance.UpdateProductSet(SiteID, Prdoduct_Is_Page, LessStock, StockDefault);
        }

        /// <summary>
        /// The five cart values reach the DAL in the order shown, in one call.
        /// </summary>
        public bool UpdateShoppingCar(int SiteID, int GuestsCount, int MembersCount, int SubmitType, int Scexpire)
        {
            return Set_VshopDAL.Instance.UpdateShoppingCar(SiteID, GuestsCount, MembersCount, SubmitType, Scexpire);
        }

        public bool IsGuestscUseShopping(int SiteID, int IsGuestsc)
        {
            return Set_VshopDAL.Instance.IsGuestscUseShopping(SiteID, IsGuestsc);
        }

        public bool Update(Set_VshopModel model)
        {
            return Set_VshopDAL.Instance.Update(model);
        }

        /// <summary>
        /// Both this and UpdateMemberRightsBySiteId take a lower-case siteId; memberRights goes to
        /// the DAL as one string.
        /// </summary>
        public bool UpdateShopUserUpgradeCondition(int siteId, int upgradeCondition)
        {
            return Set_VshopDAL.Instance.UpdateShopUserUpgradeCondition(siteId, upgradeCondition);
        }

        public bool UpdateMemberRightsBySiteId(int siteId, string memberRights)
        {
            return Set_VshopDAL.Instance.UpdateMemberRightsBySiteId(siteId, memberRights);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;Set_VshopBLL&gt;.
        /// </summary>
        public static Set_VshopBLL Instance
        {
            get
            {
                return DALFactory<Set_VshopBLL>.Instance;
            }
        }
    }
}
