/*
 * Dispatches link clicks to registered handlers. A URI on the callback host names an action in its
 * path and an optional tag in its query. Tags issued by GetTagForObject map back to stored objects
 * until ForgetTag removes them, and all dictionary access goes through one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    public class LinkActionRouter
    {
        private const string ActionCallbackHost = "internal-action.example";
        private readonly Dictionary<string, Action<object>> m_Handlers = new Dictionary<string, Action<object>>();
        private readonly Dictionary<string, object> m_Tags = new Dictionary<string, object>();
        private readonly object m_BigLock = new object();

        public void RegisterAction(string link, Action<object> handler)
        {
            // An empty link also raises ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(link))
                throw new ArgumentNullException("link");

            if (handler == null)
                throw new ArgumentNullException("handler");

            lock (m_BigLock)
            {
                // Dictionary.Add throws ArgumentException if the link is already registered, so
                // each action can have only one handler.
                m_Handlers.Add(link, handler);
            }
        }

        public bool RouteAction(Uri uri)
        {
            if (uri.Host == ActionCallbackHost)
            {
                // For example, path /open with query ?ab12 gives action "open" and tag "ab12". The
                // handler receives the stored object if ab12 was issued by GetTagForObject,
                // otherwise the string itself; with no query it receives an empty string.
                var action = uri.AbsolutePath.Substring(1);
                var tag = !string.IsNullOrEmpty(uri.Query) ? uri.Query.Substring(1) : "";
                Action<object> handler;
                object tagObject;
                lock (m_BigLock)
                {
                    if (!m_Handlers.Keys.Contains(action))
                        throw new InvalidOperationException("Tried to route action with no registered handler\r\n Actual " + action);
                    handler = m_Handlers[action];
                    tagObject = m_Tags.ContainsKey(tag) ? m_Tags[tag] : tag;
                }
                // Runs after the lock is released, so other threads can register or tag while a
                // handler runs.
                handler(tagObject);
                return true;
            }
            return false;
        }

        public string GetTagForObject(object obj)
        {
            lock (m_BigLock)
            {
                // Each call creates a new GUID, so tagging the same object twice gives two tags,
                // and each needs its own ForgetTag.
                var tag = Guid.NewGuid().ToString();
                m_Tags.Add(tag, obj);
                return tag;
            }
        }

        public void ForgetTag(string tag)
        {
            lock (m_BigLock)
            {
                // An unknown tag throws KeyNotFoundException here. A stored IDisposable is
                // disposed before its entry is removed.
                var disposable = m_Tags[tag] as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                if (!m_Tags.Remove(tag))
                    throw new InvalidOperationException("Lock violation detected: we just observed this item being in the collection");
            }
        }
    }
}
