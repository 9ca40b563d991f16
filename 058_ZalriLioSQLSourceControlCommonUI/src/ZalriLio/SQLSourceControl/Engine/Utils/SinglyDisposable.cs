using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils
{
    /// <summary>
    /// Disposes once: the first Dispose runs DisposeInner, later ones do nothing; CheckDisposed
    /// refuses use after that.
    /// </summary>
    public abstract class SinglyDisposable : IDisposable
    {
        private readonly object m_DisposeLock = new object();
        private bool m_Disposed;

        protected abstract void DisposeInner();

        public void Dispose()
        {
            lock (m_DisposeLock)
            {
                if (m_Disposed)
                    return;
                m_Disposed = true;
            }
            DisposeInner();
        }

        protected void CheckDisposed()
        {
            if (m_Disposed)
                throw new ObjectDisposedException(GetType().Name);
        }
    }
}
