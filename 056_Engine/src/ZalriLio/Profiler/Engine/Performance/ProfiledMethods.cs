/*
 * Keeps an ordered list of ProfiledMethod objects beside a hashtable from UniqueKey to the same
 * objects, so entries can be read by position or by key.
 */
using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Performance
{
    public sealed class ProfiledMethods : CollectionBase
    {
        /// <summary>
        /// Must stay in step with InnerList. Clear is redeclared so that it empties this table
        /// together with the list.
        /// </summary>
        private Hashtable keys = new Hashtable();

        public ProfiledMethods()
        {
        }

        public new void Clear()
        {
            base.Clear();
            keys.Clear();
        }

        public ProfiledMethod this[int index]
        {
            get { return (ProfiledMethod) InnerList[index]; }
        }

        public ProfiledMethod this[string uniqueKey]
        {
            // Returns null for an unknown key, because Hashtable's indexer does not throw on a
            // missing key.
            get { return (ProfiledMethod) keys[uniqueKey]; }
        }

        internal void AddIfAbsent(ProfiledMethod pm)
        {
            // A later method with a UniqueKey already present is ignored, so the first one added
            // keeps its place in the list.
            if (!keys.ContainsKey(pm.UniqueKey))
            {
                keys.Add(pm.UniqueKey, pm);
                InnerList.Add(pm);
            }
        }

        public bool Contains(string uniqueKey)
        {
            if (keys.Contains(uniqueKey))
            {
                return true;
            }
            return false;
        }
    }
}
