using System;
using System.IO;

namespace IDRSNET
{
	#region Implement the pure control IBaseImagePlugin in csharp
	/// <summary>
	/// This IBaseImagePlugin implemenation is uses the internal command infrastructure to create a wrapper around the
	/// CBaseImagePlugin C++ class. It only implements the IBaseImagePlugin interface and is used internally. The Wrapper control uses
	/// the WGBaseImagePluginHelper class to implement the CBaseImagePlugin C++ class callbacks and is in control at what time the user function is called on the loader class.
	/// </summary>
	internal class WGBaseImagePluginImplement
		: IBaseImagePlugin, IDisposable
	{
		/// <summary>
		/// Store the CS class instance of the C++ class.
		/// </summary>
		private WGBaseImagePlugin m_wgInstance;

		/// <summary>
		/// Handle the destruction of the command.
		/// </summary>
		private bool m_disposedValue = false; 

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBaseImagePluginImplement" /> class.
		/// </summary>
		/// <param name="ptr">pointer to an existing class</param>
		/// <param name="isFromCreate">if set to <c>true</c> [is from create].</param>
		public WGBaseImagePluginImplement(System.IntPtr ptr, bool isFromCreate = false)
		{
			// The isFromCreate flag passes straight to the glue object and decides whether
			// disposal frees the native plugin.
			m_wgInstance = new WGBaseImagePlugin(ptr, isFromCreate);
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="WGBaseImagePluginImplement" /> class.
		/// </summary>
		~WGBaseImagePluginImplement()
		{
			// This releases the native object when Dispose was never called. It runs on the
			// finalizer thread.
			if(!m_disposedValue)
			{
				m_wgInstance.Destroy();
				// After release every forwarding method dereferences null and throws
				// NullReferenceException.
				m_wgInstance = null;
				m_disposedValue = true;
			}
		}

		/// <summary>
		/// Dispose the command following GC disposing paradigm.
		/// </summary>
		public void Dispose()
		{
			// The flag guard means repeated Dispose calls release the native object only once.
			if(!m_disposedValue)
			{
				m_wgInstance.Destroy();
				m_wgInstance = null;
				m_disposedValue = true;
			}
			// Dispose already released the native object, so the finalizer must not run Destroy
			// again.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Saves the image from the inherited  CBaseImagePluginImplement class
		/// </summary>
		/// <param name="argImage">The argument image.</param>
		/// <param name="argStream">The argument stream.</param>
		/// <param name="argSaveOptions">The argument save options.</param>
		public virtual bool SaveImage(CImage argImage, Stream argStream, CImageSaveOptions argSaveOptions)
		{
			// Each member forwards unchanged to the glue object, which makes the native call and
			// turns native errors into exceptions.
			return m_wgInstance.SaveImage(argImage, argStream, argSaveOptions);
		}

		/// <summary>
		/// Determines whether this instance can load the file passed as input stream
		/// </summary>
		/// <param name="argInputStream">The input stream.</param>
		public virtual bool CanLoadFile(Stream argInputStream)
		{
			return m_wgInstance.CanLoadFile(argInputStream);
		}

		/// <summary>
		/// Gets the page count of the image input stream passed.
		/// </summary>
		/// <param name="argInputStream">The argument input stream.</param>
		/// <param name="argLoadOptions">The argument load options.</param>
		public virtual uint GetPageCount(Stream argInputStream, CImageLoadOptions argLoadOptions)
		{
			return m_wgInstance.GetPageCount(argInputStream, argLoadOptions);
		}

		/// <summary>
		/// Loads the image.
		/// </summary>
		/// <param name="argImage">The argument image.</param>
		/// <param name="argInputStream">The argument input stream.</param>
		/// <param name="uiImageIndex">Index of the image.</param>
		/// <param name="argLoadOptions">The argument load options.</param>
		public virtual bool LoadImage(CImage argImage, Stream argInputStream, uint uiImageIndex, CImageLoadOptions argLoadOptions)
		{
			return m_wgInstance.LoadImage(argImage, argInputStream, uiImageIndex, argLoadOptions);
		}

		/// <summary>
		/// Gets the capabilities of the image plug in.
		/// </summary>
		public virtual CImagePluginCapabilities GetCapabilities()
		{
			return m_wgInstance.GetCapabilities();
		}
	}
	#endregion
}
