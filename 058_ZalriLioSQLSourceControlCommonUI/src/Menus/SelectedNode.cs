/*
 * Describes a node selected for a context menu: its database, the object types under it, whether
 * it is linked, and a user name. Schema and Name are set after construction, and the node counts
 * as a single database object only when both are non-empty. IsLinked also stays writable after
 * construction.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus
{
    public sealed class SelectedNode
    {
        private readonly DatabaseId m_DatabaseId;
        private readonly IEnumerable<ObjectType> m_ObjectTypes;
        private bool m_IsLinked;
        private readonly string m_Username;
        private string m_Schema;
        private string m_Name;
        public SelectedNode(DatabaseId databaseId, IEnumerable<ObjectType> objectTypes, bool isLinked, string username)
        {
            // Only the id and the type list are required; username may be null and is stored as
            // given.
            if (databaseId == null) throw new ArgumentNullException("databaseId");
            if (objectTypes == null) throw new ArgumentNullException("objectTypes");

            m_DatabaseId = databaseId;
            m_ObjectTypes = objectTypes;
            IsLinked = isLinked;
            m_Username = username;
        }

        public DatabaseId DatabaseId { get { return m_DatabaseId; } }
        public IEnumerable<ObjectType> ObjectTypes { get { return m_ObjectTypes; } }
        public bool IsLinked { get { return m_IsLinked; } set { m_IsLinked = value; } }
        /// <summary>
        /// For example, Schema "dbo" with a null Name gives false, because both values must be
        /// non-null and non-empty.
        /// </summary>
        public bool IsDatabaseObject { get { return !String.IsNullOrEmpty(Schema) && !String.IsNullOrEmpty(Name); } }
        public string Schema { get { return m_Schema; } set { m_Schema = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Username { get { return m_Username; } }
    }
}
