/*
 * Creates a group by name through the BLL and reports success, a message, the new id and the
 * group's type in a ProtocolA005 reply.
 */
using Protocol;
using BLL;
using Models;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA004:ProtocolToBusiness
    {
        /**
         * 输入 
         *      A004指令协议
         * 输出
         *      ProtocolA005指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var reqNewGroup = (ProtocolA004)p;
            BLL.BLL bll = BLLFactory.createBLL();
            var createGroupResult = new ProtocolA005();
            ushort groupId = bll.createGroup(reqNewGroup.groupName);
            // createGroup returns the new id; any value above 0 counts as created and gives state
            // 1, while 0 gives state 0.
            if (groupId > 0)
            {
                createGroupResult.state = 1;
                createGroupResult.msg = "创建成功！";
            }
            else
            {
                createGroupResult.state = 0;
                createGroupResult.msg = "创建失败！";
            }
            // The group is fetched by id in both branches, including id 0, and its groupType is
            // read without a null check.
            Group modelgroup = bll.getGroup(groupId);
            createGroupResult.groupType = modelgroup.groupType;
            createGroupResult.groupId = groupId;
            var result = new BusinessResultModel();
            result.resultProtocol = createGroupResult;
            return result;
        }
    }
}
