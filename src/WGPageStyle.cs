/*
 * Wraps a native page style in idrsc16.dll that exposes an array of paragraph lists.
 * GetPageParagraphLists caches the array wrapper it returns and reuses it while
 * IsArrayPtrDifferent reports the same native array, releasing the extra handle instead.
 * SetPageParagraphLists passes an array's pointer back to the native side. Every export reports
 * errors through idrs_exception, and an ErrorCode above zero becomes a CIDRSException. Ownership
 * comes from Create or isFromCreate true, and only an owning wrapper disposes the cached array and
 * frees the style in Destroy.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageStyle : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cache for GetPageParagraphLists. Destroy disposes it only when this wrapper owns the
        /// native style.
        /// </summary>
        internal CIDRSObjArray<CPageStyleParagraphList> m_objarrGetPageParagraphLists;

        internal WGPageStyle(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        /// <summary>
        /// The ownership flag is set only after the native call succeeds, so a failed create leaves
        /// Destroy nothing to free.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageStyle_Create(ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyle_Create(ref idrs_exception pargException);

        /// <summary>
        /// The first call wraps the handle as an owning array. When IsArrayPtrDifferent reports a
        /// new handle, a fresh wrapper replaces the cache. Otherwise the just-returned handle is
        /// released with ArrayInterface_Destroy and the cached wrapper is returned, so callers get
        /// the same object across calls.
        /// </summary>
        internal CIDRSObjArray<CPageStyleParagraphList> GetPageParagraphLists()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageStyle_GetPageParagraphLists(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            if (m_objarrGetPageParagraphLists == null)
            {
                m_objarrGetPageParagraphLists = new CIDRSObjArray<CPageStyleParagraphList>(intPtr, isFromCreate: true);
            }
            else if (m_objarrGetPageParagraphLists.IsArrayPtrDifferent(intPtr))
            {
                m_objarrGetPageParagraphLists = new CIDRSObjArray<CPageStyleParagraphList>(intPtr, isFromCreate: true);
            }
            else
            {
                ArrayInterface_Destroy(intPtr, ref ex);
                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }
            return m_objarrGetPageParagraphLists;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyle_GetPageParagraphLists(IntPtr argCPageStyle, ref idrs_exception pargException);

        /// <summary>
        /// The argument must not be null: GetPointer is called on it directly, so null throws
        /// NullReferenceException before the native call.
        /// </summary>
        internal void SetPageParagraphLists(CIDRSObjArray<CPageStyleParagraphList> argxPageParagraphLists)
        {
            idrs_exception ex = new idrs_exception();
            CPageStyle_SetPageParagraphLists(m_classPointer, argxPageParagraphLists.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyle_SetPageParagraphLists(IntPtr argCPageStyle, IntPtr argxPageParagraphLists, ref idrs_exception pargException);

        internal WGPageStyle()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Returns at once for an adopted or already released style, leaving the cached array
        /// undisposed in that case. Otherwise the array is disposed before the style, and the
        /// pointer is cleared only after the native destroy succeeds.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || !(m_classPointer != IntPtr.Zero))
            {
                return;
            }
            if (m_objarrGetPageParagraphLists != null)
            {
                m_objarrGetPageParagraphLists.Dispose();
            }
            idrs_exception ex = new idrs_exception();
            CPageStyle_Destroy(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            m_classPointer = IntPtr.Zero;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyle_Destroy(IntPtr argCPageStyle, ref idrs_exception pargException);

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
        /// The adopted pointer is not owned, so Destroy will not free it. The cached paragraph-list
        /// wrapper from the previous pointer is kept.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
