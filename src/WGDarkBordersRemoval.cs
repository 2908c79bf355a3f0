/*
 * Wraps a native dark-border removal object from idrsc16.dll, holding its pointer in the inherited
 * m_classPointer field. Create binds it to the pointer of a CIDRS engine; RemoveDarkBorders then
 * runs on a CImage with a crop flag and three byte thresholds, and the maximum border width and
 * height are set and read as unsigned 32-bit values. Methods that reach the native side build a
 * fresh idrs_exception and throw CIDRSException when its ErrorCode is positive. Destroy and
 * Dispose free the native object only when m_isClassPointerFromCreate says this wrapper created
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDarkBordersRemoval : WrapperGlue, IDisposable
    {
        #region DllImports
        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDarkBordersRemoval_Create(IntPtr argIDRS, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDarkBordersRemoval_Destroy(IntPtr argCDarkBordersRemoval, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_RemoveDarkBorders", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDarkBordersRemoval_RemoveDarkBorders(IntPtr argCDarkBordersRemoval, IntPtr argImage, Int32 bCropImage, byte ubDarkBorder, byte ubDarkInside, byte ubDelta, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_SetMaxBorderWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDarkBordersRemoval_SetMaxBorderWidth(IntPtr argCDarkBordersRemoval, UInt32 uiMaxBorderWidth, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_GetMaxBorderWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CDarkBordersRemoval_GetMaxBorderWidth(IntPtr argCDarkBordersRemoval, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_SetMaxBorderHeight", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDarkBordersRemoval_SetMaxBorderHeight(IntPtr argCDarkBordersRemoval, UInt32 uiMaxBorderHeight, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDarkBordersRemoval_GetMaxBorderHeight", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CDarkBordersRemoval_GetMaxBorderHeight(IntPtr argCDarkBordersRemoval, ref idrs_exception pargException);
        #endregion

        #region Constructors
        /// <param name="ptr">CDarkBordersRemoval ptr</param>
        /// <param name="isFromCreate">Will be true if IntPtr is from Create function, else false</param>
        internal WGDarkBordersRemoval(IntPtr ptr, bool isFromCreate = false)
        {
            // isFromCreate defaults to false, so a wrapper built from a bare pointer does not free
            // it unless the caller states that the pointer came from a create call.
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception exception = new idrs_exception();
            // Reset before the call so a failed create, which throws below, leaves the wrapper
            // marked as not owning whatever pointer came back.
            m_isClassPointerFromCreate = false;
            // A null CIDRS becomes IntPtr.Zero; whether the native side accepts that is decided
            // there, and a refusal reaches the caller only through a positive ErrorCode.
            m_classPointer = CDarkBordersRemoval_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal void RemoveDarkBorders(CImage argImage, bool bCropImage, byte ubDarkBorder, byte ubDarkInside, byte ubDelta)
        {
            idrs_exception exception = new idrs_exception();
            // The crop flag goes over as Int32 1 or 0 and the three bytes are passed unchanged
            // with no range check here, so for example ubDelta 255 reaches the native call as 255.
            // A null image is sent as IntPtr.Zero.
            CDarkBordersRemoval_RemoveDarkBorders(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), bCropImage ? 1 : 0, ubDarkBorder, ubDarkInside, ubDelta, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal void SetMaxBorderWidth(UInt32 uiMaxBorderWidth)
        {
            idrs_exception exception = new idrs_exception();
            // The width is passed through unchecked; reading it back with GetMaxBorderWidth shows
            // what the native object actually holds.
            CDarkBordersRemoval_SetMaxBorderWidth(m_classPointer, uiMaxBorderWidth, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal UInt32 GetMaxBorderWidth()
        {
            idrs_exception exception = new idrs_exception();
            // The returned value is only handed back after the error check; when ErrorCode is
            // positive it is discarded and the exception thrown instead.
            UInt32 returnValue = CDarkBordersRemoval_GetMaxBorderWidth(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return returnValue;
        }


        internal void SetMaxBorderHeight(UInt32 uiMaxBorderHeight)
        {
            idrs_exception exception = new idrs_exception();
            // Same pattern as the width setter: the value goes through unchecked and errors
            // surface only through ErrorCode.
            CDarkBordersRemoval_SetMaxBorderHeight(m_classPointer, uiMaxBorderHeight, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal UInt32 GetMaxBorderHeight()
        {
            idrs_exception exception = new idrs_exception();
            // Read back after any SetMaxBorderHeight; a positive ErrorCode throws before the value
            // is returned.
            UInt32 returnValue = CDarkBordersRemoval_GetMaxBorderHeight(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return returnValue;
        }

        internal WGDarkBordersRemoval()
        {
            // Sets no pointer; Create or SetPointer must supply one before other methods are
            // called, since each passes m_classPointer as it stands.
            SetDllImportResolver();
        }

        #endregion
        #region Destructors

        internal void Destroy()
        {
            // Frees only a self-created pointer; the zeroing after success makes repeated Destroy
            // or Dispose calls no-ops, while a failed native destroy throws and leaves the pointer
            // in place.
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
            {
                idrs_exception exception = new idrs_exception();

                CDarkBordersRemoval_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
                m_classPointer = IntPtr.Zero;
            }
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            // Destroy runs first, so if it throws, SuppressFinalize is not reached.
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Public Methods

        /// <returns>Returns CDarkBordersRemoval ptr</returns>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            // The new pointer is treated as borrowed, so Destroy leaves it alone; any previously
            // held object is not freed by this call.
            m_isClassPointerFromCreate = false;
        }
        #endregion
    }
}
