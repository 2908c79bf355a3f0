/*
 * Wraps a native deskew object from idrsc16.dll, kept in the inherited m_classPointer field and
 * bound to a CIDRS engine by Create. Each operation comes in a CImage and a CPage overload, which
 * call native entry points whose names differ by a trailing 2. Detection and deskewing return a
 * SkewInfo struct by value, which is wrapped in a new CSkewInfo for the caller. CorrectSkewAngle
 * instead copies the caller's CSkewInfo into a SkewInfo, passes it by reference so the native side
 * can read and change it, and copies the result back. Errors come back through a per-call
 * idrs_exception and are thrown as CIDRSException when ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDeskew : WrapperGlue, IDisposable
    {
        #region DllImports
        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDeskew_Create(IntPtr argIDRS, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDeskew_Destroy(IntPtr argCDeskew, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        /// <summary>
        /// SkewInfo is returned by value from the native call, so its managed layout has to match
        /// what the native function returns for the marshalled result to be correct.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_DetectSkewAngle", CallingConvention = CallingConvention.Cdecl)]
        private static extern SkewInfo CDeskew_DetectSkewAngle(IntPtr argCDeskew, IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_DetectSkewAngle2", CallingConvention = CallingConvention.Cdecl)]
        private static extern SkewInfo CDeskew_DetectSkewAngle2(IntPtr argCDeskew, IntPtr argPage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_Deskew", CallingConvention = CallingConvention.Cdecl)]
        private static extern SkewInfo CDeskew_Deskew(IntPtr argCDeskew, IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_Deskew2", CallingConvention = CallingConvention.Cdecl)]
        private static extern SkewInfo CDeskew_Deskew2(IntPtr argCDeskew, IntPtr argPage, ref idrs_exception pargException);

        /// <summary>
        /// The SkewInfo is passed by reference, so the native side reads the caller's values and
        /// can write changes into the same struct.
        /// </summary>
        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_CorrectSkewAngle", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDeskew_CorrectSkewAngle(IntPtr argCDeskew, IntPtr argImage, ref SkewInfo stSkewInfo, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_CorrectSkewAngle2", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDeskew_CorrectSkewAngle2(IntPtr argCDeskew, IntPtr argPage, ref SkewInfo stSkewInfo, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_SetDimensionAdjust", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDeskew_SetDimensionAdjust(IntPtr argCDeskew, DimensionAdjust evDimensionAdjust, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CDeskew_GetDimensionAdjust", CallingConvention = CallingConvention.Cdecl)]
        private static extern DimensionAdjust CDeskew_GetDimensionAdjust(IntPtr argCDeskew, ref idrs_exception pargException);
        #endregion

        #region Constructors
        /// <param name="ptr">CDeskew ptr</param>
        /// <param name="isFromCreate">Will be true if IntPtr is from Create function, else false</param>
        internal WGDeskew(IntPtr ptr, bool isFromCreate = false)
        {
            // Runs before the pointer is stored, so it has been called before any import above is
            // used by this instance.
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception exception = new idrs_exception();
            // Cleared before the call; a failed create throws below and leaves the returned
            // pointer unowned, so Destroy skips it.
            m_isClassPointerFromCreate = false;
            m_classPointer = CDeskew_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal CSkewInfo DetectSkewAngle(CImage argImage)
        {
            idrs_exception exception = new idrs_exception();
            // A null image is sent as IntPtr.Zero; the native side reports whether that is
            // acceptable through ErrorCode.
            SkewInfo info = CDeskew_DetectSkewAngle(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // A new CSkewInfo is built from the returned struct on each call; the wrapper keeps no
            // copy of it.
            return new CSkewInfo(info);
        }

        internal CSkewInfo DetectSkewAngle(CPage argPage)
        {
            idrs_exception exception = new idrs_exception();
            // The page overload calls the entry point with the 2 suffix; otherwise it behaves like
            // the image version.
            SkewInfo info = CDeskew_DetectSkewAngle2(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return new CSkewInfo(info);
        }

        internal CSkewInfo Deskew(CImage argImage)
        {
            idrs_exception exception = new idrs_exception();
            // Calls the native deskew on the image and returns the SkewInfo it reports, wrapped
            // like the detection result.
            SkewInfo info = CDeskew_Deskew(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return new CSkewInfo(info);
        }

        internal CSkewInfo Deskew(CPage argPage)
        {
            idrs_exception exception = new idrs_exception();
            // Page overload of Deskew; a null page is sent as IntPtr.Zero.
            SkewInfo info = CDeskew_Deskew2(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return new CSkewInfo(info);
        }

        internal void CorrectSkewAngle(CImage argImage, CSkewInfo stSkewInfo)
        {
            idrs_exception exception = new idrs_exception();
            // The caller's CSkewInfo is copied into a SkewInfo struct so it can be marshalled by
            // reference.
            SkewInfo convertedStSkewInfo = new SkewInfo(stSkewInfo);
            CDeskew_CorrectSkewAngle(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref convertedStSkewInfo, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // Copies back only after the error check; when the native call fails, the throw skips
            // this line and the caller's CSkewInfo stays as it was.
            stSkewInfo.Update(convertedStSkewInfo);
        }

        internal void CorrectSkewAngle(CPage argPage, CSkewInfo stSkewInfo)
        {
            idrs_exception exception = new idrs_exception();
            // Same copy-in, copy-back pattern as the image overload, but through the entry point
            // with the 2 suffix.
            SkewInfo convertedStSkewInfo = new SkewInfo(stSkewInfo);
            CDeskew_CorrectSkewAngle2(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref convertedStSkewInfo, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            // Skipped when the native call reports an error, so the caller's CSkewInfo is only
            // changed after success.
            stSkewInfo.Update(convertedStSkewInfo);
        }

        internal void SetDimensionAdjust(DimensionAdjust evDimensionAdjust)
        {
            idrs_exception exception = new idrs_exception();
            // The enum value is passed to the native side unchanged, with no check here;
            // GetDimensionAdjust reads back what the native object holds.
            CDeskew_SetDimensionAdjust(m_classPointer, evDimensionAdjust, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
        }

        internal DimensionAdjust GetDimensionAdjust()
        {
            idrs_exception exception = new idrs_exception();
            DimensionAdjust returnValue = CDeskew_GetDimensionAdjust(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            return returnValue;
        }

        internal WGDeskew()
        {
            SetDllImportResolver();
        }

        #endregion
        #region Destructors

        internal void Destroy()
        {
            // Frees only a self-created, non-zero pointer; success zeroes it so repeated Destroy
            // or Dispose does nothing, and a native error throws before the reset.
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
            {
                idrs_exception exception = new idrs_exception();

                CDeskew_Destroy(m_classPointer, ref exception);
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
            this.Destroy();
            // Reached only when Destroy returned normally; it asks the runtime not to finalize
            // this object.
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Public Methods

        /// <returns>Returns CDeskew ptr</returns>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            // The pointer is adopted as not owned, so Destroy leaves it alone; any previous object
            // is not freed here.
            m_isClassPointerFromCreate = false;
        }
        #endregion
    }
}
