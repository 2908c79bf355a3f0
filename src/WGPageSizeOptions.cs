/*
 * Wraps a native page-size options object in idrsc16.dll, setting and querying an enabled flag for
 * each page size and paper orientation pair. Both calls pass the two enum values straight to the
 * exports and convert the flag to 1 or 0 on the way in and from nonzero on the way out. An
 * ErrorCode above zero becomes a CIDRSException. Create, or isFromCreate true, makes Destroy free
 * the native object; SetPointer adopts a pointer without ownership.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageSizeOptions : WrapperGlue, IDisposable
    {
        internal WGPageSizeOptions(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// The ownership flag is set only after the native create succeeds, so a failure leaves
        /// Destroy nothing to free.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageSizeOptions_Create(ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageSizeOptions_Create(ref idrs_exception pargException);

        /// <summary>
        /// The enums are marshalled as their underlying values and bEnable as 1 or 0.
        /// </summary>
        internal void EnablePageSize(PageSize evPageSize, PaperOrientation evPageOrientation, bool bEnable)
        {
            idrs_exception ex = new idrs_exception();
            CPageSizeOptions_EnablePageSize(m_classPointer, evPageSize, evPageOrientation, bEnable ? 1 : 0, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSizeOptions_EnablePageSize(IntPtr argCPageSizeOptions, PageSize evPageSize, PaperOrientation evPageOrientation, int bEnable, ref idrs_exception pargException);

        /// <summary>
        /// Any nonzero result means enabled. For example, 1 or 5 both give true and 0 gives false.
        /// </summary>
        internal bool IsPageSizeEnabled(PageSize evPageSize, PaperOrientation evPageOrientation)
        {
            idrs_exception ex = new idrs_exception();
            int result = CPageSizeOptions_IsPageSizeEnabled(m_classPointer, evPageSize, evPageOrientation, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CPageSizeOptions_IsPageSizeEnabled(IntPtr argCPageSizeOptions, PageSize evPageSize, PaperOrientation evPageOrientation, ref idrs_exception pargException);

        internal WGPageSizeOptions()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Frees only an owned, nonzero pointer and clears it after success, so repeating the call
        /// does nothing.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || !(m_classPointer != IntPtr.Zero))
            {
                return;
            }
            idrs_exception ex = new idrs_exception();
            CPageSizeOptions_Destroy(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            m_classPointer = IntPtr.Zero;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageSizeOptions_Destroy(IntPtr argCPageSizeOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// The adopted pointer is not owned, so Destroy will not free it.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
