/*
 * Prepares the server for tests: Start, guarded by a lock and a flag, rebuilds two SQLite files
 * from scripts, runs the server's Main on a background thread, then polls port 18101 until it
 * connects. RtxUser opens a UTF-8 line client on port 18100.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace Tests
{
    /// <summary>
    /// Seeds the stand-in databases from stubs/*.sql and starts the server (Program.Main) once per test run.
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
                // The relative .sql and .db paths resolve here, so this must precede seeding.
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                Sql("rtx.db", File.ReadAllText("rtx.sql"), true);
                Sql("group.db", File.ReadAllText("group.sql"), true);
                new Thread(() => ThirdImServer.Program.Main(new string[0])) { IsBackground = true }.Start();
                // Up to 100 tries 100 ms apart, about 10 seconds; if none connects, started stays
                // false and Start returns without throwing.
                for (int i = 0; i < 100 && !started; i++)
                {
                    try
                    {
                        new TcpClient("127.0.0.1", 18101).Close();
                        started = true;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public static void Sql(string db, string sql, bool fresh = false)
        {
            if (fresh)
            {
                // Deleting first lets the script build its schema on an empty database.
                File.Delete(db);
            }
            // Without pooling, closing releases the file, so a later fresh call can delete it.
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
            // No BOM, "\n" endings and AutoFlush send each line at once.
            return new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }
    }
}
