// Stand-in for the RTX SDK (RTXSAPILib) and the RTX server behind it; compiled into BLL beside the SDK's
// embedded interop types. Users and passwords (Sys_User.Pwd) and discussion groups (GroupBasicInfo) live
// in the stand-in databases; states live in memory, every user offline at start. Once the app object is
// started it listens on ServerIP:ServerPort for RTX users typing UTF-8 lines:
//   msg FROM TO TEXT            a message from RTX user FROM to client user TO
//   group FROM GROUPID TEXT     a message from FROM to a group
//   state USER online|away|offline
// Every IM sent into RTX is written to each connected line client as "msg FROM TO1;TO2 TEXT".
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DbHelper;

namespace RTXSAPILib
{
    /// <summary>
    /// A message from an RTX user; for a group message Receiver holds the group id.
    /// </summary>
    public class RTXSAPIMessage
    {
        public string Sender { get; set; }
        public string Receiver { get; set; }
        public bool IsGroup { get; set; }
        public string Content { get; set; }
    }

    public delegate void _IRTXSAPIObjEvents_OnUserStateChangeEventHandler(string bstrUserName, string bstrState);

    /// <summary>
    /// The connection to the RTX server: users, states, discussion groups and IMs.
    /// </summary>
    public class RTXSAPIRootObj
    {
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();
        private readonly List<StreamWriter> lineClients = new List<StreamWriter>();

        public string ServerIP { get; set; }
        public int ServerPort { get; set; }
        public IRTXSAPIDisGroupManager DisGroupManager { get; } = new RTXSAPIDisGroupManager();

        public RTXSAPIObj CreateAPIObj()
        {
            return new RTXSAPIObj(this);
        }

        public bool VerifyUserPwd(string userName, string pwd)
        {
            object count = OledbHelper.ExecuteScalar(OledbHelper.ConnectionStringSQL, CommandType.Text,
                "select count(*) from Sys_User where UserName=? and Pwd=?",
                new OleDbParameter("@UserName", userName), new OleDbParameter("@Pwd", pwd));
            return Convert.ToInt32(count) > 0;
        }

        /// <summary>
        /// The users in the state ("online", "away"), each followed by ';'.
        /// </summary>
        public string QueryUsersByState(string state)
        {
            lock (states)
            {
                return string.Concat(states.Where(x => x.Value == state).Select(x => x.Key + ";"));
            }
        }

        /// <summary>
        /// Delivers an IM to RTX users; receivers are separated by ';'.
        /// </summary>
        public void SendIM(string sender, string receivers, string content)
        {
            lock (lineClients)
            {
                foreach (StreamWriter writer in lineClients)
                {
                    writer.WriteLine("msg " + sender + " " + receivers + " " + content);
                }
            }
        }

        internal void setState(string userName, string state)
        {
            lock (states)
            {
                states[userName] = state;
            }
        }

        internal void setLineClient(StreamWriter writer, bool connected)
        {
            lock (lineClients)
            {
                if (connected)
                {
                    lineClients.Add(writer);
                }
                else
                {
                    lineClients.Remove(writer);
                }
            }
        }
    }

    /// <summary>
    /// An application registered with the RTX server; StartApp opens the line port.
    /// </summary>
    public class RTXSAPIObj
    {
        private readonly RTXSAPIRootObj root;

        public event _IRTXSAPIObjEvents_OnRecvMessageEventHandler OnRecvMessage;
        public event _IRTXSAPIObjEvents_OnUserStateChangeEventHandler OnUserStateChange;

        internal RTXSAPIObj(RTXSAPIRootObj root)
        {
            this.root = root;
        }

        public void StartApp(RTXSAPI_APP_ACTION action)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(root.ServerIP), root.ServerPort);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            root.setLineClient(writer, true);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    try
                    {
                        handle(line.Split(' ', 4));
                    }
                    catch (Exception e)
                    {
                        writer.WriteLine("error " + e.Message);
                    }
                }
            }
            catch (IOException)
            {
                // the RTX user's connection was reset
            }
            root.setLineClient(writer, false);
            client.Close();
        }

        private void handle(string[] parts)
        {
            switch (parts[0])
            {
                case "msg":
                case "group":
                    RTXSAPIMessage message = new RTXSAPIMessage { Sender = parts[1], Receiver = parts[2], IsGroup = parts[0] == "group", Content = parts[3] };
                    OnRecvMessage(message);
                    break;
                case "state":
                    root.setState(parts[1], parts[2]);
                    OnUserStateChange(parts[1], parts[2]);
                    break;
                default:
                    throw new ArgumentException("unknown line: " + parts[0]);
            }
        }
    }

    /// <summary>
    /// Discussion groups, kept as GroupBasicInfo rows.
    /// </summary>
    public class RTXSAPIDisGroupManager : IRTXSAPIDisGroupManager
    {
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Adds a group with the next free id, versions 1 and the creation time in Unix seconds.
        /// </summary>
        public int AddDisGroup(string bstrDisGrpName)
        {
            lock (syncRoot)
            {
                object max = OledbHelper.ExecuteScalar(OledbHelper.GroupConnectionStringSQL, CommandType.Text, "select max(GroupID) from GroupBasicInfo");
                int groupId = (max == null || max == DBNull.Value ? 0 : Convert.ToInt32(max)) + 1;
                OledbHelper.ExecuteScalar(OledbHelper.GroupConnectionStringSQL, CommandType.Text,
                    "insert into GroupBasicInfo (GroupID,GroupName,BasicInfoVer,UserListVer,GroupDescription,CreateTime) values (?,?,1,1,'',?)",
                    new OleDbParameter("@GroupID", groupId), new OleDbParameter("@GroupName", bstrDisGrpName),
                    new OleDbParameter("@CreateTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
                return groupId;
            }
        }
    }
}
