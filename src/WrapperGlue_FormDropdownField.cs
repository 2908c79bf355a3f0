/*
 * Wraps one native dropdown form field from idrsc16.dll: its text value and default text, whether
 * it is editable, its list of option items, the selected and default selected item, its bounding
 * box and its alternate name. Each call passes a fresh idrs_exception by reference with the stored
 * handle, and an ErrorCode above zero becomes a CIDRSException. Single option items come back as
 * native handles wrapped in CFormFieldOptionItem, while the whole list is wrapped in a
 * CIDRSObjArray that this instance caches in m_objarrGetOptionItems and disposes in Destroy.
 * Destroy frees only handles created through Create or adopted with isFromCreate set.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFormDropdownField : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Cached wrapper around the option item array last returned by the native side. It stays
        /// null until GetOptionItems is first called, is reused while the native array pointer
        /// stays the same, and is disposed by Destroy on the owning path.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> m_objarrGetOptionItems;

        /// <summary>
        /// Releases a native array handle. GetOptionItems uses it to drop a returned handle when
        /// the cache already wraps the same array.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void ArrayInterface_Destroy(
            IntPtr pargArray,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_Destroy(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        /// <summary>
        /// Reports 1 for a native handle that refers to no object. GetSelectedItem and
        /// GetDefaultSelectedItem use this to decide when to return null.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetValue(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetDefaultValue(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CFormDropdownField_GetEditable(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetOptionItems(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetSelectedItem(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetDefaultSelectedItem(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_RECT CFormDropdownField_GetBoundingBox(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormDropdownField_GetAlternateName(
            IntPtr argCFormDropdownField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetValue(
            IntPtr argCFormDropdownField,
            IntPtr argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetDefaultValue(
            IntPtr argCFormDropdownField,
            IntPtr argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetEditable(
            IntPtr argCFormDropdownField,
            int bValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetSelectedItem(
            IntPtr argCFormDropdownField,
            IntPtr argOptionItem,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetDefaultSelectedItem(
            IntPtr argCFormDropdownField,
            IntPtr argOptionItem,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetBoundingBox(
            IntPtr argCFormDropdownField,
            ref IDRS_RECT stBoundingBox,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormDropdownField_SetAlternateName(
            IntPtr argCFormDropdownField,
            IntPtr strAlternateName,
            ref idrs_exception pargException);

        /// <summary>
        /// Adopts a handle. isFromCreate false, the default, means neither the field nor the cached
        /// option array is disposed by Destroy.
        /// </summary>
        internal WGFormDropdownField(IntPtr ptr,bool isFromCreate=false) : base()
        {
            // Configures import resolution before this instance calls into idrsc16.dll.
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception lclEx = new idrs_exception();
            // Cleared before the call so that a failed create, which throws below, is never freed
            // by Destroy.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = CFormDropdownField_Create(ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Set only after the error check passes.
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }


        internal string GetValue()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The returned text pointer is wrapped with true as the second argument, and the
            // buffer is copied out before the wrapper is disposed.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal string GetDefaultValue()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetDefaultValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Reads the default text with the same wrap, copy and dispose order as GetValue.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal bool GetEditable()
        {
            idrs_exception lclEx = new idrs_exception();
            bool ret = false;
            int returnValue = CFormDropdownField_GetEditable(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
      // Any non-zero int from the native side means editable. For example, 2 gives true and 0
      // gives false.
      if(returnValue != 0)
      {
        ret=true;
      }
            return ret;
        }


        /// <summary>
        /// Returns the option list, keeping one managed wrapper per native array pointer so that
        /// repeated calls hand back the same CIDRSObjArray instance as long as the native side
        /// returns the same array.
        /// </summary>
        internal CIDRSObjArray<CFormFieldOptionItem> GetOptionItems()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetOptionItems(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // First call: the returned array is wrapped, with true as the second argument, and
            // stored in the cache.
            if (m_objarrGetOptionItems == null)
            {
                m_objarrGetOptionItems = new CIDRSObjArray<CFormFieldOptionItem>(returnValue,true);
            }
            else
            {
                // When the returned pointer differs from the one the cache wraps, a new wrapper
                // replaces the cached one. A caller still holding the earlier instance keeps the
                // old wrapper.
                if (m_objarrGetOptionItems.IsArrayPtrDifferent(returnValue))
                { 
                    m_objarrGetOptionItems = new CIDRSObjArray<CFormFieldOptionItem>(returnValue, true);
                }
                else
                {
                    // Same pointer as the cache: the handle returned by this call is passed to
                    // ArrayInterface_Destroy, and the cached wrapper is returned unchanged.
                    ArrayInterface_Destroy(returnValue, ref lclEx);
                    if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
                }
            }
            return m_objarrGetOptionItems;

        }


        internal CFormFieldOptionItem GetSelectedItem()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetSelectedItem(this.m_classPointer, ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The handle is wrapped before the null test so it is disposed through the wrapper in
            // either case.
            CFormFieldOptionItem l_selItem = new CFormFieldOptionItem(returnValue, true);
            // IsNullObject returning 1 means there is no selected item, so the wrapper is disposed
            // and the method returns null instead of an empty item.
            if (IsNullObject(returnValue)==1)
            {
                l_selItem.Dispose();
                return null;
            }
            return l_selItem;
        }


        internal CFormFieldOptionItem GetDefaultSelectedItem()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetDefaultSelectedItem(this.m_classPointer, ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Same order as GetSelectedItem: wrap first, then dispose and return null when the
            // native handle holds no object.
            CFormFieldOptionItem l_selItem = new CFormFieldOptionItem(returnValue, true);
            if (IsNullObject(returnValue) == 1)
            {
                l_selItem.Dispose();
                return null;
            }
            return l_selItem;
        }


        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception lclEx = new idrs_exception();
            IDRS_RECT returnValue= CFormDropdownField_GetBoundingBox(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            return new CIDRSRect(returnValue);
        }


        internal string GetAlternateName()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormDropdownField_GetAlternateName(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The alternate name pointer is wrapped, copied out with GetBuffer, and released when
            // the block ends.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal void SetValue(string argValue)
        {
            idrs_exception lclEx = new idrs_exception();

          // The native string exists only within this block, so it stays valid for the call and is
          // disposed even when the error check throws.
          using (WGidrs_string argargValue = new WGidrs_string(argValue))
          {
            CFormDropdownField_SetValue(this.m_classPointer, argargValue.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        internal void SetDefaultValue(string argValue)
        {
            idrs_exception lclEx = new idrs_exception();

          // Same scoping as SetValue, applied to the default text.
          using (WGidrs_string argargValue = new WGidrs_string(argValue))
          {
            CFormDropdownField_SetDefaultValue(this.m_classPointer, argargValue.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        internal void SetEditable(bool bValue)
        {
            idrs_exception lclEx = new idrs_exception();
            // true is sent as 1 and false as 0, which GetEditable reads back as true and false.
            CFormDropdownField_SetEditable(this.m_classPointer, bValue ? 1 : 0,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetSelectedItem(CFormFieldOptionItem argOptionItem)
        {
            idrs_exception lclEx = new idrs_exception();
            // A null item is sent as IntPtr.Zero. Otherwise the item's own native pointer is
            // passed, so the item must still hold a live handle at this point.
            CFormDropdownField_SetSelectedItem(this.m_classPointer, argOptionItem == null ? IntPtr.Zero : argOptionItem.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetDefaultSelectedItem(CFormFieldOptionItem argOptionItem)
        {
            idrs_exception lclEx = new idrs_exception();
            // Same null mapping as SetSelectedItem: null becomes IntPtr.Zero, and any other item
            // passes its own pointer.
            CFormDropdownField_SetDefaultSelectedItem(this.m_classPointer, argOptionItem == null ? IntPtr.Zero : argOptionItem.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetBoundingBox(CIDRSRect stBoundingBox)
        {
            idrs_exception lclEx = new idrs_exception();
            // Copies the caller's rectangle into the native struct that is passed by reference.
            IDRS_RECT l_stBoundingBox = new IDRS_RECT(stBoundingBox);
            CFormDropdownField_SetBoundingBox(this.m_classPointer, ref l_stBoundingBox,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // After success the struct is copied back into the caller's CIDRSRect, so any change
            // made by the native side is visible to the caller.
            stBoundingBox.Update(l_stBoundingBox);
        }


        internal void SetAlternateName(string strAlternateName)
        {
            idrs_exception lclEx = new idrs_exception();

          // The native copy of strAlternateName lives only for the call and is disposed
          // afterwards, even on error.
          using (WGidrs_string argstrAlternateName = new WGidrs_string(strAlternateName))
          {
            CFormDropdownField_SetAlternateName(this.m_classPointer, argstrAlternateName.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        /// <summary>
        /// Has no native object yet. Create or SetPointer must come first.
        /// </summary>
        internal WGFormDropdownField() : base()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Adopted or already-destroyed handles return here, so the cached option array is also
            // left alone for them.
            if (this.m_isClassPointerFromCreate == false || this.m_classPointer == System.IntPtr.Zero) return;
            // The cached option array is disposed before the native field itself is destroyed.
            if (m_objarrGetOptionItems != null) {
                m_objarrGetOptionItems.Dispose();
            }
            idrs_exception lclEx = new idrs_exception();
            CFormDropdownField_Destroy(this.m_classPointer, ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Cleared only after a successful native destroy. A reported error throws first and
            // leaves the handle in place.
            this.m_classPointer = System.IntPtr.Zero;
        }

        #region IDisposable Support

        public void Dispose()
        {
            // If Destroy throws, GC.SuppressFinalize below is skipped.
            Destroy();
            GC.SuppressFinalize(this);
        }
        #endregion

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            // The adopted pointer is marked as not owned, so Destroy returns early for it and
            // skips the cached array as well.
            m_isClassPointerFromCreate = false;
        }
    }

}
