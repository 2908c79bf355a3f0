/*
 * Wraps a native form JavaScript action object in the idrsc16 library, exposing only its script
 * text. GetScript and SetScript convert between managed strings and native string objects through
 * WGidrs_string, and each throws CIDRSException when the native call reports an ErrorCode above
 * zero. As in the other wrappers, m_classPointer is shared by all calls and ownership is tracked
 * so that Destroy frees only objects made by Create.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFormJavaScriptAction : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern System.IntPtr CFormJavaScriptAction_Create(ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void CFormJavaScriptAction_Destroy(
            System.IntPtr argCFormJavaScriptAction, 
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern System.Int32 IsNullObject
            (System.IntPtr argCObjPtr);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern System.IntPtr CFormJavaScriptAction_GetScript(
            System.IntPtr argCFormJavaScriptAction,
            ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void CFormJavaScriptAction_SetScript(
            System.IntPtr argCFormJavaScriptAction,
            System.IntPtr strScript,
            ref idrs_exception pargException);
        internal WGFormJavaScriptAction(System.IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }
        internal System.IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CFormJavaScriptAction_Create(ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }
        internal String GetScript()
        {
            idrs_exception exception = new idrs_exception();
            // The native call returns a pointer to a native string object rather than to character
            // data.
            System.IntPtr ptr = CFormJavaScriptAction_GetScript(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // The wrapper is created with the second argument set to true and is disposed by the
            // using block once GetBuffer has produced the managed string.
            using (WGidrs_string wg_string = new WGidrs_string(ptr, true))
            {
                return wg_string.GetBuffer();
            }
        }
        internal void SetScript(String strScript)
        {
            idrs_exception exception = new idrs_exception();
            // The managed script is wrapped in a native string for the call; because the throw
            // happens inside the using block, the wrapper is disposed whether the call succeeds or
            // fails.
            using (WGidrs_string wg_string = new WGidrs_string(strScript))
            {
                CFormJavaScriptAction_SetScript(m_classPointer,
                    wg_string.GetPointer(),
                    ref exception);
                if (exception.ErrorCode > 0)
                    throw new CIDRSException(exception);
            }
        }
        internal WGFormJavaScriptAction()
        {
            SetDllImportResolver();
        }
        internal void Destroy()
        {
            // Same ownership rule as the other wrappers: a borrowed pointer or a zero pointer
            // returns without any native call.
            if (!m_isClassPointerFromCreate)
                return;
            if (m_classPointer == (System.IntPtr)0)
                return;
            idrs_exception exception = new idrs_exception();
            CFormJavaScriptAction_Destroy(m_classPointer, ref exception);
            if (exception.ErrorCode > 0)
                throw new CIDRSException(exception);
            // Cleared only after a successful destroy, so repeated Dispose calls do nothing.
            m_classPointer = (System.IntPtr)0;
        }
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }
        internal System.IntPtr GetPointer()
        {
            return m_classPointer;
        }
        internal void SetPointer(System.IntPtr ptr)
        {
            m_classPointer = ptr;
            // Marks the new pointer as borrowed, so Destroy will not free it.
            m_isClassPointerFromCreate = false;
        }
    }
}
