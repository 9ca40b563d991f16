using System;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Basic implementation of <see cref="IDisposable"/> for classes that need their own cleanup:
    /// they override Dispose(bool), and guard their members with CheckDisposed.
    /// </summary>
    [Serializable]
    public abstract class DisposableBase : IDisposable
    {
        private bool m_Disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Marks the object disposed; subclasses that override it call the base.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            m_Disposed = true;
        }

        protected bool IsDisposed
        {
            get { return m_Disposed; }
        }

        /// <summary>
        /// Throws ObjectDisposedException once the object has been disposed.
        /// </summary>
        protected void CheckDisposed()
        {
            if (m_Disposed)
                throw new ObjectDisposedException(GetType().Name);
        }
    }
}
