/*
 * Wraps a native page-processing object in idrsc16.dll, with one internal method per Cdecl export.
 * Each method passes an idrs_exception by ref and throws CIDRSException when its ErrorCode is
 * above zero. The native object comes either from Create or from an existing pointer given to the
 * constructor or to SetPointer, and only a pointer from a successful Create or passed with
 * isFromCreate true is freed by Destroy. Callers set the analysis, barcode and OCR parameter
 * objects, the three run flags and a progress callback, then call ProcessPage on a CPage. Dispose
 * runs Destroy, which also releases the stored progress helper.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageProcessing : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Keeps the helper built around the caller's progress callback, whose pointer was handed
        /// to the native object, referenced by this instance until SetProgressCallback replaces it
        /// or Destroy disposes it.
        /// </summary>
        private WGProgressPageProcessingHelper m_objProgressCallbackHelper;

        /// <summary>
        /// Adopts an existing native pointer. isFromCreate decides whether Destroy will free it, so
        /// pass true only when this wrapper is meant to own the object.
        /// </summary>
        internal WGPageProcessing(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// The ownership flag is cleared before the native call and set only after it succeeds. If
        /// creation fails and throws, a later Destroy will not try to free whatever pointer was
        /// stored. A null CIDRS is sent as IntPtr.Zero.
        /// </summary>
        internal IntPtr Create(CIDRS argIdrs)
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CPageProcessing_Create((argIdrs == null) ? IntPtr.Zero : argIdrs.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }

            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageProcessing_Create(IntPtr argIdrs, ref idrs_exception pargException);

        /// <summary>
        /// The result is built as an owning wrapper before the null test. When IsNullObject reports
        /// 1 for the pointer, that wrapper is disposed at once and null is returned, so callers
        /// must handle null. Otherwise each call yields a new owning wrapper.
        /// </summary>
        internal CPageAnalysisParams GetPageAnalysisParams()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageProcessing_GetPageAnalysisParams(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            CPageAnalysisParams result = new CPageAnalysisParams(intPtr, isFromCreate: true);
            if (IsNullObject(intPtr) == 1)
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageProcessing_GetPageAnalysisParams(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// A null argument is sent to the native side as IntPtr.Zero rather than being rejected in
        /// managed code.
        /// </summary>
        internal void SetPageAnalysisParams(CPageAnalysisParams argPageAnalysisParams)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetPageAnalysisParams(m_classPointer, (argPageAnalysisParams == null) ? IntPtr.Zero : argPageAnalysisParams.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetPageAnalysisParams(IntPtr argCPageProcessing, IntPtr argPageAnalysisParams, ref idrs_exception pargException);

        /// <summary>
        /// The export returns an int. Any nonzero value maps to true, so a return of 2 is reported
        /// as true, and only 0 gives false.
        /// </summary>
        internal bool GetRunPageAnalysis()
        {
            idrs_exception ex = new idrs_exception();
            int result = CPageProcessing_GetRunPageAnalysis(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CPageProcessing_GetRunPageAnalysis(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// The export takes an int, so the bool is sent as 1 or 0.
        /// </summary>
        internal void SetRunPageAnalysis(bool bAnalysePage)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetRunPageAnalysis(m_classPointer, bAnalysePage ? 1 : 0, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetRunPageAnalysis(IntPtr argCPageProcessing, int bAnalysePage, ref idrs_exception pargException);

        /// <summary>
        /// Same int-to-bool mapping as GetRunPageAnalysis: nonzero is true, zero is false.
        /// </summary>
        internal bool GetRunBarcodeDetection()
        {
            idrs_exception ex = new idrs_exception();
            int result = CPageProcessing_GetRunBarcodeDetection(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CPageProcessing_GetRunBarcodeDetection(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// Sends 1 for true and 0 for false.
        /// </summary>
        internal void SetRunBarcodeDetection(bool bDetectBarcodes)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetRunBarcodeDetection(m_classPointer, bDetectBarcodes ? 1 : 0, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetRunBarcodeDetection(IntPtr argCPageProcessing, int bDetectBarcodes, ref idrs_exception pargException);

        /// <summary>
        /// Nonzero from the export maps to true, zero to false.
        /// </summary>
        internal bool GetRunTextRecognition()
        {
            idrs_exception ex = new idrs_exception();
            int result = CPageProcessing_GetRunTextRecognition(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            if (result != 0)
            {
                return true;
            }
            return false;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CPageProcessing_GetRunTextRecognition(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// Sends 1 for true and 0 for false.
        /// </summary>
        internal void SetRunTextRecognition(bool bRecognizeText)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetRunTextRecognition(m_classPointer, bRecognizeText ? 1 : 0, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetRunTextRecognition(IntPtr argCPageProcessing, int bRecognizeText, ref idrs_exception pargException);

        /// <summary>
        /// Same pattern as GetPageAnalysisParams: returns an owning CBarcodeParams wrapper, or null
        /// after disposing it when IsNullObject returns 1.
        /// </summary>
        internal CBarcodeParams GetBarcodeParams()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageProcessing_GetBarcodeParams(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            CBarcodeParams result = new CBarcodeParams(intPtr, isFromCreate: true);
            if (IsNullObject(intPtr) == 1)
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageProcessing_GetBarcodeParams(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// A null argument is sent as IntPtr.Zero.
        /// </summary>
        internal void SetBarcodeParams(CBarcodeParams argBarcodeParams)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetBarcodeParams(m_classPointer, (argBarcodeParams == null) ? IntPtr.Zero : argBarcodeParams.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetBarcodeParams(IntPtr argCPageProcessing, IntPtr argBarcodeParams, ref idrs_exception pargException);

        /// <summary>
        /// Returns an owning COcrParams wrapper, or disposes it and returns null when IsNullObject
        /// reports 1.
        /// </summary>
        internal COcrParams GetOcrParams()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr intPtr = CPageProcessing_GetOcrParams(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            COcrParams result = new COcrParams(intPtr, isFromCreate: true);
            if (IsNullObject(intPtr) == 1)
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageProcessing_GetOcrParams(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// A null argument is sent as IntPtr.Zero.
        /// </summary>
        internal void SetOcrParams(COcrParams argOcrParams)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetOcrParams(m_classPointer, (argOcrParams == null) ? IntPtr.Zero : argOcrParams.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetOcrParams(IntPtr argCPageProcessing, IntPtr argOcrParams, ref idrs_exception pargException);

        /// <summary>
        /// Unlike the parameter getters, this wraps the pointer as non-owning (isFromCreate false)
        /// and makes no IsNullObject check. A new wrapper is returned on every call, even when the
        /// export hands back a zero pointer.
        /// </summary>
        internal IProgressPageProcessing GetProgressCallback()
        {
            idrs_exception ex = new idrs_exception();
            IntPtr pProgressCallback = CPageProcessing_GetProgressCallback(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            return new WGProgressPageProcessingImplement(pProgressCallback, isFromCreate: false);
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CPageProcessing_GetProgressCallback(IntPtr argCPageProcessing, ref idrs_exception pargException);

        /// <summary>
        /// The previous helper is destroyed before a new one is made, so this object holds at most
        /// one helper at a time. The new helper is stored before the native call, so if that call
        /// throws, the field still refers to it and Destroy disposes it later. A null callback is
        /// passed to the helper constructor unchanged.
        /// </summary>
        internal void SetProgressCallback(IProgressPageProcessing pProgressCallback)
        {
            if (m_objProgressCallbackHelper != null)
            {
                m_objProgressCallbackHelper.Destroy();
                m_objProgressCallbackHelper = null;
            }
            m_objProgressCallbackHelper = new WGProgressPageProcessingHelper(pProgressCallback);
            idrs_exception ex = new idrs_exception();
            CPageProcessing_SetProgressCallback(m_classPointer, m_objProgressCallbackHelper.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_SetProgressCallback(IntPtr argCPageProcessing, IntPtr pProgressCallback, ref idrs_exception pargException);

        /// <summary>
        /// A null page is sent as IntPtr.Zero. Any native failure during processing surfaces as
        /// CIDRSException after the call returns.
        /// </summary>
        internal void ProcessPage(CPage argPage)
        {
            idrs_exception ex = new idrs_exception();
            CPageProcessing_ProcessPage(m_classPointer, (argPage == null) ? IntPtr.Zero : argPage.GetPointer(), ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_ProcessPage(IntPtr argCPageProcessing, IntPtr argPage, ref idrs_exception pargException);

        /// <summary>
        /// Only sets up DLL resolution. A pointer must come from Create or SetPointer before the
        /// other methods can act on a native object.
        /// </summary>
        internal WGPageProcessing()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// The progress helper is disposed first, whether or not this wrapper owns the native
        /// object. The native destroy runs only for an owned, nonzero pointer, and the pointer is
        /// zeroed only after that call succeeds. A second Destroy therefore does nothing, while a
        /// failing destroy leaves the pointer in place.
        /// </summary>
        internal void Destroy()
        {
            if (m_objProgressCallbackHelper != null)
            {
                m_objProgressCallbackHelper.Dispose();
                m_objProgressCallbackHelper = null;
            }
            // Returns here for adopted pointers, from SetPointer or isFromCreate false, and for a
            // pointer already released.
            if (!m_isClassPointerFromCreate || !(m_classPointer != IntPtr.Zero))
            {
                return;
            }
            idrs_exception ex = new idrs_exception();
            CPageProcessing_Destroy(m_classPointer, ref ex);
            if (ex.ErrorCode > 0)
            {
                throw new CIDRSException(ex);
            }
            m_classPointer = IntPtr.Zero;
        }

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CPageProcessing_Destroy(IntPtr argCPageProcessing, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        /// <summary>
        /// Destroy runs first; if it throws, SuppressFinalize is not reached.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Marks the new pointer as not owned, so Destroy will not free it. A pointer this wrapper
        /// previously owned is neither freed nor tracked after this call.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
