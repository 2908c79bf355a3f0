/*
 * Wraps a native EPUB output-parameter object and exposes only its life cycle. Create allocates
 * the native object and marks it owned; the pointer constructor or SetPointer adopts an existing
 * one. Destroy frees the object only when it is owned and not already freed. Native failures
 * arrive through idrs_exception and are rethrown as CIDRSException when ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGEpubOutputParams : WrapperGlue, IDisposable
    {
        #region Imported methods

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CEpubOutputParams_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CEpubOutputParams_Destroy(IntPtr argCEpubOutputParams, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        #endregion

        #region Overloaded Constructors

        internal WGEpubOutputParams(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        #endregion

        #region Interface methods

        internal IntPtr Create()
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared first so that a failed create, which throws before the flag is set again,
            // leaves a handle that Destroy will not free.
            this.m_isClassPointerFromCreate = false;
            this.m_classPointer = WGEpubOutputParams.CEpubOutputParams_Create(ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            this.m_isClassPointerFromCreate = true;
            return this.m_classPointer;
        }

        #endregion

        #region Dispose

        internal WGEpubOutputParams()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Returns without calling native code for handles that are not owned or are already
            // zeroed.
            if (!this.m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception pargException = new idrs_exception();

            WGEpubOutputParams.CEpubOutputParams_Destroy(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Zeroing after a successful destroy makes repeated Dispose calls no-ops.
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
        /// The adopted pointer is marked not owned, so Destroy will leave it alone.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }
}
