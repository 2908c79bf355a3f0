using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Wraps a native rotate object. Its overloads work either on a single image or on every image
    /// inside a page.
    /// </summary>
    internal class WGRotate : WrapperGlue, IDisposable
    {
        #region DLL imports

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_Create")]
        static extern IntPtr CRotate_Create(IntPtr argIDRS, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_Destroy")]
        static extern void CRotate_Destroy(IntPtr argCRotate, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_Rotate")]
        static extern void CRotate_Rotate(IntPtr argCRotate, IntPtr argImage, double dAngle, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_Rotate2")]
        static extern void CRotate_Rotate2(IntPtr argCRotate, IntPtr argImage, double dAngle, ref IDRS_COLOR stBackgroundColor, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_Rotate3")]
        static extern void CRotate_Rotate3(IntPtr argCRotate, IntPtr argPage, double dAngle, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_CorrectOrientation")]
        static extern void CRotate_CorrectOrientation(IntPtr argCRotate, IntPtr argImage, PageOrientation evPageOrientation, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRotate_CorrectOrientation2")]
        static extern void CRotate_CorrectOrientation2(IntPtr argCRotate, IntPtr argPage, PageOrientation evPageOrientation, ref idrs_exception pargException);

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Adopts an existing handle. Pass isFromCreate true only if Dispose should free it.
        /// </summary>
        internal WGRotate(IntPtr ptr, bool isFromCreate = false)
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

            m_classPointer = CRotate_Create(argIDRS != null ? argIDRS.GetPointer() : IntPtr.Zero, ref exc);

            // Only a positive error code is treated as failure, here and in every call below.
            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // Ownership is granted only after the error check, so a failed Create leaves nothing
            // for Destroy to free.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Rotate an image by using the black color as background color for the rotated image.
        /// </summary>
        /// <param name="argImage">Image to rotate.</param>
        /// <param name="dAngle">Rotation angle.</param>
        /// <exception cref="CIDRSException" />
        internal void Rotate(CImage argImage, double dAngle)
        {
            idrs_exception exc = new idrs_exception();
            // dAngle is passed unchanged with no range check, and a null image becomes a zero
            // pointer.
            CRotate_Rotate(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, dAngle, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Rotate an image by using a custom color as background color for the rotated image.
        /// </summary>
        /// <param name="argImage">Image to rotate.</param>
        /// <param name="dAngle">Rotation angle.</param>
        /// <param name="stBackgroundColor">Color used as background after rotate image.</param>
        /// <exception cref="CIDRSException" />
        internal void Rotate(CImage argImage, double dAngle, CIDRSColor stBackgroundColor)
        {
            idrs_exception exc = new idrs_exception();
            // The color is copied into a marshalled struct passed by ref. Any change the native
            // call makes to that copy is not carried back to stBackgroundColor.
            IDRS_COLOR temp = new IDRS_COLOR(stBackgroundColor);
            CRotate_Rotate2(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, dAngle, ref temp, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Rotate a page by using the black color as background color for the rotated images.
        /// </summary>
        /// <param name="argPage">Page to rotate.</param>
        /// <param name="dAngle">Rotation angle.</param>
        /// <exception cref="CIDRSException" />
        internal void Rotate(CPage argPage, double dAngle)
        {
            idrs_exception exc = new idrs_exception();
            // A null page is sent as a zero pointer, the same as for images, and rejecting it is
            // left to the native call.
            CRotate_Rotate3(m_classPointer, argPage != null ? argPage.GetPointer() : IntPtr.Zero, dAngle, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Corrects the image orientation.
        /// </summary>
        /// <param name="argImage">Image to correct orientation.</param>
        /// <param name="evPageOrientation">Correct page orientation estimated e.q. estimate OSD.</param>
        /// <exception cref="CIDRSException" />
        internal void CorrectOrientation(CImage argImage, PageOrientation evPageOrientation)
        {
            idrs_exception exc = new idrs_exception();
            // The orientation is passed as given, with no check that it is a defined
            // PageOrientation member.
            CRotate_CorrectOrientation(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, evPageOrientation, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Corrects the page orientation of all images inside the given page.
        /// </summary>
        /// <param name="argPage">Page to correct orientation of all images inside the page.</param>
        /// <param name="evPageOrientation">Correct page orientation estimated e.q. estimate OSD.</param>
        /// <exception cref="CIDRSException" />
        internal void CorrectOrientation(CPage argPage, PageOrientation evPageOrientation)
        {
            idrs_exception exc = new idrs_exception();
            // Works on the whole page. The orientation value is passed unchecked, as in the image
            // overload.
            CRotate_CorrectOrientation2(m_classPointer, argPage != null ? argPage.GetPointer() : IntPtr.Zero, evPageOrientation, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }


        #endregion

        #region Dispose pattern    

        internal WGRotate()
        {
            // Pointer and ownership stay unset until Create or SetPointer runs.
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) // Dispose of DLL object only from class with accosiated DLL object
            {
                idrs_exception exc = new idrs_exception();
                CRotate_Destroy(m_classPointer, ref exc);

                if (exc.ErrorCode > 0)
                {
                    throw new CIDRSException(exc);
                }

                // Zeroed only after a successful destroy. A repeated Destroy is then a no-op, and
                // a failed one keeps the handle for a retry.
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
