/*
 * Gives managed code access to a native text element: its bounding polygon, text, language, style,
 * OCR confidence, local score and a list of alternatives. Each method sends the stored
 * m_classPointer to its cdecl native counterpart and raises CIDRSException when the returned error
 * code is positive. Strings cross the boundary wrapped in WGidrs_string, which is disposed by a
 * using block in both directions. Object-valued getters wrap the native pointer and return null
 * when the native side reports a null object. The alternatives array is cached in
 * m_objarrGetAlternatives, and Destroy disposes it before freeing the native element, but only
 * when the element came from Create or was marked as owned.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Works on the pointer and ownership flag inherited from WrapperGlue; every member here reads
    /// or changes those two fields.
    /// </summary>
    class WGPageTextElement : WrapperGlue, IDisposable
    {
        #region Dll Imports

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElement_Create(ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_Destroy(IntPtr argCPageTextElement, ref idrs_exception pargException);

        /// <summary>
        /// GetBoundingPolygon and GetStyle compare this result against 1 only, treating 1 as a null
        /// object.
        /// </summary>
        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElement_GetBoundingPolygon(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetBoundingPolygon(IntPtr argCPageTextElement, IntPtr argBoundingPolygon, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElement_GetTextValue(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetTextValue(IntPtr argCPageTextElement, IntPtr strTextValue, ref idrs_exception pargException);

        /// <summary>
        /// The native enum value is marshalled straight into Language with no managed conversion.
        /// </summary>
        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Language CPageTextElement_GetLanguage(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElement_GetStyle(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 CPageTextElement_GetOcrConfidence(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetOcrConfidence(IntPtr argCPageTextElement, UInt32 uiOcrConfidence, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 CPageTextElement_GetOcrLocalScore(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetOcrLocalScore(IntPtr argCPageTextElement, UInt32 uiOcrLocalScore, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CPageTextElement_GetAlternatives(IntPtr argCPageTextElement, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetLanguage(IntPtr argCPageTextElement, Language evLanguage, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetStyle(IntPtr argCPageTextElement, IntPtr argStyle, ref idrs_exception pargException);

        [DllImport(DllIdrsc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CPageTextElement_SetAlternatives(IntPtr argCPageTextElement, IntPtr xAlternatives, ref idrs_exception pargException);


        #endregion
        /// <summary>
        /// With isFromCreate left at false, the wrapped element is treated as borrowed and Destroy
        /// will not free it.
        /// </summary>
        internal WGPageTextElement(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            var ex = new idrs_exception();

            // Clearing ownership first means a failed native create leaves Destroy with nothing to
            // free.
            m_isClassPointerFromCreate = false;

            m_classPointer = CPageTextElement_Create(ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // Set only on success, so a thrown error never leaves a half-created element marked as
            // owned.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal CPolygon GetBoundingPolygon()
        {
            var ex = new idrs_exception();

            IntPtr result = CPageTextElement_GetBoundingPolygon(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The wrapper is created before the null check and disposed again when the native side
            // reports no polygon, so callers see null instead of an empty wrapper.
            var retVal = new CPolygon(result, true);
            if (IsNullObject(result) == 1)
            {
                retVal.Dispose();

                return null;
            }

            return retVal;
        }

        internal void SetBoundingPolygon(CPolygon argBoundingPolygon)
        {
            var ex = new idrs_exception();

            // A null polygon is sent to the native side as IntPtr.Zero.
            CPageTextElement_SetBoundingPolygon(m_classPointer, (argBoundingPolygon == null) ? IntPtr.Zero : argBoundingPolygon.GetPointer(), ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal string GetTextValue()
        {
            var ex = new idrs_exception();

            IntPtr result = CPageTextElement_GetTextValue(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // The native string handle is wrapped with true and disposed when the using block
            // ends; GetBuffer produces the managed string first, so the caller never holds the
            // native buffer.
            using (var result_local = new WGidrs_string(result, true))
            {
                return result_local.GetBuffer();
            }
        }

        internal void SetTextValue(string strTextValue)
        {
            var ex = new idrs_exception();

            // The native copy of the text exists only for this call; the using block disposes it
            // even when the call fails and throws.
            using (var strTextValue_local = new WGidrs_string(strTextValue))
            {
                CPageTextElement_SetTextValue(m_classPointer, strTextValue_local.GetPointer(), ref ex);

                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }
        }

        internal Language GetLanguage()
        {
            var ex = new idrs_exception();

            Language result = CPageTextElement_GetLanguage(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal CPageStyleTextElement GetStyle()
        {
            var ex = new idrs_exception();

            IntPtr result = CPageTextElement_GetStyle(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // Same pattern as GetBoundingPolygon: a native null style becomes a disposed wrapper
            // and a null return.
            var retVal = new CPageStyleTextElement(result, true);
            if (IsNullObject(result) == 1)
            {
                retVal.Dispose();

                return null;
            }

            return retVal;
        }

        internal UInt32 GetOcrConfidence()
        {
            var ex = new idrs_exception();

            // The native value is returned unchanged; no range is imposed on the managed side.
            UInt32 result = CPageTextElement_GetOcrConfidence(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal void SetOcrConfidence(UInt32 uiOcrConfidence)
        {
            var ex = new idrs_exception();

            // The value is passed unchecked; only a native rejection reported through ex stops it.
            CPageTextElement_SetOcrConfidence(m_classPointer, uiOcrConfidence, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal UInt32 GetOcrLocalScore()
        {
            var ex = new idrs_exception();

            UInt32 result = CPageTextElement_GetOcrLocalScore(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            return result;
        }

        internal void SetOcrLocalScore(UInt32 uiOcrLocalScore)
        {
            var ex = new idrs_exception();

            CPageTextElement_SetOcrLocalScore(m_classPointer, uiOcrLocalScore, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        /// <summary>
        /// Returns one managed array across calls, so callers share it and see a new instance only
        /// when the native array pointer changes.
        /// </summary>
        internal CIDRSObjArray<CPageTextElementAlternative> GetAlternatives()
        {
            var ex = new idrs_exception();

            IntPtr arrayPointer = CPageTextElement_GetAlternatives(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // If managed object isn't created. This is only the case
            // when this method is called the first time.
            if (m_objarrGetAlternatives == null)
            {
                m_objarrGetAlternatives = new CIDRSObjArray<CPageTextElementAlternative>(arrayPointer, true);
            }
            // Creates a new object if underlying native object is new, when Cleanup is called between.
            else if (m_objarrGetAlternatives.IsArrayPtrDifferent(arrayPointer))
            {
                m_objarrGetAlternatives = new CIDRSObjArray<CPageTextElementAlternative>(arrayPointer, true);
            }
            // Free native array after use, if managed object already is created and
            // underlying native object stays the same.
            else
            {
                ArrayInterface_Destroy(arrayPointer, ref ex);

                // If freeing the extra handle fails, the exception propagates and the cached array
                // is not returned.
                if (ex.ErrorCode > 0)
                {
                    throw new CIDRSException(ex);
                }
            }

            return m_objarrGetAlternatives;
        }

        internal void SetLanguage(Language evLanguage)
        {
            var ex = new idrs_exception();

            CPageTextElement_SetLanguage(m_classPointer, evLanguage, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetStyle(CPageStyleTextElement argStyle)
        {
            var ex = new idrs_exception();

            // A null style is mapped to IntPtr.Zero rather than refused.
            CPageTextElement_SetStyle(m_classPointer, (argStyle == null) ? IntPtr.Zero : argStyle.GetPointer(), ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        internal void SetAlternatives(CIDRSObjArray<CPageTextElementAlternative> xAlternatives)
        {
            var ex = new idrs_exception();

            // xAlternatives must not be null, since GetPointer is called on it without a null
            // mapping.
            CPageTextElement_SetAlternatives(m_classPointer, xAlternatives.GetPointer(), ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        /// <summary>
        /// Cache behind GetAlternatives; it stays null until the first call, and Destroy disposes
        /// it before the native element goes away.
        /// </summary>
        internal CIDRSObjArray<CPageTextElementAlternative> m_objarrGetAlternatives;
        /// <summary>
        /// Stores no pointer; Create or SetPointer has to run before any getter or setter.
        /// </summary>
        internal WGPageTextElement()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Borrowed or already freed pointers are skipped, so repeated Destroy calls after a
            // success do nothing.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            // Frees the allocated memory in the native object before deleting the object
            if (m_objarrGetAlternatives != null)
            {
                m_objarrGetAlternatives.Dispose();
            }

            var ex = new idrs_exception();

            CPageTextElement_Destroy(m_classPointer, ref ex);

            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            // Zeroing happens only after the native destroy succeeds; a throw leaves the pointer
            // in place for another attempt.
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
        /// The old pointer is dropped without being freed, and the new one is marked as borrowed,
        /// so Destroy leaves it alone.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
