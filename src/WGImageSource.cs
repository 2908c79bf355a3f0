/*
 * Wraps a native image-source object that estimates an ImageSource kind either from a loaded
 * CImage or from a file path. Create builds the native object against a CIDRS pointer, and both
 * estimate methods then call into it with the stored pointer. A positive ErrorCode in the returned
 * error record becomes a CIDRSException. Destroy frees the object only when this wrapper created
 * or was told it owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGImageSource : WrapperGlue, IDisposable
    {
        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CImageSource_Create(IntPtr argIDRS, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern void CImageSource_Destroy(IntPtr argCImageSource, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern ImageSource CImageSource_EstimateSourceType(IntPtr argCImageSource, IntPtr argImage, ref idrs_exception pargException);

        [DllImport("idrsc16.dll",CallingConvention = CallingConvention.Cdecl)]
        private static extern ImageSource CImageSource_EstimateSourceType2(IntPtr argCImageSource, IntPtr strFilePath, ref idrs_exception pargException);



        /// <summary>
        /// With isFromCreate false the pointer is borrowed and Destroy will not free it.
        /// </summary>
        internal WGImageSource(IntPtr ptr, bool isFromCreate = false)
        {
            SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        /// <summary>
        /// A null CIDRS is sent as IntPtr.Zero instead of throwing here. As in the other wrappers,
        /// ownership is claimed only after the error check succeeds.
        /// </summary>
        internal IntPtr Create(CIDRS argIDRS)
        {
            idrs_exception ex = new idrs_exception();
            m_isClassPointerFromCreate = false;
            m_classPointer = CImageSource_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(),ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// A null image is passed as IntPtr.Zero, and the result is returned only after the error
        /// record is checked.
        /// </summary>
        internal ImageSource EstimateSourceType(CImage argImage)
        {
            idrs_exception ex = new idrs_exception();
            ImageSource ret = CImageSource_EstimateSourceType(m_classPointer,argImage == null ? IntPtr.Zero : argImage.GetPointer(),ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            return ret;
        }

        /// <summary>
        /// The path is wrapped in a native string for the length of the call. Because of the using
        /// block, that string is disposed after the result is read, and also when CIDRSException is
        /// thrown from inside the block.
        /// </summary>
        internal ImageSource EstimateSourceType(String strFilePath)
        {
            idrs_exception ex = new idrs_exception();
            using (WGidrs_string _strFilePath = new WGidrs_string(strFilePath))
            {
                ImageSource ret = CImageSource_EstimateSourceType2(m_classPointer,_strFilePath.GetPointer(),ref ex);
                if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
                return ret;
            }
        }

        internal WGImageSource()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Skips borrowed or already-cleared pointers and clears the pointer after a successful
        /// destroy, so a second call does nothing.
        /// </summary>
        internal void Destroy()
        {
            if(m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero) { return; }
            idrs_exception ex = new idrs_exception();
            CImageSource_Destroy(m_classPointer,ref ex);
            if (ex.ErrorCode > 0) { throw new CIDRSException(ex); }
            m_classPointer = IntPtr.Zero;
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer() {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr) {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }    
}
