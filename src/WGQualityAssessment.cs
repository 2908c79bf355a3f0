using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Wraps a native quality-assessment object. The handle is released in Destroy only when this
    /// wrapper got it from Create or was built with isFromCreate true.
    /// </summary>
    internal class WGQualityAssessment : WrapperGlue, IDisposable
    {
        #region DLL imports

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CQualityAssessment_Create")]
        static extern IntPtr CQualityAssessment_Create(IntPtr argIdrs, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CQualityAssessment_Destroy")]
        static extern void CQualityAssessment_Destroy(IntPtr argCQualityAssessment, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CQualityAssessment_EstimateOcrQuality")]
        static extern uint CQualityAssessment_EstimateOcrQuality(IntPtr argCQualityAssessment, IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CQualityAssessment_EstimateOcrQuality2")]
        static extern uint CQualityAssessment_EstimateOcrQuality2(IntPtr argCQualityAssessment, IntPtr argImage, ref PerspectiveCorners pcPerspectiveCorners, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CQualityAssessment_EstimateResolution")]
        static extern uint CQualityAssessment_EstimateResolution(IntPtr argCQualityAssessment, IntPtr argImage, ref idrs_exception pargException);

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Adopts an existing native handle. Pass isFromCreate true only when this wrapper should
        /// free the handle on Dispose.
        /// </summary>
        internal WGQualityAssessment(IntPtr ptr, bool isFromCreate = false)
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
        /// <param name="argIdrs">Initialized IDRS object.</param>
        /// <exception cref="CIDRSException" />
        internal IntPtr Create(CIDRS argIdrs)
        {
            idrs_exception exc = new idrs_exception();

            m_isClassPointerFromCreate = false; // Dispose of wrapper will dispoe of old pointer if this is true.

            m_classPointer = CQualityAssessment_Create(argIdrs != null ? argIdrs.GetPointer() : IntPtr.Zero, ref exc);

            // Only a positive error code counts as failure. Zero or negative codes let the result
            // through.
            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // This line runs only when no error was reported, so ownership is never claimed for a
            // handle from a failed Create.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Estimates OCR quality of found text on image.
        /// </summary>
        /// <param name="argImage">Binary image</param>
        /// <returns>Estimated percentage of OCR quality relative to recognized text.</returns>
        /// <exception cref="CIDRSException" />
        internal uint EstimateOcrQuality(CImage argImage)
        {
            idrs_exception exc = new idrs_exception();
            // A null image is passed as a zero pointer, and rejecting it is left to the native
            // call.
            uint retVal = CQualityAssessment_EstimateOcrQuality(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            return retVal;
        }

        /// <summary>
        /// Estimates OCR quality of found text on image within given perpective corners.
        /// </summary>
        /// <param name="argImage">Binary image</param>
        /// <param name="pcPerspectiveCorners">Return estimated perspective corners.</param>
        /// <returns>Estimated percentage of OCR quality relative to recognized text.</returns>
        /// <exception cref="CIDRSException" />
        internal uint EstimateOcrQuality(CImage argImage, CPerspectiveCorners pcPerspectiveCorners)
        {
            idrs_exception exc = new idrs_exception();
            // The caller's corners are copied into a marshalled struct, which the native call
            // reads and writes through the ref parameter.
            PerspectiveCorners temp = new PerspectiveCorners(pcPerspectiveCorners);
            uint retVal = CQualityAssessment_EstimateOcrQuality2(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, ref temp, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            // Results are copied back only after a successful call, so on an exception the
            // caller's corners keep their input values.
            pcPerspectiveCorners.Update(temp);

            return retVal;
        }

        /// <summary>
        /// Estimates the resolution.
        /// </summary>
        /// <param name="argImage">Image to estimate resolution.</param>
        /// <returns>Estimated resolution.</returns>
        /// <exception cref="CIDRSException" />
        internal uint EstimateResolution(CImage argImage)
        {
            idrs_exception exc = new idrs_exception();
            // The estimate is returned exactly as the native call gives it, with no range check
            // here.
            uint retVal = CQualityAssessment_EstimateResolution(m_classPointer, argImage != null ? argImage.GetPointer() : IntPtr.Zero, ref exc);

            if (exc.ErrorCode > 0)
            {
                throw new CIDRSException(exc);
            }

            return retVal;
        }


        #endregion

        #region Dispose pattern    

        /// <summary>
        /// Leaves the pointer and ownership for Create or SetPointer to set.
        /// </summary>
        internal WGQualityAssessment()
        {
            SetDllImportResolver();
        }

        internal void Destroy()
        {
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero) // Dispose of DLL object only from class with accosiated DLL object
            {
                idrs_exception exc = new idrs_exception();
                CQualityAssessment_Destroy(m_classPointer, ref exc);

                if (exc.ErrorCode > 0)
                {
                    throw new CIDRSException(exc);
                }

                // The pointer is zeroed only after a successful native destroy. A repeated Destroy
                // then does nothing, and a failed one keeps the handle for another attempt.
                m_classPointer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Destroy();
            // Skipped when Destroy throws, because the exception leaves Dispose before this line.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Helper methods
        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// Adopts ptr without ownership. A handle this wrapper created earlier is not destroyed
        /// here.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false; // Dispose of wrapper will not dispoe of old pointer if this is true. The user is responsible for that.
        }

        #endregion

    } // internal class WGQualityAssessment : WrapperGlue, IDisposable
} // namespace IDRSNET
