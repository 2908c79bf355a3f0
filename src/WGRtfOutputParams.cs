using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Wraps native RTF output parameters. Unlike the other wrappers, Create here needs only a page
    /// layout and no CIDRS object.
    /// </summary>
    internal class WGRtfOutputParams : WrapperGlue, IDisposable
    {
        #region DLL imports

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_Create")]
        static extern IntPtr CRtfOutputParams_Create(PageLayout evPageLayout, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_Destroy")]
        static extern void CRtfOutputParams_Destroy(IntPtr argCRtfOutputParams, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_GetPageLayout")]
        static extern PageLayout CRtfOutputParams_GetPageLayout(IntPtr argCRtfOutputParams, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_GetJpegCompressionOptions")]
        static extern IntPtr CRtfOutputParams_GetJpegCompressionOptions(IntPtr argCRtfOutputParams, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_SetJpegCompressionOptions")]
        static extern void CRtfOutputParams_SetJpegCompressionOptions(IntPtr argCRtfOutputParams, IntPtr argJpegCompressionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_GetPageSizeOptions")]
        static extern IntPtr CRtfOutputParams_GetPageSizeOptions(IntPtr argCRtfOutputParams, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRtfOutputParams_SetPageSizeOptions")]
        static extern void CRtfOutputParams_SetPageSizeOptions(IntPtr argCRtfOutputParams, IntPtr argPageSizeOptions, ref idrs_exception pargException);

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Adopts an existing handle. Pass isFromCreate true only if Dispose should free it.
        /// </summary>
        internal WGRtfOutputParams(IntPtr ptr, bool isFromCreate = false)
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
        /// <param name="evPageLayout">Page layout of the RTF page containing the original image on this RTF page.</param>
        /// <exception cref="CIDRSException" />
        internal IntPtr Create(PageLayout evPageLayout)
        {
            idrs_exception exc = new idrs_exception();

            m_isClassPointerFromCreate = false; // Dispose of wrapper will dispoe of old pointer if this is true.

            // The layout is passed as given, with no check that it is a defined PageLayout member.
            m_classPointer = CRtfOutputParams_Create(evPageLayout, ref exc);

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
        /// Returns the page layout.
        /// </summary>
        /// <returns>Returns a PageLayout enum value.</returns>
        /// <exception cref="CIDRSException" />
        internal PageLayout GetPageLayout()
        {
            idrs_exception exc = new idrs_exception();
            PageLayout retVal = CRtfOutputParams_GetPageLayout(m_classPointer, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            return retVal;
        }

        /// <summary>
        /// Return the JPEG compression options.
        /// </summary>
        /// <returns>If the option Jpeg compression is set, it returns the object of type CJpegCompressionOptions.
        ///          Otherwise null.</returns>
        /// <exception cref="CIDRSException" />
        internal CJpegCompressionOptions GetJpegCompressionOptions()
        {
            idrs_exception exc = new idrs_exception();
            IntPtr retVal = CRtfOutputParams_GetJpegCompressionOptions(m_classPointer, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // The wrapper is built with true as its second argument before the null check, so the
            // IsNullObject result decides whether it is returned or disposed.
            CJpegCompressionOptions returnVal = new CJpegCompressionOptions(retVal, true);

            // When the native side reports a null object, the wrapper is disposed and null is
            // returned. Callers therefore test for null instead of getting a wrapper over nothing.
            if (IsNullObject(retVal) == 1)
            {
                returnVal.Dispose();
                return null;
            }

            return returnVal;
        }

        /// <summary>
        /// Sets the JPEG compression options.
        /// </summary>
        /// <param name="argJpegCompressionOptions">Pointer to the object of type CJpegCompressionOptions.</param>
        /// <exception cref="CIDRSException" />
        internal void SetJpegCompressionOptions(CJpegCompressionOptions argJpegCompressionOptions)
        {
            idrs_exception exc = new idrs_exception();
            // Only the pointer is handed over, and this wrapper keeps no reference to
            // argJpegCompressionOptions. A null argument becomes a zero pointer.
            CRtfOutputParams_SetJpegCompressionOptions(m_classPointer, argJpegCompressionOptions != null ? argJpegCompressionOptions.GetPointer() : IntPtr.Zero, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }

        /// <summary>
        /// Return the page size options.
        /// </summary>
        /// <returns>If the options are set, it returns the object of type CPageSizeOptions, otherwise null.</returns>
        /// <exception cref="CIDRSException" />
        internal CPageSizeOptions GetPageSizeOptions()
        {
            idrs_exception exc = new idrs_exception();
            IntPtr retVal = CRtfOutputParams_GetPageSizeOptions(m_classPointer, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // Built before the null check for the same reason as in GetJpegCompressionOptions.
            CPageSizeOptions returnVal = new CPageSizeOptions(retVal, true);

            // A null native object yields null, and the wrapper made above is disposed first.
            if (IsNullObject(retVal) == 1)
            {
                returnVal.Dispose();
                return null;
            }

            return returnVal;
        }

        /// <summary>
        /// Sets the page size options.
        /// </summary>
        /// <param name="argPageSizeOptions">Pointer to the object of type CPageSizeOptions.</param>
        /// <exception cref="CIDRSException" />
        internal void SetPageSizeOptions(CPageSizeOptions argPageSizeOptions)
        {
            idrs_exception exc = new idrs_exception();
            // Only the pointer is passed, and a null argument becomes a zero pointer. This wrapper
            // keeps no reference to argPageSizeOptions.
            CRtfOutputParams_SetPageSizeOptions(m_classPointer, argPageSizeOptions != null ? argPageSizeOptions.GetPointer() : IntPtr.Zero, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }
        }


        #endregion

        #region Dispose pattern    

        internal WGRtfOutputParams()
        {
            // Pointer and ownership stay unset until Create or SetPointer runs.
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) // Dispose of DLL object only from class with accosiated DLL object
            {
                idrs_exception exc = new idrs_exception();
                CRtfOutputParams_Destroy(m_classPointer, ref exc);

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
