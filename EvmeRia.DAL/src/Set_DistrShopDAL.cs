/*
 * Stores the distribution shop settings for a site in the prefixed Set_DistrShop table. The
 * settings cover registration mode and checks, commission levels with their nicknames, upgrade
 * options, remarks and a promotional image path. Add and Update write a whole settings model from
 * named SQL parameters. Update and UpdateDistrShopUpgradeCondition find rows by SiteId. Both
 * GetModel, which looks up by Id, and GetDistrShopInfo, which looks up by SiteId, pass the first
 * returned row through DataRowToModel, the single place where column text becomes typed model
 * values. Failures are logged with the SQL text and turned into false, null or an empty model
 * instead of exceptions.
 */
using AooFu.Tools;
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
    /// <summary>
    /// 分销商店设置 数据访问类
    /// </summary>
    public class Set_DistrShopDAL
    {
        /// <summary>
        /// 获取单例
        /// </summary>
        public static Set_DistrShopDAL Instance
        {
            // Callers use this shared instance, which DALFactory provides.
            get { return DALFactory<Set_DistrShopDAL>.Instance; }
        }
        #region 增加一条数据

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(Set_DistrShopModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table name is the configured prefix plus Set_DistrShop. It is read from
            // configuration on every call.
            strSql.AppendFormat("insert into {0}Set_DistrShop(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            // Id is not in the column list, so the insert never sets it; only GetModel and
            // DataRowToModel deal with Id.
            strSql.Append("AgentsId,SiteId,DistrRegMode,IsOpenReg,IsCheckDistro,IsCheckCommission,IsCheckChangeCommission,IsUpgrade,IsDistriPurchase,UpgrandCondition,RelationRule,MinCommission,CommissionMode,Necessary,CommissionLev1,CommissionLev2,CommissionLev3,NickNameLev1,NickNameLev2,NickNameLev3,RegRemark,RecruitRemark,PropagandaImg,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@AgentsId,@SiteId,@DistrRegMode,@IsOpenReg,@IsCheckDistro,@IsCheckCommission,@IsCheckChangeCommission,@IsUpgrade,@IsDistriPurchase,@UpgrandCondition,@RelationRule,@MinCommission,@CommissionMode,@Necessary,@CommissionLev1,@CommissionLev2,@CommissionLev3,@NickNameLev1,@NickNameLev2,@NickNameLev3,@RegRemark,@RecruitRemark,@PropagandaImg,@AddTime,@ModTime)");
            // The order of this array differs from the column list, with IsUpgrade, RelationRule,
            // UpgrandCondition and IsDistriPurchase placed at the end. That is harmless because
            // SqlClient binds parameters by name. The value assignments below, however, go by
            // index and must follow this array's order.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@DistrRegMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsOpenReg", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckDistro", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckCommission", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckChangeCommission", SqlDbType.Bit,1),
					new SqlParameter("@MinCommission", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@Necessary", SqlDbType.NVarChar,30),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@NickNameLev1", SqlDbType.NVarChar,20),
					new SqlParameter("@NickNameLev2", SqlDbType.NVarChar,20),
					new SqlParameter("@NickNameLev3", SqlDbType.NVarChar,20),
					new SqlParameter("@RegRemark", SqlDbType.NVarChar,-1),
					new SqlParameter("@RecruitRemark", SqlDbType.NVarChar,-1),
					new SqlParameter("@PropagandaImg", SqlDbType.NVarChar,255),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@IsUpgrade", SqlDbType.Bit,1),
                    new SqlParameter("@RelationRule", SqlDbType.TinyInt,1),
                    new SqlParameter("@UpgrandCondition", SqlDbType.TinyInt,4),
                    new SqlParameter("@IsDistriPurchase", SqlDbType.Bit,1)
                                          };
            // Each index must point at the parameter declared at that position. For example, index
            // 21 is @IsUpgrade and index 23 is @UpgrandCondition. Moving an entry in the array
            // without moving its assignment would put a value into the wrong column.
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.DistrRegMode;
            parameters[3].Value = model.IsOpenReg;
            parameters[4].Value = model.IsCheckDistro;
            parameters[5].Value = model.IsCheckCommission;
            parameters[6].Value = model.IsCheckChangeCommission;
            parameters[7].Value = model.MinCommission;
            parameters[8].Value = model.CommissionMode;
            parameters[9].Value = model.Necessary;
            parameters[10].Value = model.CommissionLev1;
            parameters[11].Value = model.CommissionLev2;
            parameters[12].Value = model.CommissionLev3;
            parameters[13].Value = model.NickNameLev1;
            parameters[14].Value = model.NickNameLev2;
            parameters[15].Value = model.NickNameLev3;
            parameters[16].Value = model.RegRemark;
            parameters[17].Value = model.RecruitRemark;
            parameters[18].Value = model.PropagandaImg;
            parameters[19].Value = model.AddTime;
            parameters[20].Value = model.ModTime;
            parameters[21].Value = model.IsUpgrade;          
            parameters[22].Value = model.RelationRule;
            parameters[23].Value = model.UpgrandCondition;
            parameters[24].Value = model.IsDistriPurchase;
            try
            {
                // True only when the insert affected at least one row.
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (i > 0)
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
                // Logs the SQL text only, without parameter values, and reports failure as false.
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        #endregion 增加一条数据

        #region 更新一条数据

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Set_DistrShopModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Set_DistrShop set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("DistrRegMode=@DistrRegMode,");
            strSql.Append("IsOpenReg=@IsOpenReg,");
            strSql.Append("IsCheckDistro=@IsCheckDistro,");
            strSql.Append("IsCheckCommission=@IsCheckCommission,");
            strSql.Append("IsUpgrade=@IsUpgrade,");
            strSql.Append("IsDistriPurchase=@IsDistriPurchase,");
            strSql.Append("UpgrandCondition=@UpgrandCondition,");
            strSql.Append("RelationRule=@RelationRule,");
            strSql.Append("IsCheckChangeCommission=@IsCheckChangeCommission,");
            strSql.Append("MinCommission=@MinCommission,");
            strSql.Append("CommissionMode=@CommissionMode,");
            strSql.Append("Necessary=@Necessary,");
            strSql.Append("CommissionLev1=@CommissionLev1,");
            strSql.Append("CommissionLev2=@CommissionLev2,");
            strSql.Append("CommissionLev3=@CommissionLev3,");
            strSql.Append("NickNameLev1=@NickNameLev1,");
            strSql.Append("NickNameLev2=@NickNameLev2,");
            strSql.Append("NickNameLev3=@NickNameLev3,");
            strSql.Append("RegRemark=@RegRemark,");
            strSql.Append("RecruitRemark=@RecruitRemark,");
            strSql.Append("PropagandaImg=@PropagandaImg,");
            strSql.Append("AddTime=@AddTime,");
            strSql.Append("ModTime=@ModTime");
            // Rows are matched by SiteId. SiteId is not in the SET list, and Id is neither set nor
            // used here, so both keep their values; every other column is replaced from the model.
            // If a site has several rows, all of them receive the same values.
            strSql.Append(" where SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@DistrRegMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsOpenReg", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckDistro", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckCommission", SqlDbType.Bit,1),
					new SqlParameter("@IsCheckChangeCommission", SqlDbType.Bit,1),
					new SqlParameter("@MinCommission", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@Necessary", SqlDbType.NVarChar,30),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@NickNameLev1", SqlDbType.NVarChar,20),
					new SqlParameter("@NickNameLev2", SqlDbType.NVarChar,20),
					new SqlParameter("@NickNameLev3", SqlDbType.NVarChar,20),
					new SqlParameter("@RegRemark", SqlDbType.NVarChar,-1),
					new SqlParameter("@RecruitRemark", SqlDbType.NVarChar,-1),
					new SqlParameter("@PropagandaImg", SqlDbType.NVarChar,255),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@IsUpgrade", SqlDbType.Bit,1),
                    new SqlParameter("@RelationRule", SqlDbType.TinyInt,1),
                    new SqlParameter("@UpgrandCondition", SqlDbType.TinyInt,4),
                    new SqlParameter("@IsDistriPurchase", SqlDbType.Bit,1)
                                          };
            // This uses the same index order as the array above, which is identical to the one in
            // Add. The two arrays and their assignments have to be changed together.
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.DistrRegMode;
            parameters[3].Value = model.IsOpenReg;
            parameters[4].Value = model.IsCheckDistro;
            parameters[5].Value = model.IsCheckCommission;
            parameters[6].Value = model.IsCheckChangeCommission;
            parameters[7].Value = model.MinCommission;
            parameters[8].Value = model.CommissionMode;
            parameters[9].Value = model.Necessary;
            parameters[10].Value = model.CommissionLev1;
            parameters[11].Value = model.CommissionLev2;
            parameters[12].Value = model.CommissionLev3;
            parameters[13].Value = model.NickNameLev1;
            parameters[14].Value = model.NickNameLev2;
            parameters[15].Value = model.NickNameLev3;
            parameters[16].Value = model.RegRemark;
            parameters[17].Value = model.RecruitRemark;
            parameters[18].Value = model.PropagandaImg;
            parameters[19].Value = model.AddTime;
            parameters[20].Value = model.ModTime;
            parameters[21].Value = model.IsUpgrade;
            parameters[22].Value = model.RelationRule;
            parameters[23].Value = model.UpgrandCondition;
            parameters[24].Value = model.IsDistriPurchase;
            try
            {
                // False when no row exists for the site, so Update cannot create a site's
                // settings; Add has to be used first.
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (i > 0)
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

        #endregion 更新一条数据

        #region 获得数据实体

        /// <summary>
        /// 获得数据实体
        /// </summary>
        public Set_DistrShopModel GetModel(int Id)
        {
            StringBuilder strSql = new StringBuilder();
            // Looks up by the row Id rather than by site. "top 1" keeps the result to one row.
            strSql.AppendFormat("select  top 1 Id,AgentsId,SiteId,DistrRegMode,IsOpenReg,IsCheckDistro,IsCheckCommission,IsCheckChangeCommission,IsUpgrade,IsDistriPurchase,UpgrandCondition,RelationRule,MinCommission,CommissionMode,Necessary,CommissionLev1,CommissionLev2,CommissionLev3,NickNameLev1,NickNameLev2,NickNameLev3,RegRemark,RecruitRemark,PropagandaImg,AddTime,ModTime from {0}Set_DistrShop ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append(" where Id=@Id");
            SqlParameter[] parameters = {
					new SqlParameter("@Id", SqlDbType.Int,4)
			};
            parameters[0].Value = Id;
            // The fresh model is created before the query so that both the not-found path and the
            // error path can return it.
            Set_DistrShopModel model = new Set_DistrShopModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The first row is converted by DataRowToModel, the same conversion
                    // GetDistrShopInfo uses.
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    // Unlike GetDistrShopInfo, a missing Id gives an empty model rather than null,
                    // so a null check will not detect absence here.
                    return model;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                // Errors also return the empty model, so a failed query looks the same as a
                // missing row.
                return model;
            }
        }

        #endregion 获得数据实体

        #region 对象实体绑定数据

        /// <summary>
        /// 对象实体绑定数据
        /// </summary>
        public Set_DistrShopModel DataRowToModel(DataRow row)
        {
            // A null row produces a model with no column values set rather than an exception.
            Set_DistrShopModel model = new Set_DistrShopModel();
            if (row != null)
            {
                // Columns that are database NULL arrive as DBNull, whose ToString is empty. Such
                // columns are skipped and keep the model's default. The null check alone would not
                // catch them.
                if (row["Id"] != null && row["Id"].ToString() != "")
                {
                    model.Id = int.Parse(row["Id"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["DistrRegMode"] != null && row["DistrRegMode"].ToString() != "")
                {
                    model.DistrRegMode = int.Parse(row["DistrRegMode"].ToString());
                }
                if (row["IsOpenReg"] != null && row["IsOpenReg"].ToString() != "")
                {
                    // A flag is true when its text is "1" or, ignoring case, "true"; any other
                    // non-empty text gives false. A bit column read as Boolean prints "True",
                    // which lowercases to "true" and so becomes true, while "False" becomes false.
                    if ((row["IsOpenReg"].ToString() == "1") || (row["IsOpenReg"].ToString().ToLower() == "true"))
                    {
                        model.IsOpenReg = true;
                    }
                    else
                    {
                        model.IsOpenReg = false;
                    }
                }
                if (row["IsCheckDistro"] != null && row["IsCheckDistro"].ToString() != "")
                {
                    if ((row["IsCheckDistro"].ToString() == "1") || (row["IsCheckDistro"].ToString().ToLower() == "true"))
                    {
                        model.IsCheckDistro = true;
                    }
                    else
                    {
                        model.IsCheckDistro = false;
                    }
                }
                if (row["IsCheckCommission"] != null && row["IsCheckCommission"].ToString() != "")
                {
                    if ((row["IsCheckCommission"].ToString() == "1") || (row["IsCheckCommission"].ToString().ToLower() == "true"))
                    {
                        model.IsCheckCommission = true;
                    }
                    else
                    {
                        model.IsCheckCommission = false;
                    }
                }
                if (row["IsCheckChangeCommission"] != null && row["IsCheckChangeCommission"].ToString() != "")
                {
                    if ((row["IsCheckChangeCommission"].ToString() == "1") || (row["IsCheckChangeCommission"].ToString().ToLower() == "true"))
                    {
                        model.IsCheckChangeCommission = true;
                    }
                    else
                    {
                        model.IsCheckChangeCommission = false;
                    }
                }
                if (row["IsUpgrade"] != null && row["IsUpgrade"].ToString() != "")
                {
                    if ((row["IsUpgrade"].ToString() == "1") || (row["IsUpgrade"].ToString().ToLower() == "true"))
                    {
                        model.IsUpgrade = true;
                    }
                    else
                    {
                        model.IsUpgrade = false;
                    }
                }
                if (row["IsDistriPurchase"] != null && row["IsDistriPurchase"].ToString() != "")
                {
                    if ((row["IsDistriPurchase"].ToString() == "1") || (row["IsDistriPurchase"].ToString().ToLower() == "true"))
                    {
                        model.IsDistriPurchase = true;
                    }
                    else
                    {
                        model.IsDistriPurchase = false;
                    }
                }
                if (row["UpgrandCondition"] != null && row["UpgrandCondition"].ToString() != "")
                {
                    // UpgrandCondition and RelationRule are stored as TinyInt and parsed from
                    // their text into int.
                    model.UpgrandCondition = int.Parse(row["UpgrandCondition"].ToString());
                }
                if (row["RelationRule"] != null && row["RelationRule"].ToString() != "")
                {
                    model.RelationRule = int.Parse(row["RelationRule"].ToString());
                }
                if (row["MinCommission"] != null && row["MinCommission"].ToString() != "")
                {
                    // The decimal columns are converted by formatting and re-parsing their text
                    // with decimal.Parse. A value such as 0.05 therefore passes through a string
                    // before it reaches the model.
                    model.MinCommission = decimal.Parse(row["MinCommission"].ToString());
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                // Text columns are checked only against null. A database NULL therefore becomes an
                // empty string rather than staying null.
                if (row["Necessary"] != null)
                {
                    model.Necessary = row["Necessary"].ToString();
                }
                if (row["CommissionLev1"] != null && row["CommissionLev1"].ToString() != "")
                {
                    model.CommissionLev1 = decimal.Parse(row["CommissionLev1"].ToString());
                }
                if (row["CommissionLev2"] != null && row["CommissionLev2"].ToString() != "")
                {
                    model.CommissionLev2 = decimal.Parse(row["CommissionLev2"].ToString());
                }
                if (row["CommissionLev3"] != null && row["CommissionLev3"].ToString() != "")
                {
                    model.CommissionLev3 = decimal.Parse(row["CommissionLev3"].ToString());
                }
                if (row["NickNameLev1"] != null)
                {
                    model.NickNameLev1 = row["NickNameLev1"].ToString();
                }
                if (row["NickNameLev2"] != null)
                {
                    model.NickNameLev2 = row["NickNameLev2"].ToString();
                }
                if (row["NickNameLev3"] != null)
                {
                    model.NickNameLev3 = row["NickNameLev3"].ToString();
                }
                if (row["RegRemark"] != null)
                {
                    model.RegRemark = row["RegRemark"].ToString();
                }
                if (row["RecruitRemark"] != null)
                {
                    model.RecruitRemark = row["RecruitRemark"].ToString();
                }
                if (row["PropagandaImg"] != null)
                {
                    model.PropagandaImg = row["PropagandaImg"].ToString();
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // Both timestamps are parsed back from the text the DataRow produces. NULL
                    // timestamps are skipped by the empty check above.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }

        #endregion 对象实体绑定数据

        #region 根据SiteId获得数据实体

        /// <summary>
        /// 根据SiteId获得数据实体
        /// </summary>
        public Set_DistrShopModel GetDistrShopInfo(int siteId)
        {
            StringBuilder strSql = new StringBuilder();
            // There is no "top 1" and no ordering here. If a site has more than one settings row,
            // the first row returned is used.
            strSql.AppendFormat("select Id,AgentsId,SiteId,DistrRegMode,IsOpenReg,IsCheckDistro,IsCheckCommission,IsCheckChangeCommission,IsUpgrade,IsDistriPurchase,UpgrandCondition,RelationRule,MinCommission,CommissionMode,Necessary,CommissionLev1,CommissionLev2,CommissionLev3,NickNameLev1,NickNameLev2,NickNameLev3,RegRemark,RecruitRemark,PropagandaImg,AddTime,ModTime from {0}Set_DistrShop ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append(" where SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
            parameters[0].Value = siteId;
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The row is converted through DataRowToModel, so a flag column reads as true
                    // only for "1" or "true".
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    // A site without settings gives null, unlike GetModel, which returns an empty
                    // model.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // This overload of Log.Error also records the method name, which makes these
                // entries distinguishable from those of the other methods.
                Log.Error(ex, "GetDistrShopInfo", strSql.ToString());
                return null;
            }
        }

        #endregion 根据SiteId获得数据实体

        #region 更新分销商晋级条件

        /// <summary>
        /// 更新分销商晋级条件
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="upgradeCondition"></param>
        /// <returns></returns>
        public bool UpdateDistrShopUpgradeCondition(int siteId, int upgradeCondition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Set_DistrShop set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            // Only UpgrandCondition is changed. All other settings for the site stay as they are.
            strSql.Append("UpgrandCondition=@UpgrandCondition");
            strSql.Append(" where SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UpgrandCondition", SqlDbType.TinyInt,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4)
                                          };
            // The indexes follow this method's own array, with the condition first and the site
            // second, which differs from the order in Add and Update.
            parameters[0].Value = upgradeCondition;
            parameters[1].Value = siteId;
            try
            {
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False when the site has no settings row, so the condition cannot be set before
                // Add has created one.
                if (i > 0)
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
                // Failures are logged with the SQL text and return false, the same result as when
                // no row matched.
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        #endregion
    }
}
