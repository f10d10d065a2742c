/*
 * Base handler; its default decode returns null, so subclasses override it.
 */
using Protocol;

namespace ProtocolToBusiness
{
    public class ProtocolToBusiness
    {
        public virtual BusinessResultModel decodeProtocolToBusiness(Protocol.Protocol p)
        {
            return null;
        }
    }
}
