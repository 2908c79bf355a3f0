using System;

namespace IDRSNET
{
    /// <summary>
    /// CFileLogger: handle on the engine's CFileLogger object, through its glue WGFileLogger; as an ILogger it hands
    /// each message to the engine's logger.
    /// </summary>
    public class CFileLogger : CIDRSObj, ILogger
    {
        internal WGFileLogger m_wgInstance;

        internal CFileLogger(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGFileLogger(ptr, isFromCreate);
        }

        public void OnReceivedMessage(SeverityLevel evSeverityLevel, string strMessage)
        {
            m_wgInstance.OnReceivedMessage(evSeverityLevel, strMessage);
        }

        internal override IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        public override void Dispose()
        {
            m_wgInstance.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
