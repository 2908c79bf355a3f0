/*
 * Wraps a native barcode engine configuration held as a raw pointer. Each property get and set
 * goes to an idrsc16.dll export, and any reported error code above zero becomes a CIDRSException.
 * The pointer either comes from Create, which builds a WGBarcodeEngineHelper around a managed
 * IBarcodeEngine and passes the helper's native pointer to the native constructor, or is attached
 * from outside. Only a pointer produced by Create is owned, and Destroy frees only an owned
 * pointer. The four array getters keep one cached wrapper per array kind and reuse it while the
 * native side returns the same array.
 */
using System;
using System.Runtime.InteropServices;

namespace IDRSNET
{
    internal class WGBarcodeEngineConfig : WrapperGlue, IDisposable
    {
        /// <summary>
        /// Bridge that exposes the engine passed to Create to native code; it is held for as long
        /// as the native configuration may use it and is released by Destroy or by the next Create.
        /// </summary>
        WGBarcodeEngineHelper m_objBarcodeEngineHelper = null;

        /// <summary>
        /// Cached wrappers returned by the array getters. Each is replaced when the native side
        /// returns a different array, and Destroy disposes them only when this object owns its
        /// pointer.
        /// </summary>
        internal CIDRSObjArray<CBarcodeValidationCriteria> m_objarrGetValidationCriteria = null;
        internal CIDRSObjArray<IBarcodeEnginePreprocess> m_objarrGetPreprocessOperations = null;
        internal CIDRSObjArray<IBarcodeEnginePostprocess> m_objarrGetPostprocessOperations = null;
        internal CIDRSObjArray<CBarcodeSpecificOptions> m_objarrGetSpecificOptions = null;

        /// <summary>
        /// Releases a native array handle; the getters use it to drop a freshly returned handle
        /// when the cached wrapper already covers that array.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

        /// <summary>
        /// Every export below reports failure through the idrs_exception passed by reference;
        /// callers treat an ErrorCode above zero as failure and zero or below as success.
        /// </summary>
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_Create(IntPtr pBarcodeEngine, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_Destroy(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 IsNullObject(IntPtr argCObjPtr);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_GetBarcodeEngine(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 CBarcodeEngineConfig_GetEnabled(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetEnabled(IntPtr argCBarcodeEngineConfig, Int32 bEnabled, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Workdepth CBarcodeEngineConfig_GetWorkdepthRangeMinimum(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetWorkdepthRangeMinimum(IntPtr argCBarcodeEngineConfig, Workdepth evWorkdepth, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Workdepth CBarcodeEngineConfig_GetWorkdepthRangeMaximum(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetWorkdepthRangeMaximum(IntPtr argCBarcodeEngineConfig, Workdepth evWorkdepth, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CBarcodeEngineConfig_GetTimeout(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetTimeout(IntPtr argCBarcodeEngineConfig, UInt32 uiTimeout, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_GetValidationCriteria(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetValidationCriteria(IntPtr argCBarcodeEngineConfig, IntPtr xValidationCriterias, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_GetPreprocessOperations(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetPreprocessOperations(IntPtr argCBarcodeEngineConfig, IntPtr xPreprocessOperations, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_GetPostprocessOperations(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetPostprocessOperations(IntPtr argCBarcodeEngineConfig, IntPtr xPostprocessOperations, ref idrs_exception pargException);

        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CBarcodeEngineConfig_GetSpecificOptions(IntPtr argCBarcodeEngineConfig, ref idrs_exception pargException);
        [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CBarcodeEngineConfig_SetSpecificOptions(IntPtr argCBarcodeEngineConfig, IntPtr xSpecificOptions, ref idrs_exception pargException);

        /// <summary>
        /// Attaches to an existing native pointer; isFromCreate decides whether Destroy may free
        /// it, and with the default false the pointer is never freed here.
        /// </summary>
        internal WGBarcodeEngineConfig(IntPtr ptr, Boolean isFromCreate = false)
        {
            // The import resolver is set up before this instance makes any native call.
            SetDllImportResolver();

            m_classPointer = ptr;
            m_isClassPointerFromCreate = isFromCreate;
        }

        internal IntPtr Create(IBarcodeEngine pBarcodeEngine)
        {
            // A previous Create's helper is torn down first, so at most one helper is held at a
            // time.
            if (m_objBarcodeEngineHelper != null)
            {
                m_objBarcodeEngineHelper.Destroy();
                m_objBarcodeEngineHelper = null;
            }

            m_objBarcodeEngineHelper = new WGBarcodeEngineHelper(pBarcodeEngine);
            idrs_exception error = new idrs_exception();

            // Ownership is cleared before the native call, so if creation fails and throws,
            // Destroy will not try to free whatever pointer was stored.
            m_isClassPointerFromCreate = false;
            m_classPointer = CBarcodeEngineConfig_Create(m_objBarcodeEngineHelper.GetPointer(), ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            // Only a successful native create marks the pointer as owned.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }

        /// <summary>
        /// Each call wraps the returned engine pointer in a new WGBarcodeEngineImplement created
        /// with isFromCreate false, rather than returning the engine object passed to Create.
        /// </summary>
        internal IBarcodeEngine GetBarcodeEngine()
        {
            idrs_exception error = new idrs_exception();
            IntPtr ret_value = CBarcodeEngineConfig_GetBarcodeEngine(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            return new WGBarcodeEngineImplement(ret_value, false);
        }

        internal Boolean GetEnabled()
        {
            idrs_exception error = new idrs_exception();
            Int32 ret_value = CBarcodeEngineConfig_GetEnabled(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            // Any non-zero native value counts as enabled; for example 1 or 2 both give true, and
            // only 0 gives false.
            if (ret_value != 0) return true;
            return false;
        }
        internal void SetEnabled(Boolean bEnabled)
        {
            idrs_exception error = new idrs_exception();
            // The Boolean crosses to native code as 1 for true and 0 for false.
            CBarcodeEngineConfig_SetEnabled(m_classPointer, (bEnabled == false) ? 0 : 1, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Minimum and maximum are read and written separately; this class does not check their
        /// order and passes each value straight through.
        /// </summary>
        internal Workdepth GetWorkdepthRangeMinimum()
        {
            idrs_exception error = new idrs_exception();
            Workdepth ret_value = CBarcodeEngineConfig_GetWorkdepthRangeMinimum(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            return ret_value;
        }
        internal void SetWorkdepthRangeMinimum(Workdepth evWorkdepth)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetWorkdepthRangeMinimum(m_classPointer, evWorkdepth, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        internal Workdepth GetWorkdepthRangeMaximum()
        {
            idrs_exception error = new idrs_exception();
            Workdepth ret_value = CBarcodeEngineConfig_GetWorkdepthRangeMaximum(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            return ret_value;
        }
        internal void SetWorkdepthRangeMaximum(Workdepth evWorkdepth)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetWorkdepthRangeMaximum(m_classPointer, evWorkdepth, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        internal UInt32 GetTimeout()
        {
            idrs_exception error = new idrs_exception();
            UInt32 ret_value = CBarcodeEngineConfig_GetTimeout(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            return ret_value;
        }
        /// <summary>
        /// The value is passed through unchanged; its range and unit are left to the native side.
        /// </summary>
        internal void SetTimeout(UInt32 uiTimeout)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetTimeout(m_classPointer, uiTimeout, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Fetches the native array on every call but returns a stable wrapper. A new CIDRSObjArray
        /// is built when none is cached or the pointer differs from the cached one. Otherwise the
        /// new handle is released with ArrayInterface_Destroy and the cached wrapper is returned.
        /// For example, two calls that return the same array give back the same wrapper object, and
        /// the second native handle is released.
        /// </summary>
        internal CIDRSObjArray<CBarcodeValidationCriteria> GetValidationCriteria()
        {
            idrs_exception error = new idrs_exception();
            IntPtr ret_value = CBarcodeEngineConfig_GetValidationCriteria(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            if (m_objarrGetValidationCriteria == null)
            {
                m_objarrGetValidationCriteria = new CIDRSObjArray<CBarcodeValidationCriteria>(ret_value, true);
            }
            else if (m_objarrGetValidationCriteria.IsArrayPtrDifferent(ret_value))
            {
                m_objarrGetValidationCriteria = new CIDRSObjArray<CBarcodeValidationCriteria>(ret_value, true);
            }
            else
            {
                // The cache already wraps this array, so only this call's extra handle is
                // released; a failure in that release still throws.
                ArrayInterface_Destroy(ret_value, ref error);
                if (error.ErrorCode > 0)
                {
                    throw new CIDRSException(error);
                }
            }
            return m_objarrGetValidationCriteria;
        }
        /// <summary>
        /// Sends the wrapper's native pointer; a null argument throws NullReferenceException before
        /// any native call. The cache is not touched here, so the next getter call compares its
        /// pointer against the old cached wrapper.
        /// </summary>
        internal void SetValidationCriteria(CIDRSObjArray<CBarcodeValidationCriteria> xValidationCriterias)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetValidationCriteria(m_classPointer, xValidationCriterias.GetPointer(), ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Same caching rule as GetValidationCriteria, applied to the preprocess operation array.
        /// </summary>
        internal CIDRSObjArray<IBarcodeEnginePreprocess> GetPreprocessOperations()
        {
            idrs_exception error = new idrs_exception();
            IntPtr ret_value = CBarcodeEngineConfig_GetPreprocessOperations(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            if (m_objarrGetPreprocessOperations == null)
            {
                m_objarrGetPreprocessOperations = new CIDRSObjArray<IBarcodeEnginePreprocess>(ret_value, true);
            }
            else if (m_objarrGetPreprocessOperations.IsArrayPtrDifferent(ret_value))
            {
                m_objarrGetPreprocessOperations = new CIDRSObjArray<IBarcodeEnginePreprocess>(ret_value, true);
            }
            else
            {
                ArrayInterface_Destroy(ret_value, ref error);
                if (error.ErrorCode > 0)
                {
                    throw new CIDRSException(error);
                }
            }

            return m_objarrGetPreprocessOperations;
        }
        /// <summary>
        /// As with SetValidationCriteria, a null argument fails before reaching native code, and
        /// the cached wrapper is left as is.
        /// </summary>
        internal void SetPreprocessOperations(CIDRSObjArray<IBarcodeEnginePreprocess> xPreprocessOperations)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetPreprocessOperations(m_classPointer, xPreprocessOperations.GetPointer(), ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Same caching rule as GetValidationCriteria, applied to the postprocess operation array.
        /// </summary>
        internal CIDRSObjArray<IBarcodeEnginePostprocess> GetPostprocessOperations()
        {
            idrs_exception error = new idrs_exception();
            IntPtr ret_value = CBarcodeEngineConfig_GetPostprocessOperations(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            if (m_objarrGetPostprocessOperations == null)
            {
                m_objarrGetPostprocessOperations = new CIDRSObjArray<IBarcodeEnginePostprocess>(ret_value, true);
            }
            else if (m_objarrGetPostprocessOperations.IsArrayPtrDifferent(ret_value))
            {
                m_objarrGetPostprocessOperations = new CIDRSObjArray<IBarcodeEnginePostprocess>(ret_value, true);
            }
            else
            {
                ArrayInterface_Destroy(ret_value, ref error);
                if (error.ErrorCode > 0)
                {
                    throw new CIDRSException(error);
                }
            }

            return m_objarrGetPostprocessOperations;
        }
        /// <summary>
        /// As with SetValidationCriteria, a null argument fails before reaching native code.
        /// </summary>
        internal void SetPostprocessOperations(CIDRSObjArray<IBarcodeEnginePostprocess> xPostprocessOperations)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetPostprocessOperations(m_classPointer, xPostprocessOperations.GetPointer(), ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Same caching rule as GetValidationCriteria, applied to the specific options array.
        /// </summary>
        internal CIDRSObjArray<CBarcodeSpecificOptions> GetSpecificOptions()
        {
            idrs_exception error = new idrs_exception();
            IntPtr ret_value = CBarcodeEngineConfig_GetSpecificOptions(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }

            if (m_objarrGetSpecificOptions == null)
            {
                m_objarrGetSpecificOptions = new CIDRSObjArray<CBarcodeSpecificOptions>(ret_value, true);
            }
            else if (m_objarrGetSpecificOptions.IsArrayPtrDifferent(ret_value))
            {
                m_objarrGetSpecificOptions = new CIDRSObjArray<CBarcodeSpecificOptions>(ret_value, true);
            }
            else
            {
                ArrayInterface_Destroy(ret_value, ref error);
                if (error.ErrorCode > 0)
                {
                    throw new CIDRSException(error);
                }
            }
            return m_objarrGetSpecificOptions;
        }
        /// <summary>
        /// As with SetValidationCriteria, a null argument fails before reaching native code.
        /// </summary>
        internal void SetSpecificOptions(CIDRSObjArray<CBarcodeSpecificOptions> xSpecificOptions)
        {
            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_SetSpecificOptions(m_classPointer, xSpecificOptions.GetPointer(), ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
        }

        /// <summary>
        /// Leaves the pointer unset and unowned until Create or SetPointer supplies one.
        /// </summary>
        internal WGBarcodeEngineConfig()
        {
            SetDllImportResolver();
        }

        /// <summary>
        /// Tears down in a fixed order. The helper is disposed whether or not the pointer is owned.
        /// An unowned or zero pointer then stops the work. Otherwise the cached array wrappers are
        /// disposed before the native configuration itself is destroyed.
        /// </summary>
        internal void Destroy()
        {
            if (m_objBarcodeEngineHelper != null)
            {
                m_objBarcodeEngineHelper.Dispose();
                m_objBarcodeEngineHelper = null;
            }

            // A pointer attached through the constructor default or SetPointer, or one already
            // freed, is never destroyed here.
            if (m_isClassPointerFromCreate == false || m_classPointer == System.IntPtr.Zero) return;
            if (m_objarrGetValidationCriteria != null)
            {
                m_objarrGetValidationCriteria.Dispose();
            }
            if (m_objarrGetPreprocessOperations != null)
            {
                m_objarrGetPreprocessOperations.Dispose();
            }
            if (m_objarrGetPostprocessOperations != null)
            {
                m_objarrGetPostprocessOperations.Dispose();
            }
            if (m_objarrGetSpecificOptions != null)
            {
                m_objarrGetSpecificOptions.Dispose();
            }

            idrs_exception error = new idrs_exception();
            CBarcodeEngineConfig_Destroy(m_classPointer, ref error);
            if (error.ErrorCode > 0)
            {
                throw new CIDRSException(error);
            }
            else
            {
                // The pointer is zeroed only after a successful destroy, so a second Destroy
                // returns at the check above. After a failure the pointer is kept and the
                // exception propagates.
                m_classPointer = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs the same teardown and then suppresses finalization; if Destroy throws,
        /// SuppressFinalize is not reached.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return m_classPointer;
        }
        /// <summary>
        /// Attaching another pointer marks it unowned so Destroy will not free it; the pointer held
        /// before is not released here.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            m_classPointer = ptr;
            m_isClassPointerFromCreate = false;
        }
    }
}   //namespace IDRSNET
