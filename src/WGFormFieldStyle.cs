/*
 * Wraps a native form-field style object in the idrsc16 library, exposing its text, border and
 * background colours, the on/off flags for those colours, and its border style, border width and
 * text alignment. Each accessor makes one P/Invoke call with the stored native pointer and a fresh
 * idrs_exception, and throws CIDRSException when the native side reports an ErrorCode above zero.
 * The inherited pointer field m_classPointer is shared by every call and must hold a live native
 * object first, set by Create, by the pointer constructor or by SetPointer. Ownership is tracked
 * in m_isClassPointerFromCreate, so Destroy and Dispose free only objects this wrapper created.
 */
using System;
using System.Runtime.InteropServices;


namespace IDRSNET
{
    /// <summary>
    /// Every native call receives m_classPointer, which this class inherits from WrapperGlue rather
    /// than declaring itself.
    /// </summary>
    internal class WGFormFieldStyle : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern System.IntPtr CFormFieldStyle_Create(ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void CFormFieldStyle_Destroy(
            System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern System.Int32 IsNullObject
            (System.IntPtr argCObjPtr);
        /// <summary>
        /// The colour getters bind to the native entry points ending in _internal and take the
        /// colour back as an IDRS_COLOR2 returned by value; the matching setters send a different
        /// struct, IDRS_COLOR.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CFormFieldStyle_GetTextColor_internal", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern IDRS_COLOR2 CFormFieldStyle_GetTextColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        /// <summary>
        /// The Has* flags cross the boundary as Int32 rather than a marshalled bool, and the C#
        /// wrappers convert them in both directions.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern System.Int32 CFormFieldStyle_GetHasTextColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CFormFieldStyle_GetBorderColor_internal", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern IDRS_COLOR2 CFormFieldStyle_GetBorderColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern System.Int32 CFormFieldStyle_GetHasBorderColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", EntryPoint = "CFormFieldStyle_GetBackgroundColor_internal", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern IDRS_COLOR2 CFormFieldStyle_GetBackgroundColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern System.Int32 CFormFieldStyle_GetHasBackgroundColor(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern FormFieldBorderStyle CFormFieldStyle_GetBorderStyle(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern System.Int32 CFormFieldStyle_GetBorderWidth(System.IntPtr argCFormFieldStyle, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern FormFieldTextAlignment CFormFieldStyle_GetTextAlignment(System.IntPtr argCFormFieldStyle,
            ref idrs_exception pargException);
        /// <summary>
        /// The colour is passed by reference, so the native side can write back into the struct;
        /// the managed setters then hand that struct back to the caller's CIDRSColor.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetTextColor(System.IntPtr argCFormFieldStyle, 
            ref IDRS_COLOR argColor,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetHasTextColor(System.IntPtr argCFormFieldStyle, 
            System.Int32 argValue,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetBorderColor(System.IntPtr argCFormFieldStyle, 
            ref IDRS_COLOR argColor,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetHasBorderColor(System.IntPtr argCFormFieldStyle, 
            System.Int32 argValue, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetBackgroundColor(System.IntPtr argCFormFieldStyle,
            ref IDRS_COLOR argColor,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetHasBackgroundColor(System.IntPtr argCFormFieldStyle,
            System.Int32 argValue,
            ref idrs_exception pargException);
        /// <summary>
        /// Border style and text alignment are also passed by reference, so whatever the native
        /// call leaves in them reaches the caller's variable through the ref parameters of
        /// SetBorderStyle and SetTextAlignment.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetBorderStyle(System.IntPtr argCFormFieldStyle,
            ref FormFieldBorderStyle argBorderStyle,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetBorderWidth(System.IntPtr argCFormFieldStyle,
            System.Int32 argWidth,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void CFormFieldStyle_SetTextAlignment(System.IntPtr argCFormFieldStyle,
            ref FormFieldTextAlignment argTextAlignment,
            ref idrs_exception pargException);
        /// <summary>
        /// Wraps an existing native pointer; with the default isFromCreate of false the wrapper
        /// does not own it, and Destroy will leave it alone.
        /// </summary>
        internal WGFormFieldStyle(System.IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }
        internal System.IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            // Ownership is cleared before the native call, so if creation throws, the pointer
            // assigned below is never freed by Destroy.
            m_isClassPointerFromCreate = false;
            m_classPointer = CFormFieldStyle_Create(ref exception);
            // Only an ErrorCode above zero is treated as a failure; zero or a negative code lets
            // the result through unchanged.
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Ownership is set only after a successful create, and the new pointer is returned so
            // callers can hand it to other native wrappers.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }
        internal CIDRSColor GetTextColor()
        {
            idrs_exception exception = new idrs_exception();
            IDRS_COLOR2 color = CFormFieldStyle_GetTextColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // The IDRS_COLOR2 returned by value is wrapped in a new CIDRSColor, so every call
            // yields a separate managed object.
            return new CIDRSColor(color);
        }
        internal Boolean GetHasTextColor()
        {
            idrs_exception exception = new idrs_exception();
            System.Int32 val = CFormFieldStyle_GetHasTextColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Any nonzero native value counts as true; for example a returned 2 gives true and
            // only 0 gives false.
            if (val != 0)
                return true;
            return false;
        }
        internal CIDRSColor GetBorderColor()
        {
            idrs_exception exception = new idrs_exception();
            IDRS_COLOR2 color = CFormFieldStyle_GetBorderColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return new CIDRSColor(color);
        }
        internal Boolean GetHasBorderColor()
        {
            idrs_exception exception = new idrs_exception();
            System.Int32 val = CFormFieldStyle_GetHasBorderColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            if (val != 0)
                return true;
            return false;
        }
        internal CIDRSColor GetBackgroundColor()
        {
            idrs_exception exception = new idrs_exception();
            IDRS_COLOR2 color = CFormFieldStyle_GetBackgroundColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return new CIDRSColor(color);
        }
        internal Boolean GetHasBackgroundColor()
        {
            idrs_exception exception = new idrs_exception();
            System.Int32 val = CFormFieldStyle_GetHasBackgroundColor(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            if (val != 0)
                return true;
            return false;
        }
        internal FormFieldBorderStyle GetBorderStyle()
        {
            idrs_exception exception = new idrs_exception();
            // The enum value comes straight from the native side, with no check that it names a
            // defined FormFieldBorderStyle member.
            FormFieldBorderStyle borderStyle = CFormFieldStyle_GetBorderStyle(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return borderStyle;
        }
        internal System.Int32 GetBorderWidth()
        {
            idrs_exception exception = new idrs_exception();
            // The width is returned as the native side reports it, with no range check here.
            System.Int32 width = CFormFieldStyle_GetBorderWidth(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return width;
        }
        internal FormFieldTextAlignment GetTextAlignment()
        {
            idrs_exception exception = new idrs_exception();
            FormFieldTextAlignment textAlignment = CFormFieldStyle_GetTextAlignment(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            return textAlignment;
        }
        internal void SetTextColor(CIDRSColor argColor)
        {
            idrs_exception exception = new idrs_exception();
            // The managed colour is converted to the IDRS_COLOR layout the native setter expects.
            IDRS_COLOR col = new IDRS_COLOR(argColor);
            CFormFieldStyle_SetTextColor(m_classPointer,
                ref col,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Runs only after a successful call, so on error the caller's CIDRSColor is not
            // touched.
            argColor.Update(col);
        }
        internal void SetHasTextColor(Boolean argValue)
        {
            idrs_exception exception = new idrs_exception();
            // The bool becomes 1 or 0 because the native setter takes an Int32 flag.
            System.Int32 val = argValue ? 1 : 0;
            CFormFieldStyle_SetHasTextColor(m_classPointer,
                val,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        internal void SetBorderColor(CIDRSColor argColor)
        {
            idrs_exception exception = new idrs_exception();
            IDRS_COLOR col = new IDRS_COLOR(argColor);
            CFormFieldStyle_SetBorderColor(m_classPointer,
                ref col,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            argColor.Update(col);
        }
        internal void SetHasBorderColor(Boolean argValue)
        {
            idrs_exception exception = new idrs_exception();
            System.Int32 val = argValue ? 1 : 0;
            CFormFieldStyle_SetHasBorderColor(m_classPointer,
                val,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        internal void SetBackgroundColor(CIDRSColor argColor)
        {
            idrs_exception exception = new idrs_exception();
            IDRS_COLOR col = new IDRS_COLOR(argColor);
            CFormFieldStyle_SetBackgroundColor(m_classPointer,
                ref col,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            argColor.Update(col);
        }
        internal void SetHasBackgroundColor(Boolean argValue)
        {
            idrs_exception exception = new idrs_exception();
            System.Int32 val = argValue ? 1 : 0;
            CFormFieldStyle_SetHasBackgroundColor(m_classPointer,
                val,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        /// <summary>
        /// The caller's variable is passed by reference all the way to the native call, so it may
        /// hold a different value afterwards.
        /// </summary>
        internal void SetBorderStyle(ref FormFieldBorderStyle argBorderStyle)
        {
            idrs_exception exception = new idrs_exception();
            CFormFieldStyle_SetBorderStyle(m_classPointer,
                ref argBorderStyle,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        internal void SetBorderWidth(System.Int32 argWidth)
        {
            idrs_exception exception = new idrs_exception();
            // The width is forwarded as is; zero or negative values are not rejected here.
            CFormFieldStyle_SetBorderWidth(m_classPointer,
                argWidth,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        /// <summary>
        /// Like SetBorderStyle, the ref argument lets the native side update the caller's alignment
        /// value.
        /// </summary>
        internal void SetTextAlignment(ref FormFieldTextAlignment argTextAlignment)
        {
            idrs_exception exception = new idrs_exception();
            CFormFieldStyle_SetTextAlignment(m_classPointer,
                ref argTextAlignment,
                ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
        }
        /// <summary>
        /// Leaves the inherited pointer and ownership flag at their defaults; Create or SetPointer
        /// must run before any accessor is used.
        /// </summary>
        internal WGFormFieldStyle()
        {
            SetDllImportResolver();
        }
        internal void Destroy()
        {
            // Borrowed pointers are never freed here, only ones this wrapper created.
            if (!m_isClassPointerFromCreate)
                return;
            // A zero pointer means there is nothing to free, which also covers a second call after
            // a successful destroy.
            if (m_classPointer == (System.IntPtr)0)
                return;
            idrs_exception exception = new idrs_exception();
            CFormFieldStyle_Destroy(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Zeroing the pointer makes later Destroy or Dispose calls return early; if the native
            // destroy throws, the pointer is kept.
            m_classPointer = (System.IntPtr)0;
        }
        public void Dispose()
        {
            Destroy();
            // Tells the runtime not to run a finalizer for this object once it has been disposed.
            GC.SuppressFinalize(this);
        }
        internal System.IntPtr GetPointer()
        {
            return m_classPointer;
        }
        internal void SetPointer(System.IntPtr ptr)
        {
            // The ownership flag is cleared on the same step, so a pointer set this way is treated
            // as borrowed and Destroy will not free it.
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
