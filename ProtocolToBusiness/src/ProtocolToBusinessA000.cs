/*
 * Returns the groups the BLL lists for the requesting user name, with their count, as a
 * ProtocolA001 reply.
 */
using System;
using System.Linq;
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA000:ProtocolToBusiness
    {
        /**
         * 输入 
         *      A000指令协议
         * 输出
         *      ProtocolA001指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var reqGetGroupList = (ProtocolA000)p;
            BLL.BLL bll = BLLFactory.createBLL();
            var groups = bll.getGroups(reqGetGroupList.userName);
            var groupList = new ProtocolA001();
            groupList.groups = groups;
            // Count() runs over the same sequence stored in groups, and the result is narrowed to
            // ushort, so it matches only up to 65535 groups.
            groupList.groupNumber = (ushort)groups.Count();
            var result = new BusinessResultModel();
            result.resultProtocol = groupList;
            return result;
        }
    }
}
