/*
 * Answers a user-version query with the requested user name and that user's version from the BLL.
 */
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0018:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0018指令协议
         * 输出
         *      Protocol0019指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            Protocol0018 userVReq = (Protocol0018)p;
            BLL.BLL bll = BLLFactory.createBLL();
            // The whole user record is loaded only for userVer, and it is read without a null
            // check, so the name must resolve to a user.
            var modelUser = bll.getUser(userVReq.userName);

            BusinessResultModel result = new BusinessResultModel();
            Protocol0019 userVAck = new Protocol0019();
            userVAck.userName = userVReq.userName;
            userVAck.userVersion = modelUser.userVer;
            result.resultProtocol = userVAck;
            return result;
            
        }
    }
}
