/*
 * Lets the engine log through a caller's ILogger. The constructor wraps OnReceivedMessage in a
 * delegate, kept in a field so it stays reachable, and registers it with WGLogger.Create. Each
 * message then arrives as a native string pointer, is read into a .NET string and is passed on
 * with its severity.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// Hands a caller's ILogger to the engine as its ILogger callback object (WGLogger).
    /// </summary>
    internal class WGLoggerHelper : WrapperGlue, IDisposable
    {
        private WGLogger m_wgLogger;
        private ILogger m_objUserLogger;
        private WGLogger.PtrOnReceivedMessageFn m_ptrOnReceivedMessageFn;

        internal WGLoggerHelper(ILogger argLogger)
        {
            m_wgLogger = new WGLogger();
            m_ptrOnReceivedMessageFn = new WGLogger.PtrOnReceivedMessageFn(OnReceivedMessage);
            m_wgLogger.Create(m_ptrOnReceivedMessageFn);
            m_objUserLogger = argLogger;
        }

        ~WGLoggerHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            m_wgLogger.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_wgLogger.GetPointer();
        }

        internal void OnReceivedMessage(SeverityLevel evSeverityLevel, IntPtr strMessage)
        {
            // With no logger given, messages are dropped rather than causing an exception.
            if (m_objUserLogger == null)
                return;
            using (WGidrs_string strMessageLocal = new WGidrs_string(strMessage, false))
            {
                m_objUserLogger.OnReceivedMessage(evSeverityLevel, strMessageLocal.GetBuffer());
            }
        }
    }
}
