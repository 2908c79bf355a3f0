/*
 * Wraps a native punch-hole removal object. Create builds it from a CIDRS instance,
 * RemovePunchHole runs it on an image, and Destroy, reached through Dispose, frees it only when
 * the pointer is owned. Each native call fills an error struct, and a positive ErrorCode becomes a
 * CIDRSException.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDRSNET
{
	// interface class for CPunchHoleRemoval
	internal class WGPunchHoleRemoval : WrapperGlue, IDisposable
	{
		// FnReference: ../CPunchHoleRemoval/CPunchHoleRemoval.c => CPunchHoleRemoval_Create
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CPunchHoleRemoval_Create(IntPtr argIDRS, ref idrs_exception pargException);

		// FnReference: ../CPunchHoleRemoval/CPunchHoleRemoval.c => CPunchHoleRemoval_RemovePunchHole
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPunchHoleRemoval_RemovePunchHole(IntPtr argCPunchHoleRemoval, IntPtr argImage, ref idrs_exception pargException);

		// FnReference: ../CPunchHoleRemoval/CPunchHoleRemoval.c => CPunchHoleRemoval_Destroy
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CPunchHoleRemoval_Destroy(IntPtr argCPunchHoleRemoval, ref idrs_exception pargException);

		// FnReference: ../CIDRS/CObjPtr.c => IsNullObject
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int IsNullObject(IntPtr argCObjPtr);

		// Constructor for CPunchHoleRemoval
		internal WGPunchHoleRemoval(IntPtr ptr, bool isFromCreate = false)
		{
			WrapperGlue.SetDllImportResolver();

			m_classPointer = ptr;
			m_isClassPointerFromCreate = isFromCreate;
		}

		internal IntPtr Create(CIDRS argIDRS)
		{
			idrs_exception error = new idrs_exception();

			// The flag stays false until the error check passes, so Destroy never frees a creation
			// that threw.
			m_isClassPointerFromCreate = false;
			m_classPointer = CPunchHoleRemoval_Create(argIDRS == null ? IntPtr.Zero : argIDRS.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			m_isClassPointerFromCreate = true;
			return m_classPointer;
		}

		internal void RemovePunchHole(CImage argImage)
		{
			idrs_exception error = new idrs_exception();
			// Nothing is returned to the caller, and a null image is sent as IntPtr.Zero.
			CPunchHoleRemoval_RemovePunchHole(m_classPointer, argImage == null ? IntPtr.Zero : argImage.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
		}

		// Constructor with no parameters
		// Does not alloc memory for CPunchHoleRemoval
		// Useful when CPunchHoleRemoval is instantiated from Unmanged code
		internal WGPunchHoleRemoval()
		{
			// This constructor sets no pointer. One has to come through Create or SetPointer
			// before the other methods reach a native object.
			WrapperGlue.SetDllImportResolver();
		}

		// Destroy the current CPunchHoleRemoval object
		internal void Destroy()
		{
			// Borrowed or already destroyed handles are skipped, so extra Destroy calls do
			// nothing.
			if (m_isClassPointerFromCreate == false || m_classPointer == IntPtr.Zero)
				return;
			idrs_exception error = new idrs_exception();
			CPunchHoleRemoval_Destroy(m_classPointer, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			// The pointer is cleared only after a successful native destroy. On error it is kept
			// and the exception propagates.
			m_classPointer = IntPtr.Zero;
		}

		public void Dispose()
		{
			Destroy();
			GC.SuppressFinalize(this);
		}

		// Get the current CPunchHoleRemoval pointer
		internal IntPtr GetPointer()
		{
			return m_classPointer;
		}
		internal void SetPointer(IntPtr ptr)
		{
			// Adopted pointers are not owned, so Destroy will not free them.
			m_classPointer = ptr;
			m_isClassPointerFromCreate = false;
		}
	}
}
