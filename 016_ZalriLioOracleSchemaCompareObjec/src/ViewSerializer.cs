using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Writes a view with its query, options, subquery restriction, columns and constraints;
    /// reads it back under the database (the query goes to the database's view text store).
    /// </summary>
    [Serializer(typeof(IView))]
    [Deserializer(typeof(IView), typeof(ILiveDatabase))]
    internal sealed class ViewSerializer : ISerializer<IView>, IDeserializer<IView, ILiveDatabase>
    {
        public void WriteObject(XmlWriter writer, IView obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1u, state.GetObjectID(obj));
            XmlUtils.WriteString(writer, "query", obj.Query);
            XmlUtils.WriteString(writer, "comment", obj.Comment);
            writer.WriteElementString("valid", obj.Valid.ToString().ToLower());
            writer.WriteElementString("editionable", obj.Editionable.ToString().ToLower());
            writer.WriteElementString("editioning", obj.Editioning.ToString().ToLower());
            writer.WriteElementString("bequeath", obj.Bequeath.ToString());
            XmlUtils.WriteString(writer, "objectIdentifier", obj.ObjectIdentifier);
            XmlUtils.WriteString(writer, "type", obj.Type);
            XmlUtils.WriteString(writer, "typeOwner", obj.TypeOwner);
            XmlUtils.WriteString(writer, "superViewName", obj.SuperViewName);
            if (obj.SubQueryRestriction != null)
            {
                writer.WriteStartElement("subQueryRestriction");
                writer.WriteAttributeString("name", obj.SubQueryRestriction.Name);
                writer.WriteAttributeString("type", obj.SubQueryRestriction.ViewConstraintType.ToString());
                writer.WriteEndElement();
            }

            writer.WriteStartElement("columns");
            DatabaseSerializer.Write(writer, obj.Columns, state);
            writer.WriteEndElement();

            writer.WriteStartElement("indexConstraints");
            DatabaseSerializer.Write(writer, obj.IndexConstraints, state);
            writer.WriteEndElement();

            writer.WriteStartElement("foreignKeyConstraints");
            DatabaseSerializer.Write(writer, obj.ForeignKeyConstraints, state);
            writer.WriteEndElement();

            writer.WriteStartElement("checkConstraints");
            DatabaseSerializer.Write(writer, obj.CheckConstraints, state);
            writer.WriteEndElement();

            state.ObjectProcessed();
        }

        public IView ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out string schema, out string name, out int version, out uint objectId);
            var view = new View(schema, name, parent);
            // Registered before the children are read, so constraints can refer back to it.
            state.AddObjectID(objectId, view);
            DatabaseSerializer.ReadElementChildrenList(n, view, ProcessViewElement, state, filteringDataSource);
            state.ObjectProcessed();
            return view;
        }

        private static void ProcessViewElement(XPathNavigator n, View v, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "query":
                    v.QueryID = v.Database.ViewTextStore.AddText(XmlUtils.ReadString(n));
                    break;
                case "comment":
                    v.Comment = XmlUtils.ReadString(n);
                    break;
                case "valid":
                    v.Valid = n.ValueAsBoolean;
                    break;
                case "editionable":
                    v.Editionable = n.ValueAsBoolean;
                    break;
                case "editioning":
                    v.Editioning = n.ValueAsBoolean;
                    break;
                case "bequeath":
                    v.Bequeath = (ViewBequeathMode)Enum.Parse(typeof(ViewBequeathMode), n.Value, true);
                    break;
                case "objectIdentifier":
                    v.ObjectIdentifier = XmlUtils.ReadString(n);
                    break;
                case "type":
                    v.Type = XmlUtils.ReadString(n);
                    break;
                case "typeOwner":
                    v.TypeOwner = XmlUtils.ReadString(n);
                    break;
                case "superViewName":
                    v.SuperViewName = XmlUtils.ReadString(n);
                    break;
                case "subQueryRestriction":
                    v.SubQueryRestriction = new ViewConstraint(v, DatabaseSerializer.ReadAttribute(n, "name"))
                    {
                        ViewConstraintType = (ViewConstraintType)Enum.Parse(typeof(ViewConstraintType), DatabaseSerializer.ReadAttribute(n, "type"), true)
                    };
                    break;
                case "columns":
                    DatabaseSerializer.ReadCollection<IColumn, TableObject>(n, v, v.Columns, state, filteringDataSource);
                    break;
                case "indexConstraints":
                    DatabaseSerializer.ReadCollection<IIndexConstraint, IHasConstraints>(n, v, v.IndexConstraints, state, filteringDataSource);
                    break;
                case "foreignKeyConstraints":
                    DatabaseSerializer.ReadCollection<IForeignKeyConstraint, IHasConstraints>(n, v, v.ForeignKeyConstraints, state, filteringDataSource);
                    break;
                case "checkConstraints":
                    DatabaseSerializer.ReadCollection<ICheckConstraint, IHasConstraints>(n, v, v.CheckConstraints, state, filteringDataSource);
                    break;
            }
        }
    }
}
