/*
 * Chat sync message 0xA108, laid out as a 16-byte message Guid, a 2-byte sender name length, the
 * UTF-8 name, a 4-byte group id, a 4-byte send time, a one-byte message type, and then the Msg
 * list as JSON to the end of the body. decode moves an index through these fields in order and
 * encode writes them in the same order, so a change to one side needs the same change on the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using System.Linq;
using Newtonsoft.Json;
using Models;

namespace Protocol
{
    /// <summary>
    /// 聊天消息同步（服务端->客户端）
    /// msg_id固定16字节+发送人名称长（固定2字节）+发送人名称（不定长度）+群id（固定4字节）+发送时间（固定4字节）+消发送消号类型（固定1字节）+消息体（不定长度）
    /// </summary>
    public class ProtocolA108 : Protocol
    {
        public Guid msgId { get; set; }
        public UInt16 sendUserNameLength { get; set; }
        public string sendUserName { get; set; }
        public UInt32 groupId { get; set; }
        public UInt32 sendTime { get; set; }
        public byte messageType { get; set; }
        public List<Msg> msg { get; set; }
        public ProtocolA108()
        {
            this.cmd = 0xA108; this.ack = 0xff;
        }
        public override void decode(byte[] data)
        {
            int index = 0;
            byte[] msgIdBytes = data.Skip(index).Take(16).ToArray();
            this.msgId = new Guid(msgIdBytes);
            index += 16;
            this.sendUserNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            this.sendUserName = Encoding.UTF8.GetString(data.Skip(index).Take(this.sendUserNameLength).ToArray());
            // With a 4-byte name, the group id sits at offset 22, the send time at 26 and the type
            // at 30, and the JSON starts at 31.
            index += this.sendUserNameLength;
            this.groupId = BitConverter.ToUInt32(data.Skip(index).Take(4).ToArray(), 0);
            index += 4;
            this.sendTime = BitConverter.ToUInt32(data.Skip(index).Take(4).ToArray(), 0);
            index += 4;
            this.messageType = data.Skip(index).Take(1).ToArray()[0];
            index += 1;

            string msgJson = Encoding.UTF8.GetString(data.Skip(index).Take(data.Length - index).ToArray());
            this.msg = JsonConvert.DeserializeObject<List<Msg>>(msgJson);
        }
        public override byte[] encode()
        {
            List<byte> data = new List<byte>();
            byte[] msgId = this.msgId.ToByteArray();
            data.AddRange(msgId);
            byte[] senderName = Encoding.UTF8.GetBytes(this.sendUserName);
            // The length is recomputed from the encoded bytes, not the character count, so any
            // value set beforehand is overwritten; for example, a two-character Chinese name gives
            // 6.
            this.sendUserNameLength = (UInt16)senderName.Length;
            data.AddRange(BitConverter.GetBytes(this.sendUserNameLength));
            data.AddRange(senderName);
            data.AddRange(BitConverter.GetBytes(this.groupId));
            data.AddRange(BitConverter.GetBytes(sendTime));
            data.Add(this.messageType);
            string msgJson = JsonConvert.SerializeObject(this.msg);
            byte[] msg = Encoding.UTF8.GetBytes(msgJson);
            data.AddRange(msg);
            return data.ToArray();
        }
    }
}
