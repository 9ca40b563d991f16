using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Serializes sequence objects into XML.
	/// </summary>
	[Serializer(typeof(ISequence)), Deserializer(typeof(ISequence), typeof(ILiveDatabase))]
	internal sealed class SequenceSerializer : ISerializer<ISequence>, IDeserializer<ISequence, ILiveDatabase>
	{
		[NormalFlow] //class constructors are built upon the XML files provided by the users, and they can be different. They are not sanitized 
		ISequence IDeserializer<ISequence, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject(n, parent, state, filteringDataSource);
		}

		void ISerializer<ISequence>.WriteObject(XmlWriter writer, ISequence obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		private static void WriteObject(XmlWriter writer, ISequence obj, SerializerState state)
		{
			DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1, state.GetObjectID(obj));
			// Decimal values go through ToString with the invariant culture, and decimal.Parse on
			// read uses the invariant culture too, so a file reads the same under any culture.
			writer.WriteElementString("minValue", obj.MinValue.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("maxValue", obj.MaxValue.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("incrementBy", obj.IncrementBy.ToString(CultureInfo.InvariantCulture));
			// Booleans are lowercased so ValueAsBoolean accepts them on read.
			writer.WriteElementString("cycle", obj.Cycle.ToString().ToLower());
			writer.WriteElementString("order", obj.Order.ToString().ToLower());
			writer.WriteElementString("cacheSize", obj.CacheSize.ToString(CultureInfo.InvariantCulture));
			// lastNumber is saved as well, so two snapshots of the same sequence can differ just
			// from use.
			writer.WriteElementString("lastNumber", obj.LastNumber.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("keep", obj.Keep.ToString().ToLower());
			writer.WriteElementString("session", obj.Session.ToString().ToLower());
			state.ObjectProcessed();
		}

		[NormalFlow]
		private static Sequence ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out string s, out string name, out _, out uint oid);

			if (filteringDataSource is not null)
			{
				// Skipping happens before construction, so a filtered sequence gets no ID entry
				// and is not counted.
				if (filteringDataSource.IsSkipped(((XPathNavigator)n).Name, name))
				{
					return null;
				}
			}

			var seq = new Sequence(s, name, parent);
			// Registered before the children are read, matching the other object serializers.
			state.AddObjectID(oid, seq);

			DatabaseSerializer.ReadElementChildrenList<Sequence>(n, seq, ProcessSequenceElement, state, filteringDataSource);
			state.ObjectProcessed();

			return seq;
		}

		
		private static void ProcessSequenceElement(XPathNavigator n, Sequence obj, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			//note for maxValue, minvalue and incrementBy you can use ValueAsDouble, but then you need to specify US Culture.
			//https://docs.microsoft.com/en-us/dotnet/api/system.xml.xpath.xpathnavigator.valueasdouble?view=netcore-3.1
			switch (n.Name)
			{
				case "minValue":
					// decimal.Parse throws FormatException on empty or non-numeric text and
					// OverflowException beyond the decimal range, which stops the whole read.
					obj.MinValue = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
					break;

				case "maxValue":
					obj.MaxValue = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
					break;

				case "incrementBy":
					obj.IncrementBy = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
					break;

				case "cycle":
					obj.Cycle = n.ValueAsBoolean;
					break;

				case "order":
					obj.Order = n.ValueAsBoolean;
					break;

				case "cacheSize":
					// cacheSize is written as a decimal too, so it goes through the same
					// invariant-culture parse.
					obj.CacheSize = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
					break;

				case "lastNumber":
					obj.LastNumber = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
					break;

				case "keep":
					obj.Keep = n.ValueAsBoolean;
					break;

				case "session":
					obj.Session = n.ValueAsBoolean;
					break;
			}
		}
	}
}
