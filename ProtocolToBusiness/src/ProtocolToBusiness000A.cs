/*
 * Replies to a file-cache query by echoing the file id and reporting whether a cache exists for
 * it.
 */
using Protocol;
using BLL;

namespace ProtocolToBusiness
{
    class ProtocolToBusiness000A:ProtocolToBusiness
    {
        /**
         * 输入 
         *      000A指令协议
         * 输出
         *      Protocol000B指令协议
         *      BusinessResultModel 处理结果模型
         **/
        public override BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            var filecachereq = (Protocol000A)p;
            // Uses FileInfoBLL directly rather than the factory-built BLL the other handlers use.
            BLL.FileInfoBLL fileinfobll = new FileInfoBLL();
            var filecacheack = new Protocol000B();
            filecacheack.fileId = filecachereq.fileId;
            // The id is looked up in string form; state 255 means a cache exists, and 0 means
            // none.
            if (fileinfobll.hasFileCache(filecachereq.fileId.ToString()))
            {
                filecacheack.state = 255;
            }
            else
            {
                filecacheack.state = 0;
            }
            var result = new BusinessResultModel();
            result.resultProtocol = filecacheack;
            return result;

        }
    }
}
