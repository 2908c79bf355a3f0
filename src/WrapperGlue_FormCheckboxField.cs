/*
 * Wraps one native checkbox form field object from idrsc16.dll, giving managed access to its
 * checked state, default state, bounding box and alternate name through P/Invoke. Every method
 * follows the same path: it builds a fresh idrs_exception, passes it by reference with the stored
 * handle m_classPointer, and throws CIDRSException when the native side leaves ErrorCode above
 * zero. The handle comes either from Create, which allocates a native object, or from the pointer
 * constructor or SetPointer, which adopt one. Destroy, called by Dispose, frees only handles
 * marked as created by this wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFormCheckboxField : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Each native entry point takes an idrs_exception by reference as its last argument, and
        /// the wrapper methods read the failure back from it after the call.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCheckboxField_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCheckboxField_Destroy(
            IntPtr argCFormCheckboxField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CFormCheckboxField_GetValue(
            IntPtr argCFormCheckboxField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CFormCheckboxField_GetDefaultValue(
            IntPtr argCFormCheckboxField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_RECT CFormCheckboxField_GetBoundingBox(
            IntPtr argCFormCheckboxField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCheckboxField_GetAlternateName(
            IntPtr argCFormCheckboxField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCheckboxField_SetValue(
            IntPtr argCFormCheckboxField,
            int argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCheckboxField_SetDefaultValue(
            IntPtr argCFormCheckboxField,
            int argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCheckboxField_SetBoundingBox(
            IntPtr argCFormCheckboxField,
            ref IDRS_RECT stBoundingBox,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCheckboxField_SetAlternateName(
            IntPtr argCFormCheckboxField,
            IntPtr strAlternateName,
            ref idrs_exception pargException);

        /// <summary>
        /// Adopts an existing native handle. isFromCreate defaults to false, so unless the caller
        /// passes true the handle is treated as owned elsewhere and Destroy leaves it alone.
        /// </summary>
        internal WGFormCheckboxField(IntPtr ptr,bool isFromCreate=false) : base()
        {
            // Registered here, before this instance makes any native call, so the idrsc16.dll
            // imports above are resolved through WrapperGlue's resolver.
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception lclEx = new idrs_exception();
            // Cleared before the call so that, if the native side reports an error and the throw
            // below fires, Destroy will not try to free whatever pointer came back.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = CFormCheckboxField_Create(ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Ownership is recorded only once the error check has passed.
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }


        internal bool GetValue()
        {
            idrs_exception lclEx = new idrs_exception();
            bool ret = false;
            int returnValue = CFormCheckboxField_GetValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
      // The native side returns an int. Any non-zero value counts as checked, so 1 and -1 both
      // give true and only 0 gives false.
      if(returnValue != 0)
      {
        ret=true;
      }
            return ret;
        }


        internal bool GetDefaultValue()
        {
            idrs_exception lclEx = new idrs_exception();
            bool ret = false;
            int returnValue = CFormCheckboxField_GetDefaultValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
      if(returnValue != 0)
      {
        ret=true;
      }
            return ret;
        }


        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception lclEx = new idrs_exception();
            IDRS_RECT returnValue= CFormCheckboxField_GetBoundingBox(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            return new CIDRSRect(returnValue);
        }


        internal string GetAlternateName()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormCheckboxField_GetAlternateName(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The returned string handle is wrapped with true as the second argument, and
            // GetBuffer copies the text out before the using block disposes the wrapper.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal void SetValue(bool argValue)
        {
            idrs_exception lclEx = new idrs_exception();
            // true is sent as 1 and false as 0, which GetValue reads back as true and false.
            CFormCheckboxField_SetValue(this.m_classPointer, argValue ? 1 : 0,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetDefaultValue(bool argValue)
        {
            idrs_exception lclEx = new idrs_exception();
            CFormCheckboxField_SetDefaultValue(this.m_classPointer, argValue ? 1 : 0,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetBoundingBox(CIDRSRect stBoundingBox)
        {
            idrs_exception lclEx = new idrs_exception();
            // The managed rectangle is copied into a native IDRS_RECT struct that is passed by
            // reference rather than by value.
            IDRS_RECT l_stBoundingBox = new IDRS_RECT(stBoundingBox);
            CFormCheckboxField_SetBoundingBox(this.m_classPointer, ref l_stBoundingBox,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // After a successful call the struct is copied back into the caller's CIDRSRect, so
            // any change the native side made to it becomes visible to the caller.
            stBoundingBox.Update(l_stBoundingBox);
        }


        internal void SetAlternateName(string strAlternateName)
        {
            idrs_exception lclEx = new idrs_exception();

          // The native string built from strAlternateName lives only inside this block. The
          // pointer stays valid for the native call, and the string is disposed even when the
          // error check throws.
          using (WGidrs_string argstrAlternateName = new WGidrs_string(strAlternateName))
          {
            CFormCheckboxField_SetAlternateName(this.m_classPointer, argstrAlternateName.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        /// <summary>
        /// Leaves no native object attached. Create or SetPointer must run before the getters and
        /// setters, which pass m_classPointer straight to the native side.
        /// </summary>
        internal WGFormCheckboxField() : base()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Returns at once for adopted handles and after an earlier Destroy, because the handle
            // is zeroed below. A second Dispose call therefore stops here.
            if (this.m_isClassPointerFromCreate == false || this.m_classPointer == System.IntPtr.Zero) return;
            idrs_exception lclEx = new idrs_exception();
            CFormCheckboxField_Destroy(this.m_classPointer, ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Zeroed only after a successful native destroy. If the native side reports an error,
            // the exception leaves the handle in place.
            this.m_classPointer = System.IntPtr.Zero;
        }

        #region IDisposable Support

        public void Dispose()
        {
            Destroy();
            // Reached only if Destroy did not throw.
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
            // An adopted pointer is never treated as owned, so Destroy will not free it.
            m_isClassPointerFromCreate = false;
        }
    }

}
