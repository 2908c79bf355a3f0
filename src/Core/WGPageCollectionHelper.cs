/*
 * Lets the engine read and fill a caller's IPageCollection. Six delegates over this object's
 * methods, kept in fields so they stay reachable, are registered with WGPageCollection.Create, and
 * each forwards to the caller's collection. Pages going to the engine become their pointers, pages
 * coming from it are wrapped in new CPage handles, and ints stand for booleans both ways.
 */
using System;

namespace IDRSNET
{
    /// <summary>
    /// Hands a caller's IPageCollection to the engine as its IPageCollection callback object (WGPageCollection).
    /// </summary>
    internal class WGPageCollectionHelper : WrapperGlue, IDisposable
    {
        private WGPageCollection m_wgPageCollection;
        private IPageCollection m_objUserPageCollection;
        private WGPageCollection.PtrGetTypeFn m_ptrGetTypeFn;
        private WGPageCollection.PtrGetAtFn m_ptrGetAtFn;
        private WGPageCollection.PtrSetAtFn m_ptrSetAtFn;
        private WGPageCollection.PtrAddTailFn m_ptrAddTailFn;
        private WGPageCollection.PtrSetPageProcessedFn m_ptrSetPageProcessedFn;
        private WGPageCollection.PtrGetPageProcessedFn m_ptrGetPageProcessedFn;

        internal WGPageCollectionHelper(IPageCollection argPageCollection)
        {
            m_wgPageCollection = new WGPageCollection();
            m_ptrGetTypeFn = new WGPageCollection.PtrGetTypeFn(GetType);
            m_ptrGetAtFn = new WGPageCollection.PtrGetAtFn(GetAt);
            m_ptrSetAtFn = new WGPageCollection.PtrSetAtFn(SetAt);
            m_ptrAddTailFn = new WGPageCollection.PtrAddTailFn(AddTail);
            m_ptrSetPageProcessedFn = new WGPageCollection.PtrSetPageProcessedFn(SetPageProcessed);
            m_ptrGetPageProcessedFn = new WGPageCollection.PtrGetPageProcessedFn(GetPageProcessed);
            m_wgPageCollection.Create(m_ptrGetTypeFn, m_ptrGetAtFn, m_ptrSetAtFn, m_ptrAddTailFn, m_ptrSetPageProcessedFn, m_ptrGetPageProcessedFn);
            // None of the callbacks test the collection for null, so argPageCollection must not be
            // null.
            m_objUserPageCollection = argPageCollection;
        }

        ~WGPageCollectionHelper()
        {
            Destroy();
        }

        internal void Destroy()
        {
            m_wgPageCollection.Destroy();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_wgPageCollection.GetPointer();
        }

        internal IPageCollection GetInstance()
        {
            return m_objUserPageCollection;
        }

        /// <summary>
        /// Declared new because it hides object.GetType with the same empty parameter list; it
        /// returns the caller's PageCollectionType, not a System.Type.
        /// </summary>
        internal new PageCollectionType GetType()
        {
            return m_objUserPageCollection.GetType();
        }

        /// <returns>the page, or none past the last one (the engine asks until no page comes back)</returns>
        internal IntPtr GetAt(uint uiPageIndex)
        {
            // A null page and a CIDRSException from the caller's GetAt both come back as a zero
            // pointer; exceptions of other types are not caught here.
            try
            {
                CPage objPage = m_objUserPageCollection.GetAt(uiPageIndex);
                return objPage == null ? IntPtr.Zero : objPage.GetPointer();
            }
            catch (CIDRSException)
            {
                return IntPtr.Zero;
            }
        }

        internal void SetAt(uint uiPageIndex, IntPtr argPage)
        {
            // Each call wraps the engine's pointer in a fresh CPage, so the caller gets a new
            // handle object every time, even for a page it has already seen.
            m_objUserPageCollection.SetAt(uiPageIndex, new CPage(argPage, false));
        }

        internal void AddTail(IntPtr argPage)
        {
            m_objUserPageCollection.AddTail(new CPage(argPage, false));
        }

        internal void SetPageProcessed(uint uiPageIndex, int argValue)
        {
            // Any nonzero value counts as processed, so 2 gives true just as 1 does;
            // GetPageProcessed answers only 1 or 0.
            m_objUserPageCollection.SetPageProcessed(uiPageIndex, argValue != 0);
        }

        internal int GetPageProcessed(uint uiPageIndex)
        {
            return m_objUserPageCollection.GetPageProcessed(uiPageIndex) ? 1 : 0;
        }
    }
}
