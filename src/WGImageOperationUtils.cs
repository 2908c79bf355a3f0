using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    // WGImageOperationUtils is the Wrapper Class for CImageOperationUtils.
    internal class WGImageOperationUtils : WrapperGlue, IDisposable
    {
        // The class constructor which is a wrapper for the CImageOperationUtils_Create function.
        internal WGImageOperationUtils(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }
	
	
        // The class constructor which is a wrapper for the CImageOperationUtils_Create function.
        internal IntPtr Create(CIDRS argIdrs)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The flag is cleared before the call so that a failed Create, which still assigns
            // m_classPointer, is never destroyed by this wrapper.
            m_isClassPointerFromCreate = false;

            // A null argIdrs is sent as IntPtr.Zero rather than rejected here.
            m_classPointer = CImageOperationUtils_Create((argIdrs == null) ? IntPtr.Zero : argIdrs.GetPointer(), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // Ownership is taken only after the native call reports no error.
            m_isClassPointerFromCreate = true;

            return m_classPointer;

        }
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageOperationUtils_Create(IntPtr argIdrs, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageOperationUtils_Destroy(IntPtr argCImageOperationUtils, ref idrs_exception pargException);

        // The IsNullObject function tests for valid objects.
        //
        // Parameters:
        //  - argCObjPtr: WGImageOperationUtils class reference.
        //
        // Return Value: 
        //  - **int**
        // Returns 1 if the reference is pointing to null or something which is not a valid WGImageOperationUtils class object.
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);



        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageOperationUtils_ExtractArea(IntPtr argCImageOperationUtils, IntPtr argImageTarget, IntPtr argPolygon, IntPtr argImage, ref idrs_exception pargException);

        // The ExtractArea function is a wrapper for the CImageOperationUtils_ExtractArea method.
        //
        // Parameters:
        //  - argImageTarget: Image instance in which the area will be copied.
        //  - argPolygon: The polygon/block around the area which should be extracted.
        //  - argImage: Image, Page or MultiPage object which is the source of the area image.
        internal void ExtractArea(CImage argImageTarget, CPolygon argPolygon, CImage argImage)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // Each null argument is sent as IntPtr.Zero, and there is no managed null check on any
            // of the three.
            CImageOperationUtils_ExtractArea(m_classPointer, (argImageTarget == null) ? IntPtr.Zero : argImageTarget.GetPointer(), (argPolygon == null) ? IntPtr.Zero : argPolygon.GetPointer(), (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageOperationUtils_ExtractArea2(IntPtr argCImageOperationUtils, IntPtr argImageTarget, IntPtr argPolygon, IntPtr argPage, int bExtractFromBlackAndWhiteImage, ref idrs_exception pargException);

        // The ExtractArea function is a wrapper for the CImageOperationUtils_ExtractArea2 method.
        //
        // Parameters:
        //  - argImageTarget: Image instance in which the area will be copied.
        //  - argPolygon: The polygon/block around the area which should be extracted.
        //  - argPage: Page class instance of the source of the area image.
        //  - bExtractFromBlackAndWhiteImage: Boolean value indicating whether extraction shall be performed from the black and white representation of the image.
        internal void ExtractArea(CImage argImageTarget, CPolygon argPolygon, CPage argPage, bool bExtractFromBlackAndWhiteImage)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The native call takes an int flag, so true is sent as 1 and false as 0.
            CImageOperationUtils_ExtractArea2(m_classPointer, (argImageTarget == null) ? IntPtr.Zero : argImageTarget.GetPointer(), (argPolygon == null) ? IntPtr.Zero : argPolygon.GetPointer(), (argPage == null) ? IntPtr.Zero : argPage.GetPointer(), (bExtractFromBlackAndWhiteImage == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageOperationUtils_ExtractArea3(IntPtr argCImageOperationUtils, IntPtr argImageTarget, ref IDRS_RECT rc, IntPtr argImage, ref idrs_exception pargException);

        // The ExtractArea function is a wrapper for the CImageOperationUtils_ExtractArea3 method.
        //
        // Parameters:
        //  - argImageTarget: Instance of an Image class in which the area will be extracted.
        //  - argImage: Instance of an Image, Page or MultiPage class
        //  - rc: Coordinates in pixels relative to the argImage.
        internal void ExtractArea(CImage argImageTarget, CIDRSRect rc, CImage argImage)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The rectangle is copied into an IDRS_RECT and passed by reference, so the native
            // call can write new values into that copy.
            IDRS_RECT argIdrs_rc = new IDRS_RECT(rc);

            CImageOperationUtils_ExtractArea3(m_classPointer, (argImageTarget == null) ? IntPtr.Zero : argImageTarget.GetPointer(), ref argIdrs_rc, (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // Any change the native side made to the copy is written back into the caller's rc. If
            // an error was reported, the exception above skips this, and rc keeps its old values.
            rc.Update(argIdrs_rc);
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageOperationUtils_ExtractArea4(IntPtr argCImageOperationUtils, IntPtr argImageTarget, ref IDRS_RECT rc, IntPtr argPage, int bExtractFromBlackAndWhiteImage, ref idrs_exception pargException);

        // The ExtractArea function is a wrapper for the CImageOperationUtils_ExtractArea4 method.
        //
        // Parameters:
        //  - argImageTarget: Instance of an Image class in which the area will be extracted.
        //  - argPage: Instance of a Page class.
        //  - rc: Coordinates in pixels relative to the argPage.
        //  - bExtractFromBlackAndWhiteImage: Boolean value indicating whether extraction shall be performed from the black and white representation of the image.
        //
        internal void ExtractArea(CImage argImageTarget, CIDRSRect rc, CPage argPage, bool bExtractFromBlackAndWhiteImage)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The rectangle gets the same copy-in, pass-by-reference handling as the CImage
            // overload.
            IDRS_RECT argIdrs_rc = new IDRS_RECT(rc);

            CImageOperationUtils_ExtractArea4(m_classPointer, (argImageTarget == null) ? IntPtr.Zero : argImageTarget.GetPointer(), ref argIdrs_rc, (argPage == null) ? IntPtr.Zero : argPage.GetPointer(), (bExtractFromBlackAndWhiteImage == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // The write-back runs only when no error was reported.
            rc.Update(argIdrs_rc);
        }


        internal WGImageOperationUtils()
        {
            WrapperGlue.SetDllImportResolver();
        }

        // The Destroy function is a wrapper for the CImageOperationUtils_Destroy method.
        //
        // It destroys the current object.
        internal void Destroy()
        {

            // The method returns early for borrowed pointers and for pointers already cleared, so
            // calling Dispose twice is harmless.
            if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
            {
                return;
            }

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageOperationUtils_Destroy(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // The pointer is cleared only after a successful destroy, so a failed destroy can be
            // retried.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // If Destroy throws, finalization stays enabled.
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return (m_classPointer);
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            // Any pointer given here is treated as borrowed and is never destroyed by this
            // wrapper. The pointer held before is not released.
            this.m_isClassPointerFromCreate = false;
        }
    }
}
