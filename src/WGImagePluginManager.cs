/*
 * Exposes the native image plugin registry as static methods, each of which calls
 * SetDllImportResolver, makes one native call with a fresh idrs_exception, and throws
 * CIDRSException when the returned ErrorCode is above zero. Managed plugins go in through
 * RegisterPlugin, which wraps each one in a WGBaseImagePluginHelper and passes that helper's
 * pointer to native code. GetAt and GetDefaultPlugin go the other way, wrapping native pointers in
 * new WGBaseImagePluginImplement objects. A static list shared by all callers keeps every helper
 * made by RegisterPlugin, and only Unload empties it, and only after the native unload succeeds.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace IDRSNET
{
	internal class WGImagePluginManager : WrapperGlue
	{
		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_RegisterPlugin", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImagePluginManager_RegisterPlugin(IntPtr argImagePlugin, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_GetPluginCount", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CImagePluginManager_GetPluginCount(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_GetAt", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImagePluginManager_GetAt(uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_RemoveAt", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImagePluginManager_RemoveAt(uint uiIndex, ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_RemoveAll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImagePluginManager_RemoveAll(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_GetDefaultPlugin", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr CImagePluginManager_GetDefaultPlugin(ref idrs_exception pargException);

		[DllImport("idrsc16.dll", EntryPoint = "CImagePluginManager_Unload", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CImagePluginManager_Unload(ref idrs_exception pargException);

		/// <summary>
		/// Holds every helper RegisterPlugin has made, so there is a managed reference to each
		/// object whose pointer was given to native code; RemoveAt and RemoveAll leave this list
		/// untouched, so entries stay until Unload destroys them.
		/// </summary>
		private static List<WGBaseImagePluginHelper> m_objImagePluginHelper_static = new List<WGBaseImagePluginHelper>();

		internal static void RegisterPlugin(IBaseImagePlugin argImagePlugin)
		{
			SetDllImportResolver();
			
			// The helper is added to the list before the native call, so if registration reports
			// an error and throws, the helper is still listed and is destroyed at the next Unload.
			WGBaseImagePluginHelper objImagePluginHelper = new WGBaseImagePluginHelper(argImagePlugin);
			m_objImagePluginHelper_static.Add(objImagePluginHelper);

			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			CImagePluginManager_RegisterPlugin(objImagePluginHelper.GetPointer(), ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		internal static uint GetPluginCount()
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			uint resultValue = CImagePluginManager_GetPluginCount(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			return resultValue;
		}

		internal static IBaseImagePlugin GetAt(uint uiIndex)
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			// No managed check against GetPluginCount is made; the index goes straight to the
			// native call, and only an error it reports in ErrorCode stops the method.
			IntPtr resultValue = CImagePluginManager_GetAt(uiIndex, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			{
				// A new wrapper is built on every call, with false as the second argument, so two
				// calls for the same index return two distinct managed objects around the same
				// pointer.
				return new WGBaseImagePluginImplement(resultValue, false);
			}
		}

		internal static void RemoveAt(uint uiIndex)
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			// Only the native registry is changed here; the matching helper, if any, stays in the
			// managed list.
			CImagePluginManager_RemoveAt(uiIndex, ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		internal static void RemoveAll()
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			CImagePluginManager_RemoveAll(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
		}

		internal static IBaseImagePlugin GetDefaultPlugin()
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			IntPtr resultValue = CImagePluginManager_GetDefaultPlugin(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			{
				return new WGBaseImagePluginImplement(resultValue, false);
			}
		}

		internal static void Unload()
		{
			SetDllImportResolver();
			
			idrs_exception objidrs_exception;
			objidrs_exception = new idrs_exception();
			// Native unload runs first; if it reports an error the method throws before the loop,
			// and the helpers stay listed for a later Unload to destroy.
			CImagePluginManager_Unload(ref objidrs_exception);
			if (objidrs_exception.ErrorCode > 0)
			{
				throw(new CIDRSException(objidrs_exception));
			}
			foreach(WGBaseImagePluginHelper objImagePluginHelper in m_objImagePluginHelper_static)
			{
				objImagePluginHelper.Destroy();
			}
			// Clearing only after every helper is destroyed means the list starts empty for
			// plugins registered after this unload.
			m_objImagePluginHelper_static.Clear();
		}
	}
}
