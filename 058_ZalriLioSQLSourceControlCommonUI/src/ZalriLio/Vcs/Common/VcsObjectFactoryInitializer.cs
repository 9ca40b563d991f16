namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// Called with the source-control systems the add-in starts with (written from the caller);
    /// nothing reads them back.
    /// </summary>
    public static class VcsObjectFactoryInitializer
    {
        public static void Initialize(IVcsModule[] modules)
        {
        }
    }
}
