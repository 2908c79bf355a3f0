/*
 * Presents an existing native page-processing progress object as IProgressPageProcessing by
 * wrapping its pointer in WGProgressPageProcessing and forwarding both callbacks to it. Dispose or
 * the finalizer destroys that wrapper once.
 */
using System;

namespace IDRSNET
{
	//Base Implementation class for IProgressPageProcessing 
	internal class WGProgressPageProcessingImplement : IProgressPageProcessing, IDisposable
	{
		private WGProgressPageProcessing m_wgInstance;
		public  WGProgressPageProcessingImplement(IntPtr ptr, bool isFromCreate = false)
        {
			m_wgInstance = new WGProgressPageProcessing(ptr, isFromCreate);
		}
		/// <summary>
		/// Ensures the wrapper is destroyed only once, whether Dispose or the finalizer gets there
		/// first.
		/// </summary>
		private bool m_disposedValue;
		~WGProgressPageProcessingImplement()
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
		
		//  Called when the processing percentage is updated
		public virtual void OnPercentageUpdate(uint uiPercent)
		{
			// Valid only before Dispose, which sets the wrapped instance to null.
			m_wgInstance.OnPercentageUpdate(uiPercent);
		}

		//  Called to check whether operation should be aborted
		public virtual bool GetAbortFlag()
		{
			return  m_wgInstance.GetAbortFlag();
		}
	}
}
