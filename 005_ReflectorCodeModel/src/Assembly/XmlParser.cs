/*
 * Turns a string into an XmlElement tree by recursive descent. Load creates a parser holding the
 * text and a cursor index, and ReadElement reads one element, recursing through
 * ReadElementCollection for children. Every helper advances that same index, and Peek returns '\0'
 * past the end, which the loops treat as end of input. Comments, declarations and malformed tags
 * throw NotSupportedException.
 */
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class XmlParser
	{
		private string value;
		private int index;

		private XmlParser(string value)
		{
			this.value = value;
		}

		/// <summary>
		/// Leading whitespace and any other text before the next '&lt;' are skipped.
		/// </summary>
		private XmlElement ReadElement()
		{
			// Returns the first element found. Text that runs out before any '<' leaves the loop
			// and throws.
			while (this.index < this.value.Length)
			{
				this.ReadWhitespace();
				if (this.Peek() == '<')
				{
					this.Read();
					switch (this.Peek())
					{
						case '!':
							throw new NotSupportedException();
						case '?':
							throw new NotSupportedException();
						default:
							XmlElement element = new XmlElement();
							element.Name = this.ReadIdentifier();
							this.ReadAttributeCollection(element);
							switch (this.Peek())
							{
								case '/':
									this.Read();
									this.ReadWhitespace();
									if (this.Peek() != '>')
									{
										throw new NotSupportedException();
									}

									this.Read();
									break;
								case '>':
									this.Read();
									this.ReadWhitespace();
									// Content opening with '<' but not '</' is read as child
									// elements. Anything else becomes Value, which keeps trailing
									// spaces, so "<a> hi </a>" gives "hi ".
									if (this.Peek() == '<' && this.Peek(1) != '/')
									{
										this.ReadElementCollection(element);
									}
									else
									{
										element.Value = this.ReadString();
									}

									this.ReadEndTag(element.Name);
									break;
							}

							return element;
					}
				}
				else if (this.index < this.value.Length)
				{
					// Text before the next '<' is skipped.
					this.Read();
				}
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the text up to whitespace, '/', '&lt;', '=', '&gt;' or end of input; the result
		/// may be empty.
		/// </summary>
		private string ReadIdentifier()
		{
			int i = this.index;
			while (true)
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
						int j = this.index;
						return this.value.Substring(i, j - i);
				}

				this.Read();
			}
		}

		/// <summary>
		/// Requires '&lt;', '/', the same name and '&gt;', with no whitespace inside the tag; any
		/// mismatch throws.
		/// </summary>
		private void ReadEndTag(string name)
		{
			this.ReadWhitespace();
			if (this.Peek() != '<')
			{
				throw new NotSupportedException();
			}

			this.Read();
			if (this.Peek() != '/')
			{
				throw new NotSupportedException();
			}

			this.Read();
			if (name != this.ReadIdentifier())
			{
				throw new NotSupportedException();
			}

			if (this.Peek() != '>')
			{
				throw new NotSupportedException();
			}

			this.Read();
		}

		/// <summary>
		/// Reads children until the next '&lt;/' or end of input, leaving the end tag for
		/// ReadEndTag.
		/// </summary>
		private void ReadElementCollection(XmlElement element)
		{
			while (this.index < this.value.Length)
			{
				this.ReadWhitespace();
				if (this.Peek() == '<' && this.Peek(1) == '/')
				{
					break;
				}

				XmlElement child = this.ReadElement();
				element.Elements.Add(child);
			}
		}

		/// <summary>
		/// Reads name="value" pairs until '/', '&gt;' or end of input. A missing '=' throws, and an
		/// unquoted value is stored as null.
		/// </summary>
		private void ReadAttributeCollection(XmlElement element)
		{
			while (true)
			{
				this.ReadWhitespace();
				switch (this.Peek())
				{
					case '\0':
					case '/':
					case '>':
						return;
				}

				XmlAttribute attribute = new XmlAttribute();
				attribute.Name = this.ReadIdentifier();
				this.ReadWhitespace();
				switch (this.Peek())
				{
					case '=':
						this.Read();
						break;
					default:
						throw new NotSupportedException();
				}

				this.ReadWhitespace();
				attribute.Value = this.ReadQuotedString();
				element.Attributes.Add(attribute);
			}
		}

		private void ReadWhitespace()
		{
			while (true)
			{
				switch (this.Peek())
				{
					case '\t':
					case '\n':
					case '\r':
					case ' ':
						this.Read();
						continue;
				}

				return;
			}
		}

		/// <summary>
		/// Returns the text up to the next '&lt;', or null if the input ends first.
		/// </summary>
		private string ReadString()
		{
			int i = this.index;
			while (true)
			{
				switch (this.Peek())
				{
					case '\0':
						return null;
					case '<':
						int j = this.index;
						return this.value.Substring(i, j - i);
				}

				this.Read();
			}
		}

		/// <summary>
		/// Returns the text between double quotes and consumes the closing quote. Escapes are not
		/// handled, and an unclosed or unquoted value gives null.
		/// </summary>
		private string ReadQuotedString()
		{
			if (this.Peek() == '\"')
			{
				this.Read();
				int i = this.index;
				while (true)
				{
					switch (this.Peek())
					{
						case '\0':
							return null;
						case '\"':
							int j = this.index;
							this.Read();
							return this.value.Substring(i, j - i);
					}

					this.Read();
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike Peek, this throws IndexOutOfRangeException past the end.
		/// </summary>
		private char Read()
		{
			return this.value[this.index++];
		}

		private char Peek()
		{
			return this.Peek(0);
		}

		/// <summary>
		/// Returns '\0' past the end instead of throwing, so the scanners stop there; a literal
		/// '\0' in the text also reads as the end.
		/// </summary>
		private char Peek(int offset)
		{
			if (this.index + offset < this.value.Length)
				return this.value[this.index + offset];

			return '\0';
		}

		public static XmlElement Load(string value)
		{
			XmlParser parser = new XmlParser(value);
			return parser.ReadElement();
		}
	}
}
