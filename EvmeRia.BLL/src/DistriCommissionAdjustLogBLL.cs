using EvmeRia.Core;
using System.Data;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
   /// <summary>
   /// Business wrapper over the commission adjustment log; each call goes straight to
   /// DistriCommissionAdjustLogDAL.
   /// </summary>
   public class DistriCommissionAdjustLogBLL
    {
       public static DistriCommissionAdjustLogBLL Instance
       {
           get { return DALFactory<DistriCommissionAdjustLogBLL>.Instance; }
       }
       

       /// <summary>
       /// 添加分销商资金调整记录
       /// </summary>
       /// <param name="model"></param>
       /// <returns></returns>
       public bool AddDistriCommissionAdjustLog(DistriCommissionAdjustLogModel model)
       {
           return DistriCommissionAdjustLogDAL.Instance.Add(model);
       }

       /// <summary>
       /// 根据站点获取调整记录
       /// </summary>
       /// <param name="siteId"></param>
       /// <param name="userName"></param>
       /// <param name="mobile"></param>
       /// <param name="startTime"></param>
       /// <param name="endTime"></param>
       /// <param name="pageSize"></param>
       /// <param name="pageIndex"></param>
       /// <param name="record"></param>
       /// <returns></returns>
       public DataTable GetDistriCommissionAdjustLogBySiteId(int siteId, string userName, string mobile, string startTime, string endTime, int pageSize, int pageIndex, ref int record)
       {
           // record is passed by ref and receives the total row count used for paging.
           return DistriCommissionAdjustLogDAL.Instance.GetDistriCommissionAdjustLogBySiteId(siteId, userName, mobile, startTime, endTime, pageSize, pageIndex, ref  record);
       }
       
    }
}
