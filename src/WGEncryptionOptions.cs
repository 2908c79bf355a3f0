/*
 * Wraps a native encryption-options object from idrsc16.dll. Create or the pointer-taking
 * constructor supplies the native handle, and every getter and setter passes that handle, with a
 * fresh idrs_exception, to the matching exported function. Each of them throws CIDRSException when
 * ErrorCode comes back above zero. Passwords cross the boundary inside WGidrs_string wrappers and
 * booleans cross as ints. The inherited ownership flag decides whether Destroy frees the handle,
 * so only handles from Create, or passed in with isFromCreate true, are released; Dispose runs
 * Destroy and then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Keeps no option values of its own; each getter reads the current value from the native
    /// object, and each setter writes straight to it.
    /// </summary>
    internal class WGEncryptionOptions : WrapperGlue, IDisposable
    {
        #region Imported methods

        /// <summary>
        /// Every import except Create takes the native handle first, and all of them report failure
        /// by filling the idrs_exception passed by reference rather than through the return value.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CEncryptionOptions_Create(EncryptionAlgorithm evEncryptionAlgorithm, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_Destroy(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern EncryptionAlgorithm CEncryptionOptions_GetEncryptionLevel(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetUserPassword(IntPtr argCEncryptionOptions, IntPtr strUserPassword, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CEncryptionOptions_GetUserPassword(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetOwnerPassword(IntPtr argCEncryptionOptions, IntPtr strOwnerPassword, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CEncryptionOptions_GetOwnerPassword(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetPrintPermission(IntPtr argCEncryptionOptions, PrintPermission evPrintPermission, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern PrintPermission CEncryptionOptions_GetPrintPermission(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetEditPermission(IntPtr argCEncryptionOptions, EditPermission evEditPermission, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern EditPermission CEncryptionOptions_GetEditPermission(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        /// <summary>
        /// Boolean options travel as int: the setters send 1 or 0, and the getters treat any
        /// nonzero result as true.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetEnableContentCopy(IntPtr argCEncryptionOptions, int bEnableContentCopy, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CEncryptionOptions_GetEnableContentCopy(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEncryptionOptions_SetEnableTextAccess(IntPtr argCEncryptionOptions, int bEnableTextAccess, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int CEncryptionOptions_GetEnableTextAccess(IntPtr argCEncryptionOptions, ref idrs_exception pargException);

        #endregion

        #region Overloaded Constructors

        /// <summary>
        /// Wraps an existing pointer. With the default isFromCreate false, the wrapper does not own
        /// the pointer and Destroy leaves it alone. The resolver is set before any native call can
        /// be made.
        /// </summary>
        internal WGEncryptionOptions(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        #endregion

        #region Interface methods

        internal IntPtr Create(EncryptionAlgorithm evEncryptionAlgorithm)
        {
            idrs_exception pargException = new idrs_exception();

            // The flag is cleared before the native call, and the returned pointer is stored even
            // when the call fails, so after a failed create Destroy will not try to free it.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = WGEncryptionOptions.CEncryptionOptions_Create(evEncryptionAlgorithm, ref pargException);
            // Only a positive ErrorCode counts as failure; zero or a negative code is treated as
            // success and the result is kept.
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Set only after the error check passes, marking the handle as owned by this wrapper.
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }

        /// <summary>
        /// This class imports no setter for this value; it is fixed by the argument given to
        /// Create.
        /// </summary>
        internal EncryptionAlgorithm GetEncryptionLevel()
        {
            idrs_exception pargException = new idrs_exception();

            EncryptionAlgorithm result = WGEncryptionOptions.CEncryptionOptions_GetEncryptionLevel(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return result;
        }

        internal void SetUserPassword(string strUserPassword)
        {
            idrs_exception pargException = new idrs_exception();

            // The using block keeps the wrapper alive through the native call and its error check,
            // and disposes it when the block ends, including when CIDRSException is thrown.
            using (WGidrs_string wGidrs_string = new WGidrs_string(strUserPassword))
            {
                WGEncryptionOptions.CEncryptionOptions_SetUserPassword(this.m_classPointer, wGidrs_string.GetPointer(), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
        }

        internal string GetUserPassword()
        {
            idrs_exception pargException = new idrs_exception();

            // The error is checked before the returned pointer is wrapped, so on failure the
            // pointer is never wrapped.
            IntPtr ptr = WGEncryptionOptions.CEncryptionOptions_GetUserPassword(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            string result;
            // The text is read into result inside the using block, before the wrapper is disposed,
            // so the string that is returned no longer depends on the wrapper.
            using (WGidrs_string wGidrs_string = new WGidrs_string(ptr, true))
            {
                result = wGidrs_string.GetBuffer();
            }
            return result;
        }

        internal void SetOwnerPassword(string strOwnerPassword)
        {
            idrs_exception pargException = new idrs_exception();

            // Follows the same wrapping and error pattern as SetUserPassword, but targets the
            // owner password.
            using (WGidrs_string wGidrs_string = new WGidrs_string(strOwnerPassword))
            {
                WGEncryptionOptions.CEncryptionOptions_SetOwnerPassword(this.m_classPointer, wGidrs_string.GetPointer(), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
        }

        internal string GetOwnerPassword()
        {
            idrs_exception pargException = new idrs_exception();

            IntPtr ptr = WGEncryptionOptions.CEncryptionOptions_GetOwnerPassword(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            string result;
            // Same read-then-dispose order as GetUserPassword.
            using (WGidrs_string wGidrs_string = new WGidrs_string(ptr, true))
            {
                result = wGidrs_string.GetBuffer();
            }
            return result;
        }

        internal void SetPrintPermission(PrintPermission evPrintPermission)
        {
            idrs_exception pargException = new idrs_exception();

            // The enum value is passed through unchanged with no range check here, so any
            // PrintPermission value, even a cast integer, reaches the native side.
            WGEncryptionOptions.CEncryptionOptions_SetPrintPermission(this.m_classPointer, evPrintPermission, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        internal PrintPermission GetPrintPermission()
        {
            idrs_exception pargException = new idrs_exception();

            PrintPermission result = WGEncryptionOptions.CEncryptionOptions_GetPrintPermission(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return result;
        }

        internal void SetEditPermission(EditPermission evEditPermission)
        {
            idrs_exception pargException = new idrs_exception();

            // Like the print permission, the value is not validated here before it crosses the
            // boundary.
            WGEncryptionOptions.CEncryptionOptions_SetEditPermission(this.m_classPointer, evEditPermission, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        internal EditPermission GetEditPermission()
        {
            idrs_exception pargException = new idrs_exception();

            EditPermission result = WGEncryptionOptions.CEncryptionOptions_GetEditPermission(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            return result;
        }

        internal void SetEnableContentCopy(bool bEnableContentCopy)
        {
            idrs_exception pargException = new idrs_exception();

            // true becomes 1 and false becomes 0.
            WGEncryptionOptions.CEncryptionOptions_SetEnableContentCopy(this.m_classPointer, bEnableContentCopy ? 1 : 0, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        internal bool GetEnableContentCopy()
        {
            idrs_exception pargException = new idrs_exception();

            int num = WGEncryptionOptions.CEncryptionOptions_GetEnableContentCopy(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Any nonzero value, such as 2, gives true; only 0 gives false.
            return num != 0;
        }

        internal void SetEnableTextAccess(bool bEnableTextAccess)
        {
            idrs_exception pargException = new idrs_exception();

            WGEncryptionOptions.CEncryptionOptions_SetEnableTextAccess(this.m_classPointer, bEnableTextAccess ? 1 : 0, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
        }

        internal bool GetEnableTextAccess()
        {
            idrs_exception pargException = new idrs_exception();

            int num = WGEncryptionOptions.CEncryptionOptions_GetEnableTextAccess(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Same nonzero-means-true rule as GetEnableContentCopy.
            return num != 0;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Sets no handle, so Create must be called before any getter or setter is used.
        /// </summary>
        internal WGEncryptionOptions()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Skips handles this wrapper does not own as well as ones already released. Because of
            // the zeroing below, a second Destroy or Dispose does nothing.
            if (!this.m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception pargException = new idrs_exception();

            WGEncryptionOptions.CEncryptionOptions_Destroy(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Cleared only after the native destroy succeeds; if the native side reports an error,
            // the handle is kept and the exception propagates.
            this.m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// The ownership flag is cleared, so Destroy will not free this pointer.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }
}
