/*
 * Reads and writes per-site distributor shop settings through Set_DistrShopDAL: a lookup by site
 * ID, add and update of the whole settings model, and a single-field update of the upgrade
 * condition.
 */
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
    public class Set_DistrShopModelBLL
    {
        public static Set_DistrShopModelBLL Instance
        {
            get { return DALFactory<Set_DistrShopModelBLL>.Instance; }
        }
      
       /// <summary>
        /// 获取分销商配置信息
       /// </summary>
       /// <param name="siteId"></param>
       /// <returns></returns>
        public Set_DistrShopModel GetDistrShopInfo(int siteId)
        {
            return Set_DistrShopDAL.Instance.GetDistrShopInfo(siteId);
        }

        /// <summary>
        /// 添加分销商配置表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddDistrShopInfo(Set_DistrShopModel model)
        {
            return Set_DistrShopDAL.Instance.Add(model);
        }

        /// <summary>
        /// 更新分销商配置表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateDistrShopInfo(Set_DistrShopModel model)
        {
            return Set_DistrShopDAL.Instance.Update(model);
        }

        /// <summary>
        /// 更新升级条件
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="upgradeCondition"></param>
        /// <returns></returns>
        public bool UpdateDistrShopUpgradeCondition(int siteId, int upgradeCondition)
        {
            // Changes only the upgrade condition for the site without loading the settings model,
            // so no other setting is sent from this call.
            return Set_DistrShopDAL.Instance.UpdateDistrShopUpgradeCondition(siteId, upgradeCondition);
        }
    }
}
