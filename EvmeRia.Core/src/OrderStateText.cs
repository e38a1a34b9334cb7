/*
 * Turns a stored order-state number into the Chinese label shown for it. GetText casts the number
 * to OrderState and picks the label with a switch. It is static and keeps no state, so it needs no
 * setup and can be called in any order.
 */
using System.ComponentModel;

namespace EvmeRia.Core
{
   /// <summary>
   /// Gives the display text for a stored OrderState value (the values Enums.cs gives OrderState).
   /// </summary>
   public class OrderStateText
   {
       public static string GetText(int orderType)
       {
           // Values that name no OrderState member (Enums.cs: 30 to 250) are not rejected here.
           // They fall through to the unknown-status text.
           OrderState order = (OrderState)orderType;

           // Every branch of the switch below assigns state, so the empty starting value is never
           // returned.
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
               // Any value that matches none of the cases above gets this text, so a member added
               // to OrderState shows as unknown until it gets its own case here.
               default:
                   state = "未知状态"; break;
           }
           return state;
       }
   }
}
