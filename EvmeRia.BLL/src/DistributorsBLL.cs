/*
 * Serves distributor operations for a site-based shop. Most methods pass their arguments straight
 * to DistributorsDAL.Instance and return its result. A few build their result here:
 * GetDistributorsInfoListAll walks two levels of the referral tree through User_RelationshipBLL.
 * GetDistriCodeLevel5ByDistriUserCode repeats a DAL lookup to gather codes four levels deep, and
 * GetDistriSubInfoByUserCode totals a distributor's subordinates into a one-row DataTable. The QR
 * methods either ask the WeChat API with the site's app credentials from W_SitesBLL, or encode
 * text locally and write PNG files under per-site upload folders. No state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;			//提供 Microsoft SQL Server 的数据源的类
using System.Collections.Generic;
using System.Text;
using EvmeRia.Core;
using EvmeRia.DAL;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using System.IO;
using ALRITRA.ClassLibrary;
using AooFu.Tools;
using System.Drawing.Imaging;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 分销商业务类
	/// </summary>
	public class DistributorsBLL
	{
        /// <summary>
        /// Shared instance taken from DALFactory for this type; methods below also reach their own
        /// class through Instance.
        /// </summary>
        public static DistributorsBLL Instance
        {
            get { return DALFactory<DistributorsBLL>.Instance; }
        }
       

        /// <summary>
        /// 增加分销商
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Add(DistributorsModel model)
        {
            
            // Inserts through the DAL's Add; DistributionAdd below goes to a separate DAL insert
            // method, and how the two differ is decided there.
            return DistributorsDAL.Instance.Add(model);
        }
       /// <summary>
       /// 增加分销商第二种方式
       /// </summary>
       /// <param name="model"></param>
       /// <returns></returns>
        public bool DistributionAdd(DistributorsModel model)
        {

            return DistributorsDAL.Instance.DistributionAdd(model);
        }
        /// <summary>
        /// 更新分销商信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateDistributorInfo(DistributorsModel model)
        {
            return DistributorsDAL.Instance.Update(model);
        }
        /// <summary>
        /// 更新分销商状态
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriCode"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UpdateDistributorState(int siteId, string distriCode, int state)
        {
            // state is passed as a raw int; this layer gives no meaning to its values and only
            // forwards the DAL's success flag.
            return DistributorsDAL.Instance.UpdateDistributorState(siteId, distriCode, state);
        }

        /// <summary>
        /// 更新分销商下级人数
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriCode"></param>
        /// <param name="countSubDistro"></param>
        /// <returns></returns>
        public bool UpdateDistributorCountSubDistro(int siteId, string distriCode, int countSubDistro)
        {
            // The count is passed unchanged; whether the DAL replaces or adds to the stored value
            // is decided there, not recomputed from relationship data here.
            return DistributorsDAL.Instance.UpdateDistributorCountSubDistro(siteId, distriCode, countSubDistro);
        }
        /// <summary>
        /// 按状态获取分销商列表
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="shopName"></param>
        /// <param name="nickName"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="status"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetDistributorsByState( int agentsId, int siteId,string shopName,string nickName, string StartTime, string EndTime, int status, int pageSize, int pageIndex, ref int record)
        {
            // record is passed by reference, so whatever the DAL writes to it reaches the caller;
            // StartTime and EndTime stay strings at this layer.
            return DistributorsDAL.Instance.GetDistributorsByState( agentsId, siteId, shopName, nickName, StartTime, EndTime, status, pageSize, pageIndex, ref record);
        }

        /// <summary>
        /// 获取分销商信息
        /// </summary>
        /// <param name="UserCode"></param>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public DistributorsModel GetDistributionModel(string UserCode, int SiteId)
        {
            // Looks up by member code within one site; code in this class treats a null result as
            // "not a distributor", and GetDistributorsInfoListAll also rejects a model with an
            // empty UserCode.
            return DistributorsDAL.Instance.GetDistributionModel( UserCode,  SiteId);
        }
        /// <summary>
        /// 通过分销商名查询分销商信息
        /// </summary>
        /// <param name="ShopName"></param>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public DistributorsModel GetModelByShopName(string ShopName, int SiteId)
        {
            // Same lookup keyed by shop name instead of member code, scoped to SiteId.
            return DistributorsDAL.Instance.GetModelByShopName(ShopName, SiteId);
        }
        /// <summary>
        /// 通过分销商手机号码查询信息
        /// </summary>
        /// <param name="mobil"></param>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public DistributorsModel GetModelByMobile(string mobil, int SiteId)
        {
            // Same lookup keyed by mobile number, scoped to SiteId.
            return DistributorsDAL.Instance.GetModelByMobile(mobil, SiteId);
        }

        /// <summary>
        /// 获取店铺编码
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="DistributionCode"></param>
        /// <returns></returns>
        public string GetShopNo(int siteId, string DistributionCode)
        {
            // Built with no lookup: "c", the site ID, a literal "0", then the distribution code;
            // siteId 12 with code "345" gives "c120345".
            return string.Format("c{0}0{1}", siteId, DistributionCode);
        }
        /// <summary>
        /// 生成合并促销二维码
        /// </summary>
        /// <param name="siteId">站点ID</param>
        /// <param name="shopNo">店铺编码</param>
        /// <returns></returns>
        public string CreatePromoteQrCode(int siteId, string shopNo)
        {
            string qrm_prefix = "mall_";
            // Defaults to the shop-wide scene, e.g. "mall_qrshop_12" for site 12.
            string sceneId = string.Format("{0}{1}{2}", qrm_prefix, "qrshop_", siteId);
            // A non-blank shopNo switches to "mall_qrdistr_" plus shopNo; shopNo must not be null
            // because Trim is called on it.
            if (shopNo.Trim().Length > 0)
            {
                sceneId = string.Format("{0}{1}{2}", qrm_prefix, "qrdistr_", shopNo);
            }
            string appId = string.Empty;
            string appSecret = string.Empty;
            // The empty strings are only initial values; GetAppId_AppSecret overwrites them by
            // reference, and the token request below reads them after this call.
            W_SitesBLL.Instance.GetAppId_AppSecret(siteId, ref appId, ref appSecret);

            // The access token is requested with the site's stored app id and secret (both empty
            // when the site has no W_Sites row). QR_LIMIT_STR_SCENE asks for a permanent code
            // keyed by the scene string.
            ALRITRA.ClassLibrary.QrcodeParameter model = ALRITRA.ClassLibrary.WechatApi.CreateQrCode(ALRITRA.ClassLibrary.WechatApi.GetAccessToken(appId,appSecret), 0, ALRITRA.ClassLibrary.QrcodeActionName.qr_limit_str_scene, sceneId);
            string imgName = string.Empty;
            // A failed CreateQrCode leaves model.ticket null, which gives a showqrcode URL with an
            // empty ticket.
            imgName = ALRITRA.ClassLibrary.WechatApi.GetQrCode(model.ticket);
            // Returns what GetQrCode builds from the ticket, a remote address rather than a local
            // file, unlike CreateShopQrCode and CreateNewQrCodePromote, which return file names.
            return imgName;
        }
       /// <summary>
        /// 生成推广二维码
       /// </summary>
       /// <param name="qrCodePromote">二维码图片</param>
       /// <param name="siteID">站点ID</param>
       /// <returns></returns>
        public string CreateNewQrCodePromote(string qrCodePromote, int siteID)
        {
            // Any exception in the download, thumbnail or combine steps is logged and becomes an
            // empty string, the same value returned when the download reports failure.
            try
            {
                // Twenty time digits, down to six fractional-second digits, then ".png"; the same
                // base name is reused with "tn_" and "re_" prefixes so the three files can be
                // matched.
                string _fileName = DateTime.Now.ToString("yyyyMMddHHmmssffffff") + ".png";  //按时间生成二维码图片名称
                // The cache folder is per day and per site, so each day's downloads for a site
                // land in a fresh folder.
                string _filePath = "/cache_images/" + DateTime.Now.ToString("yyyyMMdd") + "/" + siteID + "/";      //二维码与头像图片存放目录
                string _path = IOHelper.GetMapPath(_filePath);
                if (!Directory.Exists(_path)) Directory.CreateDirectory(_path);     //判断目录是否存在，不存在则创建
                //保存二维码图片
                string _codeImg2 = "tn_" + _fileName;
                // qrCodePromote is used as the source address to download from; the thumbnail and
                // combined image are made only when DownloadPicture returns true.
                if (ImgDownLoaderHelper.DownloadPicture(qrCodePromote, _path + _fileName, -1))
                {
                    //生成二维码缩略图
                    IOHelper.GenerateThumb(_path + _fileName, _path + _codeImg2, 180, 180, "W");
                    //保存推广图片   
                    string[] S = new string[1] { _path + _codeImg2 };
                    // Only the thumbnail path is handed to CombineImages; the full-size download
                    // stays in the cache folder.
                    string _mixingname = "re_" + _fileName;
                    // The combined image goes outside the cache, into a per-site upload folder
                    // that does not change by day.
                    string _fileFile = string.Format("/upload/{0}/promoteqrcode/", siteID);
                    string _path2 = IOHelper.GetMapPath(_fileFile);
                    if (!Directory.Exists(_path2)) Directory.CreateDirectory(_path2);     //判断目录是否存在，不存在则创建
                    string _fileNameurl = _path2 + _mixingname;
                    ShopUtils.CombineImages(S, _fileNameurl, 420, 200);
                    // Only the file name is returned; callers rebuild the full location from
                    // /upload/{siteID}/promoteqrcode/.
                    return _mixingname;
                }
                return "";
            }
            catch (Exception e)
            {
                AooFu.Tools.Log.Info(e, e.Message);
                return "";
            }

        }

        /// <summary>
        /// 获取指定分销商代码的分销商信息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriCode"></param>
        /// <returns></returns>
        public DistributorsModel GetDistributorInfoByCode(int siteId, string distriCode)
        {
            return DistributorsDAL.Instance.GetDistributorInfoByCode(siteId,distriCode);
        }
        /// <summary>
        /// 获取分销商Dt
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriCode"></param>
        /// <returns></returns>
        public DataTable GetDistributorInfoByCodeDt(int siteId, string distriCode)
        {
            return DistributorsDAL.Instance.GetDistributorInfoByCodeDt(siteId, distriCode);
        }
        /// <summary>
        /// 通过userCode获取分销商dt
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public DataTable GetDistributorInfoByUserCodeDt(int siteId, string userCode)
        {
            return DistributorsDAL.Instance.GetDistributorInfoByUserCodeDt(siteId, userCode);
        }
        /// <summary>
        /// 获取分销商开店情况信息
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distributorId"></param>
        /// <param name="disSub2Count"></param>
        /// <param name="disSub3Count"></param>
        /// <returns></returns>
        public List<DistributorsModel> GetDistributorsInfoListAll(int siteId, string distributorId, ref decimal disSub2Count, ref decimal disSub3Count)
        {
            // Walks two levels below distributorId: direct subordinates, then each one's direct
            // subordinates, summing CountCommissions per level into the two ref totals.
            try
            {
                //获取直属下级
                List<User_RelationshipModel> relationList1 = User_RelationshipBLL.GetUserRelationshipList(siteId, distributorId);
 
                // Both levels share this list in walk order: each level-two distributor is
                // followed by its own subordinates, e.g. A, A's B and C, then D.
                List<DistributorsModel> disList = new List<DistributorsModel>(); ;
              
                if (relationList1.Count > 0)
                {
                    //直属下级人员
                    foreach (User_RelationshipModel rModel in relationList1)
                    {
                        //添加一级代理的信息
                        DistributorsModel dModel2 = Instance.GetDistributionModel(rModel.UserCode, siteId);
                        // A direct relation counts only if it resolves to a model with a non-empty
                        // UserCode; if it does not, neither it nor anyone under it is listed or
                        // summed.
                        if (dModel2 != null && !string.IsNullOrEmpty(dModel2.UserCode))
                        {
                            // The ref totals are added to, never reset, so the caller passes zero
                            // to get this tree alone. Example: A with CountCommissions 10 and its
                            // subordinate B with 5 raise the totals by 10 and 5 and give the list
                            // [A, B].
                            disSub2Count += dModel2.CountCommissions;
                            disList.Add(dModel2);
                            //第三级人员
                            List<User_RelationshipModel> relationList2 = User_RelationshipBLL.GetUserRelationshipList(siteId, dModel2.UserCode);
                            // Only this one further level is read; subordinates of level-three
                            // distributors are neither listed nor summed.
                            foreach (User_RelationshipModel rModel2 in relationList2)
                            {
                                //添加二级代理的信息
                                DistributorsModel dModel3 = Instance.GetDistributionModel(rModel2.UserCode, siteId);
                                if (dModel3 != null && !string.IsNullOrEmpty(dModel3.UserCode))
                                {
                                    disSub3Count += dModel3.CountCommissions;
                                    disList.Add(dModel3);
                                }
                            }
                        }
                    }
                }
                return disList;
            }
            catch (Exception e)
            {
                throw e;
            }
         
        }

        /// <summary>
        /// 获取分销商列表
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="shopName"></param>
        /// <param name="nickName"></param>
        /// <param name="distroLev"></param>
        /// <param name="orderBy"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="status"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetDistributorsList(int agentsId, int siteId, string shopName, string nickName, string distroLev, string orderBy, string StartTime, string EndTime, int status, int pageSize, int pageIndex, ref int record)
        {
            return DistributorsDAL.Instance.GetDistributorsList(agentsId, siteId, shopName, nickName, distroLev, orderBy, StartTime, EndTime, status, pageSize, pageIndex, ref record);
        }

        /// <summary>
        /// 更新分销商等级
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distributorCode"></param>
        /// <param name="distriLevel"></param>
        /// <returns></returns>
        public bool UpdateDistriLevel(int siteId, string distributorCode, string distriLevel)
        {
            return DistributorsDAL.Instance.UpdateDistriLevel(siteId, distributorCode, distriLevel);
        }

        public bool UpdateDistriExpireTime(int siteId, string distributorCode, DateTime expireTime)
        {
            return DistributorsDAL.Instance.UpdateDistriExpireTime(siteId, distributorCode, expireTime);
        }
        /// <summary>
        /// 调整分销商佣金
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distributorCode"></param>
        /// <param name="countCommissions"></param>
        /// <returns></returns>
        public bool UpdateDistriCommission(int siteId, string distributorCode, decimal countCommissions)
        {
            return DistributorsDAL.Instance.UpdateDistriCommission(siteId, distributorCode, countCommissions);
        }
        /// <summary>
        /// 获取下级分销商列表
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetDistriSubList(int agentsId,int siteId, string userCode,int pageSize, int pageIndex,ref int record)
        {
            return DistributorsDAL.Instance.GetDistriSubList(agentsId,siteId, userCode,pageSize,pageIndex, ref record);
        }

        /// <summary>
        /// 获取需要删除分销商购买记录的分销商Userodes
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetDistriSubBuyers(int agentsId, int siteId, string userCode, int pageSize, int pageIndex, ref int record)
        {
            return DistributorsDAL.Instance.GetDistriSubBuyers(agentsId, siteId, userCode, pageSize, pageIndex, ref record);
        }
     
        /// <summary>
        /// 根据分销商获取该分销商所有下二级，三级下级DisCodeLevel
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public string GetDistriCodeLevel5ByDistriUserCode(int agentsId, int siteId, string userCode)
        {

            // The result starts as ",''" (a comma and an empty quoted literal), and each code
            // found adds a comma and its quoted form. With no subordinates it stays ",''"; codes A
            // and B give ",'','A','B'".
            string StringId = ",''";
            // Each call returns the rows directly under one UserCode, read here for
            // DistributionCode and UserCode; the nesting repeats the call on every row's UserCode
            // to reach four levels below userCode.
            DataTable dt = DistributorsDAL.Instance.GetDistriCodeByDistriUserCode(agentsId, siteId, userCode);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Codes are appended before descending, so the order is depth-first: a child,
                    // everything beneath it, then its next sibling; nothing removes repeated
                    // codes.
                    StringId += "," + QuoteSqlLiteral(dr["DistributionCode"]);
                    DataTable dt1 = DistributorsDAL.Instance.GetDistriCodeByDistriUserCode(agentsId, siteId, dr["UserCode"].ToString());
                    if (dt1.Rows.Count > 0)
                    {
                        foreach (DataRow dr1 in dt1.Rows)
                        {
                            StringId += "," + QuoteSqlLiteral(dr1["DistributionCode"]);
                            DataTable dt2 = DistributorsDAL.Instance.GetDistriCodeByDistriUserCode(agentsId, siteId, dr1["UserCode"].ToString());
                            if (dt2.Rows.Count > 0)
                            {
                                foreach (DataRow dr2 in dt2.Rows)
                                {
                                    StringId += "," + QuoteSqlLiteral(dr2["DistributionCode"]);
                                    DataTable dt3 = DistributorsDAL.Instance.GetDistriCodeByDistriUserCode(agentsId, siteId, dr2["UserCode"].ToString());
                                    if (dt3.Rows.Count > 0)
                                    {
                                        foreach (DataRow dr3 in dt3.Rows)
                                        {
                                            // The fourth level is the deepest read; its codes are
                                            // appended with no further lookup, so rows beneath
                                            // them are not included.
                                            StringId += "," + QuoteSqlLiteral(dr3["DistributionCode"]);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            return StringId;
        }

        /// <summary>
        /// 将值写成 SQL 字符串常量（单引号成对转义）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteSqlLiteral(object value)
        {
            // Wraps the value in single quotes and doubles any quote inside, e.g. O'Neil becomes
            // 'O''Neil'; null and DBNull convert to an empty string and become ''.
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        /// <summary>
        /// 根据分销商代码列表获取下级分销商列表
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="distriCodeList"></param>
        /// <param name="shopName"></param>
        /// <param name="nickName"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetDistriListByOtherDistriCode(int agentsId, int siteId, string distriCodeList, string shopName, string nickName, string StartTime, string EndTime, int pageSize, int pageIndex, ref int record)
        {

            // distriCodeList reaches the DAL exactly as given; this layer adds no quoting, unlike
            // GetDistriCodeLevel5ByDistriUserCode, which quotes each code it returns.
            return DistributorsDAL.Instance.GetDistriListByOtherDistriCode(agentsId, siteId, distriCodeList, shopName, nickName, StartTime, EndTime, pageSize, pageIndex, ref record);
        }


        /// <summary>
        /// 调整分销商的上级
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="newParentUserCode"></param>
        /// <returns></returns>
        public bool AdjustDistriSubSup(int agentsId, int siteId, string userCode, string newParentUserCode)
        {

            // The new parent is named by member code; the relationship change itself is carried
            // out by the DAL call.
            return DistributorsDAL.Instance.AdjustDistriSubSup(agentsId, siteId, userCode, newParentUserCode);
        }

        /// <summary>
        /// 设为分销商
        /// </summary>
        /// <param name="agentsId"></param>
        /// <param name="siteId">站点ID</param>
        /// <param name="userCode">会员用户编码</param>
        /// <param name="model">分销商表数据</param>
        /// <returns></returns>
        public bool SetDistribution(int agentsId, int siteId, string userCode, DistributorsModel model = null)
        {
            // model defaults to null, so a caller can promote a member with only agentsId, siteId
            // and userCode; how a null model is handled is up to the DAL.
            return DistributorsDAL.Instance.SetDistribution(agentsId, siteId, userCode, model);
        }

        /// <summary>
        /// 生成店铺二维码
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="code"></param>
        /// <param name="shopNo"></param>
        /// <returns></returns>
        public string CreateShopQrCode(int siteId, string code, string shopNo)
        {
            try
            {
                QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                qrCodeEncoder.QRCodeScale = 6;
                // code is encoded as UTF-8 at scale 6, so non-ASCII text such as Chinese is kept
                // in the QR payload.
                Bitmap bp = qrCodeEncoder.Encode(code, System.Text.Encoding.UTF8);
                MemoryStream ms = new MemoryStream();
                bp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                byte[] bmpBytes = ms.GetBuffer();
                ms.Close();
                // Files go to /upload/{siteId}/shopqrcode/ named after shopNo, so each shop's
                // image always has the same name.
                string save_image_path = IOHelper.GetMapPath("/upload/" + siteId + "/shopqrcode/");
                string file_name = string.Format("{0}{1}", shopNo, ".png");
                //判断目录是否存在不存在则创建
                if (!Directory.Exists(save_image_path)) Directory.CreateDirectory(save_image_path);
                bp.Save(save_image_path + file_name, ImageFormat.Png);
                bp.Dispose();
                // Returns the bare file name; on any exception it logs the site, code and shop
                // number and returns an empty string.
                return file_name;
            }
            catch (Exception err)
            {
                Log.Info(err, string.Concat(new object[] { siteId, "站点的", code, "生成店铺二维码失败站点编码:", shopNo }));
                return "";
            }
        }
        #region 分销佣金排行榜
        /// <summary>
        /// 获取分销商佣金排行
        /// </summary>
        /// <returns></returns>
        public DataTable GetDistriCommissionInfo(int agentsId, int siteId, string shopName, decimal startCommission, decimal endCommission, int orderBy, int pageSize, int pageIndex, ref int record)
        {
            // orderBy is an int here, unlike the string orderBy of GetDistributorsList; the
            // commission range bounds are passed unchanged.
            return DistributorsDAL.Instance.GetDistriCommissionInfo(agentsId, siteId, shopName, startCommission, endCommission, orderBy, pageSize, pageIndex, ref record);
        }
        #endregion

        /// <summary>
        /// 计算分销商返利
        /// </summary>
        /// <returns></returns>
        public bool CulcalationDistributionCommison(OrdersModel orderInfo)
        {
            // The commission calculation for the order runs entirely in the DAL; the bool is its
            // result.
            return DistributorsDAL.Instance.CulcalationDistributionCommison(orderInfo);
        }
        /// <summary>
        /// 获取分销订单
        /// </summary>
        /// <returns></returns>
        public DataTable GetDistributionOrders(int siteId, int status, string orderby)
        {
            return DistributorsDAL.Instance.GetDistributionOrders(siteId, status, orderby);
        }

        /// <summary>
        /// 根据分销商的UserCode获取下属分销商的人数，下属分销商的销售量和下属分销商的佣金
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public DataTable GetDistriSubInfoByUserCode(int siteId, string userCode)
        {
            // Builds a one-row table here rather than asking the DAL for totals; its four columns
            // are sums over the direct subordinate rows.
            DataTable dt = new DataTable();
            dt.Columns.Add("Sub2CountCommission", typeof(decimal));
            dt.Columns.Add("Sub2Count", typeof(int));
            dt.Columns.Add("Sub2OrderCount", typeof(int));
            dt.Columns.Add("Sub2SaleCount", typeof(decimal));

            decimal Sub2CountCommission = 0;
            int Sub2Count = 0;
            int Sub2OrderCount = 0;
            decimal Sub2SaleCount = 0;

            // Reads the subordinate rows once; each count column's text goes through TypeHelper,
            // whose handling of empty or non-numeric text sets what such a row adds.
            DataTable dtSubList = DistributorsDAL.Instance.GetDistriSubListByUserCode(siteId, userCode);
            for (int i = 0; i < dtSubList.Rows.Count; i++)
            {
                // Example: two rows with commissions 1.5 and 2, orders 3 and 4, and sales 100 and
                // 50 give 3.5, 7 and 150, with Sub2Count 2.
                Sub2CountCommission = Sub2CountCommission + TypeHelper.StringToDecimal(dtSubList.Rows[i]["CountCommissions"].ToString());
                Sub2OrderCount = Sub2OrderCount + TypeHelper.StringToInt(dtSubList.Rows[i]["CountOrders"].ToString());
                Sub2SaleCount = Sub2SaleCount + TypeHelper.StringToDecimal(dtSubList.Rows[i]["CountSales"].ToString());
            }
            // With no rows the table still gets one row, all zeros.
            Sub2Count = dtSubList.Rows.Count;

            DataRow dr = dt.NewRow();
            dr["Sub2CountCommission"] = Sub2CountCommission;
            dr["Sub2Count"] = Sub2Count;
            dr["Sub2OrderCount"] = Sub2OrderCount;
            dr["Sub2SaleCount"] = Sub2SaleCount;
            dt.Rows.Add(dr);
            // AcceptChanges marks the new row unchanged, so a later GetChanges on this table finds
            // nothing pending.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 根据会员的userCode获取它父级分销商的商铺名称，如果父级不是分销商返回总商城
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public string GetParentShopNameByUserCode(int siteId,string userCode)
        {
            // Finds the member's parent code first, then checks whether that parent is a
            // distributor in the same site.
            string parentUserCode = User_RelationshipBLL.Instance.GetUser_RelationPartendCode(userCode, siteId);
            DistributorsModel modelSup = DistributorsBLL.Instance.GetDistributionModel(parentUserCode, siteId);
            // Only a null model counts as "not a distributor" here; a model with an empty UserCode
            // still returns its ShopName.
            if (modelSup != null)
            {
                return modelSup.ShopName;
            }
            else
            {
                return "总商城";
            }
        }

        /// <summary>
        /// 分销商等级
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="DirCode"></param>
        /// <param name="LevelName"></param>
        public void TellDisLevel(int SiteID, string DirCode, ref DistriLevelModel LevelName)
        {
            // LevelName is passed by ref, so the DAL can replace the caller's model with the level
            // found for DirCode.
            DistributorsDAL.Instance.TellDisLevel(SiteID, DirCode, ref LevelName);
        }

        /// <summary>
        /// 获取订单分销金额
        /// </summary>
        /// <param name="osn"></param>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public DataTable GetDistrMoney(string osn, int SiteId)
        {
            // osn names the order; its distribution amounts come back as the DAL's DataTable.
            return DistributorsDAL.Instance.GetDistrMoney(osn,SiteId);
        }
    }
}
