/*
 * Wraps one native form field option item: it holds the native pointer and a flag for whether this
 * wrapper created it. Create converts the managed text to a native string, asks the native library
 * for a new item and keeps the pointer. GetText reads the item's text back as a managed string.
 * Any native error code above zero becomes a CIDRSException. Destroy, through Dispose, frees only
 * items this wrapper created.
 */
using System;
using System.Runtime.InteropServices;
namespace IDRSNET
{
  internal class WGFormFieldOptionItem : WrapperGlue, IDisposable
  {
    internal WGFormFieldOptionItem(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    internal IntPtr Create(String strText)
    {
      idrs_exception exception = new idrs_exception();
      // Cleared before the native call, so if creation reports an error, Destroy will not free a
      // pointer this wrapper never successfully created.
      m_isClassPointerFromCreate = false;
      using(WGidrs_string nativeStrText = new WGidrs_string(strText))
      {
        m_classPointer = CFormFieldOptionItem_Create(nativeStrText.GetPointer(), ref exception);
        if(exception.ErrorCode > 0)
          throw new CIDRSException(exception);
      }
      m_isClassPointerFromCreate = true;
      return m_classPointer;
    }
    internal String GetText()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormFieldOptionItem_GetText(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      using(WGidrs_string managedReturnValue = new WGidrs_string(returnValue, true))
      {
        return managedReturnValue.GetBuffer();
      }
    }
    internal WGFormFieldOptionItem()
    {
      SetDllImportResolver();
    }
    internal void Destroy()
    {
      // Pointers handed in from elsewhere are left alone, and an already-zeroed pointer makes a
      // second Dispose do nothing.
      if(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
        return;
      idrs_exception exception = new idrs_exception();
      CFormFieldOptionItem_Destroy(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // Zeroed only after the native destroy succeeds; if it reports an error, the exception
      // leaves the pointer set.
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

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormFieldOptionItem_Create(IntPtr strText, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormFieldOptionItem_Destroy(IntPtr argCFormFieldOptionItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormFieldOptionItem_GetText(IntPtr argCFormFieldOptionItem, ref idrs_exception pargException);
  }
}
