/*
 * Wraps a native line-reader object built around a managed callback. Create registers a delegate
 * and stores the returned handle, and GetLine forwards a line buffer pointer, line index and byte
 * count to the native object. Destroy or Dispose frees the handle only if this wrapper created it,
 * and native errors surface as CIDRSException after each call.
 */
using System;
using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET
{
    internal class WGLineReader : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Callback signature: a pointer to the line's data, the line index and a byte count, all
        /// as passed by native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrGetLineFn(IntPtr pvLine, UInt32 ui32Line, UInt32 ui32Bytes);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ILineReader_Create")]
        private static extern IntPtr ILineReader_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrGetLineFn ptrGetLineFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ILineReader_Destroy")]
        private static extern void ILineReader_Destroy(IntPtr argLineReader, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ArrayInterface_Destroy")]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ILineReader_GetLine")]
        private static extern void ILineReader_GetLine(IntPtr argILineReader, IntPtr pvLine, UInt32 ui32Line, UInt32 ui32Bytes, ref idrs_exception pargException);

        internal WGLineReader()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// With isFromCreate false, the default, the handle is borrowed, and Destroy will not free
        /// it.
        /// </summary>
        internal WGLineReader(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void Create(PtrGetLineFn ptrGetLineFn)
        {
            idrs_exception idrs_exception_obj = default;
            // Reset first so an exception from the native call never leaves the handle flagged as
            // owned; the caller must keep ptrGetLineFn referenced while native code can still call
            // it, because only a function pointer is passed on.
            m_isClassPointerFromCreate = false;
            m_classPointer = ILineReader_Create(ptrGetLineFn, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            // Skips borrowed or already freed handles, so calling Destroy or Dispose twice is
            // harmless.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception idrs_exception_obj = default;
            ILineReader_Destroy(m_classPointer, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            // Cleared only after the native destroy succeeds; an error throws first and keeps the
            // handle.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes pvLine, ui32Line and ui32Bytes through unchanged to the native object; no size or
        /// null check happens here.
        /// </summary>
        internal void GetLine(IntPtr pvLine, UInt32 ui32Line, UInt32 ui32Bytes)
        {
            idrs_exception idrs_exception_obj = default;
            ILineReader_GetLine(m_classPointer, pvLine, ui32Line, ui32Bytes, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
        }
    }
}
