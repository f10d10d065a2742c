using System.Net;
using System.Net.Sockets;

namespace Communication
{
    /// <summary>
    /// Accepts clients on a port; each gets its own Connect.
    /// </summary>
    public class ConnectListener
    {
        private readonly TcpListener listener;

        public ConnectListener(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
        }

        public EndPoint start()
        {
            listener.Start();
            return listener.LocalEndpoint;
        }

        /// <summary>
        /// Accepts clients until the process ends.
        /// </summary>
        public void run()
        {
            while (true)
            {
                new Connect(listener.AcceptTcpClient()).start();
            }
        }
    }
}
