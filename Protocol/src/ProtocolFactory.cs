/*
 * Builds the message for a received command by turning cmd into four uppercase hex digits and
 * creating the class of that name by reflection; for example, 0xA108 becomes Protocol.ProtocolA108
 * and 6 becomes Protocol.Protocol0006.
 */
using System;
using System.Reflection;
namespace Protocol
{
    public class ProtocolFactory
    {
        public Protocol encodeProtocol(byte[] bodyData, UInt16 cmd, byte ack)
        {
            string hexCmd = string.Format("{0:X4}", cmd);
            string ClassName = "Protocol.Protocol" + hexCmd;
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            // CreateInstance returns null for an unknown name, so an unmatched command yields
            // null; a matched type needs a parameterless constructor.
            object o = execAssembly.CreateInstance(ClassName);
            if (o != null)
            {
                Protocol pro = o as Protocol;
                pro.decode(bodyData);
                pro.cmd = cmd;
                pro.ack = ack;
                return pro;
            }
            return null;
        }
    }
}
