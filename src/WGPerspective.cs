/*
 * Wraps a native perspective-correction object held by pointer. Create or the pointer constructor
 * binds the handle, DetectDocumentCorners finds a document's corners in an image, and
 * CorrectPerspective applies corners to an image and copies back whatever the native side leaves
 * in them. The crop flag crosses the boundary as an int. Each native call fills an error struct
 * and throws CIDRSException when its ErrorCode is above zero. The ownership flag decides whether
 * Destroy, reached through Dispose, frees the handle: it frees only handles built by Create or
 * handed in with isFromCreate true.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDRSNET
{
	// interface class for CPerspective
	internal class WGPerspective : WrapperGlue, IDisposable
	{
		// FnReference: ../CPerspective/CPerspective.c => CPerspective_Create
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPerspective_Create(IntPtr objIdrs, ref idrs_exception pargException);

		// FnReference: ../CPerspective/CPerspective.c => CPerspective_DetectDocumentCorners
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern PerspectiveCorners CPerspective_DetectDocumentCorners(IntPtr argCPerspective, IntPtr argImage, ref idrs_exception pargException);

		// FnReference: ../CPerspective/CPerspective.c => CPerspective_CorrectPerspective
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPerspective_CorrectPerspective(IntPtr argCPerspective, IntPtr argImage, ref PerspectiveCorners stPerspectiveCorners, ref idrs_exception pargException);

		// FnReference: ../CPerspective/CPerspective.c => CPerspective_SetCropToDocumentArea
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPerspective_SetCropToDocumentArea(IntPtr argCPerspective, int bCropToDocumentArea, ref idrs_exception pargException);

		// FnReference: ../CPerspective/CPerspective.c => CPerspective_GetCropToDocumentArea
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int CPerspective_GetCropToDocumentArea(IntPtr argCPerspective, ref idrs_exception pargException);

		// FnReference: ../CPerspective/CPerspective.c => CPerspective_Destroy
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPerspective_Destroy(IntPtr argCPerspective, ref idrs_exception pargException);

		// FnReference: ../CIDRS/CObjPtr.c => IsNullObject
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(IntPtr argCObjPtr);

		// Constructor for CPerspective
		internal WGPerspective(IntPtr ptr, bool isFromCreate = false)
		{
			// Sets up the import resolver before this instance can reach any native entry point.
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(CIDRS objIdrs)
		{
			idrs_exception error = new idrs_exception();

			// The flag is cleared before the native call and set only after the error check
			// passes, so a creation that throws never leaves a pointer marked for Destroy to free.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPerspective_Create(objIdrs == null ? IntPtr.Zero : objIdrs.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal CPerspectiveCorners DetectDocumentCorners(CImage argImage)
		{
			idrs_exception error = new idrs_exception();
			// A null image is sent as IntPtr.Zero, and the corner struct comes back by value to be
			// wrapped in a new managed object.
			PerspectiveCorners retVal = CPerspective_DetectDocumentCorners(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			return new CPerspectiveCorners(retVal);
		}

		internal void CorrectPerspective(CImage argImage, CPerspectiveCorners stPerspectiveCorners)
		{
			idrs_exception error = new idrs_exception();
			// The managed corners are copied into a marshalled struct passed by ref. The caller's
			// object is updated from it only after a successful call, so a failed call leaves it
			// untouched.
			PerspectiveCorners tempCorners = new PerspectiveCorners(stPerspectiveCorners);
			CPerspective_CorrectPerspective(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref tempCorners, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			stPerspectiveCorners.Update(tempCorners);
		}

		internal void SetCropToDocumentArea(bool bCropToDocumentArea)
		{
			idrs_exception error = new idrs_exception();
			// The native side takes an int flag, so true becomes 1 and false becomes 0.
			CPerspective_SetCropToDocumentArea(m_classPointer, bCropToDocumentArea == true ? 1 : 0, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
		}

		internal bool GetCropToDocumentArea()
		{
			idrs_exception error = new idrs_exception();
			int retVal = CPerspective_GetCropToDocumentArea(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// Any nonzero value counts as true, so 1 and -1 both yield true.
			if (retVal != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Constructor with no parameters
		// Does not alloc memory for CPerspective
		// Useful when CPerspective is instantiated from Unmanged code
		internal WGPerspective()
		{
			WrapperGlue.SetDllImportResolver();
		}

		// Destroy the current CPerspective object
		internal void Destroy()
		{
			// Borrowed handles and already-destroyed ones are skipped, so a second Destroy does
			// nothing.
			if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
				return;
			idrs_exception error = new idrs_exception();
			CPerspective_Destroy(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// The pointer is zeroed only after a successful destroy. If the native call reports an
			// error, the exception leaves the pointer set.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		// Get the current CPerspective pointer
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}
		internal void SetPointer(IntPtr ptr)
		{
			// An adopted pointer is marked as not owned, so Destroy leaves it alone.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
