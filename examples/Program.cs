// Example: a shop back office calling a few business-layer jobs on the running database
// (start it first with scripts/start.sh). Usage: mono examples/bin/Release/net48/Example.exe [siteId]
using System;
using System.Collections.Generic;
using EvmeRia.BLL;
using EvmeRia.Core;

class Program
{
    static int Main(string[] args)
    {
        int site = args.Length > 0 ? int.Parse(args[0]) : 90;

        // Site settings: one row per site.
        if (Set_SiteBLL.Instance.GetModel(site) == null)
        {
            Set_SiteBLL.Instance.Add(new Set_SiteModel { SiteID = site, AgentsID = 1, ShopTitle = "示例商城", ShopName = "Example", AddTime = DateTime.Now });
        }
        Console.WriteLine("site {0}: {1}", site, Set_SiteBLL.Instance.GetModel(site).ShopTitle);

        // Brands: add two, then read them back a page at a time.
        foreach (string title in new[] { "Tea" + DateTime.Now.Ticks % 10000, "Cup" + DateTime.Now.Ticks % 10000 })
        {
            BrandsBLL.Instance.Add(new BrandsModel { SiteID = site, AgentsId = 1, Title = title, Logo = "", DisplyOrder = 1, AddTime = DateTime.Now, ModTime = DateTime.Now });
        }
        int count = 0;
        List<BrandsModel> page = BrandsBLL.Instance.GetPageList(site, "", 10, 1, ref count);
        Console.WriteLine("brands: {0} in all, first page: {1}", count, string.Join(", ", page.ConvertAll(b => b.Title)));

        // Image library: a folder and the number of images in it.
        string folder = CodeHelper.GetCode(site, new Random());
        ImageFileBLL.Instance.AddImageFile(new ImageFileModel { FileCode = folder, SiteId = site, FileName = "Products", ParentCode = "0", AddTime = DateTime.Now });
        Console.WriteLine("folder {0}: {1} images", folder, ImageFileBLL.Instance.GetFileImageCount(site, folder));
        return 0;
    }
}
