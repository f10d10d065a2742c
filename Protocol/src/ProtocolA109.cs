/*
 * Encodes a group chat message: a 16-byte message id, the sender name with a two-byte length, a
 * four-byte group id, a four-byte send time, a type byte, then the message list as JSON text. The
 * JSON has no length prefix and comes last, so it takes up the rest of the payload.
 * sendUserNameLength is refreshed from the name on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Protocol
{
    public class ProtocolA109 : Protocol
    {
        /// <summary>
        /// 消息id
        /// </summary>
        public Guid msgId { get; set; }
        /// <summary>
        /// 源用户账号长度
        /// </summary>
        public ushort sendUserNameLength { get; set; }
        /// <summary>
        /// 源用户账号
        /// </summary>
        public string sendUserName { get; set; }
        /// <summary>
        /// 目的群ID
        /// </summary>
        public uint groupId { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>        
        public uint sendTime { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public byte messageType { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public List<Msg> msg { get; set; }

        public ProtocolA109()
        {
            cmd = 0xA109;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            //消息id
            protocolList.AddRange(msgId.ToByteArray());
            //用户名长度
            byte[] sendUserNameBytes = Encoding.UTF8.GetBytes(sendUserName);
            // For sender "bob", the fixed part is 16 + 2 + 3 + 4 + 4 + 1 = 30 bytes before the
            // JSON starts.
            sendUserNameLength = (ushort)sendUserNameBytes.Length;
            protocolList.AddRange(BitConverter.GetBytes(sendUserNameLength));
            //用户名
            protocolList.AddRange(sendUserNameBytes);
            //目的群ID
            protocolList.AddRange(BitConverter.GetBytes(groupId));
            //发送时间
            protocolList.AddRange(BitConverter.GetBytes(sendTime));
            //聊天类型
            protocolList.Add(messageType);

            // Json.NET writes the list as one JSON array, and a null msg list becomes the text
            // null. sendUserName above must be non-null for GetBytes.
            string msgJson = JsonConvert.SerializeObject(msg);
            byte[] msgBytes = Encoding.UTF8.GetBytes(msgJson);
            protocolList.AddRange(msgBytes);
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
