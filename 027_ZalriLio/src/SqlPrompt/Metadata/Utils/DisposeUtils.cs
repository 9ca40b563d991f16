/*
 * Helpers for releasing IDisposable objects. They give null-tolerant disposal that logs and
 * swallows exceptions, a shared do-nothing disposable, and a wrapper that turns an action into a
 * Dispose call that runs at most once.
 */
using System;
using log4net;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public static class DisposeUtils
    {
        private static readonly ILog s_Log = LogManager.GetLogger("ZalriLio.SqlPrompt.Metadata.Utils.DisposeUtils");
        public static readonly IDisposable EmptyDisposable = new NullDisposable();

        public static IDisposable ActionDisposable(Action action)
        {
            return new Disposable(action);
        }

        /// <summary>
        /// Clears the caller's variable after disposing, so a repeated call sees null and does
        /// nothing.
        /// </summary>
        public static void Dispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                Dispose(obj);
                obj = null;
            }
        }

        public static void Dispose<T>(T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                // An exception from Dispose is logged with the object's runtime type and is not
                // rethrown.
                try
                {
                    obj.Dispose();
                }
                catch (Exception ex)
                {
                    s_Log.Error(string.Format("Exception while disposing of a {0}", obj.GetType().FullName), ex);
                }
            }
        }

        private class Disposable : IDisposable
        {
            private readonly object m_Lock = new object();
            private bool m_IsDisposed = false;

            public Action Action { get; }

            public Disposable(Action action)
            {
                Action = action;
            }

            public void Dispose()
            {
                // The flag is set under the lock, so concurrent or repeated Dispose calls run the
                // action at most once; the action itself runs outside the lock.
                lock (m_Lock)
                {
                    if (m_IsDisposed)
                        return;
                    m_IsDisposed = true;
                }
                if (Action != null)
                    Action();
            }
        }

        private class NullDisposable : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
