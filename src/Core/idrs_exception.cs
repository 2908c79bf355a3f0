using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// The error that each engine call fills: ErrorCode above 0 on failure, and the engine's message,
    /// a buffer that the engine allocates and CIDRSException_ClearBuffer releases.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct idrs_exception
    {
        public UInt32 ErrorCode;
        public IntPtr Message;
    }

    /// <summary>
    /// The exception that the glue throws when the engine reports an error.
    /// </summary>
    public class CIDRSException : Exception
    {
        private readonly UInt32 m_uiCode;

        public CIDRSException() : base("IDRS error")
        {
        }

        internal CIDRSException(idrs_exception argException)
            : base(ReadMessage(ref argException))
        {
            m_uiCode = argException.ErrorCode;
        }

        /// <summary>
        /// The engine's error code.
        /// </summary>
        public UInt32 Code
        {
            get { return m_uiCode; }
        }

        private static string ReadMessage(ref idrs_exception argException)
        {
            string strMessage = WrapperGlue.GetStringFromUtf8IntPtr(argException.Message);
            if (argException.Message != IntPtr.Zero)
            {
                WGIDRSException.ClearBuffer(argException.Message);
                argException.Message = IntPtr.Zero;
            }
            return string.IsNullOrEmpty(strMessage) ? "IDRS error " + argException.ErrorCode : strMessage;
        }
    }
}
