namespace EvmeRia.Core
{
    /// <summary>
    /// 佣金行为枚举
    /// </summary>
    public enum CommissionActionType
    {
        /// <summary>
        /// 通过销售赚取
        /// </summary> 
        Sales,
        /// <summary>
        /// 管理员手动调整
        /// </summary>
        AdminAdjust,
        /// <summary>
        /// 管理员扣除佣金
        /// </summary>
        Deduct,
        /// <summary>
        /// 升级奖励
        /// </summary>
        UpgradeBonus,
        /// <summary>
        /// 提现
        /// </summary>
        Cash
    }


    /// <summary>
    /// Gives the display text for a stored CommissionActionType value. The stored integer is the
    /// member's position in the enum, so adding members anywhere but the end changes the text of
    /// existing records.
    /// </summary>
    public class CommissionActionTypeText
    {
        public static string GetText(int type)
        {
            // Casting an int to an enum never checks the range, so out-of-range values reach the
            // default branch instead of throwing.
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
    /// 佣金状态枚举
    /// </summary>
    public enum CommissionStatus
    {

        /// <summary>
        /// 等待商家确认
        /// </summary> 
        Checking,
        /// <summary>
        /// 商家拒绝发放
        /// </summary> 
        Refuse,
        /// <summary>
        /// 使用中
        /// </summary>
        Using,
        /// <summary>
        /// 冻结
        /// </summary>
        Frozen,
        /// <summary>
        /// 已注销
        /// </summary>
        Destroy
    }

    /// <summary>
    /// Gives the display text for a stored CommissionStatus value. Only 0 to 4 have texts; anything
    /// else gets the unknown-status text.
    /// </summary>
    public class CommissionStatusText
    {
        public static string GetText(int type)
        {
            CommissionStatus act = (CommissionStatus)type;

            string cont = string.Empty;
            switch (act)
            {
                case CommissionStatus.Checking:
                    cont = "审核中"; break;
                case CommissionStatus.Refuse:
                    cont = "商家拒绝发放"; break;
                case CommissionStatus.Using:
                    cont = "使用中"; break;
                case CommissionStatus.Frozen:
                    cont = "冻结"; break;
                case CommissionStatus.Destroy:
                    cont = "分销商已注销"; break;
                default:
                    cont = "未知状态"; break;
            }
            return cont;
        }
    }


    /// <summary>
    /// 提现账户类型
    /// </summary>
    public enum DistriAccoutType
    {
        /// <summary>
        /// 所有的账户类型
        /// </summary> 
        All,
        /// <summary>
        /// 微信
        /// </summary>
        WeChat,
        /// <summary>
        /// 支付宝
        /// </summary>
        AliPay,
        /// <summary>
        /// 银行卡
        /// </summary>
        BackCard
    }


    /// <summary>
    /// All (0) is a filter value, not a real account type. It falls into the default branch and
    /// shows the same unknown-type text as out-of-range values.
    /// </summary>
    public class DistriAccoutTypeText
    {
        public static string GetText(int type)
        {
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
    /// 提现状态
    /// </summary>
    public enum CommissionCashState
    {
        /// <summary>
        /// 审核中
        /// </summary>
        Checking,
        /// <summary>
        /// 已取消
        /// </summary>
        Cancle,
        /// <summary>
        /// 已接受
        /// </summary>
        Accept,
        /// <summary>
        /// 已拒绝
        /// </summary>
        Refuse,
        /// <summary>
        /// 已打款
        /// </summary>
        PayMoney,
        /// <summary>
        /// 打款失败
        /// </summary>
        PayFail,
        /// <summary>
        /// 打款成功
        /// </summary>
        PaySuccess,
        /// <summary>
        /// 确认到账
        /// </summary>
        PayMakeSure,
        /// <summary>
        /// 已成功
        /// </summary>
        Success,
        /// <summary>
        /// 已失败
        /// </summary>
        Failed
    }

    /// <summary>
    /// Gives the display text for a payout state. Only values 0 to 9 are mapped, and the order of
    /// CommissionCashState members fixes which stored integer means which state.
    /// </summary>
    public class CommissionCashStateText
    {
        public static string GetText(int type)
        {
            // Out-of-range integers pass the cast unchanged and get the unknown-status text.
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
