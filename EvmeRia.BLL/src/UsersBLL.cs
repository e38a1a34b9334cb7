/*
 * Handles user records for a site, mostly by forwarding calls to UsersDAL. The one place with its
 * own logic is GetUserRanksByUserCode, which works out a user's rank. It reads the user and the
 * site settings, then either takes the rank stored on the user or picks a rank whose threshold the
 * user meets. That rank comes from a list loaded for the site's upgrade condition. Paging, balance
 * and profile updates pass their arguments straight through to the DAL.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core; 
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    public  class UsersBLL
    {
        /// <summary>
        /// 单例
        /// </summary>
        public static UsersBLL Instance
        {
            get { return DALFactory<UsersBLL>.Instance; }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(UsersModel model)
        {
            return UsersDAL.Instance.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(UsersModel model)
        {
            return UsersDAL.Instance.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string UserCode, int SiteID)
        {
            return UsersDAL.Instance.Delete(UserCode, SiteID);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public UsersModel GetModel(string UserCode, int SiteID)
        {
            return UsersDAL.Instance.GetModel(UserCode, SiteID);
        }

        /// <summary>
        /// 得到分销会员编码
        /// </summary>
        public string GetModelByDisCode(string DisCode, int SiteID)
        {
            return UsersDAL.Instance.GetModelByDisCode(DisCode, SiteID);
        }

        /// <summary>
        /// 通过openid得到一个对象实体
        /// </summary>
        public UsersModel GeUserstModel(string Openid, int SiteID)
        {
            return UsersDAL.Instance.GeUserstModel(Openid, SiteID);
        }

        /// <summary>
        /// 根据用户编码获取userInfo
        /// </summary>
        public DataTable GetUserInfo(string UserCode, int SiteID)
        {
            return UsersDAL.Instance.GetUserInfo(UserCode, SiteID);

        }

        /// <summary>
        /// record is passed by reference so the DAL can set it for the caller. The filters and
        /// paging values go through unchanged.
        /// </summary>
        public DataTable GetUserList(int agentsId, int siteId, string nickName, int userLevel, string startTime, string endTime, int pageSize, int pageIndex, ref int record)
        {
            return UsersDAL.Instance.GetUserList(agentsId,siteId,nickName,userLevel,startTime,endTime, pageSize, pageIndex, ref record);
        }

        public User_RanksModel GetUserRanksByUserCode(int siteId, string userCode)
        {
            // Starts with a blank model, so every path that finds no rank returns this empty
            // object rather than null.
            User_RanksModel user_RanksModel = new User_RanksModel();
            UsersModel usersModel = UsersBLL.Instance.GetModel(userCode, siteId);
            // Without site settings there is no upgrade condition, so the method skips everything
            // below and returns the blank model.
            Set_VshopModel siteModel = Set_VshopBLL.Instance.GetModel(siteId);
           
            if (siteModel != null)
            {
                // The list is loaded before the user is checked, using the site's UpgrandCondition
                // to select ranks.
                List<User_RanksModel> ranksList = EvmeRia.DAL.User_RanksDAL.Instance.GetModelByContion(siteId, siteModel.UpgrandCondition);

                if (usersModel != null)
                {
                    // A nonzero RankCredits is treated as a rank ID, and it wins only if that rank
                    // exists for the site. Otherwise the rank is derived from the user's figures.
                    if (usersModel.RankCredits != 0 && User_RanksBLL.Instance.IsExitUserRankById(siteId, usersModel.RankCredits))
                    {
                        user_RanksModel = User_RanksBLL.Instance.GetModel(usersModel.RankCredits, siteId);
                    }
                    else
                    {
                        if (ranksList != null && ranksList.Count > 0)
                        {
                            // Condition 0 compares PayBalance with Turnover, and condition 1
                            // compares TradeCount with TradingTimes. Any other value leaves the
                            // blank model.
                            if (siteModel.UpgrandCondition == 0)
                            {
                                for (int i = 0; i < ranksList.Count; i++)
                                {
                                    // The first rank the user meets is taken, so list order
                                    // decides the result. For example, with ranks ordered by
                                    // Turnover 1000, 500, 0 and a PayBalance of 600, the 1000 rank
                                    // fails and the 500 rank is chosen.
                                    if (usersModel.PayBalance >= ranksList[i].Turnover)
                                    {
                                        user_RanksModel = ranksList[i];
                                        break;
                                    }
                                }
                            }
                            else if (siteModel.UpgrandCondition == 1)
                            {
                                for (int i = 0; i < ranksList.Count; i++)
                                {
                                    // The same first-match rule applies to trade counts. If no
                                    // rank's TradingTimes is reached, the blank model is returned.
                                    if (usersModel.TradeCount >= ranksList[i].TradingTimes)
                                    {
                                        user_RanksModel = ranksList[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return user_RanksModel;
        }

        public bool UpdateUserRankByUserCode(int siteId, string userCode,int userRank)
        {
            return UsersDAL.Instance.UpdateUserRankByUserCode(siteId, userCode, userRank);
        }
        public bool UpdatePartUserInfo(int siteId,string userCode,string userName,string mobile,string email,string password)
        {
            return UsersDAL.Instance.UpdatePartUserInfo(siteId, userCode, userName, mobile, email,password);
        }
        /// <summary>
        /// payFree is passed to the DAL as is, with no sign or range check here.
        /// </summary>
        public bool AddUserPayBalance(int siteId, string userCode, decimal payFree)
        {
            return UsersDAL.Instance.AddUserPayBalance(siteId,userCode,payFree);
        }

        public bool DeleteUserInfo(int agentsId,int siteId,string userCode)
        {
            return UsersDAL.Instance.DeleteUserInfo(agentsId, siteId, userCode);
        }

        public bool UpdateUserHeadImg(int siteId,string userCode,string nickname,string headimg)
        {
            return UsersDAL.Instance.UpdateUserHeadImg(siteId, userCode,nickname,headimg);
        }
    }
}
