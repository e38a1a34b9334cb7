using System.Data;
using System.Data.SqlClient;			//提供 Microsoft SQL Server 的数据源的类
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 分销商等级业务类
	/// </summary>
	public class DistriLevelBLL
	{
        /// <summary>
        /// A singleton supplied by DALFactory. Each method forwards to DistriLevelDAL, keyed by
        /// site id and level code.
        /// </summary>
        public static DistriLevelBLL Instance
        {
            get { return DALFactory<DistriLevelBLL>.Instance; }
        }
       

        /// <summary>
        /// 增加分销商等级
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddDistriLevelInfo(DistriLevelModel model)
        {
            
            return DistriLevelDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新分销商等级信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateDistriLevelInfo(DistriLevelModel model)
        {
            return DistriLevelDAL.Instance.Update(model);
        }
        /// <summary>
        /// 获取等级Model
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="DistriLevel"></param>
        /// <returns></returns>
        public DistriLevelModel GetModel(int siteId, string DistriLevel)
        {
            return DistriLevelDAL.Instance.GetModel(siteId, DistriLevel);
        }

        /// <summary>
        /// 获取站点下的分销商等级列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetDistriLevelListBySiteId(int siteId)
        {
            return DistriLevelDAL.Instance.GetDistriLevelListBySiteId(siteId);
        }

        /// <summary>
        /// 获取指定分销商等级的分销商等级信息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriLevel"></param>
        /// <returns></returns>
        public DataTable GetDistriLevelById(int siteId, string distriLevel)
        {
            // Returns the same level as GetDistriLevelModelById, but as a DataTable rather than a
            // model.
            return DistriLevelDAL.Instance.GetDistriLevelById(siteId, distriLevel);
        }
        /// <summary>
        /// 获取指定分销商等级的分销商等级信息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriLevel"></param>
        /// <returns></returns>
        public DistriLevelModel GetDistriLevelModelById(int siteId, string distriLevel)
        {
            return DistriLevelDAL.Instance.GetDistriLevelModelById(siteId, distriLevel);
        }

        /// <summary>
        /// 根据等级代码删除分销等级信息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriLevel"></param>
        /// <returns></returns>
        public bool DeleteDistriLevelByCode(int siteId, string distriLevel)
        {
            // Deletes by site and level code; what happens to resellers still on that level is up
            // to the DAL.
            return DistriLevelDAL.Instance.Delete(siteId, distriLevel);
        }

        /// <summary>
        /// 获取分销等级代码和名称列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public DataTable GetDistriLevelCodeAndNameList(int siteId)
        {
            return DistriLevelDAL.Instance.GetDistriLevelCodeAndNameList(siteId);
        }
    }
}
