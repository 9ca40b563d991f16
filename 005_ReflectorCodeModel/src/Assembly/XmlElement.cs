/*
 * Holds one node of the small XML tree that XmlParser builds (a name, a text value, child elements
 * and attributes) and renders it back to indented text.
 */
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class XmlElement
	{
		private string name;
		private string value;
		private XmlElementCollection elements = new XmlElementCollection();
		private XmlAttributeCollection attributes = new XmlAttributeCollection();

		public XmlElementCollection Elements
		{
			get
			{
				return this.elements;
			}
		}

		public XmlAttributeCollection Attributes
		{
			get
			{
				return this.attributes;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Children take priority over Value: they are printed with each line indented by a tab,
		/// then a closing tag follows. Without children, a non-null Value is written inline;
		/// otherwise the tag self-closes. Nothing is escaped. For example, a with child b prints
		/// &lt;a&gt;, a tab and &lt;b/&gt;, then &lt;/a&gt;, each on its own line.
		/// </summary>
		public override string ToString()
		{
			using (var writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("<");
				writer.Write(this.Name);
				foreach (XmlAttribute attribute in this.Attributes)
				{
					writer.Write(" ");
					writer.Write(attribute.ToString());
				}

				if (this.Elements.Count > 0)
				{
					writer.Write(">");
					writer.WriteLine();
					foreach (XmlElement element in this.Elements)
					{
						var reader = new StringReader(element.ToString());
						while (reader.Peek() != -1)
						{
							writer.WriteLine("\t" + reader.ReadLine());
						}
					}

					writer.Write("</" + this.Name + ">");
					writer.WriteLine();
				}
				else if (this.Value != null)
				{
					writer.Write(">");
					writer.Write(this.Value);
					writer.Write("</" + this.Name + ">");
					writer.WriteLine();
				}
				else
				{
					writer.Write("/>");
					writer.WriteLine();
				}

				return writer.ToString();
			}
		}
	}
}
