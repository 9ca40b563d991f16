using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Collection of permission statements
    /// </summary>
    public sealed class PermissionsCollection : IEnumerable<Permissions>
    {
        /// <summary>
        /// Create a new collection
        /// </summary>
        internal PermissionsCollection()
        {
            // The set gives fast duplicate checks while the list keeps insertion order for
            // enumeration; both must always hold the same items.
            m_Members = new HashSet<Permissions>();
            m_PermissionsList = new List<Permissions>();
        }

        /// <summary>
        /// Add an item to the collection if it doesn't already exist
        /// </summary>
        /// <param name="value">permission to add to the collection</param>
        public void Add(Permissions value)
        {
            // Duplicates are decided by the equality and hash code of Permissions, and a repeated
            // add is ignored without error.
            if (m_Members.Contains(value)) return;
            m_Members.Add(value);
            m_PermissionsList.Add(value);
        }

        /// <summary>
        /// Used as part of formation of the collection only - see Permission.TaskToPermissions()
        /// </summary>
        /// <param name="value">permission to add as long as it doesn't already exist</param>
        internal void AddIfNotExists(Permissions value)
        {
            if (!m_Members.Contains(value))
                Add(value);
        }

        /// <summary>
        /// Remove an item from the list - and if it doesn't exist no extra action needed
        /// </summary>
        /// <param name="value">collection to remove</param>
        /// <returns>True if the item is successfully removed; otherwise, false.
        /// This method also returns false if permissions was not found in the original list/></returns>
        public bool Remove(Permissions value)
        {
            // The set check avoids a linear search of the list for items that are absent.
            if (!m_Members.Contains(value)) return false;
            m_Members.Remove(value);
            return m_PermissionsList.Remove(value);
        }

        #region IEnumerable<Permissions> Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Enumerate the items in this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Permissions> GetEnumerator()
        {
            // Enumeration follows the list, so items come back in the order they were first added.
            return m_PermissionsList.GetEnumerator();
        }

        #endregion

        //private members
        private readonly HashSet<Permissions> m_Members;
        private readonly List<Permissions> m_PermissionsList;
    }
}
