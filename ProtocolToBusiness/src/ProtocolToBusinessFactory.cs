/*
 * Dispatches a protocol to its handler by building the class name from the command number and
 * creating that class through reflection.
 */
using System;
using System.Reflection;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessFactory
    {
        public BusinessResultModel decodeProtocolToBusinessFactory(Protocol.Protocol p)
        {
            // X4 gives at least four uppercase hex digits: cmd 0xA108 becomes A108, and cmd 2
            // becomes 0002.
            string tcmd = String.Format("{0:X4}", p.cmd);
            string ptbStr = "ProtocolToBusiness.ProtocolToBusiness" + tcmd;
            Assembly asm = Assembly.GetExecutingAssembly();
            // Only this assembly is searched; an unknown name yields null, which the method
            // returns as its result.
            object obj = asm.CreateInstance(ptbStr); //反射机制生成ProtocolToBusiness对象         
            if (obj != null) //程序集，生成ProtocolToBusiness特定对象（类型与指令）
            {
                ProtocolToBusiness ptb = (ProtocolToBusiness)obj;
                return ptb.decodeProtocolToBusiness(p);
            }
            return null;
        }
    }
}
