/*
 * Maps stored integer codes for commission actions, commission states, payout account types and
 * payout states to the Chinese labels shown to users. Each class casts the int to its enum and
 * switches on it, so every int gets some text, and values outside the listed cases fall back to an
 * unknown label.
 */
namespace EvmeRia.Core
{


    /// <summary>
    /// Gives the display text for a stored CommissionActionType value (Enums.cs: Sales 10,
    /// AdminAdjust 40, Deduct 90, Cash 100, UpgradeBonus 110).
    /// </summary>
    public class CommissionActionTypeText
    {
        public static string GetText(int type)
        {
            // Casting an int to an enum never throws, so an undefined value such as 20 passes here
            // and is caught by the default branch.
            CommissionActionType act = (CommissionActionType)type;

            string cont = string.Empty;
            switch (act)
            {
                case CommissionActionType.Sales:
                    cont = "通过销售商品赚取佣金"; break;
                case CommissionActionType.AdminAdjust:
                    cont = "管理员手动调整佣金"; break;
                case CommissionActionType.Deduct:
                    cont = "扣除佣金"; break;
                case CommissionActionType.UpgradeBonus:
                    cont = "升级奖励"; break;
                case CommissionActionType.Cash:
                    cont = "提现"; break;
                default:
                    cont = "未知类型"; break;
            }
            return cont;
        }
    }



    /// <summary>
    /// Gives the display text for a stored CommissionStatus value (Enums.cs: Checking 0, Using 1,
    /// Frozen 2, Destroy 3, Refuse 11); anything else gets the unknown-status text.
    /// </summary>
    public class CommissionStatusText
    {
        public static string GetText(int type)
        {
            // The same cast-and-switch as above; a value such as 5 lies between Destroy and Refuse
            // and gets the unknown-status text.
            CommissionStatus act = (CommissionStatus)type;

            string cont = string.Empty;
            switch (act)
            {
                case CommissionStatus.Checking:
                    cont = "审核中"; break;
                // Refuse (11) reads as the merchant refusing to pay out the commission, which is
                // separate from the Refuse state of a payout request below.
                case CommissionStatus.Refuse:
                    cont = "商家拒绝发放"; break;
                case CommissionStatus.Using:
                    cont = "使用中"; break;
                case CommissionStatus.Frozen:
                    cont = "冻结"; break;
                case CommissionStatus.Destroy:
                    // Destroy is labelled as the distributor having deregistered.
                    cont = "分销商已注销"; break;
                default:
                    cont = "未知状态"; break;
            }
            return cont;
        }
    }




    /// <summary>
    /// Gives the display text for a stored account type (Enums.cs: WeChat 10, AliPay 20,
    /// BackCard 30); other values show the unknown-type text.
    /// </summary>
    public class DistriAccoutTypeText
    {
        public static string GetText(int type)
        {
            // WeChat, Alipay and bank card are the only recognised account types; any other stored
            // number, including 0, shows the unknown-type text.
            DistriAccoutType act = (DistriAccoutType)type;
            string cont = string.Empty;
            switch (act)
            {
                case DistriAccoutType.WeChat:
                    cont = "微信"; break;
                case DistriAccoutType.AliPay:
                    cont = "支付宝"; break;
                case DistriAccoutType.BackCard:
                    cont = "银行卡"; break;
                default:
                    cont = "未知类型"; break;
            }
            return cont;
        }
    }



    /// <summary>
    /// Gives the display text for a payout state, by the values Enums.cs gives CommissionCashState
    /// (1 to 10).
    /// </summary>
    public class CommissionCashStateText
    {
        public static string GetText(int type)
        {
            // Checking has the same label as CommissionStatus.Checking, so the caller's context
            // decides whether a commission or a payout is under review.
            CommissionCashState act = (CommissionCashState)type;

            string cont = string.Empty;
            switch (act)
            {
                case CommissionCashState.Checking:
                    cont = "审核中"; break;
                case CommissionCashState.Cancle:
                    cont = "取消"; break;
                case CommissionCashState.Accept:
                    cont = "接受"; break;
                case CommissionCashState.Refuse:
                    cont = "拒绝"; break;
                // The labels from here on cover the merchant paying, the transfer failing or
                // succeeding, the user confirming receipt, and the withdrawal succeeding or
                // failing.
                case CommissionCashState.PayMoney:
                    cont = "商家已打款"; break;
                case CommissionCashState.PayFail:
                    cont = "打款失败"; break;
                case CommissionCashState.PaySuccess:
                    cont = "打款成功"; break;
                case CommissionCashState.PayMakeSure:
                    cont = "用户确认到账"; break;
                case CommissionCashState.Success:
                    cont = "提现成功"; break;
                case CommissionCashState.Failed:
                    cont = "提现失败"; break;
                default:
                    cont = "未知状态"; break;
            }
            return cont;
        }
    }
}
