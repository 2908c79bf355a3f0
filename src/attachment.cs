/*
 * Wraps a native attachment object from idrsc16.dll, built either from a file path or from a .NET
 * stream and later released through Destroy or Dispose. Each native call fills an idrs_exception,
 * and a positive ErrorCode becomes a CIDRSException. The inherited m_classPointer holds the native
 * handle, and m_isClassPointerFromCreate records whether this wrapper owns it, so Destroy frees
 * only handles made by Create or passed in with isFromCreate true. A stream-based attachment also
 * keeps a WGByteStreamHelper alive in a field until Destroy runs or another stream Create replaces
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGAttachment : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll", EntryPoint = "CAttachment_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CAttachment_Create(IntPtr strAttachFileName, AttachmentType evAttachmentType, IntPtr strFilePath, int bCopyContent, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CAttachment_Create3", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CAttachment_Create3(IntPtr strAttachFileName, AttachmentType evAttachmentType, IntPtr argStream, int bCopyContent, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CAttachment_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CAttachment_Destroy(IntPtr argCAttachment, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        /// <summary>
        /// Adopts an existing handle; with isFromCreate left false, Destroy will not free it.
        /// </summary>
        internal WGAttachment(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(string strAttachFileName, AttachmentType evAttachmentType, string strFilePath, bool bCopyContent)
        {
            idrs_exception idrs_exception_local = new idrs_exception();
            // Cleared before the native call so that, if the call reports an error and throws,
            // Destroy will not try to free the pointer returned by the failed call.
            m_isClassPointerFromCreate = false;
            using (WGidrs_string wG_str_strAttachFileName = new WGidrs_string(strAttachFileName))
            using (WGidrs_string wG_str_strFilePath = new WGidrs_string(strFilePath))
            {
                // The bool is passed as 1 or 0 because the native parameter is an int; both string
                // wrappers are disposed when the using block ends, even when the exception is
                // thrown.
                m_classPointer = CAttachment_Create(wG_str_strAttachFileName.GetPointer(), evAttachmentType, wG_str_strFilePath.GetPointer(),
                    bCopyContent ? 1 : 0, ref idrs_exception_local);

                if (idrs_exception_local.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_local);
                }
                m_isClassPointerFromCreate = true;
                return m_classPointer;
            }
        }

        /// <summary>
        /// Stream adapter whose pointer is handed to CAttachment_Create3; held in a field rather
        /// than a using block so it outlives the Create call.
        /// </summary>
        private WGByteStreamHelper m_objStreamHelper;

        internal IntPtr Create(string strAttachFileName, AttachmentType evAttachmentType, System.IO.Stream argStream, bool bCopyContent)
        {
            // A helper left by an earlier stream Create is released first, so only one is held at
            // a time.
            if (m_objStreamHelper != null)
            {
                m_objStreamHelper.Destroy();
                m_objStreamHelper = null;
            }
            m_objStreamHelper = new WGByteStreamHelper(argStream);
            idrs_exception idrs_exception_local = new idrs_exception();
            m_isClassPointerFromCreate = false;
            using (WGidrs_string wG_str_strAttachFileName = new WGidrs_string(strAttachFileName))
            {
                m_classPointer = CAttachment_Create3(wG_str_strAttachFileName.GetPointer(), evAttachmentType, m_objStreamHelper.GetPointer(),
                    bCopyContent ? 1 : 0, ref idrs_exception_local);

                if (idrs_exception_local.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_local);
                }
                m_isClassPointerFromCreate = true;
                return m_classPointer;
            }
        }

        internal WGAttachment() { WrapperGlue.SetDllImportResolver(); }

        /// <summary>
        /// The stream helper is released even when the native handle is not owned. If the native
        /// destroy reports an error, the exception is thrown and m_classPointer is kept; on success
        /// it is zeroed, so a second call returns early.
        /// </summary>
        internal void Destroy()
        {
            if (m_objStreamHelper != null)
            {
                m_objStreamHelper.Dispose();
                m_objStreamHelper = null;
            }
            if (!m_isClassPointerFromCreate || (m_classPointer == IntPtr.Zero))
            {
                return;
            }
            idrs_exception idrs_exception_local = new idrs_exception();
            CAttachment_Destroy(m_classPointer, ref idrs_exception_local);

            if (idrs_exception_local.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_local);
            }

            m_classPointer = IntPtr.Zero;

        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }


        internal IntPtr GetPointer() { return m_classPointer; }
        /// <summary>
        /// Replaces the handle without freeing the old one and marks it as not owned, so Destroy
        /// leaves it alone.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
