/*
 * Wraps a native radio-button form field, held as a pointer into idrsc16.dll. Each accessor passes
 * m_classPointer and an idrs_exception record to a Cdecl export, then throws CIDRSException when
 * the record's ErrorCode is positive. Native ints become Booleans (any nonzero value is true),
 * text passes through WGidrs_string, and item pointers are wrapped in CFormRadioButtonItem, or
 * turned into null when IsNullObject reports an empty object. The item list is cached in
 * m_objarrGetRadioButtonItems and disposed by Destroy. Destroy and Dispose free the native field
 * only when the pointer came from Create or was passed with isFromCreate set.
 */
using System;
using System.Runtime.InteropServices;
namespace IDRSNET
{
  internal class WGFormRadioButtonField : WrapperGlue, IDisposable
  {
    /// <summary>
    /// Attaches to an existing native field; isFromCreate decides whether Destroy will later free
    /// it. SetDllImportResolver runs before any native call made through this object.
    /// </summary>
    internal WGFormRadioButtonField(IntPtr ptr, bool isFromCreate = false)
    {
      SetDllImportResolver();
      m_classPointer = ptr;
      m_isClassPointerFromCreate = isFromCreate;
    }
    /// <summary>
    /// Allocates a new native field and returns its pointer; the wrapper keeps that pointer as
    /// m_classPointer.
    /// </summary>
    internal IntPtr Create()
    {
      idrs_exception exception = new idrs_exception();
      // Ownership is cleared before the native call, so a failed Create leaves the flag false and
      // Destroy will not try to free whatever pointer came back.
      m_isClassPointerFromCreate = false;
      m_classPointer = CFormRadioButtonField_Create(ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // Ownership is marked only after the error check passes.
      m_isClassPointerFromCreate = true;
      return m_classPointer;
    }
    /// <summary>
    /// Reads the alternate name as a managed string.
    /// </summary>
    internal String GetAlternateName()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonField_GetAlternateName(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // The returned native string is wrapped and read with GetBuffer inside the using block, so
      // the wrapper is disposed right after the read.
      using(WGidrs_string managedReturnValue = new WGidrs_string(returnValue, true))
      {
        return managedReturnValue.GetBuffer();
      }
    }
    /// <summary>
    /// Any nonzero native value maps to true, for example 2 gives true and 0 gives false; the same
    /// mapping is used by GetToggleInUnison.
    /// </summary>
    internal Boolean GetToggleOffAllowed()
    {
      idrs_exception exception = new idrs_exception();
      int returnValue = CFormRadioButtonField_GetToggleOffAllowed(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      if(returnValue != 0)
        return true;
      return false;
    }
    internal Boolean GetToggleInUnison()
    {
      idrs_exception exception = new idrs_exception();
      int returnValue = CFormRadioButtonField_GetToggleInUnison(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      if(returnValue != 0)
        return true;
      return false;
    }
    /// <summary>
    /// Returns the field's items, reusing the cached array wrapper when the native side hands back
    /// the same array.
    /// </summary>
    internal CIDRSObjArray<CFormRadioButtonItem> GetRadioButtonItems()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr argArray = CFormRadioButtonField_GetRadioButtonItems(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // First call: the cache is empty, so the native array becomes the cached wrapper.
      if(m_objarrGetRadioButtonItems == null)
        m_objarrGetRadioButtonItems = new CIDRSObjArray<CFormRadioButtonItem>(argArray, true);
      else if(m_objarrGetRadioButtonItems.IsArrayPtrDifferent(argArray))
      {
        // A different native array pointer replaces the cached wrapper with a new one.
        m_objarrGetRadioButtonItems = new CIDRSObjArray<CFormRadioButtonItem>(argArray, true);
      }
      else
      {
        // When the cached wrapper does not report a different pointer, the native array handle
        // just returned is released and the cached wrapper is returned.
        ArrayInterface_Destroy(argArray, ref exception);
        if(exception.ErrorCode > 0)
          throw new CIDRSException(exception);
      }
      return m_objarrGetRadioButtonItems;
    }
    /// <summary>
    /// Returns the selected item, or null when the native field has none.
    /// </summary>
    internal CFormRadioButtonItem GetSelectedItem()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonField_GetSelectedItem(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      CFormRadioButtonItem managedReturnValue = new CFormRadioButtonItem(returnValue, true);
      // The wrapper is built before the null test, so on an empty native object it is disposed
      // before null is returned; GetDefaultSelectedItem follows the same order.
      if(IsNullObject(returnValue) == 1)
      {
        managedReturnValue.Dispose();
        return null;
      }
      return managedReturnValue;
    }
    internal CFormRadioButtonItem GetDefaultSelectedItem()
    {
      idrs_exception exception = new idrs_exception();
      IntPtr returnValue = CFormRadioButtonField_GetDefaultSelectedItem(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      CFormRadioButtonItem managedReturnValue = new CFormRadioButtonItem(returnValue, true);
      if(IsNullObject(returnValue) == 1)
      {
        managedReturnValue.Dispose();
        return null;
      }
      return managedReturnValue;
    }
    /// <summary>
    /// The managed string is converted to a native WGidrs_string for the call.
    /// </summary>
    internal void SetAlternateName(String strAlternateName)
    {
      idrs_exception exception = new idrs_exception();
      // The using block disposes the native string even when the error check throws.
      using(WGidrs_string nativeStrAlternateName = new WGidrs_string(strAlternateName))
      {
        CFormRadioButtonField_SetAlternateName(m_classPointer, nativeStrAlternateName.GetPointer(), ref exception);
        if(exception.ErrorCode > 0)
          throw new CIDRSException(exception);
      }
    }
    /// <summary>
    /// True is sent as 1 and false as 0; SetToggleInUnison encodes its flag the same way.
    /// </summary>
    internal void SetToggleOffAllowed(Boolean bValue)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonField_SetToggleOffAllowed(m_classPointer, (bValue) ? 1 : 0, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    internal void SetToggleInUnison(Boolean bValue)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonField_SetToggleInUnison(m_classPointer, (bValue) ? 1 : 0, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    /// <summary>
    /// Passing null sends IntPtr.Zero in place of an item pointer; SetDefaultSelectedItem handles
    /// null the same way.
    /// </summary>
    internal void SetSelectedItem(CFormRadioButtonItem objRadioButton)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonField_SetSelectedItem(m_classPointer, ((objRadioButton == null) ? IntPtr.Zero : objRadioButton.GetPointer()), ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    internal void SetDefaultSelectedItem(CFormRadioButtonItem objRadioButton)
    {
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonField_SetDefaultSelectedItem(m_classPointer, ((objRadioButton == null) ? IntPtr.Zero : objRadioButton.GetPointer()), ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
    }
    /// <summary>
    /// Leaves m_classPointer unset; a later Create or SetPointer supplies it.
    /// </summary>
    internal WGFormRadioButtonField()
    {
      SetDllImportResolver();
    }
    /// <summary>
    /// Frees the native field and the cached item array, but only for an owned, non-zero pointer.
    /// </summary>
    internal void Destroy()
    {
      // Pointers attached without ownership, and fields already destroyed, are left alone, so a
      // second Destroy call returns here.
      if(!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
        return;
      // The cached item array is disposed before the native field itself is destroyed.
      if(m_objarrGetRadioButtonItems != null)
        m_objarrGetRadioButtonItems.Dispose();
      idrs_exception exception = new idrs_exception();
      CFormRadioButtonField_Destroy(m_classPointer, ref exception);
      if(exception.ErrorCode > 0)
        throw new CIDRSException(exception);
      // The pointer is cleared only after a successful native destroy; if that call throws, the
      // pointer stays set.
      m_classPointer = IntPtr.Zero;
    }
    /// <summary>
    /// If Destroy throws, GC.SuppressFinalize is not reached.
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
    /// Swaps in another native pointer and drops ownership, so Destroy will not free it.
    /// </summary>
    internal void SetPointer(IntPtr ptr)
    {
      m_classPointer = ptr;
      m_isClassPointerFromCreate = false;
    }
    /// <summary>
    /// Cached wrapper for the array last returned by GetRadioButtonItems; it stays null until the
    /// first call, and Destroy disposes it.
    /// </summary>
    internal CIDRSObjArray<CFormRadioButtonItem> m_objarrGetRadioButtonItems;

    /// <summary>
    /// Every import below uses idrsc16.dll with the Cdecl calling convention.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonField_Create(ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_Destroy(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    /// <summary>
    /// A return of 1 marks an empty native object; the getters compare against exactly 1.
    /// </summary>
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int IsNullObject(IntPtr argCObjPtr);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonField_GetAlternateName(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int CFormRadioButtonField_GetToggleOffAllowed(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int CFormRadioButtonField_GetToggleInUnison(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonField_GetRadioButtonItems(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonField_GetSelectedItem(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr CFormRadioButtonField_GetDefaultSelectedItem(IntPtr argCFormRadioButtonField, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_SetAlternateName(IntPtr argCFormRadioButtonField, IntPtr strAlternateName, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_SetToggleOffAllowed(IntPtr argCFormRadioButtonField, int bValue, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_SetToggleInUnison(IntPtr argCFormRadioButtonField, int bValue, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_SetSelectedItem(IntPtr argCFormRadioButtonField, IntPtr objRadioButton, ref idrs_exception pargException);
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void CFormRadioButtonField_SetDefaultSelectedItem(IntPtr argCFormRadioButtonField, IntPtr objRadioButton, ref idrs_exception pargException);
  }
}
