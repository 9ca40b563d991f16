namespace ZalriLio.Shared.Controls.Utils.IO
{
    using System;

    /// <summary>
    /// Base class for any legacy type that requires disposable calls. In general, where possible, use 
    /// <see cref="DisposableBase"/>
    /// </summary>
    public abstract class LegacyDisposableBase : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed { get; private set; }

        private string m_ObjectName;

        /// <summary>
        /// Gets or sets the name of the object used when an <see cref="ObjectDisposedException"/> is thrown
        /// by <see cref="CheckDisposed"/>. If null or empty, the type name of the underlying class is used.
        /// </summary>
        /// <value>The name of the object.</value>
        protected string ObjectName
        {
            get
            {
                if (string.IsNullOrEmpty(m_ObjectName))
                {
                    // Falls back to the runtime type, so a derived class reports its own name
                    // rather than this base class's name.
                    return GetType().Name;
                }

                return m_ObjectName;
            }

            set
            {
                m_ObjectName = value;
            }
        }

        /// <summary>
        /// Performs the Dispose action.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Disposes of managed resources.
        /// </para>
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run, so finalization is suppressed to keep Dispose(false)
            // from running a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// if set to <c>true</c>: Disposes of both managed and unmanaged resources.
        /// <para>if set to <c>false</c>: Disposes of unmanaged resources only.</para>
        /// </param>
        /// <remarks>
        /// <para>
        /// Overload in deriving classes executes unmanaged resource 
        /// code for Dispose and finalize.
        /// </para>
        /// <para>This implementation flags the instance as disposed.</para>
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Only this flag is set here, so overrides must call the base for CheckDisposed to
            // start throwing. Repeated calls just set it again.
            IsDisposed = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="LegacyDisposableBase"/> class.
        /// </summary>
        ~LegacyDisposableBase()
        {
            // Called with false, so overrides must touch only unmanaged resources, because
            // referenced managed objects may already have been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Check if this instance is disposed, and if so, throw an <see cref="ObjectDisposedException"/>.
        /// </summary>
        protected void CheckDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(ObjectName);
            }
        }
    }
}
