/*
 * Wraps a native barcode postprocess object built around one managed callback and keeps its handle
 * in m_classPointer. Create passes the PtrPostprocessFn delegate to the native side as a Cdecl
 * function pointer and marks the handle as owned. Postprocess then forwards a result array and a
 * source engine identifier to that object. Each native call fills an idrs_exception by reference,
 * and an ErrorCode above zero becomes CIDRSException.
 */
using System;
using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET
{
    class WGBarcodeEnginePostprocess : WrapperGlue, IDisposable
    {

        /// <summary>
        /// Callback signature native code uses to reach managed code. It receives the results array
        /// handle and the identifier of the engine that produced them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrPostprocessFn(IntPtr argResults, BarcodeEngineIdentifier uiSourceEngine);

        /// <summary>
        /// The delegate given to Create must stay referenced for as long as the native object may
        /// call it, since the marshalled pointer is valid only while the delegate is reachable.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePostprocess_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEnginePostprocess_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrPostprocessFn ptrPostprocessFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePostprocess_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBarcodeEnginePostprocess_Destroy(IntPtr argBarcodeEnginePostprocess, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "ArrayInterface_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePostprocess_Postprocess", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEnginePostprocess_Postprocess(IntPtr argIBarcodeEnginePostprocess, IntPtr argResults, BarcodeEngineIdentifier uiSourceEngine, ref idrs_exception pargException);

        internal WGBarcodeEnginePostprocess()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Adopted pointers default to not owned, so Destroy will not free them.
        /// </summary>
        internal WGBarcodeEnginePostprocess(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void Create(PtrPostprocessFn ptrPostprocessFn)
        {
            idrs_exception exc = new idrs_exception();
            // Cleared first so a failed native create, which throws, leaves the stored pointer
            // unowned.
            m_isClassPointerFromCreate = false;
            m_classPointer = IBarcodeEnginePostprocess_Create(ptrPostprocessFn, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate) { return; }
            if (m_classPointer == IntPtr.Zero) { return; }
            idrs_exception exc = new idrs_exception();
            IBarcodeEnginePostprocess_Destroy(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Zeroed only after a successful native destroy, which turns a repeated Destroy or
            // Dispose into a no-op.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IDRS_ERROR Postprocess(CIDRSObjArray<CBarcode> argResults, BarcodeEngineIdentifier uiSourceEngine)
        {
            idrs_exception exc = new idrs_exception();
            // argResults must be non-null, because its pointer is read without a check.
            IDRS_ERROR rt = IBarcodeEnginePostprocess_Postprocess(m_classPointer, argResults.GetPointer(), uiSourceEngine, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

    }
}
