/*
 * Wraps a native PPTX output-parameter object. Create builds it from a slide size, and the other
 * methods read the slide size and read or replace its JPEG compression options. Each native call
 * gets an error struct and throws CIDRSException when ErrorCode is positive. The ownership flag,
 * set by Create or the pointer constructor, decides whether Destroy, reached through Dispose,
 * frees the native object. Pointers given to SetPointer are never freed here.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDRSNET
{
	// interface class for CPptxOutputParams
	internal class WGPptxOutputParams : WrapperGlue, IDisposable
	{
		// FnReference: ../CPptxOutputParams/CPptxOutputParams.c => CPptxOutputParams_Create
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPptxOutputParams_Create(SlideSize evSlideSize, ref idrs_exception pargException);

		// FnReference: ../CPptxOutputParams/CPptxOutputParams.c => CPptxOutputParams_GetSlideSize
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern SlideSize CPptxOutputParams_GetSlideSize(IntPtr argCPptxOutputParams, ref idrs_exception pargException);

		// FnReference: ../CPptxOutputParams/CPptxOutputParams.c => CPptxOutputParams_GetJpegCompressionOptions
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPptxOutputParams_GetJpegCompressionOptions(IntPtr argCPptxOutputParams, ref idrs_exception pargException);

		// FnReference: ../CPptxOutputParams/CPptxOutputParams.c => CPptxOutputParams_SetJpegCompressionOptions
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPptxOutputParams_SetJpegCompressionOptions(IntPtr argCPptxOutputParams, IntPtr argJpegCompressionOptions, ref idrs_exception pargException);

		// FnReference: ../CPptxOutputParams/CPptxOutputParams.c => CPptxOutputParams_Destroy
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPptxOutputParams_Destroy(IntPtr argCPptxOutputParams, ref idrs_exception pargException);

		// FnReference: ../CIDRS/CObjPtr.c => IsNullObject
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(IntPtr argCObjPtr);

		// Constructor for CPptxOutputParams
		internal WGPptxOutputParams(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(SlideSize evSlideSize)
		{
			idrs_exception error = new idrs_exception();

			// The flag is cleared before the native call, so a failed creation that throws leaves
			// nothing marked for Destroy to free.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPptxOutputParams_Create(evSlideSize, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal SlideSize GetSlideSize()
		{
			idrs_exception error = new idrs_exception();
			// The enum value is returned exactly as the native call gives it.
			SlideSize retVal = CPptxOutputParams_GetSlideSize(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			return retVal;
		}

		internal CJpegCompressionOptions GetJpegCompressionOptions()
		{
			idrs_exception error = new idrs_exception();
			IntPtr retVal = CPptxOutputParams_GetJpegCompressionOptions(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// The returned pointer is wrapped first and then tested with IsNullObject. A result of
			// 1 disposes the wrapper and returns null, so callers must check for null.
			CJpegCompressionOptions retCObj = new CJpegCompressionOptions(retVal, true);
			if (IsNullObject(retVal) == 1)
			{
				retCObj.Dispose();
				return null;
			}
			
			return retCObj;
		}

		internal void SetJpegCompressionOptions(CJpegCompressionOptions argJpegCompressionOptions)
		{
			idrs_exception error = new idrs_exception();
			// Passing null sends IntPtr.Zero to the native setter.
			CPptxOutputParams_SetJpegCompressionOptions(m_classPointer, argJpegCompressionOptions == null ? IntPtr.Zero : argJpegCompressionOptions.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
		}

		// Constructor with no parameters
		// Does not alloc memory for CPptxOutputParams
		// Useful when CPptxOutputParams is instantiated from Unmanged code
		internal WGPptxOutputParams()
		{
			WrapperGlue.SetDllImportResolver();
		}

		// Destroy the current CPptxOutputParams object
		internal void Destroy()
		{
			// Handles not created here, and ones already destroyed, are skipped, so repeated
			// Destroy or Dispose calls do nothing.
			if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
				return;
			idrs_exception error = new idrs_exception();
			CPptxOutputParams_Destroy(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// The pointer is cleared only after a successful native destroy. On error the
			// exception leaves it set.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		// Get the current CPptxOutputParams pointer
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}
		internal void SetPointer(IntPtr ptr)
		{
			// Adopting an external pointer drops ownership, so Destroy will not free it.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
