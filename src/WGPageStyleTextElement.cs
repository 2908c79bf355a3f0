/*
 * Wraps one native page-style text element, reached through a stored pointer, and exposes its
 * formatting flags, text direction, font style, colors, baseline and a list of blob cleanup
 * rectangles. Every accessor follows one pattern. It creates a fresh exception record and passes
 * the stored pointer and that record by reference to the matching native export. It then throws
 * CIDRSException when the record's ErrorCode is above zero. Native integer flags become bools by a
 * nonzero test, and bools go back to native code as 1 or 0. Destroy and Dispose free the native
 * element only when this instance owns it, that is, when the pointer came from Create or the
 * constructor was told it came from a create call.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Keeps no state of its own beyond the inherited pointer and ownership flag, so every getter
    /// reads live from the native element and every setter writes straight through.
    /// </summary>
    internal class WGPageStyleTextElement : WrapperGlue, IDisposable
    {
        /// <summary>
        /// None of the native entry points reports failure through its return value; each fills the
        /// exception record passed by reference, so every caller has to test ErrorCode after the
        /// call before using any result.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyleTextElement_Create(ref idrs_exception pargException);

        /// <summary>
        /// Called only from Destroy, and only for a pointer this instance owns.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_Destroy(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        /// <summary>
        /// Used by GetFontStyle to ask whether a returned font pointer stands for a null native
        /// object; only a result of 1 is treated as null there.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsUnderlined(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsBold(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsItalic(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsFixedFont(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsDropCapital(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsSuperscript(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsSubscript(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsUnderlineStart(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_IsUnderlineEnd(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        /// <summary>
        /// The native return value is marshaled directly into the TextDirection enum, with no
        /// mapping step in between.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern TextDirection CPageStyleTextElement_GetTextDirection(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageStyleTextElement_GetFontStyle(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        /// <summary>
        /// The color getters bind to the exported names ending in _internal and return an
        /// IDRS_COLOR2 by value, a different struct from the IDRS_COLOR that the color setters pass
        /// by reference.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CPageStyleTextElement_GetForegroundColor_internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTextElement_GetForegroundColor(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CPageStyleTextElement_GetBackgroundColor_internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_COLOR2 CPageStyleTextElement_GetBackgroundColor(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_GetBaseline(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        /// <summary>
        /// The count and the index-based rectangle functions below all work on the same native
        /// rectangle list; this wrapper keeps no copy of it.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CPageStyleTextElement_GetBlobCleanupRectanglesCount(IntPtr argCPageStyleTextElement, ref idrs_exception pargException);

        /// <summary>
        /// The index goes to native code unchecked; the wrapper does no range test before the call.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_RECT CPageStyleTextElement_GetBlobCleanupRectangleAt(IntPtr argCPageStyleTextElement, Int32 iIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetUnderlined(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetBold(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetItalic(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetFixedFont(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetDropCapital(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetSuperscript(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetSubscript(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetUnderlineStart(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetUnderlineEnd(IntPtr argCPageStyleTextElement, Int32 bValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetTextDirection(IntPtr argCPageStyleTextElement, TextDirection evTextDirection, ref idrs_exception pargException);

        /// <summary>
        /// Receives IntPtr.Zero when SetFontStyle is given a null font.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetFontStyle(IntPtr argCPageStyleTextElement, IntPtr argFontStyle, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CPageStyleTextElement_SetForegroundColor", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetForegroundColor(IntPtr argCPageStyleTextElement, ref IDRS_COLOR stColor, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CPageStyleTextElement_SetBackgroundColor", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetBackgroundColor(IntPtr argCPageStyleTextElement, ref IDRS_COLOR stColor, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetBaseline(IntPtr argCPageStyleTextElement, Int32 iBaselineValue, ref idrs_exception pargException);

        /// <summary>
        /// The rectangle is passed by reference, so the native side can write into the struct that
        /// the wrapper later copies back to the caller's CIDRSRect.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_AddBlobCleanupRectangle(IntPtr argCPageStyleTextElement, ref IDRS_RECT stRectangle, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_SetBlobCleanupRectangleAt(IntPtr argCPageStyleTextElement, Int32 iIndex, ref IDRS_RECT stRectangle, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageStyleTextElement_RemoveBlobCleanupRectangleAt(IntPtr argCPageStyleTextElement, Int32 iIndex, ref idrs_exception pargException);


        /// <summary>
        /// Wraps an existing native pointer. With isFromCreate true this instance becomes the owner
        /// and Destroy will free the element; with the default false the pointer is only borrowed
        /// and Destroy leaves it alone.
        /// </summary>
        internal WGPageStyleTextElement(IntPtr ptr, bool isFromCreate = false)
        {
            // Runs before any native call is made through this instance.
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Allocates a new native element and adopts it. The ownership flag is cleared before the
        /// call and set only after the error check passes. If creation reports an error, the
        /// instance therefore holds the returned pointer without owning it, and a later Destroy
        /// returns early instead of freeing it.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception stException = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageStyleTextElement_Create(ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// The native flag is an Int32. Any nonzero value, for example 1 or -1, gives true, and 0
        /// gives false.
        /// </summary>
        internal bool IsUnderlined()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsUnderlined = CPageStyleTextElement_IsUnderlined(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsUnderlined != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The error check comes before the conversion, so a failed native call throws instead of
        /// returning whatever value it produced.
        /// </summary>
        internal bool IsBold()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsBold = CPageStyleTextElement_IsBold(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsBold != 0)
                return true;
            else
                return false;
        }

        internal bool IsItalic()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsItalic = CPageStyleTextElement_IsItalic(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsItalic != 0)
                return true;
            else
                return false;
        }

        internal bool IsFixedFont()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsFixedFont = CPageStyleTextElement_IsFixedFont(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsFixedFont != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Follows the same read, check, then nonzero-test sequence as the other flag getters.
        /// </summary>
        internal bool IsDropCapital()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsDropCapital = CPageStyleTextElement_IsDropCapital(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsDropCapital != 0)
                return true;
            else
                return false;
        }

        internal bool IsSuperscript()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsSuperscript = CPageStyleTextElement_IsSuperscript(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsSuperscript != 0)
                return true;
            else
                return false;
        }

        internal bool IsSubscript()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsSubscript = CPageStyleTextElement_IsSubscript(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsSubscript != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Read independently of IsUnderlined and IsUnderlineEnd; the wrapper does not tie the
        /// three underline flags to one another.
        /// </summary>
        internal bool IsUnderlineStart()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsUnderlineStart = CPageStyleTextElement_IsUnderlineStart(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsUnderlineStart != 0)
                return true;
            else
                return false;
        }

        internal bool IsUnderlineEnd()
        {
            idrs_exception stException = new idrs_exception();
            Int32 bIsUnderlineEnd = CPageStyleTextElement_IsUnderlineEnd(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            if (bIsUnderlineEnd != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A native value with no matching TextDirection member is returned as is, because no
        /// validation happens here.
        /// </summary>
        internal TextDirection GetTextDirection()
        {
            idrs_exception stException = new idrs_exception();
            TextDirection evTextDirection = CPageStyleTextElement_GetTextDirection(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return evTextDirection;
        }

        /// <summary>
        /// Wraps the returned font pointer in a CPageStyleFont built with true as its second
        /// argument, then asks native code whether that pointer is a null object. When IsNullObject
        /// returns 1, the wrapper is disposed and null is returned, so callers must check for null
        /// before using the font.
        /// </summary>
        internal CPageStyleFont GetFontStyle()
        {
            idrs_exception stException = new idrs_exception();
            IntPtr pFont = CPageStyleTextElement_GetFontStyle(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            CPageStyleFont cPageStyleFont = new CPageStyleFont(pFont, true);
            // Only the exact value 1 counts as null; any other result keeps and returns the
            // wrapper.
            if (IsNullObject(pFont) == 1)
            {
                cPageStyleFont.Dispose();
                return null;
            }
            return cPageStyleFont;
        }

        /// <summary>
        /// Builds a new CIDRSColor from the IDRS_COLOR2 returned by value, so each call yields a
        /// separate CIDRSColor object.
        /// </summary>
        internal CIDRSColor GetForegroundColor()
        {
            idrs_exception stException = new idrs_exception();
            IDRS_COLOR2 stIDRSColor = CPageStyleTextElement_GetForegroundColor(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return new CIDRSColor(stIDRSColor);
        }

        internal CIDRSColor GetBackgroundColor()
        {
            idrs_exception stException = new idrs_exception();
            IDRS_COLOR2 stIDRSColor = CPageStyleTextElement_GetBackgroundColor(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return new CIDRSColor(stIDRSColor);
        }

        /// <summary>
        /// Returns the raw native Int32 baseline with no conversion or range check.
        /// </summary>
        internal int GetBaseline()
        {
            idrs_exception stException = new idrs_exception();
            Int32 iBaselineValue = CPageStyleTextElement_GetBaseline(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return iBaselineValue;
        }

        /// <summary>
        /// Read from native code on every call, since nothing is cached here. Callers pair this
        /// count with GetBlobCleanupRectangleAt to walk the list, and it reflects any add or remove
        /// made through this wrapper.
        /// </summary>
        internal int GetBlobCleanupRectanglesCount()
        {
            idrs_exception stException = new idrs_exception();
            Int32 iRectanglesCount = CPageStyleTextElement_GetBlobCleanupRectanglesCount(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return iRectanglesCount;
        }

        /// <summary>
        /// Copies the returned IDRS_RECT into a new CIDRSRect, so the caller gets a separate object
        /// rather than a view into the native list.
        /// </summary>
        internal CIDRSRect GetBlobCleanupRectangleAt(int iIndex)
        {
            idrs_exception stException = new idrs_exception();
            IDRS_RECT stRectangle = CPageStyleTextElement_GetBlobCleanupRectangleAt(m_classPointer, iIndex, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            return new CIDRSRect(stRectangle);
        }

        /// <summary>
        /// Converts the bool to the native 1 or 0 convention, the inverse of the nonzero test used
        /// by the flag getters.
        /// </summary>
        internal void SetUnderlined(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetUnderlined(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetBold(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetBold(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetItalic(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetItalic(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetFixedFont(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetFixedFont(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        /// <summary>
        /// Same conversion as the other flag setters: true is sent as 1 and false as 0.
        /// </summary>
        internal void SetDropCapital(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetDropCapital(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetSuperscript(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetSuperscript(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetSubscript(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetSubscript(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetUnderlineStart(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetUnderlineStart(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        internal void SetUnderlineEnd(bool bValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetUnderlineEnd(m_classPointer, bValue == true ? 1 : 0, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        /// <summary>
        /// The enum value is passed to native code without any validation.
        /// </summary>
        internal void SetTextDirection(TextDirection evTextDirection)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetTextDirection(m_classPointer, evTextDirection, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        /// <summary>
        /// A null font is sent as IntPtr.Zero instead of raising an exception; otherwise the font's
        /// current native pointer is passed.
        /// </summary>
        internal void SetFontStyle(CPageStyleFont argFontStyle)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetFontStyle(m_classPointer, argFontStyle == null ? IntPtr.Zero : argFontStyle.GetPointer(), ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        /// <summary>
        /// Copies the color into an IDRS_COLOR struct and passes it by reference. After a
        /// successful call, Update writes the struct back into stColor, so any change the native
        /// side made to the struct shows in the caller's object. If the call fails, the exception
        /// is thrown before Update and stColor is not updated.
        /// </summary>
        internal void SetForegroundColor(CIDRSColor stColor)
        {
            idrs_exception stException = new idrs_exception();
            IDRS_COLOR stIDRSColor = new IDRS_COLOR(stColor);;
            CPageStyleTextElement_SetForegroundColor(m_classPointer, ref stIDRSColor, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            stColor.Update(stIDRSColor);
        }

        /// <summary>
        /// Same copy-in and write-back round trip as SetForegroundColor, applied to the background
        /// color.
        /// </summary>
        internal void SetBackgroundColor(CIDRSColor stColor)
        {
            idrs_exception stException = new idrs_exception();
            IDRS_COLOR stIDRSColor = new IDRS_COLOR(stColor);;
            CPageStyleTextElement_SetBackgroundColor(m_classPointer, ref stIDRSColor, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            stColor.Update(stIDRSColor);
        }

        /// <summary>
        /// The baseline value is passed through unchanged, with no range check.
        /// </summary>
        internal void SetBaseline(int iBaselineValue)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_SetBaseline(m_classPointer, iBaselineValue, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }

        /// <summary>
        /// Marshals the rectangle as an IDRS_RECT by reference and appends it to the native list.
        /// The struct is copied back into stRectangle only after the error check passes.
        /// </summary>
        internal void AddBlobCleanupRectangle(CIDRSRect stRectangle)
        {
            idrs_exception stException = new idrs_exception();
            IDRS_RECT stIDRSRect = new IDRS_RECT(stRectangle);;
            CPageStyleTextElement_AddBlobCleanupRectangle(m_classPointer, ref stIDRSRect, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            stRectangle.Update(stIDRSRect);
        }

        /// <summary>
        /// Replaces the entry at iIndex, using the same copy-in and write-back steps as
        /// AddBlobCleanupRectangle; iIndex is not checked here.
        /// </summary>
        internal void SetBlobCleanupRectangleAt(int iIndex, CIDRSRect stRectangle)
        {
            idrs_exception stException = new idrs_exception();
            IDRS_RECT stIDRSRect = new IDRS_RECT(stRectangle);;
            CPageStyleTextElement_SetBlobCleanupRectangleAt(m_classPointer, iIndex, ref stIDRSRect, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            stRectangle.Update(stIDRSRect);
        }

        /// <summary>
        /// Nothing is cached in this wrapper, so later count and index reads come straight from the
        /// native list as it stands after the removal.
        /// </summary>
        internal void RemoveBlobCleanupRectangleAt(int iIndex)
        {
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_RemoveBlobCleanupRectangleAt(m_classPointer, iIndex, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
        }




        /// <summary>
        /// Assigns no pointer. Create or SetPointer has to supply one before the accessors can
        /// reach a native element.
        /// </summary>
        internal WGPageStyleTextElement()
        {
            SetDllImportResolver();
        }
        /// <summary>
        /// Returns immediately for borrowed pointers or once the pointer is already zero, so a
        /// second call after a successful destroy does nothing. The pointer is zeroed only after
        /// the native destroy reports no error, so after a failure it stays set and ownership is
        /// unchanged.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
                return;
            idrs_exception stException = new idrs_exception();
            CPageStyleTextElement_Destroy(m_classPointer, ref stException);
            if (stException.ErrorCode > 0)
                throw new CIDRSException(stException);
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// GC.SuppressFinalize runs only if Destroy completes without throwing.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hands out the raw pointer without transferring ownership. After Destroy has freed an
        /// owned element, the pointer is IntPtr.Zero.
        /// </summary>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Replaces the pointer and marks it as borrowed, so Destroy will not free it. The native
        /// object held before is not destroyed by this call.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
