/*
 * Wraps a native custom-data object whose payload crosses the boundary as a byte array.
 * SetCustomData hands the bytes to the native side through WGMemoryBuffer, and GetCustomData
 * converts the returned pointer back into bytes. No create or destroy import is declared here, so
 * Dispose makes no native call and only suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGPageCustomData : WrapperGlue, IDisposable
    {

        #region Free function references
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern int IsNullObject(IntPtr argCObjPtr);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern void CPageCustomData_SetCustomData(IntPtr argCPageCustomData, IntPtr argCustomData, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr CPageCustomData_GetCustomData(IntPtr argCPageCustomData, ref idrs_exception pargException);
        #endregion

        internal WGPageCustomData(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal void SetCustomData(byte[] argCustomData)
        {
            idrs_exception idrs_exception = new idrs_exception();
            // A null array is sent as IntPtr.Zero; otherwise WGMemoryBuffer.GetWGMemoryStream
            // turns the bytes into the pointer the native call takes.
            CPageCustomData_SetCustomData(m_classPointer, argCustomData == null ? IntPtr.Zero : WGMemoryBuffer.GetWGMemoryStream(argCustomData), ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }
        }

        internal byte[] GetCustomData()
        {
            idrs_exception idrs_exception = new idrs_exception();
            IntPtr ptr = CPageCustomData_GetCustomData(m_classPointer, ref idrs_exception);
            if (idrs_exception.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception);
            }

            // WGMemoryBuffer.GetBytes converts the returned pointer into a managed byte array.
            return WGMemoryBuffer.GetBytes(ptr);
        }

        #region IDisposable Support

        /// <summary>
        /// Binds no pointer; SetPointer supplies one.
        /// </summary>
        internal WGPageCustomData()
        {
            WrapperGlue.SetDllImportResolver();
        }

        /// <summary>
        /// Dispose of resources
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        #endregion

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        /// <summary>
        /// Marks the adopted pointer as not owned.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}
