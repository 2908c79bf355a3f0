/*
 * Wraps a native console logger object from idrsc16.dll behind a pointer kept in the inherited
 * m_classPointer field, with m_isClassPointerFromCreate recording whether this wrapper made that
 * object itself. Create, OnReceivedMessage and Destroy each build a fresh idrs_exception, pass it
 * by reference to the native entry point and throw CIDRSException when its ErrorCode comes back
 * positive. Destroy, and Dispose through it, free the native object only when the ownership flag
 * is set, so a pointer adopted through the constructor or SetPointer is left alone.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGConsoleLogger : WrapperGlue, IDisposable
    {
        #region DllImports
        [DllImport("idrsc16.dll", EntryPoint = "CConsoleLogger_Create", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CConsoleLogger_Create(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "CConsoleLogger_Destroy", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CConsoleLogger_Destroy(IntPtr argCConsoleLogger, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
        private static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", EntryPoint = "CConsoleLogger_OnReceivedMessage", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CConsoleLogger_OnReceivedMessage(IntPtr argCConsoleLogger, SeverityLevel evMessageSeverityLevel, IntPtr strMessage, ref idrs_exception pargException);
        #endregion

        #region Constructors
        /// <param name="ptr">CConsoleLogger ptr</param>
        /// <param name="isFromCreate">Will be true if IntPtr is from Create function, else false</param>
        internal WGConsoleLogger(IntPtr ptr, bool isFromCreate = false)
        {
            // Called first, before the pointer is stored, so it has run before this instance uses
            // any of the imports above.
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create()
        {
            idrs_exception exception = new idrs_exception();
            // Cleared before the native call so that if creation fails and the exception is
            // thrown, Destroy will not try to free whatever pointer was written to m_classPointer.
            m_isClassPointerFromCreate = false;
            m_classPointer = CConsoleLogger_Create(ref exception);
            if (exception.ErrorCode > 0)
            {
                throw new CIDRSException(exception);
            }
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        internal void OnReceivedMessage(SeverityLevel evMessageSeverityLevel, string strMessage)
        {
            idrs_exception exception = new idrs_exception();
            // The message is marshalled through a WGidrs_string; the using block keeps its buffer
            // alive across the native call and disposes it afterwards, including when
            // CIDRSException is thrown.
            using (WGidrs_string messageBufferChars = new WGidrs_string(strMessage))
            {
                CConsoleLogger_OnReceivedMessage(m_classPointer, evMessageSeverityLevel, messageBufferChars.GetPointer(), ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
            }
        }

        internal WGConsoleLogger()
        {
            SetDllImportResolver();
        }

        #endregion
        #region Destructors

        internal void Destroy()
        {
            // Only a pointer this wrapper created is freed, and the reset to IntPtr.Zero makes a
            // second Destroy or Dispose do nothing. If the native destroy reports an error the
            // throw skips the reset, so pointer and flag stay set.
            if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
            {
                idrs_exception exception = new idrs_exception();

                CConsoleLogger_Destroy(m_classPointer, ref exception);
                if (exception.ErrorCode > 0)
                {
                    throw new CIDRSException(exception);
                }
                m_classPointer = IntPtr.Zero;
            }
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Public Methods

        /// <returns>Returns CConsoleLogger ptr</returns>
        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            // The adopted pointer is marked as not owned, so Destroy will not free it; an object
            // held before the call is not freed here either.
            m_isClassPointerFromCreate = false;
        }
        #endregion
    }
}
