/*
 * Answers a heartbeat request with an empty Protocol1001 and never reads the request object.
 */
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness1000:ProtocolToBusiness
    {
        /**
         * 输入 
         *      1000指令协议
         * 输出
         *      Protocol1001指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var result = new BusinessResultModel();
            // No fields are set, so the acknowledgement carries only Protocol1001's defaults.
            Protocol1001 heartbeatAck = new Protocol1001();
            
            result.resultProtocol = heartbeatAck;
            return result;
        }
    }
}
