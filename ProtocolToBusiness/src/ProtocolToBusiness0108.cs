/*
 * Handles a one-to-one chat message: passes sender, receiver and text to the BLL, then builds a
 * Protocol0109 copy of the message addressed to the receiver.
 */
using System.Collections.Generic;
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0108:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0108指令协议
         * 输出
         *      Protocol0109指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var sendMsg = (Protocol0108)p;
            BLL.BLL bll = BLLFactory.createBLL();
            // The BLL call comes first, so the reply is built only if that call returns without
            // throwing.
            bll.sendMessage(sendMsg.sendUserName, sendMsg.receiveUserName, sendMsg.msg);

            var result = new BusinessResultModel();
            Protocol0109 sendMsgTo = new Protocol0109();
            sendMsgTo.msgId = sendMsg.msgId;
            sendMsgTo.messageType = sendMsg.messageType;
            sendMsgTo.msg = sendMsg.msg;
            sendMsgTo.receiveUserName = sendMsg.receiveUserName;
            sendMsgTo.receiveUserNameLength = sendMsg.receiveUserNameLength;
            sendMsgTo.sendTime = sendMsg.sendTime;
            sendMsgTo.sendUserName = sendMsg.sendUserName;
            sendMsgTo.sendUserNameLength = sendMsg.sendUserNameLength;
            
            result.resultProtocol = sendMsgTo;
            // Unlike most handlers here, this one fills to; its single entry is the receiver name
            // as sent, and the length fields are copied rather than recomputed.
            result.to = new List<string>();
            result.to.Add(sendMsg.receiveUserName);
            return result;

        }
    }
}
