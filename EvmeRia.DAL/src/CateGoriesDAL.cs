/*
 * Reads, lists, batch-deletes and transactionally adds, updates and deletes rows of the prefixed
 * CateGories table, together with their attribute groups, attributes and attribute values, which
 * are written through other DAL singletons. Read methods build SQL with the configured table
 * prefix, run it through SQLHelper, and map rows with DataRowToModel, DataRowSumToModel or
 * DataToModel. AddTrans, UpdateTrans and DeleteTrans do not execute anything: they only load
 * CommandText and parameters onto a caller's SqlCommand. TransAdd, TransUpdate and TransDelete
 * then run those commands on one connection and transaction, inserting parents before children and
 * deleting children before parents. The transactional methods report outcomes as integer codes,
 * while the readers catch and log exceptions and return null or false.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using AooFu.Tools;
using EvmeRia.Core;


namespace EvmeRia.DAL
{
    /// <summary>
    ///CateGories数据访问类:CateGories
    /// </summary>
    public class CateGoriesDAL
    {
        /// <summary>
        /// 单例模式
        /// </summary>
        public static CateGoriesDAL Instance
        {
            // Every internal call in this class (CateGoriesDAL.Instance.AddTrans,
            // Instance.GetModel and so on) goes through this accessor, so it returns whatever
            // DALFactory<CateGoriesDAL> hands out.
            get { return DALFactory<CateGoriesDAL>.Instance; }
        }

        #region  BasicMethod

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string CateIdlist)
        {
            // Declared outside the try so the catch block can log whatever SQL text was built
            // before the failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                List<SqlParameter> _paramet = new List<SqlParameter>();
                List<string> paramNames = new List<string>();
                // A null list is treated as empty, and tokens that do not parse as int are
                // skipped. For example, "3, x,7" splits into "3", " x" and "7"; " x" fails
                // TryParse, so only @CateId0=3 and @CateId1=7 are bound.
                foreach (string id in (CateIdlist ?? "").Split(','))
                {
                    int cateId;
                    if (int.TryParse(id.Trim(), out cateId))
                    {
                        // The suffix is the count of ids accepted so far, so names stay
                        // consecutive and unique however many tokens were skipped.
                        string paramName = "@CateId" + paramNames.Count;
                        paramNames.Add(paramName);
                        SqlParameter parameter = new SqlParameter(paramName, SqlDbType.Int, 4);
                        parameter.Value = cateId;
                        _paramet.Add(parameter);
                    }
                }
                // With no valid id the method returns before touching the database, because an
                // empty IN () list would not be valid SQL.
                if (paramNames.Count == 0)
                {
                    return false;
                }

                strSql.AppendFormat("delete from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Only the generated parameter names are concatenated into the text; the id values
                // themselves travel as typed Int parameters.
                strSql.Append(" where CateId in (" + string.Join(",", paramNames) + ")  ");

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet.ToArray());
                // True means at least one row was removed. Ids that match nothing give false, the
                // same result as an exception.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception E)
            {
                // The exception is logged with the SQL built so far and reported as false, so
                // callers cannot tell a failure from "nothing deleted".
                Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public CateGoriesModel GetModel(int CateId, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The correlated subquery counts the rows whose ParentId equals this row's CateId
                // and exposes that count as column summ.
                strSql.AppendFormat("select CateId,AgentsId,SiteId,Title,ParentId,Layer,IsHasChild,DisplayOrder,AddTime,ModTime,CateImg,(select count(1) from {0}CateGories a where a.ParentId={0}CateGories.CateId ) summ from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Both CateId and SiteID must match, so an existing CateId under a different site
                // yields null.
                strSql.Append(" where CateId=@CateId and SiteID=@SiteID");
                SqlParameter[] _paramet = { new SqlParameter("@CateId", SqlDbType.Int, 4), new SqlParameter("@SiteID", SqlDbType.Int, 4) };
                _paramet[0].Value = CateId; _paramet[1].Value = SiteID;


                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet);
                // Only the first row is mapped, and it is mapped with DataRowToModel, which does
                // not read the summ column.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);


                }
                else
                {
                    // Null is returned both for "no row" and, in the catch below, for an
                    // exception.
                    return null;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public void GetModel(ref SqlCommand cmd, int CateId, int SiteID)
        {
            // This overload only prepares the command and does not run it; the caller executes cmd
            // and reads the result.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select CateId,AgentsId,SiteId,Title,ParentId,Layer,IsHasChild,DisplayOrder,AddTime,ModTime,CateImg,(select count(1) from {0}CateGories a where a.ParentId={0}CateGories.CateId ) summ from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The CateId argument is bound to @ParentID, so the prepared command selects the
                // children of the given category within the site rather than the category itself.
                strSql.Append(" where ParentID=@ParentID and SiteID=@SiteID");
                SqlParameter[] _paramet = { new SqlParameter("@ParentID", SqlDbType.Int, 4), new SqlParameter("@SiteID", SqlDbType.Int, 4) };
                _paramet[0].Value = CateId; _paramet[1].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                // AddRange appends to the existing collection, so callers clear cmd.Parameters
                // first, as the Trans methods do; otherwise parameters from an earlier statement
                // would remain on the command.
                cmd.Parameters.AddRange(_paramet);
            }
            catch (Exception E)
            {
                // On an exception cmd is left as it was, and the caller gets no signal beyond the
                // log entry.
                Log.Error(E, "strSql=" + strSql.ToString());

            }
        }
        /// <summary>
        /// 得到一个对象关联实体
        /// </summary>
        public List<ComCatemodel> GetModelList(int CateId, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The left joins produce one row per attribute value, and a category with no
                // group, attribute or value still produces one row whose attribute columns are
                // NULL. Example: a category with two attributes having 3 and 2 values yields 5
                // rows.
                strSql.Append(" select a.CateID,b.ID as GroupID,c.AttrID,d.AttrValueID,a.Title as catename,a.ParentId,c.Title as attrname,c.IsFilter,d.AttrValue,a.DisplayOrder,a.CateImg from  ");
                strSql.AppendFormat(" {0}CateGories a left join {0}AttributeGroups b on  a.CateId=b.CateId left join", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.AppendFormat(" {0}Attributes c on b.ID=c.AttrGroupId left join {0}AttributeValues d on c.AttrId=d.AttrId ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Ordering by AttrID keeps the rows of one attribute next to each other in the
                // returned list.
                strSql.Append(" where a.CateId=@CateId and a.SiteID=@SiteID order by AttrID asc ");

                SqlParameter[] _paramet = { new SqlParameter("@CateId", SqlDbType.Int, 4), new SqlParameter("@SiteID", SqlDbType.Int, 4) };
                _paramet[0].Value = CateId; _paramet[1].Value = SiteID;


                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet);
                // An empty result gives null, not an empty list, so callers must check for null
                // before iterating.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    List<ComCatemodel> ComCatelist = new List<ComCatemodel>();


                    for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                    {
                        ComCatemodel model = new ComCatemodel();

                        model = DataToModel(ds.Tables[0].Rows[row]);
                        ComCatelist.Add(model);
                    }
                    return ComCatelist;

                }
                else
                {
                    return null;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }
        //实体转换
        public ComCatemodel DataToModel(DataRow row)
        {
            // Maps one row of the GetModelList join. Every column named here must exist in the
            // row, or the indexer throws. Lookups such as "CateName" find the alias catename
            // because DataColumnCollection falls back to a case-insensitive match.
            ComCatemodel model = new ComCatemodel();
            if (row != null)
            {
                // The DataRow indexer returns DBNull.Value for a database NULL, not null.
                // DBNull.ToString() is "", so string fields become empty, and the != "" tests are
                // what leave numeric fields at their defaults.
                if (row["CateName"] != null)
                {
                    model.CateName = row["CateName"].ToString();
                }
                if (row["AttrName"] != null)
                {
                    model.AttrName = row["AttrName"].ToString();
                }
                if (row["AttrValue"] != null)
                {
                    model.AttrValue = row["AttrValue"].ToString();
                }
                if (row["ParentId"] != null && row["ParentId"].ToString() != "")
                {
                    model.ParentID = int.Parse(row["ParentId"].ToString());
                }
                if (row["CateID"] != null && row["CateID"].ToString() != "")
                {
                    model.CateID = int.Parse(row["CateID"].ToString());
                }
                if (row["AttrID"] != null && row["AttrID"].ToString() != "")
                {
                    model.AttrID = int.Parse(row["AttrID"].ToString());
                }
                if (row["AttrValueID"] != null && row["AttrValueID"].ToString() != "")
                {
                    model.AttrValueID = int.Parse(row["AttrValueID"].ToString());
                }

                if (row["GroupID"] != null && row["GroupID"].ToString() != "")
                {
                    model.GroupID = int.Parse(row["GroupID"].ToString());
                }
                if (row["IsFilter"] != null && row["IsFilter"].ToString() != "")
                {
                    // A SQL bit column arrives as a bool whose ToString() is "True", which the
                    // lower-cased comparison catches. A literal "1" is also accepted, and any
                    // other non-empty value gives false.
                    if ((row["IsFilter"].ToString() == "1") || (row["IsFilter"].ToString().ToLower() == "true"))
                    {
                        model.IsFilter = true;
                    }
                    else
                    {
                        model.IsFilter = false;
                    }
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["CateImg"] != null)
                {
                    // Convert.ToString of a string returns it unchanged, so a NULL image column
                    // becomes "" through DBNull.ToString().
                    model.CateImg = Convert.ToString(row["CateImg"].ToString());
                }
            }
            return model;
        }
        //实体转换
        public CateGoriesModel DataRowToModel(DataRow row)
        {
            // Maps a plain category row. It needs every column listed below but not summ, so it
            // accepts rows from any of the category selects. Fields whose cells are NULL keep the
            // model's default values.
            CateGoriesModel model = new CateGoriesModel();
            if (row != null)
            {
                if (row["CateId"] != null && row["CateId"].ToString() != "")
                {
                    model.CateId = int.Parse(row["CateId"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["ParentId"] != null && row["ParentId"].ToString() != "")
                {
                    model.ParentId = int.Parse(row["ParentId"].ToString());
                }
                if (row["Layer"] != null && row["Layer"].ToString() != "")
                {
                    model.Layer = int.Parse(row["Layer"].ToString());
                }
                if (row["IsHasChild"] != null && row["IsHasChild"].ToString() != "")
                {
                    if ((row["IsHasChild"].ToString() == "1") || (row["IsHasChild"].ToString().ToLower() == "true"))
                    {
                        model.IsHasChild = true;
                    }
                    else
                    {
                        model.IsHasChild = false;
                    }
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The date is round-tripped through its string form, so parsing depends on the
                    // current culture reading back what ToString produced for that culture.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["CateImg"] != null)
                {
                    model.CateImg = Convert.ToString(row["CateImg"].ToString());
                }
            }
            return model;
        }

        //实体转换
        public CateGoriesModel DataRowSumToModel(DataRow row)
        {
            // Same mapping as DataRowToModel plus Summ, so the row must carry the summ subquery
            // column. The lookup "Summ" finds the alias summ through the case-insensitive column
            // match. The list methods use this mapper so each model carries its child count.
            CateGoriesModel model = new CateGoriesModel();
            if (row != null)
            {

                if (row["Summ"] != null && row["Summ"].ToString() != "")
                {
                    model.Summ = int.Parse(row["Summ"].ToString());
                }
                if (row["CateId"] != null && row["CateId"].ToString() != "")
                {
                    model.CateId = int.Parse(row["CateId"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["ParentId"] != null && row["ParentId"].ToString() != "")
                {
                    model.ParentId = int.Parse(row["ParentId"].ToString());
                }
                if (row["Layer"] != null && row["Layer"].ToString() != "")
                {
                    model.Layer = int.Parse(row["Layer"].ToString());
                }
                if (row["IsHasChild"] != null && row["IsHasChild"].ToString() != "")
                {
                    if ((row["IsHasChild"].ToString() == "1") || (row["IsHasChild"].ToString().ToLower() == "true"))
                    {
                        model.IsHasChild = true;
                    }
                    else
                    {
                        model.IsHasChild = false;
                    }
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["CateImg"] != null)
                {
                    model.CateImg = Convert.ToString(row["CateImg"].ToString());
                }
            }

            return model;
        }
        /// <summary>
        /// 添加一条数据
        /// </summary>
        public int TransAdd(AddCateGoriesModel addModel)
        {
            // Outcome codes: 0 while no step has failed (the condition for commit), 1 after
            // commit, -6 when a step returned no usable key or row count, and -10 after an
            // exception.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;

                conn.Open();
                // Every insert below runs on cmd, which is bound to this one transaction, so a
                // rollback undoes the category, group, attributes and values together.
                SqlTransaction sqltrans = conn.BeginTransaction("SaveToOfficialDB");

                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = sqltrans;

                try
                {
                    object result1 = null;

                    cmd.Parameters.Clear();


                    // Layer is derived only from ParentId. For example, ParentId 0 gives Layer 1,
                    // and ParentId 5 gives Layer 2 whatever layer category 5 itself has.
                    if (addModel.CateGories.ParentId == 0)
                    {
                        addModel.CateGories.Layer = 1;
                    }
                    else
                    {
                        addModel.CateGories.Layer = 2;
                    }

                    //添加类别
                    CateGoriesDAL.Instance.AddTrans(ref cmd, addModel.CateGories);

                    // The command ends with select @@IDENTITY, so the scalar is the CateId
                    // generated by the insert.
                    result1 = cmd.ExecuteScalar();

                    // A null or non-positive key rolls back. The transaction variable is then set
                    // to null so that neither the commit below nor the finally block touches it
                    // again.
                    if (result1 == null || TypeHelper.ObjectToInt(result1.ToString().Trim()) <= 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        result = -6;
                    }
                    else
                    {
                        cmd.Parameters.Clear();
                        //添加类别属性组
                        addModel.AttributeGroups.CateId = Convert.ToInt32(result1);
                        AttributeGroupsDAL.Instance.AddTrans(ref cmd, addModel.AttributeGroups);
                        result1 = cmd.ExecuteScalar();
                        // Unlike the category check, this accepts any non-empty scalar text.
                        if (result1 == null || (result1.ToString().Trim()).Length <= 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            result = -6;
                        }
                        else
                        {

                            // index walks Attributes in step with AttributeValuesList, where list
                            // i holds the values of attribute i. If AttributeValuesList has fewer
                            // entries than Attributes, the indexer throws, which ends in the catch
                            // with -10.
                            int index = -1;
                            // All attributes are stamped with the new group id up front, before
                            // any of them is inserted.
                            addModel.Attributes.ForEach(x => x.AttrGroupId = Convert.ToInt32(result1));
                            foreach (AttributesModel att in addModel.Attributes)
                            {
                                index++;
                                cmd.Parameters.Clear();
                                //添加类别属性
                                AttributesDAL.Instance.AddTrans(ref cmd, att);
                                result1 = cmd.ExecuteScalar();


                                if (result1 == null || TypeHelper.ObjectToInt(result1.ToString().Trim()) <= 0)
                                {
                                    sqltrans.Rollback();
                                    sqltrans = null;
                                    result = -6;
                                }
                                else
                                {

                                    // The values of attribute index are stamped with the key that
                                    // was just generated for that attribute.
                                    addModel.AttributeValuesList[index].ForEach(x => x.AttrId = Convert.ToInt32(result1));
                                    foreach (AttributeValuesModel attvalue in addModel.AttributeValuesList[index])
                                    {
                                        cmd.Parameters.Clear();
                                        //添加类别属性值
                                        AttributeValuesDAL.Instance.AddTrans(ref cmd, attvalue);

                                        // ExecuteNonQuery returns the affected-row count as a
                                        // boxed int, so this test fails only when the insert
                                        // touched 0 rows.
                                        result1 = cmd.ExecuteNonQuery();
                                        if (result1 == null || TypeHelper.ObjectToInt(result1.ToString().Trim()) <= 0)
                                        {
                                            sqltrans.Rollback();
                                            sqltrans = null;
                                            result = -6;
                                        }
                                    }
                                }
                            }
                        }

                    }

                    //-6操作了几次数据库没有成功
                    if (result == 0)
                    {

                        //整条数据提交执行
                        sqltrans.Commit();
                        sqltrans = null;
                        // 1 is returned only after Commit succeeds on the path where no step set
                        // -6.
                        result = 1;
                    }
                }
                catch (Exception E)
                {
                    // The transaction variable is still non-null here, so the finally block
                    // performs the rollback.
                    Log.Error(E, "");
                    result = -10;
                }
                finally
                {
                    // A non-null transaction here means neither Commit nor an explicit Rollback
                    // ran, so the pending work is undone.
                    if (sqltrans != null)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                    }

                    if (conn != null)
                    {
                        // Closing here happens before the using block disposes the connection.
                        conn.Close();
                    }
                }
            }
            return result;

        }
        /// <summary>
        /// 添加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, CateGoriesModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}CateGories(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("AgentsId,SiteId,Title,ParentId,Layer,IsHasChild,DisplayOrder,AddTime,ModTime,CateImg)");
                strSql.Append(" values (");
                strSql.Append("@AgentsId,@SiteId,@Title,@ParentId,@Layer,@IsHasChild,@DisplayOrder,@AddTime,@ModTime,@CateImg)");
                // Appending select @@IDENTITY lets a single ExecuteScalar both insert and return
                // the key. @@IDENTITY is the session's last identity value, which includes
                // identities created by triggers, and it comes back as a decimal.
                strSql.Append(";select @@IDENTITY");//返回主键插入的ID
                // The declared sizes cap what is sent to the server: at most 20 characters of
                // Title and 255 of CateImg.
                SqlParameter[] _paramet = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,20),
					new SqlParameter("@ParentId", SqlDbType.Int,4),
					new SqlParameter("@Layer", SqlDbType.TinyInt,1),
					new SqlParameter("@IsHasChild", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                        new SqlParameter("@CateImg", SqlDbType.NVarChar,255)};
                // Values are assigned by array position, so this order must match the order of the
                // array above.
                _paramet[0].Value = model.AgentsId;
                _paramet[1].Value = model.SiteId;
                _paramet[2].Value = model.Title;
                _paramet[3].Value = model.ParentId;
                _paramet[4].Value = model.Layer;
                _paramet[5].Value = model.IsHasChild;
                _paramet[6].Value = model.DisplayOrder;
                _paramet[7].Value = model.AddTime;
                _paramet[8].Value = model.ModTime;
                _paramet[9].Value = model.CateImg;
                // The command is only prepared here; TransAdd executes it with ExecuteScalar to
                // get the key.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(_paramet);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());

            }
        }

        /// <summary>
        /// 列表 
        /// </summary>
        /// <returns></returns>
        public List<CateGoriesModel> GetCateGories(int SiteID, string Title)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select CateId,AgentsId,SiteId,Title,ParentId,Layer,IsHasChild,DisplayOrder,AddTime,ModTime,CateImg,(select count(1) from {0}CateGories a where a.ParentId={0}CateGories.CateId ) summ from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID");

                // An empty Title omits the filter. A null Title is not equal to "", so the filter
                // is kept, and "%" + null + "%" becomes "%%", which matches any non-null title.
                if (Title != "")
                {
                    strSql.Append(" and Title like @Title");
                }
                // Highest DisplayOrder comes first, and ties are listed newest AddTime first.
                strSql.Append(" order by DisplayOrder desc,AddTime desc");
                // @Title is bound even when the clause was omitted; the statement then simply does
                // not reference it.
                SqlParameter[] _paramet = { new SqlParameter("@SiteID", SqlDbType.Int, 4), new SqlParameter("@Title", SqlDbType.NVarChar) };
                // The title is wrapped for a substring match, so "shoe" becomes "%shoe%". Any % or
                // _ typed in the title still acts as a LIKE wildcard.
                _paramet[0].Value = SiteID; _paramet[1].Value = "%" + Title + "%";

                List<CateGoriesModel> modelList = new List<CateGoriesModel>();
                CateGoriesModel model = new CateGoriesModel();

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet);
                // No matching rows gives null instead of an empty list.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                    {
                        // The Sum mapper is used so each model's Summ carries its child count from
                        // the subquery.
                        model = DataRowSumToModel(ds.Tables[0].Rows[row]);

                        modelList.Add(model);
                    }
                    return modelList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 列表 
        /// </summary>
        /// <returns></returns>
        public List<CateGoriesModel> GetLevelCateGories(int SiteID, string Title, int CateID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select CateId,AgentsId,SiteId,Title,ParentId,Layer,IsHasChild,DisplayOrder,AddTime,ModTime,CateImg,(select count(1) from {0}CateGories a where a.ParentId={0}CateGories.CateId ) summ from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Only categories of Layer 1 or 2 are returned, which are the only layers TransAdd
                // and TransUpdate assign.
                strSql.Append(" where SiteID=@SiteID and (Layer=1 or Layer=2)");

                if (Title != "")
                {
                    strSql.Append(" and Title like @Title");
                }
                // CateID 0 disables the exclusion. Otherwise the integer is written straight into
                // the text, so CateID 12 adds " and CateId <> 12".
                if (CateID != 0)
                {
                    strSql.Append(" and CateId <> " + CateID);
                }
                strSql.Append(" order by DisplayOrder desc,AddTime desc");
                SqlParameter[] _paramet = { new SqlParameter("@SiteID", SqlDbType.Int, 4), new SqlParameter("@Title", SqlDbType.NVarChar) };
                _paramet[0].Value = SiteID; _paramet[1].Value = "%" + Title + "%";

                List<CateGoriesModel> modelList = new List<CateGoriesModel>();
                CateGoriesModel model = new CateGoriesModel();

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                    {
                        model = DataRowSumToModel(ds.Tables[0].Rows[row]);

                        modelList.Add(model);
                    }
                    return modelList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int TransUpdate(AddCateGoriesModel addModel, ref bool IsParent)
        {
            // IsParent is both an input and an output. If the category is reported in use and its
            // stored ParentId differs from the new one, or it cannot be loaded, IsParent keeps the
            // caller's value. When that value is false, nothing is written, result stays 0, and
            // the empty transaction commits with result 1, so callers must check IsParent.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;

                conn.Open();
                SqlTransaction sqltrans = conn.BeginTransaction("SaveToOfficialDB");

                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = sqltrans;

                try
                {
                    object result1 = null;



                    cmd.Parameters.Clear();
                    //判断是否修改父级别条件
                    bool IsUse; IsUse = ProductsDAL.Instance.CheckIsUse(addModel.CateGories.SiteId, addModel.CateGories.CateId);
                    if (IsUse)
                    {
                        // GetModel opens its own connection, so it reads outside this transaction.
                        CateGoriesModel cateModel = Instance.GetModel(addModel.CateGories.CateId, addModel.CateGories.SiteId);
                        if (cateModel != null)
                        {
                            if (cateModel.ParentId == addModel.CateGories.ParentId)
                            {

                                IsParent = true;
                            }
                        }

                    }
                    else
                    {

                        IsParent = true;
                    }
                    if (IsParent == true)
                    {
                        if (addModel.CateGories.ParentId == 0)
                        {
                            addModel.CateGories.Layer = 1;
                        }
                        else
                        {
                            addModel.CateGories.Layer = 2;
                        }
                        //修改类别
                        CateGoriesDAL.Instance.UpdateTrans(ref cmd, addModel.CateGories);
                        // Zero affected rows, for example when no row matches both CateId and
                        // SiteId, rolls back with -6.
                        result1 = cmd.ExecuteNonQuery();

                        if (result1 == null || TypeHelper.ObjectToInt(result1.ToString().Trim()) <= 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            result = -6;
                        }
                        else
                        {

                            cmd.Parameters.Clear();
                            //添加或修改类别属性组
                            if (addModel.AttributeGroups.ID == 0)
                            {
                                //添加
                                AttributeGroupsDAL.Instance.AddTrans(ref cmd, addModel.AttributeGroups);
                                result1 = cmd.ExecuteScalar();
                                // The new group id is stored back on the model because UpdateAttr,
                                // ISAttrValue and the delete calls all take
                                // addModel.AttributeGroups.ID.
                                addModel.AttributeGroups.ID = TypeHelper.ObjectToInt(result1);
                            }
                            else
                            {
                                //修改
                                AttributeGroupsDAL.Instance.UpdateTrans(ref cmd, addModel.AttributeGroups);
                                result1 = cmd.ExecuteNonQuery();
                            }
                            // Only emptiness is tested, so an update that affected 0 rows passes,
                            // because "0" is non-empty text.
                            if (result1 == null || (result1.ToString().Trim()).Length == 0)
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                result = -6;
                            }
                            else
                            {
                                string Attridlist, AttrValueidlist;
                                // Both id lists start with "0" and UpdateAttr appends ",id", so
                                // they are never empty. Example: an existing attribute 4 plus a
                                // new one inserted as 9 gives "0,4,9".
                                Attridlist = "0"; AttrValueidlist = "0";
                                // UpdateAttr must run first so the lists handed to DeleteAttr
                                // already contain the ids of rows inserted in this same
                                // transaction.
                                UpdateAttr(ref Attridlist, ref AttrValueidlist, addModel, ref result1, ref result, ref cmd, ref sqltrans);


                                // DeleteAttr shares result and sqltrans by ref. When it rolls
                                // back, it sets the caller's transaction to null and the code to
                                // -1 or -2, which skips the commit below.
                                DeleteAttr(Attridlist, AttrValueidlist, addModel, ref result1, ref result, ref cmd, ref sqltrans);

                            }



                        }

                    }
                    // Commit happens only if no step changed result from 0.
                    if (result == 0)
                    {
                        sqltrans.Commit();
                        sqltrans = null;
                        result = 1;
                    }
                }
                catch (Exception E)
                {
                    // An exception leaves the transaction variable non-null, so the finally block
                    // rolls it back; this method returns -10.
                    Log.Error(E, "");
                    result = -10;
                }
                finally
                {
                    // A transaction that was neither committed nor rolled back explicitly is
                    // undone here.
                    if (sqltrans != null)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            return result;
        }
        public void DeleteAttr(string Attridlist, string AttrValueidlist, AddCateGoriesModel addModel, ref object result, ref int obj, ref SqlCommand sqlcmd, ref SqlTransaction sqltrans)
        {
            // The ref parameters are TransUpdate's own variables: obj is its result code and
            // sqltrans its transaction, so setting them here changes what TransUpdate commits and
            // returns.
            sqlcmd.Parameters.Clear();


            //删除属性值

            ProductSkusTeamDAL.Instance.ISAttrValue(ref sqlcmd, addModel.CateGories.SiteId, AttrValueidlist, addModel.AttributeGroups.ID);
            // The scalar from the ISAttrValue command decides whether the value deletion may go
            // ahead.
            result = sqlcmd.ExecuteScalar();

            // Object.Equals(result, 0) matches only a boxed Int32 zero, such as a count(1) result;
            // a zero of another numeric type counts as non-zero and leads to -1.
            if (Object.Equals(result, null) || Object.Equals(result, (System.DBNull.Value)) || (Object.Equals(result, 0)))
            {


                sqlcmd.Parameters.Clear();
                AttributeValuesDAL.Instance.DeleteByIDListTrans(ref sqlcmd, addModel.CateGories.SiteId, AttrValueidlist, addModel.AttributeGroups.ID);
                result = sqlcmd.ExecuteNonQuery();
                //删除属性

                sqlcmd.Parameters.Clear();
                ProductSkusTeamDAL.Instance.ISAttr(ref sqlcmd, addModel.CateGories.SiteId, Attridlist, addModel.AttributeGroups.ID);
                result = sqlcmd.ExecuteScalar();
                // This second check only requires a non-empty scalar, so a zero here still
                // proceeds to delete attributes. A null or empty result rolls back with code -2.
                if (result == null || result.ToString().Trim().Length == 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -2;
                }
                else
                {



                    sqlcmd.Parameters.Clear();
                    AttributesDAL.Instance.DeleteByIDListTrans(ref sqlcmd, addModel.CateGories.SiteId, Attridlist, addModel.AttributeGroups.ID);
                    // The row count returned by this delete is stored but not tested.
                    result = sqlcmd.ExecuteNonQuery();

                }
            }
            else
            {
                sqltrans.Rollback();
                sqltrans = null;
                // -1 marks the case where the value check returned a non-zero, non-null scalar,
                // which blocks both deletions.
                obj = -1;

            }

        }
        public void UpdateAttr(ref string Attridlist, ref string AttrValueidlist, AddCateGoriesModel addModel, ref object result, ref int obj, ref SqlCommand sqlcmd, ref SqlTransaction sqltrans)
        {

            // index pairs each attribute with AttributeValuesList[index], so both lists must be in
            // the same order and AttributeValuesList must be at least as long as Attributes.
            int index = -1;
            foreach (AttributesModel att in addModel.Attributes)
            {
                index++;
                // An attribute id of 0 marks a new attribute to insert; any other id is kept as is
                // and only recorded.
                int intAttrID = TypeHelper.ObjectToInt(att.AttrId);
                sqlcmd.Parameters.Clear();
                if (intAttrID == 0)
                {


                    //添加
                    att.AttrGroupId = addModel.AttributeGroups.ID;
                    AttributesDAL.Instance.AddTrans(ref sqlcmd, att);
                    // The scalar is the @@IDENTITY decimal from AttributesDAL's insert command.
                    // Convert.ToInt32 below turns it into the int that is appended to Attridlist
                    // and used for this attribute's values.
                    result = sqlcmd.ExecuteScalar();

                    if (result == null || result.ToString().Trim().Length == 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        obj = -6;
                    }


                    intAttrID = Convert.ToInt32(result);

                    Attridlist = Attridlist + "," + intAttrID;

                }
                else
                {
                    Attridlist = Attridlist + "," + att.AttrId;
                }
                //修改属性值

                foreach (AttributeValuesModel attvalue in addModel.AttributeValuesList[index])
                {
                    sqlcmd.Parameters.Clear();
                    // A value id of 0 marks a new value, which is inserted under this attribute's
                    // id, whether that id was existing or just generated.
                    if (TypeHelper.ObjectToInt(attvalue.Attrvalueid) == 0)
                    {


                        //添加
                        attvalue.AttrId = Convert.ToInt32(intAttrID);
                        AttributeValuesDAL.Instance.AddTrans(ref sqlcmd, attvalue);
                        result = sqlcmd.ExecuteScalar();

                        if (result == null || result.ToString().Trim().Length == 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            obj = -6;
                        }

                        // The generated value id is appended so that DeleteAttr sees it alongside
                        // the existing ids.
                        AttrValueidlist = AttrValueidlist + "," + Convert.ToInt32(result);
                    }
                    else
                    {
                        AttrValueidlist = AttrValueidlist + "," + attvalue.Attrvalueid;
                    }

                }
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, CateGoriesModel model)
        {

            // AgentsId and AddTime are not in the SET list, so they keep their stored values.
            // CateId and SiteId appear only in the WHERE clause, so a category cannot move to
            // another site through this update.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}CateGories set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

                strSql.Append("Title=@Title,");
                strSql.Append("ParentId=@ParentId,");
                strSql.Append("Layer=@Layer,");
                strSql.Append("IsHasChild=@IsHasChild,");
                strSql.Append("DisplayOrder=@DisplayOrder,");
                strSql.Append("ModTime=@ModTime,");
                strSql.Append("CateImg=@CateImg");
                strSql.Append(" where CateId=@CateId and SiteId=@SiteId");
                // Parameters bind by name, so the array order differs from the SQL text without
                // harm, but the Value assignments below must follow this array's order.
                SqlParameter[] _paramet = {					
					
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,20),
					new SqlParameter("@ParentId", SqlDbType.Int,4),
					new SqlParameter("@Layer", SqlDbType.TinyInt,1),
					new SqlParameter("@IsHasChild", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@CateId", SqlDbType.Int,4),
                    new SqlParameter("@CateImg", SqlDbType.NVarChar,255)};
                _paramet[0].Value = model.SiteId;
                _paramet[1].Value = model.Title;
                _paramet[2].Value = model.ParentId;
                _paramet[3].Value = model.Layer;
                _paramet[4].Value = model.IsHasChild;
                _paramet[5].Value = model.DisplayOrder;
                _paramet[6].Value = model.ModTime;
                _paramet[7].Value = model.CateId;
                _paramet[8].Value = model.CateImg;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(_paramet);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
            }

        }

        /// <summary>
        /// Prepares a delete of the single category matching both CateId and SiteID; TransDelete
        /// executes it only after the dependent attribute rows have been removed.
        /// </summary>
        public void DeleteTrans(ref SqlCommand cmd, int SiteID, int CateId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                {
                    strSql.AppendFormat("delete from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    strSql.Append(" where CateId=@CateId and SiteID=@SiteID");
                    SqlParameter[] _paramet = { new SqlParameter("@CateId", SqlDbType.Int, 4), new SqlParameter("@SiteID", SqlDbType.Int, 4) };
                    _paramet[0].Value = CateId; _paramet[1].Value = SiteID;

                    cmd.CommandText = strSql.ToString();
                    cmd.Parameters.AddRange(_paramet);
                }

            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public int TransDelete(int SiteID, int CateId, ref bool  IsXia, ref bool IsUse, ref string imgsrc)
        {
            // The ref outputs tell the caller why nothing was deleted (IsXia for child categories,
            // IsUse for product use) and which image path the deleted category had. When deletion
            // is skipped, the transaction still commits and 1 is returned, so callers must read
            // these flags.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;

                conn.Open();
                SqlTransaction sqltrans = conn.BeginTransaction("SaveToOfficialDB");

                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = sqltrans;

                try
                {
                    object result1 = null;



                    
                    cmd.Parameters.Clear();
                    //判断有没下级分类

                      IsXia = CateGoriesDAL.Instance.HasChildCategories(SiteID, CateId);
                    if (!IsXia)
                    {
                        //判断是否占用商品 占用提示不能删除
                        IsUse = ProductsDAL.Instance.CheckIsUse(SiteID, CateId);
                        if (!IsUse)
                        {


                            cmd.Parameters.Clear();
                            //删除属性值
                            AttributeValuesDAL.Instance.DeleteByCateIDTrans(ref cmd, SiteID, CateId);

                            result1 = cmd.ExecuteNonQuery();

                            // A string length is never negative and ExecuteNonQuery returns a
                            // boxed int, so this check passes for any row count, including 0.
                            if (result1 == null || result1.ToString().Trim().Length < 0)
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                result = -6;
                            }
                            cmd.Parameters.Clear();
                            //删除属性
                            AttributesDAL.Instance.DeleteByCateIDTrans(ref cmd, SiteID, CateId);

                            result1 = cmd.ExecuteNonQuery();

                            if (result1 == null || result1.ToString().Trim().Length < 0)
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                result = -6;
                            }
                            cmd.Parameters.Clear();
                            //删除属性组
                            AttributeGroupsDAL.Instance.DeleteTrans(ref cmd, SiteID, CateId);
                            result1 = cmd.ExecuteNonQuery();

                            if (result1 == null || result1.ToString().Trim().Length < 0)
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                result = -6;
                            }

                            // The image path is read before the category row is deleted, through
                            // GetModel on a separate connection. If no row is found, imgsrc keeps
                            // the caller's value.
                            CateGoriesModel model = Instance.GetModel(CateId, SiteID);

                            if (model != null)
                            {
                                imgsrc = model.CateImg;
                            }

                            cmd.Parameters.Clear();
                            //删除类别
                            Instance.DeleteTrans(ref cmd, SiteID, CateId);
                            result1 = cmd.ExecuteNonQuery();

                            if (result1 == null || result1.ToString().Trim().Length < 0)
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                result = -6;
                            }



                        }

                    }

                    //整条数据提交执行
                    sqltrans.Commit();
                    sqltrans = null;
                    // This point is reached whenever no exception occurs, including when IsXia or
                    // IsUse prevented any deletion, so a result of 1 alone does not mean a row was
                    // removed.
                    result = 1;
                }
                catch (Exception E)
                {
                    Log.Error(E, "");
                    result = -10;
                }
                finally
                {
                    if (sqltrans != null)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 判断类别下是否有子类
        /// </summary>
        public bool HasChildCategories(int SiteID, int CateId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The statement counts the categories in the site whose ParentId equals CateId;
                // count(1) returns an Int32, which the equality test below relies on.
                strSql.AppendFormat("select count(1) from {0}CateGories ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID and ParentId=@CateId ");
                SqlParameter[] _paramet = { new SqlParameter("@SiteID", SqlDbType.Int, 4), new SqlParameter("@CateId", SqlDbType.Int, 4) };
                _paramet[0].Value = SiteID; _paramet[1].Value = CateId;
                Object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), _paramet);
                // Only null, DBNull or a boxed Int32 zero mean "no children"; any positive count
                // returns true.
                if (Object.Equals(obj, null) || (Object.Equals(obj, (System.DBNull.Value))) || (Object.Equals(obj, 0)))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                // An exception is reported as false ("no children"), the same answer as a real
                // zero count.
                return false;
            }
        }

        #endregion  BasicMethod
    }
}
