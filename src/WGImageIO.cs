using System;
using System.Runtime.InteropServices;
using System.IO;


namespace IDRSNET
{
	internal class WGImageIO : WrapperGlue, IDisposable
	{
	    // @cond INTERNAL
		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_Create", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_Create(IntPtr argIdrs, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_Destroy", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_Destroy(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "IsNullObject", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_LoadImage", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_LoadImage(IntPtr argCImageIO, IntPtr strFileName, uint uiImageIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_LoadImage3", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_LoadImage3(IntPtr argCImageIO, IntPtr argInputStream, uint uiImageIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SaveImage", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SaveImage(IntPtr argCImageIO, IntPtr argImage, IntPtr strFileName, ImageFormat ffFileFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SaveImage2", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SaveImage2(IntPtr argCImageIO, IntPtr argImage, IntPtr objStream, ImageFormat ffFileFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_LoadPage", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_LoadPage(IntPtr argCImageIO, IntPtr strFileName, uint uiImageIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_LoadPage3", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_LoadPage3(IntPtr argCImageIO, IntPtr argInputStream, uint uiImageIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SavePage", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SavePage(IntPtr argCImageIO, IntPtr argPage, IntPtr strFileName, ImageFormat ffFileFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SavePage2", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SavePage2(IntPtr argCImageIO, IntPtr argPage, IntPtr argStream, ImageFormat evFileFormat, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetPageCount", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageIO_GetPageCount(IntPtr argCImageIO, IntPtr strFileName, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetPageCount2", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageIO_GetPageCount2(IntPtr argCImageIO, IntPtr argInputStream, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetPdfLoadOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetPdfLoadOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetPdfLoadOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetPdfLoadOptions(IntPtr argCImageIO, IntPtr argPdfLoadOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetJpegSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetJpegSaveOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetJpegSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetJpegSaveOptions(IntPtr argCImageIO, IntPtr argJpegSaveOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetJpeg2000SaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetJpeg2000SaveOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetJpeg2000SaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetJpeg2000SaveOptions(IntPtr argCImageIO, IntPtr argJpeg2000SaveOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetPngSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetPngSaveOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetPngSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetPngSaveOptions(IntPtr argCImageIO, IntPtr argPngSaveOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetPdfSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetPdfSaveOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetPdfSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetPdfSaveOptions(IntPtr argCImageIO, IntPtr argPdfSaveOptions, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_GetTiffSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImageIO_GetTiffSaveOptions(IntPtr argCImageIO, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageIO_SetTiffSaveOptions", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImageIO_SetTiffSaveOptions(IntPtr argCImageIO, IntPtr argTiffSaveOptions, ref idrs_exception pargException);

		// @endcond

		internal WGImageIO(IntPtr ptr, bool isFromCreate = false)
		{
			SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(CIDRS argIdrs)
		{
			idrs_exception lException = new idrs_exception();

			m_isClassPointerFromCreate = false;
			m_classPointer = CImageIO_Create(argIdrs == null ? IntPtr.Zero : argIdrs.GetPointer(), ref lException);

			if (lException.ErrorCode > 0 )
			{
				throw new CIDRSException(lException);
			}

			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Load an Image (parameterized by the index in case the input file contains multiple images)
		/// </summary>
		/// <param name="strFileName">[in]  The name of the input file</param>
		/// <param name="uiImageIndex">[in]  The Index of the Image</param>
		/// <returns>The loaded Image</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImage LoadImage(String strFileName, uint uiImageIndex)
		{
			idrs_exception lException = new idrs_exception();

			using (var lc_strFileName = new WGidrs_string(strFileName))
			{
				IntPtr lresult = CImageIO_LoadImage(m_classPointer, lc_strFileName.GetPointer(), uiImageIndex, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}

				CImage lRetVal = new CImage(lresult, true);
				if (IsNullObject(lresult) == 1)
				{
					lRetVal.Dispose();

					return null;
				}

				return lRetVal;
			}
		}

		/// <summary>
		/// Load an Image from a Stream (parameterized by the index in case the input stream contains multiple images)
		/// </summary>
		/// <param name="argInputStream">[in]  The Stream to read the Image from</param>
		/// <param name="uiImageIndex">[in]  The Index of the Image</param>
		/// <returns>The loaded Image</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImage LoadImage(Stream argInputStream, uint uiImageIndex)
		{
			using (var l_argInputStream = new WGByteStreamHelper(argInputStream))
			{ 
				idrs_exception lException = new idrs_exception();

				IntPtr lresult = CImageIO_LoadImage3(m_classPointer, l_argInputStream.GetPointer(), uiImageIndex, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
				GC.KeepAlive(l_argInputStream);

				CImage lRetVal = new CImage(lresult, true);
				if (IsNullObject(lresult) == 1)
				{
					lRetVal.Dispose();
					return null;
				}

				return lRetVal;
			}
		}

		/// <summary>
		/// Stores an Image object to a file
		/// </summary>
		/// <param name="argImage">[in]  The Image to be saved</param>
		/// <param name="strFileName">[in]  The name of the output file</param>
		/// <param name="ffFileFormat">[in]  The format of the file to be saved</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SaveImage(CImage argImage, String strFileName, ImageFormat ffFileFormat)
		{
			idrs_exception lException = new idrs_exception();

			using (var lc_strFileName = new WGidrs_string(strFileName))
			{

				CImageIO_SaveImage(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), lc_strFileName.GetPointer(), ffFileFormat, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
			}
		}

		/// <summary>
		/// Stores an Image object to a Stream
		/// </summary>
		/// <param name="argImage">[in]  The Image to be saved</param>
		/// <param name="objStream">[in]  The Stream to store the Image to</param>
		/// <param name="ffFileFormat">[in]  The format of the stream to be saved</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SaveImage(CImage argImage, Stream objStream, ImageFormat ffFileFormat)
		{
			using (var lc_objStream = new WGByteStreamHelper(objStream))
			{ 

				idrs_exception lException = new idrs_exception();

				CImageIO_SaveImage2(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), lc_objStream.GetPointer(), ffFileFormat, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
				GC.KeepAlive(lc_objStream);
			}
		}

		/// <summary>
		/// Load a Page (parameterized by the index in case the input file contains multiple images/Pages)
		/// </summary>
		/// <param name="strFileName">[in]  The name of the input file</param>
		/// <param name="uiImageIndex">[in]  The Index of the page</param>
		/// <returns>The loaded Page</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CPage LoadPage(String strFileName, uint uiImageIndex)
		{
			idrs_exception lException = new idrs_exception();

			using (var lc_strFileName = new WGidrs_string(strFileName))
			{
				IntPtr lresult = CImageIO_LoadPage(m_classPointer, lc_strFileName.GetPointer(), uiImageIndex, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}

				CPage lRetVal = new CPage(lresult, true);

				if (IsNullObject(lresult) == 1)
				{
					lRetVal.Dispose();

					return null;
				}

				return lRetVal;
			}
		}

		/// <summary>
		/// Load a Page from a Stream (parameterized by the index in case the input stream contains multiple images)
		/// </summary>
		/// <param name="argInputStream">[in]  The Stream to read the Page from</param>
		/// <param name="uiImageIndex">[in]  The Index of the Page</param>
		/// <returns>The loaded Page</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CPage LoadPage(Stream argInputStream, uint uiImageIndex)
		{
			using (var l_argInputStream = new WGByteStreamHelper(argInputStream))
			{ 

				idrs_exception lException = new idrs_exception();

				IntPtr lresult = CImageIO_LoadPage3(m_classPointer, l_argInputStream.GetPointer(), uiImageIndex, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
				GC.KeepAlive(l_argInputStream);

				CPage lRetVal = new CPage(lresult, true);
				if (IsNullObject(lresult) == 1)
				{
					lRetVal.Dispose();

					return null;
				}
				
				return lRetVal;
			}
		}

		/// <summary>
		/// Stores a Page object to a file
		/// </summary>
		/// <param name="argPage">[in]  The Page to be saved</param>
		/// <param name="strFileName">[in]  The name of the output file</param>
		/// <param name="ffFileFormat">[in]  The format of the file to be saved</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SavePage(CPage argPage, String strFileName, ImageFormat ffFileFormat)
		{
			idrs_exception lException = new idrs_exception();

			using (var lc_strFileName = new WGidrs_string(strFileName))
			{ 
				CImageIO_SavePage(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), lc_strFileName.GetPointer(), ffFileFormat, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
			}
		}

		/// <summary>
		/// Stores a Page object to a Stream
		/// </summary>
		/// <param name="argPage">[in]  The Page to be saved</param>
		/// <param name="argStream">[in]  The Stream to store the Page to</param>
		/// <param name="evFileFormat">[in]  The format of the stream to be saved</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SavePage(CPage argPage, Stream argStream, ImageFormat evFileFormat)
		{
			using (var lc_argStream = new WGByteStreamHelper(argStream))
			{ 
				idrs_exception lException = new idrs_exception();

				CImageIO_SavePage2(m_classPointer, argPage == null ? IntPtr.Zero : argPage.GetPointer(), lc_argStream.GetPointer(), evFileFormat, ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
				GC.KeepAlive(lc_argStream);
			}
		}

		/// <summary>
		/// Gets the number of supported images/Pages of a file
		/// </summary>
		/// <param name="strFileName">[in]  The name of the input file</param>
		/// <returns>The number of supported images/pages</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal uint GetPageCount(String strFileName)
		{
			idrs_exception lException = new idrs_exception();

			using (var lc_strFileName = new WGidrs_string(strFileName))
			{
				uint lresult = CImageIO_GetPageCount(m_classPointer, lc_strFileName.GetPointer(), ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}

				return lresult;
			}
		}

		/// <summary>
		/// Gets the number of supported Page of a Stream
		/// </summary>
		/// <param name="argInputStream">[in]  The Stream to be checked</param>
		/// <returns>The number of supported images/pages</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal uint GetPageCount(Stream argInputStream)
		{
			using (var l_argInputStream = new WGByteStreamHelper(argInputStream))
			{ 

				idrs_exception lException = new idrs_exception();

				uint lresult = CImageIO_GetPageCount2(m_classPointer, l_argInputStream.GetPointer(), ref lException);

				if (lException.ErrorCode > 0)
				{
					throw new CIDRSException(lException);
				}
				GC.KeepAlive(l_argInputStream);

				return lresult;
			}
		}

		/// <summary>
		/// Get the option to specify different scale factors
		/// </summary>
		/// <returns>The PDF Loading options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageLoadOptionsPdf GetPdfLoadOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetPdfLoadOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		
			CImageLoadOptionsPdf lRetVal = new CImageLoadOptionsPdf(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
				lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the option to specify different scale factors
		/// </summary>
		/// <param name="argPdfLoadOptions">[in]  The PDF Loading options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetPdfLoadOptions(CImageLoadOptionsPdf argPdfLoadOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetPdfLoadOptions(m_classPointer, argPdfLoadOptions == null ? IntPtr.Zero : argPdfLoadOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		/// <summary>
		/// Get the options to store a JPEG
		/// </summary>
		/// <returns>The JPEG Saving options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageSaveOptionsJpeg GetJpegSaveOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetJpegSaveOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

            CImageSaveOptionsJpeg lRetVal = new CImageSaveOptionsJpeg(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
				lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the options to store a JPEG
		/// </summary>
		/// <param name="argJpegSaveOptions">[in]  The JPEG Saving options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetJpegSaveOptions(CImageSaveOptionsJpeg argJpegSaveOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetJpegSaveOptions(m_classPointer, argJpegSaveOptions == null ? IntPtr.Zero : argJpegSaveOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		/// <summary>
		/// Get the Options to store a JPEG2000
		/// </summary>
		/// <returns>The JPEG2000 Saving Options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageSaveOptionsJpeg2000 GetJpeg2000SaveOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetJpeg2000SaveOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		
            CImageSaveOptionsJpeg2000 lRetVal = new CImageSaveOptionsJpeg2000(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
                lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the Options to store a JPEG2000
		/// </summary>
		/// <param name="argJpeg2000SaveOptions">[in]  The JPEG2000 Saving Options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetJpeg2000SaveOptions(CImageSaveOptionsJpeg2000 argJpeg2000SaveOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetJpeg2000SaveOptions(m_classPointer, argJpeg2000SaveOptions == null ? IntPtr.Zero : argJpeg2000SaveOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		/// <summary>
		/// Get the options to store a PNG
		/// </summary>
		/// <returns>The PNG Saving options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageSaveOptionsPng GetPngSaveOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetPngSaveOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

            CImageSaveOptionsPng lRetVal = new CImageSaveOptionsPng(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
				lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the options to store a PNG
		/// </summary>
		/// <param name="argPngSaveOptions">[in]  The PNG Saving options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetPngSaveOptions(CImageSaveOptionsPng argPngSaveOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetPngSaveOptions(m_classPointer, argPngSaveOptions == null ? IntPtr.Zero : argPngSaveOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		/// <summary>
		/// Get the options to store a PDF
		/// </summary>
		/// <returns>The PDF Saving options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageSaveOptionsPdf GetPdfSaveOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetPdfSaveOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

            CImageSaveOptionsPdf lRetVal = new CImageSaveOptionsPdf(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
				lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the options to store a PDF
		/// </summary>
		/// <param name="argPdfSaveOptions">[in]  The PDF Saving options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetPdfSaveOptions(CImageSaveOptionsPdf argPdfSaveOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetPdfSaveOptions(m_classPointer, argPdfSaveOptions == null ? IntPtr.Zero : argPdfSaveOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		/// <summary>
		/// Get the options to store TIFF images
		/// </summary>
		/// <returns>The TIFF Saving options</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal CImageSaveOptionsTiff GetTiffSaveOptions()
		{
			idrs_exception lException = new idrs_exception();

			IntPtr lresult = CImageIO_GetTiffSaveOptions(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

            CImageSaveOptionsTiff lRetVal = new CImageSaveOptionsTiff(lresult, true);
			if (IsNullObject(lresult) == 1)
			{
				lRetVal.Dispose();

				return null;
			}
				
			return lRetVal;
		}

		/// <summary>
		/// Set the options to store TIFF images
		/// </summary>
		/// <param name="argTiffSaveOptions">[in]  The TIFF Saving options</param>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal void SetTiffSaveOptions(CImageSaveOptionsTiff argTiffSaveOptions)
		{
			idrs_exception lException = new idrs_exception();

			CImageIO_SetTiffSaveOptions(m_classPointer, argTiffSaveOptions == null ? IntPtr.Zero : argTiffSaveOptions.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}
		}

		internal WGImageIO()
		{
			SetDllImportResolver();
		}


		// only for classes that have been created with the create method
		internal void Destroy()
		{
			if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
				return;


			idrs_exception lException = new idrs_exception();

			CImageIO_Destroy(m_classPointer, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		internal void SetPointer(IntPtr ptr)
		{
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}

}
