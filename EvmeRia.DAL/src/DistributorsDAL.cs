/*
 * Reads and writes distributor rows in a routed Distributors table, whose name is the configured
 * prefix plus a suffix from GeneralRoute, and keeps the subordinate counters of parent and
 * grandparent distributors in step. Single-row writes build parameterized SQL for SQLHelper,
 * return true only when a row changed, and log the SQL text on failure. List queries assemble
 * their where clauses as text and either run them directly or hand them to FYHelper.GetPageList3
 * for paging. Methods reach one another through Instance, the two relationship methods open their
 * own SqlConnection and transaction, and the commission methods turn a finished order into
 * commission records and distributor totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 分销商业务层
    /// </summary>
    public class DistributorsDAL
    {
        /// <summary>
        /// Every method in this class that calls a sibling, such as the commission and relationship
        /// methods, goes through this property rather than this, so whatever object
        /// DALFactory&lt;DistributorsDAL&gt;.Instance returns is the one that does the work.
        /// </summary>
        public static DistributorsDAL Instance
        {
            get { return DALFactory<DistributorsDAL>.Instance; }
        }

        /// <summary>
        /// Doubles every single quote so the text can sit between the quotes of a T-SQL string
        /// literal; for example O'Neil becomes O''Neil. A null input returns null, and when that
        /// null is concatenated between two quote characters the result is the empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into quoted SQL literals for an in (...) clause: each entry
        /// is trimmed of spaces, stripped of any surrounding single quotes, has inner quotes
        /// doubled, and is wrapped again. Traced: " A1,'B2' ,C'3" becomes 'A1','B2','C''3'. An
        /// empty entry such as the middle of "A1,,B2" becomes '', and a null list throws when Split
        /// is called.
        /// </summary>
        private static string QuoteCodeList(string codeList)
        {
            return string.Join(",", codeList.Split(',').Select(c => "'" + EscapeSqlLiteral(c.Trim().Trim('\'')) + "'"));
        }

        /// <summary>
        /// Accepts only a non-empty string made of letters, digits and underscores, so "CountSales"
        /// passes while "CountSales desc" or "x;y" fail. char.IsLetterOrDigit also accepts
        /// non-ASCII letters. GetDistributorsList uses this check before placing a caller's column
        /// name after "order by dis.".
        /// </summary>
        private static bool IsColumnName(string value)
        {
            return value.Length > 0 && value.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        #region BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(DistributorsModel model)
        {
            // Inserts one full distributor row from the model, covering 36 columns; ModTime is not
            // in the column list, so the table supplies whatever it has for it. The result is true
            // when SQLHelper reports at least one affected row, and false both when nothing was
            // written and when an exception was caught.
            StringBuilder strSql = new StringBuilder();
            // The target table is chosen from model.SiteId, so SiteId must be set before the call;
            // the same site always lands in the same routed table, and the read methods that route
            // by site id find the row there.
            strSql.AppendFormat("insert into {0}Distributors{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,RegisterTime,Remark,AddTime,DetialAddress,ExpireTime)");
            strSql.Append(" values (");
            strSql.Append("@DistributionCode,@AgentsId,@SiteId,@UserCode,@DistroLev,@ShopName,@ShopType,@Layer,@Logo,@QRCodeShop,@QRCodePromote,@ShopShareKey,@ShopNo,@ShopUrl,@DistroStatus,@CountSubDistro,@CountDistro2,@CountDistro3,@CountOrders,@CountSales,@CountProductSales,@CountCommissions,@CountExtract,@DistrBalance,@CountSubUsers,@JoinMode,@TrueName,@Mobile,@WechaNo,@RegisterIp,@RegionCode,@RegisterTime,@Remark,@AddTime,@DetialAddress,@ExpireTime)");
            // Each entry's position must match the index used in the value assignments below,
            // while SqlClient matches each parameter to its @placeholder by name, so adding a
            // column means adding the name in the column list, the values list, this array and the
            // assignments together.
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroLev", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,50),
					new SqlParameter("@ShopType", SqlDbType.Int,4),
					new SqlParameter("@Layer", SqlDbType.TinyInt,1),
					new SqlParameter("@Logo", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodeShop", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodePromote", SqlDbType.NVarChar,255),
					new SqlParameter("@ShopShareKey", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopNo", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopUrl", SqlDbType.NVarChar,255),
					new SqlParameter("@DistroStatus", SqlDbType.TinyInt,1),
					new SqlParameter("@CountSubDistro", SqlDbType.Int,4),
					new SqlParameter("@CountDistro2", SqlDbType.Int,4),
					new SqlParameter("@CountDistro3", SqlDbType.Int,4),
					new SqlParameter("@CountOrders", SqlDbType.Int,4),
					new SqlParameter("@CountSales", SqlDbType.Decimal,9),
					new SqlParameter("@CountProductSales", SqlDbType.Int,4),
					new SqlParameter("@CountCommissions", SqlDbType.Decimal,9),
					new SqlParameter("@CountExtract", SqlDbType.Decimal,9),
					new SqlParameter("@DistrBalance", SqlDbType.Decimal,9),
					new SqlParameter("@CountSubUsers", SqlDbType.Int,4),
					new SqlParameter("@JoinMode", SqlDbType.TinyInt,1),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@WechaNo", SqlDbType.NVarChar,50),
					new SqlParameter("@RegisterIp", SqlDbType.NVarChar,15),
					new SqlParameter("@RegionCode", SqlDbType.NVarChar,6),
					new SqlParameter("@RegisterTime", SqlDbType.DateTime),
					new SqlParameter("@Remark", SqlDbType.NVarChar,500),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
                    new SqlParameter("@DetialAddress", SqlDbType.NVarChar,50),
					new SqlParameter("@ExpireTime", SqlDbType.DateTime)};
            // Values are copied straight from the model. A string property left null gives its
            // parameter a null Value, which SqlClient treats as not supplied, so the insert throws
            // and the method returns false; callers pass empty strings for text they do not have.
            parameters[0].Value = model.DistributionCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteId;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.DistroLev;
            parameters[5].Value = model.ShopName;
            parameters[6].Value = model.ShopType;
            parameters[7].Value = model.Layer;
            parameters[8].Value = model.Logo;
            parameters[9].Value = model.QRCodeShop;
            parameters[10].Value = model.QRCodePromote;
            parameters[11].Value = model.ShopShareKey;
            parameters[12].Value = model.ShopNo;
            parameters[13].Value = model.ShopUrl;
            parameters[14].Value = model.DistroStatus;
            parameters[15].Value = model.CountSubDistro;
            parameters[16].Value = model.CountDistro2;
            parameters[17].Value = model.CountDistro3;
            parameters[18].Value = model.CountOrders;
            parameters[19].Value = model.CountSales;
            parameters[20].Value = model.CountProductSales;
            parameters[21].Value = model.CountCommissions;
            parameters[22].Value = model.CountExtract;
            parameters[23].Value = model.DistrBalance;
            parameters[24].Value = model.CountSubUsers;
            parameters[25].Value = model.JoinMode;
            parameters[26].Value = model.TrueName;
            parameters[27].Value = model.Mobile;
            parameters[28].Value = model.WechaNo;
            parameters[29].Value = model.RegisterIp;
            parameters[30].Value = model.RegionCode;
            parameters[31].Value = model.RegisterTime;
            parameters[32].Value = model.Remark;
            parameters[33].Value = model.AddTime;
            parameters[34].Value = model.DetialAddress;
            parameters[35].Value = model.ExpireTime;
            try
            {
                // ExecuteNonQuery returns the number of rows written, so a successful insert
                // yields 1 and the method returns true.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged together with the SQL text and swallowed; the caller
                // only sees false and cannot tell a database error from a statement that changed
                // nothing.
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 增加一条数据 基础信息  会员分销商审核
        /// </summary>
        public bool DistributionAdd(DistributorsModel model)
        {
            // Inserts a shorter row for a newly approved member, writing 21 columns: the counters,
            // balance, WechaNo, RegisterIp, RegisterTime, Remark and ExpireTime are left out, so
            // they take whatever the table supplies. SetDistribution creates its distributor
            // through this method before adjusting the parent counters.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0}Distributors{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,JoinMode,TrueName,Mobile,AddTime,RegionCode,DetialAddress)");
            strSql.Append(" values (");
            strSql.Append("@DistributionCode,@AgentsId,@SiteId,@UserCode,@DistroLev,@ShopName,@ShopType,@Layer,@Logo,@QRCodeShop,@QRCodePromote,@ShopShareKey,@ShopNo,@ShopUrl,@DistroStatus,@JoinMode,@TrueName,@Mobile,@AddTime,@RegionCode,@DetialAddress)");
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroLev", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,50),
					new SqlParameter("@ShopType", SqlDbType.Int,4),
					new SqlParameter("@Layer", SqlDbType.TinyInt,1),
					new SqlParameter("@Logo", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodeShop", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodePromote", SqlDbType.NVarChar,255),
					new SqlParameter("@ShopShareKey", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopNo", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopUrl", SqlDbType.NVarChar,255),
					new SqlParameter("@DistroStatus", SqlDbType.TinyInt,1),
					new SqlParameter("@JoinMode", SqlDbType.TinyInt,1),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@RegionCode", SqlDbType.NVarChar,6),
                    new SqlParameter("@DetialAddress", SqlDbType.NVarChar,50)};
            // Indices here follow the shorter array above, so JoinMode is at 15 and AddTime at 18;
            // the positions differ from Add and must not be copied across between the two methods.
            parameters[0].Value = model.DistributionCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteId;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.DistroLev;
            parameters[5].Value = model.ShopName;
            parameters[6].Value = model.ShopType;
            parameters[7].Value = model.Layer;
            parameters[8].Value = model.Logo;
            parameters[9].Value = model.QRCodeShop;
            parameters[10].Value = model.QRCodePromote;
            parameters[11].Value = model.ShopShareKey;
            parameters[12].Value = model.ShopNo;
            parameters[13].Value = model.ShopUrl;
            parameters[14].Value = model.DistroStatus;
            parameters[15].Value = model.JoinMode;
            parameters[16].Value = model.TrueName;
            parameters[17].Value = model.Mobile;
            parameters[18].Value = model.AddTime;
            parameters[19].Value = model.RegionCode;
            parameters[20].Value = model.DetialAddress;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(DistributorsModel model, SqlCommand cmd = null)
        {
            // Overwrites every column except DistributionCode with the model's values, so a caller
            // must start from a fully loaded row (for example from GetDistributorInfoByCode),
            // change only what it needs and pass the whole model back. The row is matched by
            // DistributionCode alone; SiteId is written, not filtered on.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("SiteId=@SiteId,");
            strSql.Append("UserCode=@UserCode,");
            strSql.Append("DistroLev=@DistroLev,");
            strSql.Append("ShopName=@ShopName,");
            strSql.Append("ShopType=@ShopType,");
            strSql.Append("Layer=@Layer,");
            strSql.Append("Logo=@Logo,");
            strSql.Append("QRCodeShop=@QRCodeShop,");
            strSql.Append("QRCodePromote=@QRCodePromote,");
            strSql.Append("ShopShareKey=@ShopShareKey,");
            strSql.Append("ShopNo=@ShopNo,");
            strSql.Append("ShopUrl=@ShopUrl,");
            strSql.Append("DistroStatus=@DistroStatus,");
            strSql.Append("CountSubDistro=@CountSubDistro,");
            strSql.Append("CountDistro2=@CountDistro2,");
            strSql.Append("CountDistro3=@CountDistro3,");
            strSql.Append("CountOrders=@CountOrders,");
            strSql.Append("CountSales=@CountSales,");
            strSql.Append("CountProductSales=@CountProductSales,");
            strSql.Append("CountCommissions=@CountCommissions,");
            strSql.Append("CountExtract=@CountExtract,");
            strSql.Append("DistrBalance=@DistrBalance,");
            strSql.Append("CountSubUsers=@CountSubUsers,");
            strSql.Append("JoinMode=@JoinMode,");
            strSql.Append("TrueName=@TrueName,");
            strSql.Append("Mobile=@Mobile,");
            strSql.Append("WechaNo=@WechaNo,");
            strSql.Append("RegisterIp=@RegisterIp,");
            strSql.Append("RegionCode=@RegionCode,");
            strSql.Append("RegisterTime=@RegisterTime,");
            strSql.Append("Remark=@Remark,");
            strSql.Append("AddTime=@AddTime,");
            strSql.Append("ModTime=@ModTime,");
            strSql.Append("DetialAddress=@DetialAddress,");
            strSql.Append("ExpireTime=@ExpireTime");
            // Only DistributionCode identifies the row, so if the same code existed under two
            // sites in one routed table, both rows would receive these values.
            strSql.Append(" where DistributionCode=@DistributionCode ");
            // DistributionCode sits at index 34 in this array although it is used last in the SQL
            // text; since parameters bind by name, only the index-to-value mapping below has to
            // agree with this array.
            SqlParameter[] parameters = {
					
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroLev", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,50),
					new SqlParameter("@ShopType", SqlDbType.Int,4),
					new SqlParameter("@Layer", SqlDbType.TinyInt,1),
					new SqlParameter("@Logo", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodeShop", SqlDbType.NVarChar,255),
					new SqlParameter("@QRCodePromote", SqlDbType.NVarChar,255),
					new SqlParameter("@ShopShareKey", SqlDbType.NVarChar,30),
					new SqlParameter("@ShopNo", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopUrl", SqlDbType.NVarChar,255),
					new SqlParameter("@DistroStatus", SqlDbType.TinyInt,1),
					new SqlParameter("@CountSubDistro", SqlDbType.Int,4),
					new SqlParameter("@CountDistro2", SqlDbType.Int,4),
					new SqlParameter("@CountDistro3", SqlDbType.Int,4),
					new SqlParameter("@CountOrders", SqlDbType.Int,4),
					new SqlParameter("@CountSales", SqlDbType.Decimal,9),
					new SqlParameter("@CountProductSales", SqlDbType.Int,4),
					new SqlParameter("@CountCommissions", SqlDbType.Decimal,9),
					new SqlParameter("@CountExtract", SqlDbType.Decimal,9),
					new SqlParameter("@DistrBalance", SqlDbType.Decimal,9),
					new SqlParameter("@CountSubUsers", SqlDbType.Int,4),
					new SqlParameter("@JoinMode", SqlDbType.TinyInt,1),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@WechaNo", SqlDbType.NVarChar,50),
					new SqlParameter("@RegisterIp", SqlDbType.NVarChar,15),
					new SqlParameter("@RegionCode", SqlDbType.NVarChar,6),
					new SqlParameter("@RegisterTime", SqlDbType.DateTime),
					new SqlParameter("@Remark", SqlDbType.NVarChar,500),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@DetialAddress", SqlDbType.NVarChar,50),
					new SqlParameter("@ExpireTime", SqlDbType.DateTime)};

            // With an optional cmd this is the one write the commission methods reuse, both inside
            // a caller's transaction and on its own connection. Any field the caller did not load,
            // such as ModTime set to a default, is written back as is.
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.UserCode;
            parameters[3].Value = model.DistroLev;
            parameters[4].Value = model.ShopName;
            parameters[5].Value = model.ShopType;
            parameters[6].Value = model.Layer;
            parameters[7].Value = model.Logo;
            parameters[8].Value = model.QRCodeShop;
            parameters[9].Value = model.QRCodePromote;
            parameters[10].Value = model.ShopShareKey;
            parameters[11].Value = model.ShopNo;
            parameters[12].Value = model.ShopUrl;
            parameters[13].Value = model.DistroStatus;
            parameters[14].Value = model.CountSubDistro;
            parameters[15].Value = model.CountDistro2;
            parameters[16].Value = model.CountDistro3;
            parameters[17].Value = model.CountOrders;
            parameters[18].Value = model.CountSales;
            parameters[19].Value = model.CountProductSales;
            parameters[20].Value = model.CountCommissions;
            parameters[21].Value = model.CountExtract;
            parameters[22].Value = model.DistrBalance;
            parameters[23].Value = model.CountSubUsers;
            parameters[24].Value = model.JoinMode;
            parameters[25].Value = model.TrueName;
            parameters[26].Value = model.Mobile;
            parameters[27].Value = model.WechaNo;
            parameters[28].Value = model.RegisterIp;
            parameters[29].Value = model.RegionCode;
            parameters[30].Value = model.RegisterTime;
            parameters[31].Value = model.Remark;
            parameters[32].Value = model.AddTime;
            parameters[33].Value = model.ModTime;
            parameters[34].Value = model.DistributionCode;
            parameters[35].Value = model.DetialAddress;
            parameters[36].Value = model.ExpireTime;
            try
            {
                // A given command writes inside its caller's transaction.
                int rows = cmd == null ? SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters) : SQLHelper.ExecuteNonQuery(cmd, CommandType.Text, strSql.ToString(), parameters);
                // Returns true when the where clause matched a row; an unknown DistributionCode
                // gives 0 rows and false without an exception.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 更新分销商状态
        /// </summary>
        public bool UpdateDistributorState(int siteId, string distriCode, int state)
        {
            // Sets only DistroStatus for one distributor in one site. The row must match both
            // DistributionCode and SiteId, so a code from another site changes nothing and returns
            // false.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("DistroStatus=@DistroStatus");
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistroStatus", SqlDbType.Int,1),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)};
            parameters[0].Value = state;
            parameters[1].Value = distriCode;
            parameters[2].Value = siteId;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新分销商下级分销商数
        /// </summary>
        public bool UpdateDistributorCountSubDistro(int siteId, string distriCode, int countSubDistro)
        {
            // Writes the given number as the new CountSubDistro rather than adding to it; passing
            // 5 for a distributor that had 3 leaves 5. The relationship methods below instead
            // adjust the counter in place with CountSubDistro=CountSubDistro±n.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("CountSubDistro=@CountSubDistro ");
            strSql.Append(" where DistributionCode=@DistributionCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@CountSubDistro", SqlDbType.Int,4),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
            parameters[0].Value = countSubDistro;
            parameters[1].Value = distriCode;
            parameters[2].Value = siteId;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteId, string DistributionCode)
        {

            // Deletes one distributor matched by code and site. The table suffix here comes from
            // GeneralRoute.GetTableNum on the code, while Add chooses it by site id, so both
            // routings must point at the same table for a row added by Add to be found here.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("delete from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(DistributionCode));
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId ");
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = DistributionCode;
            parameters[1].Value = SiteId;

            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string DistributionCodelist)
        {
            // Deletes every distributor whose code appears in the comma-separated list, with no
            // SiteId condition and no parameters; the codes are inlined as literals by
            // QuoteCodeList.
            StringBuilder strSql = new StringBuilder();
            // Only the first code decides the routed table: for "A1,'B2'" the suffix comes from
            // A1, so every code in one call must belong to the same table or the others are simply
            // not found.
            strSql.AppendFormat("delete from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(DistributionCodelist.Split(',')[0].Trim().Trim('\'')));
            strSql.Append(" where DistributionCode in (" + QuoteCodeList(DistributionCodelist) + ")  ");
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
                // Returns true if at least one listed code was deleted, so a list where some codes
                // matched and others did not still reports success.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public DistributorsModel GetModel(string DistributionCode, int SiteId)
        {

            // Loads one distributor by code and site, routing the table by the code. The top 1
            // keeps the result to one row even if duplicates exist.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus ,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp ,RegionCode,DetialAddress,RegisterTime,Remark,AddTime,ModTime,ExpireTime from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(DistributionCode));
            strSql.Append(" where DistributionCode=@DistributionCode  and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = DistributionCode;
            parameters[1].Value = SiteId;


            DistributorsModel model = new DistributorsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Three outcomes: a found row becomes a model, no row returns null, and an
                // exception returns an empty new model. Callers check for null to detect not
                // found; an empty model with no DistributionCode signals a failed query.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DistributorsModel();
            }
        }

        /// <summary>
        /// 得到一个对象实体 usercode
        /// </summary>
        public DistributorsModel GetDistributionModel(string UserCode, int SiteId)
        {

            // Same lookup as GetModel but matched on UserCode and routed by site id.
            // AdjustDistriSubSup and SetDistribution pass relationship parent codes here, so those
            // parent codes are user codes, not distribution codes.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey\r\n                                ,ShopNo,ShopUrl,DistroStatus,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions\r\n                                ,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,DetialAddress,RegisterTime,Remark,AddTime,ModTime\r\n                                ,ExpireTime from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteId));
            strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteId;


            DistributorsModel model = new DistributorsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    // A user without a distributor row yields null; the relationship methods rely
                    // on that null to skip counter updates for a missing parent or grandparent.
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DistributorsModel();
            }
        }

        /// <summary>
        /// 根据分销商名字得到一个对象实体
        /// </summary>
        public DistributorsModel GetModelByShopName(string ShopName, int SiteId)
        {

            StringBuilder strSql = new StringBuilder();
            // Exact match on ShopName within one site. Several shops with the same name give one
            // row, picked by the server since there is no order by. The return values follow
            // GetModel: null when absent, an empty model on error.
            strSql.AppendFormat("select  top 1 DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,CountSubDistro\r\n                                ,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,DetialAddress,RegisterTime\r\n                                ,Remark,AddTime,ModTime,ExpireTime from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteId));
            strSql.Append(" where ShopName=@ShopName and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@ShopName", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = ShopName;
            parameters[1].Value = SiteId;


            DistributorsModel model = new DistributorsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DistributorsModel();
            }
        }

        /// <summary>
        /// 根据手机号码获取手机号码信息
        /// </summary>
        public DistributorsModel GetModelByMobile(string Mobile, int SiteId)
        {

            StringBuilder strSql = new StringBuilder();
            // Exact match on Mobile within one site, with the same top 1 and null versus
            // empty-model results as the other single-row lookups.
            strSql.AppendFormat("select  top 1 DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,\r\n                                CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,\r\n                                DetialAddress,RegisterTime,Remark,AddTime,ModTime,ExpireTime from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteId));
            strSql.Append(" where Mobile=@Mobile and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@Mobile", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = Mobile;
            parameters[1].Value = SiteId;


            DistributorsModel model = new DistributorsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DistributorsModel();
            }
        }




        /// <summary>
        /// 根据分销商编码得到一个对象实体
        /// </summary>
        public DistributorsModel GetDistributorInfoByCode(int siteId, string distriCode)
        {

            // Same query as GetModel with the arguments in the opposite order; it is the lookup
            // the commission methods and TellDisLevel use to load a distributor by code.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,DetialAddress,RegisterTime,Remark,AddTime,ModTime,ExpireTime from {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(distriCode));
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = distriCode;
            parameters[1].Value = siteId;
            DistributorsModel model = new DistributorsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DistributorsModel();
            }
        }

        /// <summary>
        /// 根据分销商编号得到一个对象实体
        /// </summary>
        public DataTable GetDistributorInfoByCodeDt(int siteId, string distriCode)
        {
            // Returns a DataTable instead of a model, adding NickName and Openid from the Users
            // table. The inner join means a distributor with no matching Users row yields an empty
            // table, and an exception yields null rather than an empty table.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select  top 1 dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Openid from {0}Distributors{1} dis inner join {0}Users{1} users on dis.UserCode = users.UserCode ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(distriCode));
            strSql.Append(" where dis.DistributionCode=@DistributionCode and dis.SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = distriCode;
            parameters[1].Value = siteId;
            DistributorsModel model = new DistributorsModel();
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// 根据会员编码得到一个对象实体
        /// </summary>
        public DataTable GetDistributorInfoByUserCodeDt(int siteId, string userCode)
        {
            // Like the code lookup above but matched on the distributor's UserCode; the routed
            // table suffix is derived from the user code by GeneralRoute.GetTableNum.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select  top 1 dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Openid from {0}Distributors{1} dis inner join {0}Users{1} users on dis.UserCode = users.UserCode ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(userCode));
            strSql.Append(" where dis.UserCode=@UserCode and dis.SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = userCode;
            parameters[1].Value = siteId;
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }



        /// <summary>
        /// 对象实体绑定
        /// </summary>
        public DistributorsModel DataRowToModel(DataRow row)
        {
            // Copies one result row into a new model. Missing values arrive as DBNull, which is
            // never null, so the != null checks always pass; DBNull.ToString() returns an empty
            // string, which the != "" checks use to skip parsing. Text columns without that check
            // therefore become "" when null in the database.
            DistributorsModel model = new DistributorsModel();
            if (row != null)
            {
                // Every column named here must be present in the row, because DataRow's string
                // indexer throws for an unknown column; any query whose rows are passed in must
                // select all of them.
                if (row["DistributionCode"] != null)
                {
                    model.DistributionCode = row["DistributionCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    // Numeric columns are turned into text and parsed back; a tinyint like Layer 2
                    // reads as "2" and parses to 2.
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["UserCode"] != null)
                {
                    model.UserCode = row["UserCode"].ToString();
                }
                if (row["DistroLev"] != null && row["DistroLev"].ToString() != "")
                {
                    model.DistroLev = row["DistroLev"].ToString();
                }
                if (row["ShopName"] != null)
                {
                    model.ShopName = row["ShopName"].ToString();
                }
                if (row["ShopType"] != null && row["ShopType"].ToString() != "")
                {
                    model.ShopType = int.Parse(row["ShopType"].ToString());
                }
                if (row["Layer"] != null && row["Layer"].ToString() != "")
                {
                    model.Layer = int.Parse(row["Layer"].ToString());
                }
                if (row["Logo"] != null)
                {
                    model.Logo = row["Logo"].ToString();
                }
                if (row["QRCodeShop"] != null)
                {
                    model.QRCodeShop = row["QRCodeShop"].ToString();
                }
                if (row["QRCodePromote"] != null)
                {
                    model.QRCodePromote = row["QRCodePromote"].ToString();
                }
                if (row["ShopShareKey"] != null)
                {
                    model.ShopShareKey = row["ShopShareKey"].ToString();
                }
                if (row["ShopNo"] != null)
                {
                    model.ShopNo = row["ShopNo"].ToString();
                }
                if (row["ShopUrl"] != null)
                {
                    model.ShopUrl = row["ShopUrl"].ToString();
                }
                if (row["DistroStatus"] != null && row["DistroStatus"].ToString() != "")
                {
                    model.DistroStatus = int.Parse(row["DistroStatus"].ToString());
                }
                if (row["CountSubDistro"] != null && row["CountSubDistro"].ToString() != "")
                {
                    model.CountSubDistro = int.Parse(row["CountSubDistro"].ToString());
                }
                if (row["CountDistro2"] != null && row["CountDistro2"].ToString() != "")
                {
                    model.CountDistro2 = int.Parse(row["CountDistro2"].ToString());
                }
                if (row["CountDistro3"] != null && row["CountDistro3"].ToString() != "")
                {
                    model.CountDistro3 = int.Parse(row["CountDistro3"].ToString());
                }
                if (row["CountOrders"] != null && row["CountOrders"].ToString() != "")
                {
                    model.CountOrders = int.Parse(row["CountOrders"].ToString());
                }
                if (row["CountSales"] != null && row["CountSales"].ToString() != "")
                {
                    // Decimal columns round-trip through ToString and decimal.Parse under the same
                    // current culture, so a value such as 12.50 comes back unchanged.
                    model.CountSales = decimal.Parse(row["CountSales"].ToString());
                }
                if (row["CountProductSales"] != null && row["CountProductSales"].ToString() != "")
                {
                    model.CountProductSales = int.Parse(row["CountProductSales"].ToString());
                }
                if (row["CountCommissions"] != null && row["CountCommissions"].ToString() != "")
                {
                    model.CountCommissions = decimal.Parse(row["CountCommissions"].ToString());
                }
                if (row["CountExtract"] != null && row["CountExtract"].ToString() != "")
                {
                    model.CountExtract = decimal.Parse(row["CountExtract"].ToString());
                }
                if (row["DistrBalance"] != null && row["DistrBalance"].ToString() != "")
                {
                    model.DistrBalance = decimal.Parse(row["DistrBalance"].ToString());
                }
                if (row["CountSubUsers"] != null && row["CountSubUsers"].ToString() != "")
                {
                    model.CountSubUsers = int.Parse(row["CountSubUsers"].ToString());
                }
                if (row["JoinMode"] != null && row["JoinMode"].ToString() != "")
                {
                    model.JoinMode = int.Parse(row["JoinMode"].ToString());
                }
                if (row["TrueName"] != null)
                {
                    model.TrueName = row["TrueName"].ToString();
                }
                if (row["Mobile"] != null)
                {
                    model.Mobile = row["Mobile"].ToString();
                }
                if (row["WechaNo"] != null)
                {
                    model.WechaNo = row["WechaNo"].ToString();
                }
                if (row["RegisterIp"] != null)
                {
                    // RegionCode and DetialAddress only assign when the text is non-empty, so a
                    // database empty string leaves the model's default instead of "".
                    model.RegisterIp = row["RegisterIp"].ToString();
                }
                if (row["RegionCode"] != null && row["RegionCode"].ToString() != "")
                {
                    model.RegionCode = row["RegionCode"].ToString();
                }
                if (row["DetialAddress"] != null && row["DetialAddress"].ToString() != "")
                {
                    model.DetialAddress = row["DetialAddress"].ToString();
                }
                if (row["RegisterTime"] != null && row["RegisterTime"].ToString() != "")
                {
                    // Dates round-trip through ToString and DateTime.Parse in the current culture;
                    // a null RegisterTime is skipped and keeps the model's default value.
                    model.RegisterTime = DateTime.Parse(row["RegisterTime"].ToString());
                }
                if (row["Remark"] != null)
                {
                    model.Remark = row["Remark"].ToString();
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["ExpireTime"] != null && row["ExpireTime"].ToString() != "")
                {
                    model.ExpireTime = DateTime.Parse(row["ExpireTime"].ToString());
                }
            }
            // A null row returns a model with only default values, not null.
            return model;
        }



        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(int siteId, string strWhere)
        {
            // Returns all distributor rows of one site that satisfy strWhere. The condition is
            // appended after "where" exactly as given, so it must be complete SQL; a blank or
            // whitespace value adds no where clause, and a null value throws on Trim.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,DetialAddress,RegisterTime,Remark,AddTime,ModTime,ExpireTime ,ExpireTime");
            strSql.AppendFormat(" FROM {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            try
            {
                // Errors are logged and an empty DataSet with no tables is returned, so callers
                // reading Tables[0] must check the table count first.
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(int siteId, int Top, string strWhere, string filedOrder)
        {
            // Top greater than 0 limits the row count, for example Top 10 yields "select  top 10
            // ..."; 0 or less returns every match.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" DistributionCode,AgentsId,SiteId,UserCode,DistroLev,ShopName,ShopType,Layer,Logo,QRCodeShop,QRCodePromote,ShopShareKey,ShopNo,ShopUrl,DistroStatus,CountSubDistro,CountDistro2,CountDistro3,CountOrders,CountSales,CountProductSales,CountCommissions,CountExtract,DistrBalance,CountSubUsers,JoinMode,TrueName,Mobile,WechaNo,RegisterIp,RegionCode,DetialAddress,RegisterTime,Remark,AddTime,ModTime,ExpireTime ");
            strSql.AppendFormat(" FROM {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder is appended after "order by" unchanged, so it has to be a non-empty SQL
            // ordering such as "AddTime desc"; an empty value leaves a bare "order by" and the
            // caught error returns an empty DataSet.
            strSql.Append(" order by " + filedOrder);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataSet GetListByPage(int siteId, string strWhere, string orderby, int startIndex, int endIndex)
        {
            // Pages by numbering the filtered rows with ROW_NUMBER() and keeping those between the
            // two indices.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            // orderby is prefixed with "T.", so it must begin with a column name, for example
            // "AddTime desc"; an empty or whitespace value falls back to DistributionCode
            // descending. A null value throws on Trim.
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                strSql.Append("order by T." + orderby);
            }
            else
            {
                strSql.Append("order by T.DistributionCode desc");
            }
            strSql.AppendFormat(")AS Row, T.*  from {0}Distributors{1} T ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            // ROW_NUMBER starts at 1 and between is inclusive, so page 2 of size 10 uses
            // startIndex 11 and endIndex 20 and returns ten rows.
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
        }


        /// <summary>
        /// 获得分销商数据列表  未通过会员分销商申请
        /// </summary>
        public DataTable GetDistributorsByState(int agentsId, int siteId, string shopName, string nickName, string StartTime, string EndTime, int status, int pageSize, int pageIndex, ref int record)
        {
            // Lists distributors of one agent and site, optionally filtered by status, shop name
            // prefix, nickname prefix and registration time, joined to their relationship and user
            // rows. Paging is done by FYHelper.GetPageList3, which is given pageSize, pageIndex
            // and record by reference.
            shopName = AooFu.Tools.FitInput.CheckStr(shopName);
            nickName = AooFu.Tools.FitInput.CheckStr(nickName);
            string query = string.Format("{0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode inner join {0}Users{1} users on ship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Avatar,ship.PartendCode  ";
            string strWhere = " 1=1 ";
            // siteId and agentsId are integers formatted into the text, so they need no quoting.
            strWhere += string.Format(" and dis.SiteId={0} and dis.AgentsId={1}", siteId, agentsId);
            // A negative status disables the status filter, so -1 lists every status while 0 lists
            // only DistroStatus 0.
            if (status >= 0)
            {
                strWhere += string.Format(" and dis.DistroStatus={0}", status);
            }
            if (shopName.Trim().Length > 0)
            {
                // The trailing % makes this a prefix match: shopName "Ab" matches "Abc" and "Ab
                // shop" but not "xAb".
                strWhere += string.Format(" and dis.ShopName like '{0}%'   ", shopName);
            }
            if (nickName.Trim().Length > 0)
            {
                strWhere += string.Format(" and users.NickName like '{0}%'  ", nickName);
            }

            // Either bound may be empty: both given gives an inclusive range, one given gives a
            // single bound, both empty adds nothing. The strings are compared against a datetime
            // column, so they must be in a format SQL Server can convert. StartTime and EndTime
            // must not be null, since null is not equal to "" and would be inserted as an empty
            // literal.
            if (StartTime != "" || EndTime != "")
            {
                if (StartTime != "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "' and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime == "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime != "" && EndTime == "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "'";
                }
            }

            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The first order clause uses the dis alias for the inner query; a second clause
                // without the alias is passed as well, and both must name the same ordering.
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, "order by dis.RegisterTime desc", "order by RegisterTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                // Unlike the single-row methods, list failures are logged and rethrown, so callers
                // receive the exception.
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        #region  [会员中心]分销商管理
        /// <summary>
        /// 获得分销商数据列表
        /// </summary>
        public DataTable GetDistributorsList(int agentsId, int siteId, string shopName, string nickName, string distroLev,string orderBy, string StartTime, string EndTime, int status, int pageSize, int pageIndex, ref int record)
        {
            // Lists distributors of one site with the same text filters as GetDistributorsByState,
            // plus an optional level filter and a caller-chosen sort column. No AgentsId condition
            // is applied here.
            shopName = AooFu.Tools.FitInput.CheckStr(shopName);
            nickName = AooFu.Tools.FitInput.CheckStr(nickName);
            distroLev = AooFu.Tools.FitInput.CheckStr(distroLev);
            orderBy = AooFu.Tools.FitInput.CheckStr(orderBy);
             // UpgrandCondition selects which measure decides levels; it drives both the level
             // list loaded next and the switch further down.
             var shopSettings=Set_DistrShopDAL.Instance.GetDistrShopInfo(siteId);
             int upgradeCondition = shopSettings.UpgrandCondition;
             DistriLevelModel model = new DistriLevelModel();
             DistriLevelModel model1 = new DistriLevelModel();
             // Walks the level rows for this condition. When a row's DistriLevel equals distroLev,
             // that row becomes model and the row just before it becomes model1; when the match is
             // the first row, model1 is set to null, which later selects the one-sided filter.
             var levelDatatable = DistriLevelDAL.Instance.GetDistriLevelListByCondition(siteId, upgradeCondition);
             if (levelDatatable.Rows.Count > 0)
             {
                 List<DistriLevelModel> list = new List<DistriLevelModel>();
                 for (int i = 0; i < levelDatatable.Rows.Count; i++)
                 {
                     // If no row matches distroLev, model and model1 stay as the freshly
                     // constructed objects created above.
                     DistriLevelModel model2 = DistriLevelDAL.Instance.DataRowToModel(levelDatatable.Rows[i]);
                     if (model2.DistriLevel == distroLev)
                     {
                         model = model2;
                         if (i != 0)
                         {
                             model1 = DistriLevelDAL.Instance.DataRowToModel(levelDatatable.Rows[i - 1]);
                         }
                         else
                         {
                             model1 = null;
                         }
                     }
                     list.Add(model2);
                 }
             }
            string query = string.Format("{0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode inner join {0}Users{1} users on ship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Avatar,ship.PartendCode  ";
            string strWhere = " 1=1 ";
            strWhere += string.Format(" and dis.siteid={0}", siteId);
            if (status >= 0)
            {
                strWhere += string.Format(" and dis.DistroStatus={0}", status);
            }
            if (shopName.Trim().Length > 0)
            {
                strWhere += string.Format(" and dis.ShopName like '{0}%'   ", shopName);
            }
            if (nickName.Trim().Length > 0)
            {
                strWhere += string.Format(" and users.NickName like '{0}%'  ", nickName);
            }
            // Only a level code of exactly 30 characters turns the level filter on; any other
            // length, including empty, lists all levels.
            if (distroLev.Length == 30)
            {
                switch (upgradeCondition)
                {
                    // Condition 0 measures CountCommissions. A distributor matches when assigned
                    // this level, or when unassigned (or already at this level) and within this
                    // level's threshold up to the neighbouring row's: with model.TotalCommission
                    // 100 and model1.TotalCommission 500 the range is 100 <= CountCommissions <
                    // 500. Without model1 only the lower bound applies.
                    case 0:
                        if (model1 != null)
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountCommissions>=" + model.TotalCommission + " and dis.CountCommissions<" + model1.TotalCommission + " and (dis.DistroLev='' or dis.DistroLev='{0}')) ) ", distroLev);
                        }
                        else
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountCommissions>=" + model.TotalCommission + "  and (dis.DistroLev='' or dis.DistroLev='{0}'))) ", distroLev);
                        }
                        break;
                    // Condition 1 applies the same rule to users.PayBalance from the joined Users
                    // row, using the TotalOrderMoney thresholds.
                    case 1:
                        if (model1 != null)
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (users.PayBalance>=" + model.TotalOrderMoney + " and users.PayBalance<" + model1.TotalOrderMoney + "  and (dis.DistroLev='' or dis.DistroLev='{0}')) ) ", distroLev);
                        }
                        else
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (users.PayBalance>=" + model.TotalOrderMoney + "  and (dis.DistroLev='' or dis.DistroLev='{0}'))) ", distroLev);
                        }
                        break;
                    // Condition 2 uses the distributor's CountSales against TotalDistrOrderMoney;
                    // e.g. thresholds 1000 and 3000 keep unassigned distributors with sales from
                    // 1000 up to 2999.99.
                    case 2:
                        if (model1 != null)
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountSales>=" + model.TotalDistrOrderMoney + " and dis.CountSales<" + model1.TotalDistrOrderMoney + "  and (dis.DistroLev='' or dis.DistroLev='{0}')) ) ", distroLev);
                        }
                        else
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountSales>=" + model.TotalDistrOrderMoney + "  and (dis.DistroLev='' or dis.DistroLev='{0}'))) ", distroLev);
                        }
                        break;
                    // Condition 3 compares CountSubDistro with SubDistrAllCount, the same
                    // half-open range as the other cases.
                    case 3:
                        if (model1 != null)
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountSubDistro>=" + model.SubDistrAllCount + " and dis.CountSubDistro<" + model1.SubDistrAllCount + "  and (dis.DistroLev='' or dis.DistroLev='{0}')) ) ", distroLev);
                        }
                        else
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountSubDistro>=" + model.SubDistrAllCount + "  and (dis.DistroLev='' or dis.DistroLev='{0}'))) ", distroLev);

                        }
                        break;
                    // Condition 4 compares CountDistro2 with SubDistrCount. Any other
                    // upgradeCondition value adds no level filter even for a 30-character code.
                    case 4:
                        if (model1 != null)
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountDistro2>=" + model.SubDistrCount + " and dis.CountDistro2<" + model1.SubDistrCount + "  and (dis.DistroLev='' or dis.DistroLev='{0}')) ) ", distroLev);
                        }
                        else
                        {
                            strWhere += string.Format(" and (dis.DistroLev = '{0}' or (dis.CountDistro2>=" + model.SubDistrCount + "  and (dis.DistroLev='' or dis.DistroLev='{0}'))) ", distroLev);
                        }
                        break;
                }
            }
            if (StartTime != "" || EndTime != "")
            {
                if (StartTime != "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "' and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime == "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime != "" && EndTime == "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "'";
                }
            }
            var orderstr = "";
            // The sort column is used only if, after trimming, it is longer than 5 characters and
            // passes IsColumnName: "CountSales" gives "order by dis.CountSales desc", while
            // "Layer" (5 characters) or "ShopName asc" (contains a space) fall back to
            // RegisterTime descending.
            if (orderBy.Trim().Length > 5 && IsColumnName(orderBy.Trim()))
            {
                orderstr = "order by dis." + orderBy.Trim() + " desc";
            }
            else
            {
                orderstr = "order by dis.RegisterTime desc";
            }
            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, orderstr, "order by RegisterTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 更新分销商等级
        /// </summary>
        public bool UpdateDistriLevel(int siteId, string distributorCode, string distriLevel)
        {
            // Sets the level code and stamps ModTime with the server's local DateTime.Now in the
            // same statement; other columns are untouched.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("DistroLev=@DistroLev,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistroLev", SqlDbType.NVarChar,30),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
             new SqlParameter("@ModTime", SqlDbType.DateTime,8)};
            parameters[0].Value = distriLevel;
            parameters[1].Value = distributorCode;
            parameters[2].Value = siteId;
            parameters[3].Value = DateTime.Now;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 更新分销商失效时间
        /// </summary>
        public bool UpdateDistriExpireTime(int siteId, string distributorCode, DateTime expireTime)
        {
            // Changes only ExpireTime; unlike UpdateDistriLevel it does not touch ModTime.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("ExpireTime=@ExpireTime");
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@ExpireTime", SqlDbType.DateTime,8),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)};
            parameters[0].Value = expireTime;
            parameters[1].Value = distributorCode;
            parameters[2].Value = siteId;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 更新分销商获取佣金数
        /// </summary>
        public bool UpdateDistriCommission(int siteId, string distributorCode, decimal countCommissions)
        {
            // Writes the given total as the new CountCommissions rather than adding to it; the
            // commission methods below add to the loaded value and write through Update instead.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("CountCommissions=@CountCommissions");
            strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@CountCommissions", SqlDbType.Decimal),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)};
            parameters[0].Value = countCommissions;
            parameters[1].Value = distributorCode;
            parameters[2].Value = siteId;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获得分销商下级会员列表
        /// </summary>
        public DataTable GetDistriSubList(int agentsId, int siteId, string userCode, int pageSize, int pageIndex, ref int record)
        {
            // Lists distributors whose relationship row names userCode as PartendCode, i.e. the
            // distributors directly under that user, for one agent and site, newest registrations
            // first.
            string query = string.Format("{0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode inner join {0}Users{1} users on ship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Avatar,ship.PartendCode  ";
            string strWhere = " 1=1 ";
            // userCode is put inside a quoted literal, so EscapeSqlLiteral doubles its quotes
            // first; a null userCode becomes the empty literal ''.
            strWhere += string.Format(" and dis.siteid={0} and dis.AgentsId={1} and ship.PartendCode='{2}'", siteId, agentsId, EscapeSqlLiteral(userCode));

            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, "order by dis.RegisterTime desc", "order by RegisterTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        ///分销商下级非分销商列表
        /// </summary>
        public DataTable GetDistriSubBuyers(int agentsId, int siteId, string userCode, int pageSize, int pageIndex, ref int record)
        {
            // Lists the user accounts whose relationship parent is userCode. The rows come from
            // User_Relationship and Users only, with no Distributors join, and carry user columns
            // such as PayBalance.
            string query = string.Format("{0}User_Relationship{1} uship inner join {0}Users{1} users on uship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " users.UserCode,users.SiteID,users.AgentsID,users.Openid,users.UserName,users.Email,users.Mobile,users.Password,users.NickName,users.Avatar,users.PayCredits,users.RankCredits,users.PayBalance,users.RestBalance,users.ISVerifyEmail,users.ISVerifyMobile,users.LiftbanTime,users.Salt,users.ShareKey,users.RegType,users.Isdisable,users.AddTime,users.ModTime";
            string strWhere = " 1=1 ";
            strWhere += string.Format(" and users.siteid={0} and users.AgentsId={1} and uship.PartendCode='{2}'", siteId, agentsId, EscapeSqlLiteral(userCode));


            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The inner ordering is users.AddTime descending while the second clause passed to
                // GetPageList3 orders by PayBalance descending.
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, "order by users.AddTime desc", "order by PayBalance desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 根据会员编码得到上一级分销商编码
        /// </summary>
        public DataTable GetDistriCodeByDistriUserCode(int agentsId, int siteId, string userCode)
        {

            // Returns DistributionCode and UserCode of every distributor in the agent and site
            // whose relationship parent is userCode, so one parent can yield many rows. The routed
            // table suffix comes from the user code via GetTableNum, not from siteId.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select dis.DistributionCode,dis.UserCode from {0}Distributors{1} dis inner join {0}User_Relationship{1} ur on dis.UserCode=ur.UserCode ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(userCode));
            strSql.Append(" where dis.AgentsId=@AgentsId and dis.SiteId=@SiteId and ur.PartendCode=@UserCode");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
                    new SqlParameter("@AgentsId", SqlDbType.Int,4)};
            parameters[0].Value = userCode;
            parameters[1].Value = siteId;
            parameters[2].Value = agentsId;

            DistributorsModel model = new DistributorsModel();
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 选择分销下级分销商
        /// </summary>
        public DataTable GetDistriListByOtherDistriCode(int agentsId, int siteId, string distriCodeList, string shopName, string nickName, string StartTime, string EndTime, int pageSize, int pageIndex, ref int record)
        {
            // Lists distributors of one site that are not in distriCodeList, with the same shop
            // name, nickname and registration time filters as the other list methods, for choosing
            // further subordinates.
            shopName = AooFu.Tools.FitInput.CheckStr(shopName);
            nickName = AooFu.Tools.FitInput.CheckStr(nickName);

            string query = string.Format("{0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode inner join {0}Users{1} users on ship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Avatar,ship.PartendCode  ";
            string strWhere = " 1=1 ";
            strWhere += string.Format(" and dis.siteid={0}", siteId);
            if (shopName.Trim().Length > 0)
            {
                strWhere += string.Format(" and dis.ShopName like '{0}%'   ", shopName);
            }
            if (nickName.Trim().Length > 0)
            {
                strWhere += string.Format(" and users.NickName like '{0}%'  ", nickName);
            }
            // A non-empty code list becomes a not in (...) clause through QuoteCodeList, e.g.
            // "A1,B2" gives not in ('A1','B2'); an empty list excludes nothing.
            if (distriCodeList.Trim().Length > 0)
            {
                strWhere += string.Format(" and dis.DistributionCode not in ({0})  ", QuoteCodeList(distriCodeList));
            }
            if (StartTime != "" || EndTime != "")
            {
                if (StartTime != "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "' and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime == "" && EndTime != "")
                {
                    strWhere += " and dis.RegisterTime<='" + EscapeSqlLiteral(EndTime) + "'";
                }
                else if (StartTime != "" && EndTime == "")
                {
                    strWhere += " and dis.RegisterTime >='" + EscapeSqlLiteral(StartTime) + "'";
                }
            }
            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, "order by dis.RegisterTime desc", "order by RegisterTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 调整分销关系
        /// </summary>
        public bool AdjustDistriSubSup(int agentsId, int siteId, string userCode, string newParentUserCode)
        {
            // Moves userCode under newParentUserCode and shifts counters from the old parent and
            // grandparent to the new ones. All writes share myCmd on one connection and
            // transaction, so they commit or roll back together.
            SqlConnection myCn = new SqlConnection(ConfigHelper.GetRDBSConfig().RDBSConnectString);
            myCn.Open();
            SqlTransaction myTran = myCn.BeginTransaction();
            SqlCommand myCmd = new SqlCommand();
            myCmd.Connection = myCn;
            myCmd.Transaction = myTran;
            try
            {
                // The lookups run through Instance on their own connections before any write, so
                // they see the tree as it was before the move; that is needed because the old
                // parent must be read before PartendCode is rewritten.
                DistributorsModel dis = Instance.GetDistributionModel(userCode, siteId);
                //父分销商编号
                string superStoreCode = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(userCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(userCode, siteId);
                // A missing relationship gives null, replaced by "" for the next lookup. The
                // parent code is a user code, which is why GetDistributionModel, matching on
                // UserCode, finds the parent's distributor row.
                DistributorsModel dis2 = Instance.GetDistributionModel(superStoreCode, siteId);

                //爷分销商编号
                string superStoreCode2 = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(superStoreCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(superStoreCode, siteId);
                // The grandparent is found the same way from the parent's own relationship row; no
                // parent means the "" lookup, and a null result skips the grandparent update.
                DistributorsModel dis3 = Instance.GetDistributionModel(superStoreCode2, siteId);


                //新分销商编号
                DistributorsModel disNew = Instance.GetDistributionModel(newParentUserCode, siteId);
                //新父分销商编号
                string superStoreCodeNew = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(newParentUserCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(newParentUserCode, siteId);
                // The new parent and its own parent are read the same way, so the counters being
                // added below are based on their current position in the tree.
                DistributorsModel disNew2 = Instance.GetDistributionModel(superStoreCodeNew, siteId);

                // Without a distributor row for userCode nothing is written and the transaction is
                // rolled back, returning false.
                if (dis != null)
                {
                    //修改会员分销关系
                    StringBuilder strSqlAdjustUserShip = new StringBuilder();
                    strSqlAdjustUserShip.AppendFormat("update {0}User_Relationship{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                    // siteId and agentsId are formatted into the text while the two codes go in as
                    // parameters; ?? "" avoids sending a null parameter value.
                    strSqlAdjustUserShip.AppendFormat(" set PartendCode=@PartendCode where UserCode=@UserCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                    myCmd.CommandText = strSqlAdjustUserShip.ToString();
                    myCmd.Parameters.AddWithValue("@PartendCode", newParentUserCode ?? "");
                    myCmd.Parameters.AddWithValue("@UserCode", userCode ?? "");
                    myCmd.ExecuteNonQuery();
                    // Parameters are cleared so the later counter updates, which carry their
                    // values as literals, do not send the two stale parameters.
                    myCmd.Parameters.Clear();


                    //修改父分销商数据
                    if (dis2 != null)
                    {
                        StringBuilder strSqlAdjustParentDis = new StringBuilder();
                        strSqlAdjustParentDis.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The old parent loses the moved distributor and its subtree. Traced with
                        // dis.CountDistro2 = 3: CountSubDistro drops by 4, CountDistro2 by 1 and
                        // CountDistro3 by 3.
                        strSqlAdjustParentDis.AppendFormat(" set CountSubDistro=CountSubDistro-{0},CountDistro2=CountDistro2-{1},CountDistro3=CountDistro3-{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", dis.CountDistro2 + 1, 1, dis.CountDistro2, dis2.DistributionCode, siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustParentDis.ToString();
                        myCmd.ExecuteNonQuery();
                    }

                    //修改祖父分销商数据
                    if (dis3 != null)
                    {
                        StringBuilder strSqlAdjustGrandParentDis = new StringBuilder();
                        strSqlAdjustGrandParentDis.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The old grandparent loses 1 from CountSubDistro and 1 from CountDistro3,
                        // with CountDistro2 unchanged.
                        strSqlAdjustGrandParentDis.AppendFormat(" set CountSubDistro=CountSubDistro-{0},CountDistro2=CountDistro2-{1},CountDistro3=CountDistro3-{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", 1, 0, 1, dis3.DistributionCode, siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustGrandParentDis.ToString();
                        myCmd.ExecuteNonQuery();
                    }

                    //更新新父分销商数据
                    if (disNew != null)
                    {
                        StringBuilder strSqlAdjustParentDisNew = new StringBuilder();
                        strSqlAdjustParentDisNew.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The new parent gains exactly what the old parent lost, so with
                        // dis.CountDistro2 = 3 it gains 4, 1 and 3.
                        strSqlAdjustParentDisNew.AppendFormat(" set CountSubDistro=CountSubDistro+{0},CountDistro2=CountDistro2+{1},CountDistro3=CountDistro3+{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", dis.CountDistro2 + 1, 1, dis.CountDistro2, disNew.DistributionCode, siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustParentDisNew.ToString();
                        myCmd.ExecuteNonQuery();
                    }

                    if (disNew2 != null)
                    {
                        StringBuilder strSqlAdjustGrandParentDisNew = new StringBuilder();
                        strSqlAdjustGrandParentDisNew.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The new grandparent gains 1 in CountSubDistro and CountDistro3,
                        // mirroring the old grandparent's decrease.
                        strSqlAdjustGrandParentDisNew.AppendFormat(" set CountSubDistro=CountSubDistro+{0},CountDistro2=CountDistro2+{1},CountDistro3=CountDistro3+{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", 1, 0, 1, disNew2.DistributionCode, siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustGrandParentDisNew.ToString();
                        myCmd.ExecuteNonQuery();
                    }
                    // Commit happens only after every applicable update ran without throwing; a
                    // missing old or new parent just skips its step.
                    myTran.Commit();
                    return true;
                }
                else
                {
                    myTran.Rollback();
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any failure rolls back all writes made through myCmd, logs a fixed message and
                // returns false.
                myTran.Rollback();
                Log.Error(e, "分销商关系修改失败了！！");
                return false;
            }
            finally
            {
                // The connection is closed on every path, including the early rollback.
                myCn.Close();
            }
        }


        /// <summary>
        /// 手动添加分销商
        /// </summary>
        public bool SetDistribution(int agentsId, int siteId, string fatherCode, DistributorsModel model)
        {
            // Creates a distributor and updates the counters of its parent and grandparent. The
            // counter and relationship writes use myCmd inside myTran, while the insert itself
            // goes through DistributionAdd.
            SqlConnection myCn = new SqlConnection(ConfigHelper.GetRDBSConfig().RDBSConnectString);
            myCn.Open();
            SqlTransaction myTran = myCn.BeginTransaction();
            SqlCommand myCmd = new SqlCommand();
            myCmd.Connection = myCn;
            myCmd.Transaction = myTran;
            try
            {
                // The site's distributor settings are read once; RelationRule decides whether the
                // parent comes from fatherCode or from the existing relationship row.
                Set_DistrShopModel globeModel = Set_DistrShopDAL.Instance.GetDistrShopInfo(siteId);
                // DistributionAdd runs on its own connection rather than through myCmd, so the
                // insert is not part of myTran; if it returns false, the method returns false
                // without running the remaining steps.
                if (Instance.DistributionAdd(model))
                {
                    // With RelationRule 1 the member's relationship row is rewritten to point at
                    // fatherCode, and the parameters are cleared afterwards because the counter
                    // updates use literals.
                    if (globeModel.RelationRule == 1) //修改会员分销关系
                    {
                        StringBuilder strSqlAdjustUserShip = new StringBuilder();
                        strSqlAdjustUserShip.AppendFormat("update {0}User_Relationship{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        strSqlAdjustUserShip.AppendFormat(" set PartendCode=@PartendCode where UserCode=@UserCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustUserShip.ToString();
                        myCmd.Parameters.AddWithValue("@PartendCode", fatherCode ?? "");
                        myCmd.Parameters.AddWithValue("@UserCode", model.UserCode ?? "");
                        myCmd.ExecuteNonQuery();
                        myCmd.Parameters.Clear();
                    }

                    //父分销商编号
                    var superStoreCode = globeModel.RelationRule == 1 ? fatherCode : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(model.UserCode, siteId);
                    // The parent is fatherCode under RelationRule 1, otherwise the member's
                    // recorded parent. Like the other parent codes it is a user code and is looked
                    // up with GetDistributionModel.
                    DistributorsModel dis2 = Instance.GetDistributionModel(superStoreCode, siteId);
                    //爷分销商编号
                    string superStoreCode2 = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(superStoreCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(superStoreCode, siteId);
                    DistributorsModel dis3 = Instance.GetDistributionModel(superStoreCode2, siteId);
                    //添加分销商数据
                    if (dis2 != null)
                    {
                        StringBuilder strSqlAdjustParentDis = new StringBuilder();
                        strSqlAdjustParentDis.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The parent gains one direct subordinate: CountSubDistro +1 and
                        // CountDistro2 +1, CountDistro3 unchanged.
                        strSqlAdjustParentDis.AppendFormat(" set CountSubDistro=CountSubDistro+{0},CountDistro2=CountDistro2+{1},CountDistro3=CountDistro3+{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", 1, 1, 0, dis2.DistributionCode, siteId, agentsId);
                        myCmd.CommandText = strSqlAdjustParentDis.ToString();
                        myCmd.ExecuteNonQuery();

                        //修改祖父分销商数据
                        if (dis3 != null)
                        {
                            StringBuilder strSqlAdjustGrandParentDis = new StringBuilder();
                            strSqlAdjustGrandParentDis.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                            // The grandparent, only considered when a parent exists, gains
                            // CountSubDistro +1 and CountDistro3 +1.
                            strSqlAdjustGrandParentDis.AppendFormat(" set CountSubDistro=CountSubDistro+{0},CountDistro2=CountDistro2+{1},CountDistro3=CountDistro3+{2} where DistributionCode='{3}' and SiteID={4} and AgentsId={5}", 1, 0, 1, dis3.DistributionCode, siteId, agentsId);
                            myCmd.CommandText = strSqlAdjustGrandParentDis.ToString();
                            myCmd.ExecuteNonQuery();
                        }
                    }
                    // Commit covers the relationship and counter writes; the distributor row from
                    // DistributionAdd was already written before this point.
                    myTran.Commit();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                myTran.Rollback();
                Log.Error(e, "手动添加分销商失败！！");
                return false;
            }
            finally
            {
                myCn.Close();
            }
        }
        #endregion


        #region 分销统计
        /// <summary>
        /// 分销商佣金信息
        /// </summary>
        public DataTable GetDistriCommissionInfo(int agentsId, int siteId, string shopName, decimal startCommission, decimal endCommission, int orderBy, int pageSize, int pageIndex, ref int record)
        {
            // Lists distributors of one agent and site with an optional shop name prefix and a
            // range on the unwithdrawn commission, computed as CountCommissions - CountExtract.
            shopName = AooFu.Tools.FitInput.CheckStr(shopName);

            string query = string.Format("{0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode inner join {0}Users{1} users on ship.UserCode=users.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string fieldShow = " dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.NewQrCodePromote,dis.ShopShareKey,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime,dis.DetialAddress,dis.ExpireTime,users.NickName,users.Avatar,ship.PartendCode  ";
            string strWhere = " 1=1 ";
            strWhere += string.Format(" and dis.SiteId={0} and dis.AgentsId={1}", siteId, agentsId);
            if (shopName.Trim().Length > 0)
            {
                strWhere += string.Format(" and dis.ShopName like '{0}%'   ", shopName);
            }

            // A bound of 0 or less counts as absent. Traced: startCommission 50 and endCommission
            // 0 keep only rows whose CountCommissions - CountExtract is at least 50; 50 and 200
            // keep values from 50 to 200 inclusive.
            if (startCommission > 0 || endCommission > 0)
            {
                if (startCommission > 0 && endCommission > 0)
                {
                    strWhere += " and (dis.CountCommissions-dis.CountExtract) >=" + startCommission + " and (dis.CountCommissions-dis.CountExtract)<=" + endCommission;
                }
                else if (startCommission <= 0 && endCommission > 0)
                {
                    strWhere += " and (dis.CountCommissions-dis.CountExtract)<=" + endCommission;
                }
                else if (startCommission > 0 && endCommission <= 0)
                {
                    strWhere += " and (dis.CountCommissions-dis.CountExtract) >=" + startCommission;
                }
            }
            var orderstr = "";
            // 0 and 1 sort by total commission ascending or descending, 2 and 3 by the unwithdrawn
            // amount; any other value sorts by total commission descending.
            switch (orderBy)
            {
                case 0: orderstr = "order by dis.CountCommissions asc"; break;
                case 1: orderstr = "order by dis.CountCommissions desc"; break;
                case 2: orderstr = "order by (dis.CountCommissions-dis.CountExtract) asc"; break;
                case 3: orderstr = "order by (dis.CountCommissions-dis.CountExtract) desc"; break;
                default: orderstr = "order by dis.CountCommissions desc"; break;
            }
            try
            {
                string connString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                DataTable dt = FYHelper.GetPageList3(connString, query, fieldShow, strWhere, orderstr, "order by CountCommissions desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// 分销商下级统计
        /// </summary>
        public DataTable GetDistributionOrders(int siteId, int status, string orderby)
        {
            // Ranks the distributors of one site and status with ROW_NUMBER, returning rank, code,
            // shop name, logo, commission total and subordinate count.
            StringBuilder strSql = new StringBuilder();
            // orderby is placed as {2} into the ORDER BY unquoted, so it must be a column
            // expression; ties are broken by AddTime ascending, so with equal CountCommissions the
            // earlier distributor gets the lower rowid.
            strSql.AppendFormat(@"SELECT ROW_NUMBER() OVER (order by {2} desc, AddTime  asc) as rowid,DistributionCode,ShopName,Logo,CountCommissions,CountSubDistro from 
                                {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId), orderby);
            strSql.Append(" where DistroStatus=@DistroStatus  and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistroStatus", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
            parameters[0].Value = status;
            parameters[1].Value = siteId;
            DistributorsModel model = new DistributorsModel();
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Both branches return the same table, so an empty result is an empty DataTable;
                // only an exception returns null.
                if (dt.Rows.Count > 0)
                {
                    return dt;
                }
                else
                {
                    return dt;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 分销商下级会员参与下级分销商列表
        /// </summary>
        public DataTable GetDistriSubListByUserCode(int siteId, string userCode)
        {
            // Returns the distributors directly under userCode, with their parent code from the
            // relationship table, unpaged and unsorted.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select dis.DistributionCode,dis.AgentsId,dis.SiteId,dis.UserCode,dis.DistroLev,dis.ShopName,dis.ShopType,dis.Layer,dis.Logo,dis.QRCodeShop,dis.QRCodePromote,dis.ShopShareKey
,dis.ShopNo,dis.ShopUrl,dis.DistroStatus,dis.CountSubDistro,dis.CountDistro2,dis.CountDistro3,dis.CountOrders,dis.CountSales,dis.CountProductSales,dis.CountCommissions
,dis.CountExtract,dis.DistrBalance,dis.CountSubUsers,dis.JoinMode,dis.TrueName,dis.Mobile,dis.WechaNo,dis.RegisterIp,dis.RegionCode,dis.DetialAddress,dis.RegisterTime,dis.Remark,dis.AddTime,dis.ModTime
,dis.ExpireTime,ship.PartendCode from {0}Distributors{1} dis inner join {0}User_Relationship{1} ship on dis.UserCode=ship.UserCode ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where ship.PartendCode=@UserCode and dis.SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = userCode;
            parameters[1].Value = siteId;
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// 根据分销商编号得到分销商等级
        /// </summary>
        public void TellDisLevel(int SiteID, string DirCode, ref DistriLevelModel LevelName)
        {
            // Resolves a distributor's level into LevelName. A stored level code that exists is
            // used directly; otherwise the level is computed from the distributor's figures. When
            // settings or the distributor are missing, LevelName keeps whatever the caller passed
            // in.
            var shopSettings = Set_DistrShopDAL.Instance.GetDistrShopInfo(SiteID);
            var distrbModel = Instance.GetDistributorInfoByCode(SiteID, DirCode);
            if (shopSettings != null && distrbModel != null)
            {
                // The stored level is looked up by its code; an unknown code falls through to the
                // same computed path as a distributor with no level.
                if (distrbModel.DistroLev != null)
                {
                    var currentModel = DistriLevelDAL.Instance.GetDistriLevelModelById(SiteID, distrbModel.DistroLev);
                    if (currentModel != null)
                    {
                        LevelName = currentModel;
                    }
                    else
                    {
                        // The levels for the site's upgrade condition are turned into models in
                        // the order the table returns them, and GetLevelName picks from that
                        // order.
                        var upgradeCondition = shopSettings.UpgrandCondition;
                        var levelDatatable = DistriLevelDAL.Instance.GetDistriLevelListByCondition(SiteID, upgradeCondition);
                        if (levelDatatable.Rows.Count > 0)
                        {
                            List<DistriLevelModel> levellist = new List<DistriLevelModel>();
                            for (int i = 0; i < levelDatatable.Rows.Count; i++)
                            {
                                levellist.Add(DistriLevelDAL.Instance.DataRowToModel(levelDatatable.Rows[i]));
                            }
                            GetLevelName(upgradeCondition, levellist, distrbModel, ref LevelName);
                        }
                    }
                }
                else
                {
                    // Same computation as the fallback above, for a distributor whose DistroLev is
                    // null.
                    var upgradeCondition = shopSettings.UpgrandCondition;
                    var levelDatatable = DistriLevelDAL.Instance.GetDistriLevelListByCondition(SiteID, upgradeCondition);
                    if (levelDatatable.Rows.Count > 0)
                    {
                        List<DistriLevelModel> levellist = new List<DistriLevelModel>();
                        for (int i = 0; i < levelDatatable.Rows.Count; i++)
                        {
                            levellist.Add(DistriLevelDAL.Instance.DataRowToModel(levelDatatable.Rows[i]));
                        }
                        GetLevelName(upgradeCondition, levellist, distrbModel, ref LevelName);
                    }
                }
            }
        }


        /// <summary>
        /// Picks the first level in levellist whose threshold does not exceed the distributor's
        /// measure for the condition, so the list order decides the result. With commission
        /// thresholds listed as 1000, 500, 100 and CountCommissions 600, the 500 level is chosen.
        /// If no level qualifies, or the condition is not 0 to 4, LevelName is left unchanged.
        /// </summary>
        public void GetLevelName(int condition, List<DistriLevelModel> levellist, DistributorsModel distributor, ref DistriLevelModel LevelName)
        {
            switch (condition)
            {
                case 0:
                    foreach (var levelmodel in levellist)
                    {
                        if (distributor.CountCommissions >= levelmodel.TotalCommission)
                        {
                            LevelName = levelmodel;
                            break;
                        }
                    }
                    break;
                case 1:
                    foreach (var levelmodel in levellist)
                    {
                        // Condition 1 loads the distributor's user for every level checked and
                        // compares its PayBalance; the user row is fetched again on each pass of
                        // the loop.
                        var usermodel = UsersDAL.Instance.GetModel(distributor.UserCode, distributor.SiteId);
                        if (usermodel.PayBalance >= levelmodel.TotalOrderMoney)
                        {
                            LevelName = levelmodel;
                            break;
                        }
                    }
                    break;
                case 2:
                    foreach (var levelmodel in levellist)
                    {
                        if (distributor.CountSales >= levelmodel.TotalDistrOrderMoney)
                        {
                            LevelName = levelmodel;
                            break;
                        }
                    }
                    break;
                case 3:
                    foreach (var levelmodel in levellist)
                    {
                        if (distributor.CountSubDistro >= levelmodel.SubDistrAllCount)
                        {
                            LevelName = levelmodel;
                            break;
                        }
                    }
                    break;
                case 4:
                    foreach (var levelmodel in levellist)
                    {
                        if (distributor.CountDistro2 >= levelmodel.SubDistrCount)
                        {
                            LevelName = levelmodel;
                            break;
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// 佣金计算 订单佣金计算
        /// </summary>
        public bool CulcalationDistributionCommison(OrdersModel orderInfo)
        {
            // Records commissions for a finished order that has a third distributor code; an empty
            // DistroId3 returns true at once. It writes a commission log and, when the site does
            // not require review, adds each level's commission to the matching distributor.
            if (orderInfo.DistroId3 != "")
            {
                CommissionLogsModel commissionModel = new CommissionLogsModel();
                // IsCheckCommission in the site settings decides between the review path and the
                // direct-credit path below.
                var setModel = Set_DistrShopDAL.Instance.GetDistrShopInfo(orderInfo.SiteID);
                commissionModel.AgentsId = orderInfo.AgentsId;
                commissionModel.SiteId = orderInfo.SiteID;
                commissionModel.ActionType = (int)CommissionActionType.Sales;
                commissionModel.Osn = orderInfo.OSN;
                commissionModel.OrderPayFee = orderInfo.PayFee;
                commissionModel.Distribution1Code = orderInfo.DistroId1;
                commissionModel.Distribution2Code = orderInfo.DistroId2;
                commissionModel.Distribution3Code = orderInfo.DistroId3;
                commissionModel.CommissionLev1 = orderInfo.CommissionLev1;
                commissionModel.CommissionLev2 = orderInfo.CommissionLev2;
                commissionModel.CommissionLev3 = orderInfo.CommissionLev3;
                // The bonus fields are copied from the commission levels, so BonusLevN > 0 below
                // is the same test as CommissionLevN > 0.
                commissionModel.BonusLev1 = orderInfo.CommissionLev1;
                commissionModel.BonusLev2 = orderInfo.CommissionLev2;
                commissionModel.BonusLev3 = orderInfo.CommissionLev3;
                // All three statuses are set together: Checking when review is required, Using
                // otherwise.
                if (setModel.IsCheckCommission) //后台设置需要审核
                {
                    commissionModel.CommissionStatus1 = (int)CommissionStatus.Checking;
                    commissionModel.CommissionStatus2 = (int)CommissionStatus.Checking;
                    commissionModel.CommissionStatus3 = (int)CommissionStatus.Checking;
                }
                else
                {
                    commissionModel.CommissionStatus1 = (int)CommissionStatus.Using;
                    commissionModel.CommissionStatus2 = (int)CommissionStatus.Using;
                    commissionModel.CommissionStatus3 = (int)CommissionStatus.Using;
                }

                // Nothing else happens unless the commission log was added; a failed log is only
                // noted in the info log below.
                if (CommissionLogsDAL.Instance.AddCommissionLog(commissionModel))
                {
                    // Under review only an action record is written; distributor totals stay
                    // unchanged here.
                    if (setModel.IsCheckCommission) //后台设置需要审核
                    {
                        CommissionActionModel dcamodel = new CommissionActionModel();
                        dcamodel.ActionDes = "订单交易完成，佣金产生记录";
                        dcamodel.ActionTime = DateTime.Now;
                        dcamodel.AgentsId = orderInfo.AgentsId;
                        dcamodel.Osn = orderInfo.OSN;
                        dcamodel.RealName = "系统自动产生";
                        dcamodel.SiteId = orderInfo.SiteID;
                        dcamodel.UId = 0;
                        if (CommissionActionDAL.Instance.AddCommissionActionInfo(dcamodel))
                        {
                            Log.Info("佣金记录添加成功动作添加成功");
                        }
                        else
                        {
                            Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()+TalneMex.Services.DistroWithDraw.InsertCommissionAction()");
                        }
                    }
                    else //后台设置不需要审核
                    {
                        // Each distributor is loaded only when its code is non-empty.
                        // GetDistributorInfoByCode returns null for an unknown code, which skips
                        // that distributor.
                        DistributorsModel dis1 = orderInfo.DistroId1.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId1) : null;
                        DistributorsModel dis2 = orderInfo.DistroId2.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId2) : null;
                        DistributorsModel dis3 = orderInfo.DistroId3.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId3) : null;
                        //更新分销商已获取佣金数

                        if (orderInfo.DistroId1.Length > 0 && commissionModel.BonusLev1 > 0)
                        {
                            // Level 1 is credited only when its code exists and its commission is
                            // positive, so a zero commission leaves the row untouched.
                            if (dis1 != null)
                            {
                                dis1.ModTime = DateTime.Now;
                                // Update writes back the whole loaded row, so the stored total
                                // becomes the value just read plus the commission; with
                                // CountCommissions 20 and CommissionLev1 5 the row is written with
                                // 25.
                                dis1.CountCommissions += (commissionModel.CommissionLev1);
                                Instance.Update(dis1);
                            }
                        }
                        if (orderInfo.DistroId2.Length > 0 && commissionModel.BonusLev2 > 0)
                        {
                            if (dis2 != null)
                            {
                                dis2.ModTime = DateTime.Now;
                                dis2.CountCommissions += (commissionModel.CommissionLev2);
                                Instance.Update(dis2);
                            }
                        }

                        if (orderInfo.DistroId3.Length > 0 && commissionModel.BonusLev3 > 0)
                        {
                            if (dis3 != null)
                            {
                                dis3.ModTime = DateTime.Now;
                                // CommissionStatus3 was set to Using above in this branch, so the
                                // condition holds and CommissionLev3 is added, as for the other
                                // levels.
                                dis3.CountCommissions = commissionModel.CommissionStatus3 == (int)CommissionStatus.Using ? dis3.CountCommissions + commissionModel.CommissionLev3 : dis3.CountCommissions;
                                // Only the third distributor's DistrBalance grows, by the order's
                                // ProductAmount rather than by a commission amount.
                                dis3.DistrBalance += orderInfo.ProductAmount;
                                Instance.Update(dis3);
                            }
                        }
                        // After crediting, an action record describes the automatic approval; its
                        // failure is logged but does not change the result.
                        CommissionActionModel dcamodel = new CommissionActionModel();
                        dcamodel.ActionDes = "订单交易完成，佣金产生记录,系统设置不审核，佣金自动审核通过。";
                        dcamodel.ActionTime = DateTime.Now;
                        dcamodel.AgentsId = orderInfo.AgentsId;
                        dcamodel.Osn = orderInfo.OSN;
                        dcamodel.RealName = "系统自动产生";
                        dcamodel.SiteId = orderInfo.SiteID;
                        dcamodel.UId = 0;
                        if (CommissionActionDAL.Instance.AddCommissionActionInfo(dcamodel))
                        {
                            Log.Info("佣金记录添加成功动作添加成功");
                        }
                        else
                        {
                            Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()+TalneMex.Services.DistroWithDraw.InsertCommissionAction()");
                        }
                    }
                }
                else
                {
                    // A failed commission log is recorded with the order number and current time,
                    // and the method still returns true below.
                    Log.Info("佣金记录添加失败,时间：" + DateTime.Now.ToString() + "订单编号:" + orderInfo.OSN);
                }

                // true is returned whether or not the log and the updates succeeded, so callers
                // cannot learn from the result that a write failed.
                return true;
            }
            return true;
        }


        /// <summary>
        ///  佣金计算 订单佣金计算  事务
        /// </summary>
        public void CulcalationDistributionCommison(ref SqlCommand cmd, OrdersModel orderInfo)
        {
            // The same commission flow as the overload above, but the commission log, action
            // records and distributor updates go through the caller's cmd, so they join the
            // caller's transaction. There is no return value, and a failed log is only written to
            // the info log.
            if (orderInfo.DistroId3 != "")
            {
                CommissionLogsModel commissionModel = new CommissionLogsModel();
                var setModel = Set_DistrShopDAL.Instance.GetDistrShopInfo(orderInfo.SiteID);
                commissionModel.AgentsId = orderInfo.AgentsId;
                commissionModel.SiteId = orderInfo.SiteID;
                commissionModel.ActionType = (int)CommissionActionType.Sales;
                commissionModel.Osn = orderInfo.OSN;
                commissionModel.OrderPayFee = orderInfo.PayFee;
                commissionModel.Distribution1Code = orderInfo.DistroId1;
                commissionModel.Distribution2Code = orderInfo.DistroId2;
                commissionModel.Distribution3Code = orderInfo.DistroId3;
                commissionModel.CommissionLev1 = orderInfo.CommissionLev1;
                commissionModel.CommissionLev2 = orderInfo.CommissionLev2;
                commissionModel.CommissionLev3 = orderInfo.CommissionLev3;
                commissionModel.BonusLev1 = orderInfo.CommissionLev1;
                commissionModel.BonusLev2 = orderInfo.CommissionLev2;
                commissionModel.BonusLev3 = orderInfo.CommissionLev3;
                if (setModel.IsCheckCommission) //后台设置需要审核
                {
                    commissionModel.CommissionStatus1 = (int)CommissionStatus.Checking;
                    commissionModel.CommissionStatus2 = (int)CommissionStatus.Checking;
                    commissionModel.CommissionStatus3 = (int)CommissionStatus.Checking;
                }
                else
                {
                    commissionModel.CommissionStatus1 = (int)CommissionStatus.Using;
                    commissionModel.CommissionStatus2 = (int)CommissionStatus.Using;
                    commissionModel.CommissionStatus3 = (int)CommissionStatus.Using;
                }

                // The command is passed on so the log row commits or rolls back with the caller's
                // transaction.
                if (CommissionLogsDAL.Instance.AddCommissionLog(commissionModel, cmd))
                {
                    if (setModel.IsCheckCommission) //后台设置需要审核
                    {
                        CommissionActionModel dcamodel = new CommissionActionModel();
                        dcamodel.ActionDes = "订单交易完成，佣金产生记录";
                        dcamodel.ActionTime = DateTime.Now;
                        dcamodel.AgentsId = orderInfo.AgentsId;
                        dcamodel.Osn = orderInfo.OSN;
                        dcamodel.RealName = "系统自动产生";
                        dcamodel.SiteId = orderInfo.SiteID;
                        dcamodel.UId = 0;
                        if (CommissionActionDAL.Instance.AddCommissionActionInfo(dcamodel, cmd))
                        {
                            Log.Info("佣金记录添加成功动作添加成功");
                        }
                        else
                        {
                            Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()+TalneMex.Services.DistroWithDraw.InsertCommissionAction()");
                        }
                    }
                    else //后台设置不需要审核
                    {
                        // These lookups and the settings read above use separate connections,
                        // outside the caller's transaction, so they see only committed data.
                        DistributorsModel dis1 = orderInfo.DistroId1.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId1) : null;
                        DistributorsModel dis2 = orderInfo.DistroId2.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId2) : null;
                        DistributorsModel dis3 = orderInfo.DistroId3.Length > 0 ? Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId3) : null;
                        //更新分销商已获取佣金数

                        if (orderInfo.DistroId1.Length > 0 && commissionModel.BonusLev1 > 0)
                        {
                            if (dis1 != null)
                            {
                                dis1.ModTime = DateTime.Now;
                                dis1.CountCommissions += (commissionModel.CommissionLev1);
                                // Passing cmd makes Update run inside the caller's transaction, so
                                // the credited total is committed or undone together with the
                                // commission log.
                                Instance.Update(dis1, cmd);
                            }
                        }
                        if (orderInfo.DistroId2.Length > 0 && commissionModel.BonusLev2 > 0)
                        {
                            if (dis2 != null)
                            {
                                dis2.ModTime = DateTime.Now;
                                dis2.CountCommissions += (commissionModel.CommissionLev2);
                                Instance.Update(dis2, cmd);
                            }
                        }

                        if (orderInfo.DistroId3.Length > 0 && commissionModel.BonusLev3 > 0)
                        {
                            if (dis3 != null)
                            {
                                dis3.ModTime = DateTime.Now;
                                // As in the overload above, the status here is always Using, so
                                // the third-level commission is added.
                                dis3.CountCommissions = commissionModel.CommissionStatus3 == (int)CommissionStatus.Using ? dis3.CountCommissions + commissionModel.CommissionLev3 : dis3.CountCommissions;
                                dis3.DistrBalance += orderInfo.ProductAmount;
                                Instance.Update(dis3, cmd);
                            }
                        }
                        CommissionActionModel dcamodel = new CommissionActionModel();
                        dcamodel.ActionDes = "订单交易完成，佣金产生记录,系统设置不审核，佣金自动审核通过。";
                        dcamodel.ActionTime = DateTime.Now;
                        dcamodel.AgentsId = orderInfo.AgentsId;
                        dcamodel.Osn = orderInfo.OSN;
                        dcamodel.RealName = "系统自动产生";
                        dcamodel.SiteId = orderInfo.SiteID;
                        dcamodel.UId = 0;
                        if (CommissionActionDAL.Instance.AddCommissionActionInfo(dcamodel, cmd))
                        {
                            Log.Info("佣金记录添加成功动作添加成功");
                        }
                        else
                        {
                            Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()+TalneMex.Services.DistroWithDraw.InsertCommissionAction()");
                        }
                    }
                }
                else
                {
                    Log.Info("佣金记录添加失败,时间：" + DateTime.Now.ToString() + "订单编号:" + orderInfo.OSN);
                }
            }
        }
        #endregion

        #region Api   user.distributors.list
        /// <summary>
        /// Returns one row for each distributor named by one of the order's three distributor
        /// codes, together with the order's three commission levels and codes.
        /// </summary>
        public DataTable GetDistrMoney(string osn,int SiteId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.ShopName,b.CommissionLev1,b.CommissionLev2,b.CommissionLev3,a.DistributionCode,b.DistroId1,b.DistroId2,b.DistroId3 from ");
            // Both tables are named with fixed three-part database names, so the connection
            // string's login must reach both databases; only the table prefix and suffix come from
            // configuration.
            strSql.AppendFormat("NewShopping.dbo.{0}Distributors{1} a inner join shoppingorder_2016.dbo.{0}Orders{1} b on b.OSN=@OSN and ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteId));
            // A distributor matches if its code equals any of the three order codes, so a
            // distributor holding two of the order's positions still appears once; both sides are
            // limited to the same site.
            strSql.Append("(b.DistroId1=a.DistributionCode or b.DistroId2=a.DistributionCode or b.DistroId3=a.DistributionCode) and a.SiteID=@SiteId and b.SiteID=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)			};
            parameters[0].Value = osn;
            parameters[1].Value = SiteId;


            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Returns the first table of the DataSet, which is empty when the order has no
                // distributors; only an exception returns null.
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }
        #endregion

        #endregion
    }
}
