/*
 * Extension that calls Dispose only when the reference is non-null, so callers skip null checks.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Utilities
{
    internal static class DisposableUtils
    {
        public static void DisposeIfNotNull(this IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
