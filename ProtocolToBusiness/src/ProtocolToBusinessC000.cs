/*
 * Searches users by the request's search string and returns the matches with their count in a
 * ProtocolC001 reply.
 */
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessC000:ProtocolToBusiness
    {
         /**
         * 输入 
         *      C000指令协议
         * 输出
         *      ProtocolC001指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            ProtocolC000 rSearchUser = (ProtocolC000)p;
            BLL.BLL bll = BLLFactory.createBLL();
            ProtocolC001 rSearchUserResult = new ProtocolC001();
            rSearchUserResult.userList = bll.getSearchUsers(rSearchUser.SearchStr);
            // Count here is a property rather than the LINQ call the other handlers use, and it is
            // narrowed to ushort, so it matches only up to 65535 users.
            rSearchUserResult.userNumber = (ushort)rSearchUserResult.userList.Count;
            BusinessResultModel result = new BusinessResultModel();
            result.resultProtocol = rSearchUserResult;
            return result;
        }
    }
}
