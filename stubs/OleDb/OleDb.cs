// Stand-in for System.Data.OleDb, which runs on Windows only: the members that DbHelper calls, handed on
// to Microsoft.Data.Sqlite. The database is the file named by the connection string's Data Source;
// '?' parameters are bound by position, and Jet's [Table.Column] is read as Table.[Column].
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection connection;

        public OleDbConnection(string connectionString)
        {
            var oleDb = new DbConnectionStringBuilder { ConnectionString = connectionString };
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)oleDb["Data Source"] }.ToString());
        }

        public void Open()
        {
            connection.Open();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class OleDbCommand
    {
        private readonly string commandText;
        private readonly OleDbConnection connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            commandText = cmdText;
            this.connection = connection;
        }

        public CommandType CommandType { get; set; }
        public List<OleDbParameter> Parameters { get; } = new List<OleDbParameter>();

        /// <summary>
        /// The SQLite command: each '?' becomes @p0, @p1, ... bound to Parameters in order.
        /// </summary>
        internal SqliteCommand toSqlite()
        {
            int index = 0;
            string sql = Regex.Replace(commandText, @"\[(\w+)\.(\w+)\]", "$1.[$2]");
            sql = Regex.Replace(sql, @"\?", m => "@p" + index++);
            SqliteCommand command = connection.connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < Parameters.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
            }
            return command;
        }

        public object ExecuteScalar()
        {
            return toSqlite().ExecuteScalar();
        }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        /// <summary>
        /// Adds a table named srcTable holding every row the command reads; returns the row count.
        /// </summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            DataTable table = dataSet.Tables.Add(srcTable);
            using (SqliteDataReader reader = selectCommand.toSqlite().ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), typeof(object));
                }
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table.Rows.Count;
        }
    }
}
