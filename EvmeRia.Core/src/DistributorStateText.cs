/*
 * Turns a distributor state number into its display label, using the same switch pattern as
 * DistributorLogTypeText.
 */
namespace EvmeRia.Core
{   
    public class DistributorStateText
    {
        /// <summary>
        /// Compares the argument against the four DistributorState members cast to int. Any other
        /// number, including one the enum never defines, falls to the default label, so the empty
        /// starting string is never returned.
        /// </summary>
        public static string GetText(int type)
        {
            string statenotetext = string.Empty;
            switch (type)
            {
                case (int)DistributorState.Pending:
                    statenotetext = "待审核";
                    break;
                case (int)DistributorState.Normal:
                    statenotetext = "正常";
                    break;
                case (int)DistributorState.Cancel:
                    statenotetext = "取消";
                    break;
                case (int)DistributorState.Negative:
                    statenotetext = "拒绝";
                    break;
                default:
                    statenotetext = "未知类型";
                    break;
            }
            return statenotetext;
        }
    }
}
