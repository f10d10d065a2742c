/*
 * Builds the login reply body: one result byte, the message with a length prefix, then the server
 * IP with a length prefix and the port. encode writes the computed lengths into msgLength and
 * fileServerIpLength as it goes, so those properties hold the sent values only after encode has
 * run. decode leaves the object unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;

namespace Protocol
{
    public class Protocol0003 : Protocol
    {
        /// <summary>
        /// 登录结果
        /// </summary>
        public byte loginResult { get; set; }
        /// <summary>
        /// 消息长度
        /// </summary>
        public ushort msgLength { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 服务器IP长度
        /// </summary>
        public ushort fileServerIpLength { get; set; }
        /// <summary>
        /// 服务器端口
        /// </summary>
        public ushort fileServerPort { get; set; }
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string fileServerIp { get; set; }

        public Protocol0003()
        {
            cmd = 0x0003;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            //服务端返回结果
            protocolList.Add(loginResult);
            // A null msg is sent as a zero length with no text, so the IP field that follows still
            // starts where a reader expects it.
            if (msg != null)
            {
                byte[] msgBytes = Encoding.UTF8.GetBytes(msg);
                msgLength = (ushort)msgBytes.Length;
                //消息长度
                protocolList.AddRange(ByteHelper.intToByte(msgLength));
                //消息内容
                protocolList.AddRange(msgBytes);
            }
            else
            {
                msgLength = 0;
                //消息长度
                protocolList.AddRange(ByteHelper.intToByte(msgLength));
            }
            //服务器ip
            byte[] fileServerIpBytes = Encoding.UTF8.GetBytes(fileServerIp);
            // fileServerIp must not be null here, since Encoding.UTF8.GetBytes throws on a null
            // string.
            fileServerIpLength = (ushort)fileServerIpBytes.Length;
            // BitConverter writes the two-byte length in the machine's byte order, which is
            // little-endian on usual hardware. The two-byte port follows the IP text.
            protocolList.AddRange(BitConverter.GetBytes(fileServerIpLength));
            protocolList.AddRange(fileServerIpBytes);
            //服务器端口
            protocolList.AddRange(BitConverter.GetBytes(fileServerPort));
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
