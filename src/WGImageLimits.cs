using System;
using System.Runtime.InteropServices;


namespace IDRSNET
{
	internal class WGImageLimits : WrapperGlue
	{
	    // @cond INTERNAL
		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetImageMaxWidth", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetImageMaxWidth(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetImageMaxHeight", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetImageMaxHeight(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetImageMaxSize", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetImageMaxSize(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetImageMinResolution", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetImageMinResolution(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetImageMaxResolution", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetImageMaxResolution(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetCharacterMaxHeight", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetCharacterMaxHeight(uint uiResolution, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_GetLineMaxHeight", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImageLimits_GetLineMaxHeight(uint uiResolution, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_CheckPageLimits", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CImageLimits_CheckPageLimits(IntPtr argPage, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_CheckPageLimits2", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CImageLimits_CheckPageLimits2(uint uiWidth, uint uiHeight, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_CheckPageResolution", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CImageLimits_CheckPageResolution(IntPtr argPage, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImageLimits_CheckPageResolution2", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CImageLimits_CheckPageResolution2(uint uiResolution, ref idrs_exception pargException);


		// @endcond

		/// <summary>
		/// Get the maximum image width
		/// </summary>
		/// <returns>The maximum image width in pixel</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetImageMaxWidth()
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetImageMaxWidth(ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the maximum image height
		/// </summary>
		/// <returns>The maximum image height in pixel</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetImageMaxHeight()
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetImageMaxHeight(ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the maximum value for the mathematical product of image width and image height
		/// </summary>
		/// <returns>The maximum image size in pixel</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetImageMaxSize()
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetImageMaxSize(ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the minimum image resolution
		/// </summary>
		/// <returns>The minimum image resolution</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetImageMinResolution()
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetImageMinResolution(ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the maximum image resolution
		/// </summary>
		/// <returns>The maximum image resolution</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetImageMaxResolution()
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetImageMaxResolution(ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the maximum character height (cap-height) for a given resolution
		/// </summary>
		/// <returns>The maximum character height (cap-height) for a given resolution</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetCharacterMaxHeight(uint uiResolution)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetCharacterMaxHeight(uiResolution, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}

		/// <summary>
		/// Get the maximum line height (cap-height + ascender + descender + lineignore) for a given resolution
		/// </summary>
		/// <returns>The maximum line height (cap-height + ascender + descender + lineignore) for a given resolution</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static uint GetLineMaxHeight(uint uiResolution)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			uint lresult = CImageLimits_GetLineMaxHeight(uiResolution, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			return lresult;
		}


		/// <summary>
		/// Check, if the image of the page has appropriate dimensions
		/// </summary>
		/// <param name="argPage">[in]  The page to check the limits</param>
		/// <returns>True, if the limits are ok, false otherwise</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static bool CheckPageLimits(CPage argPage)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			int lresult = CImageLimits_CheckPageLimits(argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			if (lresult != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Check, if a hypothetical image with the provided dimensions would have appropriate dimensions
		/// </summary>
		/// <param name="uiWidth">[in]  The width in pixel</param>
		/// <param name="uiHeight">[in]  The height in pixel</param>
		/// <returns>True, if the limits are ok, false otherwise</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static bool CheckPageLimits(uint uiWidth, uint uiHeight)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			int lresult = CImageLimits_CheckPageLimits2(uiWidth, uiHeight, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			if (lresult != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Check, if the image of the page has appropriate resolution
		/// </summary>
		/// <param name="argPage">[in]  The page to check the resolution</param>
		/// <returns>True, if the resolution is ok, false otherwise</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static bool CheckPageResolution(CPage argPage)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			int lresult = CImageLimits_CheckPageResolution(argPage == null ? IntPtr.Zero : argPage.GetPointer(), ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			if (lresult != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Check, if a hypothetical image has an appropriate resolution
		/// </summary>
		/// <param name="uiResolution">[in]  The resolution the page to check</param>
		/// <returns>True, if the resolution is ok, false otherwise</returns>
		/// <exception cref="CIDRSException">CIDRSException is thrown on errors.</exception>
		internal static bool CheckPageResolution(uint uiResolution)
		{
			SetDllImportResolver();
			idrs_exception lException = new idrs_exception();

			int lresult = CImageLimits_CheckPageResolution2(uiResolution, ref lException);

			if (lException.ErrorCode > 0)
			{
				throw new CIDRSException(lException);
			}

			if (lresult != 0)
				return true;

			return false;
		}


	}
}
