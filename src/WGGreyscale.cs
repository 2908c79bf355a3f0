using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
	/// <summary>
	/// Wraps a native CGreyscale pointer. The static Greyscale works from an IDRS object, and the
	/// instance Greyscale uses the pointer made by Create.
	/// </summary>
	internal class WGGreyscale : WrapperGlue, IDisposable
	{
		[DllImport("idrsc16.dll",
			EntryPoint = "CGreyscale_Create",
			CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CGreyscale_Create(
			IntPtr argIDRS,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CGreyscale_Destroy",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CGreyscale_Destroy(
			IntPtr argCGreyscale,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "IsNullObject",
			CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(
			IntPtr argCObjPtr);

		[DllImport("idrsc16.dll",
			EntryPoint = "CGreyscale_Greyscale",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CGreyscale_Greyscale(
			IntPtr argIDRS,
			IntPtr argImage,
			ref idrs_exception pargException);

		[DllImport("idrsc16.dll",
			EntryPoint = "CGreyscale_Greyscale2",
			CallingConvention = CallingConvention.Cdecl)]
		static extern void CGreyscale_Greyscale2(
			IntPtr argCGreyscale,
			IntPtr argImage,
			ref idrs_exception pargException);

		/** @brief Constructor that wraps native pointer
		 * @details This is used when we already have native pointer and want to wrap it.  */
		internal WGGreyscale(IntPtr ptr, bool isFromCreate = false)
		{
			// The import resolver is registered before this instance can make any native call.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/** @brief Constructs a new CGreyscale object.
		 @param argIDRS Non-null reference to a valid IDRS object. */
		internal IntPtr Create(CIDRS argIDRS)
		{

			idrs_exception ltException = new idrs_exception();
			// Ownership is cleared before the native call so a failed Create leaves nothing marked
			// for Destroy.
			m_isClassPointerFromCreate = false;
			// A null argIDRS is passed as IntPtr.Zero; any rejection comes back through
			// ltException.
			m_classPointer = CGreyscale_Create(
				(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer()), ref ltException);

			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// Ownership is set only after a successful native create.
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/** @brief Converts a color image to Greyscale
		 @param argIDRS Non-null reference to a valid IDRS object.
		 @param argImage The image object which holds the image and modified image after the call. Cannot be NULL. */
		internal static void Greyscale(CIDRS argIDRS, CImage argImage)
		{

			// No constructor runs for a static call, so the resolver is registered here before the
			// native call.
			WrapperGlue.SetDllImportResolver();
			idrs_exception ltException = new idrs_exception();
			// Null arguments become IntPtr.Zero; the native side reports any error through
			// ltException.
			CGreyscale_Greyscale(
				(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer()), 
				(argImage == null ? IntPtr.Zero : argImage.GetPointer()), ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			return;
		}

		/** @brief Converts a color image to Greyscale
		 @param argImage The image object which holds the image and modified image after the call. Cannot be NULL. */
		internal void Greyscale(CImage argImage)
		{

			idrs_exception ltException = new idrs_exception();
			// This uses m_classPointer, so Create or a wrapping constructor must have supplied a
			// pointer first.
			CGreyscale_Greyscale2(m_classPointer,
				(argImage == null ? IntPtr.Zero : argImage.GetPointer()), ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}
			return;
		}

		/** @brief Constructor (shouldn't be called directly)
		 * @details This constructor shouldn't be called directly (Create or the static methods should be used instead) */
		internal WGGreyscale()
		{
			WrapperGlue.SetDllImportResolver();
		}

		/** @brief Destroy object
		 * @details Destroys object through native library
		 * @exception CIDRSException Exception might be thrown upon API failure. */
		internal void Destroy()
		{
			// Borrowed or already cleared pointers are not destroyed, so repeated calls do
			// nothing.
			if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
			{
				return;
			}

			idrs_exception ltException = new idrs_exception();
			CGreyscale_Destroy(m_classPointer, ref ltException);
			if (ltException.ErrorCode > 0)
			{
				throw new CIDRSException(ltException);
			}

			// The pointer is cleared only after the native destroy reported no error.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		/** @brief Returns native pointer */
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/** @brief Sets pointer
		 * @details In some cases we want to reuse existing object rather than creating new one. */
		internal void SetPointer(IntPtr ptr)
		{
			// A previously owned pointer is replaced without being destroyed; the new one is
			// borrowed.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
