/*
 * Exposes a native page collection whose type, indexed get and set, append and per-page processed
 * flag are reached through the native IPageCollection interface. Create hands six managed
 * callbacks, one per collection operation, to the native constructor. The wrapper methods call the
 * native interface with the stored pointer and convert pages and Booleans on the way through.
 * Errors reported in the error record are rethrown as CIDRSException, and Destroy frees the native
 * object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageCollection : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IPageCollection_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrGetTypeFn ptrGetTypeFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrGetAtFn ptrGetAtFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrSetAtFn ptrSetAtFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrAddTailFn ptrAddTailFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrSetPageProcessedFn ptrSetPageProcessedFn,[MarshalAs(UnmanagedType.FunctionPtr)] PtrGetPageProcessedFn ptrGetPageProcessedFn, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IPageCollection_Destroy(IntPtr argPageCollection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern PageCollectionType IPageCollection_GetType(IntPtr argIPageCollection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IPageCollection_GetAt(IntPtr argIPageCollection, uint uiPageIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IPageCollection_SetAt(IntPtr argIPageCollection, uint uiPageIndex, IntPtr argPage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IPageCollection_AddTail(IntPtr argIPageCollection, IntPtr argPage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void IPageCollection_SetPageProcessed(IntPtr argIPageCollection, uint uiPageIndex, int argValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IPageCollection_GetPageProcessed(IntPtr argIPageCollection, uint uiPageIndex, ref idrs_exception pargException);

        /// <summary>
        /// These delegates are marshaled as Cdecl function pointers. A function pointer made from a
        /// delegate stays valid only while that delegate instance is reachable, so the caller must
        /// keep the instances passed to Create alive for as long as the native object may call
        /// them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate PageCollectionType PtrGetTypeFn();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr PtrGetAtFn(uint uiPageIndex);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrSetAtFn(uint uiPageIndex,IntPtr argPage);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrAddTailFn(IntPtr argPage);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PtrSetPageProcessedFn(uint uiPageIndex,int argValue);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PtrGetPageProcessedFn(uint uiPageIndex);



        /// <summary>
        /// Only sets up DLL resolution; no native object exists until Create or the pointer
        /// constructor supplies one.
        /// </summary>
        internal WGPageCollection()
        {
            SetDllImportResolver();
        }

        internal WGPageCollection(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Unlike the other wrappers' Create methods, this one returns nothing; the pointer is
        /// available through the inherited field. Ownership is set only after the error check, so a
        /// failed creation is never destroyed by this wrapper.
        /// </summary>
        internal void Create(PtrGetTypeFn ptrGetTypeFn,PtrGetAtFn ptrGetAtFn,PtrSetAtFn ptrSetAtFn,PtrAddTailFn ptrAddTailFn,PtrSetPageProcessedFn ptrSetPageProcessedFn,PtrGetPageProcessedFn ptrGetPageProcessedFn)
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = IPageCollection_Create(ptrGetTypeFn,ptrGetAtFn,ptrSetAtFn,ptrAddTailFn,ptrSetPageProcessedFn,ptrGetPageProcessedFn,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_isClassPointerFromCreate = true;
        }

        /// <summary>
        /// Returns early for borrowed or cleared pointers and zeroes the pointer only after the
        /// native destroy reports no error.
        /// </summary>
        internal void Destroy()
        {
            if(m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero) { return; }
            idrs_exception ex = new idrs_exception();
            IPageCollection_Destroy(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method has the same signature as object.GetType. A call through a WGPageCollection
        /// reference reaches it, while a call through an object reference gets the runtime type
        /// instead.
        /// </summary>
        internal PageCollectionType GetType()
        {
            idrs_exception ex = new idrs_exception();
            PageCollectionType ret = IPageCollection_GetType(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret;
        }

        /// <summary>
        /// The CPage wrapper is built before the null test. If IsNullObject returns 1 for the
        /// native result, that wrapper is disposed and null is returned, so callers must handle a
        /// null page for an index that has no page.
        /// </summary>
        internal CPage GetAt(uint uiPageIndex)
        {
            idrs_exception ex = new idrs_exception();
            IntPtr retPtr = IPageCollection_GetAt(m_classPointer,uiPageIndex,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            CPage ret = new CPage(retPtr,true);
            if (IsNullObject(retPtr) == 1) {
                ret.Dispose();
                return null;
            }
            return ret;
        }

        /// <summary>
        /// A null page is sent as IntPtr.Zero; the index is passed unchanged with no bounds check
        /// here.
        /// </summary>
        internal void SetAt(uint uiPageIndex,CPage argPage)
        {
            idrs_exception ex = new idrs_exception();
            IPageCollection_SetAt(m_classPointer,uiPageIndex,argPage == null ? IntPtr.Zero : argPage.GetPointer(),ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// A null page is passed as IntPtr.Zero, like in SetAt.
        /// </summary>
        internal void AddTail(CPage argPage)
        {
            idrs_exception ex = new idrs_exception();
            IPageCollection_AddTail(m_classPointer,argPage == null ? IntPtr.Zero : argPage.GetPointer(),ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// Converts the flag to 1 or 0 for the native call.
        /// </summary>
        internal void SetPageProcessed(uint uiPageIndex,Boolean argValue)
        {
            idrs_exception ex = new idrs_exception();
            IPageCollection_SetPageProcessed(m_classPointer,uiPageIndex,argValue == true ? 1 : 0,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// Any nonzero native value counts as processed.
        /// </summary>
        internal Boolean GetPageProcessed(uint uiPageIndex)
        {
            idrs_exception ex = new idrs_exception();
            int ret = IPageCollection_GetPageProcessed(m_classPointer,uiPageIndex,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret != 0 ? true : false;
        }
    }    
}
