using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Writes and reads the program unit privileges granted to a user as a "privileges" element
    /// holding one "privilege" element per grant.
    /// </summary>
    [Serializer(typeof(IPrivCollection<IProgUnitPrivilege>))]
    [Deserializer(typeof(IPrivCollection<IProgUnitPrivilege>), typeof(ILiveDatabase))]
    internal sealed class UserProgUnitPrivilegesSerializer : ISerializer<IPrivCollection<IProgUnitPrivilege>>, IDeserializer<IPrivCollection<IProgUnitPrivilege>, ILiveDatabase>
    {
        #region IDeserializer<IPrivCollection<IProgUnitPrivilege>,ILiveDatabase> Members

        IPrivCollection<IProgUnitPrivilege> IDeserializer<IPrivCollection<IProgUnitPrivilege>, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            return ReadObject(n, parent, state, filteringDataSource);
        }

        #endregion

        #region ISerializer<IPrivCollection<IProgUnitPrivilege>>

        void ISerializer<IPrivCollection<IProgUnitPrivilege>>.WriteObject(XmlWriter writer, IPrivCollection<IProgUnitPrivilege> obj, SerializerState state)
        {
            WriteObject(writer, obj, state);
        }

        #endregion

        #region IDeserializer<IPrivCollection<IProgUnitPrivilege>,ILiveDatabase> Members

        /// <summary>
        /// Reads and XML representation of a collection of Program Unit Privileges from a stream, returning an IPrivCollection.
        /// </summary>
        /// <param name="n">Xml navigator pointing to privileges</param>
        /// <param name="parent">Database for the privileges</param>
        /// <param name="state">State of deserialization</param>
        /// <param name="filteringDataSource">Filtering data source</param>
        /// <returns>IPrivCollection for program unit privileges. </returns>
        private static IPrivCollection<IProgUnitPrivilege> ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string name;
            string owner;
            int pkg;
            uint id;
            // The header is read before the ignore check, so the navigator is consumed the same
            // way whether or not the result is discarded.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out name, out owner, out pkg, out id);

            // Returns null only when both options are set; with either one alone the program unit
            // privileges are still read.
            if (SchemaObject.Options[Option.IgnorePermissions] && !SchemaObject.Options[Option.IncludeProgUnitPermissions])
            {
                return null;
            }

            // The collection is keyed by the owner from the header; the header name is read but
            // not used.
            IPrivCollection<IProgUnitPrivilege> holder = PrivilegeBase.Create<IProgUnitPrivilege>(owner, parent);
            state.AddObjectID(id, holder);
            DatabaseSerializer.ReadElementChildrenList<IPrivCollection<IProgUnitPrivilege>>(n, holder, ProcessUserObjectPrivilegesElement, state, filteringDataSource);

            state.ObjectProcessed();
            return holder;
        }

        #endregion

        /// <summary>
        /// Processes the user object privileges element.
        /// </summary>
        /// <param name="n">The n.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        /// <param name="filteringDataSource">The filteringDataSource.</param>
        private static void ProcessUserObjectPrivilegesElement(XPathNavigator n, IPrivCollection<IProgUnitPrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Only the "privileges" child is descended into; any other child of the root is passed
            // over without error.
            switch (n.Name)
            {
                case "privileges":
                    DatabaseSerializer.ReadElementChildrenList<IPrivCollection<IProgUnitPrivilege>>(n, obj, ProcessPrivilegesElement, state, filteringDataSource);
                    break;
            }
        }

        /// <summary>
        /// Processes the privileges element.
        /// </summary>
        /// <param name="n">The n.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        /// <param name="filteringDataSource">The filteringDataSource.</param>
        private static void ProcessPrivilegesElement(XPathNavigator n, IPrivCollection<IProgUnitPrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "privilege")
            {                
                PrivilegeHolder holder = new PrivilegeHolder();
                DatabaseSerializer.ReadElementChildrenList<PrivilegeHolder>(n, holder, ProcessPrivilegeElement, state, filteringDataSource);

                // Incomplete privilege elements are dropped silently; unknown child elements, by
                // contrast, raise an exception in ProcessPrivilegeElement.
                if (holder.IsValid)
                {
                    obj.Add(holder.Privilege);
                }
            }
        }

        /// <summary>
        /// Writes the object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        private static void WriteObject(XmlWriter writer, IPrivCollection<IProgUnitPrivilege> obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u, state.GetObjectID(obj));

            writer.WriteStartElement("privileges");
            foreach (IProgUnitPrivilege privilege in obj.Privileges)
            {
                writer.WriteStartElement("privilege");
                writer.WriteElementString("role", privilege.Role);
                writer.WriteElementString("owner", privilege.Owner);
                writer.WriteElementString("objectName", privilege.ObjectName);
                // Written as the type name so that GetTypeFromString can map it back on reading.
                writer.WriteElementString("privilegeType", SKE<ProgUnitPrivilegeType>.GetNameForType(privilege.PrivilegeType));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        /// <summary>
        /// Processes a single element of a privilege.
        /// </summary>
        /// <param name="n">The n.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        /// <param name="filteringDataSource">The filteringDataSource.</param>
        private static void ProcessPrivilegeElement(XPathNavigator n, PrivilegeHolder obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // This switch must list every element WriteObject emits; an element written but
            // missing here makes reading throw InvalidOperationException.
            switch (n.Name)
            {
                case "role":
                    obj.Role = n.Value;
                    break;
                case "owner":
                    obj.Owner = n.Value;
                    break;
                case "objectName":
                    obj.ObjectName = n.Value;
                    break;
                case "privilegeType":
                    // Converted while reading, so PrivilegeType holds a value only when the text
                    // maps to a known type.
                    obj.PrivilegeType = SKE<ProgUnitPrivilegeType>.GetTypeFromString(n.Value);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        #region Nested type: PrivilegeHolder

        /// <summary>
        /// Holds the data of a program unit privilege while deserializing it.
        /// </summary>
        private class PrivilegeHolder
        {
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
            /// Gets or sets the type of the privilege.
            /// </summary>
            /// <value>The type of the privilege.</value>
            public ProgUnitPrivilegeType? PrivilegeType
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the name of the object.
            /// </summary>
            /// <value>The name of the object.</value>
            public string ObjectName
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the owner.
            /// </summary>
            /// <value>The owner.</value>
            public string Owner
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
                    // All four fields are required; Privilege reads PrivilegeType.Value directly
                    // and relies on this check having passed first.
                    return Role != null && ObjectName != null && Owner != null && PrivilegeType.HasValue;
                }
            }

            /// <summary>
            /// Gets the privilege.
            /// </summary>
            /// <value>The privilege.</value>
            public ProgUnitPrivilege Privilege
            {
                get
                {
                    return new ProgUnitPrivilege(Role, Owner, ObjectName, PrivilegeType.Value);
                }
            }
        }

        #endregion
    }
}
