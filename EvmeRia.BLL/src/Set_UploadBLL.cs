/*
 * Passes create, delete, fetch and update of the per-site Set_Upload record to Set_UploadDAL
 * unchanged. SiteId keys delete and fetch, and each result is the DAL's.
 */
namespace EvmeRia.BLL
{
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class Set_UploadBLL
    {
        public int Add(Set_UploadModel model)
        {
            return Set_UploadDAL.Instance.Add(model);
        }

        public bool Delete(int SiteId)
        {
            return Set_UploadDAL.Instance.Delete(SiteId);
        }

        public Set_UploadModel GetModel(int SiteId)
        {
            return Set_UploadDAL.Instance.GetModel(SiteId);
        }

        public bool Update(Set_UploadModel model)
        {
            return Set_UploadDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;Set_UploadBLL&gt;; the class holds no fields.
        /// </summary>
        public static Set_UploadBLL Instance
        {
            get
            {
                return DALFactory<Set_UploadBLL>.Instance;
            }
        }
    }
}
