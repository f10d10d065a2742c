using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using BLL;
using Microsoft.Data.Sqlite;

namespace Tests
{
    /// <summary>
    /// Seeds the stand-in databases from stubs/*.sql and starts the RTX side once per test run.
    /// </summary>
    public static class TestServer
    {
        private static readonly object syncRoot = new object();
        private static bool started;

        public static void Start()
        {
            lock (syncRoot)
            {
                if (started)
                {
                    return;
                }
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                Sql("rtx.db", File.ReadAllText("rtx.sql"), true);
                Sql("group.db", File.ReadAllText("group.sql"), true);
                BLL.BLL bll = BLLFactory.createBLL();
                bll.newMessage += (s, r, m) => { };
                bll.newGroupMessage += (s, r, m) => { };
                bll.stateChange += (u, s, m) => { };
                bll.startThirdImSever();
                started = true;
            }
        }

        public static void Sql(string db, string sql, bool fresh = false)
        {
            if (fresh)
            {
                File.Delete(db);
            }
            using (var connection = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A line client of the RTX stand-in, as an RTX user types.
        /// </summary>
        public static StreamWriter RtxUser(out StreamReader reader)
        {
            var client = new TcpClient("127.0.0.1", 18100);
            client.ReceiveTimeout = 5000;
            reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            return new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }
    }
}
