/*
 * Wraps a native page-processing progress object whose behaviour comes from two managed callbacks.
 * Create hands a percentage-update delegate and an abort-flag delegate to the native constructor
 * and takes ownership of the result. OnPercentageUpdate and GetAbortFlag call the matching native
 * functions on the same inherited pointer that Destroy later releases. A positive ErrorCode from
 * any native call is rethrown as CIDRSException.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
  internal class WGProgressPageProcessing : WrapperGlue, IDisposable
  {
    /// <summary>
    /// Native code receives this as a Cdecl function pointer, matching the calling convention of
    /// the imports.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PtrOnPercentageUpdateFn(uint uiPercent);
    /// <summary>
    /// Returns an int, matching the native GetAbortFlag, whose result GetAbortFlag below reads as
    /// nonzero meaning true.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int PtrGetAbortFlagFn();

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr IProgressPageProcessing_Create([MarshalAs(UnmanagedType.FunctionPtr)] PtrOnPercentageUpdateFn ptrOnPercentageUpdateFn, [MarshalAs(UnmanagedType.FunctionPtr)] PtrGetAbortFlagFn ptrGetAbortFlagFn, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void IProgressPageProcessing_Destroy(IntPtr argProgressPageProcessing, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void IProgressPageProcessing_OnPercentageUpdate(IntPtr argIProgressPageProcessing, uint uiPercent, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IProgressPageProcessing_GetAbortFlag(IntPtr argIProgressPageProcessing, ref idrs_exception pargException);

    internal WGProgressPageProcessing()
    {
      SetDllImportResolver();
    }

    internal WGProgressPageProcessing(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }

    /// <summary>
    /// The delegates are marshalled as function pointers but not stored here, so the caller must
    /// keep them reachable for as long as the native object may call them.
    /// </summary>
    internal void Create(PtrOnPercentageUpdateFn ptrOnPercentageUpdateFn, PtrGetAbortFlagFn ptrGetAbortFlagFn)
    {
      idrs_exception exception = new idrs_exception();
      // Ownership is set only after the native create succeeds, so a failure leaves Destroy with
      // nothing to release.
      m_isClassPointerFromCreate = false;
      m_classPointer = IProgressPageProcessing_Create(ptrOnPercentageUpdateFn, ptrGetAbortFlagFn, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      m_isClassPointerFromCreate = true;
    }
    internal void Destroy()
    {
      // Skips borrowed or already cleared pointers, so a second Destroy or Dispose does nothing.
      if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
      {
        return;
      }
      idrs_exception exception = new idrs_exception();
      IProgressPageProcessing_Destroy(m_classPointer, ref exception);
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
    internal void OnPercentageUpdate(uint uiPercent)
    {
      idrs_exception exception = new idrs_exception();
      IProgressPageProcessing_OnPercentageUpdate(m_classPointer, uiPercent, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// Any nonzero native result maps to true: 1 or -1 give true, and only 0 gives false.
    /// </summary>
    internal bool GetAbortFlag()
    {
      idrs_exception exception = new idrs_exception();
      int retValue = IProgressPageProcessing_GetAbortFlag(m_classPointer, ref exception);
      if (exception.ErrorCode > 0)
      {
        throw new CIDRSException(exception);
      }
      if (retValue != 0)
      {
        return true;
      }
      return false;
    }
  }
}
