/*
 * Encodes a status reply: the state byte, then describe as UTF-8 bytes with no length before them.
 * The text therefore ends where the payload ends. A null describe makes GetBytes throw, and decode
 * does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Protocol
{
    public class ProtocolA013 : Protocol
    {
        /// <summary>
        /// 状态
        /// </summary>
        public byte state { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string describe { get; set; }

        public ProtocolA013()
        {
            cmd = 0xA013;
            ack = 0xFF;
        }

        public override byte[] encode()
        {
            List<byte> protocolList = new List<byte>();
            protocolList.Add(this.state);
            protocolList.AddRange(Encoding.UTF8.GetBytes(this.describe));
            return protocolList.ToArray();
        }

        public override void decode(byte[] data)
        {
        }
    }
}
