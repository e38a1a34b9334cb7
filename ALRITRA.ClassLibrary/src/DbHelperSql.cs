/*
 * Runs SQL Server commands through ADO.NET SqlClient against the one connection string given to
 * the constructor. Each public method creates its own SqlConnection and passes it to a
 * PrepareCommand overload, which opens it and fills in the text, type and parameters of a
 * SqlCommand. The command then runs, and the using block disposes the connection. The
 * multi-statement ExecuteCommand overloads run every statement on one connection inside one
 * transaction. The reader methods instead leave the connection open and tie its closing to the
 * returned reader, and RecordIsExists depends on that. The counting, paging and existence helpers
 * build SQL text and then delegate to ExecuteScalar, ExecuteQuery or ExecuteReader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 此类为访问sql server数据库类
    /// 缺陷：
    ///     1> 声明sqlparameter参数，需要根据类型调用的参数构造函数不一样
    ///     2> 调用存储过程时如果需要查询返回结果集，要先声明返回值类型为CommandBehavior.CloseConnection然后使用Reader读取
    /// </summary>
    public sealed class DbHelperSql
    {
        // 当前类所使用的数据库连接字符串
        private string m_connectionString;

        /// <summary>
        /// Only stores the string; nothing connects here, so a bad connection string first fails in
        /// whichever call opens a connection.
        /// </summary>
        public DbHelperSql(string connectionString)
        {
            m_connectionString = connectionString;
        }

        // 为执行命令准备参数
        private void PrepareCommand(SqlConnection conn, SqlCommand cmd, CommandType cmdType, string cmdText)
        {
            // 检查并打开连接
            if (conn.State != ConnectionState.Open)
            {
                // Opening only when not already open lets the transaction loops call this
                // repeatedly on the connection they opened themselves without reopening it.
                conn.Open();
            }

            // All three properties are reassigned on every call, so the single SqlCommand reused
            // inside a loop is pointed at the next statement each time.
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
        }

        private void PrepareCommand(SqlConnection conn, SqlCommand cmd, CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;                
            // Skips a null array (a caller passing null explicitly) and an empty params array, so
            // the command is simply run without parameters.
            if (cmdParms != null && cmdParms.Count()>0)
            {
                // A SqlParameter can belong to only one parameter collection at a time, which is
                // why the callers clear the collection after executing so the same parameter
                // objects can be passed again later.
                cmd.Parameters.AddRange(cmdParms);
            }
        }

        //-------------------------------------------------- ExecuteCommand ---------------------------------------------------------------                

        /// <summary>
        /// 执行单条不带参数的SQL语句，返回受影响的行数
        /// sql;
        /// </summary>
        /// <param name="cmdText">select 命令</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(string cmdText, CommandType cmdType = CommandType.Text)
        {
            SqlCommand cmd = new SqlCommand();
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                PrepareCommand(conn, cmd, cmdType, cmdText);
                // ExecuteNonQuery returns the rows affected by INSERT, UPDATE and DELETE, and -1
                // for statements that affect no rows, such as DDL.
                int result = cmd.ExecuteNonQuery();
                return result;
            }
        }
        
        /// <summary>
        /// 执行单条带参数的SQL语句，返回受影响的行数
        /// sql;param1;param2...
        /// </summary>
        /// <param name="cmdText">select 命令</param>
        /// <param name="cmdParms">sqlparameter集合或者添加sqlparameter 属性给sqlparameter[]</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(string cmdText, CommandType cmdType = CommandType.Text, params SqlParameter[] cmdParms)
        {
            SqlCommand cmd = new SqlCommand();
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                PrepareCommand(conn, cmd, cmdType, cmdText, cmdParms);
                int result = cmd.ExecuteNonQuery();
                // Clearing detaches the caller's SqlParameter objects from this command so they
                // can be added to another command afterwards.
                cmd.Parameters.Clear();
                return result;
            }
        }

        /// <summary>
        /// 执行多条不带参数的SQL语句，返回受影响的行数，支持事务
        /// 可使用string build或者String.Format直接拼装多条SQL语句用于效率
        /// sql1;sql2
        /// </summary>
        /// <param name="sqlStrings"> SQL语句字符串数组</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(params string[] sqlStrings)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                // 检查并打开连接
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                // One transaction covers every statement in the array, so they are committed
                // together or not at all.
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    SqlCommand cmd = new SqlCommand();
                    // A command on a connection with a pending local transaction must carry that
                    // transaction, otherwise ExecuteNonQuery throws.
                    cmd.Transaction = trans;
                    try
                    {
                        // 循环所有的sql语句
                        int count = 0;
                        // Counts add up across statements, e.g. two updates touching 3 and 2 rows
                        // return 5; an empty array commits an empty transaction and returns 0.
                        foreach (string sql in sqlStrings)
                        {
                            PrepareCommand(conn, cmd, CommandType.Text, sql);
                            count += cmd.ExecuteNonQuery();
                        }
                        trans.Commit();
                        return count;
                    }
                    catch
                    {
                        // Any failure undoes the statements that already ran, and the bare throw
                        // rethrows the original exception with its stack trace for the caller.
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 执行多条带参数的SQL语句，返回受影响的行数，支持事务
        /// sql1;param1;param2;sql2;param3;param4
        /// </summary>
        /// <param name="sqlStringList">SQL语句键值对，用于存放SQL语句和语句的参数</param>
        /// <returns>返回受影响的行数</returns>
        public int ExecuteCommand(Dictionary<string, SqlParameter[]> sqlStringList)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                // 检查并打开连接
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.Transaction = trans;
                    try
                    {
                        // 循环所有键值对
                        int count = 0;
                        // Each key is one SQL text and its value is its parameters, so the same
                        // SQL text cannot appear twice in one call.
                        foreach (var item in sqlStringList)
                        {
                            // 准备命令参数
                            PrepareCommand(conn, cmd, CommandType.Text, item.Key, item.Value);
                            // 累计所有的命令执行后受影响的行数
                            count += cmd.ExecuteNonQuery();
                            // Without clearing, the next statement's AddRange would append to the
                            // previous statement's parameters and could collide on duplicate
                            // names.
                            cmd.Parameters.Clear();
                        }
                        // 提交
                        trans.Commit();
                        return count;
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }
        
        //-------------------------------------------------- DataTable ---------------------------------------------------------------        

        /// <summary>
        /// DataTable select命令
        /// sql
        /// </summary>
        /// <param name="cmdText">select 命令</param>
        /// <returns>DataTable对象</returns>
        public DataTable ExecuteQuery(string cmdText, CommandType cmdType = CommandType.Text)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(conn, cmd, cmdType, cmdText);
                // 创建数据适配器 用于查询对象
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    // 创建查询结果接收对象
                    DataTable dt = new DataTable();
                    // Fill leaves an already open connection open, so the connection is closed
                    // when the surrounding using block disposes it.
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// 带参数的select命令
        /// sql;param1;param2...
        /// </summary>
        /// <param name="cmdText">select 命令</param>
        /// <param name="cmdParms">sqlparameter集合或者添加sqlparameter 属性给sqlparameter[]</param>
        /// <returns>DataTable对象</returns>
        public DataTable ExecuteQuery(string cmdText, CommandType cmdType = CommandType.Text, params SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(conn, cmd, cmdType, cmdText, cmdParms);
                // 创建数据适配器 用于查询对象
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    // 创建查询结果接收对象
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    cmd.Parameters.Clear();
                    return dt;
                }
            }
        }

        //-------------------------------------------------- Scale ---------------------------------------------------------------        

        /// <summary>
        /// 执行select语句，返回查询第一行第一列的对象
        /// </summary>
        /// <param name="cmdText">存储过程名称或者SQL语句</param>
        /// <returns>查询结果的object数据</returns>
        public object ExecuteScalar(string cmdText, CommandType cmdType = CommandType.Text)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(conn, cmd, cmdType, cmdText);
                object retobj = cmd.ExecuteScalar();
                // ExecuteScalar yields null when the query returns no rows and DBNull.Value when
                // the first column is SQL NULL; both are folded into null so callers test for just
                // one value.
                if (object.Equals(retobj, null) || object.Equals(retobj, DBNull.Value))
                {
                    return null;
                }
                return retobj;
            }
        }

        /// <summary>
        /// 执行select语句，返回查询第一行第一列的对象
        /// </summary>
        /// <param name="cmdText">存储过程名称或者SQL语句</param>
        /// <param name="cmdParms">sqlparameter集合或者添加sqlparameter 属性给sqlparameter[]</param>
        /// <returns>查询结果的object数据</returns>
        public object ExecuteScalar(string cmdText, CommandType cmdType = CommandType.Text, params SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(m_connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(conn, cmd, cmdType, cmdText, cmdParms);
                object retobj = cmd.ExecuteScalar();
                // Parameters are detached before the null check so the caller's objects are free
                // for reuse on both return paths.
                cmd.Parameters.Clear();
                if (object.Equals(retobj, null) || object.Equals(retobj, DBNull.Value))
                {
                    return null;
                }
                return retobj;
            }
        }

        //-------------------------------------------------- Reader ---------------------------------------------------------------        

        /// <summary>
        /// 执行select语句，返回SqlDataReader 
        /// 使用完毕一定要关闭数据库连接和SqlDataReader连接
        /// sql
        /// </summary>
        /// <param name="cmdText">存储过程名称或者SQL语句</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string cmdText, CommandType cmdType = CommandType.Text)
        {
            // 创建sqlconnection连接
            SqlConnection conn = new SqlConnection(m_connectionString);
            SqlCommand cmd = new SqlCommand();
            PrepareCommand(conn, cmd, cmdType, cmdText);
            // The connection is deliberately not in a using block because disposing it would kill
            // the reader; CloseConnection makes closing the reader close the connection, so the
            // caller must close or dispose the reader.
            SqlDataReader result = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return result;
        }

        /// <summary>
        /// 执行select语句，返回SqlDataReader 
        /// 使用完毕一定要关闭数据库连接和SqlDataReader连接
        /// sql;param1;param2...
        /// </summary>
        /// <param name="cmdText">存储过程名称或者SQL语句</param>
        /// <param name="cmdParms">sqlparameter集合或者添加sqlparameter 属性给sqlparameter[]</param>
        /// <returns></returns>
        public SqlDataReader ExecuteReader(string cmdText, CommandType cmdType = CommandType.Text, params SqlParameter[] cmdParms)
        {
            // 创建sqlconnection连接
            SqlConnection conn = new SqlConnection(m_connectionString);
            SqlCommand cmd = new SqlCommand();
            PrepareCommand(conn, cmd, cmdType, cmdText, cmdParms);
            // Same ownership rule as the parameterless overload: the returned reader owns the open
            // connection and closes it when it is closed.
            SqlDataReader result = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return result;
        }

        //-------------------------------------------------- Common ---------------------------------------------------------------        

        /// <summary>
        /// 执行表行数统计语句
        /// </summary>
        /// <param name="tableName">查询表的名称</param>
        /// <param name="condition">sql where子句</param>
        /// <returns>查询表的行数</returns>
        public int TableRowsCount(string tableName, string condition = null)
        {
            // With table "Users" and condition "Age > 18" this becomes "select count(1) from Users
            // where Age > 18"; a null or whitespace condition keeps the plain count over the whole
            // table.
            string sql = string.Format("select count(1) from {0}", tableName);
            if (!string.IsNullOrWhiteSpace(condition))
            {
                sql = string.Format("select count(1) from {0} where {1}", tableName, condition);
            }
            // count always returns one row, and Convert.ToInt32 turns the boxed integer into the
            // row count.
            int result = Convert.ToInt32(ExecuteScalar(sql, CommandType.Text));
            return result;
        }

        /// <summary>
        /// 执行表行数统计的语句
        /// </summary>
        /// <param name="tableName">查询表的名称</param>
        /// <param name="condition">sql where子句</param>
        /// <param name="cmdParms">sql参数数组</param>
        /// <returns>查询表的行数</returns>
        public int TableRowsCount(string tableName, string condition, params SqlParameter[] cmdParms)
        {
            // The where clause is always added here, so condition must be non-empty and is where
            // the names in cmdParms are referenced.
            string sql = string.Format("select count(*) from {0} where {1}", tableName, condition);
            int result = Convert.ToInt32(ExecuteScalar(sql, CommandType.Text, cmdParms));
            return result;
        }

        /// <summary>
        /// 判断记录是否存在
        /// sql
        /// </summary>
        /// <param name="cmdText">执行的SQL语句</param>
        /// <returns>返回true则存在</returns>
        public bool RecordIsExists(string cmdText, CommandType cmdType = CommandType.Text)
        {
            SqlDataReader reader = ExecuteReader(cmdText, cmdType);
            // 关闭连接
            bool result = false;
            // Only the first row is needed: any row at all means the record exists, and a query
            // returning nothing yields false.
            if (reader.Read())
            {
                result = true;
            }
            // Closing the reader also closes the connection opened by ExecuteReader, because of
            // CommandBehavior.CloseConnection.
            reader.Close();
            return result;
        }

        /// <summary>
        /// 判断记录是否存在
        /// sql;param1;param2...
        /// </summary>
        /// <param name="cmdText">存储过程名称或者SQL语句</param>
        /// <param name="cmdParms">参数数组</param>
        /// <returns>返回true则记录存在</returns>
        public bool RecordIsExists(string cmdText, CommandType cmdType = CommandType.Text, params SqlParameter[] cmdParms)
        {
            SqlDataReader reader = ExecuteReader(cmdText, cmdType, cmdParms);
            // 关闭连接
            bool result = false;
            if (reader.Read())
            {
                result = true;
            }
            // Same pattern as above: closing the reader releases the connection that ExecuteReader
            // left open.
            reader.Close();
            return result;
        }

        //-------------------------------------------------- EXT ---------------------------------------------------------------        

        /// <summary>
        /// 执行表分页select语句，生成新的select语句
        /// sql;param1;param2...
        /// </summary>
        /// <param name="tableName">分页查询的表名</param>
        /// <param name="pageIndex">查询页的索引</param>
        /// <param name="count">每页查询的行数</param>
        /// <param name="sort">表的排序规则，逗号分离</param>
        /// <param name="condition">分页条件</param>
        /// <returns>返回查询结果的DataTable</returns>
        public DataTable ExecuteQuery(string tableName, int pageIndex, int count, string sort, string condition = null)
        {
            // 计算行数
            if (pageIndex < 0) { pageIndex = 0; }
            // pageIndex is zero-based: pageIndex 2 with count 10 gives totalRows 20, so
            // "rownumber>20" with "top 10" returns rows 21 to 30; a negative index is clamped to
            // the first page.
            int totalRows = pageIndex * count;
            // 拼接语句
            string cmdText = string.Format("select top {0} * from (select row_number() over(order by {2}) as rownumber,* from {1})A where rownumber>{3}", count, tableName, sort, totalRows);
            // 是否有条件
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // The condition sits inside the inner query, so row_number numbers only the
                // filtered rows and pages stay contiguous; the result also carries the extra
                // rownumber column.
                cmdText = string.Format("select top {0} * from (select row_number() over(order by {2}) as rownumber,* from {1} where {4})A where rownumber>{3}", count, tableName, sort, totalRows, condition);
            }
            // Runs through the parameterless ExecuteQuery overload with CommandType.Text.
            return ExecuteQuery(cmdText);
        }

        /// <summary>
        /// 执行表分页select语句，生成新的select语句
        /// sql;param1;param2...
        /// </summary>
        /// <param name="tableName">分页查询的表名</param>
        /// <param name="pageIndex">查询页的索引</param>
        /// <param name="count">每页查询的行数</param>
        /// <param name="sort">表的排序规则，逗号分离</param>
        /// <param name="condition">分页条件</param>
        /// <param name="cmdParms">条件参数</param>
        /// <returns>返回查询结果的DataTable</returns>
        public DataTable ExecuteQuery(string tableName, int pageIndex, int count, string sort, string condition, params SqlParameter[] cmdParms)
        {
            // 计算行数
            if (pageIndex < 0) { pageIndex = 0; }
            int totalRows = pageIndex * count;
            // 拼接语句
            string cmdText = string.Format("select top {0} * from (select row_number() over(order by {2}) as rownumber,* from {1} where {4})A where rownumber>{3}", count, tableName, sort, totalRows, condition);
            return ExecuteQuery(cmdText, CommandType.Text, cmdParms);
        }

        /// <summary>
        /// 判断某个表在数据库是否存在
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <returns>存在返回true</returns>
        public bool TableIsExists(string tableName)
        {
            // 这里的N'...'是unicode字符串，这样可以保证对于每一个文化环境都能达成想要的效果
            string cmdText = "select count(*) from sysobjects where id = object_id(N'[' + @tableName + N']') and OBJECTPROPERTY(id, N'IsUserTable') = 1";
            // The name is bracketed on the server side, object_id returns NULL for an unknown name
            // so the count is 0, and the IsUserTable check excludes views and system tables; a
            // null name is sent as DBNull.
            object res = ExecuteScalar(cmdText, CommandType.Text, new SqlParameter("@tableName", (object)tableName ?? DBNull.Value));
            return Convert.ToInt32(res) > 0;
        }

        /// <summary>
        /// 判断列是否在数据库表中存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columnName">列名</param>
        /// <returns>存在返回true</returns>
        public bool ColumnIsExists(string tableName, string columnName)
        {
            // object_id also accepts a schema-qualified name such as "dbo.Users"; the column is
            // matched against syscolumns.name for that table's id, so an unknown table gives 0.
            string cmdText = "select count(1) from syscolumns where [id]=object_id(@tableName) and [name]=@columnName";
            object res = ExecuteScalar(cmdText, CommandType.Text,
                new SqlParameter("@tableName", (object)tableName ?? DBNull.Value),
                new SqlParameter("@columnName", (object)columnName ?? DBNull.Value));
            return Convert.ToInt32(res) > 0;
        }

        /// <summary>
        /// 检查是否存在SQL注入的字符串
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <returns>返回true存在</returns>
        public bool DataIsInjection(string input)
        {
            // Pipe-separated fragments; the final "\\" in C# source is a single backslash, so a
            // backslash in the input also counts as a hit.
            string test = "table|xp_|database|backup|exec|insert|select|delete|update|count|declare|drop|create|alter|<|>|'|;|:|\"|\\";
            // 默认不存在
            bool result = false;
            // Lowercasing makes the check case-insensitive, and matching is on substrings, so
            // "Selection" is flagged because it contains "select".
            var lowerStr = input.ToLower();
            string[] klist = test.Split('|');
            foreach (string str in klist)
            {
                // The loop stops at the first fragment found, so the result is true if any
                // fragment occurs anywhere in the input.
                if (lowerStr.Contains(str))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
