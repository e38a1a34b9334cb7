/*
 * Tests the template-message type list, each site's send settings per type, and the extra seller
 * recipients kept per type. Adding a type answers 1 and not its id, so the ids are read back with
 * a direct SQL query before any setting refers to them. The settings are built by Set from a type,
 * so a type's ID must be filled first. Recipient rows are keyed by id and site together.
 */
using System;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Template-message settings: message types, who gets each one, extra seller recipients.</summary>
    public class TemplateMessageTests
    {
        /// <summary>
        /// Copies ListID and ShortID from the type, so type.ID must already be filled. Every
        /// setting built here sends to the seller and the buyer but not the distributor.
        /// </summary>
        private static TemplateMessageSetModel Set(int siteId, TemplateMessageListModel type)
        {
            return new TemplateMessageSetModel { AgentsID = 1, SiteID = siteId, ListID = type.ID, ShortID = type.ShortID, TemplateId = "", SendSeller = true, SendDistr = false, SendBuyer = true, AddTime = DateTime.Now, ModTime = DateTime.Now };
        }

        [Fact]
        public void MessageTypesSettingsAndRecipients()
        {
            const int site = 481;
            // All three ShortIDs share the OPENTM481 prefix so the query below can find them, and
            // they ascend in array order.
            var types = new[] { "OPENTM481001", "OPENTM481002", "OPENTM481003" }.Select((s, i) => new TemplateMessageListModel { ShortID = s, Cid = 1, CName = "订单", TempNo = (short)(i + 1), Name = "通知" + i, ISActive = true }).ToArray();
            foreach (var t in types)
            {
                // Add answers 1 here, not the new id, which is why the ids are read back below.
                Assert.Equal(1, TemplateMessageListBLL.Instance.Add(t));
            }
            // Ordering by ShortID makes row i match types[i]. Any other row with the same prefix
            // would shift the indexes.
            DataTable all = SQLHelperRead("select ID,ShortID from bsp_TemplateMessageList where ShortID like 'OPENTM481%' order by ShortID");
            for (int i = 0; i < types.Length; i++) types[i].ID = Convert.ToInt32(all.Rows[i]["ID"]);

            // The three settings are written in one call that answers 1.
            Assert.Equal(1, TemplateMessageSetBLL.Instance.AddTemplateMessageSetTranMessage(Set(site, types[0]), Set(site, types[1]), Set(site, types[2])));
            Assert.True(TemplateMessageSetBLL.Instance.IsSendSeller(site, types[1].ID, 0));
            Assert.True(TemplateMessageSetBLL.Instance.IsSendDistr(site, types[1].ID, 1));
            Assert.True(TemplateMessageSetBLL.Instance.IsSendBuyer(site, types[1].ID, 0));
            TemplateMessageSetModel second = TemplateMessageSetBLL.Instance.GetModel(site, types[1].ID);
            // The flags are compared as one array in the order seller, distributor, buyer, so a
            // failure shows all three at once.
            Assert.Equal(new[] { false, true, false }, new[] { second.SendSeller, second.SendDistr, second.SendBuyer });
            Assert.True(TemplateMessageSetBLL.Instance.GetModel(site, types[0].ID).SendSeller);

            // The list for the site is expected to hold exactly the three types added above.
            DataTable list = TemplateMessageListBLL.Instance.GetTemplateMessageList(site);
            Assert.Equal(3, list.Rows.Count);

            types[2].Name = "发货通知";
            // Unlike Add, Update answers a bool.
            Assert.True(TemplateMessageListBLL.Instance.Update(types[2]));
            Assert.Equal("发货通知", TemplateMessageListBLL.Instance.GetModel(types[2].ID).Name);

            // Two recipients hang off the same type and site, and both appear in GetModelList.
            int firstId = TemplateMoreBLL.Instance.Add(new TemplateMoreModel { SiteID = site, AgentsID = 1, ListID = types[0].ID, Name = "店员甲", Phone = "13800000001", SellerOpenId = "oA" });
            int secondId = TemplateMoreBLL.Instance.Add(new TemplateMoreModel { SiteID = site, AgentsID = 1, ListID = types[0].ID, Name = "店员乙", Phone = "13800000002", SellerOpenId = "oB" });
            var more = TemplateMoreBLL.Instance.GetModelList(site, types[0].ID);
            Assert.Equal(2, more.Count);
            // Add answers the new row's id
            Assert.NotEqual(firstId, secondId);
            // The row is picked by id rather than by position because the list order is not fixed
            // by these asserts.
            TemplateMoreModel a = more.Single(m => m.ID == firstId);
            Assert.Equal("店员甲", a.Name);
            a.Phone = "13900000001";
            a.ModTime = DateTime.Now;
            Assert.True(TemplateMoreBLL.Instance.Update(a));
            // This GetModel takes the id first and the site second, the reverse of
            // TemplateMessageSetBLL.GetModel.
            Assert.Equal("13900000001", TemplateMoreBLL.Instance.GetModel(a.ID, site).Phone);
            Assert.True(TemplateMoreBLL.Instance.Delete(a.ID, site));
            // another site's id does not reach this site's rows
            Assert.False(TemplateMoreBLL.Instance.Delete(secondId, 482));
            // One row remains, which shows that the delete through site 482 left the second
            // recipient in place.
            Assert.Single(TemplateMoreBLL.Instance.GetModelList(site, types[0].ID));
        }

        /// <summary>
        /// Runs raw SQL text on the RDBS connection and returns the result table.
        /// </summary>
        private static DataTable SQLHelperRead(string sql)
        {
            return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sql);
        }
    }
}
