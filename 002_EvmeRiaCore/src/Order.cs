using System.ComponentModel;

namespace EvmeRia.Core
{
   /// <summary>
   /// Orders store this state as its integer position, so members must only be added at the end.
   /// The Description texts repeat those in OrderStateText, and the two must be kept in step.
   /// </summary>
   public enum OrderState
   {
       /// <summary>
       /// 等待付款
       /// </summary>
       [Description("等待付款")]
       WaitPaying,
       /// <summary>
       /// 付款
       /// </summary>
       [Description("已付款")]
       Paying,
       /// <summary>
       /// 等待买家提取
       /// </summary>
       [Description("等待买家提取")]
       WaitintSince,
      /// <summary>
      /// 已发货
      /// </summary>
      [Description("已发货")]
       Sended,
       /// <summary>
       /// 已关闭
       /// </summary>
       [Description("已关闭（交易关闭）")]
       Closed,
       /// <summary>
       /// 交易完成
       /// </summary>
       [Description("已完成(交易完成)")]
       Completed,
       /// <summary>
       /// 正在退货中
       /// </summary>
       [Description("退货中")]
       Returned,
       /// <summary>
       /// 正在换货中
       /// </summary>
       [Description("换货中")]
       Refund,
       /// <summary>
       /// 已换货
       /// </summary>
       [Description("已换货")]
       AlreadyReturned,
       /// <summary>
       /// 已退款
       /// </summary>
       [Description("已退款")]
       alreadyRefund,
       /// <summary>
       /// 取消
       /// </summary>
       [Description("取消")]
       Cancelled,
       /// <summary>
       /// 换货被拒绝
       /// </summary>
       [Description("换货已拒绝")]
       alreadyHuanhuoJuJue,
       /// <summary>
       /// 退货被拒绝
       /// </summary>
       [Description("退货已拒绝")]
       alreadyTuiHuoJuJue,
       /// <summary>
       /// 已收货
       /// </summary>
       [Description("已收货")]
       TakeOvered,
       /// <summary>
       /// 退换货处理中
       /// </summary>
       [Description("退换货处理中")]
       ReturnChange

   }

   /// <summary>
   /// Returns the same texts as the Description attributes, but through a switch, so an edit to one
   /// does not change the other.
   /// </summary>
   public class OrderStateText
   {
       public static string GetText(int orderType)
       {
           // Values beyond ReturnChange (14), or negative values, are not rejected here. They fall
           // through to the unknown-status text.
           OrderState order = (OrderState)orderType;

           string state = "";
           switch (order)
           {
               case OrderState.WaitPaying:
                   state = "等待付款"; break;
               case OrderState.Paying:
                   state = "已付款"; break;
               case OrderState.WaitintSince:
                   state = "等待买家提取"; break;
               case OrderState.Sended:
                   state = "已发货"; break;
               case OrderState.Closed:
                   state = "已关闭（交易关闭）"; break;
               case OrderState.Completed:
                   state = "已完成(交易完成)"; break;
               case OrderState.Returned:
                   state = "退货中"; break;
               case OrderState.Refund:
                   state = "换货中"; break;
               case OrderState.AlreadyReturned:
                   state = "已换货"; break;
               case OrderState.alreadyRefund:
                   state = "已退款"; break;
               case OrderState.Cancelled:
                   state = "取消"; break;
               case OrderState.alreadyHuanhuoJuJue:
                   state = "换货已拒绝"; break;
               case OrderState.alreadyTuiHuoJuJue:
                   state = "退货已拒绝"; break;
               case OrderState.TakeOvered:
                   state = "已收货"; break;
               case OrderState.ReturnChange:
                   state = "退换货处理中"; break;
               default:
                   state = "未知状态"; break;
           }
           return state;
       }
   }
}
