/*
 * Forwards menu record operations to MenusDAL.Instance, keyed by MID. GetMenusName has two
 * overloads: one takes an int pid, the other a joined string of module codes, and each calls the
 * DAL method with the matching signature.
 */
using System.Data;

using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	/// <summary>
	/// 业务逻辑类MenusBLL 的摘要说明。
	/// </summary>
	public class MenusBLL
	{
        public static MenusBLL Instance
        {
            get
            {
                return DALFactory<MenusBLL>.Instance;
            }
        }


		#region  ExtensionMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(MenusModel model)
        {
            // Add returns an int while Update and Delete return bool; the meaning of the number is
            // set by MenusDAL.Add.
            return MenusDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(MenusModel model)
        {
            return MenusDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        public bool Delete(int MID)
        {

            return MenusDAL.Instance.Delete(MID);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public MenusModel GetModel(int MID)
        {

            return MenusDAL.Instance.GetModel(MID);
        }
        /// <summary>
        /// 得到父或子菜单名
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public DataTable GetMenusName(int pid)
        {
            // The overload is chosen by argument type, so a number passed as a string reaches the
            // string overload below.
            return MenusDAL.Instance.GetMenusName(pid);
        }

        /// <summary>
        /// 根据模块编码拼成的字符串，得到菜单路径
        /// </summary>
        /// <param name="ModuleCodelist"></param>
        /// <returns></returns>
        public DataTable GetMenusName(string ModuleCodelist)
        {
            // ModuleCodelist is one joined string passed as is; its format is whatever MenusDAL
            // expects.
            return MenusDAL.Instance.GetMenusName(ModuleCodelist);
        }
		
		#endregion  ExtensionMethod
	}
}
