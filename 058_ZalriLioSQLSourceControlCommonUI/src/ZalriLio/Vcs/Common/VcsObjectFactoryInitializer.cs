using System.Collections.Generic;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// Keeps the source-control systems the add-in starts with (written from the caller).
    /// </summary>
    public static class VcsObjectFactoryInitializer
    {
        public static IReadOnlyList<IVcsModule> Modules { get; private set; } = new IVcsModule[0];

        public static void Initialize(IVcsModule[] modules)
        {
            Modules = modules;
        }
    }
}
