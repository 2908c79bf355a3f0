using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Wraps a native resize object. The native calls return nothing, so the only result is in the
    /// image passed and a failure shows only as a CIDRSException.
    /// </summary>
    internal class WGResize : WrapperGlue, IDisposable
    {
        #region DLL imports

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CResize_Create")]
        static extern IntPtr CResize_Create(IntPtr argIDRS, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CResize_Destroy")]
        static extern void CResize_Destroy(IntPtr argCResize, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CResize_Resize")]
        static extern void CResize_Resize(IntPtr argCResize, IntPtr argImage, uint uiPercentage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CResize_Resize2")]
        static extern void CResize_Resize2(IntPtr argCResize, IntPtr argImage, uint uiNewWidth, uint uiNewHeight, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CResize_ResizeToResolution")]
        static extern void CResize_ResizeToResolution(IntPtr argCResize, IntPtr argImage, uint uiTargetResolution, ref idrs_exception pargException);

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Adopts an existing handle. Pass isFromCreate true only if Dispose should free it.
        /// </summary>
        internal WGResize(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }
        #endregion

        #region Class members

        /// <summary>
        /// Create an object of type provided in argument.
        /// </summary>
        /// <param name="argIDRS">Initialized IDRS object.</param>
        /// <exception cref="CIDRSException" />
        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception exc = new idrs_exception();

            m_isClassPointerFromCreate = false; // Dispose of wrapper will dispoe of old pointer if this is true.

            m_classPointer = CResize_Create(argIDRS != null ? argIDRS.GetPointer() : IntPtr.Zero, ref exc);

            // Only a positive error code is treated as failure.
            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // Set only after the error check, so a failed Create never leaves this wrapper owning
            // a handle.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Resizes or zooms an image to specific percentage of original size.
        /// Color image will be converted to gray-scale image.
        /// </summary>
        /// <param name="argImage">Image to resize or zoom.</param>
        /// <param name="uiPercentage">Value in percentage to resize or zoom an image.</param>
        /// <exception cref="CIDRSException" />
        internal void Resize(CImage argImage, uint uiPercentage)
        {
            idrs_exception exc = new idrs_exception();
            // uiPercentage is unsigned, so negative values cannot reach the native call. Zero is
            // passed through unchecked.
            CResize_Resize(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, uiPercentage, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Resizes or zooms an image to specific dimensions.
        /// Color image will be converted to gray-scale image.
        /// </summary>
        /// <param name="argImage">Image to resize or zoom.</param>
        /// <param name="uiNewWidth">Width of resized or zoomed image.</param>
        /// <param name="uiNewHeight">Height of resized or zoomed image.</param>
        /// <exception cref="CIDRSException" />
        internal void Resize(CImage argImage, uint uiNewWidth, uint uiNewHeight)
        {
            idrs_exception exc = new idrs_exception();
            // Width and height go through unchecked, and no aspect ratio is kept here.
            CResize_Resize2(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, uiNewWidth, uiNewHeight, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Resizes or zooms an image to specific resolution.
        /// Color image will be converted to gray-scale image.
        /// </summary>
        /// <param name="argImage">Image to resize or zoom.</param>
        /// <param name="uiTargetResolution">DPI resolution of resized or zoomed image.</param>
        /// <exception cref="CIDRSException" />
        internal void ResizeToResolution(CImage argImage, uint uiTargetResolution)
        {
            idrs_exception exc = new idrs_exception();
            // The target resolution is not validated here, so any value, including zero, reaches
            // the native call.
            CResize_ResizeToResolution(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, uiTargetResolution, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }


        #endregion

        #region Dispose pattern    

        internal WGResize()
        {
            // Pointer and ownership stay unset until Create or SetPointer runs.
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) // Dispose of DLL object only from class with accosiated DLL object
            {
                idrs_exception exc = new idrs_exception();
                CResize_Destroy(m_classPointer, ref exc);

                if (exc.ErrorCode > 0)
                {
                    throw new CIDRSException(exc);
                }

                // Zeroing after a successful destroy makes a second Destroy a no-op. A failed
                // destroy keeps the handle so it can be retried.
                m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Destroy();
            // Not reached if Destroy throws.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Helper methods
        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            // The previous handle is dropped without being destroyed, even when this wrapper
            // created it.
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false; // Dispose of wrapper will not dispoe of old pointer if this is true. The user is responsible for that.
        }

        #endregion

    }
}
