/*
 * Wraps a native font-data-provider callback object. Create hands a managed delegate to the native
 * library and keeps the returned handle. GetFontData calls the native object with font names,
 * style flags and an output stream, and Destroy or Dispose frees the handle. The handle and the
 * flag recording whether this wrapper created it are inherited fields, so only handles from
 * Create, or from the constructor with isFromCreate true, are ever freed here. After each native
 * call, a positive error code in the idrs_exception struct is rethrown as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET
{
    internal class WGFontDataProviderCallback : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Signature the native side calls back with: native string pointers for the PostScript and
        /// family names, integer bold and italic flags, and an output stream pointer, returning an
        /// int to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PtrGetFontDataFn(IntPtr strFontPostScriptName, IntPtr strFontFamilyName, int bBold, int bItalic, IntPtr argOutputStream);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IFontDataProviderCallback_Create")]
        private static extern IntPtr IFontDataProviderCallback_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrGetFontDataFn ptrGetFontDataFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IFontDataProviderCallback_Destroy")]
        private static extern void IFontDataProviderCallback_Destroy(IntPtr argFontDataProviderCallback, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ArrayInterface_Destroy")]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IFontDataProviderCallback_GetFontData")]
        private static extern Int32 IFontDataProviderCallback_GetFontData(IntPtr argIFontDataProviderCallback, IntPtr strFontPostScriptName, IntPtr strFontFamilyName, Int32 bBold, Int32 bItalic, IntPtr argOutputStream, ref idrs_exception pargException);




        /// <summary>
        /// Builds a wrapper with no native handle, so Create has to run before GetFontData has an
        /// object to call.
        /// </summary>
        internal WGFontDataProviderCallback()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// With the default isFromCreate false the handle is only borrowed, and Destroy leaves it
        /// alone.
        /// </summary>
        internal WGFontDataProviderCallback(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void Create(PtrGetFontDataFn ptrGetFontDataFn)
        {
            idrs_exception idrs_exception_obj = default;
            // Cleared before the native call so a failed Create never leaves a handle marked as
            // owned.
            m_isClassPointerFromCreate = false;
            // The delegate is marshaled to a function pointer and this class keeps no reference to
            // it, so the caller must keep ptrGetFontDataFn referenced for as long as native code
            // may call it.
            m_classPointer = IFontDataProviderCallback_Create(ptrGetFontDataFn, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            // Borrowed or already released handles are skipped, which makes repeated Destroy or
            // Dispose calls harmless.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception idrs_exception_obj = default;
            IFontDataProviderCallback_Destroy(m_classPointer, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            // Reached only when the native destroy reports no error; a failure throws first and
            // leaves the handle in place.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal bool GetFontData(string strFontPostScriptName, string strFontFamilyName, bool bBold, bool bItalic, System.IO.Stream argOutputStream)
        {
            using (WGByteStreamHelper argOutputStream_param = new WGByteStreamHelper(argOutputStream))
            {
                idrs_exception idrs_exception_obj = default;
                using (WGidrs_string strFontPostScriptName_param = new WGidrs_string(strFontPostScriptName))
                {
                    using (WGidrs_string strFontFamilyName_param = new WGidrs_string(strFontFamilyName))
                    {
                        // Null names reach native code as empty strings, because WGidrs_string
                        // creates an empty native string for null, and each flag becomes 1 for
                        // true or 0 for false, e.g. bold true and italic false pass 1 and 0.
                        Int32 result_int = IFontDataProviderCallback_GetFontData(m_classPointer, strFontPostScriptName_param.GetPointer(), strFontFamilyName_param.GetPointer(), (bBold) ? 1 : 0, (bItalic) ? 1 : 0, argOutputStream_param.GetPointer(), ref idrs_exception_obj);
                        if (idrs_exception_obj.ErrorCode > 0)
                        {
                            throw new CIDRSException(idrs_exception_obj);
                        }
                        // Keeps the stream helper reachable until the native call has finished
                        // with its pointer.
                        GC.KeepAlive(argOutputStream_param);
                        // Any nonzero native result counts as true, e.g. 2 gives true and 0 gives
                        // false.
                        return result_int != 0 ? true : false;
                    }
                }
            }
        }
    }
}
