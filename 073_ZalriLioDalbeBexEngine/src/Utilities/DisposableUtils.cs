using System;

namespace ZalriLio.DalbeBex.Engine.Utilities
{
    internal static class DisposableUtils
    {
        public static void DisposeIfNotNull(IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
