/*
 * Declares the COM event callback for a received message, which hands the handler one
 * RTXSAPIMessage interface object.
 */
using System.Runtime.InteropServices;
using System.Security;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace RTXSAPILib
{
    [TypeIdentifier("665933dc-7d10-4730-9af6-b68ea7d1aaca", "RTXSAPILib._IRTXSAPIObjEvents_OnRecvMessageEventHandler")]
    public delegate void _IRTXSAPIObjEvents_OnRecvMessageEventHandler([In][MarshalAs(UnmanagedType.Interface)] RTXSAPIMessage Message);
}
