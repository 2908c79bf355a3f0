/*
 * Wraps a native dither removal object created against a CIDRS handle and exposes one operation,
 * RemoveDither. RemoveDither sends an image handle, or IntPtr.Zero for null, and turns a positive
 * ErrorCode in the idrs_exception into a CIDRSException. Only a handle obtained from Create is
 * freed by Destroy, which zeroes it so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDitherRemoval : WrapperGlue, IDisposable
    {
        #region Import C/C++ Functions

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDitherRemoval_Create([In] IntPtr argIDRS,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDitherRemoval_Destroy([In] IntPtr argCDitherRemoval,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject([In] IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDitherRemoval_RemoveDither([In] IntPtr argCDitherRemoval,
                                                  [In] IntPtr argImage,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

 

        #endregion Import C/C++ Functions

        /// <summary>
        /// Adopts an existing handle, owned only if isFromCreate is true.
        /// </summary>
        internal WGDitherRemoval(IntPtr ptr, Boolean isFromCreate = false)
        {
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared first so that a creation error that throws leaves Destroy with nothing to
            // free.
            m_isClassPointerFromCreate = false;

            // A null CIDRS is forwarded as IntPtr.Zero.
            m_classPointer = CDitherRemoval_Create((null != argIDRS) ? argIDRS.GetPointer() : IntPtr.Zero,
                                               ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

            // Set only after the error check passes, marking the handle for Destroy to free.
            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Returns nothing; after the native call, only the error code is inspected.
        /// </summary>
        internal void RemoveDither(CImage argImage)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDitherRemoval_RemoveDither(m_classPointer,
                                 (null != argImage) ? argImage.GetPointer() : IntPtr.Zero,
                                 ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }

        internal WGDitherRemoval()
        {
            SetDllImportResolver();
        }
       
       /// <summary>
       /// Skips adopted or zero handles; on a native error it throws before zeroing the handle.
       /// </summary>
       internal void Destroy()
        {
            if (false == m_isClassPointerFromCreate || IntPtr.Zero == m_classPointer)
                return;

            idrs_exception pargException = new idrs_exception();
            CDitherRemoval_Destroy(m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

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

        /// <summary>
        /// Replaces the handle without destroying the previous one and marks the new one not owned.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
