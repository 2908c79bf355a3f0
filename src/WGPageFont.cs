/*
 * Wraps a native page-font object, exposing its names, style flags, family type and text font set
 * through Cdecl exports. Each export reports errors in an idrs_exception, and any positive
 * ErrorCode becomes a CIDRSException. Strings cross the boundary in WGidrs_string helpers, and
 * booleans travel as ints. Create marks the native object as owned, while the pointer constructor
 * and SetPointer adopt one; Destroy, called from Dispose, frees only an owned, non-zero pointer
 * and then clears it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageFont : WrapperGlue, IDisposable
    {

        #region Free function references
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageFont_Create(ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_Destroy(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int IsNullObject(IntPtr argCObjPtr);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageFont_GetFontFamilyName(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageFont_GetFontPostscriptName(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageFont_IsBold(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageFont_IsItalic(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int CPageFont_IsAsian(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern FontFamilyType CPageFont_GetFamilyType(IntPtr argCPageFont, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetFontFamilyName(IntPtr argCPageFont, IntPtr strFontFamilyName, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetFontPostscriptName(IntPtr argCPageFont, IntPtr strFontPostscriptName, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetBold(IntPtr argCPageFont, int bValue, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetItalic(IntPtr argCPageFont, int bValue, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetAsian(IntPtr argCPageFont, int bValue, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetFamilyType(IntPtr argCPageFont, ref FontFamilyType evFamilyType, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageFont_SetTextFontSet(IntPtr argCPageFont, FontInfoComputation evFontSet, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern FontInfoComputation CPageFont_GetTextFontSet(IntPtr argCPageFont, ref idrs_exception pargException);
        #endregion

        /// <summary>
        /// Adopts an existing pointer; unless isFromCreate is true, Destroy will not free it.
        /// </summary>
        internal WGPageFont(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Ownership is cleared before the native call, so a failed creation never reaches
        /// CPageFont_Destroy, and is set again only after success.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception idrs_exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageFont_Create(ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// The native string is wrapped with the flag set to true and disposed when the using block
        /// ends, after GetBuffer has produced the managed string that is returned.
        /// </summary>
        internal string GetFontFamilyName()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr str_ptr = CPageFont_GetFontFamilyName(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            using (WGidrs_string HelperIDRS_String = new WGidrs_string(str_ptr, true))
            {
                return HelperIDRS_String.GetBuffer();
            }
        }

        /// <summary>
        /// Uses the same string handling as GetFontFamilyName.
        /// </summary>
        internal string GetFontPostscriptName()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr str_ptr = CPageFont_GetFontPostscriptName(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            using (WGidrs_string HelperIDRS_String = new WGidrs_string(str_ptr, true))
            {
                return HelperIDRS_String.GetBuffer();
            }
        }

        /// <summary>
        /// Any nonzero int from the native side means true, so 1 and 2 both give true; only 0 gives
        /// false.
        /// </summary>
        internal bool IsBold()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageFont_IsBold(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same int-to-bool rule as IsBold.
        /// </summary>
        internal bool IsItalic()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageFont_IsItalic(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same int-to-bool rule as IsBold.
        /// </summary>
        internal bool IsAsian()
        {
            idrs_exception idrs_exception = new idrs_exception();
            int result = CPageFont_IsAsian(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        internal FontFamilyType GetFamilyType()
        {
            idrs_exception idrs_exception = new idrs_exception();
            FontFamilyType result = CPageFont_GetFamilyType(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        /// <summary>
        /// The managed name is placed in a WGidrs_string, and the native call is made inside the
        /// using block while that helper is still alive.
        /// </summary>
        internal void SetFontFamilyName(string strFontFamilyName)
        {
            idrs_exception idrs_exception = new idrs_exception();
            using (WGidrs_string HelperIDRS_String = new WGidrs_string(strFontFamilyName))
            {
                CPageFont_SetFontFamilyName(m_classPointer, HelperIDRS_String.GetPointer(), ref idrs_exception);
                if (idrs_exception.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception);
                }
            }
        }

        /// <summary>
        /// Uses the same string handling as SetFontFamilyName.
        /// </summary>
        internal void SetFontPostscriptName(string strFontPostscriptName)
        {
            idrs_exception idrs_exception = new idrs_exception();
            using (WGidrs_string HelperIDRS_String = new WGidrs_string(strFontPostscriptName))
            {
                CPageFont_SetFontPostscriptName(m_classPointer, HelperIDRS_String.GetPointer(), ref idrs_exception);
                if (idrs_exception.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception);
                }
            }
        }

        /// <summary>
        /// true is sent as 1 and false as 0.
        /// </summary>
        internal void SetBold(bool bValue)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_SetBold(m_classPointer, (bValue ? 1 : 0), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Uses the same bool-to-int mapping as SetBold.
        /// </summary>
        internal void SetItalic(bool bValue)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_SetItalic(m_classPointer, (bValue ? 1 : 0), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Uses the same bool-to-int mapping as SetBold.
        /// </summary>
        internal void SetAsian(bool bValue)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_SetAsian(m_classPointer, (bValue ? 1 : 0), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// The enum is passed by reference, so the native side receives the address of the caller's
        /// variable rather than a copy of its value.
        /// </summary>
        internal void SetFamilyType(ref FontFamilyType evFamilyType)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_SetFamilyType(m_classPointer, ref evFamilyType, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        /// <summary>
        /// Pairs with GetTextFontSet; here the enum is passed by value.
        /// </summary>
        internal void SetTextFontSet(FontInfoComputation evFontSet)
        {
            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_SetTextFontSet(m_classPointer, evFontSet, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        internal FontInfoComputation GetTextFontSet()
        {
            idrs_exception idrs_exception = new idrs_exception();
            FontInfoComputation result = CPageFont_GetTextFontSet(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            return result;
        }

        /// <summary>
        /// Binds no native object; Create or SetPointer supplies one before the other calls are
        /// used.
        /// </summary>
        internal WGPageFont()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Returns at once for an adopted or zero pointer, so only objects made by Create are
        /// freed, and a repeat call after a successful destroy does nothing.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }

            idrs_exception idrs_exception = new idrs_exception();
            CPageFont_Destroy(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
            // Clearing the pointer is what makes later Destroy or Dispose calls return early.
            m_classPointer = IntPtr.Zero;
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose of resources
        /// </summary>
        public void Dispose()
        {
            // If Destroy throws, SuppressFinalize is not reached.
            Destroy();
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Returns the raw pointer; ownership stays with this wrapper.
        /// </summary>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Adopts the pointer as not owned; this call does not destroy any object the wrapper
        /// created before.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
