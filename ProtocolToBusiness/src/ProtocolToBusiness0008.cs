/*
 * Looks up one user by name and fills a Protocol0009 reply with that user's fields and the
 * department ids the BLL links to the name.
 */
using System;
using System.Linq;
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0008:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0008指令协议
         * 输出
         *      Protocol0009指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var userReq = (Protocol0008)p;
            BLL.BLL bll = BLLFactory.createBLL();
            // The fields copied below read model without a null check, so the name must resolve to
            // a user.
            var model = bll.getUser(userReq.userName);
            Protocol0009 userAck = new Protocol0009();
            userAck.pDeptIdList = bll.getPDeptIds(userReq.userName);
            // The count follows the list assigned just above and is narrowed to ushort, so it
            // matches only up to 65535 ids.
            userAck.pDeptNumber = (ushort)userAck.pDeptIdList.Count();
            userAck.gender = model.gender;
            userAck.loginMode = model.loginMode;
            userAck.name = model.realName;
            userAck.userInfo = model.userInfo;
            userAck.userName = model.userName;
            userAck.loginState = model.loginState;
            userAck.authType = model.authType;
            userAck.userVer = model.userVer;
            
            var result = new BusinessResultModel();
            result.resultProtocol = userAck;
            return result;
        }
    }
}
