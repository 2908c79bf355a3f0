/*
 * Wraps a native zonal OCR parameter object and its array of zonal settings. GetZonalSettings
 * caches a CIDRSObjArray wrapper of the native array. On each call, the returned array pointer
 * either becomes the new cache entry or, when IsArrayPtrDifferent says it matches the cached one,
 * is destroyed with ArrayInterface_Destroy. Create marks the handle as owned, and Destroy disposes
 * the cached settings wrapper before freeing the native object. Native failures arrive in an
 * idrs_exception and become CIDRSException when ErrorCode is positive.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

namespace IDRSNET
{
    internal class WGOcrZonalParams : WrapperGlue, IDisposable
    {
    /// <summary>
    /// Cached result of GetZonalSettings. Destroy disposes it, but only when the handle is owned
    /// and non-zero.
    /// </summary>
    internal CIDRSObjArray<COcrZonalSettings> m_objarrGetZonalSettings;
    
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ArrayInterface_Destroy(IntPtr pargArray, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrZonalParams_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrZonalParams_Destroy(IntPtr argCOcrZonalParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr COcrZonalParams_GetZonalSettings(IntPtr argCOcrZonalParams, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void COcrZonalParams_SetZonalSettings(IntPtr argCOcrZonalParams, IntPtr argZonalSettings, ref idrs_exception pargException);

    /// <summary>
    /// With isFromCreate left false, the adopted pointer is not freed by Destroy.
    /// </summary>
    internal WGOcrZonalParams(IntPtr ptr, bool isFromCreate = false)
    {
        WrapperGlue.SetDllImportResolver();

        this.m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    internal IntPtr Create()
    {
        idrs_exception idrsException = new idrs_exception();
        // Ownership is cleared before the call, so a failed create that throws leaves Destroy with
        // nothing to free.
        this.m_isClassPointerFromCreate = false;
        this.m_classPointer = COcrZonalParams_Create(ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_isClassPointerFromCreate = true;
        return this.m_classPointer;
    }

    internal CIDRSObjArray<COcrZonalSettings> GetZonalSettings()
    {
        idrs_exception idrsException = new idrs_exception();
        IntPtr pointer = COcrZonalParams_GetZonalSettings(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        // On the first call the returned pointer is wrapped and cached, with true as the second
        // constructor argument.
        if (this.m_objarrGetZonalSettings == null)
            this.m_objarrGetZonalSettings = new CIDRSObjArray<COcrZonalSettings>(pointer, true);
        else if (this.m_objarrGetZonalSettings.IsArrayPtrDifferent(pointer))
        {
            CIDRSObjArray<COcrZonalSettings> objArray = new CIDRSObjArray<COcrZonalSettings>(pointer, true);

            {
                this.m_objarrGetZonalSettings = objArray;

            }
        }
        else
        {
            // The pointer matches the cached wrapper, so this extra native array handle is
            // destroyed and the cached wrapper is returned unchanged.
            ArrayInterface_Destroy(pointer, ref idrsException);
            if (idrsException.ErrorCode > 0)
                throw new CIDRSException(idrsException);
        }

        return this.m_objarrGetZonalSettings;
    }

    internal void SetZonalSettings(CIDRSObjArray<COcrZonalSettings> argZonalSettings)
    {
        idrs_exception idrsException = new idrs_exception();
        // Only the array's pointer is passed. A null argument throws NullReferenceException from
        // GetPointer.
        COcrZonalParams_SetZonalSettings(this.m_classPointer, argZonalSettings.GetPointer(), ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
    }

    /// <summary>
    /// Sets no pointer; Create or SetPointer must supply one before the settings are read or
    /// written.
    /// </summary>
    internal WGOcrZonalParams()
    {
        WrapperGlue.SetDllImportResolver();
    }

    internal void Destroy()
    {
        // Only owned, non-zero handles are freed. Zeroing the pointer at the end makes repeat
        // calls return early, but a native error throws and keeps the pointer.
        if (!m_isClassPointerFromCreate || this.m_classPointer == IntPtr.Zero)
            return;
        if(this.m_objarrGetZonalSettings != null)
            this.m_objarrGetZonalSettings.Dispose();
        idrs_exception idrsException = new idrs_exception();
        COcrZonalParams_Destroy(this.m_classPointer, ref idrsException);
        if (idrsException.ErrorCode > 0)
            throw new CIDRSException(idrsException);
        this.m_classPointer = IntPtr.Zero;
    }

        public void Dispose()
        {
            // If Destroy throws, GC.SuppressFinalize is not reached.
            this.Destroy();
            GC.SuppressFinalize(this);
        }

        internal IntPtr GetPointer()
        {
            return this.m_classPointer;
        }

        /// <summary>
        /// Clears ownership, so Destroy leaves the adopted pointer alone.
        /// </summary>
        internal void SetPointer(IntPtr ptr)
        {
            this.m_classPointer = ptr;
            this.m_isClassPointerFromCreate = false;
        }
    }
}
