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
    /// A user's system privileges, written and read as the role privileges are: the privilege
    /// by its Oracle name (or the unparsed text the database gave).
    /// </summary>
    [Serializer(typeof(IPrivCollection<ISystemPrivilege>))]
    [Deserializer(typeof(IPrivCollection<ISystemPrivilege>), typeof(ILiveDatabase))]
    internal sealed class UserSystemPrivilegesSerializer : ISerializer<IPrivCollection<ISystemPrivilege>>, IDeserializer<IPrivCollection<ISystemPrivilege>, ILiveDatabase>
    {
        public void WriteObject(XmlWriter writer, IPrivCollection<ISystemPrivilege> obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u, state.GetObjectID(obj));

            writer.WriteStartElement("privileges");
            foreach (ISystemPrivilege privilege in obj.Privileges)
            {
                writer.WriteStartElement("privilege");
                writer.WriteElementString("grantee", privilege.Grantee);
                writer.WriteElementString("privilege", privilege.PrivilegeType == SystemPrivilegeType.Error
                    ? privilege.UnknownPrivilegeType
                    : SKE<SystemPrivilegeType>.GetNameForType(privilege.PrivilegeType));
                writer.WriteElementString("adminOption", privilege.AdminOption.ToString().ToLower());
                writer.WriteElementString("common", privilege.Common.ToString().ToLower());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        public IPrivCollection<ISystemPrivilege> ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out string name, out string owner, out int version, out uint id);

            // As the live factory: system privileges are left out under IgnorePermissions
            // unless they are asked for.
            if (SchemaObject.Options[Option.IgnorePermissions] && !SchemaObject.Options[Option.IncludeSystemPermissions])
            {
                return null;
            }

            IPrivCollection<ISystemPrivilege> holder = PrivilegeBase.Create<ISystemPrivilege>(owner, parent);
            state.AddObjectID(id, holder);
            DatabaseSerializer.ReadElementChildrenList(n, holder, ProcessElement, state, filteringDataSource);
            state.ObjectProcessed();
            return holder;
        }

        private static void ProcessElement(XPathNavigator n, IPrivCollection<ISystemPrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name == "privileges")
                DatabaseSerializer.ReadElementChildrenList(n, obj, ProcessPrivilegesElement, state, filteringDataSource);
        }

        private static void ProcessPrivilegesElement(XPathNavigator n, IPrivCollection<ISystemPrivilege> obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name != "privilege")
                return;
            var nav = n.CreateNavigator();
            string grantee = nav.SelectSingleNode("grantee")?.Value;
            string privilege = nav.SelectSingleNode("privilege")?.Value;
            var adminOption = nav.SelectSingleNode("adminOption");
            var common = nav.SelectSingleNode("common");
            // A privilege lacking one of its four elements is dropped, as the role reader does.
            if (grantee != null && privilege != null && adminOption != null && common != null)
                obj.Add(new SystemPrivilege(grantee, privilege, adminOption.ValueAsBoolean, common.ValueAsBoolean));
        }
    }
}
