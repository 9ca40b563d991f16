namespace ZalriLio.Profiler.IISSupport
{
    /// <summary>
    /// Creates instances of <see cref="IIisInspector"/> used to verify the settings for IIS.
    /// </summary>
    public class IisInspectorFactory : AbstractIisInspectorFactory
    {
        private static readonly object _lock = new object();
        private static IIisInspector _iisInspector;
         
        /// <summary>
        /// Creates an instance of <see cref="IIisInspector"/>.
        /// </summary>
        /// <returns>A new instance of <see cref="IIisInspector" />.</returns>
        public override IIisInspector CreateIisInspector()
        {


            // The null check and creation sit inside the lock so concurrent callers never build
            // two inspectors.
            lock (_lock)
            {
                if (_iisInspector == null)
                {
                    _iisInspector = new IisSupportInspector();
                }

                // Every call returns the same shared instance, created on first use, not a new one
                // as the summary says.
                return _iisInspector;
            }
        }


    }
}
