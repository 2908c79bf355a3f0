/*
 * Forwards a native pointer to the CIDRSException_ClearBuffer export in idrsc16.dll, setting up
 * DLL import resolution before the call.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
internal class WGIDRSException : WrapperGlue {
    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRSException_ClearBuffer(System.IntPtr ptr);

    internal static void ClearBuffer(IntPtr ptr)
    {
        // Needed here because this static method runs without any wrapper constructor, which is
        // where the other wrappers set up resolution.
        WrapperGlue.SetDllImportResolver();
        CIDRSException_ClearBuffer(ptr);
   	}
}
}
