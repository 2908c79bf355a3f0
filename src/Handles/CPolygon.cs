using System;

namespace IDRSNET
{
    /// <summary>
    /// CPolygon: handle on the engine's CPolygon object, through its glue WGPolygon.
    /// </summary>
    public class CPolygon : CIDRSObj
    {
        internal WGPolygon m_wgInstance;

        internal CPolygon(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGPolygon(ptr, isFromCreate);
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
