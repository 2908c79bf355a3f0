using System;
using System.IO;

namespace IDRSNET
{
	/// <summary>
	/// This class is the bridge between the C layer and the C# layer, it handles all function delegation.
	/// </summary>
	internal class WGBaseImagePluginHelper
		: IDisposable
	{
		/// <summary>
		/// Keep track of the last returned CImagePluginCapabilities CS object
		/// </summary>
		private CImagePluginCapabilities m_currentCImagePluginCapabilities;

		/// <summary>
		/// Store the CS class instance of the C++ class.
		/// </summary>
		private WGBaseImagePlugin m_wgBaseImagePlugin;

		/// <summary>
		/// Store the CS class instance that implements the user interface for the class.
		/// </summary>
		private IBaseImagePlugin m_objUserBaseImagePlugin;

		/// <summary>
		/// Function pointer I/F for SaveImage
		/// </summary>
		private WGBaseImagePlugin.PtrSaveImageFn m_ptrSaveImageFn;

		/// <summary>
		/// Function pointer I/F for CanLoadFile
		/// </summary>
		private WGBaseImagePlugin.PtrCanLoadFileFn m_ptrCanLoadFileFn;

		/// <summary>
		/// Function pointer I/F for GetPageCount
		/// </summary>
		private WGBaseImagePlugin.PtrGetPageCountFn m_ptrGetPageCountFn;

		/// <summary>
		/// Function pointer I/F for LoadImage
		/// </summary>
		private WGBaseImagePlugin.PtrLoadImageFn m_ptrLoadImageFn;

		/// <summary>
		/// Function pointer I/F for GetCapabilities
		/// </summary>
		private WGBaseImagePlugin.PtrGetCapabilitiesFn m_ptrGetCapabilitiesFn;

		/// <summary>
		/// Initializes a new instance of the <see cref="WGBaseImagePluginHelper" /> class.
		/// </summary>
		/// <param name="argBaseImagePlugin">The argument base image plugin.</param>
		internal WGBaseImagePluginHelper(IBaseImagePlugin argBaseImagePlugin)
		{
			
			m_wgBaseImagePlugin = new WGBaseImagePlugin();

			// The delegates are stored in fields so they stay reachable for as long as the native
			// plugin holds the function pointers made from them. A delegate collected by the
			// garbage collector would leave native code calling into freed memory.
			m_ptrSaveImageFn = SaveImage;
			m_ptrCanLoadFileFn = CanLoadFile;
			m_ptrGetPageCountFn = GetPageCount;
			m_ptrLoadImageFn = LoadImage;
			m_ptrGetCapabilitiesFn = GetCapabilities;

			// The native plugin is created before the user plugin is assigned. A callback arriving
			// in between sees a null m_objUserBaseImagePlugin.
			m_wgBaseImagePlugin.Create(m_ptrSaveImageFn, m_ptrCanLoadFileFn, m_ptrGetPageCountFn, m_ptrLoadImageFn, m_ptrGetCapabilitiesFn);
			m_objUserBaseImagePlugin = argBaseImagePlugin;
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="WGBaseImagePluginHelper" /> class.
		/// </summary>
		~WGBaseImagePluginHelper()
		{
			// The finalizer releases the native plugin when Dispose was not called.
			Destroy();
		}

		/// <summary>
		/// Destroy the native class.
		/// </summary>
		internal void Destroy()
		{
			m_wgBaseImagePlugin.Destroy();
		}

		/// <summary>
		/// Gets the pointer of the native class.
		/// </summary>
		/// <returns></returns>
		internal IntPtr GetPointer()
		{
			return m_wgBaseImagePlugin.GetPointer();
		}

		/// <summary>
		/// Image save callback function, calls the IBaseImagePlugin interface callback if present.
		/// </summary>
		/// <param name="argImage">The y argument image.</param>
		/// <param name="argStream">The argument stream.</param>
		/// <param name="argSaveOptions">The argument save options.</param>
		internal int SaveImage(IntPtr argImage, IntPtr argStream, IntPtr argSaveOptions)
		{
			if(m_objUserBaseImagePlugin != null)
			{
				// The wrappers are built with false, so they do not take ownership of the native
				// image or options. The user result maps to 1 for true, and to 0 for false or when
				// no plugin is set.
				bool lresult = m_objUserBaseImagePlugin.SaveImage(new CImage(argImage,false), new WGStreamImplement(argStream), new CImageSaveOptions(argSaveOptions,false));
				if(!lresult)
					return 0;
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Determines whether this instance can load the file passed as input stream
		/// </summary>
		/// <param name="argInputStream">The input stream.</param>
		internal int CanLoadFile(IntPtr argInputStream)
		{
			if (m_objUserBaseImagePlugin != null)
			{
				// Returns 1 only when a user plugin is set and accepts the stream, otherwise 0.
				bool lresult = m_objUserBaseImagePlugin.CanLoadFile(new WGStreamImplement(argInputStream));
				if (!lresult)
					return 0;
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Gets the page count of the image input stream passed.
		/// </summary>
		/// <param name="argInputStream">The argument input stream.</param>
		/// <param name="argLoadOptions">The argument load options.</param>
		internal uint GetPageCount(IntPtr argInputStream,IntPtr argLoadOptions)
		{
			// Unlike the other callbacks, this one has no null check on the user plugin. The
			// user's page count is returned unchanged.
			return m_objUserBaseImagePlugin.GetPageCount(new WGStreamImplement(argInputStream),new CImageLoadOptions(argLoadOptions,false));
		}

		/// <summary>
		/// Image Load callback function, calls the IBaseImagePlugin interface callback if present.
		/// </summary>
		/// <param name="argImage">The y argument image.</param>
		/// <param name="argInputStream">The argument stream.</param>
		/// <param name="uiImageIndex">Index of the image.</param>
		/// <param name="argLoadOptions">The argument load options.</param>
		/// <returns></returns>
		internal int LoadImage(IntPtr argImage,IntPtr argInputStream,uint uiImageIndex,IntPtr argLoadOptions)
		{
			if (m_objUserBaseImagePlugin != null)
			{
				// The image index is passed to the user plugin as received. The result maps to 1
				// or 0 as in SaveImage.
				bool lresult = m_objUserBaseImagePlugin.LoadImage(new CImage(argImage, false), new WGStreamImplement(argInputStream),uiImageIndex, new CImageLoadOptions(argLoadOptions, false));
				if (!lresult)
					return 0;
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Gets the capabilities of the image plug in.
		/// </summary>
		internal IntPtr GetCapabilities()
		{
			// Stored in a field so the capabilities object stays referenced after this callback
			// returns, since the native side receives only its pointer. Each call replaces the
			// previous object. A null result is returned as IntPtr.Zero.
			m_currentCImagePluginCapabilities = m_objUserBaseImagePlugin.GetCapabilities();
			if(m_currentCImagePluginCapabilities == null)
				return System.IntPtr.Zero;
			return m_currentCImagePluginCapabilities.GetPointer();
		}

		/// <summary>
		/// Implement IDisposable's Dispose.
		/// </summary>
		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}
	}

}
