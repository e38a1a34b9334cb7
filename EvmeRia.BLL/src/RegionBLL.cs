/*
 * Forwards region lookups to RegionDAL. It adds GetRegionNameInfoByCode, which climbs the parent
 * chain with repeated GetRegionByCode calls to build a space-separated full name.
 */
namespace EvmeRia.BLL
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class RegionBLL
    {
        public List<RegionModel> GetModelList(int Level)
        {
            return RegionDAL.Instance.GetModelList(Level);
        }

        public RegionModel GetRegionByCode(string code)
        {
            return RegionDAL.Instance.GetRegionByCode(code);
        }

        /// <summary>
        /// Returns the DAL's DataTable unmapped; note the DAL method is named
        /// GetRegionByParentCode.
        /// </summary>
        public DataTable GetRegionListByParentCode(string parentCode)
        {
            return RegionDAL.Instance.GetRegionByParentCode(parentCode);
        }

        /// <summary>
        /// Only codes of exactly six characters are resolved; any other length returns an empty
        /// string. An empty ParentCode marks a top region, so the result has one, two or at most
        /// three names, top first. A code with a parent and a grandparent gives "Top Middle Own".
        /// code must not be null, and each lookup must return a model.
        /// </summary>
        public string GetRegionNameInfoByCode(string code)
        {
            string str = string.Empty;
            if (code.Length == 6)
            {
                RegionModel regionByCode = this.GetRegionByCode(code);
                if (regionByCode.ParentCode != "")
                {
                    RegionModel model2 = this.GetRegionByCode(regionByCode.ParentCode);
                    if (model2.ParentCode != "")
                    {
                        RegionModel model3 = this.GetRegionByCode(model2.ParentCode);
                        str = model3.Name + " " + model2.Name + " " + regionByCode.Name;
                    }
                    else
                    {
                        str = model2.Name + " " + regionByCode.Name;
                    }
                }
                else
                {
                    str = regionByCode.Name;
                }
            }
            return str;
        }

        public static RegionBLL Instance
        {
            get
            {
                return DALFactory<RegionBLL>.Instance;
            }
        }
    }
}
