/*
 * Presents a native separation callback, given as a pointer, as an IDocumentSeparationCallback by
 * forwarding SeparateDocument to a WGDocumentSeparationCallback wrapper.
 */
using System;

namespace IDRSNET
{
	internal class WGDocumentSeparationCallbackImplement : IDocumentSeparationCallback, IDisposable
	{
		private WGDocumentSeparationCallback m_wgInstance;

		/// <summary>
		/// Ensures the wrapper is destroyed at most once, whether Dispose or the finalizer runs
		/// first. Afterwards m_wgInstance is null, so SeparateDocument must not be called.
		/// </summary>
		private bool m_disposedValue;

		public WGDocumentSeparationCallbackImplement(IntPtr ptr, bool isFromCreate = false)
		{
			m_wgInstance = new WGDocumentSeparationCallback(ptr, isFromCreate);
		}

		~WGDocumentSeparationCallbackImplement()
		{
			if (!m_disposedValue)
			{
				m_wgInstance.Destroy();
				m_wgInstance = null;
				m_disposedValue = true;
			}
		}

		public void Dispose()
		{
			if (!m_disposedValue)
			{
				m_wgInstance.Destroy();
				m_wgInstance = null;
				m_disposedValue = true;
			}
			GC.SuppressFinalize(this);
		}

		public virtual bool SeparateDocument(ulong uiDocumentSizeWithoutCurrentPage, ulong uiDocumentSizeWithCurrentPage, uint uiPageCount)
		{
			return m_wgInstance.SeparateDocument(uiDocumentSizeWithoutCurrentPage, uiDocumentSizeWithCurrentPage, uiPageCount);
		}
	}
}
