/*
 * Wraps a native digital certificate handle and moves its issuer and serial number bytes across
 * the boundary through WGMemoryBuffer. Setters turn a Byte[] into a native pointer, and getters
 * turn the returned pointer back into a Byte[]. Each native call gets a new idrs_exception, and a
 * positive ErrorCode becomes a CIDRSException. Create builds the native object with no other
 * handle and marks it owned, so Destroy frees it; pointers adopted through the constructor or
 * SetPointer are freed only when flagged as created.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDigitalCertificate : WrapperGlue, IDisposable
    {
        #region Import C/C++ Functions

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalCertificate_Create([MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalCertificate_Destroy([In] IntPtr argCDigitalCertificate,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject([In] IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalCertificate_SetIssuerData([In] IntPtr argCDigitalCertificate,
                                                  [In] IntPtr argIssuerData,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalCertificate_GetIssuerData([In] IntPtr argCDigitalCertificate,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalCertificate_SetSerialNumberData([In] IntPtr argCDigitalCertificate,
                                                  [In] IntPtr argSerialNumberData,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalCertificate_GetSerialNumberData([In] IntPtr argCDigitalCertificate,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);



        #endregion Import C/C++ Functions

        /// <summary>
        /// Adopts an existing handle; with the default isFromCreate of false, Destroy leaves it in
        /// place.
        /// </summary>
        internal WGDigitalCertificate(IntPtr ptr, Boolean isFromCreate = false)
        {
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared before the call so that a failing creation that throws leaves nothing marked
            // for Destroy to free.
            m_isClassPointerFromCreate = false;

            // Unlike the despeckle and dither wrappers, this native constructor takes no CIDRS
            // handle.
            m_classPointer = CDigitalCertificate_Create(ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// A null array is sent as IntPtr.Zero; otherwise WGMemoryBuffer.GetWGMemoryStream supplies
        /// the pointer the native setter receives.
        /// </summary>
        internal void SetIssuerData(Byte[] argIssuerData)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDigitalCertificate_SetIssuerData(m_classPointer,
                                              (null != argIssuerData) ? WGMemoryBuffer.GetWGMemoryStream(argIssuerData) : IntPtr.Zero,
                                              ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// The error check runs before conversion, so WGMemoryBuffer.GetBytes only ever sees a
        /// pointer from a call that reported no error.
        /// </summary>
        internal Byte[] GetIssuerData()
        {
            idrs_exception pargException = new idrs_exception();
            
            IntPtr pIssuerData = CDigitalCertificate_GetIssuerData(m_classPointer,
                                                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return WGMemoryBuffer.GetBytes(pIssuerData);
        }
        /// <summary>
        /// Same conversion as SetIssuerData, with null likewise becoming IntPtr.Zero.
        /// </summary>
        internal void SetSerialNumberData(Byte[] argSerialNumberData)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDigitalCertificate_SetSerialNumberData(m_classPointer,
                                                                    (null != argSerialNumberData) ? WGMemoryBuffer.GetWGMemoryStream(argSerialNumberData) : IntPtr.Zero,
                                                                    ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Same read path as GetIssuerData: the error is checked first, then the pointer is
        /// converted by WGMemoryBuffer.GetBytes.
        /// </summary>
        internal Byte[] GetSerialNumberData()
        {
            idrs_exception pargException = new idrs_exception();
            
            IntPtr pSerialNumberData = CDigitalCertificate_GetSerialNumberData(m_classPointer,
                                                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return WGMemoryBuffer.GetBytes(pSerialNumberData);
        }

        /// <summary>
        /// Only prepares import resolution; Create or SetPointer must supply the handle before
        /// other members are used.
        /// </summary>
        internal WGDigitalCertificate()
        {
            SetDllImportResolver();
        }
       
       /// <summary>
       /// Frees the native certificate only when this wrapper created it and the handle is
       /// non-zero, then zeroes the handle so repeat calls return early; a native error throws and
       /// keeps the handle.
       /// </summary>
       internal void Destroy()
        {
            if (false == m_isClassPointerFromCreate || IntPtr.Zero == m_classPointer)
                return;

            idrs_exception pargException = new idrs_exception();
            CDigitalCertificate_Destroy(m_classPointer, ref pargException);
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
