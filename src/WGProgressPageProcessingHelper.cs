/*
 * Bridges a managed IProgressPageProcessing to a native progress object. The constructor creates
 * the native object with delegates bound to this helper's OnPercentageUpdate and GetAbortFlag,
 * which forward to the user object. GetPointer exposes the native handle, and Destroy runs from
 * Dispose or the finalizer.
 */
using System;

namespace IDRSNET
{
	//WrapperGlue implementation for class CProgressPageProcessingHelper 
	internal class WGProgressPageProcessingHelper : WrapperGlue, IDisposable
	{
		private WGProgressPageProcessing m_wgProgressPageProcessing;
		private IProgressPageProcessing m_objUserProgressPageProcessing;
		/// <summary>
		/// The delegates are kept in fields so that those passed to the native object stay
		/// reachable for the helper's whole lifetime.
		/// </summary>
		private WGProgressPageProcessing.PtrOnPercentageUpdateFn m_ptrOnPercentageUpdateFn;
		private WGProgressPageProcessing.PtrGetAbortFlagFn m_ptrGetAbortFlagFn;
		internal WGProgressPageProcessingHelper(IProgressPageProcessing argProgressPageProcessing)
		{
			m_wgProgressPageProcessing = new WGProgressPageProcessing();
			m_ptrOnPercentageUpdateFn = new WGProgressPageProcessing.PtrOnPercentageUpdateFn(OnPercentageUpdate);
			m_ptrGetAbortFlagFn = new WGProgressPageProcessing.PtrGetAbortFlagFn(GetAbortFlag);
			m_wgProgressPageProcessing.Create(m_ptrOnPercentageUpdateFn, m_ptrGetAbortFlagFn);
			// This is assigned after Create, so an earlier callback finds null, ignores
			// percentages and reports no abort.
			m_objUserProgressPageProcessing = argProgressPageProcessing;
		}

		~WGProgressPageProcessingHelper()
		{
			Destroy();
		}

		internal void Destroy()
		{
			m_wgProgressPageProcessing.Destroy();
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_wgProgressPageProcessing.GetPointer();
		}

		internal void OnPercentageUpdate(uint uiPercent)
		{
			if (m_objUserProgressPageProcessing != null)
				m_objUserProgressPageProcessing.OnPercentageUpdate(uiPercent);
		}
		internal int GetAbortFlag()
		{
			if (m_objUserProgressPageProcessing != null)
			{
				// The user's bool becomes 1 for true and 0 for false. Without a user object, 0 is
				// returned, meaning keep going.
				if (m_objUserProgressPageProcessing.GetAbortFlag() == false)
					return 0;
				else
					return 1;
			}
			return 0;
		}
	}
}
