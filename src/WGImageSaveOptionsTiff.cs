/*
 * Wraps one native TIFF save-options object so managed code can read and change its bitonal and
 * color compression, rows per strip, append-if-exists and write-header settings. Each accessor
 * passes the stored native pointer and a fresh error record to the native library, then throws
 * CIDRSException if the record comes back with a positive ErrorCode. Before any accessor is used,
 * the wrapper needs a pointer from Create, from the pointer-taking constructor or from SetPointer.
 * Destroy and Dispose free the native object only when the ownership flag marks the pointer as
 * made by this wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// The inherited m_classPointer holds the native object, and m_isClassPointerFromCreate records
    /// whether this wrapper owns it. Destroy reads that flag, so every path that sets the pointer
    /// also sets the flag.
    /// </summary>
    internal class WGImageSaveOptionsTiff : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Every import uses Cdecl and takes the error record by ref as its last argument, which
        /// the calling method checks after the native call returns.
        /// </summary>
        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageSaveOptionsTiff_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageSaveOptionsTiff_Create2(int bAppendIfExists, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_Destroy(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern TiffCompression CImageSaveOptionsTiff_GetBitonalCompression(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_SetBitonalCompression(IntPtr argCImageSaveOptionsTiff, TiffCompression evTiffCompression, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern TiffCompression CImageSaveOptionsTiff_GetColorCompression(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_SetColorCompression(IntPtr argCImageSaveOptionsTiff, TiffCompression evTiffCompression, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_SetRowsPerStrip(IntPtr argCImageSaveOptionsTiff, uint uiRowsPerStrip, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern uint CImageSaveOptionsTiff_GetRowsPerStrip(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageSaveOptionsTiff_GetAppendIfExists(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_SetAppendIfExists(IntPtr argCImageSaveOptionsTiff, int bAppendIfExists, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int CImageSaveOptionsTiff_GetWriteTiffHeader(IntPtr argCImageSaveOptionsTiff, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSaveOptionsTiff_SetWriteTiffHeader(IntPtr argCImageSaveOptionsTiff, int bWriteTiffHeader, ref idrs_exception pargException);



        /// <summary>
        /// Adopts an existing native pointer. With the default isFromCreate of false, the wrapper
        /// only borrows the object and Destroy leaves it alone; passing true makes this wrapper
        /// responsible for freeing it.
        /// </summary>
        internal WGImageSaveOptionsTiff(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// The ownership flag is cleared before the native call and set again only after the error
        /// check passes. If creation fails, the exception leaves the wrapper marked as not owning,
        /// so a later Destroy does not free whatever the failed call returned, even though
        /// m_classPointer already holds it.
        /// </summary>
        internal IntPtr Create()
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CImageSaveOptionsTiff_Create(ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Same sequence as Create(), but the option is first turned into the native int: true is
        /// sent as 1 and false as 0.
        /// </summary>
        internal IntPtr Create(Boolean bAppendIfExists)
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CImageSaveOptionsTiff_Create2(bAppendIfExists == true ? 1 : 0,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// The returned enum is only handed back after the error check. On a positive ErrorCode the
        /// value is discarded and CIDRSException is thrown instead.
        /// </summary>
        internal TiffCompression GetBitonalCompression()
        {
            idrs_exception ex = new idrs_exception();
            TiffCompression ret = CImageSaveOptionsTiff_GetBitonalCompression(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret;
        }

        internal void SetBitonalCompression(TiffCompression evTiffCompression)
        {
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_SetBitonalCompression(m_classPointer,evTiffCompression,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        internal TiffCompression GetColorCompression()
        {
            idrs_exception ex = new idrs_exception();
            TiffCompression ret = CImageSaveOptionsTiff_GetColorCompression(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret;
        }

        internal void SetColorCompression(TiffCompression evTiffCompression)
        {
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_SetColorCompression(m_classPointer,evTiffCompression,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// The count goes to the native object unchanged, with no range check on the managed side.
        /// Any rejection can only come back through the error record.
        /// </summary>
        internal void SetRowsPerStrip(uint uiRowsPerStrip)
        {
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_SetRowsPerStrip(m_classPointer,uiRowsPerStrip,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        internal uint GetRowsPerStrip()
        {
            idrs_exception ex = new idrs_exception();
            uint ret = CImageSaveOptionsTiff_GetRowsPerStrip(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret;
        }

        /// <summary>
        /// The native int is read as a C-style flag: 0 gives false and any other value, for example
        /// 1 or -1, gives true.
        /// </summary>
        internal Boolean GetAppendIfExists()
        {
            idrs_exception ex = new idrs_exception();
            int ret = CImageSaveOptionsTiff_GetAppendIfExists(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret != 0 ? true : false;
        }

        /// <summary>
        /// Converts the Boolean to the 1/0 form the native setter takes.
        /// </summary>
        internal void SetAppendIfExists(Boolean bAppendIfExists)
        {
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_SetAppendIfExists(m_classPointer,bAppendIfExists == true ? 1 : 0,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// Same nonzero-is-true rule as GetAppendIfExists.
        /// </summary>
        internal Boolean GetWriteTiffHeader()
        {
            idrs_exception ex = new idrs_exception();
            int ret = CImageSaveOptionsTiff_GetWriteTiffHeader(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret != 0 ? true : false;
        }

        internal void SetWriteTiffHeader(Boolean bWriteTiffHeader)
        {
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_SetWriteTiffHeader(m_classPointer,bWriteTiffHeader == true ? 1 : 0,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
        }

        /// <summary>
        /// Only prepares DLL resolution and leaves the native pointer unset. Create or SetPointer
        /// must run before any accessor.
        /// </summary>
        internal WGImageSaveOptionsTiff()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Returns early for borrowed or already-cleared pointers, so calling it twice frees the
        /// object only once. The pointer is cleared only after a successful native destroy; if that
        /// call reports an error, the exception leaves the pointer and flag in place.
        /// </summary>
        internal void Destroy()
        {
            if(m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero) { return; }
            idrs_exception ex = new idrs_exception();
            CImageSaveOptionsTiff_Destroy(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_classPointer = IntPtr.Zero;
        }

        /// <summary>
        /// If Destroy throws, SuppressFinalize is not reached.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer() {
            return m_classPointer;
        }

        /// <summary>
        /// Replaces the pointer and marks it as borrowed, so Destroy will not free the new object.
        /// The object held before is not destroyed here.
        /// </summary>
        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }    
}
