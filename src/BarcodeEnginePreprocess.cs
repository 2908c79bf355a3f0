/*
 * Wraps a native barcode preprocess object built around one managed callback that receives an
 * image handle. Create passes the PtrPreprocessFn delegate as a Cdecl function pointer and marks
 * the handle as owned, and Preprocess forwards a CImage's pointer to the native object. Each
 * native call fills an idrs_exception by reference, and an ErrorCode above zero becomes
 * CIDRSException.
 */
using System;
using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET
{
    class WGBarcodeEnginePreprocess : WrapperGlue, IDisposable
    {

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IDRS_ERROR PtrPreprocessFn(IntPtr argImage);

        /// <summary>
        /// Keep the delegate passed to Create referenced for the native object's lifetime, since
        /// its marshalled pointer stays valid only while the delegate is reachable.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePreprocess_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IBarcodeEnginePreprocess_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrPreprocessFn ptrPreprocessFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePreprocess_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBarcodeEnginePreprocess_Destroy(IntPtr argBarcodeEnginePreprocess, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "ArrayInterface_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IBarcodeEnginePreprocess_Preprocess", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_ERROR IBarcodeEnginePreprocess_Preprocess(IntPtr argIBarcodeEnginePreprocess, IntPtr argImage, ref idrs_exception pargException);

        internal WGBarcodeEnginePreprocess()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// With the default isFromCreate of false, the wrapper does not own ptr and Destroy leaves
        /// it alone.
        /// </summary>
        internal WGBarcodeEnginePreprocess(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void Create(PtrPreprocessFn ptrPreprocessFn)
        {
            idrs_exception exc = new idrs_exception();
            // Cleared before the native call so a failed create cannot mark the stored pointer as
            // owned.
            m_isClassPointerFromCreate = false;
            m_classPointer = IBarcodeEnginePreprocess_Create(ptrPreprocessFn, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            m_isClassPointerFromCreate = true;
        }

        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate) { return; }
            if (m_classPointer == IntPtr.Zero) { return; }
            idrs_exception exc = new idrs_exception();
            IBarcodeEnginePreprocess_Destroy(m_classPointer, ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            // Cleared only after a successful native destroy, so later Destroy calls return early.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IDRS_ERROR Preprocess(CImage argImage)
        {
            idrs_exception exc = new idrs_exception();
            // A null image is sent as IntPtr.Zero. The IDRS_ERROR result is returned as is.
            IDRS_ERROR rt = IBarcodeEnginePreprocess_Preprocess(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref exc);
            if (exc.ErrorCode > 0) { throw new CIDRSException(exc); }
            return rt;
        }

    }
}
