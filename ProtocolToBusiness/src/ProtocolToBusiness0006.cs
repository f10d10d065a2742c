/*
 * Answers a department request with the departments and users the BLL returns for the requested
 * id, echoing that id and adding its current version.
 */
using System;
using System.Linq;
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0006:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0006指令协议
         * 输出
         *      Protocol0007指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            Protocol0006 depProtocol = (Protocol0006)p;
            BLL.BLL bll = BLLFactory.createBLL();
            // Three separate BLL lookups use the same deptId, and the counts below are taken from
            // these two results.
            var depts = bll.getDepts(depProtocol.deptId); 
            var users = bll.getUsers(depProtocol.deptId);

            BusinessResultModel result = new BusinessResultModel();
            Protocol0007 depandusers = new Protocol0007();
            depandusers.pDeptId = depProtocol.deptId;
            depandusers.pDeptVersion =  bll.getDeptVersion(depProtocol.deptId);
            // Each count comes from the same sequence sent as the list and is narrowed to ushort,
            // so it matches only up to 65535 items.
            depandusers.deptNumber = (ushort)depts.Count();
            depandusers.deptList = depts;
            depandusers.userNumer = (ushort)users.Count();
            depandusers.userList = users;
            result.resultProtocol = depandusers;
            return result;
            
        }
    }
}
