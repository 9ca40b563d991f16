/*
 * Wraps an XmlElement with typed access to its text, its attributes and its child elements.
 * Setting Inner records the element's direct child elements by local name. GetOrAddChild uses that
 * record to return an existing child or to create, append and record a new one, always as a fresh
 * wrapper. The parameterless constructor leaves the element null until Inner is set.
 */
using System;
using System.Collections;
using System.Xml;

namespace DependencyTracker.Core
{
	internal class XmlElementReader
	{
		public XmlElementReader(XmlElement el)
		{
			this.Inner = el;
		}

		public XmlElementReader()
		{
		}

		public string LocalName
		{
			get
			{
				return this.element.LocalName;
			}
		}

		public string Value
		{
			get
			{
				return this.element.InnerText;
			}
			set
			{
				this.element.InnerText = value;
			}
		}

		public XmlElement Inner
		{
			get
			{
				return this.element;
			}
			set
			{
				this.element = value;
				// The record is rebuilt on each assignment. If two children share a local name,
				// the later sibling wins, so GetOrAddChild returns the last one.
				this.childElements.Clear();
				foreach (XmlNode xmlNode in this.element.ChildNodes)
				{
					if (xmlNode.NodeType == XmlNodeType.Element)
					{
						XmlElement xmlElement = (XmlElement)xmlNode;
						this.childElements[xmlElement.LocalName] = xmlElement;
					}
				}
			}
		}

		public XmlNodeList ChildNodes
		{
			get
			{
				return this.element.ChildNodes;
			}
		}

		public bool BoolValue
		{
			get
			{
				// Case-insensitive match against five true words; everything else, including "" or
				// "1", reads as false, while "YES" reads as true.
				string value = this.Value;
				string lower = value.ToLower();
				return lower == "true" || lower == "yes" || lower == "on" || lower == "y" || lower == "t";
			}
			set
			{
				this.Value = value ? "true" : "false";
			}
		}

		public DateTime DateTimeValue
		{
			get
			{
				// Uses XmlConvert's XML date format with Unspecified mode, so no time-zone
				// conversion happens; text in another format throws FormatException.
				return XmlConvert.ToDateTime(this.Value, XmlDateTimeSerializationMode.Unspecified);
			}
			set
			{
				this.Value = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified);
			}
		}

		public string this[string name]
		{
			get
			{
				// A missing attribute and an empty one both read as "", so use HasAttribute to
				// tell them apart.
				if (this.element.HasAttribute(name))
				{
					return this.element.GetAttribute(name);
				}
				return string.Empty;
			}
			set
			{
				this.element.SetAttribute(name, value);
			}
		}

		public XmlElementReader GetOrAddChild(string name)
		{
			// Only children recorded when Inner was set, or added through this method, are found.
			// Children appended to the element some other way get a duplicate created.
			XmlElement xmlElement = (XmlElement)this.childElements[name];
			if (xmlElement == null)
			{
				xmlElement = this.element.OwnerDocument.CreateElement(name);
				this.element.AppendChild(xmlElement);
				this.childElements[name] = xmlElement;
			}
			return new XmlElementReader(xmlElement);
		}

		public bool HasAttribute(string name)
		{
			return this.element.HasAttribute(name);
		}

		public DateTime GetAttributeDateTime(string name)
		{
			DateTime result;
			// A missing attribute, or text that Convert.ToDateTime cannot parse in the current
			// culture, both return default(DateTime) instead of throwing.
			if (!this.element.HasAttribute(name))
			{
				result = default(DateTime);
				return result;
			}
			string attribute = this.element.GetAttribute(name);
			try
			{
				result = Convert.ToDateTime(attribute);
			}
			catch (Exception)
			{
				result = default(DateTime);
			}
			return result;
		}

		private XmlElement element;

		private readonly Hashtable childElements = new Hashtable();
	}
}
