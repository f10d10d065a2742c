using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace DbHelper
{
    /// <summary>
    /// OLE DB queries on RTX's organisation and group databases.
    /// </summary>
    public class OledbHelper
    {
        /// <summary>
        /// RTX组织架构数据库
        /// </summary>
        public static string ConnectionStringSQL
        {
            get { return ConfigurationManager.AppSettings["ConnectionStringSQL"]; }
        }

        /// <summary>
        /// RTX群数据库
        /// </summary>
        public static string GroupConnectionStringSQL
        {
            get { return ConfigurationManager.AppSettings["GroupConnectionStringSQL"]; }
        }

        /// <summary>
        /// The rows the query reads, in a table named tableName.
        /// </summary>
        public static DataSet ExecuteDataSet(string connectionString, CommandType type, string sql, string tableName, params OleDbParameter[] parms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                DataSet ds = new DataSet();
                new OleDbDataAdapter(createCommand(connection, type, sql, parms)).Fill(ds, tableName);
                return ds;
            }
        }

        /// <summary>
        /// The first column of the first row, or null when there is none.
        /// </summary>
        public static object ExecuteScalar(string connectionString, CommandType type, string sql, params OleDbParameter[] parms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                return createCommand(connection, type, sql, parms).ExecuteScalar();
            }
        }

        private static OleDbCommand createCommand(OleDbConnection connection, CommandType type, string sql, OleDbParameter[] parms)
        {
            connection.Open();
            OleDbCommand command = new OleDbCommand(sql, connection);
            command.CommandType = type;
            command.Parameters.AddRange(parms);
            return command;
        }
    }
}
