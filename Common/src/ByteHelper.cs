using System;
using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// Conversions between values and the bytes sent on the wire.
    /// </summary>
    public static class ByteHelper
    {
        /// <summary>
        /// Marshals a sequential class to its bytes.
        /// </summary>
        public static byte[] StructToBytes(this object structObj)
        {
            byte[] bytes = new byte[Marshal.SizeOf(structObj)];
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structObj, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }

        /// <summary>
        /// Marshals size bytes back to an object of type; missing bytes read as 0.
        /// </summary>
        public static object BytesToStruct(byte[] bytes, int size, Type type)
        {
            byte[] buffer = new byte[size];
            Array.Copy(bytes, buffer, Math.Min(size, bytes.Length));
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The int's 4 bytes in machine order.
        /// </summary>
        public static byte[] intToByte(int value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Reads up to 4 bytes in machine order; a shorter array reads as if padded with 0.
        /// </summary>
        public static int bytesToInt(byte[] bytes)
        {
            byte[] buffer = new byte[4];
            Array.Copy(bytes, buffer, Math.Min(4, bytes.Length));
            return BitConverter.ToInt32(buffer, 0);
        }

        public static byte[] guidToByte(Guid guid)
        {
            return guid.ToByteArray();
        }

        public static Guid byteToGuid(byte[] bytes)
        {
            return new Guid(bytes);
        }
    }
}
