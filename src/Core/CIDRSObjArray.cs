using System;
using System.Collections.Generic;

namespace IDRSNET
{
    /// <summary>
    /// An engine array of handles or values, through its glue WGIDRSObjArray, with the items read
    /// from the engine when the array is handed back.
    /// </summary>
    public class CIDRSObjArray<T> : IDisposable
    {
        internal WGIDRSObjArray m_wgInstance;
        private readonly List<T> m_list = new List<T>();
        private UInt64 m_ulHash;

        /// <summary>
        /// Creates a new, empty engine array.
        /// </summary>
        public CIDRSObjArray()
        {
            m_wgInstance = new WGIDRSObjArray();
            m_wgInstance.Create(typeof(T));
            m_ulHash = m_wgInstance.GetHash();
        }

        internal CIDRSObjArray(IntPtr ptr, bool isFromCreate = false)
        {
            m_wgInstance = new WGIDRSObjArray(ptr, isFromCreate);
            m_wgInstance.UpdateArray(m_list);
            m_ulHash = m_wgInstance.GetHash();
        }

        public int Count
        {
            get { return (int)m_wgInstance.GetCount(); }
        }

        public T this[int iIndex]
        {
            get { return m_list[iIndex]; }
            set
            {
                m_wgInstance.SetAt((uint)iIndex, value);
                m_list[iIndex] = value;
                m_ulHash = m_wgInstance.GetHash();
            }
        }

        public void Add(T item)
        {
            m_wgInstance.AddTail(item);
            m_list.Add(item);
            m_ulHash = m_wgInstance.GetHash();
        }

        public void Insert(int iIndex, T item)
        {
            m_wgInstance.InsertAt((uint)iIndex, item);
            m_list.Insert(iIndex, item);
            m_ulHash = m_wgInstance.GetHash();
        }

        public void RemoveAt(int iIndex)
        {
            m_wgInstance.RemoveAt((uint)iIndex, 1);
            m_list.RemoveAt(iIndex);
            m_ulHash = m_wgInstance.GetHash();
        }

        public void Clear()
        {
            m_wgInstance.RemoveAll();
            m_list.Clear();
            m_ulHash = m_wgInstance.GetHash();
        }

        internal IntPtr GetPointer()
        {
            return m_wgInstance.GetPointer();
        }

        /// <summary>
        /// True when the engine handed back another array, or this one with other contents.
        /// </summary>
        internal bool IsArrayPtrDifferent(IntPtr ptr)
        {
            if (ptr != m_wgInstance.GetPointer())
                return true;
            return m_wgInstance.GetHash() != m_ulHash;
        }

        public void Dispose()
        {
            m_wgInstance.Destroy();
            GC.SuppressFinalize(this);
        }
    }
}
