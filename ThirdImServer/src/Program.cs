using System;
using System.Configuration;
using Communication;

namespace ThirdImServer
{
    public class Program
    {
        /// <summary>
        /// Starts the RTX side, then serves clients on ServerPort until the process ends.
        /// </summary>
        public static void Main(string[] args)
        {
            ThirdImServer server = ThirdImServer.globalThirdImServer();
            server.bll.startThirdImSever();
            ConnectListener listener = new ConnectListener(Convert.ToInt32(ConfigurationManager.AppSettings["ServerPort"]));
            Console.WriteLine("ThirdImServer listening on " + listener.start());
            listener.run();
        }
    }
}
