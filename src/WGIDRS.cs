using System;
using System.Runtime.InteropServices;

namespace IDRSNET {
/// <summary>
///                                        Class CIDRS.
///  A new instance of the CIDRS object can be created using the Create function.
///
///  Exceptions will be thrown as CIDRSException objects.
///</summary>
internal class WGIDRS : WrapperGlue, IDisposable {
    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern System.IntPtr CIDRS_Create(ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRS_Destroy(System.IntPtr argCIDRS, ref idrs_exception pargException);

    [DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern int IsNullObject(System.IntPtr argCObjPtr);

	/// <summary>
	/// The helper is owned here. SetLoggerCallback replaces it and Destroy disposes it, so at most
	/// one is alive per wrapper.
	/// </summary>
	private WGLoggerHelper m_objCallbackHelper = null;

	[DllImport("idrsc16.dll",CallingConvention=CallingConvention.Cdecl)]
   	private static extern void CIDRS_SetLoggerCallback(System.IntPtr argCIDRS, System.IntPtr plCallback, SeverityLevel evLevel, ref idrs_exception pargException);

    /// <summary>
    /// Constructor for CIDRS objects.
    /// </summary>
    internal WGIDRS(IntPtr ptr, bool isFromCreate = false)
        {
            // Runs before any call into idrsc16.dll made through this instance.
            WrapperGlue.SetDllImportResolver();
            m_classPointer = ptr;
            // By default the pointer is borrowed, and Destroy will not free it.
            m_isClassPointerFromCreate = isFromCreate;
        }

    /// <summary>
    /// Creates a new CIDRS instance.
    /// </summary>
    internal IntPtr Create()
    {
   		idrs_exception excpt = new idrs_exception();
        // Cleared before the native call so that, if the call fails and throws, Destroy does not
        // free what it returned.
        m_isClassPointerFromCreate = false;
        m_classPointer = CIDRS_Create(ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}

        // Ownership is claimed only after the error check passes.
        m_isClassPointerFromCreate = true;
        return m_classPointer;
    }

	/// <summary>
    ///  SetLoggerCallback() \n
    /// void SetLoggerCallback(ILogger* plCallback, SeverityLevel evLevel) \n\n
    /// Specifies a callback function that the DRS engine should \n
    /// use to pass text log messages for any diagnostics if needed. \n
    /// The specific SeverityLevel parameter passed in tells the \n
    /// engine what level of error messages to generate. \n\n
    /// \param               plCallback Pointer to the callback. \n
    /// \param               evLevel Log level. \n
    /// \return              \b none \n
    /// </summary>
    internal void SetLoggerCallback(ILogger plCallback, SeverityLevel evLevel)
  	{
        // The old helper is released before its replacement is made.
        if (m_objCallbackHelper != null)
  		{
            m_objCallbackHelper.Destroy();
            m_objCallbackHelper = null;
  		}

        m_objCallbackHelper = new WGLoggerHelper(plCallback);
   		idrs_exception excpt = new idrs_exception();
        // If this call fails, the new helper stays in the field and is released by the next
        // Destroy.
        CIDRS_SetLoggerCallback(m_classPointer, m_objCallbackHelper.GetPointer(), evLevel, ref excpt);
   		if (excpt.ErrorCode > 0)
   		{
   			throw new CIDRSException(excpt);
   		}
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    internal WGIDRS()
        {
            WrapperGlue.SetDllImportResolver();
        }

    /// <summary>
    /// Destruction of CIDRS is not done through the destructor, but through
    /// a call to Destroy. After calling destroy, set the pointer to
    /// Nothing/null in VB/C#, . Attempts to call methods on the instance that
    /// occur after destroying will result in null pointer crashes.
    /// </summary>
    internal void Destroy()
    {
        // The helper is released even when the native pointer is borrowed, since the helper
        // belongs to this wrapper.
        if (m_objCallbackHelper != null)
        {
            m_objCallbackHelper.Dispose();
            m_objCallbackHelper = null;
        }

        // Only destroy this object if it was created via Create().
        if (!m_isClassPointerFromCreate || m_classPointer == IntPtr.Zero)
            return;

        idrs_exception excpt = new idrs_exception();
        CIDRS_Destroy(m_classPointer, ref excpt);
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
        m_isClassPointerFromCreate = false;
    }
}
}
