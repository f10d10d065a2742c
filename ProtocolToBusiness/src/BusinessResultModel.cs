/*
 * Pairs a reply protocol with the user names that should receive it.
 */
using System.Collections.Generic;

namespace ProtocolToBusiness
{
    public class BusinessResultModel
    {
        public Protocol.Protocol resultProtocol { get; set; }
        public List<string> to { get; set; }
    }
}
