/*
 * Wraps a native barcode engine object through P/Invoke calls into idrsc16.dll and keeps its
 * handle in m_classPointer. There are two ways to get that handle. Create hands nine managed
 * callback delegates to the native side as Cdecl function pointers. The second constructor instead
 * adopts an existing pointer. Every other method passes m_classPointer and its arguments to one
 * native entry point, then reads the idrs_exception filled in by reference and throws
 * CIDRSException when its ErrorCode is above zero. The m_isClassPointerFromCreate flag records
 * ownership, so Destroy and Dispose free only handles this wrapper owns.
 */
using System;
using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET
{
    class WGBarcodeEngine : WrapperGlue, IDisposable
    {

        /// <summary>
        /// The delegate types below give the signatures native code uses to call back into managed
        /// code. Each is marked Cdecl to match the convention of the native entry points.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate BarcodeEngineIdentifier PtrGetBarcodeEngineUniqueIdentifierFn();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr PtrGetSupportedCapabilitiesFn();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr PtrGetSupportedBarcodeTypesFn();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr PtrCreateSessionFn();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrCloseSessionFn(IntPtr hBarcodeSession);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrSessionEnableBarcodeTypeFn(IntPtr hBarcodeHandle, BarcodeType evBarcodeType, int bEnable);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrSessionSetBarcodePropertiesFn(IntPtr hBarcodeHandle, BarcodeType evBarcodeType, ref BarcodeAdvancedParameters stAdvancedParameters);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrSessionSetParametersFn(IntPtr hBarcodeHandle, BarcodeSessionParameter evParameter, uint uiValue);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrProcessImageFn(IntPtr hBarcodeEngineHandle, IntPtr argInputImage, IntPtr argBarcodeContext, IntPtr argBarcodeResults);

        /// <summary>
        /// Cached wrapper returned by GetSupportedCapabilities. It is replaced only when the native
        /// side hands back a different array handle.
        /// </summary>
        internal CIDRSObjArray<BarcodeCapability> m_objarrGetSupportedCapabilities;

        /// <summary>
        /// Cached wrapper returned by GetSupportedBarcodeTypes, kept under the same rule as the
        /// capabilities cache.
        /// </summary>
        internal CIDRSObjArray<BarcodeType> m_objarrGetSupportedBarcodeTypes;

        /// <summary>
        /// A delegate marshalled as FunctionPtr stays callable only while the managed delegate
        /// object is reachable. Whoever calls Create must therefore keep references to all nine
        /// delegates for as long as the native engine may invoke them.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEngine_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrGetBarcodeEngineUniqueIdentifierFn ptrGetBarcodeEngineUniqueIdentifierFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrGetSupportedCapabilitiesFn ptrGetSupportedCapabilitiesFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrGetSupportedBarcodeTypesFn ptrGetSupportedBarcodeTypesFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrCreateSessionFn ptrCreateSessionFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrCloseSessionFn ptrCloseSessionFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrSessionEnableBarcodeTypeFn ptrSessionEnableBarcodeTypeFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrSessionSetBarcodePropertiesFn ptrSessionSetBarcodePropertiesFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrSessionSetParametersFn ptrSessionSetParametersFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrProcessImageFn ptrProcessImageFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBarcodeEngine_Destroy(IntPtr argBarcodeEngine, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "ArrayInterface_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_GetBarcodeEngineUniqueIdentifier", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeEngineIdentifier IBarcodeEngine_GetBarcodeEngineUniqueIdentifier(IntPtr argIBarcodeEngine, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_GetSupportedCapabilities", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEngine_GetSupportedCapabilities(IntPtr argIBarcodeEngine, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_GetSupportedBarcodeTypes", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEngine_GetSupportedBarcodeTypes(IntPtr argIBarcodeEngine, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_CreateSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEngine_CreateSession(IntPtr argIBarcodeEngine, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_CloseSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBarcodeEngine_CloseSession(IntPtr argIBarcodeEngine, IntPtr hBarcodeSession, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_SessionEnableBarcodeType", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEngine_SessionEnableBarcodeType(IntPtr argIBarcodeEngine, IntPtr hBarcodeHandle, BarcodeType evBarcodeType, int bEnable, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_SessionSetBarcodeProperties", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEngine_SessionSetBarcodeProperties(IntPtr argIBarcodeEngine, IntPtr hBarcodeHandle, BarcodeType evBarcodeType, ref BarcodeAdvancedParameters stAdvancedParameters, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_SessionSetParameters", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEngine_SessionSetParameters(IntPtr argIBarcodeEngine, IntPtr hBarcodeHandle, BarcodeSessionParameter evParameter, uint uiValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEngine_ProcessImage", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEngine_ProcessImage(IntPtr argIBarcodeEngine, IntPtr hBarcodeEngineHandle, IntPtr argInputImage, IntPtr argBarcodeContext, IntPtr argBarcodeResults, ref idrs_exception pargException);

        /// <summary>
        /// Leaves m_classPointer unset, so Create must run before any method that passes the handle
        /// to native code.
        /// </summary>
        internal WGBarcodeEngine()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Adopts an existing native pointer. With the default isFromCreate of false, Destroy
        /// leaves that object alone because this wrapper does not own it.
        /// </summary>
        internal WGBarcodeEngine(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void Create(PtrGetBarcodeEngineUniqueIdentifierFn ptrGetBarcodeEngineUniqueIdentifierFn, PtrGetSupportedCapabilitiesFn ptrGetSupportedCapabilitiesFn, PtrGetSupportedBarcodeTypesFn ptrGetSupportedBarcodeTypesFn, PtrCreateSessionFn ptrCreateSessionFn, PtrCloseSessionFn ptrCloseSessionFn, PtrSessionEnableBarcodeTypeFn ptrSessionEnableBarcodeTypeFn, PtrSessionSetBarcodePropertiesFn ptrSessionSetBarcodePropertiesFn, PtrSessionSetParametersFn ptrSessionSetParametersFn, PtrProcessImageFn ptrProcessImageFn)
        {
            idrs_exception exc = new idrs_exception();
            // Cleared before the native call so that, if creation reports an error and throws,
            // Destroy will not try to free the pointer stored on the next line.
            m_isClassPointerFromCreate = false;
            m_classPointer = IBarcodeEngine_Create(ptrGetBarcodeEngineUniqueIdentifierFn, ptrGetSupportedCapabilitiesFn, ptrGetSupportedBarcodeTypesFn, ptrCreateSessionFn, ptrCloseSessionFn, ptrSessionEnableBarcodeTypeFn, ptrSessionSetBarcodePropertiesFn, ptrSessionSetParametersFn, ptrProcessImageFn, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Set only once the native create has succeeded, which makes the handle owned and lets
            // Destroy release it.
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            // Wrappers around adopted pointers return here without freeing anything.
            if (!m_isClassPointerFromCreate) { return; }
            if (m_classPointer == IntPtr.Zero) { return; }
            idrs_exception exc = new idrs_exception();
            IBarcodeEngine_Destroy(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Zeroed only after a successful native destroy, so a second Destroy or Dispose
            // returns at the check above. If the native call reports an error, the exception
            // propagates first and the pointer is kept.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // Not reached when Destroy throws, because the exception leaves Dispose first.
            GC.SuppressFinalize(this);
        }

        internal BarcodeEngineIdentifier GetBarcodeEngineUniqueIdentifier()
        {
            idrs_exception exc = new idrs_exception();
            BarcodeEngineIdentifier rt = IBarcodeEngine_GetBarcodeEngineUniqueIdentifier(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

        internal CIDRSObjArray<BarcodeCapability> GetSupportedCapabilities()
        {
            idrs_exception exc = new idrs_exception();
            IntPtr ret = IBarcodeEngine_GetSupportedCapabilities(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // There are three cases. On the first call the returned handle is wrapped and cached.
            // If IsArrayPtrDifferent reports that the new handle differs from the cached one, a
            // new wrapper replaces the cache. Otherwise the handle just returned is passed to
            // ArrayInterface_Destroy and the cached wrapper is returned, so repeated calls hand
            // back the same instance.
            if (m_objarrGetSupportedCapabilities == null) 
            {
                m_objarrGetSupportedCapabilities = new CIDRSObjArray<BarcodeCapability>(ret, true);
            }
            else if (m_objarrGetSupportedCapabilities.IsArrayPtrDifferent(ret))
            {
                m_objarrGetSupportedCapabilities = new CIDRSObjArray<BarcodeCapability>(ret, true);
            }
            else
            {
                // Reuses exc for the release call and checks its ErrorCode the same way as the
                // fetch above.
                ArrayInterface_Destroy(ret, ref exc);
                if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            }
            return m_objarrGetSupportedCapabilities;
        }

        internal CIDRSObjArray<BarcodeType> GetSupportedBarcodeTypes()
        {
            idrs_exception exc = new idrs_exception();
            IntPtr ret = IBarcodeEngine_GetSupportedBarcodeTypes(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Same three-case caching as GetSupportedCapabilities, applied to the barcode type
            // list.
            if (m_objarrGetSupportedBarcodeTypes == null) 
            {
                m_objarrGetSupportedBarcodeTypes = new CIDRSObjArray<BarcodeType>(ret, true);
            }
            else if (m_objarrGetSupportedBarcodeTypes.IsArrayPtrDifferent(ret))
            {
                m_objarrGetSupportedBarcodeTypes = new CIDRSObjArray<BarcodeType>(ret, true);
            }
            else
            {
                ArrayInterface_Destroy(ret, ref exc);
                if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            }
            return m_objarrGetSupportedBarcodeTypes;
        }

        /// <summary>
        /// The native session handle is returned boxed as object. Callers pass that same object
        /// back to the session methods below, which unbox it with an (IntPtr) cast.
        /// </summary>
        internal object CreateSession()
        {
            idrs_exception exc = new idrs_exception();
            IntPtr rt = IBarcodeEngine_CreateSession(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

        internal void CloseSession(object hBarcodeSession)
        {
            idrs_exception exc = new idrs_exception();
            // Unboxing needs a boxed IntPtr. Any other type throws InvalidCastException, and null
            // throws NullReferenceException, both before the native call runs.
            IBarcodeEngine_CloseSession(m_classPointer, (IntPtr)hBarcodeSession, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
        }

        /// <summary>
        /// Errors come back on two channels. A native exception with ErrorCode above zero becomes
        /// CIDRSException, while the IDRS_ERROR return value is passed back unchanged for the
        /// caller to inspect.
        /// </summary>
        internal IDRS_ERROR SessionEnableBarcodeType(object hBarcodeHandle, BarcodeType evBarcodeType, bool bEnable)
        {
            idrs_exception exc = new idrs_exception();
            // The bool is sent as an int: 1 for true, 0 for false.
            IDRS_ERROR rt = IBarcodeEngine_SessionEnableBarcodeType(m_classPointer, (IntPtr)hBarcodeHandle, evBarcodeType, bEnable ? 1 : 0, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

        internal IDRS_ERROR SessionSetBarcodeProperties(object hBarcodeHandle, BarcodeType evBarcodeType, CBarcodeAdvancedParameters stAdvancedParameters)
        {
            idrs_exception exc = new idrs_exception();
            // The managed parameter object is copied into a BarcodeAdvancedParameters struct,
            // which the native call receives by reference.
            BarcodeAdvancedParameters stAdvancedParametersLocal = new BarcodeAdvancedParameters(stAdvancedParameters);
            IDRS_ERROR rt = IBarcodeEngine_SessionSetBarcodeProperties(m_classPointer, (IntPtr)hBarcodeHandle, evBarcodeType, ref stAdvancedParametersLocal, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Copies the struct back into the caller's object so values changed on the native side
            // become visible. When an exception is thrown this step is skipped and the caller's
            // object keeps its old values.
            stAdvancedParameters.Update(stAdvancedParametersLocal);
            return rt;
        }

        internal IDRS_ERROR SessionSetParameters(object hBarcodeHandle, BarcodeSessionParameter evParameter, uint uiValue)
        {
            idrs_exception exc = new idrs_exception();
            // uiValue is forwarded as given. How it is read depends on which
            // BarcodeSessionParameter is named.
            IDRS_ERROR rt = IBarcodeEngine_SessionSetParameters(m_classPointer, (IntPtr)hBarcodeHandle, evParameter, uiValue, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

        internal IDRS_ERROR ProcessImage(object hBarcodeEngineHandle, CImage argInputImage, CBarcodeContext argBarcodeContext, CIDRSObjArray<CBarcode> argBarcodeResults)
        {
            idrs_exception exc = new idrs_exception();
            // A null image or context is sent as IntPtr.Zero. argBarcodeResults must be non-null,
            // because its GetPointer is called directly.
            IDRS_ERROR rt = IBarcodeEngine_ProcessImage(m_classPointer, (IntPtr)hBarcodeEngineHandle, argInputImage == null ? IntPtr.Zero : argInputImage.GetPointer(), argBarcodeContext == null ? IntPtr.Zero : argBarcodeContext.GetPointer(), argBarcodeResults.GetPointer(), ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

    }
}
