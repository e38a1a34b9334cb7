/*
 * Stores one row of shop settings per site in the table named by the configured prefix plus
 * Set_Vshop, with SiteId as the lookup key for every read, update and delete. Each method builds
 * its SQL in a StringBuilder, binds values through a SqlParameter array and runs it with SQLHelper
 * on the connection string from ConfigHelper.GetRDBSConfig(), which it reads again on each use.
 * Add creates the row, and the update methods only change a row that already exists, so Add has to
 * run for a site before any of them can return true. GetModel turns the row into a Set_VshopModel,
 * while GetMyShop hands back the raw DataTable. Every method catches its own exceptions, logs them
 * with the SQL text and returns 0, false or null; for GetModel and the update and delete methods
 * that is also what a missing row gives.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:Set_Vshop
    /// </summary>
    public class Set_VshopDAL
    {
        /// <summary>
        /// Shared instance comes from DALFactory, so callers use Set_VshopDAL.Instance rather than
        /// creating their own.
        /// </summary>
        public static Set_VshopDAL Instance
        {
            // The class declares no fields, so everything it works with lives in the database and
            // the configuration, and the shared instance holds no per-call state.
            get { return DALFactory<Set_VshopDAL>.Instance; }
        }

        /// <summary>
        ///  初始化商城配置
        /// </summary>
        public int Add(Set_VshopModel model)
        {

            // Add reports how many rows the insert touched, which for this single-row values list
            // is normally 1, and 0 when anything throws. It does not look for an existing row with
            // the same SiteId first, so a second call for one site either adds a duplicate row or
            // is rejected by the table, depending on its keys. The readers below then take only
            // the top 1 row.
            StringBuilder strSql = new StringBuilder();
            // The table name is the configured prefix plus Set_Vshop. Only the prefix comes from
            // configuration, and every value goes through a parameter.
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop(");
            // UpgrandCondition, MemberRights and ModTime are not in this column list, so a new row
            // takes whatever the table gives those columns. UpgrandCondition and MemberRights are
            // set later by their own update methods.
            strSql.Append("SiteId,AgentsId,IsOpenDistro,Isonlywechat,IsGuestsc,SubmitType,GuestsCount,MembersCount,Scexpire,Osnformat,OnlinePayexpire,BrohisCount,MaxshipAddress,FavoriteCount,EnableVipprice,EnablesInce,PrintType,Is_Page,LessStock,AddTime,StockDefault,Is_Cod)");
            strSql.Append(" values (");
            // Unlike parameter binding, the column list and the values list pair up by position,
            // so the nth column receives the nth placeholder. Both lists must stay in the same
            // order when a column is added or moved.
            strSql.Append("@SiteId,@AgentsId,@IsOpenDistro,@Isonlywechat,@IsGuestsc,@SubmitType,@GuestsCount,@MembersCount,@Scexpire,@Osnformat,@OnlinePayexpire,@BrohisCount,@MaxshipAddress,@FavoriteCount,@EnableVipprice,@EnablesInce,@PrintType,@Is_Page,@LessStock,@AddTime,@StockDefault,@Is_Cod)");
            // Bit parameters take the model's bool values. TinyInt parameters take values that
            // must fit in 0..255, so a SubmitType or PrintType of 300, for example, cannot be
            // converted, and the insert fails and returns 0.
            SqlParameter[] parameters =
					{
						new SqlParameter("@SiteId", SqlDbType.Int,4),
						new SqlParameter("@AgentsId", SqlDbType.Int,4),
						new SqlParameter("@IsOpenDistro", SqlDbType.Bit,1),
						new SqlParameter("@Isonlywechat", SqlDbType.Bit,1),
						new SqlParameter("@IsGuestsc", SqlDbType.Bit,1),
						new SqlParameter("@SubmitType", SqlDbType.TinyInt,1),
						new SqlParameter("@GuestsCount", SqlDbType.SmallInt,2),
						new SqlParameter("@MembersCount", SqlDbType.SmallInt,2),
						new SqlParameter("@Scexpire", SqlDbType.SmallInt,2),
						new SqlParameter("@Osnformat", SqlDbType.NVarChar,50),
						new SqlParameter("@OnlinePayexpire", SqlDbType.SmallInt,2),
						new SqlParameter("@BrohisCount", SqlDbType.Int,4),
						new SqlParameter("@MaxshipAddress", SqlDbType.SmallInt,2),
						new SqlParameter("@FavoriteCount", SqlDbType.SmallInt,2),
						new SqlParameter("@EnableVipprice", SqlDbType.Bit,1),
						new SqlParameter("@EnablesInce", SqlDbType.Bit,1),
						new SqlParameter("@PrintType", SqlDbType.TinyInt,1),
						new SqlParameter("@Is_Page", SqlDbType.Bit,1),
						new SqlParameter("@LessStock", SqlDbType.Bit,1),
						new SqlParameter("@AddTime", SqlDbType.DateTime),
						new SqlParameter("@StockDefault", SqlDbType.Int,4),
                        new SqlParameter("@Is_Cod", SqlDbType.Bit,1)
					};
            // Values are placed by array index, so each index must match the order of the
            // SqlParameter array above. Adding a column means inserting it at the same position in
            // both lists.
            parameters[0].Value = model.SiteId;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.IsOpenDistro;
            parameters[3].Value = model.Isonlywechat;
            parameters[4].Value = model.IsGuestsc;
            parameters[5].Value = model.SubmitType;
            parameters[6].Value = model.GuestsCount;
            parameters[7].Value = model.MembersCount;
            // These values go into SmallInt parameters, so they must fit in -32768..32767. A
            // larger int model value makes the command fail, and the catch below turns that into a
            // return of 0.
            parameters[8].Value = model.Scexpire;
            // A null Osnformat leaves @Osnformat with no value, so the command fails and Add
            // returns 0. An empty string is stored as an empty string.
            parameters[9].Value = model.Osnformat;
            parameters[10].Value = model.OnlinePayexpire;
            parameters[11].Value = model.BrohisCount;
            parameters[12].Value = model.MaxshipAddress;
            parameters[13].Value = model.FavoriteCount;
            parameters[14].Value = model.EnableVipprice;
            parameters[15].Value = model.EnablesInce;
            parameters[16].Value = model.PrintType;
            parameters[17].Value = model.Is_Page;
            parameters[18].Value = model.LessStock;
            // AddTime comes from the caller. If it is left at DateTime's default of year 1, it
            // lies below the earliest date SqlDbType.DateTime accepts (1753), and the insert fails
            // and returns 0.
            parameters[19].Value = model.AddTime;
            parameters[20].Value = model.StockDefault;
            parameters[21].Value = model.Is_Cod;

            try
            {
                // The row count is returned unchanged, so callers should test for a value above 0
                // rather than for exactly 1.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return rows;
            }
            catch (Exception ex)
            {

                // The SQL text is logged without parameter values, so the log holds no per-site
                // data.
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Returning 0 makes a failed insert look the same as an insert that touched no
                // rows. The cause shows up only in the log.
                return 0;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Set_VshopModel model)
        {
            // Update writes every column in its SET list from the model, so a model built from
            // scratch overwrites the stored settings with its defaults. Loading the model with
            // GetModel, changing fields and passing it back keeps the rest. UpgrandCondition,
            // MemberRights and AddTime are not in the list and stay as stored. SiteId appears only
            // in the where clause, so this method cannot move a row to another site.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("IsOpenDistro=@IsOpenDistro,");
            strSql.Append("Isonlywechat=@Isonlywechat,");
            strSql.Append("IsGuestsc=@IsGuestsc,");
            strSql.Append("SubmitType=@SubmitType,");
            strSql.Append("GuestsCount=@GuestsCount,");
            strSql.Append("MembersCount=@MembersCount,");
            strSql.Append("Scexpire=@Scexpire,");
            strSql.Append("Osnformat=@Osnformat,");
            strSql.Append("OnlinePayexpire=@OnlinePayexpire,");
            strSql.Append("BrohisCount=@BrohisCount,");
            strSql.Append("MaxshipAddress=@MaxshipAddress,");
            strSql.Append("FavoriteCount=@FavoriteCount,");
            strSql.Append("EnableVipprice=@EnableVipprice,");
            strSql.Append("EnablesInce=@EnablesInce,");
            strSql.Append("PrintType=@PrintType,");
            strSql.Append("Is_Page=@Is_Page,");
            strSql.Append("LessStock=@LessStock,");
            strSql.Append("ModTime=@ModTime,");
            strSql.Append("StockDefault=@StockDefault,");
            strSql.Append("Is_Cod=@Is_Cod");
            // If the table holds more than one row for the SiteId, all of them are rewritten, and
            // the method still returns true.
            strSql.Append(" where SiteId=@SiteId ");
            // SqlClient binds parameters by name, not position, so @SiteId sitting before @Is_Cod
            // here is harmless. The Value assignments below still have to follow this array's
            // indexes.
            SqlParameter[] parameters ={
                                        new SqlParameter("@AgentsId", SqlDbType.Int,4),
                                        new SqlParameter("@IsOpenDistro", SqlDbType.Bit,1),
                                        new SqlParameter("@Isonlywechat", SqlDbType.Bit,1),
                                        new SqlParameter("@IsGuestsc", SqlDbType.Bit,1),
                                        new SqlParameter("@SubmitType", SqlDbType.TinyInt,1),
                                        new SqlParameter("@GuestsCount", SqlDbType.SmallInt,2),
                                        new SqlParameter("@MembersCount", SqlDbType.SmallInt,2),
                                        new SqlParameter("@Scexpire", SqlDbType.SmallInt,2),
                                        new SqlParameter("@Osnformat", SqlDbType.NVarChar,50),
                                        new SqlParameter("@OnlinePayexpire", SqlDbType.SmallInt,2),
                                        new SqlParameter("@BrohisCount", SqlDbType.Int,4),
                                        new SqlParameter("@MaxshipAddress", SqlDbType.SmallInt,2),
                                        new SqlParameter("@FavoriteCount", SqlDbType.SmallInt,2),
                                        new SqlParameter("@EnableVipprice", SqlDbType.Bit,1),
                                        new SqlParameter("@EnablesInce", SqlDbType.Bit,1),
                                        new SqlParameter("@PrintType", SqlDbType.TinyInt,1),
                                        new SqlParameter("@Is_Page", SqlDbType.Bit,1),
                                        new SqlParameter("@LessStock", SqlDbType.Bit,1),
                                        new SqlParameter("@ModTime", SqlDbType.DateTime),
                                        new SqlParameter("@StockDefault", SqlDbType.Int,4),
			                            new SqlParameter("@SiteId", SqlDbType.Int,4),
                                        new SqlParameter("@Is_Cod", SqlDbType.Bit,1)
                                        };
            // Each index here refers to this method's own array, which differs from Add's. Index 0
            // is AgentsId here but SiteId in Add, so assignments cannot be copied between the two
            // methods unchanged.
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.IsOpenDistro;
            parameters[2].Value = model.Isonlywechat;
            parameters[3].Value = model.IsGuestsc;
            parameters[4].Value = model.SubmitType;
            parameters[5].Value = model.GuestsCount;
            parameters[6].Value = model.MembersCount;
            // GuestsCount, MembersCount, Scexpire, OnlinePayexpire, MaxshipAddress and
            // FavoriteCount are SmallInt here as in Add, so a value such as 40000 fails to convert
            // and the update returns false.
            parameters[7].Value = model.Scexpire;
            parameters[8].Value = model.Osnformat;
            parameters[9].Value = model.OnlinePayexpire;
            parameters[10].Value = model.BrohisCount;
            parameters[11].Value = model.MaxshipAddress;
            parameters[12].Value = model.FavoriteCount;
            parameters[13].Value = model.EnableVipprice;
            parameters[14].Value = model.EnablesInce;
            parameters[15].Value = model.PrintType;
            parameters[16].Value = model.Is_Page;
            parameters[17].Value = model.LessStock;
            // ModTime is taken from the model, not from DateTime.Now, so the caller must set it.
            // Unlike the narrower update methods below, this one does not stamp the time itself.
            parameters[18].Value = model.ModTime;
            parameters[19].Value = model.StockDefault;
            // SiteId is used only to find the row. It sits at index 20 because @SiteId is the 21st
            // entry in the array.
            parameters[20].Value = model.SiteId;
            parameters[21].Value = model.Is_Cod;

            try
            {
                // The count comes from the where clause match and is 0 when the site has no row,
                // so Update never creates one.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // A false result does not say whether the site row was missing or the statement
                // failed, because both paths return false.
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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }



        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteId)
        {

            // Delete removes every row with the given SiteId and returns true if at least one was
            // removed. Afterwards GetModel returns null and the update methods return false for
            // that site until Add is called again.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop ");
            strSql.Append(" where SiteId=@SiteId ");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
            parameters[0].Value = SiteId;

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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }



        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Set_VshopModel GetModel(int SiteId)
        {

            // strSql is declared before the try so that the catch can log it. If the failure
            // happens before the first Append, the logged SQL text is empty.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // top 1 guards against duplicate SiteId rows. If several exist, which one is
                // returned is not fixed, because there is no order by.
                strSql.Append(@"select  top 1 SiteId,AgentsId,IsOpenDistro,Isonlywechat,IsGuestsc,SubmitType,GuestsCount,MembersCount,Scexpire,Osnformat,OnlinePayexpire,BrohisCount
                                        ,MaxshipAddress,FavoriteCount,EnableVipprice,EnablesInce,PrintType,Is_Page,LessStock,AddTime,ModTime,StockDefault,UpgrandCondition,MemberRights,Is_Cod 
                                        from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop ");
                strSql.Append(" where SiteId=@SiteId ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
                // Passing 0 or a negative SiteId simply finds no row, unless one was inserted with
                // that value, and the method then returns null.
                parameters[0].Value = SiteId;

                // Any column that is NULL keeps the model's default value. DBNull.ToString() gives
                // an empty string, which the checks below skip.
                Set_VshopModel model = new Set_VshopModel();
                // The table keeps the column types the database returned. Every value below is
                // turned into text with ToString() and parsed again rather than cast.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {

                    // The null check never fires for a selected column, since a DataRow gives
                    // DBNull and not null. The empty-string test is what handles NULL.
                    if (dt.Rows[0]["SiteId"] != null && dt.Rows[0]["SiteId"].ToString() != "")
                    {
                        // For a stored SiteId of 12 the cell's text is "12", and int.Parse gives
                        // 12.
                        model.SiteId = int.Parse(dt.Rows[0]["SiteId"].ToString());
                    }
                    if (dt.Rows[0]["AgentsId"] != null && dt.Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(dt.Rows[0]["AgentsId"].ToString());
                    }
					// UpgrandCondition is read only here; GetMyShop does not select it.
					if (dt.Rows[0]["UpgrandCondition"] != null && dt.Rows[0]["UpgrandCondition"].ToString() != "")
					{
						// UpdateShopUserUpgradeCondition is the only method here that writes
						// UpgrandCondition. A row that Add created and that method has not touched
						// keeps whatever the table put there, and if that is NULL the model
						// default stays.
						model.UpgrandCondition = int.Parse(dt.Rows[0]["UpgrandCondition"].ToString());
					}
                    if (dt.Rows[0]["IsOpenDistro"] != null && dt.Rows[0]["IsOpenDistro"].ToString() != "")
                    {
                        // A bit column comes back as a bool whose ToString() is "True", so the
                        // lowercase "true" test matches it. "1" covers a column stored as a
                        // number. Any other non-empty text reads as false.
                        if ((dt.Rows[0]["IsOpenDistro"].ToString() == "1") || (dt.Rows[0]["IsOpenDistro"].ToString().ToLower() == "true"))
                        {
                            model.IsOpenDistro = true;
                        }
                        else
                        {
                            model.IsOpenDistro = false;
                        }
                    }
                    if (dt.Rows[0]["Isonlywechat"] != null && dt.Rows[0]["Isonlywechat"].ToString() != "")
                    {
                        if ((dt.Rows[0]["Isonlywechat"].ToString() == "1") || (dt.Rows[0]["Isonlywechat"].ToString().ToLower() == "true"))
                        {
                            model.Isonlywechat = true;
                        }
                        else
                        {
                            model.Isonlywechat = false;
                        }
                    }
                    if (dt.Rows[0]["IsGuestsc"] != null && dt.Rows[0]["IsGuestsc"].ToString() != "")
                    {
                        if ((dt.Rows[0]["IsGuestsc"].ToString() == "1") || (dt.Rows[0]["IsGuestsc"].ToString().ToLower() == "true"))
                        {
                            model.IsGuestsc = true;
                        }
                        else
                        {
                            model.IsGuestsc = false;
                        }
                    }
                    if (dt.Rows[0]["SubmitType"] != null && dt.Rows[0]["SubmitType"].ToString() != "")
                    {
                        // int.Parse throws on non-numeric text. The exception is caught below, so
                        // one bad value makes the whole call return null rather than a partly
                        // filled model.
                        model.SubmitType = int.Parse(dt.Rows[0]["SubmitType"].ToString());
                    }
                    if (dt.Rows[0]["GuestsCount"] != null && dt.Rows[0]["GuestsCount"].ToString() != "")
                    {
                        model.GuestsCount = int.Parse(dt.Rows[0]["GuestsCount"].ToString());
                    }
                    if (dt.Rows[0]["MembersCount"] != null && dt.Rows[0]["MembersCount"].ToString() != "")
                    {
                        model.MembersCount = int.Parse(dt.Rows[0]["MembersCount"].ToString());
                    }
                    if (dt.Rows[0]["Scexpire"] != null && dt.Rows[0]["Scexpire"].ToString() != "")
                    {
                        model.Scexpire = int.Parse(dt.Rows[0]["Scexpire"].ToString());
                    }
                    if (dt.Rows[0]["Osnformat"] != null && dt.Rows[0]["Osnformat"].ToString() != "")
                    {
                        // An empty string stored in Osnformat cannot be told apart from NULL here,
                        // because both leave the model's Osnformat at its default.
                        model.Osnformat = dt.Rows[0]["Osnformat"].ToString();
                    }
                    if (dt.Rows[0]["OnlinePayexpire"] != null && dt.Rows[0]["OnlinePayexpire"].ToString() != "")
                    {
                        model.OnlinePayexpire = int.Parse(dt.Rows[0]["OnlinePayexpire"].ToString());
                    }
                    if (dt.Rows[0]["BrohisCount"] != null && dt.Rows[0]["BrohisCount"].ToString() != "")
                    {
                        model.BrohisCount = int.Parse(dt.Rows[0]["BrohisCount"].ToString());
                    }
                    if (dt.Rows[0]["MaxshipAddress"] != null && dt.Rows[0]["MaxshipAddress"].ToString() != "")
                    {
                        model.MaxshipAddress = int.Parse(dt.Rows[0]["MaxshipAddress"].ToString());
                    }
                    if (dt.Rows[0]["FavoriteCount"] != null && dt.Rows[0]["FavoriteCount"].ToString() != "")
                    {
                        model.FavoriteCount = int.Parse(dt.Rows[0]["FavoriteCount"].ToString());
                    }
                    if (dt.Rows[0]["EnableVipprice"] != null && dt.Rows[0]["EnableVipprice"].ToString() != "")
                    {
                        if ((dt.Rows[0]["EnableVipprice"].ToString() == "1") || (dt.Rows[0]["EnableVipprice"].ToString().ToLower() == "true"))
                        {
                            model.EnableVipprice = true;
                        }
                        else
                        {
                            model.EnableVipprice = false;
                        }
                    }
                    if (dt.Rows[0]["EnablesInce"] != null && dt.Rows[0]["EnablesInce"].ToString() != "")
                    {
                        if ((dt.Rows[0]["EnablesInce"].ToString() == "1") || (dt.Rows[0]["EnablesInce"].ToString().ToLower() == "true"))
                        {
                            model.EnablesInce = true;
                        }
                        else
                        {
                            model.EnablesInce = false;
                        }
                    }
                    if (dt.Rows[0]["PrintType"] != null && dt.Rows[0]["PrintType"].ToString() != "")
                    {
                        // PrintType is parsed like the other integer columns, so non-numeric text
                        // throws and the whole call returns null.
                        model.PrintType = int.Parse(dt.Rows[0]["PrintType"].ToString());
                    }
                    if (dt.Rows[0]["Is_Page"] != null && dt.Rows[0]["Is_Page"].ToString() != "")
                    {
                        if ((dt.Rows[0]["Is_Page"].ToString() == "1") || (dt.Rows[0]["Is_Page"].ToString().ToLower() == "true"))
                        {
                            model.Is_Page = true;
                        }
                        else
                        {
                            model.Is_Page = false;
                        }
                    }
                    if (dt.Rows[0]["LessStock"] != null && dt.Rows[0]["LessStock"].ToString() != "")
                    {
                        if ((dt.Rows[0]["LessStock"].ToString() == "1") || (dt.Rows[0]["LessStock"].ToString().ToLower() == "true"))
                        {
                            model.LessStock = true;
                        }
                        else
                        {
                            model.LessStock = false;
                        }
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        // DateTime.Parse round-trips the DataRow's ToString() text under the
                        // current culture. A culture whose format differs from the one that
                        // produced the string can throw here and make the method return null.
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        // ModTime is written by Update from the model and by most of the narrower
                        // updates with DateTime.Now, so it shows the latest of those changes. The
                        // upgrade-condition update does not touch it.
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }
                    if (dt.Rows[0]["StockDefault"] != null && dt.Rows[0]["StockDefault"].ToString() != "")
                    {
                        model.StockDefault = int.Parse(dt.Rows[0]["StockDefault"].ToString());
                    }
                    if (dt.Rows[0]["MemberRights"] != null && dt.Rows[0]["MemberRights"].ToString() != "")
                    {
                        // MemberRights is copied as text with no parsing, so whatever
                        // UpdateMemberRightsBySiteId stored comes back unchanged.
                        model.MemberRights = dt.Rows[0]["MemberRights"].ToString();
                    }
                    if (dt.Rows[0]["Is_Cod"] != null && dt.Rows[0]["Is_Cod"].ToString() != "")
                    {
                        if ((dt.Rows[0]["Is_Cod"].ToString() == "1") || (dt.Rows[0]["Is_Cod"].ToString().ToLower() == "true"))
                        {
                            model.Is_Cod = true;
                        }
                        else
                        {
                            model.Is_Cod = false;
                        }
                    }
                    // Only the first row is read, and top 1 already limits the result to a single
                    // row.
                    return model;
                }
                else
                {
                    // No matching row gives null, the same result as a caught exception, so a
                    // caller cannot tell a missing site from a failed query without the log.
                    return null;
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        
        }

        /// <summary>
        /// 得到一个对象实体 商城设置
        /// </summary>
        public DataTable GetMyShop(int SiteId)
        {
            // GetMyShop runs nearly the same query as GetModel but returns the DataTable as
            // SQLHelper gives it, with no conversion. NULL columns appear as DBNull and bit
            // columns as bool values.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // This column list differs from GetModel's by leaving out UpgrandCondition. Code
                // reading this table must not expect that column.
                strSql.Append(@"select  top 1 SiteId,AgentsId,IsOpenDistro,Isonlywechat,IsGuestsc,SubmitType,GuestsCount,MembersCount,Scexpire,Osnformat,OnlinePayexpire,BrohisCount
                                        ,MaxshipAddress,FavoriteCount,EnableVipprice,EnablesInce,PrintType,Is_Page,LessStock,AddTime,ModTime,StockDefault,MemberRights,Is_Cod
                                        from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop ");
                // The where clause matches GetModel's, so both methods see the same row when only
                // one exists for the site.
                strSql.Append(" where SiteId=@SiteId ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
                parameters[0].Value = SiteId;

                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Callers have to handle null, which is what a caught exception gives, and also a
                // result with no rows when the site has none.
                return dt;
            }
            catch (Exception ex)
            {

                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
            

        }



        /// <summary>
        /// 关闭 / 开通 会员价
        /// </summary>
        public bool SetMemberPrice(int SiteID, int EnableVipprice)
        {

            // SetMemberPrice changes only EnableVipprice and stamps ModTime, and every other
            // column keeps its stored value.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
            strSql.Append("EnableVipprice=@EnableVipprice,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where SiteID=@SiteID ");
            SqlParameter[] parameters ={
                                                       new SqlParameter("@EnableVipprice", SqlDbType.Bit, 1),
                                                       new SqlParameter("@ModTime", SqlDbType.DateTime),
			                                           new SqlParameter("@SiteID", SqlDbType.Int,4)
                                       };
            // The int is converted to the Bit parameter, so 0 means off and any other value means
            // on.
            parameters[0].Value = EnableVipprice;
            // DateTime.Now is the local time of the machine running this code, not UTC and not the
            // database server's clock.
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = SiteID;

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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 设置商品列表显示隐藏 以及缺货商品设置
        /// </summary>
        public bool UpdateProductSet(int SiteID, int Prdoduct_Is_Page, int LessStock, int StockDefault)
        {

            // UpdateProductSet sets Is_Page, LessStock and StockDefault in one statement, so all
            // three change together or none does. For example, (5, 1, 0, 10) makes site 5's
            // Is_Page true, LessStock false and StockDefault 10.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
            strSql.Append("Is_Page=@Is_Page,");
            strSql.Append("LessStock=@LessStock,");
            strSql.Append("StockDefault=@StockDefault,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where SiteID=@SiteID ");
            SqlParameter[] parameters ={
                                                       new SqlParameter("@Is_Page", SqlDbType.Bit, 1),
                                                       new SqlParameter("@LessStock", SqlDbType.Bit, 1),
                                                       new SqlParameter("@StockDefault", SqlDbType.Int, 4),
                                                       new SqlParameter("@ModTime", SqlDbType.DateTime),
			                                           new SqlParameter("@SiteID", SqlDbType.Int,4)
                                       };
            parameters[0].Value = Prdoduct_Is_Page;
            parameters[1].Value = LessStock;
            // StockDefault is bound as Int here as in Add and Update, so any int value passes
            // conversion.
            parameters[2].Value = StockDefault;
            parameters[3].Value = DateTime.Now;
            parameters[4].Value = SiteID;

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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        ///  设置购物车方案
        /// </summary>
        public bool UpdateShoppingCar(int SiteID, int GuestsCount, int MembersCount, int SubmitType, int Scexpire)
        {

            // UpdateShoppingCar binds GuestsCount, MembersCount and Scexpire as Int, while Add and
            // Update declare them SmallInt. Whether a value above 32767 is accepted here depends
            // on the column's own type, and a rejected value makes the method return false.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
            strSql.Append("GuestsCount=@GuestsCount,");
            strSql.Append("MembersCount=@MembersCount,");
            strSql.Append("SubmitType=@SubmitType,");
            strSql.Append("Scexpire=@Scexpire,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where SiteID=@SiteID ");
            SqlParameter[] parameters ={
                                                       new SqlParameter("@GuestsCount", SqlDbType.Int, 4),
                                                       new SqlParameter("@MembersCount", SqlDbType.Int, 4),
                                                       new SqlParameter("@SubmitType", SqlDbType.TinyInt, 1),
                                                       new SqlParameter("@Scexpire", SqlDbType.Int, 4),
                                                       new SqlParameter("@ModTime", SqlDbType.DateTime),
			                                           new SqlParameter("@SiteID", SqlDbType.Int,4)
                                       };
            parameters[0].Value = GuestsCount;
            parameters[1].Value = MembersCount;
            // SubmitType is TinyInt, so only 0..255 converts. A value of 300 makes the command
            // fail and the method return false.
            parameters[2].Value = SubmitType;
            parameters[3].Value = Scexpire;
            parameters[4].Value = DateTime.Now;
            parameters[5].Value = SiteID;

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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 开启 / 关闭 游客购物车
        /// </summary>
        public bool IsGuestscUseShopping(int SiteID, int IsGuestsc)
        {

            // Same pattern as SetMemberPrice, applied to IsGuestsc alone, with ModTime stamped
            // alongside.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
            strSql.Append("IsGuestsc=@IsGuestsc,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where SiteID=@SiteID ");
            SqlParameter[] parameters ={
                                                       new SqlParameter("@IsGuestsc", SqlDbType.Bit, 1),
                                                       new SqlParameter("@ModTime", SqlDbType.DateTime),
			                                           new SqlParameter("@SiteID", SqlDbType.Int,4)
                                       };
            parameters[0].Value = IsGuestsc;
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = SiteID;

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

                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 更新升级条件
        /// </summary>
		public bool UpdateShopUserUpgradeCondition(int siteId, int upgradeCondition)
		{
			// Unlike the other narrower updates, this one sets only UpgrandCondition and leaves
			// ModTime as it was, so GetModel's ModTime does not reflect this change.
			var sql = new StringBuilder();
			sql.AppendFormat("update {0}Set_Vshop set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sql.Append("UpgrandCondition=@UpgrandCondition");
			sql.Append(" where SiteId=@SiteId");

			// The value is bound as TinyInt, so upgradeCondition must be 0..255. A value of 256
			// fails to convert, and the method returns false.
			var parameters = new[] 
            {
                new SqlParameter("@UpgrandCondition", SqlDbType.TinyInt, 4),       
		        new SqlParameter("@SiteId", SqlDbType.Int, 4)                   
            };
			parameters[0].Value = upgradeCondition;
			parameters[1].Value = siteId;

			try
			{
				int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sql.ToString(), parameters);
				if (rows > 0)
				{
					return true;
				}

				// Zero rows, which means there is no row for siteId, returns false without logging
				// anything.
				return false;
			}
			catch (Exception ex)
			{
				// Only the SQL text is logged here, without the "strSql=" prefix the other methods
				// use.
				Log.Error(ex, sql.ToString());
				return false;
			}
		}
		/// <summary>
		/// 修改会员权益
		/// </summary>
		public bool UpdateMemberRightsBySiteId(int siteId, string memberRights)
		{

			// The string is stored as given, with no check on its content here, and ModTime is
			// stamped in the same statement. GetModel later hands the string back unchanged.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Vshop set ");
			strSql.Append("MemberRights=@MemberRights,");
			strSql.Append("ModTime=@ModTime");
			strSql.Append(" where SiteID=@SiteID ");
			SqlParameter[] parameters ={
                                                       new SqlParameter("@MemberRights", SqlDbType.NVarChar,2000),
                                                       new SqlParameter("@ModTime", SqlDbType.DateTime),
			                                           new SqlParameter("@SiteID", SqlDbType.Int,4)
                                       };
			// A null memberRights with no DBNull conversion leaves the parameter without a value.
			// The command then fails, and the method returns false after logging.
			parameters[0].Value = memberRights;
			parameters[1].Value = DateTime.Now;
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

				// The log line holds only the SQL text, so memberRights itself is not written to
				// it.
				Log.Error(ex, "strSql=" + strSql.ToString());
				return false;
			}
		}
    }
}
