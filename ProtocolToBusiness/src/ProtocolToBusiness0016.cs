/*
 * Answers a department-version query with the requested department id and its current version from
 * the BLL.
 */
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0016:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0016指令协议
         * 输出
         *      Protocol0017指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            Protocol0016 depVReq = (Protocol0016)p;
            BLL.BLL bll = BLLFactory.createBLL();

            BusinessResultModel result = new BusinessResultModel();
            Protocol0017 depVAck = new Protocol0017();
            depVAck.departmentId = depVReq.departmentId;
            // Only the version is looked up; the id is copied from the request rather than read
            // back.
            depVAck.departmentVersion = bll.getDeptVersion(depVReq.departmentId);
            result.resultProtocol = depVAck;
            return result;
            
        }
    }
}
