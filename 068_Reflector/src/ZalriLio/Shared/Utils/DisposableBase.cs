using System;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Basic implemention of <see cref="IDisposable"/> for those who need specialised cleanup.
    /// </summary>
    [Serializable]
    public abstract class DisposableBase : IDisposable
    {
        private bool _disposed;
        private string _declaredFor;

        #region IDisposable Members

        /// <summary>
        /// Disposes the component.
        /// </summary>
        public void Dispose()
        {
            // Disposal goes through the virtual overload so subclasses can add their own cleanup.
            Dispose(true);
            // Suppresses finalization because the cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Defines shared disposal routine for components. 
        /// Marks the component as disposed.
        /// </summary>
        /// <param name="disposing">Whether the call comes from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Subclasses that override this should call the base so the object is still marked
            // disposed.
            _disposed = true;
        }

        #endregion
    }
}
