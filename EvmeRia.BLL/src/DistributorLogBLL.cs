/*
 * Records and pages distributor operation logs by forwarding to DistributorLogDAL.Instance; the
 * listing filters by operator name, action type and a time range given as strings, and fills
 * record by reference.
 */
using EvmeRia.DAL;
using EvmeRia.Core;

namespace EvmeRia.BLL
{
    public class DistributorLogBLL
    {
        public static DistributorLogBLL Instance
        {
            get { return DALFactory<DistributorLogBLL>.Instance; }
        }

        public bool AddDistributorLog(DistributorLogModel model)
        {
            return DistributorLogDAL.Instance.Add(model);
        }

        public System.Data.DataTable GetDistributorLogListBySiteId(int siteId, string operatorName, int actionType, string startTime, string endTime, int pageSize, int pageIndex, ref int record)
        {
            return DistributorLogDAL.Instance.GetDistributorLogListBySiteId(siteId, operatorName, actionType, startTime, endTime, pageSize, pageIndex, ref record);
        }
    }

}
