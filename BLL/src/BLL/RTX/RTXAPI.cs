/*
 * Wraps the RTX SDK root object for verifying passwords, sending instant messages, querying users
 * by state and creating discussion groups, reaching the server set by the RTXServerIP and
 * RTXServerPort app settings. Incoming traffic needs StatrServer, which creates the application
 * object and subscribes to its message and state events. Received messages and state changes are
 * turned into Msg lists and state bytes, then raised through the three public events. Outgoing
 * messages flatten a Msg list into one string before it is passed to SendIM.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Models;
using RTXSAPILib;

namespace BLL.RTX
{
    /// <summary>
    /// The RTX server through its SDK: login, states, groups, messages in and out.
    /// </summary>
    public class RTXAPI
    {
        /// <summary>
        /// Both events carry the raw sender and receiver strings from the SDK together with a list
        /// that holds the whole content as one Msg.
        /// </summary>
        public delegate void RTXNewMessageDelegate(string sender, string receive, List<Msg> mList);
        public delegate void RTXStateChangeNotice(string userName, byte loginState, byte loginMode);

        /// <summary>
        /// 收到RTX消息
        /// </summary>
        public event RTXNewMessageDelegate rtxNewMessage;
        /// <summary>
        /// 收到RTX群消息; receive is the group id as text.
        /// </summary>
        public event RTXNewMessageDelegate rtxNewGroupMessage;
        /// <summary>
        /// RTX用户状态改变
        /// </summary>
        public event RTXStateChangeNotice rtxStateChangeNotice;

        private readonly RTXSAPIRootObj rootObj;
        /// <summary>
        /// Stays null until StatrServer runs, so no messages or state changes are raised before
        /// then.
        /// </summary>
        private RTXSAPIObj appObj;

        public RTXAPI()
        {
            rootObj = new RTXSAPIRootObj();
            rootObj.ServerIP = ConfigurationManager.AppSettings["RTXServerIP"];
            // Convert.ToInt32 returns 0 when the setting is missing, and throws when the setting
            // is not a number.
            rootObj.ServerPort = Convert.ToInt32(ConfigurationManager.AppSettings["RTXServerPort"]);
        }

        /// <summary>
        /// 启动RTX应用，接收RTX消息和状态
        /// </summary>
        public void StatrServer()
        {
            // Both handlers are attached before StartApp, so events that arrive once the app
            // starts are not missed.
            appObj = rootObj.CreateAPIObj();
            appObj.OnRecvMessage += new _IRTXSAPIObjEvents_OnRecvMessageEventHandler(recvMessage);
            appObj.OnUserStateChange += new _IRTXSAPIObjEvents_OnUserStateChangeEventHandler(userStateChange);
            appObj.StartApp(RTXSAPI_APP_ACTION.AA_DISTILL);
        }

        private void recvMessage(RTXSAPIMessage message)
        {
            List<Msg> mList = new List<Msg> { new Msg { content = message.Content } };
            if (message.IsGroup)
            {
                // For a group message, Receiver carries the group id as text and is passed on
                // unchanged.
                rtxNewGroupMessage(message.Sender, message.Receiver, mList);
            }
            else
            {
                rtxNewMessage(message.Sender, message.Receiver, mList);
            }
        }

        /// <summary>
        /// online 1, away 2, offline 0; login mode 0x10.
        /// </summary>
        private void userStateChange(string userName, string state)
        {
            // Any state other than "online" or "away" maps to 0; for example "offline" gives 0x00
            // and "away" gives 0x02.
            byte loginState = (byte)(state == "online" ? 0x01 : state == "away" ? 0x02 : 0x00);
            rtxStateChangeNotice(userName, loginState, 0x10);
        }

        public bool login(string userName, string pwd)
        {
            return rootObj.VerifyUserPwd(userName, pwd);
        }

        public void sendRTXMessage(string sender, string receive, List<Msg> mList)
        {
            // Parts are joined with no separator, so contents "ab" and "cd" are sent as "abcd".
            rootObj.SendIM(sender, receive, string.Concat(mList.Select(x => x.content)));
        }

        /// <summary>
        /// Sends the message to every member of the group but the sender.
        /// </summary>
        public void sendRTXGroupMessage(string sender, Group group, List<GroupMember> members, List<Msg> mList)
        {
            // The sender is compared case-insensitively, so members alice, Bob and carol with
            // sender "bob" are sent to "alice;carol".
            var receivers = members.Where(x => x.userName.ToLower() != sender.ToLower()).Select(x => x.userName);
            rootObj.SendIM(sender, string.Join(";", receivers), string.Concat(mList.Select(x => x.content)));
        }

        /// <summary>
        /// 按状态查询用户 ("online", "away"): names separated by ';'.
        /// </summary>
        public string queryUsersByState(string state)
        {
            return rootObj.QueryUsersByState(state);
        }

        public int createGroup(string groupName)
        {
            IRTXSAPIDisGroupManager groupManager = rootObj.DisGroupManager;
            return groupManager.AddDisGroup(groupName);
        }
    }
}
