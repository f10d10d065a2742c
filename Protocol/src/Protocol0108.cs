/*
 * Decodes a one-to-one chat message body into its message id, sender, receiver, send time, type
 * and message parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;
using Newtonsoft.Json;

namespace Protocol
{
    /// <summary>
    /// 单聊消息（客户端->服务端）, laid out as Protocol0109: message id, sender, receiver, send time,
    /// type, then the JSON list of Msg to the end.
    /// </summary>
    public class Protocol0108 : Protocol
    {
        public Guid msgId { get; set; }
        public ushort sendUserNameLength { get; set; }
        public string sendUserName { get; set; }
        public ushort receiveUserNameLength { get; set; }
        public string receiveUserName { get; set; }
        public uint sendTime { get; set; }
        public byte messageType { get; set; }
        public List<Msg> msg { get; set; }

        public Protocol0108()
        {
            cmd = 0x0108;
            ack = 0xFF;
        }

        public override void decode(byte[] data)
        {
            int index = 0;
            // Guid's byte-array constructor needs exactly 16 bytes and throws on a shorter body.
            msgId = new Guid(data.Skip(index).Take(16).ToArray());
            index += 16;
            sendUserNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            sendUserName = Encoding.UTF8.GetString(data.Skip(index).Take(sendUserNameLength).ToArray());
            index += sendUserNameLength;
            receiveUserNameLength = BitConverter.ToUInt16(data.Skip(index).Take(2).ToArray(), 0);
            index += 2;
            receiveUserName = Encoding.UTF8.GetString(data.Skip(index).Take(receiveUserNameLength).ToArray());
            index += receiveUserNameLength;
            // Offsets depend on the name lengths; with sender "ab" and receiver "cd", sendTime
            // starts at 16+2+2+2+2 = 24, the type byte at 28, and the JSON at 29.
            sendTime = BitConverter.ToUInt32(data.Skip(index).Take(4).ToArray(), 0);
            index += 4;
            // Indexing throws when the body ends before the type byte.
            messageType = data[index];
            index += 1;
            // Every byte after the type byte is taken as UTF-8 JSON, for example
            // [{"content":"hi"}], which gives one Msg.
            msg = JsonConvert.DeserializeObject<List<Msg>>(Encoding.UTF8.GetString(data.Skip(index).ToArray()));
        }
    }
}
