/*
 * Bridges a managed IProgressDocumentWriting to a native progress object. The constructor creates
 * the native object with delegates bound to this helper's BeginPageProcess and GetAbortFlag, which
 * forward to the user object. GetPointer exposes the native handle for native writing calls, and
 * Destroy runs from Dispose or the finalizer.
 */
using System;

namespace IDRSNET
{
	//WrapperGlue implementation for class CProgressDocumentWritingHelper 
	internal class WGProgressDocumentWritingHelper : WrapperGlue, IDisposable
	{
		private WGProgressDocumentWriting m_wgProgressDocumentWriting;
		private IProgressDocumentWriting m_objUserProgressDocumentWriting;
		/// <summary>
		/// The delegates are held in fields so that those handed to the native object stay
		/// reachable for as long as the helper is.
		/// </summary>
		private WGProgressDocumentWriting.PtrBeginPageProcessFn m_ptrBeginPageProcessFn;
		private WGProgressDocumentWriting.PtrGetAbortFlagFn m_ptrGetAbortFlagFn;
		internal WGProgressDocumentWritingHelper(IProgressDocumentWriting argProgressDocumentWriting)
		{
			m_wgProgressDocumentWriting = new WGProgressDocumentWriting();
			m_ptrBeginPageProcessFn = new WGProgressDocumentWriting.PtrBeginPageProcessFn(BeginPageProcess);
			m_ptrGetAbortFlagFn = new WGProgressDocumentWriting.PtrGetAbortFlagFn(GetAbortFlag);
			m_wgProgressDocumentWriting.Create(m_ptrBeginPageProcessFn, m_ptrGetAbortFlagFn);
			// This is set after Create, so a callback arriving earlier sees null and either does
			// nothing or reports no abort.
			m_objUserProgressDocumentWriting = argProgressDocumentWriting;
		}

		~WGProgressDocumentWritingHelper()
		{
			Destroy();
		}

		internal void Destroy()
		{
			m_wgProgressDocumentWriting.Destroy();
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_wgProgressDocumentWriting.GetPointer();
		}

		internal void BeginPageProcess(uint uiPageIndex)
		{
			if (m_objUserProgressDocumentWriting != null)
				m_objUserProgressDocumentWriting.BeginPageProcess(uiPageIndex);
		}
		internal int GetAbortFlag()
		{
			if (m_objUserProgressDocumentWriting != null)
			{
				// The bool becomes the native int form, true as 1 and false as 0. With no user
				// object the answer is 0, meaning do not abort.
				if (m_objUserProgressDocumentWriting.GetAbortFlag() == false)
					return 0;
				else
					return 1;
			}
			return 0;
		}
	}
}
