/*
 * Answers a token request by echoing the user name with result code 255.
 */
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness1002:ProtocolToBusiness
    {
        /**
         * 输入 
         *      1002指令协议
         * 输出
         *      Protocol1003指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var tokenReq = (Protocol1002)p;
            Protocol1003 tokenAck = new Protocol1003();
            // 255 is set unconditionally; the handler reads nothing from the request except
            // userName and makes no BLL call.
            tokenAck.loginResult = 255;

            tokenAck.userName = tokenReq.userName;

            var result = new BusinessResultModel();
            result.resultProtocol = tokenAck;
            return result;
            
        }
    }
}
