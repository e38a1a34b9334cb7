/*
 * Forwards create, delete, fetch and update of the refund password record to RefundpasswordDAL,
 * with delete and fetch keyed by SiteID. Add returns the DAL's int, and the others its bool or
 * model.
 */
namespace EvmeRia.BLL
{
    using System.Runtime.CompilerServices;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class RefundpasswordBLL
    {
        public int Add(RefundpasswordModel model)
        {
            return RefundpasswordDAL.Instance.Add(model);
        }

        public bool Delete(int SiteID)
        {
            return RefundpasswordDAL.Instance.Delete(SiteID);
        }

        public RefundpasswordModel GetModel(int SiteID)
        {
            return RefundpasswordDAL.Instance.GetModel(SiteID);
        }

        public bool Update(RefundpasswordModel model)
        {
            return RefundpasswordDAL.Instance.Update(model);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;RefundpasswordBLL&gt;; no state lives here.
        /// </summary>
        public static RefundpasswordBLL Instance
        {
            get
            {
                return DALFactory<RefundpasswordBLL>.Instance;
            }
        }
    }
}
