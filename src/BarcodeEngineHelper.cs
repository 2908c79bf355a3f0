/*
 * Adapts a managed IBarcodeEngine so native code can call it. The constructor builds a
 * WGBarcodeEngine from nine delegates bound to this helper's methods, and each callback forwards
 * to the user engine. Session objects from the user engine are kept alive through one GCHandle and
 * handed to native code as that handle's IntPtr. Every session callback converts the pointer back
 * and throws CIDRSException unless it equals the stored handle. Only one session exists at a time,
 * because CreateSession closes any earlier one first.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGBarcodeEngineHelper : WrapperGlue, IDisposable
    {
        WGBarcodeEngine m_wgBarcodeEngine = null;
        IBarcodeEngine m_objUserBarcodeEngine = null;
        /// <summary>
        /// The single live session; when it is not allocated, no session is open.
        /// </summary>
        GCHandle m_SessionHandle;
        /// <summary>
        /// Delegates are held in fields so the garbage collector cannot collect them while this
        /// helper lives, not just during the constructor.
        /// </summary>
        WGBarcodeEngine.PtrGetBarcodeEngineUniqueIdentifierFn m_ptrGetBarcodeEngineUniqueIdentifierFn = null;
        WGBarcodeEngine.PtrGetSupportedCapabilitiesFn m_ptrGetSupportedCapabilitiesFn = null;
        WGBarcodeEngine.PtrGetSupportedBarcodeTypesFn m_ptrGetSupportedBarcodeTypesFn = null;
        WGBarcodeEngine.PtrCreateSessionFn m_ptrCreateSessionFn = null;
        WGBarcodeEngine.PtrCloseSessionFn m_ptrCloseSessionFn = null;
        WGBarcodeEngine.PtrSessionEnableBarcodeTypeFn m_ptrSessionEnableBarcodeTypeFn = null;
        WGBarcodeEngine.PtrSessionSetBarcodePropertiesFn m_ptrSessionSetBarcodePropertiesFn = null;
        WGBarcodeEngine.PtrSessionSetParametersFn m_ptrSessionSetParametersFn = null;
        WGBarcodeEngine.PtrProcessImageFn m_ptrProcessImageFn = null;

        internal WGBarcodeEngineHelper(IBarcodeEngine argBarcodeEngine)
        {
            m_wgBarcodeEngine = new WGBarcodeEngine();

            m_ptrGetBarcodeEngineUniqueIdentifierFn = new WGBarcodeEngine.PtrGetBarcodeEngineUniqueIdentifierFn(GetBarcodeEngineUniqueIdentifier);
            m_ptrGetSupportedCapabilitiesFn = new WGBarcodeEngine.PtrGetSupportedCapabilitiesFn(GetSupportedCapabilities);
            m_ptrGetSupportedBarcodeTypesFn = new WGBarcodeEngine.PtrGetSupportedBarcodeTypesFn(GetSupportedBarcodeTypes);
            m_ptrCreateSessionFn = new WGBarcodeEngine.PtrCreateSessionFn(CreateSession);
            m_ptrCloseSessionFn = new WGBarcodeEngine.PtrCloseSessionFn(CloseSession);
            m_ptrSessionEnableBarcodeTypeFn = new WGBarcodeEngine.PtrSessionEnableBarcodeTypeFn(SessionEnableBarcodeType);
            m_ptrSessionSetBarcodePropertiesFn = new WGBarcodeEngine.PtrSessionSetBarcodePropertiesFn(SessionSetBarcodeProperties);
            m_ptrSessionSetParametersFn = new WGBarcodeEngine.PtrSessionSetParametersFn(SessionSetParameters);
            m_ptrProcessImageFn = new WGBarcodeEngine.PtrProcessImageFn(ProcessImage);

            m_wgBarcodeEngine.Create(m_ptrGetBarcodeEngineUniqueIdentifierFn, m_ptrGetSupportedCapabilitiesFn,
              m_ptrGetSupportedBarcodeTypesFn, m_ptrCreateSessionFn, m_ptrCloseSessionFn, m_ptrSessionEnableBarcodeTypeFn,
              m_ptrSessionSetBarcodePropertiesFn, m_ptrSessionSetParametersFn, m_ptrProcessImageFn);

            m_objUserBarcodeEngine = argBarcodeEngine;
        }
        /// <summary>
        /// Runs the same native teardown when Dispose was never called.
        /// </summary>
        ~WGBarcodeEngineHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            m_wgBarcodeEngine.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_wgBarcodeEngine.GetPointer();
        }

        internal BarcodeEngineIdentifier GetBarcodeEngineUniqueIdentifier()
        {
            return m_objUserBarcodeEngine.GetBarcodeEngineUniqueIdentifier();
        }
        /// <summary>
        /// Returns the native pointer of the array the user engine produces; the managed array
        /// object itself is not kept by this helper.
        /// </summary>
        internal IntPtr GetSupportedCapabilities()
        {
            return m_objUserBarcodeEngine.GetSupportedCapabilities().GetPointer();
        }
        internal IntPtr GetSupportedBarcodeTypes()
        {
            return m_objUserBarcodeEngine.GetSupportedBarcodeTypes().GetPointer();
        }
        /// <summary>
        /// An open session is closed through the user engine and its handle freed before the new
        /// one is allocated, so a second CreateSession without CloseSession replaces the first.
        /// </summary>
        internal IntPtr CreateSession()
        {
            if (m_SessionHandle.IsAllocated)
            {
                m_objUserBarcodeEngine.CloseSession(m_SessionHandle.Target);
                m_SessionHandle.Free();
            }

            Object obj = m_objUserBarcodeEngine.CreateSession();
            m_SessionHandle = GCHandle.Alloc(obj);
            return GCHandle.ToIntPtr(m_SessionHandle);
        }
        /// <summary>
        /// With no user engine nothing happens. Otherwise the pointer must match the current
        /// session's handle; the user engine then closes the session and the stored handle is
        /// freed.
        /// </summary>
        internal void CloseSession(IntPtr hBarcodeSession)
        {
            if (m_objUserBarcodeEngine != null)
            {
                GCHandle tmpSessionHandle = GCHandle.FromIntPtr(hBarcodeSession);
                if (m_SessionHandle.Equals(tmpSessionHandle) == false)
                {
                    throw new CIDRSException();
                }
                m_objUserBarcodeEngine.CloseSession(tmpSessionHandle.Target);
                m_SessionHandle.Free();
            }
        }
        /// <summary>
        /// Native code passes an Int32 flag; zero becomes false and any other value becomes true
        /// before it reaches the user engine.
        /// </summary>
        internal IDRS_ERROR SessionEnableBarcodeType(IntPtr hBarcodeHandle, BarcodeType evBarcodeType, Int32 bEnable)
        {
            GCHandle tmpSessionHandle = GCHandle.FromIntPtr(hBarcodeHandle);
            if (m_SessionHandle.Equals(tmpSessionHandle) == false)
            {
                throw new CIDRSException();
            }
            return m_objUserBarcodeEngine.SessionEnableBarcodeType(tmpSessionHandle.Target, evBarcodeType, (bEnable == 0) ? false : true);
        }
        /// <summary>
        /// The native parameter struct is wrapped in a new CBarcodeAdvancedParameters for the user
        /// engine.
        /// </summary>
        internal IDRS_ERROR SessionSetBarcodeProperties(IntPtr hBarcodeHandle, BarcodeType evBarcodeType,
          ref BarcodeAdvancedParameters stAdvancedParameters)
        {
            GCHandle tmpSessionHandle = GCHandle.FromIntPtr(hBarcodeHandle);
            if (m_SessionHandle.Equals(tmpSessionHandle) == false)
            {
                throw new CIDRSException();
            }
            return m_objUserBarcodeEngine.SessionSetBarcodeProperties(tmpSessionHandle.Target, evBarcodeType,
              new CBarcodeAdvancedParameters(stAdvancedParameters));
        }
        internal IDRS_ERROR SessionSetParameters(IntPtr hBarcodeHandle, BarcodeSessionParameter evParameter,
          UInt32 uiValue)
        {
            GCHandle tmpSessionHandle = GCHandle.FromIntPtr(hBarcodeHandle);
            if (m_SessionHandle.Equals(tmpSessionHandle) == false)
            {
                throw new CIDRSException();
            }
            return m_objUserBarcodeEngine.SessionSetParameters(tmpSessionHandle.Target, evParameter, uiValue);
        }
        /// <summary>
        /// The image, context and result pointers are wrapped in new managed objects on each call,
        /// and the user engine's return code goes back to native code unchanged.
        /// </summary>
        internal IDRS_ERROR ProcessImage(IntPtr hBarcodeEngineHandle, IntPtr argInputImage, IntPtr argBarcodeContext,
          IntPtr argBarcodeResults)
        {
            GCHandle tmpSessionHandle = GCHandle.FromIntPtr(hBarcodeEngineHandle);
            if (m_SessionHandle.Equals(tmpSessionHandle) == false)
            {
                throw new CIDRSException();
            }
            return m_objUserBarcodeEngine.ProcessImage(tmpSessionHandle.Target, new CImage(argInputImage, false),
              new CBarcodeContext(argBarcodeContext, false), new CIDRSObjArray<CBarcode>(argBarcodeResults));
        }
    }
}   //namespace IDRSNET
