using System;

namespace IDRSNET
{
    /// <summary>
    /// Base of the handle classes: each holds one reference on an engine object.
    /// </summary>
    public abstract class CIDRSObj : IDisposable
    {
        internal abstract IntPtr GetPointer();

        public abstract void Dispose();
    }
}
