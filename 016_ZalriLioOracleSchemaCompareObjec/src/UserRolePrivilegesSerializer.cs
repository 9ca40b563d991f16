using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Serializable UserRolePrivilege.
    /// </summary>
    [Serializer(typeof(IPrivCollection<IRolePrivilege>))]
    [Deserializer(typeof(IPrivCollection<IRolePrivilege>), typeof(ILiveDatabase))]
    internal sealed class UserRolePrivilegesSerializer : ISerializer<IPrivCollection<IRolePrivilege>>, IDeserializer<IPrivCollection<IRolePrivilege>, ILiveDatabase>
    {
        #region IDeserializer<IPrivCollection<IRolePrivilege>,ILiveDatabase> Members

        IPrivCollection<IRolePrivilege> IDeserializer<IPrivCollection<IRolePrivilege>, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            return ReadObject(n, parent, state, filteringDataSource);
        }

        #endregion

        #region ISerializer<IPrivCollection<IRolePrivilege>>

        void ISerializer<IPrivCollection<IRolePrivilege>>.WriteObject(XmlWriter writer, IPrivCollection<IRolePrivilege> obj, SerializerState state)
        {
            WriteObject(writer, obj, state);
        }

        #endregion

        /// <summary>
        /// Writes the object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        private static void WriteObject(XmlWriter writer, IPrivCollection<IRolePrivilege> obj, SerializerState state)
        {
            // Same header layout as the other privilege serializers, so ReadHeaderAttributes can
            // parse it.
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u, state.GetObjectID(obj));

            writer.WriteStartElement("privileges");
            foreach (IRolePrivilege privilege in obj.Privileges)
            {
                writer.WriteStartElement("privilege");
                writer.WriteElementString("grantee", privilege.Grantee);
                writer.WriteElementString("role", privilege.Role);
                // Lowercased so ValueAsBoolean can parse it back; "True" as produced by
                // bool.ToString is not valid XML boolean text.
                writer.WriteElementString("adminOption", privilege.AdminOption.ToString().ToLower());
                writer.WriteElementString("common", privilege.Common.ToString().ToLower());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        /// <summary>
        /// Reads and XML representation of a collection of User Role Privileges from a stream, returning an IPrivCollection.
        /// </summary>
        /// <param name="n">Xml navigator pointing to privileges</param>
        /// <param name="parent">Database for the privileges</param>
        /// <param name="state">State of deserialization</param>
        /// <param name="filteringDataSource">Filtering data source</param>
        /// <returns>IPrivCollection for role privileges. </returns>
        private static IPrivCollection<IRolePrivilege> ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string name;
            string owner;
            int pkg;
            uint id;
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out name, out owner, out pkg, out id);

            // Returns null only when both options are set; with either one alone the role grants
            // are still read.
            if (SchemaObject.Options[Option.IgnorePermissions] && !SchemaObject.Options[Option.IncludeRolePermissions])
            {
                return null;
            }

            // The ID is registered before the children are read, so later references in the
            // snapshot resolve to this collection.
            IPrivCollection<IRolePrivilege> holder = PrivilegeBase.Create<IRolePrivilege>(owner, parent);
            state.AddObjectID(id, holder);
            DatabaseSerializer.ReadElementChildrenList<IPrivCollection<IRolePrivilege>>(n, holder, ProcessUserObjectPrivilegesElement, state, filteringDataSource);

            state.ObjectProcessed();
            return holder;
        }

        private static void ProcessUserObjectPrivilegesElement(XPathNavigator n, IPrivCollection<IRolePrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Only the "privileges" child is read; any other child of the root is ignored without
            // error.
            switch (n.Name)
            {
                case "privileges":
                    DatabaseSerializer.ReadElementChildrenList<IPrivCollection<IRolePrivilege>>(n, obj, ProcessPrivilegesElement, state, filteringDataSource);
                    break;
            }
        }

        private static void ProcessPrivilegesElement(XPathNavigator n, IPrivCollection<IRolePrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "privilege")
            {
                PrivilegeHolder holder = new PrivilegeHolder();
                DatabaseSerializer.ReadElementChildrenList<PrivilegeHolder>(n, holder, ProcessPrivilegeElement, state, filteringDataSource);

                // A privilege lacking grantee, role, adminOption or common is dropped silently.
                if (holder.IsValid)
                {
                    obj.Add(holder.Privilege);
                }
            }
        }

        private static void ProcessPrivilegeElement(XPathNavigator n, PrivilegeHolder obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // This switch must match the elements WriteObject emits; any other element name throws
            // InvalidOperationException.
            switch (n.Name)
            {
                case "grantee":
                    obj.Grantee = n.Value;
                    break;
                case "role":
                    obj.Role = n.Value;
                    break;
                case "adminOption":
                    obj.AdminOption = n.ValueAsBoolean;
                    break;
                case "common":
                    obj.Common = n.ValueAsBoolean;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        #region Nested type: PrivilegeHolder

        /// <summary>
        /// Holds the data of a role privilege while deserializing it.
        /// </summary>
        private class PrivilegeHolder
        {
            /// <summary>
            /// Gets or sets the grantee.
            /// </summary>
            /// <value>The grantee.</value>
            public string Grantee
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the role.
            /// </summary>
            /// <value>The role.</value>
            public string Role
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether [admin option].
            /// </summary>
            /// <value><c>true</c> if [admin option]; otherwise, <c>false</c>.</value>
            public bool? AdminOption
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="PrivilegeHolder"/> is common.
            /// </summary>
            /// <value><c>true</c> if common; otherwise, <c>false</c>.</value>
            public bool? Common
            {
                get;
                set;
            }

            /// <summary>
            /// Gets a value indicating whether this instance is valid.
            /// </summary>
            /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
            public bool IsValid
            {
                get
                {
                    // AdminOption and Common must both be present, so the GetValueOrDefault calls
                    // in Privilege never fall back to false.
                    return Grantee != null && Role != null && AdminOption.HasValue && Common.HasValue;
                }
            }

            /// <summary>
            /// Gets the privilege.
            /// </summary>
            /// <value>The privilege.</value>
            public RolePrivilege Privilege
            {
                get
                {
                    // The last argument is always false for privileges read from a snapshot; its
                    // meaning lies in RolePrivilege.
                    return new RolePrivilege(Grantee, Role, AdminOption.GetValueOrDefault(), Common.GetValueOrDefault(), false);
                }
            }
        }

        #endregion
    }
}
