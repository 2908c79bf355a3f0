/*
 * Wraps a native radio-button item from idrsc16.dll through its pointer. Each member sends
 * m_classPointer and an idrs_exception record to a Cdecl export and throws CIDRSException when
 * ErrorCode is positive. Native ints become Booleans, text passes through WGidrs_string, and
 * rectangles convert between IDRS_RECT and CIDRSRect. The parent field, style and per-event
 * actions are wrapped in their managed classes, or returned as null when IsNullObject reports 1.
 * Destroy frees the native item only when this object owns the pointer, meaning it came from
 * Create or was passed with isFromCreate true.
 */
using System;
using System.Runtime.InteropServices;
namespace IDRSNET
{
  internal class WGFormRadioButtonItem : WrapperGlue, IDisposable
  {
    /// <summary>
    /// Attaches to an existing native item; isFromCreate decides whether Destroy frees it, and the
    /// resolver is set up before any native call.
    /// </summary>
    internal WGFormRadioButtonItem(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    /// <summary>
    /// The ownership flag is false during the native call and set true only after the error check,
    /// so a failed Create leaves nothing for Destroy to free.
    /// </summary>
    internal IntPtr Create()
    {
      idrs_exception exception = new idrs_exception();
      m_isClassPointerFromCreate = false;
      m_classPointer = CFormRadioButtonItem_Create(ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      m_isClassPointerFromCreate = true;
      return m_classPointer;
    }
    /// <summary>
    /// The name is read with GetBuffer inside the using block, which then disposes the native
    /// string wrapper.
    /// </summary>
    internal String GetName()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonItem_GetName(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      using(WGidrs_string managedReturnValue = new WGidrs_string(returnValue, true))
      {
        return managedReturnValue.GetBuffer();
      }
    }
    /// <summary>
    /// The native rectangle comes back by value and is converted into a new CIDRSRect.
    /// </summary>
    internal CIDRSRect GetBoundingBox()
    {
      idrs_exception exception = new idrs_exception();
      IDRS_RECT returnValue = CFormRadioButtonItem_GetBoundingBox(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      return new CIDRSRect(returnValue);
    }
    /// <summary>
    /// Returns the owning field wrapper, or null when IsNullObject reports an empty native object.
    /// </summary>
    internal CFormRadioButtonField GetParent()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonItem_GetParent(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      CFormRadioButtonField managedReturnValue = new CFormRadioButtonField(returnValue, true);
      // The wrapper is built before this test and disposed when the object is empty; GetStyle and
      // GetFormAction use the same order.
      if(IsNullObject(returnValue) == 1)
      {
        managedReturnValue.Dispose();
        return null;
      }
      return managedReturnValue;
    }
    internal CFormFieldStyle GetStyle()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonItem_GetStyle(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      CFormFieldStyle managedReturnValue = new CFormFieldStyle(returnValue, true);
      if(IsNullObject(returnValue) == 1)
      {
        managedReturnValue.Dispose();
        return null;
      }
      return managedReturnValue;
    }
    /// <summary>
    /// Looks up the action bound to the given event type, returning null when IsNullObject reports
    /// none.
    /// </summary>
    internal CFormAction GetFormAction(FormFieldEventType argEvent)
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonItem_GetFormAction(m_classPointer, argEvent, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      CFormAction managedReturnValue = new CFormAction(returnValue, true);
      if(IsNullObject(returnValue) == 1)
      {
        managedReturnValue.Dispose();
        return null;
      }
      return managedReturnValue;
    }
    /// <summary>
    /// Any nonzero native value means true; GetDefaultState maps its value the same way.
    /// </summary>
    internal Boolean GetState()
    {
      idrs_exception exception = new idrs_exception();
      int returnValue = CFormRadioButtonItem_GetState(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      if(returnValue != 0)
        return true;
      return false;
    }
    internal Boolean GetDefaultState()
    {
      idrs_exception exception = new idrs_exception();
      int returnValue = CFormRadioButtonItem_GetDefaultState(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      if(returnValue != 0)
        return true;
      return false;
    }
    /// <summary>
    /// The native string lives only for the call and is disposed even if the error check throws.
    /// </summary>
    internal void SetName(String strName)
    {
      idrs_exception exception = new idrs_exception();
      using(WGidrs_string nativeStrName = new WGidrs_string(strName))
      {
        CFormRadioButtonItem_SetName(m_classPointer, nativeStrName.GetPointer(), ref exception);
        if(exception.ErrorCode > 0)
          throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// The managed rectangle is converted to IDRS_RECT and passed by reference.
    /// </summary>
    internal void SetBoundingBox(CIDRSRect stBoundingBox)
    {
      idrs_exception exception = new idrs_exception();
      IDRS_RECT nativestBoundingBox = new IDRS_RECT(stBoundingBox);
      CFormRadioButtonItem_SetBoundingBox(m_classPointer, ref nativestBoundingBox, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // Whatever the native call left in the struct is written back into stBoundingBox, so the
      // caller's rectangle reflects the stored values.
      stBoundingBox.Update(nativestBoundingBox);
    }
    /// <summary>
    /// A null style is sent as IntPtr.Zero.
    /// </summary>
    internal void SetStyle(CFormFieldStyle argStyle)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonItem_SetStyle(m_classPointer, ((argStyle == null) ? IntPtr.Zero : argStyle.GetPointer()), ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    /// <summary>
    /// Binds an action to one event type; a null action is sent as IntPtr.Zero.
    /// </summary>
    internal void SetFormAction(FormFieldEventType argEvent, CFormAction argAction)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonItem_SetFormAction(m_classPointer, argEvent, ((argAction == null) ? IntPtr.Zero : argAction.GetPointer()), ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    /// <summary>
    /// Removes whatever action is bound to this event type.
    /// </summary>
    internal void UnbindFormAction(FormFieldEventType argEvent)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonItem_UnbindFormAction(m_classPointer, argEvent, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    /// <summary>
    /// Leaves m_classPointer unset until Create or SetPointer supplies one.
    /// </summary>
    internal WGFormRadioButtonItem()
    {
      SetDllImportResolver();
    }
    /// <summary>
    /// Frees the native item, but only when this object owns the pointer.
    /// </summary>
    internal void Destroy()
    {
      // Non-owned or already cleared pointers return early, so repeated Destroy calls do nothing.
      if(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
        return;
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonItem_Destroy(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // Cleared only after the native destroy succeeds; a throw leaves the pointer in place.
      m_classPointer = IntPtr.Zero;
    }
    /// <summary>
    /// When Destroy throws, GC.SuppressFinalize is skipped.
    /// </summary>
    public void Dispose()
    {
      Destroy();
      GC.SuppressFinalize(this);
    }
    internal IntPtr GetPointer()
    {
      return m_classPointer;
    }
    /// <summary>
    /// Swaps in another pointer without taking ownership, so Destroy will not free it.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
      m_classPointer = ptr;
      m_isClassPointerFromCreate = false;
    }

    /// <summary>
    /// Every import below uses idrsc16.dll with the Cdecl calling convention.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonItem_Create(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_Destroy(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonItem_GetName(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    /// <summary>
    /// The export returns the rectangle struct by value rather than as a pointer.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IDRS_RECT CFormRadioButtonItem_GetBoundingBox(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonItem_GetParent(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonItem_GetStyle(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonItem_GetFormAction(IntPtr argCFormRadioButtonItem, FormFieldEventType argEvent, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int CFormRadioButtonItem_GetState(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int CFormRadioButtonItem_GetDefaultState(IntPtr argCFormRadioButtonItem, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_SetName(IntPtr argCFormRadioButtonItem, IntPtr strName, ref idrs_exception pargException);
    /// <summary>
    /// The rectangle is passed by reference, which is what lets SetBoundingBox copy native changes
    /// back to the caller.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_SetBoundingBox(IntPtr argCFormRadioButtonItem, ref IDRS_RECT stBoundingBox, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_SetStyle(IntPtr argCFormRadioButtonItem, IntPtr argStyle, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_SetFormAction(IntPtr argCFormRadioButtonItem, FormFieldEventType argEvent, IntPtr argAction, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonItem_UnbindFormAction(IntPtr argCFormRadioButtonItem, FormFieldEventType argEvent, ref idrs_exception pargException);
  }
}
