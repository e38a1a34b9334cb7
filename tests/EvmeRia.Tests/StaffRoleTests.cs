/*
 * Tests back-office staff, roles, role permissions and menus through the BLL singletons against
 * the database. Roles are written together with their module codes in one call, and staff rows
 * point at a role by id. A member's menus are found in two steps: the role's module codes, then
 * the menu names for those codes. Results are flattened to comma-joined text by Codes so that
 * whole lists can be compared in one assert. The tests use separate site numbers from 311 to 315.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Back-office staff, roles, their menu permissions and the shop's menus.</summary>
    public class StaffRoleTests
    {
        /// <summary>
        /// Joins one column's values in row order, so rows with ModuleCode 5 and 6 give "5,6" and
        /// an empty table gives "". Any assert on this text therefore also checks the order the
        /// query returns.
        /// </summary>
        private static string Codes(DataTable dt, string column)
        {
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()));
        }

        /// <summary>
        /// Creates a role with the given module codes, then finds its id by scanning the site's
        /// roles for the name. Single throws if the name is missing or appears twice, so role names
        /// must be unique within a site. With no modules, an empty permission list is passed.
        /// </summary>
        private static int AddRole(int site, string name, params int[] modules)
        {
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransAdd(new EmployeesRoleModel { SiteID = site, RoleName = name, State = 1, Type = 1, AddTime = DateTime.Now },
                modules.Select(m => new RoleModuleModel { SiteID = site, ModuleCode = m }).ToList()));
            return EmployeesRoleBLL.Instance.GetAllRole(site).Rows.Cast<DataRow>().Where(r => r["RoleName"].ToString() == name).Select(r => Convert.ToInt32(r["Roleid"])).Single();
        }

        [Fact]
        public void StaffMemberReachesTheMenusOfItsRole()
        {
            // The id that Add returns is used as the module code of the role's permission, which
            // links the menu to the role.
            int goods = MenusBLL.Instance.Add(new MenusModel { ModuleName = "商品管理", PageName = "goods.aspx", Sequence = 1 });
            int manager = AddRole(311, "店长", goods);
            Assert.Equal(1, EmployeesBLL.Instance.TransAdd(new List<EmployeesModel> { new EmployeesModel { SiteID = 311, RoleId = manager, UserCode = "311001", MaxNum = 1, LoginName = "zhang", TrueName = "张三", State = 1 } }));
            // Single requires exactly one staff row for this login on site 311. RoleId is
            // nullable, so Value throws if the row has no role.
            int role = EmployeesBLL.Instance.GetModelByLoginName(311, "zhang").Single().RoleId.Value;
            Assert.Equal("店长", EmployeesRoleBLL.Instance.GetModel(311, role).RoleName);
            // Two lookups are chained here: the role's module codes are joined into "code,code"
            // text, and GetMenusName takes that text to return the matching menu names.
            Assert.Equal("商品管理", Codes(MenusBLL.Instance.GetMenusName(Codes(RoleModuleBLL.Instance.GetModuleCodeByRoleID(role, 311), "ModuleCode")), "ModuleName"));
        }

        [Fact]
        public void SubmenusComeInTheirSequence()
        {
            int goods = MenusBLL.Instance.Add(new MenusModel { ModuleName = "商品管理", Sequence = 1 });
            int list = MenusBLL.Instance.Add(new MenusModel { ParentID = goods, ModuleName = "商品列表", Sequence = 2 });
            int add = MenusBLL.Instance.Add(new MenusModel { ParentID = goods, ModuleName = "添加商品", Sequence = 1 });
            // The child with Sequence 1 comes first even though it was inserted second. Children
            // are therefore ordered by Sequence, not by id. GetMenusName called with a parent id
            // returns its submenus.
            Assert.Equal(add + "," + list, Codes(MenusBLL.Instance.GetMenusName(goods), "MID"));
        }

        [Fact]
        public void OneLoginInTwoRolesKeepsOnlyTheRolesAnUpdateNames()
        {
            EmployeesBLL staff = EmployeesBLL.Instance;
            // A site with no staff gives 0. After the two rows, whose MaxNum values are 1 and 2,
            // it gives 2.
            Assert.Equal(0, staff.GetMaxUserCode(315));
            // Two rows with the same login and user code but different roles go in one call, which
            // answers 1 rather than the row count 2.
            Assert.Equal(1, staff.TransAdd(new List<EmployeesModel> {
                new EmployeesModel { SiteID = 315, RoleId = 1, UserCode = "315001", MaxNum = 1, LoginName = "zhao", State = 1 },
                new EmployeesModel { SiteID = 315, RoleId = 2, UserCode = "315001", MaxNum = 2, LoginName = "zhao", State = 1 } }));
            Assert.Equal(2, staff.GetMaxUserCode(315));
            List<EmployeesModel> zhao = staff.GetModelByLoginName(315, "zhao");
            // zhao[1] is taken to be the role-2 row, so this relies on GetModelByLoginName
            // returning rows in role order.
            Assert.Equal(zhao[1].Id, staff.GetModelByRid(315, "zhao", 2).Id);
            zhao[0].Tel = "13800000000";
            // Only the role-1 row is passed, and afterwards only that row remains, carrying the
            // new phone number: rows left out of the list are gone.
            Assert.Equal(1, staff.TransUpdate(zhao.Take(1).ToList(), "1"));
            Assert.Equal("1 13800000000", string.Join(",", staff.GetModelByLoginName(315, "zhao").Select(e => e.RoleId + " " + e.Tel)));
        }

        [Fact]
        public void DuplicateLoginNameIsSeenPerSiteAndCaseBlind()
        {
            Assert.Equal(1, EmployeesBLL.Instance.TransAdd(new List<EmployeesModel> { new EmployeesModel { SiteID = 312, RoleId = 1, UserCode = "312001", MaxNum = 1, LoginName = "wang", State = 1 } }));
            // The check is per site and ignores case. "WANG" matches "wang", another site does
            // not, and "wang2" is not a prefix match.
            Assert.True(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "wang"));
            Assert.True(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "WANG"));
            Assert.False(EmployeesBLL.Instance.CheckLoginNameIsExit(313, "wang"));
            Assert.False(EmployeesBLL.Instance.CheckLoginNameIsExit(312, "wang2"));
        }

        [Fact]
        public void RoleUpdateReplacesItsPermissionsDeleteTakesThemAndBothServeARoleWithoutAny()
        {
            // One role gets modules 5 and 6 and the other gets none, so both the replace path and
            // the empty path of update and delete are covered.
            int withModules = AddRole(314, "有权限", 5, 6);
            int bare = AddRole(314, "无权限");
            // The permission list given to TransUpdate replaces the old one: codes 5 and 6 become
            // only 7.
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransUpdate(new EmployeesRoleModel { Roleid = withModules, SiteID = 314, RoleName = "有权限", State = 1, Type = 1, ModTime = DateTime.Now },
                new List<RoleModuleModel> { new RoleModuleModel { SiteID = 314, ModuleCode = 7 } }, ""));
            Assert.Equal("7", Codes(RoleModuleBLL.Instance.GetModuleCodeByRoleID(withModules, 314), "ModuleCode"));
            // TransDelete removes the role row and its permission rows together, as the next two
            // asserts show.
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransDelete(withModules, 314));
            Assert.Null(EmployeesRoleBLL.Instance.GetModel(314, withModules));
            Assert.Empty(RoleModuleBLL.Instance.GetModuleCodeByRoleID(withModules, 314).Rows);
            // the permission delete changes no row, which neither the update nor the delete refuses
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransUpdate(new EmployeesRoleModel { Roleid = bare, SiteID = 314, RoleName = "改名", ModTime = DateTime.Now }, new List<RoleModuleModel>(), ""));
            // The rename takes effect even though the model sets no State or Type and the
            // permission list is empty.
            Assert.Equal("改名", EmployeesRoleBLL.Instance.GetModel(314, bare).RoleName);
            Assert.Equal(1, EmployeesRoleBLL.Instance.TransDelete(bare, 314));
            Assert.Null(EmployeesRoleBLL.Instance.GetModel(314, bare));
        }
    }
}
