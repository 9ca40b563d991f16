/*
 * Gives derived classes the standard dispose pattern: Dispose() runs Dispose(true) and cancels
 * finalization, and the finalizer runs Dispose(false) otherwise. Overrides of Dispose(bool) must
 * call the base for IsDisposed to be set, which CheckDisposed relies on.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils
{
    [Serializable]
    abstract class DisposableBase : IDisposable
    {
        //=============================================================================
        public bool IsDisposed { get; private set; }

        //=============================================================================
        private string m_ObjectName;
        protected string ObjectName
        {
            get
            {
                // A null or empty name falls back to the runtime type name, so a derived Widget
                // reports "Widget".
                if (string.IsNullOrEmpty(m_ObjectName))
                    return GetType().Name;
                return m_ObjectName;
            }
            set { m_ObjectName = value; }
        }

        #region IDisposable Members

        //=============================================================================
        public void Dispose()
        {
            Dispose(true);
            // With cleanup done, the finalizer is skipped and Dispose(false) never follows.
            GC.SuppressFinalize(this);
        }

        //=============================================================================
        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }

        //=============================================================================
        protected void CheckDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(ObjectName);
        }

        #endregion

        //=============================================================================
        ~DisposableBase()
        {
            // Runs only when Dispose() was never called.
            Dispose(false);
        }
    }
}
