/*
 * Checks a login request's user name and password through the BLL and builds a Protocol0003 reply
 * carrying the result code and the file server address read from app settings.
 */
using System;
using System.Configuration;
using BLL;
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness0002:ProtocolToBusiness
    {
        /**
         * 输入 
         *      0002指令协议
         * 输出
         *      Protocol0003指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var login = (Protocol0002)p;
            var loginResult = new Protocol0003();
            loginResult.loginResult = 255;

            bool loginPassed = false;//用户名是否匹配布尔值
            BLL.BLL bll = BLLFactory.createBLL();
            loginPassed = bll.login(login.userName, login.pwd);//登陆，判断用户名和密码是否正确
            if (loginPassed)//密码正确
            {
                loginResult.loginResult = 255;
            }
            else//用户名或密码错误
            {
                loginResult.msg = "错误的用户或密码";
                // 0 marks failure; the 255 set before the check stays in place for success.
                loginResult.loginResult = 0;
            }
            // Read from configuration on every call; a missing FileServerPort key converts to 0,
            // and a non-numeric or out-of-range value throws.
            loginResult.fileServerIp = ConfigurationManager.AppSettings["FileServerIP"];
            loginResult.fileServerPort = Convert.ToUInt16(ConfigurationManager.AppSettings["FileServerPort"]);
            var result = new BusinessResultModel();
            result.resultProtocol = loginResult;
            return result;
            
        }
    }
}
