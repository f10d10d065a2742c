/*
 * Relays events raised by the business layer to connected clients. A single lazily created
 * instance subscribes to the layer's newMessage, newGroupMessage and stateChange events when it is
 * constructed. Each handler builds one protocol packet and sends it to the matching connections it
 * finds in the shared ConnectCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL;
using Communication;
using Models;
using Protocol;

namespace ThirdImServer
{
    public class ThirdImServer
    {
        private static object _lock = new object();
        private static ThirdImServer instance;
        public static ThirdImServer globalThirdImServer()
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both saw null from building two instances.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new ThirdImServer();
                    }
                }
            }
            return instance;
        }


        /// <summary>
        /// The field initializer runs before the constructor body, so bll already exists when the
        /// handlers subscribe.
        /// </summary>
        public BLL.BLL bll = BLL.BLLFactory.createBLL();
        public ThirdImServer()
        {
            bll.newMessage += newMessage;
            bll.newGroupMessage += newGroupMessage;
            bll.stateChange += stateChange;
        }
        public void newMessage(string sender, string receive, List<Models.Msg> mList)
        {
            ConnectCache connectCache = ConnectCache.globalConnectCache();
            // Only the first connection whose userName matches receive exactly (case-sensitive)
            // gets the packet. If the receiver has no connection, the message is dropped.
            var connectModel = connectCache.getConnects(x => x.userName == receive).FirstOrDefault();
            if (connectModel != null)
            {
                Protocol.Protocol0109 p = new Protocol.Protocol0109();
                p.sendUserName = sender;
                p.receiveUserName = receive;
                // Seconds since 1970-01-01 UTC, truncated to whole seconds; overflows UInt32 past
                // 2106.
                p.sendTime = Convert.ToUInt32((DateTime.UtcNow - Convert.ToDateTime("1970-01-01")).TotalSeconds);
                p.msgId = Guid.NewGuid();
                p.msg = mList;
                connectModel.connect.sendProtocol(p);
            }
         }

        /// <summary>
        /// A group message from RTX goes to the group's connected members but the sender.
        /// </summary>
        public void newGroupMessage(string sender, string receive, List<Models.Msg> mList)
        {
            // receive carries the group id as decimal text; non-numeric or out-of-range text makes
            // Convert.ToUInt32 throw.
            uint groupId = Convert.ToUInt32(receive);
            // The sender is excluded case-insensitively, so sender "bob" removes "Bob". The
            // Contains test below still matches member names case-sensitively.
            List<string> members = bll.getGroupMember(groupId).Select(x => x.userName).Where(x => x.ToLower() != sender.ToLower()).ToList();
            Protocol.ProtocolA109 p = new Protocol.ProtocolA109();
            p.sendUserName = sender;
            p.groupId = groupId;
            p.sendTime = Convert.ToUInt32((DateTime.UtcNow - Convert.ToDateTime("1970-01-01")).TotalSeconds);
            p.msgId = Guid.NewGuid();
            p.msg = mList;
            // Unlike newMessage, every connection of every listed member receives the same packet
            // instance.
            foreach (ConnectModel connectModel in ConnectCache.globalConnectCache().getConnects(x => members.Contains(x.userName)))
            {
                connectModel.connect.sendProtocol(p);
            }
        }

        /// <summary>
        /// A state change from RTX goes as 0005, holding that one user, to every logged-in connection.
        /// </summary>
        public void stateChange(string userName, byte loginState, byte loginMode)
        {
            Protocol.Protocol0005 p = new Protocol.Protocol0005();
            p.users = new List<UserState> { new UserState { userName = userName, loginState = loginState, loginMode = loginMode } };
            // A non-null userName marks a logged-in connection. This includes the user whose state
            // changed.
            foreach (ConnectModel connectModel in ConnectCache.globalConnectCache().getConnects(x => x.userName != null))
            {
                connectModel.connect.sendProtocol(p);
            }
        }
    }
}
