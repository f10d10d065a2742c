/*
 * Encodes a one-to-one chat message. It writes a 16-byte message id, the sender and receiver names
 * each with a two-byte length, a four-byte send time, a type byte, and the message parts
 * serialized as JSON. The JSON carries no length prefix and is written last, so it fills the rest
 * of the payload. Both name lengths are recomputed on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;
using Newtonsoft.Json;

namespace Protocol
{
    public class Protocol0109 : Protocol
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
        /// 目的账号长度
        /// </summary>
        public ushort receiveUserNameLength { get; set; }
        /// <summary>
        /// 目的账号
        /// </summary>
        public string receiveUserName { get; set; }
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

        public Protocol0109()
        {
            cmd = 0x0109;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            // Guid.ToByteArray uses the Guid layout in which the first three groups are
            // little-endian. A reader rebuilds the id the same way with new Guid(bytes).
            protocolList.AddRange(msgId.ToByteArray());
            // sendUserName and receiveUserName must both be non-null, since GetBytes throws on
            // null.
            byte[] sendUserNameBytes = Encoding.UTF8.GetBytes(sendUserName);
            sendUserNameLength = (ushort)sendUserNameBytes.Length;
            protocolList.AddRange(BitConverter.GetBytes(sendUserNameLength));
            protocolList.AddRange(sendUserNameBytes);
            byte[] receiveUserNameByte = Encoding.UTF8.GetBytes(receiveUserName);
            receiveUserNameLength = (ushort)receiveUserNameByte.Length;
            protocolList.AddRange(BitConverter.GetBytes(receiveUserNameLength));
            protocolList.AddRange(receiveUserNameByte);
            protocolList.AddRange(BitConverter.GetBytes(sendTime));
            protocolList.Add(messageType);
            // Json.NET serializes the whole Msg list as one JSON array; a null list becomes the
            // text null.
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
