/*
 * Handles a group chat message: records it through the BLL, copies it into a ProtocolA109 reply,
 * and addresses that reply to every group member except the sender.
 */
using System;
using System.Collections.Generic;
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA108:ProtocolToBusiness
    {
        /**
         * 输入 
         *      A108指令协议
         * 输出
         *      ProtocolA109指令协议
         *      BusinessResultModel 处理结果模型
         **/
         public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var sendGroupMsg = (ProtocolA108)p;
            BLL.BLL bll = BLLFactory.createBLL();
            bll.sendGroupMessage(sendGroupMsg.sendUserName, sendGroupMsg.groupId, sendGroupMsg.msg);

            var result = new BusinessResultModel();
            ProtocolA109 sendGroupMsgTo = new ProtocolA109();
            sendGroupMsgTo.msgId = sendGroupMsg.msgId;
            sendGroupMsgTo.messageType  = sendGroupMsg.messageType;
            sendGroupMsgTo.msg = sendGroupMsg.msg;
            sendGroupMsgTo.groupId = sendGroupMsg.groupId;
            sendGroupMsgTo.sendTime = sendGroupMsg.sendTime;
            sendGroupMsgTo.sendUserName = sendGroupMsg.sendUserName;
            sendGroupMsgTo.sendUserNameLength = sendGroupMsg.sendUserNameLength;
            result.resultProtocol = sendGroupMsgTo;
            // to starts empty, so a group whose only member is the sender yields no recipients.
            result.to = new List<string>();
            var members = bll.getGroupMember(sendGroupMsg.groupId);
            foreach(var item in members)
            {
                // Null or empty names are skipped, and the sender is dropped case-insensitively
                // through ToLower; for example, members u1, U2 and an empty name with sender u2
                // give to = [u1]. sendUserName must not be null, because ToLower is called on it
                // for each member.
                if (!string.IsNullOrEmpty(item.userName) && item.userName.ToLower() != sendGroupMsg.sendUserName.ToLower())
                {
                    result.to.Add(item.userName);
                }
            }
            return result;
        }
    }
}
