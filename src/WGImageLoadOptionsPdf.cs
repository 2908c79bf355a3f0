using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    // WGImageLoadOptionsPdf is the Wrapper Class for CImageLoadOptionsPdf.
    internal class WGImageLoadOptionsPdf : WrapperGlue, IDisposable
    {
        // The class constructor which is a wrapper for the CImageLoadOptionsPdf_Create function.
        internal WGImageLoadOptionsPdf(IntPtr ptr, bool isFromCreate = false)
        {
            // The resolver is registered before any P/Invoke in this instance can run, because
            // .NET binds idrsc16.dll on the first call and a resolver registered after that has no
            // effect.
            WrapperGlue.SetDllImportResolver();

            m_classPointer = ptr;
            // The default of false marks a borrowed pointer, which Destroy then leaves alone. Only
            // pass true when this wrapper must free the native object.
            m_isClassPointerFromCreate = isFromCreate;
        }
	
	
        // The class constructor which is a wrapper for the CImageLoadOptionsPdf_Create function.
        internal IntPtr Create(bool bKeepAnnotations)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The flag is cleared before the native call. If Create throws, m_classPointer already
            // holds whatever the call returned, and the cleared flag keeps Destroy from freeing
            // it.
            m_isClassPointerFromCreate = false;

            // The native side takes an int, so true is sent as 1 and false as 0.
            m_classPointer = CImageLoadOptionsPdf_Create((bKeepAnnotations == true ? 1 : 0), ref pargException);

            // Only a positive ErrorCode counts as failure; zero and negative codes pass through as
            // success. Every wrapper method here uses the same rule.
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // Ownership is claimed only once the call has succeeded, so only a pointer from a
            // successful Create is destroyed later.
            m_isClassPointerFromCreate = true;

            return m_classPointer;

        }
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageLoadOptionsPdf_Create(int bKeepAnnotations, ref idrs_exception pargException);

        // The GetKeepAnnotations function is a wrapper for the CImageLoadOptionsPdf_GetKeepAnnotations method.
        //
        // Return Value: 
        // - **bool**: True if annotations should be kept during PDF load; otherwise false.
        internal bool GetKeepAnnotations()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            int iKeepAnnotations = CImageLoadOptionsPdf_GetKeepAnnotations(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // Any nonzero native value maps to true, not just 1.
            if (iKeepAnnotations != 0) return true; else return false;
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_Destroy(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The IsNullObject function tests for valid objects.
        //
        // Parameters:
        //  - argCObjPtr: WGImageLoadOptionsPdf class reference.
        //
        // Return Value: 
        //  - **int**
        // Returns 1 if the reference is pointing to null or something which is not a valid WGImageLoadOptionsPdf class object.
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        // The SetKeepAnnotations function is a wrapper for the CImageLoadOptionsPdf_SetKeepAnnotations method.
        //
        // Parameters:
        //  - bKeepAnnotations: Set it to true if annotations should be kept during PDF load; otherwise false.
        internal void SetKeepAnnotations(bool bKeepAnnotations)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageLoadOptionsPdf_SetKeepAnnotations(m_classPointer, (bKeepAnnotations == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageLoadOptionsPdf_GetKeepAnnotations(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetKeepAnnotations(IntPtr argCImageLoadOptionsPdf, int bKeepAnnotations, ref idrs_exception pargException);

        // The GetOpenPassword function is a wrapper for the CImageLoadOptionsPdf_GetOpenPassword method.
        //
        // Return Value: 
        // - **string**: The password to open PDF.
        internal string GetOpenPassword()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

                // The error is checked before the string wrapper is built, so a failed call never
                // creates a WGidrs_string around the returned pointer.
                IntPtr str = CImageLoadOptionsPdf_GetOpenPassword(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // The managed string is read through GetBuffer before the using block disposes the
            // wrapper. Keep the return inside the block.
            using(WGidrs_string returnEntityidrsstring = new WGidrs_string(str, true))
            {
                return returnEntityidrsstring.GetBuffer();
            }
        }

        // The SetOpenPassword function is a wrapper for the CImageLoadOptionsPdf_SetOpenPassword method.
        //
        // Parameters:
        //  - strPassword: The optional PDF open password for encrypted documents.
        internal void SetOpenPassword(string strPassword)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The native string is valid only while this using block is open, so the native call
            // and its error check both sit inside it.
            using(WGidrs_string argIdrs_strPassword = new WGidrs_string(strPassword))
            {
                CImageLoadOptionsPdf_SetOpenPassword(m_classPointer, argIdrs_strPassword.GetPointer(), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            }

        }


        // The SetCustomFontsPath function is a wrapper for the CImageLoadOptionsPdf_SetCustomFontsPath method.
        //
        // Parameters:
        //  - strCustomFontsPath: Path to the fonts directory.
        internal void SetCustomFontsPath(string strCustomFontsPath)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            using(WGidrs_string argIdrs_strCustomFontsPath = new WGidrs_string(strCustomFontsPath))
            {
                CImageLoadOptionsPdf_SetCustomFontsPath(m_classPointer, argIdrs_strCustomFontsPath.GetPointer(), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            }

        }

        // The GetCustomFontsPath function is a wrapper for the CImageLoadOptionsPdf_GetCustomFontsPath method.
        //
        // Return Value: 
        // - **string**: The path to the custom fonts directory.
        internal string GetCustomFontsPath()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

                // This follows the same order as GetOpenPassword: check the error first, then wrap
                // the pointer and read it before disposal.
                IntPtr str = CImageLoadOptionsPdf_GetCustomFontsPath(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            using(WGidrs_string returnEntityidrsstring = new WGidrs_string(str, true))
            {
                return returnEntityidrsstring.GetBuffer();
            }
        }

        // The SetAllowIncompleteRendering function is a wrapper for the CImageLoadOptionsPdf_SetAllowIncompleteRendering method.
        //
        // Parameters:
        //  - bAllowIncompleteRendering: Set to `true` to indicate the library can proceed with loading the image,
        // even with PDF rendering issues (for example, missing fonts),
        // or `false` to throw an exception in case a problem occurs during PDF rendering.
        internal void SetAllowIncompleteRendering(bool bAllowIncompleteRendering)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageLoadOptionsPdf_SetAllowIncompleteRendering(m_classPointer, (bAllowIncompleteRendering == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageLoadOptionsPdf_GetOpenPassword(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The GetAllowIncompleteRendering function is a wrapper for the CImageLoadOptionsPdf_GetAllowIncompleteRendering method.
        //
        // Return Value: 
        // - **bool**: True if the library can safely proceed with
        // loading the PDF image, even with PDF rendering issues; otherwise, false.
        internal bool GetAllowIncompleteRendering()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            int iAllowIncompleteRendering = CImageLoadOptionsPdf_GetAllowIncompleteRendering(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            if (iAllowIncompleteRendering != 0) return true; else return false;
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageLoadOptionsPdf_GetAllowIncompleteRendering(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageLoadOptionsPdf_GetCustomFontsPath(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The SetLoadPageContent function is a wrapper for the CImageLoadOptionsPdf_SetLoadPageContent method.
        //
        // Parameters:
        //  - bLoadPageContent: Set it to true to indicate the library should load page content,
        // which includes: paths, images, text, and annotations.
        internal void SetLoadPageContent(bool bLoadPageContent)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageLoadOptionsPdf_SetLoadPageContent(m_classPointer, (bLoadPageContent == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetAllowIncompleteRendering(IntPtr argCImageLoadOptionsPdf, int bAllowIncompleteRendering, ref idrs_exception pargException);

        // The GetLoadPageContent function is a wrapper for the CImageLoadOptionsPdf_GetLoadPageContent method.
        //
        // Return Value: 
        // - **bool**: True if the library should load page content,
        // which includes: paths, images, text, and annotations (otherwise returns false).
        internal bool GetLoadPageContent()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            int iLoadPageContent = CImageLoadOptionsPdf_GetLoadPageContent(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            if (iLoadPageContent != 0) return true; else return false;
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageLoadOptionsPdf_GetLoadPageContent(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The SetAllowIncompleteTextLoading function is a wrapper for the CImageLoadOptionsPdf_SetAllowIncompleteTextLoading method.
        //
        // Parameters:
        //  - bAllowIncompleteTextLoading: Set it to true to indicate the library can proceed with loading the image,
        // even with text loading issues (for example, missing fonts),
        // or false to throw an exception in case a problem occurs during text loading.
        internal void SetAllowIncompleteTextLoading(bool bAllowIncompleteTextLoading)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageLoadOptionsPdf_SetAllowIncompleteTextLoading(m_classPointer, (bAllowIncompleteTextLoading == true ? 1 : 0), ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetLoadPageContent(IntPtr argCImageLoadOptionsPdf, int bLoadPageContent, ref idrs_exception pargException);

        // The GetAllowIncompleteTextLoading function is a wrapper for the CImageLoadOptionsPdf_GetAllowIncompleteTextLoading method.
        //
        // Return Value: 
        // - **bool**: True if the library can safely proceed with
        // loading the PDF image, even with text loading issues; otherwise, false.
        internal bool GetAllowIncompleteTextLoading()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            int iAllowIncompleteTextLoading = CImageLoadOptionsPdf_GetAllowIncompleteTextLoading(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            if (iAllowIncompleteTextLoading != 0) return true; else return false;
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageLoadOptionsPdf_GetAllowIncompleteTextLoading(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The GetLoadingResolution function is a wrapper for the CImageLoadOptionsPdf_GetLoadingResolution method.
        //
        // Return Value: 
        // - **uint**: Output resolution (dpi).
        //
        internal uint GetLoadingResolution()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            uint returnValue = CImageLoadOptionsPdf_GetLoadingResolution(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            return returnValue;

        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetAllowIncompleteTextLoading(IntPtr argCImageLoadOptionsPdf, int bAllowIncompleteTextLoading, ref idrs_exception pargException);

        // The SetLoadingResolution function is a wrapper for the CImageLoadOptionsPdf_SetLoadingResolution method.
        //
        // Parameters:
        //  - uiResolution: The resolution (in dpi) the PDF will be loaded at.
        internal void SetLoadingResolution(uint uiResolution)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The value goes to the native side exactly as given; nothing here limits it, and zero
            // is passed through.
            CImageLoadOptionsPdf_SetLoadingResolution(m_classPointer, uiResolution, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetLoadingResolution(IntPtr argCImageLoadOptionsPdf, uint uiResolution, ref idrs_exception pargException);

        // The GetBlackAndWhiteDetection function is a wrapper for the CImageLoadOptionsPdf_GetBlackAndWhiteDetection method.
        //
        // Return Value: 
        // - **PdfInputBlackAndWhiteDetection**: The black and white detection mode.
        //
        internal PdfInputBlackAndWhiteDetection GetBlackAndWhiteDetection()
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            PdfInputBlackAndWhiteDetection returnValue = CImageLoadOptionsPdf_GetBlackAndWhiteDetection(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            return returnValue;

        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint CImageLoadOptionsPdf_GetLoadingResolution(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        // The SetBlackAndWhiteDetection function is a wrapper for the CImageLoadOptionsPdf_SetBlackAndWhiteDetection method.
        //
        // Parameters:
        //  - evBlackAndWhiteDetection: Set the black and white detection mode.
        internal void SetBlackAndWhiteDetection(PdfInputBlackAndWhiteDetection evBlackAndWhiteDetection)
        {

		idrs_exception pargException;
		pargException = new idrs_exception();

            // The enum is marshalled as its underlying integer, so its member values must match
            // the native constants one for one.
            CImageLoadOptionsPdf_SetBlackAndWhiteDetection(m_classPointer, evBlackAndWhiteDetection, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }


        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern PdfInputBlackAndWhiteDetection CImageLoadOptionsPdf_GetBlackAndWhiteDetection(IntPtr argCImageLoadOptionsPdf, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetBlackAndWhiteDetection(IntPtr argCImageLoadOptionsPdf, PdfInputBlackAndWhiteDetection evBlackAndWhiteDetection, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetCustomFontsPath(IntPtr argCImageLoadOptionsPdf, IntPtr strCustomFontsPath, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageLoadOptionsPdf_SetOpenPassword(IntPtr argCImageLoadOptionsPdf, IntPtr strPassword, ref idrs_exception pargException);



        /// <summary>
        /// This constructor assigns no pointer. Create or SetPointer must run before any getter,
        /// setter or Destroy acts on a native object.
        /// </summary>
        internal WGImageLoadOptionsPdf()
        {
            WrapperGlue.SetDllImportResolver();
        }

        // The Destroy function is a wrapper for the CImageLoadOptionsPdf_Destroy method.
        //
        // It destroys the current object.
        internal void Destroy()
        {

            // The method returns early for borrowed pointers and for pointers already cleared.
            // This makes a repeated Destroy or Dispose a no-op and stops a non-owned object from
            // being freed.
            if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
            {
                return;
            }

		idrs_exception pargException;
		pargException = new idrs_exception();

            CImageLoadOptionsPdf_Destroy(m_classPointer, ref pargException);

            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }

            // The pointer is cleared only after a successful destroy. If the native call reports
            // an error, the pointer stays set and a later Destroy tries again.
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            // If Destroy throws, this line is not reached.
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
            // wrapper. The pointer held before is not released by this call.
            this.m_isClassPointerFromCreate = false;
        }
    }
}
