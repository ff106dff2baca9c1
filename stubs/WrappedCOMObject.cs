// Stand-in for ZENBELIO.Utilities.PMEInterop.WBCOM.WrappedCOMObject of the maker's interop
// library: holds a reference that may be a COM object and releases it on Dispose.
using System;
using System.Runtime.InteropServices;

namespace ZENBELIO.Utilities.PMEInterop.WBCOM
{
    /// <summary>
    /// Wraps an object handed in by the host so that its COM reference can be released.
    /// </summary>
    public class WrappedCOMObject<T> : IDisposable where T : class
    {
        private T m_comObject;

        public WrappedCOMObject(T comObject)
        {
            m_comObject = comObject;
        }

        /// <summary>
        /// The wrapped object; null once disposed.
        /// </summary>
        public T COMObject
        {
            get { return m_comObject; }
        }

        public void Dispose()
        {
            if (m_comObject != null && Marshal.IsComObject(m_comObject))
                Marshal.ReleaseComObject(m_comObject);
            m_comObject = null;
        }
    }
}
