/*
 * Maps a distributor log type number to a fixed Chinese label, using a switch over
 * DistributorLogType members cast to int.
 */
namespace EvmeRia.Core
{
   public class DistributorLogTypeText
    {
       /// <summary>
       /// Static, so no instance is needed, and the result depends only on type. Every branch
       /// assigns a label, so the initial empty string is never returned. Any number that matches
       /// none of the seven cases yields the unknown-type label.
       /// </summary>
       public static string GetText( int type )
       {
            string typenotetext= string.Empty;
            // Case labels must be distinct constants. If two DistributorLogType members shared a
            // value, this switch would not compile.
            switch (type)
	            {
		                case (int)DistributorLogType.ModifyCommissionRule:
                            typenotetext = "修改佣金规则";
		                    break;
                        case (int)DistributorLogType.ModifyDistriLockRule:
                            typenotetext = "修改分销商锁定规则";
                            break;
                        case (int)DistributorLogType.NewDistributorReg:
                            typenotetext = "新分销商注册";
                            break;
                        case (int)DistributorLogType.ChangeSupervisor:
                            typenotetext = "变更上级";
                            break;
                        case (int)DistributorLogType.ModifyDistriUpgrade:
                            typenotetext = "修改分销商升级条件";
                            break;
                        case (int)DistributorLogType.ModifyDistriUpgradeInfo:
                            typenotetext = "修改分销商等级信息";
                            break;
                        case (int)DistributorLogType.ModifyDistriLevel:
                            typenotetext = "调整分销商等级";
                            break;
                        default:
                            typenotetext = "未知类型";
                            break;
	             } 
            return typenotetext;
       }
    }
}
