/*
 * Drives Home_TemplateBLL through one site's home-page templates, and each test uses its own site
 * id so their rows stay apart. The first test adds two templates both marked as default and checks
 * that only the later one stays default. It then saves new XML with the old version kept in backup
 * 1, makes the first template default again, clears that backup and deletes the other template.
 * The second test checks the refusals: an unknown Url cannot become default, and backup slot 4
 * does not exist.
 */
using System;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Storefront home-page templates with their three backups and the site default.</summary>
    public class HomeTemplateTests
    {
        private static Home_TemplateModel Template(int siteId, string url, string xml, bool moren)
        {
            // Every text field gets a value, with empty strings rather than null for the three
            // backups and their names.
            return new Home_TemplateModel { SiteID = siteId, Url = url, AgentsID = 1, XML = xml, CopyXML1 = "", CopyXML2 = "", CopyXML3 = "", Is_Moren = moren, AddTime = DateTime.Now, ModTime = DateTime.Now, Name1 = "", Name2 = "", Name3 = "" };
        }

        [Fact]
        public void TemplatesKeepBackupsAndOneDefault()
        {
            const int site = 471;
            // 6000 CJK characters check that a large XML value is stored and read back unchanged.
            string big = "<page>" + new string('块', 6000) + "</page>";
            Assert.True(Home_TemplateBLL.Instance.TransAdd(Template(site, "index", big, true)));
            Assert.True(Home_TemplateBLL.Instance.TransAdd(Template(site, "summer", "<page>夏</page>", true)));
            // a new default replaces the old one
            Assert.Equal("summer", Home_TemplateBLL.Instance.GetActiveModel(site).Url);
            Assert.False(Home_TemplateBLL.Instance.GetModel(site, "index").Is_Moren);
            Assert.Equal(big, Home_TemplateBLL.Instance.GetModel(site, "index").XML);

            // saving keeps the previous version as backup 1
            Home_TemplateModel index = Home_TemplateBLL.Instance.GetModel(site, "index");
            // Update stores what the model holds, so the caller copies the current XML into backup
            // 1 before overwriting it.
            index.CopyXML1 = index.XML;
            index.Name1 = "备份一";
            index.ModTime1 = DateTime.Now;
            index.XML = "<page>新</page>";
            index.ModTime = DateTime.Now;
            Assert.True(Home_TemplateBLL.Instance.Update(index));
            Home_TemplateModel saved = Home_TemplateBLL.Instance.GetModel(site, "index");
            Assert.Equal("<page>新</page>", saved.XML);
            Assert.Equal(big, saved.CopyXML1);
            Assert.Equal("备份一", saved.Name1);

            Assert.True(Home_TemplateBLL.Instance.UpdateMoren(site, "index"));
            Assert.Equal("index", Home_TemplateBLL.Instance.GetActiveModel(site).Url);
            // Sorted by Url, "index" comes before "summer", so the expected pair means index is
            // the default and summer is not.
            Assert.Equal(new[] { true, false }, Home_TemplateBLL.Instance.GetModelList(site).OrderBy(t => t.Url).Select(t => t.Is_Moren));

            Assert.True(Home_TemplateBLL.Instance.ClearBF(site, "index", 1));
            // Clearing a slot leaves an empty string, not null.
            Assert.Equal("", Home_TemplateBLL.Instance.GetModel(site, "index").CopyXML1);

            Assert.True(Home_TemplateBLL.Instance.Delete(site, "summer"));
            // Only "index" is left for this site.
            Assert.Single(Home_TemplateBLL.Instance.GetModelList(site));
        }

        [Fact]
        public void UnknownTemplateCannotBecomeDefaultAndBadBackupSlotIsRefused()
        {
            const int site = 472;
            Assert.True(Home_TemplateBLL.Instance.TransAdd(Template(site, "index", "<page/>", true)));
            // the old default stays when the new one does not exist
            Assert.False(Home_TemplateBLL.Instance.UpdateMoren(site, "nosuch"));
            Assert.Equal("index", Home_TemplateBLL.Instance.GetActiveModel(site).Url);
            // The backup slots are 1 to 3, so slot 4 is refused.
            Assert.False(Home_TemplateBLL.Instance.ClearBF(site, "index", 4));
            // GetModel returns null when no template has the Url.
            Assert.Null(Home_TemplateBLL.Instance.GetModel(site, "nosuch"));
        }
    }
}
