/*
 * Bridges a managed ILineReader to a native line reader. The constructor creates a WGLineReader
 * whose callback is this object's GetLine, and GetLine forwards each native request to the user
 * reader. Destroy, Dispose or the finalizer release the native object.
 */
using System;

namespace IDRSNET
{
  internal class WGLineReaderHelper : IDisposable
  {
    WGLineReader m_wgLineReader;
    ILineReader m_objUserLineReader;
    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code may still call through it.
    /// </summary>
    WGLineReader.PtrGetLineFn m_ptrGetLineFn;
    internal WGLineReaderHelper(ILineReader argLineReader)
    {
      m_wgLineReader = new WGLineReader();
      m_ptrGetLineFn = new WGLineReader.PtrGetLineFn(GetLine);
      m_wgLineReader.Create(m_ptrGetLineFn);
      m_objUserLineReader = argLineReader;
    }
    internal void Destroy()
    {
      m_wgLineReader.Destroy();
    }
    internal IntPtr GetPointer()
    {
      return m_wgLineReader.GetPointer();
    }
    internal void GetLine(IntPtr pvLine, uint ui32Line, uint ui32Bytes)
    {
      // With a null user reader the callback returns without doing anything.
      if (m_objUserLineReader != null)
      {
        m_objUserLineReader.GetLine(pvLine, ui32Line, ui32Bytes);
      }
    }
    public void Dispose()
    {
      Destroy();
      GC.SuppressFinalize(this);
    }
    ~WGLineReaderHelper()
    {
      Destroy();
    }
  }
}
