/*
 * Wraps a native JPEG compression-options object. Create allocates the object and takes ownership
 * of it. SetCompressionQuality and GetCompressionQuality pass the stored pointer to the matching
 * native setter and getter. Destroy or Dispose releases the object only when this wrapper owns it.
 * Each native call gets a fresh idrs_exception by reference, and only a positive ErrorCode is
 * rethrown as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
  internal class WGJpegCompressionOptions : WrapperGlue, IDisposable
  {
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CJpegCompressionOptions_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CJpegCompressionOptions_Destroy(IntPtr argCJpegCompressionOptions, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CJpegCompressionOptions_SetCompressionQuality(IntPtr argCJpegCompressionOptions, CompressionQuality evCompressionQuality, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern CompressionQuality CJpegCompressionOptions_GetCompressionQuality(IntPtr argCJpegCompressionOptions, ref idrs_exception pargException);

    /// <summary>
    /// Adopts an existing native pointer; pass isFromCreate as true only when this wrapper should
    /// release that pointer in Destroy.
    /// </summary>
    internal WGJpegCompressionOptions(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    internal IntPtr Create()
    {
      idrs_exception exception = new idrs_exception();
      // Ownership is cleared before the native call and set only after it succeeds, so a failed
      // create leaves Destroy with nothing to release.
      m_isClassPointerFromCreate = false;
      m_classPointer = CJpegCompressionOptions_Create(ref exception);
      // Only a positive ErrorCode counts as failure; a zero or negative code lets the returned
      // pointer stand.
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      m_isClassPointerFromCreate = true;
      return m_classPointer;
    }
    internal void SetCompressionQuality(CompressionQuality evCompressionQuality)
    {
      idrs_exception exception = new idrs_exception();
      CJpegCompressionOptions_SetCompressionQuality(m_classPointer, evCompressionQuality, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal CompressionQuality GetCompressionQuality()
    {
      idrs_exception exception = new idrs_exception();
      CompressionQuality retValue = CJpegCompressionOptions_GetCompressionQuality(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      return retValue;
    }
    internal WGJpegCompressionOptions()
    {
      SetDllImportResolver();
    }
    internal void Destroy()
    {
      // Returns early for borrowed or already released pointers, so a second Destroy or Dispose
      // does nothing.
      if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
      {
        return;
      }
      idrs_exception exception = new idrs_exception();
      CJpegCompressionOptions_Destroy(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      // Cleared only after a successful release; if the native call reports an error, the throw
      // happens first and the pointer is kept.
      m_classPointer = IntPtr.Zero;
    }
    public void Dispose()
    {
      Destroy();
      GC.SuppressFinalize(this);
    }
    internal IntPtr GetPointer()
    {
      return m_classPointer;
    }
    internal void SetPointer(IntPtr ptr)
    {
      m_classPointer = ptr;
      m_isClassPointerFromCreate = false;
    }
  }
}
