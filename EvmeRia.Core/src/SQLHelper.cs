/*
 * Runs SQL Server commands in one of two connection modes. Overloads taking a connection string
 * open their own connection and close it before returning, except ExecuteReader, which hands the
 * closing to the reader. Overloads taking a SqlConnection or SqlCommand use the caller's
 * connection and leave it open. Every path builds its command through PrepareCommand and clears
 * the parameters after running, because a SqlParameter can belong to only one collection at a time
 * and adding it to a second command would throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace EvmeRia.Core
{
    /// <summary>
    /// SQL Server 数据访问。参数值为 null 时按 DBNull 发送；执行后参数从命令上取下，可再次使用。
    /// </summary>
    public static class SQLHelper
    {
        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = PrepareCommand(conn, commandType, commandText, commandParameters);
                int result = cmd.ExecuteNonQuery();
                // Output parameter values stay on the caller's SqlParameter objects after Clear,
                // so callers read them from their own array.
                cmd.Parameters.Clear();
                return result;
            }
        }

        /// <summary>
        /// 使用调用方命令的连接和事务
        /// </summary>
        public static int ExecuteNonQuery(SqlCommand transCommand, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // This overload never opens the connection, so transCommand's connection must already
            // be open.
            SqlCommand cmd = PrepareCommand(transCommand.Connection, commandType, commandText, commandParameters);
            // SqlClient refuses to run a command on a connection with a pending local transaction
            // unless the command carries that transaction, so it is copied from transCommand.
            cmd.Transaction = transCommand.Transaction;
            int result = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return result;
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = PrepareCommand(conn, commandType, commandText, commandParameters);
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    // Fill adds one table per result set, so a batch with several selects gives
                    // several tables.
                    da.Fill(ds);
                }
                cmd.Parameters.Clear();
                return ds;
            }
        }

        public static DataTable ExecuteDataTable(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            DataSet ds = ExecuteDataset(connectionString, commandType, commandText, commandParameters);
            // A command that returns no result set, such as a plain update, gives null here rather
            // than an empty table.
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The connection is already open, so the inner overload skips its Open call, and
                // the using block closes the connection once the value is read.
                return ExecuteScalar(conn, commandType, commandText, commandParameters);
            }
        }

        public static object ExecuteScalar(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters);
            // This is the first column of the first row: null when there are no rows, and DBNull
            // when that value is NULL.
            object result = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return result;
        }

        /// <summary>
        /// 读取器关闭时一并关闭它打开的连接
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                conn.Open();
                SqlCommand cmd = PrepareCommand(conn, commandType, commandText, commandParameters);
                // CloseConnection ties the connection to the reader, so the caller must close or
                // dispose the reader or the connection stays open.
                SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                // When Open, preparing or executing fails, no reader exists to close the
                // connection, so it is closed here, and throw keeps the original stack trace.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// 使用调用方的连接，读取器关闭后连接仍由调用方管理
        /// </summary>
        public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            if (connection.State != ConnectionState.Open)
            {
                // The connection is opened here when needed, but this method never closes it, even
                // when it did the opening.
                connection.Open();
            }
            SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters);
            SqlDataReader reader = cmd.ExecuteReader();
            cmd.Parameters.Clear();
            return reader;
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    // Null entries in the array are skipped, so callers can leave optional
                    // parameters as null.
                    if (p == null) continue;
                    // SqlClient leaves out a parameter whose Value is null, and the server then
                    // reports it as not supplied. Only input directions get DBNull, because Output
                    // and ReturnValue values are filled in by the server.
                    if (p.Value == null && (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                    {
                        p.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }
    }
}
