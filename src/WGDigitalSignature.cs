/*
 * Wraps a native digital signature handle that carries a CSignatureContent, a CDigitalCertificate
 * and a page index. Object-valued setters send the argument's handle, or IntPtr.Zero for null.
 * Object-valued getters wrap the returned pointer, then return null instead of that wrapper when
 * the native IsNullObject check reports 1. Each native call gets a new idrs_exception, and a
 * positive ErrorCode becomes a CIDRSException. Destroy frees the native object only when Create
 * made it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGDigitalSignature : WrapperGlue, IDisposable
    {
        #region Import C/C++ Functions

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalSignature_Create([MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalSignature_Destroy([In] IntPtr argCDigitalSignature,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        /// <summary>
        /// The getters below treat exactly 1 as a null native object; any other result keeps the
        /// wrapper.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject([In] IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalSignature_SetSignatureContent([In] IntPtr argCDigitalSignature,
                                                  [In] IntPtr argSignatureContent,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalSignature_GetSignatureContent([In] IntPtr argCDigitalSignature,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalSignature_SetDigitalCertificate([In] IntPtr argCDigitalSignature,
                                                  [In] IntPtr argDigitalCertificate,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CDigitalSignature_GetDigitalCertificate([In] IntPtr argCDigitalSignature,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CDigitalSignature_SetPageIndex([In] IntPtr argCDigitalSignature,
                                                    UInt32 uiPageIndex,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CDigitalSignature_GetPageIndex([In] IntPtr argCDigitalSignature,
                                                  [MarshalAs(UnmanagedType.Struct)] ref idrs_exception pargException);



        #endregion Import C/C++ Functions

        /// <summary>
        /// Adopts an existing handle; with the default isFromCreate of false, Destroy never frees
        /// it.
        /// </summary>
        internal WGDigitalSignature(IntPtr ptr, Boolean isFromCreate = false)
        {
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared before the call so that a creation that throws is never freed by Destroy.
            m_isClassPointerFromCreate = false;

            m_classPointer = CDigitalSignature_Create(ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);

            m_isClassPointerFromCreate = true;

            return m_classPointer;
        }

        /// <summary>
        /// Passes only the content's handle, and this wrapper keeps no reference to the managed
        /// CSignatureContent.
        /// </summary>
        internal void SetSignatureContent(CSignatureContent argSignatureContent)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDigitalSignature_SetSignatureContent(m_classPointer,
                                                                      (null != argSignatureContent) ? argSignatureContent.GetPointer() : IntPtr.Zero,
                                                                    ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Builds a new wrapper on every call, or returns null when the native side reports a null
        /// object.
        /// </summary>
        internal CSignatureContent GetSignatureContent()
        {
            idrs_exception pargException = new idrs_exception();
            
            IntPtr pSignatureContent = CDigitalSignature_GetSignatureContent(m_classPointer,
                                                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            // The wrapper is built with true as its second argument before the null test, so on
            // the null path it must be disposed here instead of being left for collection.
            CSignatureContent retSignatureContent = new CSignatureContent(pSignatureContent, true);
            
            // If IsNullObject returns 1 the caller gets null; 0 or any other value returns the
            // wrapper.
            if (IsNullObject(pSignatureContent) == 1)
            {
                retSignatureContent.Dispose();
                
                return null;
            }
            else
                return retSignatureContent;
        }
        /// <summary>
        /// A null certificate is sent as IntPtr.Zero, which the native setter receives as is.
        /// </summary>
        internal void SetDigitalCertificate(CDigitalCertificate argDigitalCertificate)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDigitalSignature_SetDigitalCertificate(m_classPointer,
                                                                      (null != argDigitalCertificate) ? argDigitalCertificate.GetPointer() : IntPtr.Zero,
                                                                    ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Follows the same wrap, null-test and dispose sequence as GetSignatureContent, applied to
        /// the certificate pointer.
        /// </summary>
        internal CDigitalCertificate GetDigitalCertificate()
        {
            idrs_exception pargException = new idrs_exception();
            
            IntPtr pDigitalCertificate = CDigitalSignature_GetDigitalCertificate(m_classPointer,
                                                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            // Built before IsNullObject, so both paths start from one wrapper and only the null
            // path disposes it.
            CDigitalCertificate retDigitalCertificate = new CDigitalCertificate(pDigitalCertificate, true);
            
            if (IsNullObject(pDigitalCertificate) == 1)
            {
                retDigitalCertificate.Dispose();
                
                return null;
            }
            else
                return retDigitalCertificate;
        }
        /// <summary>
        /// The index passes through without a managed range check, so an unacceptable value
        /// surfaces only as a native error code.
        /// </summary>
        internal void SetPageIndex(UInt32 uiPageIndex)
        {
            idrs_exception pargException = new idrs_exception();
            
            CDigitalSignature_SetPageIndex(m_classPointer,
                                           uiPageIndex,
                                           ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
        }
        /// <summary>
        /// Reads the index back from the native object, not from a managed copy.
        /// </summary>
        internal UInt32 GetPageIndex()
        {
            idrs_exception pargException = new idrs_exception();
            
            UInt32 uiPageIndex = CDigitalSignature_GetPageIndex(m_classPointer,
                                                                     ref pargException);
            if (pargException.ErrorCode > 0)
                throw new CIDRSException(pargException);
                
            return uiPageIndex;
        }

        /// <summary>
        /// Only prepares import resolution; Create or SetPointer supplies the handle.
        /// </summary>
        internal WGDigitalSignature()
        {
            SetDllImportResolver();
        }
       
       /// <summary>
       /// Skips adopted or zero handles, throws on a native error before zeroing, and otherwise
       /// clears the handle so a repeat call returns early.
       /// </summary>
       internal void Destroy()
        {
            if (false == m_isClassPointerFromCreate || IntPtr.Zero == m_classPointer)
                return;

            idrs_exception pargException = new idrs_exception();
            CDigitalSignature_Destroy(m_classPointer, ref pargException);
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
