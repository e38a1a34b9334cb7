using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>J8: back-office staff, roles, their menu permissions and the shop's menus.</summary>
    public class J8StaffRoleTests
    {
        private static string Codes(DataTable dt, string column)
        {
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()));
        }

        private static int AddRole(int site, string name, params int[] modules)
        {
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransAdd(new EmployeesRoleModel { SiteID = site, RoleName = name, State = 1, Type = 1, AddTime = DateTime.Now },
                modules.Select(m => new RoleModuleModel { SiteID = site, ModuleCode = m }).ToList()));
            return EmployeesRoleBLL.Instance.GetAllRole(site).Rows.Cast<DataRow>().Where(r => r["RoleName"].ToString() == name).Select(r => Convert.ToInt32(r["Roleid"])).Single();
        }

        [Fact]
        public void StaffRolesMenusAndPermissionsAreKeptTogether()
        {
            MenusBLL menus = MenusBLL.Instance;
            int goods = menus.Add(new MenusModel { ModuleName = "商品管理", PageName = "goods.aspx", Sequence = 1 });
            int list = menus.Add(new MenusModel { ParentID = goods, ModuleName = "商品列表", Sequence = 2 });
            int add = menus.Add(new MenusModel { ParentID = goods, ModuleName = "添加商品", Sequence = 1 });
            Assert.Equal(add + "," + list, Codes(menus.GetMenusName(goods), "MID"));
            Assert.Equal("商品管理,添加商品", Codes(menus.GetMenusName(goods + "," + add), "ModuleName"));
            MenusModel menu = menus.GetModel(list);
            menu.ModuleName = "全部商品";
            Assert.True(menus.Update(menu));
            Assert.Equal("全部商品", menus.GetModel(list).ModuleName);

            EmployeesRoleBLL roles = EmployeesRoleBLL.Instance;
            int manager = AddRole(311, "店长", list, add);
            int clerk = AddRole(311, "店员", list);
            Assert.Equal(list + "," + add, Codes(RoleModuleBLL.Instance.GetModuleCodeByRoleID(manager, 311), "ModuleCode"));
            Assert.Equal(1, roles.TransUpdate(new EmployeesRoleModel { Roleid = manager, SiteID = 311, RoleName = "店长A", State = 1, Type = 1, ModTime = DateTime.Now },
                new List<RoleModuleModel> { new RoleModuleModel { SiteID = 311, ModuleCode = goods } }, ""));
            Assert.Equal(goods.ToString(), Codes(RoleModuleBLL.Instance.GetModuleCodeByRoleID(manager, 311), "ModuleCode"));
            Assert.Equal("店长A", roles.GetModel(311, manager).RoleName);
            int records = 0;
            Assert.Equal("店员", Codes(roles.GetPageList2("bsp_EmployeesRole", "SiteID=311", "order by Roleid", 1, 2, ref records), "RoleName"));
            Assert.Equal(2, records);

            EmployeesBLL staff = EmployeesBLL.Instance;
            Assert.Equal(0, staff.GetMaxUserCode(311));
            Assert.Equal(1, staff.TransAdd(new List<EmployeesModel> {
                new EmployeesModel { SiteID = 311, RoleId = manager, UserCode = "311001", MaxNum = 1, LoginName = "zhang", TrueName = "张三", State = 1 },
                new EmployeesModel { SiteID = 311, RoleId = clerk, UserCode = "311001", MaxNum = 1, LoginName = "zhang", TrueName = "张三", State = 1 } }));
            Assert.Equal(1, staff.TransAdd(new List<EmployeesModel> { new EmployeesModel { SiteID = 311, RoleId = clerk, UserCode = "311002", MaxNum = 2, LoginName = "li", TrueName = "李四", State = 1 } }));
            Assert.Equal(2, staff.GetMaxUserCode(311));
            List<EmployeesModel> zhang = staff.GetModelByLoginName(311, "zhang");
            Assert.Equal(manager + "," + clerk, string.Join(",", zhang.Select(e => e.RoleId)));
            Assert.Equal(zhang[1].Id, staff.GetModelByRid(311, "zhang", clerk).Id);
            zhang[0].Tel = "13800000000";
            Assert.Equal(1, staff.TransUpdate(zhang.Take(1).ToList(), manager.ToString()));
            zhang = staff.GetModelByLoginName(311, "zhang");
            Assert.Equal("13800000000", zhang.Single().Tel);
            DataTable page = staff.GetPageList3("bsp_Employees emp left join bsp_EmployeesRole emprole on emp.RoleId=emprole.Roleid", "emp.SiteID=311", "order by emp.Id", "order by Id", 10, 1, ref records);
            Assert.Equal("张三 店长A,李四 店员", string.Join(",", page.Rows.Cast<DataRow>().Select(r => r["TrueName"] + " " + r["RoleName"])));
            int li = staff.GetModelByLoginName(311, "li")[0].Id;
            Assert.Equal("李四", staff.GetModel(li, 311).TrueName);
            Assert.True(staff.Delete(li, 311));
            Assert.Null(staff.GetModel(li, 311));

            EmployeesMoreRoleBLL more = EmployeesMoreRoleBLL.Instance;
            Assert.True(more.Add(new EmployeesMoreRoleModel { SiteID = 311, UserCode = "311001", RoleName = "兼职", AddTime = DateTime.Now }) > 0);
            RoleModuleBLL modules = RoleModuleBLL.Instance;
            Assert.True(modules.Add(new RoleModuleModel { SiteID = 311, RoleID = clerk, ModuleCode = add }));
            Assert.Equal(list + "," + add, Codes(modules.GetModuleCodeByRoleID(clerk, 311), "ModuleCode"));
            Assert.True(modules.DelRoleModule(clerk, 311));
            Assert.Empty(modules.GetModuleCodeByRoleID(clerk, 311).Rows);

            AgentSiteMuneBLL shopMenus = AgentSiteMuneBLL.Instance;
            Assert.True(shopMenus.Add(new AgentSiteMuneModel { AgentSiteMenuId = 1, SiteID = 311, ModuleID = goods, Type = 1, AddTime = DateTime.Now }));
            Assert.True(shopMenus.Add(new AgentSiteMuneModel { AgentSiteMenuId = 2, SiteID = 311, ModuleID = list, Type = 1, AddTime = DateTime.Now }));
            Assert.True(shopMenus.Update(new AgentSiteMuneModel { AgentSiteMenuId = 2, SiteID = 311, ModuleID = list, Type = 2, ModTime = DateTime.Now }));
            Assert.Equal(2, shopMenus.GetModel(311, list).Type);
            Assert.True(shopMenus.Delete(311, list));
            Assert.Null(shopMenus.GetModel(311, list));
            Assert.True(menus.Delete(add));
            Assert.Null(menus.GetModel(add));
        }

        [Fact]
        public void DuplicateLoginNameIsSeenPerSiteAndCaseBlind()
        {
            Assert.Equal(1, EmployeesBLL.Instance.TransAdd(new List<EmployeesModel> { new EmployeesModel { SiteID = 312, RoleId = 1, UserCode = "312001", MaxNum = 1, LoginName = "wang", State = 1 } }));
            Assert.True(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "wang"));
            Assert.True(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "WANG"));
            Assert.False(EmployeesBLL.Instance.CheckLoginNameIsExit(313, "wang"));
            Assert.False(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "wang2"));
        }

        [Fact]
        public void RoleDeleteTakesItsPermissionsAndIsRefusedForARoleWithoutAny()
        {
            int withModules = AddRole(314, "有权限", 5, 6);
            int bare = AddRole(314, "无权限");
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransDelete(withModules, 314));
            Assert.Null(EmployeesRoleBLL.Instance.GetModel(314, withModules));
            Assert.Empty(RoleModuleBLL.Instance.GetModuleCodeByRoleID(withModules, 314).Rows);
            // the permission delete changes no row, so the whole delete rolls back
            Assert.Equal(-6, EmployeesRoleBLL.Instance.TransDelete(bare, 314));
            Assert.NotNull(EmployeesRoleBLL.Instance.GetModel(314, bare));
            Assert.Equal(-6, EmployeesRoleBLL.Instance.TransUpdate(new EmployeesRoleModel { Roleid = bare, SiteID = 314, RoleName = "改名", ModTime = DateTime.Now }, new List<RoleModuleModel>(), ""));
            Assert.Equal("无权限", EmployeesRoleBLL.Instance.GetModel(314, bare).RoleName);
        }
    }
}
