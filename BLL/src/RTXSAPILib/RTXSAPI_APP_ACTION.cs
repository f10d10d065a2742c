/*
 * Lists two COM-imported action values, AA_DISTILL and AA_COPY, numbered 0 and 1 by their order.
 */
using System.Runtime.InteropServices;
using System.Security;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace RTXSAPILib
{
    [TypeIdentifier("665933dc-7d10-4730-9af6-b68ea7d1aaca", "RTXSAPILib.RTXSAPI_APP_ACTION")]
    public enum RTXSAPI_APP_ACTION
    {
        AA_DISTILL,
        AA_COPY
    }
}
