/*
 * Wraps a native barcode object from idrsc16.dll: it creates an empty or fully populated barcode,
 * reads and writes its type, value, orientation, bounding box, confidence and engine identifier,
 * and releases it. Every method passes the handle in the inherited m_classPointer plus a fresh
 * idrs_exception to the native function, and throws CIDRSException when ErrorCode is positive,
 * before any returned value is used. Strings cross the boundary through WGidrs_string wrappers and
 * rectangles through IDRS_RECT copies of CIDRSRect. Destroy frees the handle only when
 * m_isClassPointerFromCreate is set, so handles adopted through the constructor or SetPointer are
 * left to their owner.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGBarcode : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcode_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_Create2", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcode_Create2(IntPtr strValue, UInt32 uiConfidence, BarcodeType evBarcodeType,
                     UInt32 uiOrientation, ref IDRS_RECT rcBoundingBox, BarcodeEngineIdentifier evEngineIdentifier, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_Destroy(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        /* Inspectors */
        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetBarcodeType", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeType CBarcode_GetBarcodeType(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetValue", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcode_GetValue(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetOrientation", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CBarcode_GetOrientation(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetBoundingBox", CallingConvention = CallingConvention.Cdecl)]
        private static extern IDRS_RECT CBarcode_GetBoundingBox(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetConfidence", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CBarcode_GetConfidence(IntPtr argCBarcode, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_GetEngineIdentifier", CallingConvention = CallingConvention.Cdecl)]
        private static extern BarcodeEngineIdentifier CBarcode_GetEngineIdentifier(IntPtr argCBarcode, ref idrs_exception pargException);

        /* Mutators */
        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetBarcodeType", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetBarcodeType(IntPtr argCBarcode, ref BarcodeType evBarcodeType, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetValue", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetValue(IntPtr argCBarcode, IntPtr strValue, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetOrientation", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetOrientation(IntPtr argCBarcode, UInt32 uiOrientation, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetBoundingBox", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetBoundingBox(IntPtr argCBarcode, ref IDRS_RECT rcBoundingBox, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetConfidence", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetConfidence(IntPtr argCBarcode, UInt32 uiConfidence, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CBarcode_SetEngineIdentifier", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcode_SetEngineIdentifier(IntPtr argCBarcode, BarcodeEngineIdentifier evEngineIdentifier, ref idrs_exception pargException);

        /// <summary>
        /// Adopts an existing native handle; Destroy frees it only when isFromCreate is true.
        /// </summary>
        internal WGBarcode(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// Makes a native barcode with no arguments. The ownership flag is cleared first and set
        /// only after the error check, so a failed call leaves a handle that Destroy will skip. Any
        /// handle held before is overwritten, not freed.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CBarcode_Create(ref idrs_exception_local);
            if (idrs_exception_local.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_local);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Builds a populated native barcode. The bounding box is copied into an IDRS_RECT and
        /// passed by reference; once the call succeeds, Update writes that struct back into
        /// rcBoundingBox, so the caller's object reflects whatever the native side left in it. On
        /// error the exception is thrown before Update, leaving rcBoundingBox untouched.
        /// </summary>
        internal IntPtr Create(string strValue, UInt32 uiConfidence, BarcodeType evBarcodeType,
                     UInt32 uiOrientation, CIDRSRect rcBoundingBox, BarcodeEngineIdentifier evEngineIdentifier)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            m_isClassPointerFromCreate = false;
            using (WGidrs_string wG_str_strValue = new WGidrs_string(strValue))
            {
                IDRS_RECT idrs_rect_rcBoundingBox = new IDRS_RECT(rcBoundingBox);

                // uiConfidence and uiOrientation are forwarded unchanged; no range is checked on
                // this side.
                m_classPointer = CBarcode_Create2(wG_str_strValue.GetPointer(), uiConfidence, evBarcodeType, 
                                            uiOrientation, ref idrs_rect_rcBoundingBox, evEngineIdentifier, ref idrs_exception_local);

                if (idrs_exception_local.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_local);
                }
                m_isClassPointerFromCreate = true;
                rcBoundingBox.Update(idrs_rect_rcBoundingBox);

                return m_classPointer;
            }
        }

        internal BarcodeType GetBarcodeType()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // Each getter keeps the native result in a local and returns it only after the error
            // check passes, so a failed call never yields a value.
            BarcodeType retValue = CBarcode_GetBarcodeType(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_local);
            }

            return retValue;
        }

        internal string GetValue()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // The error check comes before wrapping, so a failed call never wraps the returned
            // pointer; GetBuffer is called inside the using block, before the wrapper built with
            // the true flag is disposed.
            IntPtr p_str_retValue = CBarcode_GetValue(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_local);
            }

            using (WGidrs_string wG_str_retValue = new WGidrs_string(p_str_retValue, true))
            {
                return wG_str_retValue.GetBuffer();
            }
        }

        internal UInt32 GetOrientation()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // Orientation comes back as the raw unsigned value from the native side, with no
            // conversion.
            UInt32 retValue = CBarcode_GetOrientation(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            return retValue;
        }

        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // The native rectangle arrives by value and is turned into a new CIDRSRect, so
            // changing the result does not alter the barcode; SetBoundingBox is the way to write
            // it back.
            IDRS_RECT idrs_rect_retValue = CBarcode_GetBoundingBox(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            return new CIDRSRect(idrs_rect_retValue);
        }

        internal UInt32 GetConfidence()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            UInt32 retValue = CBarcode_GetConfidence(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            return retValue;
        }

        internal BarcodeEngineIdentifier GetEngineIdentifier()
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            BarcodeEngineIdentifier retValue = CBarcode_GetEngineIdentifier(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            return retValue;
        }

        /// <summary>
        /// The type is taken by reference and that reference is forwarded to the native function,
        /// so the caller's variable is exposed to any change the native side makes to it.
        /// </summary>
        internal void SetBarcodeType(ref BarcodeType evBarcodeType)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            CBarcode_SetBarcodeType(m_classPointer, ref evBarcodeType, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }
        }

        internal void SetValue(string strValue)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // The string wrapper lives until the end of the using block, so it stays alive through
            // the native call and the error check, and is disposed even when the exception is
            // thrown.
            using (WGidrs_string wG_str_strValue = new WGidrs_string(strValue))
            {
                CBarcode_SetValue(m_classPointer, wG_str_strValue.GetPointer(), ref idrs_exception_local);

                if (idrs_exception_local.ErrorCode > 0)
                {

                    throw new CIDRSException(idrs_exception_local);

                }
            }
        }

        internal void SetOrientation(UInt32 uiOrientation)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // Forwarded as is, like confidence below; this wrapper applies no range check to
            // either value.
            CBarcode_SetOrientation(m_classPointer, uiOrientation, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }
        }

        internal void SetBoundingBox(CIDRSRect rcBoundingBox)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // Same copy-in, copy-back pattern as the populated Create: rcBoundingBox is updated
            // from the IDRS_RECT only after a successful native call.
            IDRS_RECT idrs_rect_rcBoundingBox = new IDRS_RECT(rcBoundingBox);

            CBarcode_SetBoundingBox(m_classPointer, ref idrs_rect_rcBoundingBox, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            rcBoundingBox.Update(idrs_rect_rcBoundingBox);
        }

        internal void SetConfidence(UInt32 uiConfidence)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            CBarcode_SetConfidence(m_classPointer, uiConfidence, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }
        }

        internal void SetEngineIdentifier(BarcodeEngineIdentifier evEngineIdentifier)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            CBarcode_SetEngineIdentifier(m_classPointer, evEngineIdentifier, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }
        }

        internal WGBarcode() { WrapperGlue.SetDllImportResolver(); }

        /// <summary>
        /// Returns early for borrowed handles and for a zero pointer, so it can be called
        /// repeatedly. After a successful native destroy the pointer is zeroed; if the native side
        /// reports an error, the exception leaves m_classPointer set and the ownership flag
        /// unchanged.
        /// </summary>
        internal void Destroy()
        {
            if (!m_isClassPointerFromCreate || (m_classPointer == IntPtr.Zero))
            {
                return;
            }
            idrs_exception idrs_exception_local = new idrs_exception();
            CBarcode_Destroy(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {

                throw new CIDRSException(idrs_exception_local);

            }

            m_classPointer = IntPtr.Zero;

        }

        /// <summary>
        /// After Destroy it tells the runtime not to run a finalizer for this object; if Destroy
        /// throws, SuppressFinalize is skipped.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }


        internal IntPtr GetPointer() { return m_classPointer; }
        /// <summary>
        /// Swaps in a handle without freeing the previous one and marks it as not owned, so Destroy
        /// will not free it.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
