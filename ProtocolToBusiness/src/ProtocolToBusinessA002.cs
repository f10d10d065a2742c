/*
 * Returns the members of one group as a ProtocolA003 reply, echoing the group id and adding the
 * member count.
 */
using System;
using System.Linq;
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA002:ProtocolToBusiness
    {
        /**
         * 输入 
         *      A002指令协议
         * 输出
         *      ProtocolA003指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var reqMemberInfo = (ProtocolA002)p;
            BLL.BLL bll = BLLFactory.createBLL();
            var memberInfo = new ProtocolA003();
            memberInfo.groupId = reqMemberInfo.groupId;
            // Members are assigned first because the next line computes the count from this field;
            // an empty group gives a count of 0.
            memberInfo.membInfo = bll.getGroupMember(reqMemberInfo.groupId);
            memberInfo.memberNumber = (ushort)memberInfo.membInfo.Count();
            var result = new BusinessResultModel();
            result.resultProtocol = memberInfo;
            return result;
        }
    }
}
