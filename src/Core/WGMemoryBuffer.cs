/*
 * Copies bytes across the native boundary through the engine's memory buffer functions, calling
 * SetDllImportResolver before the first native call of each method. GetWGMemoryStream copies an
 * array into a new engine buffer and returns its pointer; GetBytes copies an engine buffer into a
 * new array and then destroys the buffer. Each native call fills an idrs_exception, and any
 * ErrorCode above zero is thrown as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Bytes to and from the engine: a byte[] becomes an engine memory buffer, and an engine memory buffer
    /// that a getter hands back becomes a byte[] (the buffer is then released).
    /// </summary>
    internal class WGMemoryBuffer : WrapperGlue
    {
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CMemoryBuffer_Create(byte[] argData, UInt32 uiSize, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CMemoryBuffer_GetSize(IntPtr argCMemoryBuffer, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CMemoryBuffer_GetData(IntPtr argCMemoryBuffer, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CMemoryBuffer_Destroy(IntPtr argCMemoryBuffer, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        internal static IntPtr GetWGMemoryStream(byte[] argData)
        {
            SetDllImportResolver();
            idrs_exception pargException = new idrs_exception();
            // The buffer is not destroyed here; whoever receives the pointer owns it.
            IntPtr ptr = CMemoryBuffer_Create(argData, (UInt32)argData.Length, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
            return ptr;
        }

        internal static byte[] GetBytes(IntPtr ptr)
        {
            SetDllImportResolver();
            // A null object yields null, while an empty buffer yields a zero-length array.
            if (IsNullObject(ptr) == 1)
                return null;
            idrs_exception pargException = new idrs_exception();
            UInt32 uiSize = CMemoryBuffer_GetSize(ptr, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
            IntPtr pData = CMemoryBuffer_GetData(ptr, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
            byte[] xData = new byte[uiSize];
            // For size 0 the copy is skipped, so pData is never read.
            if (uiSize > 0)
                Marshal.Copy(pData, xData, 0, (int)uiSize);
            // The buffer is freed only after its bytes are copied, so the pointer must not be used
            // once GetBytes returns.
            CMemoryBuffer_Destroy(ptr, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
            return xData;
        }
    }
}
