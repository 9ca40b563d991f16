/*
 * Contract for writing an object of type T to an XmlWriter, using shared serializer state.
 */
using System.Xml;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal interface ISerializer<in T>
    {
        void WriteObject(XmlWriter writer, T obj, SerializerState state);
    }
}
