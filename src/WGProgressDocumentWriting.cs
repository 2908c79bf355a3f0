/*
 * Wraps a native document-writing progress object made from two managed callbacks: one told which
 * page is starting and one asked whether to abort. Create passes those callbacks to the native
 * constructor. BeginPageProcess and GetAbortFlag call through the native interface using the
 * stored pointer. Errors in the returned error record become CIDRSException, and Destroy frees the
 * native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGProgressDocumentWriting : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IProgressDocumentWriting_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrBeginPageProcessFn ptrBeginPageProcessFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrGetAbortFlagFn ptrGetAbortFlagFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IProgressDocumentWriting_Destroy(IntPtr argProgressDocumentWriting, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IProgressDocumentWriting_BeginPageProcess(IntPtr argIProgressDocumentWriting, uint uiPageIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IProgressDocumentWriting_GetAbortFlag(IntPtr argIProgressDocumentWriting, ref idrs_exception pargException);

        /// <summary>
        /// Both callbacks are marshaled as Cdecl function pointers, so the delegate instances
        /// passed to Create must stay reachable for as long as the native object may call them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrBeginPageProcessFn(uint uiPageIndex);

        /// <summary>
        /// Returns an int rather than a bool so the native side gets a plain C flag, where nonzero
        /// means abort.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PtrGetAbortFlagFn();



        internal WGProgressDocumentWriting()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// A pointer adopted with the default isFromCreate of false is borrowed and never freed by
        /// Destroy.
        /// </summary>
        internal WGProgressDocumentWriting(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Ownership is claimed only after the error check. A failed creation leaves the wrapper
        /// not owning, so Destroy skips it.
        /// </summary>
        internal void Create(PtrBeginPageProcessFn ptrBeginPageProcessFn,PtrGetAbortFlagFn ptrGetAbortFlagFn)
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = IProgressDocumentWriting_Create(ptrBeginPageProcessFn,ptrGetAbortFlagFn,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_isClassPointerFromCreate = true;
        }

        /// <summary>
        /// Returns early for borrowed or cleared pointers. The pointer is zeroed only after a
        /// successful native destroy, so repeated calls are harmless.
        /// </summary>
        internal void Destroy()
        {
            if(m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero) { return; }
            idrs_exception ex = new idrs_exception();
            IProgressDocumentWriting_Destroy(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The page index is forwarded unchanged to the native progress interface.
        /// </summary>
        internal void BeginPageProcess(uint uiPageIndex)
        {
            idrs_exception ex = new idrs_exception();
            IProgressDocumentWriting_BeginPageProcess(m_classPointer,uiPageIndex,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// Converts the native flag: 0 gives false, and any other value, such as 1, gives true.
        /// </summary>
        internal Boolean GetAbortFlag()
        {
            idrs_exception ex = new idrs_exception();
            int ret = IProgressDocumentWriting_GetAbortFlag(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret != 0 ? true : false;
        }
    }    
}
