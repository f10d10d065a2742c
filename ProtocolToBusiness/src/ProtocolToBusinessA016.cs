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
            Protocol.ProtocolA016 ProtocolA016 = (Protocol.ProtocolA016)p;
            BLL.BLL bll = BLLFactory.createBLL();
            Models.Group groupModel = bll.getGroup(ProtocolA016.groupId);
            Protocol.ProtocolA017 ProtocolA017 = new Protocol.ProtocolA017();
            ProtocolA017.groupId = ProtocolA016.groupId;
            ProtocolA017.groupVersion = groupModel.groupVersion;
            ProtocolA017.memberVersion = groupModel.memberVersion;
            BusinessResultModel resultModel = new BusinessResultModel();
            resultModel.resultProtocol = ProtocolA017;
            return resultModel;
        }
    }
}
