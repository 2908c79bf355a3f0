/*
 * Presents a native line reader as a managed ILineReader by forwarding GetLine to a WGLineReader
 * built from the given pointer. Dispose or the finalizer releases that reader once, guarded by
 * m_disposedValue.
 */
using System;

namespace IDRSNET
{
  internal class WGLineReaderImplement : ILineReader, IDisposable
  {
    WGLineReader m_wgInstance;
    bool m_disposedValue = false;
    public WGLineReaderImplement(IntPtr ptr, bool isFromCreate = false)
    {
      m_wgInstance = new WGLineReader(ptr, isFromCreate);
    }
    ~WGLineReaderImplement()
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
        // After this the instance field is null, so GetLine must not be called once the object is
        // disposed.
        m_wgInstance = null;
        m_disposedValue = true;
      }
      GC.SuppressFinalize(this);
    }

    public virtual void GetLine(IntPtr pvLine, uint ui32Line, uint ui32Bytes)
    {
      m_wgInstance.GetLine(pvLine, ui32Line, ui32Bytes);
    }
  }
}
