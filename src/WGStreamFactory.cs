/*
 * Wraps a native stream factory built from two managed callbacks, one producing a stream handle
 * and one closing it. Create passes both delegates to the native constructor and takes ownership.
 * CreateStream asks the native factory for a stream and returns the handle wrapped as a
 * System.IO.Stream. CloseStream wraps a managed stream in a temporary helper so the native factory
 * gets a handle to close. Destroy or Dispose releases only a factory this wrapper created, and any
 * positive ErrorCode becomes CIDRSException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IDRSNET
{
  internal class WGStreamFactory : WrapperGlue, IDisposable
  {
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr PtrCreateStreamFn();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PtrCloseStreamFn(IntPtr pStream);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr IStreamFactory_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrCreateStreamFn ptrCreateStreamFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrCloseStreamFn ptrCloseStreamFn, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void IStreamFactory_Destroy(IntPtr argStreamFactory, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr IStreamFactory_CreateStream(IntPtr argIStreamFactory, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void IStreamFactory_CloseStream(IntPtr argIStreamFactory, IntPtr pStream, ref idrs_exception pargException);

    internal WGStreamFactory()
    {
      SetDllImportResolver();
    }

    internal WGStreamFactory(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    /// <summary>
    /// The delegates are passed as function pointers without being stored here, so the caller must
    /// keep them reachable while the native factory may call them.
    /// </summary>
    internal void Create(PtrCreateStreamFn ptrCreateStreamFn, PtrCloseStreamFn ptrCloseStreamFn)
    {
      idrs_exception exception = new idrs_exception();
      // Ownership is cleared before the call and set only after success, so Destroy never releases
      // the result of a failed create.
      m_isClassPointerFromCreate = false;
      m_classPointer = IStreamFactory_Create(ptrCreateStreamFn, ptrCloseStreamFn, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      m_isClassPointerFromCreate = true;
    }
    internal void Destroy()
    {
      // Returns early for borrowed or already released pointers, so repeated Destroy or Dispose
      // calls do nothing.
      if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
      {
        return;
      }
      idrs_exception exception = new idrs_exception();
      IStreamFactory_Destroy(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      m_classPointer = IntPtr.Zero;
    }
    public void Dispose()
    {
      Destroy();
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// A native failure throws before any wrapper is built; otherwise the returned handle is
    /// wrapped in a WGStreamImplement.
    /// </summary>
    internal System.IO.Stream CreateStream()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr retValue = IStreamFactory_CreateStream(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      return new WGStreamImplement(retValue);
    }
    internal void CloseStream(System.IO.Stream pStream)
    {
      // The helper exists only for this call; the using block disposes it after the native close
      // returns or throws.
      using (WGByteStreamHelper wgpStream = new WGByteStreamHelper(pStream))
      {
        idrs_exception exception = new idrs_exception();
        IStreamFactory_CloseStream(m_classPointer, wgpStream.GetPointer(), ref exception);
        if (exception.ErrorCode > 0)
        {
          throw new CIDRSException(exception);
        }
        // Keeps the helper reachable until the native close above has returned.
        GC.KeepAlive(wgpStream);
      }
    }
  }
}
