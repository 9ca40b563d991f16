/*
 * Turns a table's log group into XML and back. WriteObject writes a header, then the logGroupType
 * and always elements, an optional userLogGroupColumns list and a systemName element. ReadObject
 * reads the header and builds a LogGroup under the given Table.
 * DatabaseSerializer.ReadElementChildrenList then feeds each child element to ProcessIdxElement,
 * and the finished object is made read-only. Column entries are handled one level deeper by
 * ProcessColumnElement, and any element name outside the expected set raises a format exception.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof (ILogGroup))]
    [Deserializer(typeof (ILogGroup), typeof (Table))]
    internal sealed class LogGroupSerializer : ISerializer<ILogGroup>, IDeserializer<ILogGroup, Table>
    {
        public void WriteObject(XmlWriter writer, ILogGroup obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj.Name, 1u);

            writer.WriteElementString("logGroupType", obj.LogGroupType.ToString());
            // Booleans are lowercased because bool.ToString gives "True", while
            // XPathNavigator.ValueAsBoolean on the read side accepts only the XML Schema forms
            // such as "true" and "false".
            writer.WriteElementString("always", obj.Always.ToString().ToLower());

            // A null column list writes no element at all, and the reader then creates no list,
            // because it assigns one only when userLogGroupColumns appears.
            if (obj.UserLogGroupColumns != null)
            {
                writer.WriteStartElement("userLogGroupColumns");

                // Each pair becomes a column element whose text is the column name and whose noLog
                // attribute carries the flag, e.g. ("COL1", true) gives <column
                // noLog="true">COL1</column>.
                foreach (Tuple<string, bool> c in obj.UserLogGroupColumns)
                {
                    writer.WriteStartElement("column");
                    writer.WriteAttributeString("noLog", c.Item2.ToString().ToLower());
                    writer.WriteValue(c.Item1);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteElementString("systemName", obj.SystemName.ToString().ToLower());
        }

        public ILogGroup ReadObject(XPathNavigator n, Table parent, DeserializerState state,
                                    IFilteringDataSource filteringDataSource)
        {
            string logGroupName;
            string name;
            int version;

            DatabaseSerializer.ReadHeaderAttributes(n, out logGroupName, out name, out version);

            var logGroup = new LogGroup(parent, name);
            DatabaseSerializer.ReadElementChildrenList<LogGroup>(n, logGroup, ProcessIdxElement, state,
                                                                 filteringDataSource);
            // Freezing happens only after every child element has been applied, because
            // ProcessIdxElement sets properties on the object.
            logGroup.MakeReadOnly();
            return logGroup;
        }

        private static void ProcessIdxElement(XPathNavigator n, LogGroup c, DeserializerState state,
                                              IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "logGroupType":
                    // Parsing ignores case, so the unlowered ToString name from the writer is
                    // accepted. An unknown name makes Enum.Parse throw, which ends the read.
                    c.LogGroupType = (LogGroupType) Enum.Parse(typeof (LogGroupType), n.Value, true);
                    break;

                case "always":
                    c.Always = n.ValueAsBoolean;
                    break;

                case "userLogGroupColumns":
                    c.UserLogGroupColumns = new List<Tuple<string, bool>>();
                    DatabaseSerializer.ReadElementChildrenList(n, c.UserLogGroupColumns, ProcessColumnElement,
                                                               state, filteringDataSource);
                    break;

                case "systemName":
                    c.SystemName = n.ValueAsBoolean;
                    break;

                default:
                    throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name +
                                             " but expected one of logGroupType,always,userLogGroupColumns,systemName");
            }
        }

        private static void ProcessColumnElement(XPathNavigator n, ICollection<Tuple<string, bool>> cols,
                                                 DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (n.Name != "column")
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name + " but expected column");

            // The element text is captured before moving to the attribute, because after
            // MoveToAttribute the navigator's Value is the attribute value, not the column name.
            string c = n.Value;
            if (!n.MoveToAttribute("noLog", ""))
                throw DatabaseSerializer.XmlFormatException("Expected column to contain noLog attribute");

            bool noLog = n.ValueAsBoolean;
            cols.Add(new Tuple<string, bool>(c, noLog));
        }
    }
}
