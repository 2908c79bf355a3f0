using System;

namespace IDRSNET
{
    /// <summary>
    /// CConsoleLogger: handle on the engine's CConsoleLogger object, through its glue WGConsoleLogger; as an ILogger it hands
    /// each message to the engine's logger.
    /// </summary>
    public class CConsoleLogger : CIDRSObj, ILogger
    {
        internal WGConsoleLogger m_wgInstance;

        internal CConsoleLogger(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGConsoleLogger(ptr, isFromCreate);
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
