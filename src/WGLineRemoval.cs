/*
 * Wraps a native line-removal engine. Create allocates it against a CIDRS instance and takes
 * ownership. Twelve setters, six horizontal and six vertical, forward tuning values to the native
 * object. The two RemoveLines overloads run removal on an image, either over the whole image or
 * inside a rectangle. Every method passes the inherited pointer, so Create or an adopting
 * constructor must come first. Each call uses a fresh idrs_exception, and a positive ErrorCode
 * becomes CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
  internal class WGLineRemoval : WrapperGlue, IDisposable
  {
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CLineRemoval_Create(IntPtr argIDRS, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_Destroy(IntPtr argCLineRemoval, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalMinLength(IntPtr argCLineRemoval, uint uiHorizontalMinLength, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalMaxThickness(IntPtr argCLineRemoval, uint uiHorizontalMaxThickness, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalMaxGap(IntPtr argCLineRemoval, uint uiHorizontalMaxGap, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalDilate(IntPtr argCLineRemoval, uint uiHorizontalDilate, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalCleanY(IntPtr argCLineRemoval, uint uiHorizontalCleanY, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetHorizontalCleanX(IntPtr argCLineRemoval, uint uiHorizontalCleanX, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalMinLength(IntPtr argCLineRemoval, uint uiVerticalMinLength, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalMaxThickness(IntPtr argCLineRemoval, uint uiVerticalMaxThickness, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalMaxGap(IntPtr argCLineRemoval, uint uiVerticalMaxGap, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalDilate(IntPtr argCLineRemoval, uint uiVerticalDilate, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalCleanY(IntPtr argCLineRemoval, uint uiVerticalCleanY, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_SetVerticalCleanX(IntPtr argCLineRemoval, uint uiVerticalCleanX, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_RemoveLines(IntPtr argCLineRemoval, IntPtr argImage, int bRemoveHorizontalLines, int bRemoveVerticalLines, ref idrs_exception pargException);
    /// <summary>
    /// The rectangle overload's native entry point takes an IDRS_RECT by reference, and, like
    /// RemoveLines, takes its two flags as ints rather than bools.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CLineRemoval_RemoveLines4(IntPtr argCLineRemoval, IntPtr argImage, ref IDRS_RECT rRectangle, int bRemoveHorizontalLines, int bRemoveVerticalLines, ref idrs_exception pargException);

    /// <summary>
    /// Adopts an existing native pointer; isFromCreate decides whether Destroy may later release
    /// it.
    /// </summary>
    internal WGLineRemoval(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    internal IntPtr Create(CIDRS argIDRS)
    {
      idrs_exception exception = new idrs_exception();
      // Ownership is cleared first and set only after success, so a failed create never leads
      // Destroy to release the returned value.
      m_isClassPointerFromCreate = false;
      // A null argIDRS is forwarded as IntPtr.Zero instead of being rejected in managed code.
      m_classPointer = CLineRemoval_Create((argIDRS == null) ? IntPtr.Zero : argIDRS.GetPointer(), ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      m_isClassPointerFromCreate = true;
      return m_classPointer;
    }
    /// <summary>
    /// Each setter forwards its uint unchanged with no managed range check, so any rejection can
    /// only arrive through a positive ErrorCode from the native call.
    /// </summary>
    internal void SetHorizontalMinLength(uint uiHorizontalMinLength)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalMinLength(m_classPointer, uiHorizontalMinLength, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetHorizontalMaxThickness(uint uiHorizontalMaxThickness)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalMaxThickness(m_classPointer, uiHorizontalMaxThickness, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetHorizontalMaxGap(uint uiHorizontalMaxGap)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalMaxGap(m_classPointer, uiHorizontalMaxGap, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetHorizontalDilate(uint uiHorizontalDilate)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalDilate(m_classPointer, uiHorizontalDilate, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetHorizontalCleanY(uint uiHorizontalCleanY)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalCleanY(m_classPointer, uiHorizontalCleanY, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetHorizontalCleanX(uint uiHorizontalCleanX)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetHorizontalCleanX(m_classPointer, uiHorizontalCleanX, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// The vertical setters mirror the horizontal ones one for one, each calling its own native
    /// entry point with the same pointer and error handling.
    /// </summary>
    internal void SetVerticalMinLength(uint uiVerticalMinLength)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalMinLength(m_classPointer, uiVerticalMinLength, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetVerticalMaxThickness(uint uiVerticalMaxThickness)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalMaxThickness(m_classPointer, uiVerticalMaxThickness, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetVerticalMaxGap(uint uiVerticalMaxGap)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalMaxGap(m_classPointer, uiVerticalMaxGap, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetVerticalDilate(uint uiVerticalDilate)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalDilate(m_classPointer, uiVerticalDilate, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetVerticalCleanY(uint uiVerticalCleanY)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalCleanY(m_classPointer, uiVerticalCleanY, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    internal void SetVerticalCleanX(uint uiVerticalCleanX)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_SetVerticalCleanX(m_classPointer, uiVerticalCleanX, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// Each bool becomes 1 or 0, so RemoveLines(img, true, false) sends 1 for
    /// bRemoveHorizontalLines and 0 for bRemoveVerticalLines; a null image is sent as IntPtr.Zero.
    /// </summary>
    internal void RemoveLines(CImage argImage, bool bRemoveHorizontalLines, bool bRemoveVerticalLines)
    {
      idrs_exception exception = new idrs_exception();
      CLineRemoval_RemoveLines(m_classPointer, (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), (bRemoveHorizontalLines) ? 1 : 0, (bRemoveVerticalLines) ? 1 : 0, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// Same as the whole-image overload, but the call also carries rRectangle, which is converted
    /// to an IDRS_RECT first.
    /// </summary>
    internal void RemoveLines(CImage argImage, CIDRSRect rRectangle, bool bRemoveHorizontalLines, bool bRemoveVerticalLines)
    {
      idrs_exception exception = new idrs_exception();

      // The converted struct is held in a local so it can be passed by ref to the native function.
      IDRS_RECT wgrRectangle = new IDRS_RECT(rRectangle);
      CLineRemoval_RemoveLines4(m_classPointer, (argImage == null) ? IntPtr.Zero : argImage.GetPointer(), ref wgrRectangle, (bRemoveHorizontalLines) ? 1 : 0, (bRemoveVerticalLines) ? 1 : 0, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// Only calls SetDllImportResolver; Create or SetPointer must follow before any setter or
    /// RemoveLines is used.
    /// </summary>
    internal WGLineRemoval()
    {
      SetDllImportResolver();
    }
    internal void Destroy()
    {
      // Returns early when the pointer is borrowed or already released, so repeated Destroy or
      // Dispose calls do nothing.
      if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
      {
        return;
      }
      idrs_exception exception = new idrs_exception();
      CLineRemoval_Destroy(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      // Reset only after a successful native release; if that call reports an error, the throw
      // above leaves the pointer unchanged.
      m_classPointer = IntPtr.Zero;
    }
    public void Dispose()
    {
      // If Destroy throws, SuppressFinalize is never reached.
      Destroy();
      GC.SuppressFinalize(this);
    }
    internal IntPtr GetPointer()
    {
      return m_classPointer;
    }
    /// <summary>
    /// Adopts the pointer as borrowed: ownership is cleared, so Destroy will not release it.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
      m_classPointer = ptr;
      m_isClassPointerFromCreate = false;
    }
  }
}
