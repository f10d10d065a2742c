/*
 * Declares a COM interface, matched by its GUID, whose single method AddDisGroup takes a group
 * name and returns an int.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace RTXSAPILib
{
    [Guid("11F8AEE3-699E-4E6B-87AB-0D88655C075B")]
    [ComImport]
    [TypeIdentifier]
    public interface IRTXSAPIDisGroupManager
    {
        [DispId(2)]
        int AddDisGroup([In][MarshalAs(UnmanagedType.BStr)] string bstrDisGrpName);
    }
}
