/*
 * Contract for building an object of type T from an XML node, given its parent and shared
 * deserializer state.
 */
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal interface IDeserializer<out T, in TParent>
    {
        T ReadObject(XPathNavigator n, TParent parent, DeserializerState state, IFilteringDataSource filteringDataSource);
    }
}
