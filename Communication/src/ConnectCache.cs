using System;
using System.Collections.Generic;
using System.Linq;

namespace Communication
{
    /// <summary>
    /// Process-wide list of the connected clients. Lock connectArray around its use.
    /// </summary>
    public class ConnectCache
    {
        private static object _lock = new object();
        private static ConnectCache instance;

        private ConnectCache()
        {
            connectArray = new List<ConnectModel>();
        }

        public static ConnectCache globalConnectCache()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ConnectCache();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 客户端连接
        /// </summary>
        public List<ConnectModel> connectArray;

        /// <summary>
        /// The connections that match, copied under the lock.
        /// </summary>
        public List<ConnectModel> getConnects(Func<ConnectModel, bool> match)
        {
            lock (connectArray)
            {
                return connectArray.Where(match).ToList();
            }
        }
    }

    /// <summary>
    /// One client connection and the user who logged in on it (null until then).
    /// </summary>
    public class ConnectModel
    {
        public string userName { get; set; }
        public Connect connect { get; set; }
    }
}
