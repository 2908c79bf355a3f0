/*
 * Gives managed code access to one native OCR alternative of a text element, namely its text
 * value, confidence and local score, through cdecl P/Invoke. Each method passes the stored native
 * pointer, checks the idrs_exception filled in by the call, and throws CIDRSException when its
 * ErrorCode is positive. Strings travel in WGidrs_string objects that are disposed as soon as each
 * call ends. Only pointers obtained through Create, or passed with isFromCreate set to true, are
 * freed by Destroy. SetPointer swaps in a borrowed pointer without freeing the old one.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Unlike the other element wrappers, it caches no arrays, so Destroy has only the native
    /// object itself to free.
    /// </summary>
    class WGPageTextElementAlternative : WrapperGlue, IDisposable
    {
        #region Dll Imports

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElementAlternative_Create(ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElementAlternative_Destroy(IntPtr argCPageTextElementAlternative, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElementAlternative_GetTextValue(IntPtr argCPageTextElementAlternative, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElementAlternative_SetTextValue(IntPtr argCPageTextElementAlternative, IntPtr strTextValue, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 CPageTextElementAlternative_GetOcrConfidence(IntPtr argCPageTextElementAlternative, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElementAlternative_SetOcrConfidence(IntPtr argCPageTextElementAlternative, UInt32 uiOcrConfidence, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 CPageTextElementAlternative_GetOcrLocalScore(IntPtr argCPageTextElementAlternative, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElementAlternative_SetOcrLocalScore(IntPtr argCPageTextElementAlternative, UInt32 uiOcrLocalScore, ref idrs_exception pargException);


        #endregion
        /// <summary>
        /// The default of false treats the pointer as borrowed, so Destroy will not free it.
        /// </summary>
        internal WGPageTextElementAlternative(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            var ex = new idrs_exception();

            // Ownership is cleared before the native call so that a failed create leaves Destroy
            // with nothing to free.
            m_isClassPointerFromCreate = false;

            m_classPointer = CPageTextElementAlternative_Create(ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // Marked as owned only after the error check passes.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal string GetTextValue()
        {
            var ex = new idrs_exception();

            IntPtr result = CPageTextElementAlternative_GetTextValue(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The native string handle is wrapped with true and released at the end of the using
            // block, after GetBuffer has produced the managed string that is returned.
            using (var result_local = new WGidrs_string(result, true))
            {
                return result_local.GetBuffer();
            }
        }

        internal void SetTextValue(string strTextValue)
        {
            var ex = new idrs_exception();

            // The native copy of the text lives only for this call and is disposed even if the
            // call throws.
            using (var strTextValue_local = new WGidrs_string(strTextValue))
            {
                CPageTextElementAlternative_SetTextValue(m_classPointer, strTextValue_local.GetPointer(), ref ex);

                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }
        }

        internal UInt32 GetOcrConfidence()
        {
            var ex = new idrs_exception();

            UInt32 result = CPageTextElementAlternative_GetOcrConfidence(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal void SetOcrConfidence(UInt32 uiOcrConfidence)
        {
            var ex = new idrs_exception();

            // The confidence value is passed unchecked; any rejection arrives through ex.
            CPageTextElementAlternative_SetOcrConfidence(m_classPointer, uiOcrConfidence, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal UInt32 GetOcrLocalScore()
        {
            var ex = new idrs_exception();

            UInt32 result = CPageTextElementAlternative_GetOcrLocalScore(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal void SetOcrLocalScore(UInt32 uiOcrLocalScore)
        {
            var ex = new idrs_exception();

            CPageTextElementAlternative_SetOcrLocalScore(m_classPointer, uiOcrLocalScore, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        /// <summary>
        /// Sets no pointer; Create or SetPointer must run before the accessors are used.
        /// </summary>
        internal WGPageTextElementAlternative()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Borrowed or already freed pointers return early, so a second Destroy after a
            // successful one is harmless.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            var ex = new idrs_exception();

            CPageTextElementAlternative_Destroy(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The pointer is cleared only after a successful native destroy, so a failed one can
            // be retried.
            m_classPointer = IntPtr.Zero;
        }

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
        /// The previous pointer is not freed here, and the new one is marked as not owned.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
