/*
 * Writes a public synonym's target name, target schema, editionable flag and optional database
 * link to XML and reads them back as a PublicSynonym under a live database. The explicit interface
 * members forward to static helpers; writing takes the object ID from the shared state, reading
 * registers the header's ID with it, and both mark the object processed.
 */
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System.Xml;
using System.Xml.XPath;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Serializer for PublicSynonym
	/// </summary>
	[Serializer(typeof(IPublicSynonym)), Deserializer(typeof(IPublicSynonym), typeof(ILiveDatabase))]
	internal sealed class PublicSynonymSerializer : ISerializer<IPublicSynonym>, IDeserializer<IPublicSynonym, ILiveDatabase>
	{
		void ISerializer<IPublicSynonym>.WriteObject(XmlWriter writer, IPublicSynonym obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow] //class constructors are built upon the XML files provided by the users, and they can be different. They are not sanitized 
		IPublicSynonym IDeserializer<IPublicSynonym, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject(n, parent, state, filteringDataSource);
		}

		private static void WriteObject(XmlWriter writer, IPublicSynonym obj, SerializerState state)
		{
			DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1, state.GetObjectID(obj));
			writer.WriteElementString("targetName", obj.TargetName);
			writer.WriteElementString("targetSchema", obj.TargetSchema);
			// Lowercased so that "True" becomes "true", the form ValueAsBoolean accepts on read.
			writer.WriteElementString("editionable", obj.Editionable.ToString().ToLower());

			// A null link writes no element, so on read DatabaseLink is set only when the element
			// is present.
			if (obj.DatabaseLink != null)
			{
				writer.WriteElementString("databaseLink", obj.DatabaseLink);
			}
			state.ObjectProcessed();
		}

		[NormalFlow]
		private static PublicSynonym ReadObject(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out string s, out string name, out _, out uint oid);

			if (filteringDataSource != null)
			{
				// The cast holds because the explicit ReadObject passes an XPathNavigator; a
				// skipped synonym returns null before construction, ID registration and the
				// processed count.
				if (filteringDataSource.IsSkipped(((XPathNavigator)n).Name, name))
				{
					return null;
				}
			}

			var synonym = new PublicSynonym(s, name, parent);
			state.AddObjectID(oid, synonym);

			DatabaseSerializer.ReadElementChildrenList<PublicSynonym>(n, synonym, ProcessSynonymElement, state, filteringDataSource);
			state.ObjectProcessed();

			return synonym;
		}

		[NormalFlow]
		private static void ProcessSynonymElement(XPathNavigator n, PublicSynonym obj, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// Text values are taken as written; elements with any other name are ignored.
			switch (n.Name)
			{
				case "targetName":
					obj.TargetName = n.Value;
					break;

				case "targetSchema":
					obj.TargetSchema = n.Value;
					break;

				case "databaseLink":
					obj.DatabaseLink = n.Value;
					break;

				case "editionable":
					obj.Editionable = n.ValueAsBoolean;
					break;
			}
		}
	}
}
