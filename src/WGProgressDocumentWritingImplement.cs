/*
 * Presents an existing native document-writing progress object as IProgressDocumentWriting by
 * wrapping its pointer in WGProgressDocumentWriting and forwarding both callbacks to it. Dispose
 * or the finalizer destroys that wrapper once.
 */
using System;

namespace IDRSNET
{
	//Base Implementation class for IProgressDocumentWriting 
	internal class WGProgressDocumentWritingImplement : IProgressDocumentWriting, IDisposable
	{
		private WGProgressDocumentWriting m_wgInstance;
		public  WGProgressDocumentWritingImplement(IntPtr ptr, bool isFromCreate = false)
        {
			m_wgInstance = new WGProgressDocumentWriting(ptr, isFromCreate);
		}
		/// <summary>
		/// Ensures the wrapper is destroyed only once, whichever of Dispose or the finalizer runs
		/// first.
		/// </summary>
		private bool m_disposedValue;
		~WGProgressDocumentWritingImplement()
		{
			if (m_disposedValue == false)
			{
				m_wgInstance.Destroy();
				m_wgInstance = null;
				m_disposedValue = true;
			}
		}
		public void Dispose()
		{
			if (m_disposedValue == false)
			{
                m_wgInstance.Destroy();
                m_wgInstance = null;
                m_disposedValue = true;
			}
            GC.SuppressFinalize(this);
        }
		
		//  Called before processing of the page started
		public virtual void BeginPageProcess(UInt32 uiPageIndex)
		{
			// Valid only before Dispose, which sets the wrapped instance to null.
			m_wgInstance.BeginPageProcess(uiPageIndex);
		}

		//  Called to check whether operation should be aborted
		public virtual bool GetAbortFlag()
		{
			return  m_wgInstance.GetAbortFlag();
		}
	}
}
