/*
 * Wraps one native combed text field from idrsc16.dll, giving managed access to its text value,
 * default text, parts count, bounding box and alternate name. Text travels both ways through
 * WGidrs_string: setters convert a managed string into a native one and pass its pointer in, while
 * getters wrap the returned pointer and copy its buffer out. Every native call carries a fresh
 * idrs_exception by reference, and an ErrorCode above zero becomes a CIDRSException. The native
 * handle is either made by Create and then freed by Destroy or Dispose, or adopted through the
 * pointer constructor or SetPointer and left for its owner to free.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFormCombedTextField : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Every import below reports failures through the idrs_exception passed by reference,
        /// which each wrapper method checks right after the call.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCombedTextField_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_Destroy(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCombedTextField_GetValue(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCombedTextField_GetDefaultValue(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern uint CFormCombedTextField_GetPartsCount(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IDRS_RECT CFormCombedTextField_GetBoundingBox(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFormCombedTextField_GetAlternateName(
            IntPtr argCFormCombedTextField,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_SetValue(
            IntPtr argCFormCombedTextField,
            IntPtr argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_SetDefaultValue(
            IntPtr argCFormCombedTextField,
            IntPtr argValue,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_SetPartsCount(
            IntPtr argCFormCombedTextField,
            uint argCount,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_SetBoundingBox(
            IntPtr argCFormCombedTextField,
            ref IDRS_RECT stBoundingBox,
            ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFormCombedTextField_SetAlternateName(
            IntPtr argCFormCombedTextField,
            IntPtr strAlternateName,
            ref idrs_exception pargException);

        /// <summary>
        /// Adopts an existing handle. With the default isFromCreate of false, Destroy will never
        /// free it.
        /// </summary>
        internal WGFormCombedTextField(IntPtr ptr,bool isFromCreate=false) : base()
        {
            // Set up before any native call from this instance so the idrsc16.dll imports resolve
            // through WrapperGlue.
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception lclEx = new idrs_exception();
            // Reset first so that a failed native create, which throws below, leaves nothing that
            // Destroy would try to free.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = CFormCombedTextField_Create(ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Only a pointer that passed the error check is marked as owned.
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }


        internal string GetValue()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormCombedTextField_GetValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The returned pointer is wrapped with true as the second argument, and the text is
            // copied out with GetBuffer before the wrapper is disposed at the end of the block.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal string GetDefaultValue()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormCombedTextField_GetDefaultValue(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Follows the same wrap, copy and dispose order as GetValue, applied to the default
            // text.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal uint GetPartsCount()
        {
            idrs_exception lclEx = new idrs_exception();
            // The native uint is returned unchanged. No range check happens here, so zero passes
            // through as a valid result.
            uint returnValue= CFormCombedTextField_GetPartsCount(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            return returnValue;
        }


        internal CIDRSRect GetBoundingBox()
        {
            idrs_exception lclEx = new idrs_exception();
            IDRS_RECT returnValue= CFormCombedTextField_GetBoundingBox(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            return new CIDRSRect(returnValue);
        }


        internal string GetAlternateName()
        {
            idrs_exception lclEx = new idrs_exception();
            IntPtr returnValue = CFormCombedTextField_GetAlternateName(this.m_classPointer,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // The alternate name is read the same way as the value: the returned pointer is
            // wrapped, its buffer is copied, and the wrapper is disposed on leaving the block.
            using (WGidrs_string str = new WGidrs_string(returnValue, true))
            {
              return str.GetBuffer();
            }
        }


        internal void SetValue(string argValue)
        {
            idrs_exception lclEx = new idrs_exception();

          // The native copy of argValue exists only for this block. Its pointer is valid during
          // the call, and the copy is disposed even if the error check throws.
          using (WGidrs_string argargValue = new WGidrs_string(argValue))
          {
            CFormCombedTextField_SetValue(this.m_classPointer, argargValue.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        internal void SetDefaultValue(string argValue)
        {
            idrs_exception lclEx = new idrs_exception();

          // Same lifetime rule as SetValue: the native string is released when the block ends,
          // whether or not an exception is thrown.
          using (WGidrs_string argargValue = new WGidrs_string(argValue))
          {
            CFormCombedTextField_SetDefaultValue(this.m_classPointer, argargValue.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        internal void SetPartsCount(uint argCount)
        {
            idrs_exception lclEx = new idrs_exception();
            // argCount is passed through as is, with no check in this wrapper. A value the native
            // side refuses shows up only as a CIDRSException.
            CFormCombedTextField_SetPartsCount(this.m_classPointer, argCount,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
        }


        internal void SetBoundingBox(CIDRSRect stBoundingBox)
        {
            idrs_exception lclEx = new idrs_exception();
            // Copies the caller's rectangle into the native struct layout before the by-reference
            // call.
            IDRS_RECT l_stBoundingBox = new IDRS_RECT(stBoundingBox);
            CFormCombedTextField_SetBoundingBox(this.m_classPointer, ref l_stBoundingBox,ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Writes the struct back into the caller's CIDRSRect after success, so the caller sees
            // any adjustment the native side made.
            stBoundingBox.Update(l_stBoundingBox);
        }


        internal void SetAlternateName(string strAlternateName)
        {
            idrs_exception lclEx = new idrs_exception();

          // The native string is scoped to this block so its pointer outlives the call and is
          // released afterwards.
          using (WGidrs_string argstrAlternateName = new WGidrs_string(strAlternateName))
          {
            CFormCombedTextField_SetAlternateName(this.m_classPointer, argstrAlternateName.GetPointer(),ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
          }
        }


        /// <summary>
        /// Has no native object yet. Create or SetPointer must come first, since every other method
        /// uses m_classPointer as is.
        /// </summary>
        internal WGFormCombedTextField() : base()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Skips adopted handles and handles already zeroed by an earlier Destroy, which makes
            // repeated Dispose calls stop here.
            if (this.m_isClassPointerFromCreate == false || this.m_classPointer == System.IntPtr.Zero) return;
            idrs_exception lclEx = new idrs_exception();
            CFormCombedTextField_Destroy(this.m_classPointer, ref lclEx);
            if (lclEx.ErrorCode > 0) throw new CIDRSException(lclEx);
            // Cleared only after the native destroy succeeded. On error the exception above leaves
            // the handle unchanged.
            this.m_classPointer = System.IntPtr.Zero;
        }

        #region IDisposable Support

        public void Dispose()
        {
            // If Destroy throws, GC.SuppressFinalize below is not reached.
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
            // Marks the new pointer as not owned, so Destroy will not free it.
            m_isClassPointerFromCreate = false;
        }
    }

}
