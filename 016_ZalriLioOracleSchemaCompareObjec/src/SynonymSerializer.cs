/*
 * Converts a synonym to and from XML for schema comparison. Writing emits the shared header at
 * version 1 with an object ID from the serializer state, then the target name, target schema, an
 * optional database link and the editionable flag. Reading rebuilds the header, registers a new
 * Synonym under its ID, and passes ProcessSynonymElement as the callback that maps recognised
 * child elements onto the object.
 */
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    using System.Xml;
    using System.Xml.XPath;

    using ObjectModel.DatabaseObjects;

    [Serializer(typeof(ISynonym))]
    [Deserializer(typeof(ISynonym), typeof(ILiveDatabase))]
    internal sealed class SynonymSerializer : ISerializer<ISynonym>, IDeserializer<ISynonym, ILiveDatabase>
    {
        void ISerializer<ISynonym>.WriteObject(XmlWriter writer, ISynonym obj, SerializerState state)
        {
            WriteObject(writer, obj, state);
        }

        ISynonym IDeserializer<ISynonym, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            return ReadObject(n, parent, state, filteringDataSource);
        }

        private static void WriteObject(XmlWriter writer, ISynonym obj, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1, state.GetObjectID(obj));
            writer.WriteElementString("targetName", obj.TargetName);
            writer.WriteElementString("targetSchema", obj.TargetSchema);
            // A null link writes no element, so on read the property is left as the Synonym
            // constructor set it.
            if (obj.DatabaseLink != null)
            {
                writer.WriteElementString("databaseLink", obj.DatabaseLink);
            }
            // bool.ToString gives "True" or "False"; lowercasing yields the xs:boolean form that
            // ValueAsBoolean accepts when the value is read back.
            writer.WriteElementString("editionable", obj.Editionable.ToString().ToLower());
            // Called once per synonym written, as ReadObject does once per synonym read.
            state.ObjectProcessed();
        }

        private static Synonym ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            string schemaname;
            string name;
            int version;
            uint objectID;
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out schemaname, out name, out version, out objectID);

            var obj = new Synonym(schemaname, name, parent);
            // The ID from the header is mapped to this instance before any child element is read.
            state.AddObjectID(objectID, obj);

            DatabaseSerializer.ReadElementChildrenList(n, obj, ProcessSynonymElement, state, filteringDataSource);
            state.ObjectProcessed();
            return obj;
        }

        private static void ProcessSynonymElement(IXPathNavigable n, Synonym obj, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            var navigator = (XPathNavigator)n;
            // Unrecognised element names fall through the switch and are ignored.
            switch (navigator.Name)
            {
                case "targetName":
                    obj.TargetName = navigator.Value;
                    break;
                case "targetSchema":
                    obj.TargetSchema = navigator.Value;
                    break;
                case "databaseLink":
                    obj.DatabaseLink = navigator.Value;
                    break;
                case "editionable":
                    obj.Editionable = navigator.ValueAsBoolean;
                    break;
            }
        }
    }
}
