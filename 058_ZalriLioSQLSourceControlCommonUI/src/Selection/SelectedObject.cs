/*
 * Immutable owner/name pair that records which object was selected. The name is required, but the
 * owner may be null.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Selection
{
    sealed class SelectedObject
    {
        readonly string m_Owner;
        readonly string m_Name;

        public string Owner
        {
            get { return m_Owner; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public SelectedObject(string owner, string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            m_Owner = owner;
            m_Name = name;
        }
    }
}
