using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    /// <summary>
    /// Base of every glue class: the pointer to the native object it wraps, and the mapping of
    /// idrsc16.dll to the engine library that ships beside the assembly.
    /// </summary>
    internal class WrapperGlue
    {
        internal const string DllIdrsc = "idrsc16.dll";

        private static readonly object s_resolverLock = new object();
        private static bool s_resolverSet = false;

        internal IntPtr m_classPointer = IntPtr.Zero;
        internal bool m_isClassPointerFromCreate = false;

        /// <summary>
        /// Maps idrsc16.dll to the engine library of this platform (libidrsc16.so beside the assembly).
        /// </summary>
        internal static void SetDllImportResolver()
        {
            if (s_resolverSet)
                return;
            lock (s_resolverLock)
            {
                if (s_resolverSet)
                    return;
                NativeLibrary.SetDllImportResolver(typeof(WrapperGlue).Assembly, ResolveEngine);
                s_resolverSet = true;
            }
        }

        private static IntPtr ResolveEngine(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (libraryName != DllIdrsc)
                return IntPtr.Zero;
            string folder = Path.GetDirectoryName(assembly.Location);
            foreach (string name in new[] { "libidrsc16.so", "libidrsc16.dylib", "idrsc16.dll" })
            {
                string path = Path.Combine(folder ?? AppContext.BaseDirectory, name);
                if (File.Exists(path))
                    return NativeLibrary.Load(path);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the zero-terminated UTF-8 string that the engine hands back.
        /// </summary>
        internal static string GetStringFromUtf8IntPtr(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return null;
            return Marshal.PtrToStringUTF8(ptr);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }
    }
}
