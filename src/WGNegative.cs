using System;
using System.Runtime.InteropServices;

//
//
// This file is auto-generated. Please don't modify this file.
//
//

namespace IDRSNET
{
	/// <summary>
	/// This class is used to negative an image.
	/// </summary>
	internal class WGNegative : WrapperGlue, IDisposable
	{
		/// <summary>
		/// Each native entry point reports failure through the idrs_exception passed by reference.
		/// The wrappers below throw CIDRSException only when ErrorCode is above zero; zero or a
		/// negative code counts as success.
		/// </summary>
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CNegative_Create(IntPtr argIDRS, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CNegative_Destroy(IntPtr argCNegative, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int IsNullObject(IntPtr argCObjPtr);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CNegative_Negative(IntPtr argCNegative, IntPtr argImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CNegative_Negative2(IntPtr argCNegative, IntPtr argImage, IntPtr argPolygon, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CNegative_Negative3(IntPtr argIDRS, IntPtr argImage, ref idrs_exception pargException);
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CNegative_Negative4(IntPtr argIDRS, IntPtr argImage, IntPtr argPolygon, ref idrs_exception pargException);

		/// <summary>
		/// The constructor of CNegative class.
		/// </summary>
		/// <param name="ptr">Pointer to the CNegative class instance.</param>
		/// <param name="isFromCreate">The ptr is created from CNegative_Create or not.</param>
		internal WGNegative(IntPtr ptr, bool isFromCreate = false)
		{
			// Registers the native library resolver before any extern call can run. Every
			// constructor and static entry point repeats this call.
			WrapperGlue.SetDllImportResolver();
			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		/// <summary>
		/// Create an instance of a CNegative.
		/// </summary>
		/// <param name="argIDRS">An instance of IDRS component.</param>
		/// <returns>Pointer to the CNegative class instance.</returns>
		internal IntPtr Create(CIDRS argIDRS)
		{
			idrs_exception except = new idrs_exception();
			// Ownership is cleared before the native call and set again only after it succeeds, so
			// a failed Create leaves nothing for Destroy to free.
			m_isClassPointerFromCreate = false;
			// A null argIDRS is passed as IntPtr.Zero. Whether that fails is up to the native
			// side, which reports it through except.
			m_classPointer = CNegative_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		/// <summary>
		/// Perform negative operation on an image.
		/// </summary>
		/// <param name="argImage">An IDRS image object.</param>
		internal void Negative(CImage argImage)
		{
			idrs_exception except = new idrs_exception();
			// Uses m_classPointer as set by Create, the pointer constructor or SetPointer.
			CNegative_Negative(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
		}

		/// <summary>
		/// Perform negative operation on a rectangular area in image.
		/// </summary>
		/// <param name="argImage">An image object.</param>
		/// <param name="argPolygon">A CPolygon class instance defining the area to perform negative operation.</param>
		internal void Negative(CImage argImage, CPolygon argPolygon)
		{
			idrs_exception except = new idrs_exception();
			// A null image or polygon is sent as IntPtr.Zero rather than rejected here.
			CNegative_Negative2(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
		}

		/// <summary>
		/// Perform negative operation on an image file.
		/// </summary>
		/// <param name="argIDRS">An IDRS component.</param>
		/// <param name="argImage">An image object.</param>
		internal static void Negative(CIDRS argIDRS, CImage argImage)
		{
			// The static overloads take the IDRS component instead of a CNegative instance, so no
			// constructor may have run yet. The resolver is registered here for that reason.
			WrapperGlue.SetDllImportResolver();
			idrs_exception except = new idrs_exception();
			CNegative_Negative3(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
		}

		/// <summary>
		/// Perform negative operation on a rectangular area in a image file.
		/// </summary>
		/// <param name="argIDRS">An IDRS component.</param>
		/// <param name="argImage">An image object.</param>
		/// <param name="argPolygon">A CPolygon class instance defining the area to perform negative operation.</param>
		internal static void Negative(CIDRS argIDRS, CImage argImage, CPolygon argPolygon)
		{
			WrapperGlue.SetDllImportResolver();
			idrs_exception except = new idrs_exception();
			CNegative_Negative4(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), argImage == null ? IntPtr.Zero : argImage.GetPointer(), argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref except);
			if (except.ErrorCode > 0)
			{
				throw new CIDRSException(except);
			}
		}

		internal WGNegative() : base()
		{
			WrapperGlue.SetDllImportResolver();
		}

		/// <summary>
		/// The destructor of CNegative class.
		/// </summary>
		internal void Destroy()
		{
			// Only pointers this wrapper created are destroyed. Pointers passed to the constructor
			// without isFromCreate, or adopted through SetPointer, are left alone.
			if (m_isClassPointerFromCreate && m_classPointer != IntPtr.Zero)
			{
				idrs_exception except = new idrs_exception();
				CNegative_Destroy(m_classPointer, ref except);
				if (except.ErrorCode > 0)
				{
					throw new CIDRSException(except);
				}
				// This is cleared only after a successful native destroy, so a second Destroy or
				// Dispose does nothing. After a failure the pointer is kept and a later call tries
				// again.
				m_classPointer = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Release the CNegative class instance.
		/// </summary>
		public void Dispose()
		{
			// If Destroy throws, SuppressFinalize is not reached.
			Destroy();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Get the pointer of CNegative
		/// </summary>
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}

		/// <summary>
		/// Set the pointer to CNegative
		/// </summary>
		internal void SetPointer(IntPtr ptr)
		{
			m_classPointer = ptr;
			// An adopted pointer is never destroyed by this wrapper. The pointer held before is
			// replaced without being destroyed.
			m_isClassPointerFromCreate = false;
		}
	}
}
