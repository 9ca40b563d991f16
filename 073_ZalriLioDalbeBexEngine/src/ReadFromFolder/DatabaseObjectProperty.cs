/*
 * Holds a named object's AnsiNulls and QuotedIdentifier flags, where null means unspecified.
 * Converts them to and from XML Object elements with On/Off attributes, and from XML into a
 * dictionary keyed by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class DatabaseObjectProperty
	{
		public string Name
		{
			get;
			private set;
		}

		public bool? AnsiNulls
		{
			get;
			private set;
		}

		public bool? QuotedIdentifier
		{
			get;
			private set;
		}

		public DatabaseObjectProperty(string name, bool? ansiNulls, bool? quotedIdentifier)
		{
			Name = name;
			AnsiNulls = ansiNulls;
			QuotedIdentifier = quotedIdentifier;
		}

		public static IDictionary<string, DatabaseObjectProperty> FromXml(XmlNode objectsRoot)
		{
			if (objectsRoot == null)
			{
				return new Dictionary<string, DatabaseObjectProperty>();
			}
			// Each child node becomes one entry. ToDictionary throws if two children share a Name.
			// A child without a Name attribute makes the lookup in OneFromXml fail.
			return objectsRoot.ChildNodes.Cast<XmlNode>().Select((XmlNode c) => OneFromXml(c)).ToDictionary((DatabaseObjectProperty op) => op.Name);
		}

		private static DatabaseObjectProperty OneFromXml(XmlNode objectsRoot)
		{
			XmlAttributeCollection attributes = objectsRoot.Attributes;
			string name = attributes["Name"].Value;
			bool? nullableBoolValue = GetNullableBoolValue(objectsRoot, "AnsiNulls");
			bool? nullableBoolValue2 = GetNullableBoolValue(objectsRoot, "QuotedIdentifier");
			return new DatabaseObjectProperty(name, nullableBoolValue, nullableBoolValue2);
		}

		public void WriteXml(DataPreservingXmlStringBuilder xmlStringBuilder)
		{
			xmlStringBuilder.WriteStartElement("Object");
			xmlStringBuilder.WriteAttributeString("Name", Name);
			// An unset flag writes no attribute, so reading it back gives null again.
			if (AnsiNulls.HasValue)
			{
				xmlStringBuilder.WriteAttributeString("AnsiNulls", AnsiNulls.Value ? "On" : "Off");
			}
			if (QuotedIdentifier.HasValue)
			{
				xmlStringBuilder.WriteAttributeString("QuotedIdentifier", QuotedIdentifier.Value ? "On" : "Off");
			}
			xmlStringBuilder.WriteEndElement();
		}

		public static bool? GetNullableBoolValue(XmlNode node, string attributeName)
		{
			if (node.Attributes == null)
			{
				return null;
			}
			XmlAttribute xmlAttribute = node.Attributes[attributeName];
			if (xmlAttribute == null)
			{
				return null;
			}
			// The match ignores case, so "ON" or "on" gives true. Any other value, such as "Off"
			// or "yes", gives false.
			return xmlAttribute.Value.ToLowerInvariant() == "on";
		}
	}
}
