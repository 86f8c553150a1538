/*
 * Runs a stored procedure against the ManageDbContext connection string. The first column of the
 * first row is reduced to an int through Utils.ObjToInt. The connection is opened only after all
 * parameters are attached and is disposed when the call returns.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Manage.Core.Common;

namespace Manage.Core
{
    /// <summary>
    /// 数据库访问帮助类，连接字符串为 Web.config 中的 ManageDbContext
    /// </summary>
    public class HelperSQL
    {
        public static string ConnectionString
        {
            // The config entry is read on every access. If the entry is missing, this line fails
            // with a null reference.
            get { return ConfigurationManager.ConnectionStrings["ManageDbContext"].ConnectionString; }
        }

        /// <summary>
        /// 执行存储过程，返回结果集第一行第一列的整数值（无结果为0）
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="parameters">存储过程参数</param>
        public static int RunProcedureInt(string storedProcName, IDataParameter[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(storedProcName, connection) { CommandType = CommandType.StoredProcedure })
            {
                // A null parameters array throws here, before any connection is opened.
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
                connection.Open();
                // A null result, DBNull or non-numeric text becomes 0. Decimal values are
                // truncated.
                return Utils.ObjToInt(command.ExecuteScalar(), 0);
            }
        }
    }
}
