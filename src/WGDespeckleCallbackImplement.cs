/*
 * Exposes a native despeckle callback pointer as an IDespeckleCallback by forwarding
 * RemoveBlobTest to a WGDespeckleCallback built around that pointer, destroying that inner object
 * once through either Dispose or the finalizer.
 */
using System;

namespace IDRSNET
{
    internal class WGDespeckleCallbackImplement : IDespeckleCallback, IDisposable
    {
        WGDespeckleCallback m_wgInstance;
        /// <summary>
        /// Set after the first DestroyInternal, so the finalizer and Dispose never destroy the
        /// inner object twice.
        /// </summary>
        private bool m_disposedValue = false;

        public WGDespeckleCallbackImplement(IntPtr ptr, Boolean isFromCreate = false)
        {
            m_wgInstance = new WGDespeckleCallback(ptr, isFromCreate);
        }

          ~WGDespeckleCallbackImplement()
        {
            if(!m_disposedValue)
            {
                DestroyInternal();          
                m_disposedValue = true;     
            }                               
        }

        private void DestroyInternal()      
        {
            m_wgInstance.Destroy();         
            m_wgInstance = null;            
        }

        #region IDisposable Support

        public void Dispose()               
        {
            if(!m_disposedValue)
            {
                DestroyInternal();          
                m_disposedValue = true;     
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Valid only before disposal, since DestroyInternal sets the inner instance to null.
        /// </summary>
        public virtual Boolean RemoveBlobTest(UInt32 uiBlobHeight,
                                              UInt32 uiBlobWidth,
                                              UInt32 uiBlobPixelsCount)
        {
            return m_wgInstance.RemoveBlobTest(uiBlobHeight,
                                      uiBlobWidth,
                                      uiBlobPixelsCount);
        }
    }
}
