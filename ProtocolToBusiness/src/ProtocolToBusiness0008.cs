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
            var pdp = (Protocol0008)p;
            BLL.BLL bll = BLLFactory.createBLL();
            var model = bll.getUser(pdp.userName);
            Protocol0009 rpdp = new Protocol0009();
            rpdp.pDeptIdList = bll.getPDeptIds(pdp.userName);
            rpdp.pDeptNumber = (ushort)rpdp.pDeptIdList.Count();
            rpdp.gender = model.gender;
            rpdp.loginMode = model.loginMode;
            rpdp.name = model.realName;
            rpdp.userInfo = model.userInfo;
            rpdp.userName = model.userName;
            rpdp.loginState = model.loginState;
            rpdp.authType = model.authType;
            rpdp.userVer = model.userVer;
            
            var result = new BusinessResultModel();
            result.resultProtocol = rpdp;
            return result;
        }
    }
}
