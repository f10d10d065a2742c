/*
 * Answers a user-state request with the user states the BLL returns and their count, without
 * reading anything from the request.
 */
using System;
using System.Linq;
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0004:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0004指令协议
         * 输出
         *      Protocol0005指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            BLL.BLL bll = BLLFactory.createBLL();
            var users = bll.getUsersState();
            Protocol0005 proUserState = new Protocol0005();
            // The count is narrowed to ushort, so it matches the list only up to 65535 entries.
            proUserState.userNumber = (ushort)(users.Count());
            proUserState.users = users;

            BusinessResultModel result = new BusinessResultModel();
            result.resultProtocol = proUserState;
            
            return result;
        }
    }
}
