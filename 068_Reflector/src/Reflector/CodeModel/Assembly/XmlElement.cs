/*
 * A small XML model and reader. XmlParser.Load turns a string into a tree of XmlElement nodes,
 * each with ordered attribute and child collections, and XmlElement.ToString prints the tree back
 * with two-space indentation. The parser walks the string with a single index through Peek and
 * Read and treats '\0' as end of input. It handles elements, double-quoted attributes and text
 * content only. Declarations, comments, a missing '=' and mismatched end tags raise
 * NotSupportedException, and text and attribute values are neither decoded nor escaped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class XmlAttribute 
	{
		private string name;
		private string value;

		public string Name 
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Value 
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override string ToString()
		{
			// The value is written between double quotes as is; a quote inside it is not escaped.
			return this.Name + "=\"" + this.Value + "\"";
		}
	}

	internal class XmlAttributeCollection : ICollection 
	{
		private ArrayList attributes = new ArrayList(0);

		public void Add(XmlAttribute attribute)
		{
			this.attributes.Add(attribute);
		}
		
		/// <summary>
		/// Returns the first attribute whose name matches exactly (case-sensitive), or null; Add
		/// does not reject duplicate names, so later ones are hidden here.
		/// </summary>
		public XmlAttribute this[string name]
		{
			get
			{
				for (int index = 0 ; index < this.attributes.Count ; index++)
				{
					XmlAttribute attribute = (XmlAttribute) this.attributes[index];
					if (attribute.Name == name)
						return attribute;
				}
				return null;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			return this.attributes.GetEnumerator();
		}

		#region ICollection Members

		public int Count
		{
			get { return this.attributes.Count; }
		}

		public bool IsSynchronized
		{
			get { return this.attributes.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return this.attributes.SyncRoot; }
		}

		public void CopyTo(Array array, int index)
		{
			// Copying starts at the given index of the array.
			this.attributes.CopyTo(array, index);
		}

		#endregion
	}

	internal class XmlElement
	{
		private string name;
		private string value;
		private XmlElementCollection elements = new XmlElementCollection();
		private XmlAttributeCollection attributes = new XmlAttributeCollection();

		public XmlElementCollection Elements
		{
			get { return this.elements; }
		}

		public XmlAttributeCollection Attributes
		{
			get { return this.attributes; }
		}

		public string Name 
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Value 
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("<");
				writer.Write(this.Name);

				foreach (XmlAttribute attribute in this.Attributes)
				{
					writer.Write(" ");
					writer.Write(attribute.ToString());
				}

				// When there are children, Value is not printed; otherwise text gives <a>text</a>
				// and a null Value gives <a/>.
				if (this.Elements.Count > 0)
				{
					writer.Write(">");
					writer.WriteLine();
					foreach (XmlElement elementNode in this.Elements)
					{
						// Each child is printed on its own and every line of it gets two more
						// spaces, so depth n is indented 2n spaces.
						StringReader reader = new StringReader(elementNode.ToString());
						while (reader.Peek() != -1)
							writer.WriteLine("  " + reader.ReadLine());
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

	internal class XmlElementCollection : ICollection 
	{
		private ArrayList elements = new ArrayList(0);

		public void Add(XmlElement element)
		{
			this.elements.Add(element);
		}
		
		public XmlElement this[int index]
		{
			get { return (XmlElement) this.elements[index]; }
		}
		
		public IEnumerator GetEnumerator()
		{
			return this.elements.GetEnumerator();
		}

		#region ICollection Members

		public int Count
		{
			get { return this.elements.Count; }
		}

		public bool IsSynchronized
		{
			get { return this.elements.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return this.elements.SyncRoot; }
		}

		public void CopyTo(Array array, int index)
		{
			// Copying starts at the given index of the array.
			this.elements.CopyTo(array, index);
		}

		#endregion
	}

	internal class XmlParser
	{
		// Fields
		private string value;
		/// <summary>
		/// Position of the next character in value; every reading method advances it and none moves
		/// it back.
		/// </summary>
		private int index;

		private XmlParser(string value)
		{
			this.value = value;
		}
		
		// Methods
		private XmlElement ReadElement()
		{
			// Any characters before the next '<' are skipped, which also drops text between
			// sibling elements; reaching the end first throws.
			do
			{
				if (this.index >= this.value.Length)
					throw new NotSupportedException();
				this.ReadWhitespace();
				if ((this.index < this.value.Length) && (this.Peek() != '<'))
					this.Read();
			}
			while (this.Peek() != '<');
			this.Read();
			// '<!' (comments, doctype, CDATA) and '<?' (processing instructions) are rejected.
			switch (this.Peek())
			{
			case '!':
				throw new NotSupportedException();

			case '?':
				throw new NotSupportedException();
			}

			XmlElement element = new XmlElement();
			element.Name = this.ReadIdentifier();
			this.ReadAttributeCollection(element);
			// After the attributes, '/' means a self-closing tag and '>' opens content. Anything
			// else can only be the end of input, since the attribute loop stops on '\0', '/' or
			// '>', and then the element is returned with no end tag read.
			char a = this.Peek();
			if (a != '/')
			{
				if (a == '>')
				{
					this.Read();
					this.ReadWhitespace();
					// Content that starts with a tag other than an end tag is read as children;
					// otherwise it is text up to the next '<'. Leading whitespace was already
					// skipped, so "<a> hi</a>" gives "hi" and "<a></a>" gives an empty string.
					if ((this.Peek() == '<') && (this.Peek(1) != '/'))
						this.ReadElementCollection(element);
					else
						element.Value = this.ReadString();
					this.ReadEndTag(element.Name);
				}
				return element;
			}
			this.Read();
			this.ReadWhitespace();
			if (this.Peek() != '>')
				throw new NotSupportedException();
			this.Read();
			return element;
		}
		
		/// <summary>
		/// Returns the run up to whitespace, '/', '&lt;', '=', '&gt;' or end of input; it can be
		/// empty.
		/// </summary>
		private string ReadIdentifier()
		{
			int start = this.index;
			bool done = false;
			while (!done)
			{
				switch (this.Peek())
				{
				case '\0':
				case '\t':
				case '\n':
				case '\r':
				case ' ':
				case '/':
				case '<':
				case '=':
				case '>':
					done = true;
					break;

				default:
					this.Read();
					break;
				}
			}

			int length = this.index - start;
			return this.value.Substring(start, length);
		}
		
		private void ReadEndTag(string name)
		{
			this.ReadWhitespace();

			if (this.Peek() != '<')
				throw new NotSupportedException();
			this.Read();
			
			if (this.Peek() != '/')
				throw new NotSupportedException();
			this.Read();

			// The end tag name must equal the start name exactly, and no whitespace is allowed
			// before '>'.
			if (name != this.ReadIdentifier())
				throw new NotSupportedException();

			if (this.Peek() != '>')
				throw new NotSupportedException();
			this.Read();
		}

		private void ReadElementCollection(XmlElement element)
		{
			while (true)
			{
				// Stops at the end of input or at '</', leaving the end tag for ReadEndTag.
				if (this.index >= this.value.Length)
					break;

				this.ReadWhitespace();
				if ((this.Peek() == '<') && (this.Peek(1) == '/'))
					break;

				XmlElement childElement = this.ReadElement();
				element.Elements.Add(childElement);
			}
		}
		
		private void ReadAttributeCollection(XmlElement element)
		{
			while (true)
			{
				this.ReadWhitespace();
				char ch = this.Peek();
				if ((ch == '\0') || (ch == '/'))
					break;
				if (ch == '>')
					break;

				XmlAttribute attribute = new XmlAttribute();
				attribute.Name = this.ReadIdentifier();
				this.ReadWhitespace();
				char c = this.Peek();
				// An attribute must have '=' and a value, and whitespace may surround the '='.
				if (c != '=')
					throw new NotSupportedException();
				this.Read();
				this.ReadWhitespace();
				attribute.Value = this.ReadQuotedString();

				element.Attributes.Add(attribute);
			}
		}

		private void ReadWhitespace()
		{
			while (true)
			{
				// Only tab, LF, CR and space count; '\v' and '\f' stop the skip like any other
				// character.
				char c = this.Peek();
				if (c == '\0')
					break;
				switch (c)
				{
				case '\t':
				case '\n':
				case '\r':
				case ' ':
					this.Read();
					continue;

				case '\v':
				case '\f':
					break;

				default:
					break;
				}
				break;
			}
		}
		
		/// <summary>
		/// Returns the text from the current index up to, not including, the next '&lt;'; without
		/// one it consumes the rest and returns null, and ReadEndTag then throws.
		/// </summary>
		private string ReadString()
		{
			int start = this.index;
			while (true)
			{
				int length;
				char ch = this.Peek();
				if (ch == '\0')
					break;
				if (ch == '<')
				{
					length = this.index;
					return this.value.Substring(start, length - start);
				}
				this.Read();
			}
			return null;
		}
		
		private string ReadQuotedString()
		{
			// Only double quotes are accepted. Any other first character returns null without
			// advancing, and an unterminated quote consumes the rest and returns null.
			if (this.Peek() == '"')
			{
				this.Read();
				int start = this.index;
				while (true)
				{
					int length;
					char ch = this.Peek();
					if (ch == '\0')
						break;
					if (ch == '"')
					{
						length = this.index;
						this.Read();
						return this.value.Substring(start, length - start);
					}
					this.Read();
				}
				return null;
			}
			return null;
		}
		
		private char Read()
		{
			return this.value[this.index++];
		}
		
		private char Peek()
		{
			return this.Peek(0);
		}
		
		private char Peek(int offset)
		{
			// Past the end '\0' is returned and callers treat it as end of input, so a real NUL in
			// the string also ends parsing there.
			if ((this.index + offset) < this.value.Length)
				return this.value[this.index + offset];
			return '\0';
		}
		
		/// <summary>
		/// Parses only the first element; anything after its end is ignored.
		/// </summary>
		public static XmlElement Load(string value)
		{
			XmlParser parser = new XmlParser(value);
			return parser.ReadElement();
		}
	}

}
