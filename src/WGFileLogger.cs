/*
 * Wraps a native file logger. Create passes the log file path across in a WGidrs_string and keeps
 * the returned handle as owned. OnReceivedMessage forwards a severity level and message text to
 * that handle. Each native call reports errors through idrs_exception, which becomes
 * CIDRSException when ErrorCode is positive. Destroy frees the logger only if this wrapper created
 * or was given ownership of it.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGFileLogger : WrapperGlue, IDisposable
    {
        #region Imported methods

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CFileLogger_Create(IntPtr strFilePath, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFileLogger_Destroy(IntPtr argCFileLogger, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CFileLogger_OnReceivedMessage(IntPtr argCFileLogger, SeverityLevel evMessageSeverityLevel, IntPtr strMessage, ref idrs_exception pargException);

        #endregion

        #region Overloaded Constructors

        internal WGFileLogger(IntPtr ptr, bool isFromCreate = false)
        {
            WrapperGlue.SetDllImportResolver();
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = isFromCreate;
        }

        #endregion

        #region Interface methods

        internal IntPtr Create(string strFilePath)
        {
            idrs_exception pargException = new idrs_exception();

            // Cleared before the path is marshalled, so a throw anywhere below leaves the handle
            // unowned.
            this.m_isClassPointerFromCreate = false;
            using (WGidrs_string wGidrs_string = new WGidrs_string(strFilePath))
            {
                // The path wrapper is still inside its using block during the native call, and is
                // disposed only after the handle has been stored and returned.
                this.m_classPointer = WGFileLogger.CFileLogger_Create(wGidrs_string.GetPointer(), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
                // Reached only when the native create reported no error.
                this.m_isClassPointerFromCreate = true;
                return this.m_classPointer;
            }
        }

        /// <summary>
        /// Needs a valid handle from Create or from the constructor; the message is marshalled
        /// fresh on each call.
        /// </summary>
        internal void OnReceivedMessage(SeverityLevel evMessageSeverityLevel, string strMessage)
        {
            idrs_exception pargException = new idrs_exception();

            // The message wrapper is disposed when the block ends, after the native call and its
            // error check, whether or not an exception is thrown.
            using (WGidrs_string wGidrs_string = new WGidrs_string(strMessage))
            {
                WGFileLogger.CFileLogger_OnReceivedMessage(this.m_classPointer, evMessageSeverityLevel, wGidrs_string.GetPointer(), ref pargException);
                if (pargException.ErrorCode > 0)
                {
                    throw new CIDRSException(pargException);
                }
            }
        }

        #endregion

        #region Dispose

        internal WGFileLogger()
        {
            WrapperGlue.SetDllImportResolver();
        }

        internal void Destroy()
        {
            // Does nothing for loggers not owned by this wrapper or already destroyed.
            if (!this.m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            {
                return;
            }
            idrs_exception pargException = new idrs_exception();

            WGFileLogger.CFileLogger_Destroy(this.m_classPointer, ref pargException);
            if (pargException.ErrorCode > 0)
            {
                throw new CIDRSException(pargException);
            }
            // Set only after a successful native destroy, so a failed destroy keeps the handle.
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

        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }

        #endregion
    }
}
