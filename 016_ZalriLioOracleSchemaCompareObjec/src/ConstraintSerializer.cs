/*
 * Writes and reads the six boolean flags that every constraint kind shares. WriteConstraintTags
 * writes them as lowercase text so that ValueAsBoolean can parse them back.
 * ProcessConstraintElement sets one flag from one element.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	// Shared helpers for primary key, unique key, check and foreign key serializers
	internal static class ConstraintSerializer
	{
		public static void WriteConstraintTags(XmlWriter writer, IConstraint obj, SerializerState state)
		{
			writer.WriteElementString("enabled", obj.Enabled.ToString().ToLower());
			writer.WriteElementString("deferrable", obj.Deferrable.ToString().ToLower());
			writer.WriteElementString("deferred", obj.Deferred.ToString().ToLower());
			writer.WriteElementString("rely", obj.Rely.ToString().ToLower());
			writer.WriteElementString("validated", obj.Validated.ToString().ToLower());
			writer.WriteElementString("systemName", obj.SystemName.ToString().ToLower());
		}

		/// <summary>
		/// Any other element name throws a format exception. Callers must therefore handle their
		/// own constraint-specific elements first and pass only these six names here.
		/// </summary>
		public static void ProcessConstraintElement<T>(XPathNavigator n, Constraint<T> c, DeserializerState state)
		{
			switch (n.Name)
			{
				case "enabled":
					c.Enabled = n.ValueAsBoolean;
					return;
				case "deferrable":
					c.Deferrable = n.ValueAsBoolean;
					return;
				case "deferred":
					c.Deferred = n.ValueAsBoolean;
					return;
				case "rely":
					c.Rely = n.ValueAsBoolean;
					return;
				case "validated":
					c.Validated = n.ValueAsBoolean;
					return;
				case "systemName":
					c.SystemName = n.ValueAsBoolean;
					return;
				default:
					throw DatabaseSerializer.XmlFormatException(
						"Xml contained element with name " + n.Name +
						" but expected one of enabled,deferrable,deferred,rely,validated,systemName");
			}
		}
	}
}
