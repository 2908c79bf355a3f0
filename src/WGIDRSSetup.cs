/*
 * Exposes the native library's global setup as static methods. These load a module with a license,
 * unload, check whether modules and extensions are ready, and get or set the temporary folder,
 * internal library path, resources path, document storage worker thread count and extra settings.
 * Each method calls the inherited SetDllImportResolver before touching the native library, makes
 * one native call, and rethrows a positive error code as CIDRSException. Strings cross the
 * boundary through WGidrs_string, created inside a using block so the native copy is freed even
 * when the error check throws. The only shared state is the logger helper, installed by
 * SetLoggerCallback and released by Unload.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGIDRSSetup : WrapperGlue
    {
        /// <summary>
        /// Holds the helper whose native pointer was handed to SetLoggerCallback, keeping it
        /// referenced while native code may log through it; null until a logger is set and again
        /// after Unload.
        /// </summary>
        private static WGLoggerHelper m_objCallbackHelper_static;

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetupModule")]
        private static extern void CIDRSSetup_SetupModule(IntPtr argIdrsLicense, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_Unload")]
        private static extern Int32 CIDRSSetup_Unload(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_IsModuleReady")]
        private static extern Int32 CIDRSSetup_IsModuleReady(Module mModuleId, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_IsExtensionReady")]
        private static extern Int32 CIDRSSetup_IsExtensionReady(Extension eExtensionId, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetTemporaryFolder")]
        private static extern void CIDRSSetup_SetTemporaryFolder(IntPtr strTemporaryFolder, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetTemporaryFolder")]
        private static extern IntPtr CIDRSSetup_GetTemporaryFolder(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetLoggerCallback")]
        private static extern void CIDRSSetup_SetLoggerCallback(IntPtr pCallback, SeverityLevel evLevel, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetIdrsDescription")]
        private static extern IntPtr CIDRSSetup_GetIdrsDescription(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetIdrsRevision")]
        private static extern IntPtr CIDRSSetup_GetIdrsRevision(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetInternalLibraryPath")]
        private static extern void CIDRSSetup_SetInternalLibraryPath(IntPtr strInternalLibraryPath, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetInternalLibraryPath")]
        private static extern IntPtr CIDRSSetup_GetInternalLibraryPath(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetResourcesPath")]
        private static extern void CIDRSSetup_SetResourcesPath(IntPtr strResourcesPath, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetResourcesPath")]
        private static extern IntPtr CIDRSSetup_GetResourcesPath(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetDocumentStorageWorkerThreads")]
        private static extern void CIDRSSetup_SetDocumentStorageWorkerThreads(System.UInt32 uiWorkerThreads, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_GetDocumentStorageWorkerThreads")]
        private static extern System.UInt32 CIDRSSetup_GetDocumentStorageWorkerThreads(ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CIDRSSetup_SetupExtraSettings")]
        private static extern void CIDRSSetup_SetupExtraSettings(IntPtr strExtraSettings, ref idrs_exception pargException);

        /// <summary>
        /// Passes only the license's native pointer; a null argIdrsLicense throws
        /// NullReferenceException here, before any native call.
        /// </summary>
        internal static void SetupModule(CIDRSLicense argIdrsLicense)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            CIDRSSetup_SetupModule(argIdrsLicense.GetPointer(), ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
        }

        internal static bool Unload()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            // The native unload runs first; if it reports an error the exception leaves the logger
            // helper installed.
            Int32 result_int = CIDRSSetup_Unload(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }

            // The helper is disposed only after the native unload has returned, and the field is
            // cleared so a second Unload skips this step.
            if (m_objCallbackHelper_static != null)
            {
                m_objCallbackHelper_static.Dispose();
                m_objCallbackHelper_static = null;
            }
            // Forces a full collection and waits for finalizers, so pending cleanup such as
            // WGidrs_string finalizers calling Destroy happens before Unload returns rather than
            // at some later time.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Nonzero means true, e.g. a native result of 1 gives true and 0 gives false.
            return (result_int != 0);
        }

        /// <summary>
        /// Forwards the module id unchanged and treats any nonzero native answer as ready.
        /// </summary>
        internal static bool IsModuleReady(Module mModuleId)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            Int32 result_int = CIDRSSetup_IsModuleReady(mModuleId, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            return (result_int != 0);
        }

        /// <summary>
        /// Same pattern as IsModuleReady, applied to an extension id.
        /// </summary>
        internal static bool IsExtensionReady(Extension eExtensionId)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            Int32 result_int = CIDRSSetup_IsExtensionReady(eExtensionId, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            return (result_int != 0);
        }

        /// <summary>
        /// A null folder is sent as an empty native string, and the temporary native copy is freed
        /// when the using block ends, even if the error check throws.
        /// </summary>
        internal static void SetTemporaryFolder(string strTemporaryFolder)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            using (WGidrs_string strTemporaryFolder_param = new WGidrs_string(strTemporaryFolder))
            {
                CIDRSSetup_SetTemporaryFolder(strTemporaryFolder_param.GetPointer(), ref idrs_exception_obj);
                if (idrs_exception_obj.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_obj);
                }
            }
        }

        /// <summary>
        /// Gets a native string pointer for the folder and returns a managed copy of its text.
        /// </summary>
        internal static string GetTemporaryFolder()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ptr = CIDRSSetup_GetTemporaryFolder(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            // The IntPtr constructor of WGidrs_string defaults to owning the pointer, so the
            // returned native string is destroyed when this block ends, after GetBuffer has copied
            // its text.
            using (WGidrs_string strResult_param = new WGidrs_string(result_ptr))
            {
                return strResult_param.GetBuffer();
            }
        }

        /// <summary>
        /// Replaces any earlier logger: the old helper is released, a new WGLoggerHelper wraps
        /// pCallback, and its pointer goes to native code together with evLevel.
        /// </summary>
        internal static void SetLoggerCallback(ILogger pCallback, SeverityLevel evLevel)
        {
            SetDllImportResolver();

            if (m_objCallbackHelper_static != null)
            {
                // The previous helper is released before the new one is created, so at most one
                // helper is held at a time.
                m_objCallbackHelper_static.Destroy();
                m_objCallbackHelper_static = null;
            }
            m_objCallbackHelper_static = new WGLoggerHelper(pCallback);

            idrs_exception idrs_exception_obj = default;
            // The new helper is already stored in the static field, so it stays referenced even if
            // this native call throws.
            CIDRSSetup_SetLoggerCallback(m_objCallbackHelper_static.GetPointer(), evLevel, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
        }

        /// <summary>
        /// Same ownership pattern as GetTemporaryFolder: the returned native string is copied into
        /// a managed string and then destroyed.
        /// </summary>
        internal static string GetIdrsDescription()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ptr = CIDRSSetup_GetIdrsDescription(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            using (WGidrs_string strResult_param = new WGidrs_string(result_ptr))
            {
                return strResult_param.GetBuffer();
            }
        }

        /// <summary>
        /// Uses the same copy-then-destroy pattern as GetIdrsDescription, for the revision text.
        /// </summary>
        internal static string GetIdrsRevision()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ptr = CIDRSSetup_GetIdrsRevision(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            using (WGidrs_string strResult_param = new WGidrs_string(result_ptr))
            {
                return strResult_param.GetBuffer();
            }
        }

        /// <summary>
        /// A null path becomes an empty native string; the temporary native copy is freed after the
        /// call.
        /// </summary>
        internal static void SetInternalLibraryPath(string strInternalLibraryPath)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            using (WGidrs_string strInternalLibraryPath_param = new WGidrs_string(strInternalLibraryPath))
            {
                CIDRSSetup_SetInternalLibraryPath(strInternalLibraryPath_param.GetPointer(), ref idrs_exception_obj);
                if (idrs_exception_obj.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_obj);
                }
            }
        }

        /// <summary>
        /// Returns a managed copy of the path; the native string the library returned is released
        /// when the using block ends.
        /// </summary>
        internal static string GetInternalLibraryPath()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ptr = CIDRSSetup_GetInternalLibraryPath(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            using (WGidrs_string strResult_param = new WGidrs_string(result_ptr))
            {
                return strResult_param.GetBuffer();
            }
        }

        /// <summary>
        /// Same pattern as SetInternalLibraryPath: a null path is sent as an empty string, and the
        /// native copy lives only for the call.
        /// </summary>
        internal static void SetResourcesPath(string strResourcesPath)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            using (WGidrs_string strResourcesPath_param = new WGidrs_string(strResourcesPath))
            {
                CIDRSSetup_SetResourcesPath(strResourcesPath_param.GetPointer(), ref idrs_exception_obj);
                if (idrs_exception_obj.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_obj);
                }
            }
        }

        /// <summary>
        /// Copies the native resources path into a managed string, then destroys the native string.
        /// </summary>
        internal static string GetResourcesPath()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            IntPtr result_ptr = CIDRSSetup_GetResourcesPath(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            using (WGidrs_string strResult_param = new WGidrs_string(result_ptr))
            {
                return strResult_param.GetBuffer();
            }
        }

        /// <summary>
        /// The count is passed straight through as an unsigned 32-bit value; this method does no
        /// range check of its own, so 0 or very large values reach native code unchanged.
        /// </summary>
        internal static void SetDocumentStorageWorkerThreads(System.UInt32 uiWorkerThreads)
        {

            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            CIDRSSetup_SetDocumentStorageWorkerThreads(uiWorkerThreads, ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
        }

        /// <summary>
        /// Returns the count exactly as native code reports it, without conversion.
        /// </summary>
        internal static System.UInt32 GetDocumentStorageWorkerThreads()
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            System.UInt32 result_ = CIDRSSetup_GetDocumentStorageWorkerThreads(ref idrs_exception_obj);
            if (idrs_exception_obj.ErrorCode > 0)
            {
                throw new CIDRSException(idrs_exception_obj);
            }
            return result_;
        }

        /// <summary>
        /// Sends the settings text as one native string, with null sent as an empty string; this
        /// method does not parse or check the text.
        /// </summary>
        internal static void SetupExtraSettings(string strExtraSettings)
        {
            SetDllImportResolver();
            idrs_exception idrs_exception_obj = default;
            using (WGidrs_string strExtraSettings_param = new WGidrs_string(strExtraSettings))
            {
                CIDRSSetup_SetupExtraSettings(strExtraSettings_param.GetPointer(), ref idrs_exception_obj);
                if (idrs_exception_obj.ErrorCode > 0)
                {
                    throw new CIDRSException(idrs_exception_obj);
                }
            }
        }
    }
}
