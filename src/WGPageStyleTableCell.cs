/*
 * Wraps one native table-cell style object behind internal get and set methods. Each method calls
 * one native function through P/Invoke, passing the stored cell pointer and a fresh error record,
 * and throws CIDRSException when the record comes back with an ErrorCode above zero. The cell
 * pointer comes either from outside (the pointer constructor or SetPointer) or from Create, and
 * only Create marks it as owned, which is what lets Destroy free it later. Booleans cross the
 * boundary as ints, colours go out as IDRS_COLOR and come back as IDRS_COLOR2, and the font style
 * travels as a raw pointer wrapped in CPageStyleFont. A pointer must be in place before any
 * accessor runs, because the accessors pass it on without checking it.
 */
using IDRSNET;
using System;

namespace IDRSNET
{
    class WGPageStyleTableCell : WrapperGlue, IDisposable
    {

        #region DllImports

        /// <summary>
        /// Returns the address of a newly allocated native cell. Errors are reported only through
        /// the ref record, not through the return value, so the caller must inspect ErrorCode after
        /// the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern System.IntPtr CPageStyleTableCell_Create(ref idrs_exception pargException);

        /// <summary>
        /// Frees a native cell. Destroy calls this only for a pointer that this wrapper obtained
        /// through Create.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_Destroy(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// Returns 1 when the given pointer refers to a null native object. GetFontStyle uses the
        /// result to choose between returning a wrapper and returning null.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(System.IntPtr argCObjPtr);
        
        /// <summary>
        /// Enum results are marshalled directly as their underlying values, so the managed
        /// HorizontalAlignment and VerticalAlignment members must keep the same numbers as the
        /// native side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern HorizontalAlignment CPageStyleTableCell_GetHorizontalAlignment(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern VerticalAlignment CPageStyleTableCell_GetVerticalAlignment(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// Padding values and, further down, border widths come back as plain ints. No range check
        /// happens on the managed side, so whatever the native cell holds is passed through.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetLeftPadding(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetRightPadding(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// Border presence flags are returned as Int32 rather than bool. The Get*Border methods
        /// turn any nonzero value into true.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetTopBorder(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetLeftBorder(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetBottomBorder(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetRightBorder(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// EntryPoint binds this managed name to the native export with the _internal suffix. The
        /// four border colour getters below use the same mapping, and all five return the
        /// IDRS_COLOR2 layout by value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", EntryPoint = "CPageStyleTableCell_GetBackgroundColor_internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTableCell_GetBackgroundColor(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", EntryPoint = "CPageStyleTableCell_GetTopBorderColor_internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTableCell_GetTopBorderColor(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", EntryPoint = "CPageStyleTableCell_GetLeftBorderColor_internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTableCell_GetLeftBorderColor(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", EntryPoint = "CPageStyleTableCell_GetBottomBorderColor_internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTableCell_GetBottomBorderColor(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", EntryPoint = "CPageStyleTableCell_GetRightBorderColor_internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTableCell_GetRightBorderColor(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetTopBorderWidth(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetLeftBorderWidth(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetBottomBorderWidth(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int CPageStyleTableCell_GetRightBorderWidth(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// Returns a raw pointer to the cell's font style. It can refer to a null object, which
        /// GetFontStyle detects with IsNullObject.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyleTableCell_GetFontStyle(System.IntPtr argCPageStyleTableCell, ref idrs_exception pargException);

        /// <summary>
        /// The setters return nothing, so a failure surfaces only through the exception record.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetHorizontalAlignment(System.IntPtr argCPageStyleTableCell, HorizontalAlignment evHorizontalAlignment, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetVerticalAlignment(System.IntPtr argCPageStyleTableCell, VerticalAlignment evVerticalAlignment, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetLeftPadding(System.IntPtr argCPageStyleTableCell, int iLeftPadding, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetRightPadding(System.IntPtr argCPageStyleTableCell, int iRightPadding, ref idrs_exception pargException);

        /// <summary>
        /// Border flags are sent as 0 or 1. The Set*Border methods do the bool-to-int conversion
        /// before calling.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetTopBorder(System.IntPtr argCPageStyleTableCell, int bTopBorder, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetLeftBorder(System.IntPtr argCPageStyleTableCell, int bLeftBorder, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetBottomBorder(System.IntPtr argCPageStyleTableCell, int bBottomBorder, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetRightBorder(System.IntPtr argCPageStyleTableCell, int bRightBorder, ref idrs_exception pargException);

        /// <summary>
        /// The colour is passed by reference, so the native side works on the caller's struct in
        /// place. Each Set*Color method copies that struct back into its CIDRSColor after a
        /// successful call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetBackgroundColor(System.IntPtr argCPageStyleTableCell, ref IDRS_COLOR stColorValue, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetTopBorderColor(System.IntPtr argCPageStyleTableCell, ref IDRS_COLOR stColorValue, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetLeftBorderColor(System.IntPtr argCPageStyleTableCell, ref IDRS_COLOR stColorValue, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetBottomBorderColor(System.IntPtr argCPageStyleTableCell, ref IDRS_COLOR stColorValue, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetRightBorderColor(System.IntPtr argCPageStyleTableCell, ref IDRS_COLOR stColorValue, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetTopBorderWidth(System.IntPtr argCPageStyleTableCell, int iTopBorderWidth, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetLeftBorderWidth(System.IntPtr argCPageStyleTableCell, int iLeftBorderWidth, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetBottomBorderWidth(System.IntPtr argCPageStyleTableCell, int iBottomBorderWidth, ref idrs_exception pargException);

        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetRightBorderWidth(System.IntPtr argCPageStyleTableCell, int iRightBorderWidth, ref idrs_exception pargException);

        /// <summary>
        /// Can receive IntPtr.Zero, which SetFontStyle passes when it is given a null font.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("idrsc16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void CPageStyleTableCell_SetFontStyle(System.IntPtr argCPageStyleTableCell, System.IntPtr argPageStyleFontSize, ref idrs_exception pargException);

        #endregion

        #region Constructor, Methods & Destructor

        /// <summary>
        /// Wraps an existing native cell. isFromCreate says whether Destroy may free it, and the
        /// default false leaves the native object's lifetime to whoever supplied the pointer.
        /// </summary>
        internal WGPageStyleTableCell(IntPtr ptr, bool isFromCreate = false)
        {
            // The base class's DLL import resolver is set up before any native call can be made
            // through this instance.
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Allocates a fresh native cell, makes this wrapper its owner, and returns the new pointer
        /// so callers can hand it to other native calls.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();

            // Ownership is cleared before the call. If the native call fails or reports an error,
            // the flag stays false and Destroy will not try to free the returned pointer.
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageStyleTableCell_Create(ref exception);

            // Only a positive ErrorCode counts as failure. Zero and negative values are treated as
            // success here and in every accessor of this class.
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Ownership is set only after a successful call, so the pointer becomes freeable by
            // Destroy only once the native cell is known to exist.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Like every getter below: build a new error record, call the native getter with the
        /// stored pointer, throw if ErrorCode is positive, and otherwise return the value. The
        /// pointer is not checked for IntPtr.Zero first.
        /// </summary>
        internal HorizontalAlignment GetHorizontalAlignment()
        {
            idrs_exception exception = new idrs_exception();

            // The enum value is returned as received. It is not checked against the defined
            // members of HorizontalAlignment.
            HorizontalAlignment evHorizontalAlignment = CPageStyleTableCell_GetHorizontalAlignment(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return evHorizontalAlignment;
        }

        internal VerticalAlignment GetVerticalAlignment()
        {
            idrs_exception exception = new idrs_exception();

            // Same handling as GetHorizontalAlignment: the vertical value is returned without
            // checking it against the enum's defined members.
            VerticalAlignment evVerticalAlignment = CPageStyleTableCell_GetVerticalAlignment(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return evVerticalAlignment;
        }

        /// <summary>
        /// Returns the native left padding unchanged. No unit conversion or clamping takes place on
        /// this side.
        /// </summary>
        internal int GetLeftPadding()
        {
            idrs_exception exception = new idrs_exception();

            int iLeftPadding = CPageStyleTableCell_GetLeftPadding(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return iLeftPadding;
        }

        /// <summary>
        /// Same pass-through as GetLeftPadding, for the right side.
        /// </summary>
        internal int GetRightPadding()
        {
            idrs_exception exception = new idrs_exception();

            int iRightPadding = CPageStyleTableCell_GetRightPadding(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return iRightPadding;
        }

        /// <summary>
        /// Converts the native int flag to bool. Any nonzero value, for example 1 or 2, yields
        /// true, and only 0 yields false.
        /// </summary>
        internal bool GetTopBorder()
        {
            idrs_exception exception = new idrs_exception();

            int bRet = CPageStyleTableCell_GetTopBorder(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            // The error check runs before this conversion, so a failed call throws instead of
            // reporting a flag.
            if(bRet != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same nonzero-to-true conversion as GetTopBorder, for the left edge.
        /// </summary>
        internal bool GetLeftBorder()
        {
            idrs_exception exception = new idrs_exception();

            int bRet = CPageStyleTableCell_GetLeftBorder(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            if (bRet != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same nonzero-to-true conversion as GetTopBorder, for the bottom edge.
        /// </summary>
        internal bool GetBottomBorder()
        {
            idrs_exception exception = new idrs_exception();

            int bRet = CPageStyleTableCell_GetBottomBorder(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            if (bRet != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same nonzero-to-true conversion as GetTopBorder, for the right edge.
        /// </summary>
        internal bool GetRightBorder()
        {
            idrs_exception exception = new idrs_exception();

            int bRet = CPageStyleTableCell_GetRightBorder(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            if (bRet != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the colour as an IDRS_COLOR2 struct by value and builds a new CIDRSColor from it
        /// on every call. Applying a change to the cell requires passing a colour to
        /// SetBackgroundColor.
        /// </summary>
        internal CIDRSColor GetBackgroundColor()
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR2 stRet = CPageStyleTableCell_GetBackgroundColor(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            // The CIDRSColor is built only after the error check passes, so no colour object is
            // created for a failed read.
            return new CIDRSColor(stRet);
        }

        /// <summary>
        /// Same read-and-wrap pattern as GetBackgroundColor, for the top border colour.
        /// </summary>
        internal CIDRSColor GetTopBorderColor()
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR2 stRet = CPageStyleTableCell_GetTopBorderColor(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return new CIDRSColor(stRet);
        }

        /// <summary>
        /// Same read-and-wrap pattern as GetBackgroundColor, for the left border colour.
        /// </summary>
        internal CIDRSColor GetLeftBorderColor()
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR2 stRet = CPageStyleTableCell_GetLeftBorderColor(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return new CIDRSColor(stRet);
        }

        /// <summary>
        /// Same read-and-wrap pattern as GetBackgroundColor, for the bottom border colour.
        /// </summary>
        internal CIDRSColor GetBottomBorderColor()
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR2 stRet = CPageStyleTableCell_GetBottomBorderColor(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return new CIDRSColor(stRet);
        }

        /// <summary>
        /// Same read-and-wrap pattern as GetBackgroundColor, for the right border colour.
        /// </summary>
        internal CIDRSColor GetRightBorderColor()
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR2 stRet = CPageStyleTableCell_GetRightBorderColor(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return new CIDRSColor(stRet);
        }

        /// <summary>
        /// Border widths are passed through as native ints, just like the padding getters, with no
        /// conversion on this side.
        /// </summary>
        internal int GetTopBorderWidth()
        {
            idrs_exception exception = new idrs_exception();

            int iTopBorderWidth = CPageStyleTableCell_GetTopBorderWidth(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return iTopBorderWidth;
        }

        internal int GetLeftBorderWidth()
        {
            idrs_exception exception = new idrs_exception();

            int iLeftBorderWidth = CPageStyleTableCell_GetLeftBorderWidth(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return iLeftBorderWidth;
        }

        internal int GetBottomBorderWidth()
        {
            idrs_exception exception = new idrs_exception();

            int iBottomBorderWidth = CPageStyleTableCell_GetBottomBorderWidth(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            return iBottomBorderWidth;
        }

        internal int GetRightBorderWidth()
        {
            idrs_exception exception = new idrs_exception();

            int iRightBorderWidth = CPageStyleTableCell_GetRightBorderWidth(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return iRightBorderWidth;
        }

        /// <summary>
        /// Returns the cell's font style as a CPageStyleFont, or null when the native side reports
        /// that the returned pointer refers to a null object.
        /// </summary>
        internal CPageStyleFont GetFontStyle()
        {
            idrs_exception exception = new idrs_exception();

            IntPtr pFont = CPageStyleTableCell_GetFontStyle(m_classPointer, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            // The wrapper is built with its ownership flag set to true, before the null test runs.
            CPageStyleFont font = new CPageStyleFont(pFont, true);

            // A result of 1 means the pointer refers to a null object. In that case the wrapper
            // just built is disposed and null is returned, so callers can test the result against
            // null. Any other result returns the wrapper.
            if (IsNullObject(pFont) == 1)
            {
                font.Dispose();
                return null;
            }
            return font;
        }

        /// <summary>
        /// Like every setter below: forward the value with the stored pointer and throw
        /// CIDRSException on a positive ErrorCode. Nothing is validated on the managed side, so
        /// acceptable values are decided by the native library.
        /// </summary>
        internal void SetHorizontalAlignment(HorizontalAlignment evHorizontalAlignment)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetHorizontalAlignment(m_classPointer, evHorizontalAlignment, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same forwarding as SetHorizontalAlignment. An undefined enum value is passed to the
        /// native side as its raw number.
        /// </summary>
        internal void SetVerticalAlignment(VerticalAlignment evVerticalAlignment)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetVerticalAlignment(m_classPointer, evVerticalAlignment, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// The padding is forwarded as given, so negative or very large values reach the native
        /// side. Any rejection comes back only through ErrorCode.
        /// </summary>
        internal void SetLeftPadding(int iLeftPadding)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetLeftPadding(m_classPointer, iLeftPadding, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same forwarding as SetLeftPadding, for the right side.
        /// </summary>
        internal void SetRightPadding(int iRightPadding)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetRightPadding(m_classPointer, iRightPadding, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Maps true to 1 and false to 0, the mirror of GetTopBorder's nonzero test, so a flag set
        /// here reads back as the same bool.
        /// </summary>
        internal void SetTopBorder(bool bTopBorder)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetTopBorder(m_classPointer, (bTopBorder == true ? (1) : (0)), ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same 1/0 mapping as SetTopBorder, for the left edge.
        /// </summary>
        internal void SetLeftBorder(bool bLeftBorder)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetLeftBorder(m_classPointer, (bLeftBorder == true ? (1) : (0)), ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same 1/0 mapping as SetTopBorder, for the bottom edge.
        /// </summary>
        internal void SetBottomBorder(bool bBottomBorder)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetBottomBorder(m_classPointer, (bBottomBorder == true ? (1) : (0)), ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same 1/0 mapping as SetTopBorder, for the right edge.
        /// </summary>
        internal void SetRightBorder(bool bRightBorder)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetRightBorder(m_classPointer, (bRightBorder == true ? (1) : (0)), ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Converts the CIDRSColor into an IDRS_COLOR struct, sends it by reference, and after a
        /// successful call copies the struct back into the caller's object with Update.
        /// </summary>
        internal void SetBackgroundColor(CIDRSColor stColorValue)
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR idrs_color = new IDRS_COLOR(stColorValue);

            CPageStyleTableCell_SetBackgroundColor(m_classPointer, ref idrs_color, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            // This runs only when no error was reported. A failed call leaves stColorValue as it
            // was, while a successful one makes it mirror whatever the native call left in the
            // struct.
            stColorValue.Update(idrs_color);
        }

        /// <summary>
        /// Same convert, send and update-back sequence as SetBackgroundColor, for the top border
        /// colour.
        /// </summary>
        internal void SetTopBorderColor(CIDRSColor stColorValue)
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR idrs_color = new IDRS_COLOR(stColorValue);

            CPageStyleTableCell_SetTopBorderColor(m_classPointer, ref idrs_color, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            stColorValue.Update(idrs_color);
        }

        /// <summary>
        /// Same convert, send and update-back sequence as SetBackgroundColor, for the left border
        /// colour.
        /// </summary>
        internal void SetLeftBorderColor(CIDRSColor stColorValue)
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR idrs_color = new IDRS_COLOR(stColorValue);

            CPageStyleTableCell_SetLeftBorderColor(m_classPointer, ref idrs_color, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            stColorValue.Update(idrs_color);
        }

        /// <summary>
        /// Same convert, send and update-back sequence as SetBackgroundColor, for the bottom border
        /// colour.
        /// </summary>
        internal void SetBottomBorderColor(CIDRSColor stColorValue)
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR idrs_color = new IDRS_COLOR(stColorValue);

            CPageStyleTableCell_SetBottomBorderColor(m_classPointer, ref idrs_color, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            stColorValue.Update(idrs_color);
        }

        /// <summary>
        /// Same convert, send and update-back sequence as SetBackgroundColor, for the right border
        /// colour.
        /// </summary>
        internal void SetRightBorderColor(CIDRSColor stColorValue)
        {
            idrs_exception exception = new idrs_exception();

            IDRS_COLOR idrs_color = new IDRS_COLOR(stColorValue);

            CPageStyleTableCell_SetRightBorderColor(m_classPointer, ref idrs_color, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }

            stColorValue.Update(idrs_color);
        }

        /// <summary>
        /// The width is forwarded unchanged, like the padding setters, and any validation happens
        /// natively.
        /// </summary>
        internal void SetTopBorderWidth(int iTopBorderWidth)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetTopBorderWidth(m_classPointer, iTopBorderWidth, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same forwarding as SetTopBorderWidth, for the left border.
        /// </summary>
        internal void SetLeftBorderWidth(int iLeftBorderWidth)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetLeftBorderWidth(m_classPointer, iLeftBorderWidth, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same forwarding as SetTopBorderWidth, for the bottom border.
        /// </summary>
        internal void SetBottomBorderWidth(int iBottomBorderWidth)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetBottomBorderWidth(m_classPointer, iBottomBorderWidth, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// Same forwarding as SetTopBorderWidth, for the right border.
        /// </summary>
        internal void SetRightBorderWidth(int iRightBorderWidth)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetRightBorderWidth(m_classPointer, iRightBorderWidth, ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// A null font is sent as IntPtr.Zero, and otherwise the font's own pointer is passed. This
        /// wrapper neither takes ownership of nor disposes the font object it receives.
        /// </summary>
        internal void SetFontStyle(CPageStyleFont argPageStyleFontSize)
        {
            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_SetFontStyle(m_classPointer, argPageStyleFontSize == null ? IntPtr.Zero : argPageStyleFontSize.GetPointer(), ref exception);

            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        /// <summary>
        /// This constructor assigns no pointer itself. Create or SetPointer must run before any
        /// getter or setter is used.
        /// </summary>
        internal WGPageStyleTableCell()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Frees the native cell only when this wrapper created it and still holds a nonzero
        /// pointer. A borrowed pointer, or one already destroyed, returns at once, so repeated
        /// calls do nothing further.
        /// </summary>
        internal void Destroy()
        {
            if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
                return;

            idrs_exception exception = new idrs_exception();

            CPageStyleTableCell_Destroy(m_classPointer, ref exception);

            // On a reported error the exception is thrown before the pointer is cleared, so the
            // wrapper keeps both the address and its ownership flag.
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Zeroing the pointer makes any later Destroy or Dispose return early at the first
            // check.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Dispose simply delegates to Destroy, so disposing a wrapper around a borrowed pointer
        /// leaves that native object untouched.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            System.GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Exposes the raw native pointer so it can be passed to other native calls. Ownership
        /// stays with this wrapper.
        /// </summary>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Adopts a pointer without taking ownership, so Destroy will never free it. The pointer
        /// held before is replaced without being passed to Destroy.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            // Clearing the flag keeps the adopted pointer from being freed by this wrapper, even
            // if the pointer it replaced had been owned.
            m_isClassPointerFromCreate = false;
        }
    }
}
