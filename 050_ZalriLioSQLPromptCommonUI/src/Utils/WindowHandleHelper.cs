using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Core.Interop;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Written from WindowHooks: every descendant window of a window.
    /// </summary>
    public static class WindowHandleHelper
    {
        public static List<IntPtr> GetAllChildHandles(IntPtr hWnd)
        {
            var children = new List<IntPtr>();
            Native.EnumChildWindows(hWnd, (child, _) => { children.Add(child); return true; }, IntPtr.Zero);
            return children;
        }
    }

    /// <summary>
    /// Written from WindowHooks: a dictionary that can also be looked up by value.
    /// </summary>
    public sealed class TwoWayDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _byKey = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> _byValue = new Dictionary<TValue, TKey>();

        public TValue this[TKey key]
        {
            set
            {
                RemoveKey(key);
                _byKey[key] = value;
                _byValue[value] = key;
            }
        }

        public bool ContainsKey(TKey key) => _byKey.ContainsKey(key);

        public void RemoveKey(TKey key)
        {
            if (_byKey.TryGetValue(key, out var value))
            {
                _byKey.Remove(key);
                _byValue.Remove(value);
            }
        }
    }
}
