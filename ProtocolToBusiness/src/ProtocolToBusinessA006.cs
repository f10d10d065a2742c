/*
 * Adds no override, so for this command the base decode answers with null.
 */
using Protocol;
using BLL;
using Models;

namespace ProtocolToBusiness
{
    public class ProtocolToBusinessA006:ProtocolToBusiness
    {
    }
}
