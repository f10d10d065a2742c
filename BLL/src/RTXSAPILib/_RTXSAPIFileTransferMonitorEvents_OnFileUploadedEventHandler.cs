/*
 * Declares the callback for a finished file upload. The handler receives the upload info as a
 * string and must set pbDownload through its out parameter.
 */
using System.Runtime.InteropServices;
using System.Security;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace RTXSAPILib
{
    [TypeIdentifier("665933dc-7d10-4730-9af6-b68ea7d1aaca", "RTXSAPILib._IRTXSAPIFileTransferMonitorEvents_OnFileUploadedEventHandler")]
    public delegate void _IRTXSAPIFileTransferMonitorEvents_OnFileUploadedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string bstrUploadFileInfo, out bool pbDownload);
}
