using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
/// <summary>
///                                        Class CIDRSLicense.
///  A new instance of the CIDRSLicense object can be created using the Create function.
///
///  Exceptions will be thrown as CIDRSException objects.
///</summary>
internal class WGIDRSLicense : WrapperGlue, IDisposable {
    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern System.IntPtr CIDRSLicense_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern System.IntPtr CIDRSLicense_Create2(Module evModule, LicenseType evLicenseType, System.IntPtr strSoftwareKey, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRSLicense_Destroy(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern int IsNullObject(System.IntPtr argCObjPtr);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRSLicense_SetLicenseType(System.IntPtr argCIDRSLicense, LicenseType evLicenseType, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern Module CIDRSLicense_GetModule(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern LicenseType CIDRSLicense_GetLicenseType(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern System.IntPtr CIDRSLicense_GetSoftwareKey(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern int CIDRSLicense_IsExtensionEnabled(System.IntPtr argCIDRSLicense, Extension eExtension, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern System.IntPtr CIDRSLicense_GetExtensionSoftwareKey(System.IntPtr argCIDRSLicense, Extension eExtension, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRSLicense_EnableExtension(System.IntPtr argCIDRSLicense, Extension eExtension, System.IntPtr strExtensionSoftwareKey, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRSLicense_DisableExtension(System.IntPtr argCIDRSLicense, Extension eExtension, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern uint CIDRSLicense_GetExtensionCount(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern Extension CIDRSLicense_GetExtensionAt(System.IntPtr argCIDRSLicense, uint uiIndex, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern int CIDRSLicense_IsNull(System.IntPtr argCIDRSLicense, ref idrs_exception pargException);

    /// <summary>
    /// Constructor for CIDRSLicense objects.
    /// </summary>
    internal WGIDRSLicense(IntPtr ptr, bool isFromCreate = false)
        {
            // Runs before any call into idrsc16.dll made through this instance.
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            // By default the pointer is borrowed, and Destroy will not free it.
            m_isClassPointerFromCreate = isFromCreate;
        }

    /// <summary>
    /// Creates a new CIDRSLicense instance.
    /// </summary>
    internal IntPtr Create()
    {
   		idrs_exception excpt = new idrs_exception();
        // Cleared before the native call so a failed create never leaves the wrapper owning the
        // returned pointer.
        m_isClassPointerFromCreate = false;
        m_classPointer = CIDRSLicense_Create(ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}

        // Ownership is claimed only after the error check passes.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }

    /// <summary>
    ///  Constructor CIDRSLicense() \n
    ///  CIDRSLicense(Module evModule, LicenseType evLicenseType, idrs_string* strSoftwareKey) \n\n
    ///  Constructor \n\n
    ///  \param               evModule License module. \n
    ///  \param               evLicenseType License type. \n
    ///  \param               strSoftwareKey Software key. \n
    /// </summary>
    internal IntPtr Create(Module evModule, LicenseType evLicenseType, string strSoftwareKey)
  	{
   		idrs_exception excpt = new idrs_exception();
        // Same ownership order as Create(): cleared first, set only on success.
        m_isClassPointerFromCreate = false;
        // The native key string lives only until this block ends, and the block also ends on the
        // throw path.
        using (WGidrs_string swg_strSoftwareKey = new WGidrs_string(strSoftwareKey))
        {
            m_classPointer = CIDRSLicense_Create2(evModule, evLicenseType, swg_strSoftwareKey.GetPointer(), ref excpt);
            if (excpt.ErrorCode > 0)
            {
                throw new CIDRSException(excpt);
            }

            // Returning inside using still disposes the key string before the caller gets the
            // pointer.
            m_isClassPointerFromCreate = true;
            return m_classPointer;
        }
    }

    /// <summary>
    ///  SetLicenseType() \n
    /// void SetLicenseType(LicenseType evLicenseType) \n\n
    /// Set license type information. \n\n
    /// \param               evLicenseType License type. \n
    /// \return              \b none \n
    /// </summary>
    internal void SetLicenseType(LicenseType evLicenseType)
  	{
   		idrs_exception excpt = new idrs_exception();
        // The license type is changed on the native object and is not cached in this wrapper.
        CIDRSLicense_SetLicenseType(m_classPointer, evLicenseType, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
    }

    /// <summary>
    ///  GetModule() \n
    /// Module GetModule() \n\n
    /// Gets the license module. \n\n
    /// \return              module \n
    /// </summary>
    internal Module GetModule()
  	{
   		idrs_exception excpt = new idrs_exception();
        // Native errors come back in excpt, not as return values. Only a positive ErrorCode
        // throws; otherwise rVal is returned unchanged.
        Module rVal = CIDRSLicense_GetModule(m_classPointer, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        return rVal;
    }

    /// <summary>
    ///  GetLicenseType() \n
    /// LicenseType GetLicenseType() \n\n
    /// Gets the license type. \n\n
    /// \return              license type \n
    /// </summary>
    internal LicenseType GetLicenseType()
  	{
   		idrs_exception excpt = new idrs_exception();
        LicenseType rVal = CIDRSLicense_GetLicenseType(m_classPointer, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        return rVal;
    }

    /// <summary>
    ///  GetSoftwareKey() \n
    /// idrs_string* GetSoftwareKey() \n\n
    /// Get software key. \n\n
    /// \return              software key \n
    /// </summary>
    internal string GetSoftwareKey()
  	{
   		idrs_exception excpt = new idrs_exception();
        // The returned pointer is wrapped only after the error check, so a failed call throws
        // without touching it.
        IntPtr rValPtr = CIDRSLicense_GetSoftwareKey(m_classPointer, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        using (WGidrs_string swg_rVal = new WGidrs_string(rValPtr, true))
        {
            // The buffer is read into a managed string before the wrapper is disposed.
            return swg_rVal.GetBuffer();
        }
    }

    /// <summary>
    ///  IsExtensionEnabled() \n
    /// Boolean IsExtensionEnabled(Extension eExtension) \n\n
    /// Returns a value indicating whether an extension is enabled \n\n
    /// \param               eExtension The extension. \n
    /// \return              \b Boolean \n
    /// </summary>
    internal bool IsExtensionEnabled(Extension eExtension)
  	{
   		idrs_exception excpt = new idrs_exception();
        int rValInt = CIDRSLicense_IsExtensionEnabled(m_classPointer, eExtension, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        // Any non-zero value counts as true, not only 1.
        if (rValInt != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    ///  GetExtensionSoftwareKey() \n
    /// idrs_string* GetExtensionSoftwareKey(Extension eExtension) \n\n
    /// Gets an extension'#' software key. \n\n
    /// \param               eExtension The extension. \n
    /// \return              software key \n
    /// </summary>
    internal string GetExtensionSoftwareKey(Extension eExtension)
  	{
   		idrs_exception excpt = new idrs_exception();
        IntPtr rValPtr = CIDRSLicense_GetExtensionSoftwareKey(m_classPointer, eExtension, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        // Same order as GetSoftwareKey: check the error, then read the buffer before the wrapper
        // is disposed.
        using (WGidrs_string swg_rVal = new WGidrs_string(rValPtr, true))
        {
            return swg_rVal.GetBuffer();
        }
    }

    /// <summary>
    ///  EnableExtension() \n
    /// void EnableExtension(Extension eExtension, idrs_string* strExtensionSoftwareKey) \n\n
    /// Enables an extension. \n\n
    /// \param               eExtension The extension. \n
    /// \param               strExtensionSoftwareKey The extension'#' software key. \n
    /// \return              \b none \n
    /// </summary>
    internal void EnableExtension(Extension eExtension, string strExtensionSoftwareKey)
  	{
   		idrs_exception excpt = new idrs_exception();
        // The key string is disposed when this block ends, whether the native call succeeds or
        // throws.
        using (WGidrs_string swg_strExtensionSoftwareKey = new WGidrs_string(strExtensionSoftwareKey))
        {
            CIDRSLicense_EnableExtension(m_classPointer, eExtension, swg_strExtensionSoftwareKey.GetPointer(), ref excpt);
            if (excpt.ErrorCode > 0)
            {
                throw new CIDRSException(excpt);
            }
        }
    }

    /// <summary>
    ///  DisableExtension() \n
    /// void DisableExtension(Extension eExtension) \n\n
    /// Disables an extension. \n\n
    /// \param               eExtension The extension. \n
    /// \return              \b none \n
    /// </summary>
    internal void DisableExtension(Extension eExtension)
  	{
   		idrs_exception excpt = new idrs_exception();
        CIDRSLicense_DisableExtension(m_classPointer, eExtension, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
    }

    /// <summary>
    ///  GetExtensionCount() \n
    /// uint GetExtensionCount() \n\n
    /// Gets the extension count. \n\n
    /// \return              count \n
    /// </summary>
    internal uint GetExtensionCount()
  	{
   		idrs_exception excpt = new idrs_exception();
        uint rVal = CIDRSLicense_GetExtensionCount(m_classPointer, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        return rVal;
    }

    /// <summary>
    ///  GetExtensionAt() \n
    /// Extension GetExtensionAt(uint uiIndex) \n\n
    /// Gets the extension \n\n
    /// \param               uiIndex The index. \n
    /// \return              \b Extension \n
    /// </summary>
    internal Extension GetExtensionAt(uint uiIndex)
  	{
   		idrs_exception excpt = new idrs_exception();
        // uiIndex is passed through unchecked. Any range check is left to the native call, and its
        // error becomes a CIDRSException.
        Extension rVal = CIDRSLicense_GetExtensionAt(m_classPointer, uiIndex, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        return rVal;
    }

    /// <summary>
    ///  IsNull() \n
    /// Boolean IsNull() \n\n
    /// Indicates whether the license object is a valid object. \n\n
    /// \return              \b boolean \n
    /// </summary>
    internal bool IsNull()
  	{
   		idrs_exception excpt = new idrs_exception();
        // Asks the native object, rather than testing m_classPointer for zero here.
        int rValInt = CIDRSLicense_IsNull(m_classPointer, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
        // Any non-zero value counts as true.
        if (rValInt != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    internal WGIDRSLicense()
        {
            // The pointer stays zero and unowned until Create or SetPointer is called.
            WrapperGlue.SetDllImportResolver();
        }

    /// <summary>
    /// Destruction of CIDRSLicense is not done through the destructor, but through
    /// a call to Destroy. After calling destroy, set the pointer to
    /// Nothing/null in VB/C#, . Attempts to call methods on the instance that
    /// occur after destroying will result in null pointer crashes.
    /// </summary>
    internal void Destroy()
    {
        // Only destroy this object if it was created via Create().
        if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            return;

        idrs_exception excpt = new idrs_exception();
        CIDRSLicense_Destroy(m_classPointer, ref excpt);
        if (excpt.ErrorCode > 0)
        {
            throw new CIDRSException(excpt);
        }

        // Zeroing makes a repeated Destroy or Dispose return early.
        m_classPointer = IntPtr.Zero;
    }

    /// <summary>
    /// Support the Dispose pattern with a Destroy method.
    /// </summary>
    public void Dispose()
    {
        // If Destroy throws, SuppressFinalize is skipped and the pointer is kept, so a later
        // Destroy retries the release.
        Destroy();
        GC.SuppressFinalize(this);
    }

    internal IntPtr GetPointer()
    {
        return m_classPointer;
    }

    internal void SetPointer(IntPtr ptr)
    {
        m_classPointer = ptr;
        // The new pointer is treated as borrowed, so Destroy will not free it.
        m_isClassPointerFromCreate = false;
    }
}
}
