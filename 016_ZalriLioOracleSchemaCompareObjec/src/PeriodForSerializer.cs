/*
 * Writes a table's period definition as elements for name, start, end and a boolean flag, and
 * rebuilds it under its parent Table by sending each child element to a setter. Unlike the other
 * serializers here, it writes no object ID, does no skip check of its own and registers nothing
 * with the state.
 */
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System.Xml;
using System.Xml.XPath;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Serializer for the PeriodFor class.
	/// </summary>
	[Serializer(typeof(IPeriodFor)), Deserializer(typeof(IPeriodFor), typeof(Table))]
	internal sealed class PeriodForSerializer : ISerializer<IPeriodFor>, IDeserializer<IPeriodFor, Table>
	{
        /// <inheritdoc />
        public void WriteObject(XmlWriter writer, IPeriodFor obj, SerializerState state)
		{
			// The header holds only the name and format version 1.
			DatabaseSerializer.WriteHeaderAttributes(writer, obj.Name, 1);
			writer.WriteElementString("name", obj.Name);
			writer.WriteElementString("periodStart", obj.PeriodStart);
			writer.WriteElementString("periodEnd", obj.PeriodEnd);
			writer.WriteElementString("flags", obj.Flags.ToString().ToLower());
		}

		[NormalFlow]
		public IPeriodFor ReadObject(XPathNavigator n, Table parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// Every header value is discarded; the name is taken from the name child element
			// instead.
			DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out _, out _, out _, out _);

			var tc = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PeriodFor(parent);

			DatabaseSerializer.ReadElementChildrenList<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PeriodFor>(n, tc, ProcessColumnElement, state, filteringDataSource);

			state.ObjectProcessed();

			return tc;
		}

		[NormalFlow]
		private static void ProcessColumnElement(XPathNavigator n, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PeriodFor c, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// Unknown elements are ignored; flags is written lowercased so that ValueAsBoolean can
			// parse it here.
			switch (n.Name)
			{
				case "name":
					c.Name = XmlUtils.ReadString(n);
					break;
				
				case "periodStart":
                    c.PeriodStart = XmlUtils.ReadString(n);
                    break;
				
				case "periodEnd":
                    c.PeriodEnd = XmlUtils.ReadString(n);
                    break;
				
				case "flags":
					c.Flags = n.ValueAsBoolean;
					break;
			}
		}
	}
}
