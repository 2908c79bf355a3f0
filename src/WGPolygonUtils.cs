/*
 * Static helpers run native polygon tests: point containment, rectangle shape, and intersection
 * with a rectangle or another polygon. Each method installs the DLL import resolver, turns null
 * arguments into IntPtr.Zero and throws CIDRSException when ErrorCode is positive. Each maps the
 * native int result to bool, with any nonzero value meaning true. A point or rectangle argument is
 * copied into a marshalled struct sent by ref, then copied back into the caller's object after a
 * successful call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IDRSNET
{
	// interface class for CPolygonUtils
	internal class WGPolygonUtils : WrapperGlue
	{
		// FnReference: ../CPolygonUtils/CPolygonUtils.c => CPolygonUtils_ContainsPoint
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int CPolygonUtils_ContainsPoint(IntPtr argPolygon, ref IDRS_POINT stPoint, ref idrs_exception pargException);

		// FnReference: ../CPolygonUtils/CPolygonUtils.c => CPolygonUtils_IsRectangle
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int CPolygonUtils_IsRectangle(IntPtr argPolygon, ref idrs_exception pargException);

		// FnReference: ../CPolygonUtils/CPolygonUtils.c => CPolygonUtils_IntersectsRectangle
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int CPolygonUtils_IntersectsRectangle(IntPtr argPolygon, ref IDRS_RECT argRectangle, ref idrs_exception pargException);

		// FnReference: ../CPolygonUtils/CPolygonUtils.c => CPolygonUtils_IntersectsPolygon
		[DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int CPolygonUtils_IntersectsPolygon(IntPtr argPolygon1, IntPtr argPolygon2, ref idrs_exception pargException);

		internal static bool ContainsPoint(CPolygon argPolygon, CIDRSPoint stPoint)
		{
			// The class has no constructor that would set the resolver, so each static entry point
			// calls it before touching native code.
			WrapperGlue.SetDllImportResolver();
			idrs_exception error = new idrs_exception();
			// The point goes by ref, so whatever the native side leaves in it is written back into
			// stPoint, but only when no error was raised.
			IDRS_POINT tempPoint = new IDRS_POINT(stPoint);
			int retVal = CPolygonUtils_ContainsPoint(argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref tempPoint, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			stPoint.Update(tempPoint);
			if (retVal != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		internal static bool IsRectangle(CPolygon argPolygon)
		{
			WrapperGlue.SetDllImportResolver();
			idrs_exception error = new idrs_exception();
			int retVal = CPolygonUtils_IsRectangle(argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			if (retVal != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		internal static bool IntersectsRectangle(CPolygon argPolygon, CIDRSRect argRectangle)
		{
			WrapperGlue.SetDllImportResolver();
			idrs_exception error = new idrs_exception();
			// This is the same round trip as in ContainsPoint: argRectangle is refreshed from the
			// struct once the call succeeds.
			IDRS_RECT tempRectangle = new IDRS_RECT(argRectangle);
			int retVal = CPolygonUtils_IntersectsRectangle(argPolygon == null ? IntPtr.Zero : argPolygon.GetPointer(), ref tempRectangle, ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			argRectangle.Update(tempRectangle);
			if (retVal != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		internal static bool IntersectsPolygon(CPolygon argPolygon1, CPolygon argPolygon2)
		{
			WrapperGlue.SetDllImportResolver();
			idrs_exception error = new idrs_exception();
			// Either polygon may be null and is then sent as IntPtr.Zero, leaving the native side
			// to decide how that case is handled.
			int retVal = CPolygonUtils_IntersectsPolygon(argPolygon1 == null ? IntPtr.Zero : argPolygon1.GetPointer(), argPolygon2 == null ? IntPtr.Zero : argPolygon2.GetPointer(), ref error);
			if (error.ErrorCode > 0)
				throw new CIDRSException(error);
			if (retVal != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
