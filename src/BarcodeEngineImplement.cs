/*
 * Presents a native barcode engine pointer as an IBarcodeEngine by forwarding each interface
 * method to a WGBarcodeEngine built around that pointer. Dispose and the finalizer share one path
 * that destroys the wrapped instance only once, guarded by m_disposedValue.
 */
using System;

namespace IDRSNET
{
    internal class WGBarcodeEngineImplement : IBarcodeEngine, IDisposable
    {
        private WGBarcodeEngine m_wgInstance = null;
        private Boolean m_disposedValue = false; // To detect redundant calls
        /// <summary>
        /// isFromCreate is passed through to WGBarcodeEngine unchanged.
        /// </summary>
        public WGBarcodeEngineImplement(IntPtr ptr, Boolean isFromCreate = false)
        {
            m_wgInstance = new WGBarcodeEngine(ptr, isFromCreate);
        }
        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~WGBarcodeEngineImplement()
        {
            if (!m_disposedValue)
            {
                m_wgInstance.Destroy();
                m_wgInstance = null;
                m_disposedValue = true;
            }
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless. After the first call m_wgInstance is
            // null, so any later interface call throws NullReferenceException.
            if (!m_disposedValue)
            {
                m_wgInstance.Destroy();
                m_wgInstance = null;
                m_disposedValue = true;
            }
            GC.SuppressFinalize(this);
        }

        public virtual BarcodeEngineIdentifier GetBarcodeEngineUniqueIdentifier()
        {
            return m_wgInstance.GetBarcodeEngineUniqueIdentifier();
        }
        public virtual CIDRSObjArray<BarcodeCapability> GetSupportedCapabilities()
        {
            return m_wgInstance.GetSupportedCapabilities();
        }
        public virtual CIDRSObjArray<BarcodeType> GetSupportedBarcodeTypes()
        {
            return m_wgInstance.GetSupportedBarcodeTypes();
        }
        /// <summary>
        /// The session object is whatever the wrapped engine returns, and callers pass it back
        /// unchanged to the session methods below.
        /// </summary>
        public virtual Object CreateSession()
        {
            return m_wgInstance.CreateSession();
        }
        public virtual void CloseSession(Object hBarcodeSession)
        {
            m_wgInstance.CloseSession(hBarcodeSession);
        }
        public virtual IDRS_ERROR SessionEnableBarcodeType(Object hBarcodeHandle,
          BarcodeType evBarcodeType, Boolean bEnable)
        {
            return m_wgInstance.SessionEnableBarcodeType(hBarcodeHandle, evBarcodeType, bEnable);
        }
        public virtual IDRS_ERROR SessionSetBarcodeProperties(Object hBarcodeHandle,
          BarcodeType evBarcodeType, CBarcodeAdvancedParameters stAdvancedParameters)
        {
            return m_wgInstance.SessionSetBarcodeProperties(hBarcodeHandle, evBarcodeType, stAdvancedParameters);
        }
        public virtual IDRS_ERROR SessionSetParameters(Object hBarcodeHandle, BarcodeSessionParameter evParameter,
          UInt32 uiValue)
        {
            return m_wgInstance.SessionSetParameters(hBarcodeHandle, evParameter, uiValue);
        }
        public virtual IDRS_ERROR ProcessImage(Object hBarcodeEngineHandle, CImage argInputImage,
          CBarcodeContext argBarcodeContext, CIDRSObjArray<CBarcode> argBarcodeResults)
        {
            return m_wgInstance.ProcessImage(hBarcodeEngineHandle, argInputImage, argBarcodeContext, argBarcodeResults);
        }
    }
}   //namespace IDRSNET
