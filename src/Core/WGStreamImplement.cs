/*
 * Presents an engine byte stream as a .NET Stream. Each member forwards to a WGByteStream. The
 * Can* flags come from its open states. Reads and writes pin the caller's array for the length of
 * the native call, and Length is found by seeking.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// An engine IByteStream (WGByteStream) seen as a .NET Stream.
    /// </summary>
    internal class WGStreamImplement : Stream
    {
        private WGByteStream m_wgInstance;

        internal WGStreamImplement(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGByteStream(ptr, isFromCreate);
        }

        internal IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override bool CanRead
        {
            get { return m_wgInstance.IsReadOpen(); }
        }

        public override bool CanWrite
        {
            get { return m_wgInstance.IsWriteOpen(); }
        }

        public override bool CanSeek
        {
            // Seeking is reported as available whenever the engine stream is open at all.
            get { return m_wgInstance.IsOpen(); }
        }

        public override long Length
        {
            get
            {
                // Length saves the position, seeks to the end to learn the size, and then seeks
                // back. For example, at position 10 in a 100-byte stream it returns 100 and leaves
                // the position at 10.
                UInt64 ulPosition = m_wgInstance.Seek(0, SeekPosition.Current);
                UInt64 ulLength = m_wgInstance.Seek(0, SeekPosition.End);
                m_wgInstance.Seek((Int64)ulPosition, SeekPosition.Begin);
                return (long)ulLength;
            }
        }

        public override long Position
        {
            get { return (long)m_wgInstance.Seek(0, SeekPosition.Current); }
            set { m_wgInstance.Seek(value, SeekPosition.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Pinning keeps the array still while the engine writes into it. The address passed is
            // that of buffer[offset], so with offset 4 and count 8 the engine fills buffer[4..11].
            // The return value is the byte count the engine reports.
            GCHandle hBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (int)m_wgInstance.Read(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), (UInt32)count);
            }
            finally
            {
                hBuffer.Free();
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            GCHandle hBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                m_wgInstance.Write(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), (UInt32)count);
            }
            finally
            {
                hBuffer.Free();
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // Begin and End map directly, and any other origin maps to Current.
            SeekPosition evPos = origin == SeekOrigin.Begin ? SeekPosition.Begin : (origin == SeekOrigin.End ? SeekPosition.End : SeekPosition.Current);
            return (long)m_wgInstance.Seek(offset, evPos);
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Flush does nothing here, because writes go straight to the engine.
        /// </summary>
        public override void Flush()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The field is cleared after disposal, so a second Dispose skips the glue object.
            if (disposing && m_wgInstance != null)
            {
                m_wgInstance.Dispose();
                m_wgInstance = null;
            }
            base.Dispose(disposing);
        }
    }
}
