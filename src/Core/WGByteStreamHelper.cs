/*
 * Lets the engine read, write and seek a caller's .NET Stream. The constructor wraps this object's
 * Read, Write, Seek and three open checks in delegates, registers them with WGByteStream.Create,
 * and only then stores the stream they act on. Each callback tests the stream for null and for the
 * matching CanRead, CanWrite or CanSeek before touching it, and answers 0 instead of throwing when
 * the test fails. Dispose and the finalizer both call Destroy on the callback object.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Hands a caller's .NET Stream to the engine as its IByteStream callback object (WGByteStream).
    /// </summary>
    internal class WGByteStreamHelper : WrapperGlue, IDisposable
    {
        private WGByteStream m_wgByteStream;
        private Stream m_objUserStream;
        /// <summary>
        /// The delegates are kept in fields so they stay reachable for as long as this helper
        /// lives, which native code calling through them needs.
        /// </summary>
        private WGByteStream.PtrReadFn m_ptrReadFn;
        private WGByteStream.PtrWriteFn m_ptrWriteFn;
        private WGByteStream.PtrSeekFn m_ptrSeekFn;
        private WGByteStream.PtrIsOpenFn m_ptrIsOpenFn;
        private WGByteStream.PtrIsWriteOpenFn m_ptrIsWriteOpenFn;
        private WGByteStream.PtrIsReadOpenFn m_ptrIsReadOpenFn;

        internal WGByteStreamHelper(Stream argStream)
        {
            m_wgByteStream = new WGByteStream();
            m_ptrReadFn = new WGByteStream.PtrReadFn(Read);
            m_ptrWriteFn = new WGByteStream.PtrWriteFn(Write);
            m_ptrSeekFn = new WGByteStream.PtrSeekFn(Seek);
            m_ptrIsOpenFn = new WGByteStream.PtrIsOpenFn(IsOpen);
            m_ptrIsWriteOpenFn = new WGByteStream.PtrIsWriteOpenFn(IsWriteOpen);
            m_ptrIsReadOpenFn = new WGByteStream.PtrIsReadOpenFn(IsReadOpen);
            m_wgByteStream.Create(m_ptrReadFn, m_ptrWriteFn, m_ptrSeekFn, m_ptrIsOpenFn, m_ptrIsWriteOpenFn, m_ptrIsReadOpenFn);
            // Until this assignment, and for good if argStream is null, every callback answers 0.
            m_objUserStream = argStream;
        }

        ~WGByteStreamHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            m_wgByteStream.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        /// <returns>the engine's own stream where the caller's stream is one (WGStreamImplement), else the callback object</returns>
        internal IntPtr GetPointer()
        {
            return m_objUserStream is WGStreamImplement objEngineStream ? objEngineStream.GetPointer() : m_wgByteStream.GetPointer();
        }

        internal Stream GetInstance()
        {
            return m_objUserStream;
        }

        internal UInt32 Read(IntPtr pvMem, UInt32 uiToRead)
        {
            if (m_objUserStream == null || !m_objUserStream.CanRead)
                return 0;
            byte[] xBuffer = new byte[uiToRead];
            int iTotal = 0;
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading until
            // uiToRead bytes arrive or a read yields 0. For uiToRead 10 with reads of 4 then 0, 4
            // bytes are copied and 4 is returned.
            while (iTotal < xBuffer.Length)
            {
                int iRead = m_objUserStream.Read(xBuffer, iTotal, xBuffer.Length - iTotal);
                if (iRead <= 0)
                    break;
                iTotal += iRead;
            }
            Marshal.Copy(xBuffer, 0, pvMem, iTotal);
            return (UInt32)iTotal;
        }

        internal UInt32 Write(IntPtr pvMem, UInt32 uiToWrite)
        {
            if (m_objUserStream == null || !m_objUserStream.CanWrite)
                return 0;
            byte[] xBuffer = new byte[uiToWrite];
            Marshal.Copy(pvMem, xBuffer, 0, xBuffer.Length);
            // Stream.Write takes the whole buffer or throws, so uiToWrite is reported as written.
            m_objUserStream.Write(xBuffer, 0, xBuffer.Length);
            return uiToWrite;
        }

        internal UInt64 Seek(Int64 iOffset, SeekPosition evPos)
        {
            if (m_objUserStream == null || !m_objUserStream.CanSeek)
                return 0;
            SeekOrigin evOrigin = evPos == SeekPosition.Begin ? SeekOrigin.Begin : (evPos == SeekPosition.End ? SeekOrigin.End : SeekOrigin.Current);
            return (UInt64)m_objUserStream.Seek(iOffset, evOrigin);
        }

        internal Int32 IsOpen()
        {
            // A readable or writable stream counts as open, and the result is 1 or 0 so it can
            // serve as a native boolean.
            return m_objUserStream != null && (m_objUserStream.CanRead || m_objUserStream.CanWrite) ? 1 : 0;
        }

        internal Int32 IsWriteOpen()
        {
            return m_objUserStream != null && m_objUserStream.CanWrite ? 1 : 0;
        }

        internal Int32 IsReadOpen()
        {
            return m_objUserStream != null && m_objUserStream.CanRead ? 1 : 0;
        }
    }
}
