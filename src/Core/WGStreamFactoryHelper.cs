/*
 * Lets the engine open and close streams through a caller's IStreamFactory. The constructor
 * registers CreateStream and CloseStream as callbacks on a WGStreamFactory, and GetPointer hands
 * that factory to the engine. When the engine calls back, CreateStream asks the caller for a
 * Stream, wraps it in a WGByteStreamHelper and lists it. CloseStream finds that helper by its
 * pointer, returns the stream to the caller, and then drops the helper. Destroy, run from Dispose
 * or the finalizer, destroys every helper still listed before the engine-side factory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IDRSNET
{
    /// <summary>
    /// Hands a caller's IStreamFactory to the engine as its IStreamFactory callback object (WGStreamFactory):
    /// each stream that the caller creates crosses as an IByteStream (WGByteStreamHelper).
    /// </summary>
    internal class WGStreamFactoryHelper : WrapperGlue, IDisposable
    {
        private WGStreamFactory m_wgStreamFactory;
        private IStreamFactory m_objUserStreamFactory;
        /// <summary>
        /// The delegates are held in fields so they stay reachable for as long as the engine may
        /// call through them.
        /// </summary>
        private WGStreamFactory.PtrCreateStreamFn m_ptrCreateStreamFn;
        private WGStreamFactory.PtrCloseStreamFn m_ptrCloseStreamFn;
        /// <summary>
        /// Helpers for streams the engine has opened and not yet closed, matched by pointer in
        /// CloseStream.
        /// </summary>
        private readonly List<WGByteStreamHelper> m_lstStreams = new List<WGByteStreamHelper>();

        internal WGStreamFactoryHelper(IStreamFactory argStreamFactory)
        {
            m_wgStreamFactory = new WGStreamFactory();
            m_ptrCreateStreamFn = new WGStreamFactory.PtrCreateStreamFn(CreateStream);
            m_ptrCloseStreamFn = new WGStreamFactory.PtrCloseStreamFn(CloseStream);
            m_wgStreamFactory.Create(m_ptrCreateStreamFn, m_ptrCloseStreamFn);
            m_objUserStreamFactory = argStreamFactory;
        }

        ~WGStreamFactoryHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            foreach (WGByteStreamHelper objStream in m_lstStreams)
                objStream.Destroy();
            m_lstStreams.Clear();
            m_wgStreamFactory.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_wgStreamFactory.GetPointer();
        }

        internal IntPtr CreateStream()
        {
            Stream objStream = m_objUserStreamFactory.CreateStream();
            // A null stream from the caller becomes a zero pointer, and nothing is listed.
            if (objStream == null)
                return IntPtr.Zero;
            WGByteStreamHelper objHelper = new WGByteStreamHelper(objStream);
            m_lstStreams.Add(objHelper);
            return objHelper.GetPointer();
        }

        internal void CloseStream(IntPtr pStream)
        {
            WGByteStreamHelper objHelper = m_lstStreams.Find(x => x.GetPointer() == pStream);
            // An unknown pointer is ignored, so the caller's CloseStream is not called.
            if (objHelper == null)
                return;
            m_objUserStreamFactory.CloseStream(objHelper.GetInstance());
            m_lstStreams.Remove(objHelper);
            objHelper.Dispose();
        }
    }
}
