/*
 * Wraps an OLE DB connection string and runs text commands against an Access database, with a
 * fresh connection for each call. Every public method builds an OleDbConnection from the stored
 * string and passes it, with a new OleDbCommand, to PrepareCommand, which opens the connection and
 * sets the text and any parameters. The command then runs inside a using block, so the connection
 * closes on return. The batch overloads of ExecuteCommand share one transaction and one command
 * across their statements. ExecuteReader differs: it leaves the connection open and ties its
 * closing to the returned reader, which RecordIsExists closes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 数据库访问基础类(用于连接Access数据库)
    /// </summary>
    public sealed class DbHelperOleDb
    {
        /// <summary>
        /// 数据源连接信息(连接字符串)
        /// </summary>
        private string m_connectionString;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString"></param>
        public DbHelperOleDb(string connectionString)
        {
            // The string is only stored here; any problem in it surfaces when a method first
            // builds or opens a connection from it.
            m_connectionString = connectionString;
        }

        #region 方法一：进行准备Command对象的工作
        /// <summary>
        /// 准备Command对象工作
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="cmd"></param>
        /// <param name="cmdText"></param>
        private void PrepareCommand(OleDbConnection conn, OleDbCommand cmd, string cmdText)
        {
            // The check lets the batch methods open the connection before BeginTransaction and
            // then reuse it here for each statement, since calling Open on an already open
            // connection throws.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = CommandType.Text;
        }
        /// <summary>
        /// Same as above, but also appends the given parameters, and a null array adds none.
        /// Parameters are added rather than replaced, so a command reused across calls must be
        /// cleared in between, as the dictionary batch does.
        /// </summary>
        private void PrepareCommand(OleDbConnection conn, OleDbCommand cmd, string cmdText, params OleDbParameter[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = CommandType.Text;
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
        }
        #endregion

        #region 方法二：用于执行增、删、改语句
        /// <summary>
        /// 用于执行增、删、改语句
        /// </summary>
        /// <param name="cmdText">T-SQL语句</param>
        /// <returns></returns>
        public int ExecuteCommand(string cmdText)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText);
                // ExecuteNonQuery returns the number of rows the statement affected, and the using
                // block closes the connection once that value is read.
                int val = cmd.ExecuteNonQuery();
                return val;
            }
        }
        /// <summary>
        /// OLE DB binds text-command parameters by position, so the array order must match the
        /// order of the placeholders in cmdText.
        /// </summary>
        public int ExecuteCommand(string cmdText, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText, cmdParms);
                int val = cmd.ExecuteNonQuery();
                return val;
            }
        }
        /// <summary>
        /// 执行T-SQL语句的集合(一次提交事务模式)
        /// </summary>
        /// <param name="sqlStrings">一组T-SQL语句</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(params string[] sqlStrings)
        {
            // A call with two or more string arguments binds to this overload, while a single
            // string binds to the one-statement overload above.
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                // The transaction must start on the opened connection before any statement runs,
                // and each statement then joins it through cmd.Transaction.
                using (OleDbTransaction tran = conn.BeginTransaction())
                {
                    OleDbCommand cmd = new OleDbCommand();
                    try
                    {
                        int count = 0;
                        foreach (string sqlString in sqlStrings)
                        {
                            PrepareCommand(conn, cmd, sqlString);
                            // A command on a connection with a pending local transaction must
                            // carry that transaction, or ExecuteNonQuery throws.
                            cmd.Transaction = tran;
                            // Affected rows add up across statements: three statements touching 2,
                            // 0 and 5 rows return 7, and an empty array commits nothing and
                            // returns 0.
                            count += cmd.ExecuteNonQuery();
                        }
                        tran.Commit();
                        return count;
                    }
                    catch
                    {
                        // Any failure, including a null array failing in the foreach, undoes every
                        // earlier statement, and the bare throw rethrows the original exception.
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// 执行参数化的T-SQL语句的集合(一次提交事务模式)
        /// </summary>
        /// <param name="sqlStringList">key:参数化的T-SQL语句；value:参数集合</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(Dictionary<string, OleDbParameter[]> sqlStringList)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                using (OleDbTransaction tran = conn.BeginTransaction())
                {
                    OleDbCommand cmd = new OleDbCommand();
                    try
                    {
                        int count = 0;
                        // Statements run in the dictionary's enumeration order, and because the
                        // SQL text is the key, the same text can appear only once per batch.
                        foreach (KeyValuePair<string, OleDbParameter[]> sqlString in sqlStringList)
                        {
                            PrepareCommand(conn, cmd, sqlString.Key, sqlString.Value);
                            cmd.Transaction = tran;
                            count += cmd.ExecuteNonQuery();
                            // Without this, the next statement would also receive this statement's
                            // parameters, since PrepareCommand appends to the collection.
                            cmd.Parameters.Clear();//清除参数
                        }
                        tran.Commit();
                        return count;
                    }
                    catch
                    {
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }
        #endregion

        #region 方法三：执行查询，其结果集以DataTable对象返回
        /// <summary>
        /// 执行查询，并返回查询所返回的结果集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable ExecuteQuery(string cmdText, int start = 0, int count = 0)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText);
                using (OleDbDataAdapter sda = new OleDbDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    if (start < 0)
                    {
                        start = 0;
                    }
                    // With the default 0 and 0, every row is returned. Otherwise start rows are
                    // skipped and up to count rows are kept; for example, start 20 and count 10
                    // give rows 21 to 30.
                    if (start == 0 && count == 0)
                    {
                        sda.Fill(ds, "table");
                    }
                    else
                    {
                        // The query still returns its whole result, and Fill discards the skipped
                        // rows on the client.
                        sda.Fill(ds, start, count, "table");
                    }
                    // The Fill calls name the table "table". It is returned after the adapter and
                    // connection are disposed, because a DataTable holds its own rows.
                    return ds.Tables["table"];
                }
            }
        }
        /// <summary>
        /// 执行查询，并返回查询所返回的结果集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public DataTable ExecuteQuery(string cmdText, int start = 0, int count = 0, params OleDbParameter[] cmdParms)
        {
            // Same paging as above, but with positional parameters. Because the optional start and
            // count come before params, a caller passing parameters must also pass start and
            // count, or name cmdParms.
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText, cmdParms);
                using (OleDbDataAdapter sda = new OleDbDataAdapter(cmd))
                {
                    DataSet ds = new DataSet();
                    if (start < 0)
                    {
                        start = 0;
                    }
                    if (start == 0 && count == 0)
                    {
                        sda.Fill(ds, "table");
                    }
                    else
                    {
                        sda.Fill(ds, start, count, "table");
                    }
                    return ds.Tables["table"];
                }
            }
        }
        #endregion

        #region 方法四：ExecuteScalar(执行一条计算查询结果语句，返回查询结果（object）)
        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）
        /// </summary>
        ///<param name="cmdText">T-SQL语句</param>        
        /// <returns></returns>
        public object ExecuteScalar(string cmdText)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText);
                object val = cmd.ExecuteScalar();
                // A missing row (null) and a database NULL both come back as plain null, so
                // callers test for one value only.
                if (object.Equals(val, null) || object.Equals(val, System.DBNull.Value))
                {
                    return null;
                }
                else
                {
                    return val;
                }
            }
        }
        public object ExecuteScalar(string cmdText, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                OleDbCommand cmd = new OleDbCommand();
                PrepareCommand(conn, cmd, cmdText, cmdParms);
                object val = cmd.ExecuteScalar();
                if (object.Equals(val, null) || object.Equals(val, System.DBNull.Value))
                {
                    return null;
                }
                else
                {
                    return val;
                }
            }
        }
        #endregion

        #region 方法五：ExecuteReader (返回一个包含查询结果的OleDbDataReader(必须手动的关闭Reader))
        /// <summary>
        /// 执行T-SQL语句，返回OleDbDataReader(注意：调用该方法后，一定要对OleDbDataReader进行Close)
        /// </summary>
        ///<param name="cmdText">T-SQL语句</param>
        /// <returns>返回OleDbDataReader</returns>
        public OleDbDataReader ExecuteReader(string cmdText)
        {
            // The connection is not in a using block because CommandBehavior.CloseConnection makes
            // closing the reader close the connection, so the caller owns both through the reader.
            OleDbConnection conn = new OleDbConnection(m_connectionString);
            OleDbCommand cmd = new OleDbCommand();
            PrepareCommand(conn, cmd, cmdText);
            OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }
        /// <summary>
        /// 执行参数化的T-SQL语句，返回OleDbDataReader(注意：调用该方法后，一定要对OleDbDataReader进行Close)
        /// </summary>
        /// <param name="cmdText">T-SQL语句</param>
        /// <param name="cmdParms">T-SQL语句的参数数组</param>
        /// <returns>返回OleDbDataReader</returns>
        public OleDbDataReader ExecuteReader(string cmdText, params OleDbParameter[] cmdParms)
        {
            OleDbConnection conn = new OleDbConnection(m_connectionString);
            OleDbCommand cmd = new OleDbCommand();
            PrepareCommand(conn, cmd, cmdText, cmdParms);
            OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }
        #endregion

        #region 其他操作
        /// <summary>
        /// 用于检查一个表的记录总数
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="condition">查询条件，可选</param>
        /// <returns>返回一个数值</returns>
        public int TableRowsCount(string tableName, string condition = null)
        {
            // For example, tableName Users and condition Age>18 give select count(1) from Users
            // where Age>18, while a null, empty or blank condition leaves out the where clause.
            string strSql = string.Format("select count(1) from {0}", tableName);
            if (!string.IsNullOrWhiteSpace(condition))
            {
                strSql = string.Format("select count(1) from {0} where {1}", tableName, condition);
            }
            // Convert.ToInt32 turns a null from ExecuteScalar into 0.
            int count = Convert.ToInt32(ExecuteScalar(strSql));
            return count;
        }
        /// <summary>
        /// 用于检查一个表的记录总数
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="condition">查询条件</param>
        /// <returns>返回一个数值</returns>
        public int TableRowsCount(string tableName, string condition, params OleDbParameter[] cmdParms)
        {
            // Here the where clause is always added, so condition must be non-empty and its
            // placeholders must match cmdParms in order.
            string strSql = string.Format("select count(1) from {0} where {1}", tableName, condition);
            int count = Convert.ToInt32(ExecuteScalar(strSql, cmdParms));
            return count;
        }
        /// <summary>
        /// 用于查询一条记录，判断记录是否存在
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public bool RecordIsExists(string cmdText)
        {
            OleDbDataReader reader = this.ExecuteReader(cmdText);
            bool flag = false;
            // Only the first row is read, and any row at all makes the result true, whatever its
            // columns hold.
            if (reader.Read())
            {
                flag = true;
            }
            // Closing the reader also closes the connection that ExecuteReader opened.
            reader.Close();
            return flag;
        }
        /// <summary>
        /// 用于查询一条记录，判断记录是否存在(主要用于经过参数化处理的T-SQL语句)
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="cmdParms"></param>
        /// <returns></returns>
        public bool RecordIsExists(string cmdText, params OleDbParameter[] cmdParms)
        {
            OleDbDataReader reader = this.ExecuteReader(cmdText, cmdParms);
            bool flag = false;
            if (reader.Read())
            {
                flag = true;
            }
            reader.Close();
            return flag;
        }
        /// <summary>
        /// 检查一个表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public bool TableIsExists(string tableName)
        {
            // Access has no sysobjects or object_id: the provider's schema rowset lists its user tables.
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                conn.Open();
                // The restrictions are catalog, schema, table name and table type, and "TABLE"
                // leaves out views and system tables.
                return conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, tableName ?? string.Empty, "TABLE" }).Rows.Count > 0;
            }
        }
        /// <summary>
        /// 检查一个表是否存在某列
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool ColumnIsExists(string tableName, string columnName)
        {
            // Access has no syscolumns or object_id: the provider's schema rowset lists the table's columns.
            // A null name is sought as an empty one, which no table or column has.
            using (OleDbConnection conn = new OleDbConnection(m_connectionString))
            {
                conn.Open();
                // The restrictions are catalog, schema, table name and column name, so one
                // matching row means the column exists in that table.
                return conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tableName ?? string.Empty, columnName ?? string.Empty }).Rows.Count > 0;
            }
        }
        #endregion
    }
}
