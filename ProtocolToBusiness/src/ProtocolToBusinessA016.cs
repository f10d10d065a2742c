/*
 * Answers a group-version query with the group id and the group and member versions stored on that
 * group.
 */
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA016:ProtocolToBusiness
    {
        /**
         * 输入 
         *      A016指令协议
         * 输出
         *      ProtocolA017指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            ProtocolA016 groupVReq = (ProtocolA016)p;
            BLL.BLL bll = BLLFactory.createBLL();
            // One group lookup supplies both versions; groupModel is read without a null check, so
            // the id must resolve to a group.
            Models.Group groupModel = bll.getGroup(groupVReq.groupId);
            ProtocolA017 groupVAck = new ProtocolA017();
            groupVAck.groupId = groupVReq.groupId;
            groupVAck.groupVersion = groupModel.groupVersion;
            groupVAck.memberVersion = groupModel.memberVersion;
            BusinessResultModel resultModel = new BusinessResultModel();
            resultModel.resultProtocol = groupVAck;
            return resultModel;
        }
    }
}
