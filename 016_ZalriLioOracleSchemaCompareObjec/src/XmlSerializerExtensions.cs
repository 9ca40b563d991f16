using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// The header and child-list helpers of DatabaseSerializer, in the extension form the newer
    /// serializers (foreign key, index, index constraint, ILM policy) call.
    /// </summary>
    static class XmlSerializerExtensions
    {
        public static void WriteHeaderAttributes(this XmlWriter writer, string name, uint version)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, name, version);
        }

        public static void WriteHeaderAttributes(this XmlWriter writer, ISchemaObject obj, uint version, uint objectID)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, obj, version, objectID);
        }

        public static void ReadHeaderAttributes(this XPathNavigator n, out string schema, out string name, out int version)
        {
            DatabaseSerializer.ReadHeaderAttributes(n, out schema, out name, out version);
        }

        public static void ReadHeaderAttributes(this XPathNavigator n, out string schema, out string name, out int version, out uint objectID)
        {
            DatabaseSerializer.ReadHeaderAttributes(n, out schema, out name, out version, out objectID);
        }

        public static void ReadElementChildrenList<TState>(this IXPathNavigable n, TState state, Action<XPathNavigator, TState, DeserializerState, IFilteringDataSource> action, DeserializerState serState, IFilteringDataSource filteringDataSource)
        {
            DatabaseSerializer.ReadElementChildrenList(n, state, action, serState, filteringDataSource);
        }
    }
}
