/*
 * Owns or borrows one native string and converts between it and managed strings. The string
 * constructor sends managed text to native code as UTF-8, and GetBuffer copies the native text
 * back through its c_str pointer. Destroy frees the native object only when the inherited
 * ownership flag is set. Dispose and the finalizer each reach it at most once, guarded by
 * m_disposedValue. Other wrappers create one in a using block around each native call, and wrap
 * returned native strings with the IntPtr constructor so they are freed after copying.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGidrs_string : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Set once Dispose or the finalizer has run Destroy, so neither of them destroys the
        /// native string a second time.
        /// </summary>
        private bool m_disposedValue;

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsNullObject")]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_idrs_Create")]
        private static extern IntPtr idrs_string_idrs_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_idrs_Create3")]
        private static extern IntPtr idrs_string_idrs_Create3([MarshalAs(UnmanagedType.LPUTF8Str)] string argBuffer, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_c_str")]
        private static extern IntPtr idrs_string_c_str(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_utf32_c_str")]
        private static extern System.UInt32 idrs_string_utf32_c_str(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_at")]
        private static extern byte idrs_string_at(IntPtr argidrs_string, System.UInt32 uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_utf32_at")]
        private static extern Int32 idrs_string_utf32_at(IntPtr argidrs_string, System.UInt32 uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_at2")]
        private static extern byte idrs_string_at2(IntPtr argidrs_string, System.UInt32 uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_utf32_at2")]
        private static extern Int32 idrs_string_utf32_at2(IntPtr argidrs_string, System.UInt32 uiIndex, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_clear")]
        private static extern void idrs_string_clear(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_assign")]
        private static extern IntPtr idrs_string_assign(IntPtr argidrs_string, IntPtr argOther, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_assign2")]
        private static extern IntPtr idrs_string_assign2(IntPtr argidrs_string, string argBuffer, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_assign3")]
        private static extern IntPtr idrs_string_assign3(IntPtr argidrs_string, string argBuffer, System.UInt32 uiSize, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_length")]
        private static extern System.UInt32 idrs_string_length(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_utf32_length")]
        private static extern System.UInt32 idrs_string_utf32_length(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_size")]
        private static extern System.UInt32 idrs_string_size(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_utf32_size")]
        private static extern System.UInt32 idrs_string_utf32_size(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_empty")]
        private static extern Int32 idrs_string_empty(IntPtr argidrs_string, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_compare")]
        private static extern Int32 idrs_string_compare(IntPtr argidrs_string, IntPtr argOther, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_starts_with")]
        private static extern Int32 idrs_string_starts_with(IntPtr argidrs_string, IntPtr strPrefix, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_ends_with")]
        private static extern Int32 idrs_string_ends_with(IntPtr argidrs_string, IntPtr strSuffix, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_find")]
        private static extern Int32 idrs_string_find(IntPtr argidrs_string, IntPtr strValue, Int32 iOffset, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_rfind")]
        private static extern Int32 idrs_string_rfind(IntPtr argidrs_string, IntPtr strValue, Int32 iOffset, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_substr")]
        private static extern IntPtr idrs_string_substr(IntPtr argidrs_string, Int32 iPosition, Int32 iCount, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_append")]
        private static extern IntPtr idrs_string_append(IntPtr argidrs_string, IntPtr argOther, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "idrs_string_Destroy")]
        private static extern IntPtr idrs_string_Destroy(IntPtr argidrs_string, ref idrs_exception pargException);

        /// <summary>
        /// Ownership defaults to true, unlike the other wrappers' IntPtr constructors, so a pointer
        /// returned by a native getter is freed when this wrapper is disposed; pass false to borrow
        /// a string owned elsewhere.
        /// </summary>
        internal WGidrs_string(IntPtr ptr, bool isFromCreate = true)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
            m_disposedValue = false;
        }

        /// <summary>
        /// Creates no native string; SetPointer can attach a borrowed one later.
        /// </summary>
        internal WGidrs_string()
        {
            SetDllImportResolver();
            m_disposedValue = false;
        }

        internal WGidrs_string(string strInput)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ = IntPtr.Zero;
            // Null creates an empty native string instead of failing, so callers may pass null
            // names or paths.
            if (strInput == null)
            {
                result_ = idrs_string_idrs_Create(ref idrs_exception_obj);
            }
            else
            {
                // LPUTF8Str marshals the text as UTF-8, e.g. "é" becomes the two bytes 0xC3 0xA9.
                result_ = idrs_string_idrs_Create3(strInput, ref idrs_exception_obj);
            }

            // On error the exception is thrown before the pointer is stored, so this wrapper never
            // marks a failed result as owned.
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            m_classPointer = result_;
            m_isClassPointerFromCreate = true;
            m_disposedValue = false;
        }

        /// <summary>
        /// Returns the raw handle without transferring ownership; it stays valid only until Destroy
        /// runs.
        /// </summary>
        internal IntPtr GetPointer() { return m_classPointer; }

        /// <summary>
        /// The result is a new managed string, so it stays usable after this wrapper is disposed;
        /// call it before Dispose, while the native pointer is still held.
        /// </summary>
        internal string GetBuffer()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ = idrs_string_c_str(m_classPointer, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            return GetStringFromUtf8IntPtr(result_);
        }

        /// <summary>
        /// Attaches ptr as borrowed, so Destroy will not free it; the pointer held before is
        /// replaced without being destroyed.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }

        internal void Destroy()
        {
            // Borrowed and zero pointers are left alone, so a string attached through SetPointer
            // is never freed here.
            if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception idrs_exception_obj = default;
            // The pointer returned by the native destroy call is discarded.
            _ = idrs_string_Destroy(m_classPointer, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            // Cleared only after the native destroy succeeds; a failure throws and keeps the
            // pointer.
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Runs Destroy at most once across Dispose and the finalizer; if Destroy throws,
        /// m_disposedValue stays false and the exception propagates.
        /// </summary>
        public virtual void Dispose()
        {
            if (!m_disposedValue)
            {
                Destroy();
                m_disposedValue = true;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs Destroy on the finalizer thread for a string that was never disposed; Unload in
        /// WGIDRSSetup waits for pending finalizers, so these run before it returns.
        /// </summary>
        ~WGidrs_string()
        {
            if (!m_disposedValue)
            {
                Destroy();
                m_disposedValue = true;
            }
        }
    }
}
