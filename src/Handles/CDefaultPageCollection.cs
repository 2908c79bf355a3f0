/*
 * Lets callers read and change a document's page collection by forwarding each IPageCollection
 * member to a WGDefaultPageCollection that wraps the engine pointer. Page indexes, pages and
 * processed flags pass through unchanged, so range checks rest with the glue object.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// CDefaultPageCollection: the engine's own page collection of a document, through its glue
    /// WGDefaultPageCollection.
    /// </summary>
    public class CDefaultPageCollection : CIDRSObj, IPageCollection
    {
        internal WGDefaultPageCollection m_wgInstance;

        internal CDefaultPageCollection(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGDefaultPageCollection(ptr, isFromCreate);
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

        /// <summary>
        /// The new modifier hides object.GetType. A call through a CDefaultPageCollection or
        /// IPageCollection reference returns the engine's PageCollectionType, while a call through
        /// object returns the .NET Type.
        /// </summary>
        public new PageCollectionType GetType()
        {
            return m_wgInstance.GetType();
        }

        public CPage GetAt(UInt32 uiPageIndex)
        {
            return m_wgInstance.GetAt(uiPageIndex);
        }

        public void SetAt(UInt32 uiPageIndex, CPage argPage)
        {
            m_wgInstance.SetAt(uiPageIndex, argPage);
        }

        public void AddTail(CPage argPage)
        {
            m_wgInstance.AddTail(argPage);
        }

        /// <summary>
        /// The processed flag is set per page index, and GetPageProcessed reads it back.
        /// </summary>
        public void SetPageProcessed(UInt32 uiPageIndex, Boolean argValue)
        {
            m_wgInstance.SetPageProcessed(uiPageIndex, argValue);
        }

        public Boolean GetPageProcessed(UInt32 uiPageIndex)
        {
            return m_wgInstance.GetPageProcessed(uiPageIndex);
        }
    }
}
