/*
 * Writes a value type as its ToString text and reads it back through the type's public static
 * Parse(string), found by reflection. The constructor rejects types not assignable to ValueType,
 * and Read advances the reader past the node it consumed.
 */
using System;
using System.Xml;

namespace App.Graph
{
	internal class ValueTypeXmlSerializer : IXmlSerializer
	{
		private readonly Type valueType;

		internal ValueTypeXmlSerializer(Type type)
		{
			if (null == type)
			{
				throw new ArgumentNullException("type");
			}
			if (!typeof(ValueType).IsAssignableFrom(type))
			{
				throw new ArgumentOutOfRangeException("type");
			}
			valueType = type;
		}

		public void Write(XmlWriter writer, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			writer.WriteString(value.ToString());
		}

		public object Read(XmlReader reader)
		{
			object result = valueType.InvokeMember("Parse", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { reader.Value });
			reader.Read();
			return result;
		}
	}
}
