using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Serializable UserObjectPrivileges.
    /// </summary>
    [Serializer(typeof(IUserObjectPrivileges))]
    [Deserializer(typeof(IUserObjectPrivileges), typeof(ILiveDatabase))]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Class handles serialization/deserialization of many different types")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Class handles serialization/deserialization of many different types")]
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Maintaining code style")]
    internal sealed class UserObjectPrivilegesSerializer : ISerializer<IUserObjectPrivileges>, IDeserializer<IUserObjectPrivileges, ILiveDatabase>
    {
        /// <summary>
        /// Holds the data of an object privilege while deserializing it.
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
            /// Gets or sets the owner.
            /// </summary>
            /// <value>The owner.</value>
            public string Owner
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
            /// Gets or sets the name of the sub object.
            /// </summary>
            /// <value>Name of the sub object.</value>
            public string SubObjectName
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the type of the privilege.
            /// </summary>
            /// <value>The type of the privilege.</value>
            public string PrivilegeType
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is grantable.
            /// </summary>
            /// <value><c>true</c> if this instance is grantable; otherwise, <c>false</c>.</value>
            public bool? Grantable
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether a hierarchy is supported in the privilege.
            /// </summary>
            /// <value><c>true</c> if hierarchy; otherwise, <c>false</c>.</value>
            public bool? Hierarchy
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the scripted type.
            /// </summary>
            /// <value>
            /// The scripted type.
            /// </value>
            public string ScriptedType
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the binding key.
            /// </summary>
            /// <value>The binding key.</value>
            public object BindingKey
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
                    // A privilege is kept only when every required element was read;
                    // SubObjectName, ScriptedType and BindingKey may be absent, so a snapshot
                    // without them still yields a privilege.
                    return Grantee != null && Owner != null && ObjectName != null && PrivilegeType != null && Grantable.HasValue && Hierarchy.HasValue;
                }
            }

            /// <summary>
            /// Gets the privilege.
            /// </summary>
            /// <param name="schema">Schema owning the object</param>
            /// <returns>The privilege.</returns>
            public ObjectPrivilege Privilege(string schema)
            {
                // IsValid has already guaranteed Grantable and Hierarchy are set, so
                // GetValueOrDefault never substitutes false here.
                return ObjectPrivilege.Factory(Grantee, Owner, ObjectName, SubObjectName, Grantable.GetValueOrDefault(), Hierarchy.GetValueOrDefault(), PrivilegeType, ScriptedType, schema, null, BindingKey, null);
            }
        }

        /// <summary>
        /// Writes the object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="state">The state.</param>
        private static void WriteObject(XmlWriter writer, IUserObjectPrivileges obj, SerializerState state)
        {
            // The object ID written here is what a reader registers with AddObjectID, so other
            // parts of the snapshot can refer back to this object.
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u, state.GetObjectID(obj));

            // Both lists share one element layout and differ only in the wrapping element name, so
            // the reader can parse either with the same code.
            Action<string, IEnumerable<IObjectPrivilege>> writePriv = delegate(string pName, IEnumerable<IObjectPrivilege> cData)
            {
                writer.WriteStartElement(pName);      // privileges_my or privileges_others
                foreach (IObjectPrivilege privilege in cData)
                {
                    writer.WriteStartElement("privilege");
                    writer.WriteElementString("grantee", privilege.Grantee);
                    writer.WriteElementString("owner", privilege.Owner);
                    writer.WriteElementString("objectName", privilege.ObjectName);
                    // Optional element: it is written only when present, and the reader leaves
                    // SubObjectName null when it is missing.
                    if (privilege.SubObjectName != null)
                    {
                        writer.WriteElementString("subObjectName", privilege.SubObjectName);
                    }
                    if (privilege.BindingKey != null)
                    {
                        // The binding key itself is not written; only its per-snapshot unique id
                        // is, and the reader turns it back into a key through the deserializer
                        // state.
                        writer.WriteElementString("bKeyId", state.GetBindingKeyUniqueId(privilege.BindingKey).ToString());
                    }
                    writer.WriteElementString("privilegeType", SKE<ObjectPrivilegeType>.GetNameForType(privilege.PrivilegeType));
                    // Lowercased so the text is "true" or "false", the form that
                    // XPathNavigator.ValueAsBoolean accepts on reading; "True" would fail to
                    // parse.
                    writer.WriteElementString("grantable", privilege.Grantable.ToString().ToLower());
                    writer.WriteElementString("hierarchy", privilege.Hierarchy.ToString().ToLower());
                    writer.WriteElementString("scriptedType", privilege.GetScriptedType());

                    writer.WriteEndElement();     // privilege
                }
                writer.WriteEndElement();         // privileges_my or privileges_others
            };

            // Order matters to the reader only as far as the element names go; each block is
            // processed by name, not by position.
            writePriv("privileges_my", obj.MyPrivileges);
            writePriv("privileges_others", obj.OthersPrivileges);

            // Write and read each call ObjectProcessed once per object, keeping the progress
            // counts of both directions in step.
            state.ObjectProcessed();
        }

        /// <summary>
        /// Reads the object.
        /// </summary>
        /// <param name="n">The n.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="state">The state.</param>
        /// <param name="filteringDataSource">The filteringDataSource.</param>
        /// <returns>The user object privileges, or null when they are skipped or ignored.</returns>
        private UserObjectPrivileges ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string name;
            string owner;
            int pkg;
            uint id;

            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out name, out owner, out pkg, out id);

            // Skipping is checked before the object ID is registered, so a skipped object leaves
            // nothing in the state and the caller receives null.
            if (filteringDataSource != null && filteringDataSource.IsSkipped(n.Name.ToLower(), owner))
            {
                return null;
            }
            // Object privileges are dropped entirely under this option alone, unlike the program
            // unit and role readers, which need a second option as well.
            if (SchemaObject.Options[Option.IgnorePermissions])
            {
                return null;
            }

            // The ID is registered before the children are read, so references resolved while
            // reading them can already find this object.
            UserObjectPrivileges holder = new UserObjectPrivileges(name, owner, parent);
            state.AddObjectID(id, holder);

            DatabaseSerializer.ReadElementChildrenList<UserObjectPrivileges>(n, holder, ProcessUserObjectPrivilegesElement, state, filteringDataSource);

            state.ObjectProcessed();
            return holder;
        }

        private static void ProcessUserObjectPrivilegesElement(XPathNavigator n, UserObjectPrivileges obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Every child element is handed to ProcessPrivilegesElement whatever its name, so
            // privileges_my and privileges_others both flow into the same TryAddPrivilege call.
            DatabaseSerializer.ReadElementChildrenList<UserObjectPrivileges>(n, obj, ProcessPrivilegesElement, state, filteringDataSource);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Single function does not do that much. Dependency on classes this significant")]
        private static void ProcessPrivilegesElement(XPathNavigator n, UserObjectPrivileges obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "privilege")
            {
                PrivilegeHolder holder = new PrivilegeHolder();
                DatabaseSerializer.ReadElementChildrenList<PrivilegeHolder>(n, holder, ProcessPrivilegeElement, state, filteringDataSource);

                // An incomplete privilege element is dropped silently rather than raising an
                // error.
                if (holder.IsValid)
                {
                    ObjectPrivilege privilage = holder.Privilege(obj.Schema);
                    // Column-level grants are dropped on reading, so they never reach the
                    // comparison even when the snapshot holds them.
                    if (privilage.PrivilegeTargetType != EOPrType.Error)
                    {
                        obj.TryAddPrivilege(privilage);
                    }
                }
            }
        }

        private static void ProcessPrivilegeElement(XPathNavigator n, PrivilegeHolder obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Unknown child elements are ignored here, whereas the program unit and role readers
            // throw on them.
            switch (n.Name)
            {
                case "grantee":
                    obj.Grantee = n.Value;
                    break;
                case "owner":
                    obj.Owner = n.Value;
                    break;
                case "objectName":
                    obj.ObjectName = n.Value;
                    break;
                case "subObjectName":
                    obj.SubObjectName = n.Value;
                    break;
                case "privilegeType":
                    obj.PrivilegeType = n.Value;
                    break;
                case "grantable":
                    // ValueAsBoolean throws a FormatException on text other than the XML boolean
                    // forms, which aborts reading this snapshot.
                    obj.Grantable = n.ValueAsBoolean;
                    break;
                case "hierarchy":
                    obj.Hierarchy = n.ValueAsBoolean;
                    break;
                case "scriptedType":
                    obj.ScriptedType = n.Value;
                    break;
                case "bKeyId":
                    // Resolves the id written from GetBindingKeyUniqueId; ValueAsInt throws when
                    // the text is not an integer.
                    obj.BindingKey = state.GetBindingKey(n.ValueAsInt);
                    break;
            }
        }

        #region IDeserializer<IUserObjectPrivileges,ILiveDatabase> Members

        IUserObjectPrivileges IDeserializer<IUserObjectPrivileges, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            return ReadObject(n, parent, state, filteringDataSource);
        }

        #endregion

        #region ISerializer<IUserObjectPrivileges> Members

        void ISerializer<IUserObjectPrivileges>.WriteObject(XmlWriter writer, IUserObjectPrivileges obj, SerializerState state)
        {
            WriteObject(writer, obj, state);
        }

        #endregion
    }
}
