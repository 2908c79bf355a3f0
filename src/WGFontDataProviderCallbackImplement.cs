/*
 * Presents an existing native font-data provider as an IFontDataProviderCallback by forwarding
 * GetFontData to a WGFontDataProviderCallback built around the given pointer. Dispose and the
 * finalizer share one guarded path that destroys that instance exactly once.
 */
using System;
using System.IO;

namespace IDRSNET
{
    internal class WGFontDataProviderCallbackImplement : IFontDataProviderCallback, IDisposable
    {
        #region Once created property variables retain its value

        private WGFontDataProviderCallback m_wgInstance;
        /// <summary>
        /// Set once the wrapped instance has been destroyed and nulled, so neither Dispose nor the
        /// finalizer destroys it a second time.
        /// </summary>
        private bool m_disposedValue;

        #endregion

        public WGFontDataProviderCallbackImplement(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFontDataProviderCallback(ptr, isFromCreate);
        }

        ~WGFontDataProviderCallbackImplement()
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
            if (!m_disposedValue)
            {
                m_wgInstance.Destroy();
                m_wgInstance = null;
                m_disposedValue = true;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Must not be called after Dispose, because m_wgInstance is null by then and the call
        /// would throw NullReferenceException.
        /// </summary>
        public virtual bool GetFontData(string strFontPostScriptName, string strFontFamilyName, bool bBold, bool bItalic, Stream argOutputStream)
        {
            return m_wgInstance.GetFontData(strFontPostScriptName, strFontFamilyName, bBold, bItalic, argOutputStream);
        }
    }
}
