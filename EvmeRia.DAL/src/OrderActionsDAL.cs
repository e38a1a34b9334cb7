/*
 * Writes one order-action record into a table whose name is assembled at run time, using the order
 * connection string. The table name combines a value chosen by the action's year, the configured
 * table prefix and a value derived from the site ID, so the target table depends on both. Any
 * exception is logged with the SQL text and reported as false instead of being thrown.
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
	/// 数据访问类:OrderActionsDAL
	/// </summary>
	public class OrderActionsDAL
	{
        /// <summary>
        /// Callers reach this class through this property, which returns the instance supplied by
        /// DALFactory rather than one built with the public constructor.
        /// </summary>
        public static OrderActionsDAL Instance
        {
            get { return DALFactory<OrderActionsDAL>.Instance; }
        }

		public OrderActionsDAL()
		{}
        #region  BasicMethod

        #region  ExtensionMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(EvmeRia.Core.OrderActionsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The format arguments are placed out of order: {2} (picked by the action year) comes
            // first, then {0} (the prefix), the fixed OrderActions, then {1} (from the site ID).
            // With arguments P, T and Y the text starts "insert into YPOrderActionsT(". ActionTime
            // must be set before calling, because its year shapes the table name.
            strSql.AppendFormat("insert into {2}{0}OrderActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, EvmeRia.Core.GeneralRoute.GetTableNumBySiteId(model.SiteID), ConfigHelper.GetKu(model.ActionTime.Year));
            strSql.Append("ACode,AgentsId,SiteID,OSN,RealName,ExpressNo,ExpressName,ActionType,ActionDes,ActionTime)");
            strSql.Append(" values (");
            strSql.Append("@ACode,@AgentsId,@SiteID,@OSN,@RealName,@ExpressNo,@ExpressName,@ActionType,@ActionDes,@ActionTime)");
            SqlParameter[] parameters = {
					new SqlParameter("@ACode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@RealName", SqlDbType.NVarChar,10),
					new SqlParameter("@ExpressNo", SqlDbType.NVarChar,30),
					new SqlParameter("@ExpressName", SqlDbType.NVarChar,20),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250),
					new SqlParameter("@ActionTime", SqlDbType.DateTime)};
            // Each index must match the parameter declared at the same position above, or a value
            // is bound to the wrong column.
            parameters[0].Value = model.ACode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteID;
            parameters[3].Value = model.OSN;
            parameters[4].Value = model.RealName;
            parameters[5].Value = model.ExpressNo;
            parameters[6].Value = model.ExpressName;
            parameters[7].Value = model.ActionType;
            parameters[8].Value = model.ActionDes;
            parameters[9].Value = model.ActionTime;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Success means the insert reported at least one affected row.
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Only the SQL text is logged, not the parameter values.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }
        #endregion  ExtensionMethod
        #endregion  BasicMethod

	}
}
