/*
 * Wraps one native tabulation-style object from idrsc16.dll, held as a raw pointer, and exposes
 * its stop value, alignment, leader, id, cell width and paddings as getter and setter pairs. Each
 * call passes the stored pointer and a fresh idrs_exception to the native function, then turns a
 * positive error code into a CIDRSException. The pointer is either adopted through a constructor
 * or SetPointer, or made by Create; only a pointer marked as created is released by Destroy or
 * Dispose. A pointer must be set or created before any getter or setter is used.
 */
namespace IDRSNET;

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds no state of its own besides the inherited pointer and ownership flag, so a copy of the
/// pointer taken elsewhere refers to the same native object.
/// </summary>
internal class WGPageStyleTabulation : WrapperGlue, IDisposable
{
    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern nint CPageStyleTabulation_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_Destroy(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int IsNullObject(IntPtr argCObjPtr);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int CPageStyleTabulation_GetStopValue(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern HorizontalAlignment CPageStyleTabulation_GetHorizontalAlignment(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern TabulationLeader CPageStyleTabulation_GetTabulationLeader(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetStopValue(nint argCPageStyleTabulation, Int32 iStopValue, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetHorizontalAlignment(nint argCPageStyleTabulation, HorizontalAlignment evHorizontalAlignment, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetTabulationLeader(nint argCPageStyleTabulation, TabulationLeader evTabLeader, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern UInt32 CPageStyleTabulation_GetId(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern UInt32 CPageStyleTabulation_GetCellWidth(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Int32 CPageStyleTabulation_GetLeftPadding(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Int32 CPageStyleTabulation_GetRightPadding(nint argCPageStyleTabulation, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetId(nint argCPageStyleTabulation, UInt32 uiId, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetCellWidth(nint argCPageStyleTabulation, UInt32 uiCellWidth, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetLeftPadding(nint argCPageStyleTabulation,Int32 iLeftPadding, ref idrs_exception pargException);

    [DllImport("idrsc16.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CPageStyleTabulation_SetRightPadding(nint argCPageStyleTabulation, Int32 iRightPadding, ref idrs_exception pargException);

    /// <summary>
    /// Adopts an existing native pointer; isFromCreate decides ownership, and when true, Destroy
    /// and Dispose will free that pointer even though this instance did not create it.
    /// </summary>
    internal WGPageStyleTabulation(nint ptr, bool isFromCreate = false)
    {
        SetDllImportResolver();
        m_classPointer = ptr;
        m_isClassPointerFromCreate = isFromCreate;
    }

    /// <summary>
    /// The flag is cleared before the native call, so if creation fails and throws, the instance
    /// does not own whatever pointer value was stored. Any pointer held before is replaced, not
    /// destroyed.
    /// </summary>
    internal nint Create()
    {
        idrs_exception ierr = new();
        m_isClassPointerFromCreate = false;
        m_classPointer = CPageStyleTabulation_Create(ref ierr);

        // Only codes above zero count as failures; zero and negative codes fall through and the
        // returned pointer is kept.
        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        // Ownership is set only after a successful create, so Destroy later releases exactly this
        // pointer.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }

    /// <summary>
    /// Every getter follows the same steps: call the native function with the stored pointer, check
    /// the filled exception record, and return the value only if no positive error code came back.
    /// </summary>
    internal Int32 GetStopValue()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetStopValue(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    internal HorizontalAlignment GetHorizontalAlignment()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetHorizontalAlignment(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    internal TabulationLeader GetTabulationLeader()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetTabulationLeader(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    /// <summary>
    /// Every setter passes its argument through unchanged, with no range check here; an unsuitable
    /// value reaches the native call as is and only a positive error code makes the method throw.
    /// </summary>
    internal void SetStopValue(Int32 iStopValue)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetStopValue(m_classPointer, iStopValue, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    internal void SetHorizontalAlignment(HorizontalAlignment evHorizontalAlignment)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetHorizontalAlignment(m_classPointer, evHorizontalAlignment, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    internal void SetTabulationLeader(TabulationLeader evTabLeader)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetTabulationLeader(m_classPointer, evTabLeader, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    /// <summary>
    /// The id is unsigned, so values up to UInt32.MaxValue pass through with no sign conversion.
    /// </summary>
    internal UInt32 GetId()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetId(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    /// <summary>
    /// Cell width is unsigned while both paddings are signed Int32, so only the paddings can carry
    /// negative values across the boundary.
    /// </summary>
    internal UInt32 GetCellWidth()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetCellWidth(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    internal Int32 GetLeftPadding()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetLeftPadding(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    internal Int32 GetRightPadding()
    {
        idrs_exception ierr = new();

        var retVal = CPageStyleTabulation_GetRightPadding(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        return retVal;
    }

    internal void SetId(UInt32 uiId)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetId(m_classPointer, uiId, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    /// <summary>
    /// Because the parameter is UInt32, a negative width cannot be expressed by callers of this
    /// method.
    /// </summary>
    internal void SetCellWidth(UInt32 uiCellWidth)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetCellWidth(m_classPointer, uiCellWidth, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    /// <summary>
    /// A negative padding such as -5 is passed to the native side as is.
    /// </summary>
    internal void SetLeftPadding(Int32 iLeftPadding)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetLeftPadding(m_classPointer, iLeftPadding, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    internal void SetRightPadding(Int32 iRightPadding)
    {
        idrs_exception ierr = new();

        CPageStyleTabulation_SetRightPadding(m_classPointer, iRightPadding, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }
    }

    /// <summary>
    /// Sets no pointer and no ownership, so Create or SetPointer must run before any getter or
    /// setter.
    /// </summary>
    internal WGPageStyleTabulation()
    {
        SetDllImportResolver();
    }

    internal void Destroy()
    {
        // Returns early for adopted pointers and for a zero pointer, so Destroy on a borrowed
        // object does nothing and a second Destroy after a successful one is a no-op.
        if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
        {
            return;
        }

        idrs_exception ierr = new();
        CPageStyleTabulation_Destroy(m_classPointer, ref ierr);

        if (ierr.ErrorCode > 0)
        {
            throw new CIDRSException(ierr);
        }

        // The pointer is zeroed only after the native destroy reports no error; on failure the
        // exception leaves it in place, so a later Destroy will try to release it again.
        m_classPointer = IntPtr.Zero;
    }

    /// <summary>
    /// If Destroy throws, the exception propagates and GC.SuppressFinalize is not reached.
    /// </summary>
    public void Dispose()
    {
        Destroy();
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Hands out the raw pointer without moving ownership; if this instance created it, Destroy
    /// here will still free it, leaving the caller's copy dangling.
    /// </summary>
    internal nint GetPointer()
    {
        return m_classPointer;
    }

    /// <summary>
    /// Marks the new pointer as not owned, so Destroy will never release it; a pointer this
    /// instance created earlier is replaced without being destroyed.
    /// </summary>
    internal void SetPointer(nint ptr)
    {
        m_classPointer = ptr;
        m_isClassPointerFromCreate = false;
    }
}
