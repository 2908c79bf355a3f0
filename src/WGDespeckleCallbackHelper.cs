/*
 * Bridges the native blob-removal callback to a user IDespeckleCallback: a delegate bound to
 * RemoveBlobTest is handed to WGDespeckleCallback.Create, and GetPointer returns that object's
 * pointer for WGDespeckle to install.
 */
using System;

namespace IDRSNET
{
    internal class WGDespeckleCallbackHelper : WrapperGlue, IDisposable
    {
        WGDespeckleCallback m_wgDespeckleCallback;

        IDespeckleCallback m_objUserDespeckleCallback;


        /// <summary>
        /// Kept in a field so the delegate stays reachable for the helper's lifetime, because
        /// native code may invoke it at any time until then.
        /// </summary>
        WGDespeckleCallback.PtrRemoveBlobTestFn m_ptrRemoveBlobTestFn;
        
        internal WGDespeckleCallbackHelper(IDespeckleCallback argDespeckleCallback)
        {
            m_wgDespeckleCallback = new WGDespeckleCallback();

            m_ptrRemoveBlobTestFn = new WGDespeckleCallback.PtrRemoveBlobTestFn(RemoveBlobTest);
            m_wgDespeckleCallback.Create(m_ptrRemoveBlobTestFn);
            
            m_objUserDespeckleCallback = argDespeckleCallback;
        }
        
        ~WGDespeckleCallbackHelper()
        {
            Destroy();
        }
        
        internal void Destroy()
        {
            m_wgDespeckleCallback.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }
        
        internal IntPtr GetPointer()
        {
            return m_wgDespeckleCallback.GetPointer();
        }

        /// <summary>
        /// Turns the user's Boolean into 1 or 0 and answers 0 when there is no user callback; a 3x2
        /// blob of 4 pixels that the user accepts yields 1.
        /// </summary>
        internal Int32 RemoveBlobTest(UInt32 uiBlobHeight,
                                    UInt32 uiBlobWidth,
                                    UInt32 uiBlobPixelsCount)
        {
                                       
            if (m_objUserDespeckleCallback != null)
            {
                if (!m_objUserDespeckleCallback.RemoveBlobTest(uiBlobHeight,
                                            uiBlobWidth,
                                            uiBlobPixelsCount))
                    return 0;
                else
                    return 1;
            }
            
            return 0;
        }
    }
}
