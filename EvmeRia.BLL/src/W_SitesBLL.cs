/*
 * Business-layer facade for site records. Profile, cost, package, token, index and navigation
 * updates, credential and token reads through ref parameters, QR codes and merchant info all pass
 * to W_SitesDAL. Two methods do more: the password change hashes both passwords before the DAL
 * sees them, and GetAccessToken combines the stored app credentials, the web cache and WechatApi
 * to return an access token.
 */
namespace EvmeRia.BLL
{
    using AooFu.Tools;
    using System;
    using System.Data;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class W_SitesBLL
    {
        public static W_SitesBLL Instance
        {
            get
            {
                return DALFactory<W_SitesBLL>.Instance;
            }
        }

        /// <summary>
        /// Twenty-two arguments go through in order. Many are adjacent strings or bools, so
        /// swapping two of them still compiles.
        /// </summary>
        public bool Update_UserInfo(int ID, string tel, string address, decimal Longitude, decimal Latitude, string Title, string Keywords, string Description, string BakImgIndex, string BakImg, string BakMusic, bool IsBakImg, bool IsBakMusic, string StatCode, bool IsShowTel, bool IsShortcutMenu, bool IsButtonMenu, int Open_animation, int BG_Animation, string QR_Code, string WeChaNo, string WeChaName)
        {
            return W_SitesDAL.Instance.Update_UserInfo(ID, tel, address, Longitude, Latitude, Title, Keywords, Description, BakImgIndex, BakImg, BakMusic, IsBakImg, IsBakMusic, StatCode, IsShowTel, IsShortcutMenu, IsButtonMenu, Open_animation, BG_Animation, QR_Code, WeChaNo, WeChaName);
        }

        public bool Update_Cost(int ID, decimal Cost)
        {
            return W_SitesDAL.Instance.Update_Cost(ID, Cost);
        }

        public bool Update_PackageType(int ID, int PackageType)
        {
            return W_SitesDAL.Instance.Update_PackageType(ID, PackageType);
        }

        public bool Update_Token(int ID, string Token)
        {
            return W_SitesDAL.Instance.Update_Token(ID, Token);
        }

        public int Update_Password(int ID, string Password, string old_Psw)
        {
            // Both the new and the old password go through Security.MD5Encrypt with the same 0x20
            // argument, so the DAL receives only these hashes and never the plain text.
            return W_SitesDAL.Instance.Update_Password(ID, Security.MD5Encrypt(Password, 0x20), Security.MD5Encrypt(old_Psw, 0x20));
        }

        public bool Update_HeadImg(int siteid, string HeadImg)
        {
            return W_SitesDAL.Instance.Update_HeadImg(siteid, HeadImg);
        }

        public DataTable Login_UserName_Password(string username, string password, int SiteID)
        {
            // This method passes the password through as given; it does not apply the MD5 step
            // that Update_Password uses.
            return W_SitesDAL.Instance.Login_UserName_Password(username, password, SiteID);
        }

        public void GetPublic_Accounts_Token(int ID, ref string Public_Accounts, ref string Token)
        {
            // Returns nothing; the account and token come back through the ref parameters.
            W_SitesDAL.Instance.GetPublic_Accounts_Token(ID, ref Public_Accounts, ref Token);
        }

        public void GetAppId_AppSecret(int ID, ref string AppId, ref string AppSecret)
        {
            // GetAccessToken below calls this to obtain the app ID, which it also uses as its
            // cache key, and the app secret.
            W_SitesDAL.Instance.GetAppId_AppSecret(ID, ref AppId, ref AppSecret);
        }

        public void GetAccess_token(int ID, ref string Access_token, ref DateTime Access_tokenTime)
        {
            // GetAccessToken does not read this stored pair; it relies on the web cache instead.
            W_SitesDAL.Instance.GetAccess_token(ID, ref Access_token, ref Access_tokenTime);
        }

        public void GetMemberInfo(int ID, ref string MemberInfo)
        {
            W_SitesDAL.Instance.GetMemberInfo(ID, ref MemberInfo);
        }

        public bool Update_MemberInfo(int ID, string MemberInfo)
        {
            return W_SitesDAL.Instance.Update_MemberInfo(ID, MemberInfo);
        }

        public bool Update_Access_token(int ID, string Access_token, DateTime Access_tokenTime)
        {
            return W_SitesDAL.Instance.Update_Access_token(ID, Access_token, Access_tokenTime);
        }

        public bool Update_AppId_AppSecret(int ID, string AppId, string AppSecret, string Public_Accounts, string Token)
        {
            // Sets four credential values in one call, the same names that GetAppId_AppSecret and
            // GetPublic_Accounts_Token read back.
            return W_SitesDAL.Instance.Update_AppId_AppSecret(ID, AppId, AppSecret, Public_Accounts, Token);
        }

        public bool Update_ToUserName(int SiteID, string ToUserName)
        {
            return W_SitesDAL.Instance.Update_ToUserName(SiteID, ToUserName);
        }

        public bool Update_DefaultPic(int ID, string DefaultPic)
        {
            return W_SitesDAL.Instance.Update_DefaultPic(ID, DefaultPic);
        }

        public bool Update_HomeIndex(int ID, int Index)
        {
            // Each index and navigation setter takes a site ID and an int, and returns the DAL's
            // bool.
            return W_SitesDAL.Instance.Update_HomeIndex(ID, Index);
        }

        public bool Update_ChannelIndex(int ID, int Index)
        {
            return W_SitesDAL.Instance.Update_ChannelIndex(ID, Index);
        }

        public bool Update_ListIndex(int ID, int Index)
        {
            return W_SitesDAL.Instance.Update_ListIndex(ID, Index);
        }

        public bool Update_DetailIndex(int ID, int Index)
        {
            return W_SitesDAL.Instance.Update_DetailIndex(ID, Index);
        }

        public bool Update_HomeNav(int ID, int Index)
        {
            return W_SitesDAL.Instance.Update_HomeNav(ID, Index);
        }

        public bool Update_InsideNav(int ID, int Index)
        {
            return W_SitesDAL.Instance.Update_InsideNav(ID, Index);
        }

        public DataTable GetSiteWechatType(int siteID)
        {
            return W_SitesDAL.Instance.GetSiteWechatType(siteID);
        }

        public bool InsertSiteWechatType(int siteID, int tid)
        {
            return W_SitesDAL.Instance.InsertSiteWechatType(siteID, tid);
        }

        public bool UpdateSiteWechatType(int siteID, int tid)
        {
            return W_SitesDAL.Instance.UpdateSiteWechatType(siteID, tid);
        }

        public bool CheckWechatType(int siteid)
        {
            return W_SitesDAL.Instance.CheckWechatType(siteid);
        }

        public string GetW_SiteInf(int nW_SitesId)
        {
            return W_SitesDAL.Instance.GetW_SiteInf(nW_SitesId);
        }

        public string GetSiteName(int ID)
        {
            return W_SitesDAL.Instance.GetSiteName(ID);
        }

        public DataTable GetQRCode(int siteid)
        {
            return W_SitesDAL.Instance.GetQRCode(siteid);
        }

        public bool Update_QRCode(int siteid, string QR_Code)
        {
            return W_SitesDAL.Instance.Update_QRCode(siteid, QR_Code);
        }

        public WechatMchInfo GetWeiXinMchInfo(int siteId)
        {
            return W_SitesDAL.Instance.GetWeiXinMchInfo(siteId);
        }

        public int GetAgentsID(int siteid)
        {
            return W_SitesDAL.Instance.GetAgentsID(siteid);
        }

        /// <summary>
        /// Returns the site's access token: the cached one while it lasts, else a newly requested
        /// one; an empty string when the request failed; exceptions are logged and never rethrown.
        /// </summary>
        public string GetAccessToken(int siteId)
        {
            // str stays empty unless a cached or fetched token is assigned, so an exception before
            // that point makes the method return "".
            string str = string.Empty;
            string appId = string.Empty;
            string appSecret = string.Empty;
            string errcode = string.Empty;
            // errcode and expiresIn change only if WechatApi assigns them; on a cache hit they
            // keep "" and 0 in the log line.
            int expiresIn = 0;
            try
            {
                // appId is also the cache key, so sites with the same app ID share one cached
                // token.
                Instance.GetAppId_AppSecret(siteId, ref appId, ref appSecret);
                // A request is made only when the cache holds no token under this key.
                str = TypeHelper.To_String(WebHelper.GetCache(appId, null), "");
                if (str == "")
                {
                    str = WechatApi.GetAccessToken(appId, appSecret, ref errcode, ref expiresIn);
                    // The cache lifetime is fixed at 1 hour 30 minutes, whatever expiresIn says,
                    // and whatever WechatApi returned is cached, even an empty string.
                    WebHelper.SetCache(appId, str, new TimeSpan(1, 30, 0));
                }
            }
            catch (Exception exception)
            {
                // The log records the runtime type name and the full exception text. Execution
                // then falls through to the info log and the return.
                Log.Error(exception, base.GetType() + "," + exception.ToString());
            }
            // The log never shows the token: a non-empty one appears as *** and an empty one as
            // nothing, so the log shows only whether one was obtained.
            Log.Info(string.Concat(new object[] { "---------------------------accToken:", string.IsNullOrEmpty(str) ? "" : "***", ",errcode:", errcode, ",expires_in:", expiresIn }));
            return str;
        }
    }
}
