/*
 * Bridges a user IDocumentSeparationCallback to a native callback object. The constructor
 * registers this helper's SeparateDocument with a WGDocumentSeparationCallback, and GetPointer
 * hands that object's pointer to native code. Each call that arrives there is forwarded to the
 * user object, and its bool answer is turned into 0 or 1.
 */
using System;

namespace IDRSNET
{
	internal class WGDocumentSeparationCallbackHelper : WrapperGlue, IDisposable
	{
		private WGDocumentSeparationCallback m_wgDocumentSeparationCallback;

		private IDocumentSeparationCallback m_objUserDocumentSeparationCallback;

		/// <summary>
		/// Holding the delegate in a field keeps it reachable for as long as this helper lives.
		/// </summary>
		private WGDocumentSeparationCallback.PtrSeparateDocumentFn m_ptrSeparateDocumentFn;

		internal WGDocumentSeparationCallbackHelper(IDocumentSeparationCallback argDocumentSeparationCallback)
		{
			m_wgDocumentSeparationCallback = new WGDocumentSeparationCallback();
			m_ptrSeparateDocumentFn = SeparateDocument;
			m_wgDocumentSeparationCallback.Create(m_ptrSeparateDocumentFn);
			m_objUserDocumentSeparationCallback = argDocumentSeparationCallback;
		}

		~WGDocumentSeparationCallbackHelper()
		{
			Destroy();
		}

		internal void Destroy()
		{
			m_wgDocumentSeparationCallback.Destroy();
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_wgDocumentSeparationCallback.GetPointer();
		}

		internal int SeparateDocument(ulong uiDocumentSizeWithoutCurrentPage, ulong uiDocumentSizeWithCurrentPage, uint uiPageCount)
		{
			// With no user callback the answer is 0, the same as when the callback returns false.
			if (m_objUserDocumentSeparationCallback == null)
			{
				return 0;
			}
			if (!m_objUserDocumentSeparationCallback.SeparateDocument(uiDocumentSizeWithoutCurrentPage, uiDocumentSizeWithCurrentPage, uiPageCount))
			{
				return 0;
			}
			return 1;
		}
	}
}
