/*
 * Orders and equates pairs of column values for a data comparison. Nulls sort first, values of
 * different runtime types compare as text, numbers compare after conversion to the second field's
 * type, and strings compare through collations. When exactly one side is an XML column, both
 * values are encoded as UTF-16 through the shared Encoder and walked in lockstep by two
 * XmlTextReaders, comparing elements, attributes, merged text runs, comments and processing
 * instructions. Decimals with differing precision or scale are rescaled to the second field's
 * settings, and doubles and singles can optionally count as equal within a relative tolerance.
 * Results follow the CompareTo convention, except XML comparisons, which return only 0 or 1, and
 * numeric overflow or truncation, which yields 1.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.FolderReader;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class Compare
	{
		/// <summary>
		/// Cached UTF-16 encoding, created on first use of Encoder.
		/// </summary>
		private static Encoding s_Encoding;

		/// <summary>
		/// Casts both arguments to IComparable, so a value that does not implement it fails here
		/// with InvalidCastException; both flags default to false.
		/// </summary>
		internal static int CompareValues(object value1, object value2, FieldPair fieldPair)
		{
			return Compare.CompareValues((IComparable) value1, (IComparable) value2, fieldPair, false, false);
		}

		internal static int CompareValues(IComparable value1, IComparable value2, FieldPair fieldPair, bool forceBinaryString, bool roundDoubles)
		{
			// Null sorts before any value and two nulls are equal, so null never reaches the
			// type-specific comparisons.
			if (value1 == null)
			{
				if (value2 == null)
				{
					return 0;
				}
				return -1;
			}
			else if (value2 == null)
			{
				return 1;
			}
			else if (value1.GetType() != value2.GetType())
			{
				// Runtime types differ, e.g. an int against a long: both become text, so 5 and 5L
				// are equal but 10 sorts before 9 because "1" precedes "9".
				return value1.ToString().CompareTo(value2.ToString());
			}
			else
			{
				return Compare.CompareConcreteValues(value1, value2, fieldPair, forceBinaryString, roundDoubles);
			}
		}

		/// <summary>
		/// Picks the string comparison from the columns' SQL types; a null fieldPair falls back to
		/// a collation-less comparison.
		/// </summary>
		private static int CompareConcreteValues(string a, string b, FieldPair fieldPair, bool forceBinaryString)
		{
			if (fieldPair != null)
			{
				DalbeBex.Engine.SqlType sqlType1 = fieldPair.SqlType1;
				DalbeBex.Engine.SqlType sqlType2 = fieldPair.SqlType2;
				if (sqlType1 == DalbeBex.Engine.SqlType.Xml && sqlType2 == DalbeBex.Engine.SqlType.Xml)
				{
					// Both columns are XML, so the values are compared as plain strings without
					// parsing.
					return a.CompareTo(b);
				}
				else if (sqlType1 == DalbeBex.Engine.SqlType.Xml)
				{
					// Only the first column is XML, so its value a goes second: LexicalXmlEqual
					// always takes the XML column's value as its second argument. Any difference
					// yields 1, never -1, so this signals inequality rather than order.
					if (!Compare.LexicalXmlEqual(b, a))
					{
						return 1;
					}
					return 0;
				}
				else if (sqlType2 == DalbeBex.Engine.SqlType.Xml)
				{
					if (!Compare.LexicalXmlEqual(a, b))
					{
						return 1;
					}
					return 0;
				}
				else if (sqlType1 == DalbeBex.Engine.SqlType.UniqueIdentifier || sqlType2 == DalbeBex.Engine.SqlType.UniqueIdentifier)
				{
					// GUIDs held as strings compare textually, bypassing collation.
					return a.CompareTo(b);
				}
				else
				{
					// forceBinaryString passes a null collation; otherwise the first field's
					// collation governs both sides.
					return Collations.Compare(a, b, forceBinaryString ? null : fieldPair.Field1.Field.Collation, fieldPair.IsUnicode(false));
				}
			}
			else
			{
				return Collations.Compare(a, b, null, false);
			}
		}

		/// <summary>
		/// Advances to the next node worth comparing. End elements and empty CDATA are always
		/// skipped, and whitespace nodes are also skipped unless comparingWhiteSpaceAtStart is
		/// true. Returns false at end of input or on malformed XML, so a parse error ends the walk
		/// as if no nodes remained.
		/// </summary>
		private static bool ReadSkipEndElement(XmlReader xmlReader, bool comparingWhiteSpaceAtStart)
		{
			bool result;
			try
			{
				while (xmlReader.Read())
				{
					if (comparingWhiteSpaceAtStart || (xmlReader.NodeType != XmlNodeType.Whitespace && xmlReader.NodeType != XmlNodeType.SignificantWhitespace))
					{
						if (xmlReader.NodeType != XmlNodeType.CDATA)
						{
							if (xmlReader.NodeType != XmlNodeType.EndElement)
							{
								return true;
							}
							continue;
						}
						else if (xmlReader.Value.Length <= 0)
						{
							continue;
						}
						return true;
					}
				}
				result = false;
			}
			catch (XmlException)
			{
				result = false;
			}
			return result;
		}

		private static string ConvertNewlines(string source)
		{
			// Only CRLF pairs are rewritten; a lone CR stays as it is.
			return source.Replace("\r\n", "\n");
		}

		/// <summary>
		/// Concatenates the current node's value with every adjacent text, CDATA or whitespace node
		/// that follows, skipping entity references, so "a&lt;![CDATA[b]]&gt;c" yields "abc".
		/// Returns false if the input ran out while collecting.
		/// </summary>
		private static bool GenerateText(XmlReader textReader, out string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Includes the node the reader already sits on, so callers must invoke this while
			// positioned on the first text-like node.
			stringBuilder.Append(Compare.ConvertNewlines(textReader.Value));
			bool collecting = true;
			bool readNode = false;
			while (collecting && (readNode = textReader.Read()))
			{
				XmlNodeType nodeType = textReader.NodeType;
				switch (nodeType)
				{
				case XmlNodeType.Text:
				case XmlNodeType.CDATA:
				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
					stringBuilder.Append(Compare.ConvertNewlines(textReader.Value));
					continue;
				case XmlNodeType.EntityReference:
					continue;
				}
				// Any other node type ends the run without being consumed, leaving the reader on
				// it for the caller.
				if (nodeType != XmlNodeType.EndElement)
				{
					collecting = false;
				}
				else
				{
					collecting = false;
				}
			}
			text = stringBuilder.ToString();
			return readNode;
		}

		/// <summary>
		/// Scans the prolog of an XML string. On a declaration, it removes everything up to and
		/// including the first "?&gt;" from xml and sets hasXml. It stops at a DOCTYPE with hasDTD
		/// set, and otherwise stops at the first node that is not part of the prolog. Malformed XML
		/// is swallowed, leaving the flags as found so far.
		/// </summary>
		[DebuggerHidden]
		internal static void XmlStartStatus(ref string xml, out bool hasXml, out bool hasDTD)
		{
			hasXml = false;
			hasDTD = false;
			try
			{
				XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(xml));
				// With a null resolver, no external DTD or entity is fetched.
				xmlTextReader.XmlResolver = null;
				for (bool read = xmlTextReader.Read(); read && (xmlTextReader.NodeType == XmlNodeType.XmlDeclaration || xmlTextReader.NodeType == XmlNodeType.ProcessingInstruction || xmlTextReader.NodeType == XmlNodeType.DocumentType || xmlTextReader.NodeType == XmlNodeType.Comment || xmlTextReader.NodeType == XmlNodeType.Whitespace); read = xmlTextReader.Read())
				{
					XmlNodeType nodeType = xmlTextReader.NodeType;
					if (nodeType != XmlNodeType.DocumentType)
					{
						if (nodeType == XmlNodeType.XmlDeclaration)
						{
							xml = xml.Substring(xml.IndexOf("?>") + 2);
							hasXml = true;
						}
					}
					else
					{
						hasDTD = true;
						return;
					}
				}
			}
			catch (XmlException)
			{
			}
		}

		/// <summary>
		/// Stream counterpart that returns the byte offset just past the declaration's "?&gt;", so
		/// GetXmlTextReader can start parsing after it. Returns 0 when there is no declaration or
		/// when a DOCTYPE appears.
		/// </summary>
		private static int XmlStartStatus(Stream xml, out bool hasXml, out bool hasDTD)
		{
			hasXml = false;
			hasDTD = false;
			int result = 0;
			try
			{
				// The context fixes UTF-16 as the encoding and preserves whitespace, matching the
				// bytes produced by GetBytes.
				XmlParserContext context = new XmlParserContext(null, null, "blah", null, null, null, "", "", XmlSpace.Preserve);
				context.Encoding = Compare.Encoder;
				XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
				// DTDs are allowed so that a DOCTYPE can be detected instead of raising an error.
				xmlReaderSettings.ProhibitDtd = false;
				xmlReaderSettings.XmlResolver = null;
				XmlReader xmlReader = XmlReader.Create(xml, xmlReaderSettings, context);
				for (bool read = xmlReader.Read(); read && (xmlReader.NodeType == XmlNodeType.XmlDeclaration || xmlReader.NodeType == XmlNodeType.ProcessingInstruction || xmlReader.NodeType == XmlNodeType.DocumentType || xmlReader.NodeType == XmlNodeType.Comment || xmlReader.NodeType == XmlNodeType.Whitespace || xmlReader.NodeType == XmlNodeType.SignificantWhitespace); read = xmlReader.Read())
				{
					XmlNodeType nodeType = xmlReader.NodeType;
					if (nodeType != XmlNodeType.DocumentType)
					{
						if (nodeType == XmlNodeType.XmlDeclaration)
						{
							hasXml = true;
							// Saves the reader's position and rescans the raw bytes from the
							// start, because the reader may have buffered ahead of the
							// declaration.
							long position = xml.Position;
							xml.Position = 0L;
							byte[] codeUnitBytes = new byte[2];
							bool afterQuestionMark = false;
							// Reads one UTF-16 code unit (2 bytes) at a time, looking for "?"
							// immediately followed by ">".
							while (xml.Read(codeUnitBytes, 0, 2) == 2)
							{
								string codeUnit = Compare.Encoder.GetString(codeUnitBytes);
								if (codeUnit == "?")
								{
									afterQuestionMark = true;
								}
								else
								{
									if (afterQuestionMark && codeUnit == ">")
									{
										break;
									}
									afterQuestionMark = false;
								}
							}
							// Example: in "<?xml version='1.0'?><a/>" the ">" is the 21st code
							// unit, so the offset is 42.
							result = (int) xml.Position;
							xml.Position = position;
						}
					}
					else
					{
						hasDTD = true;
						// With a DOCTYPE the offset is 0, so the whole document, declaration
						// included, is parsed again.
						return 0;
					}
				}
			}
			catch (Exception)
			{
			}
			// Any exception leaves the offset found so far.
			return result;
		}

		private static bool LexicalXmlEqual(string text, string xml)
		{
			// text is the non-XML column's value and xml is the XML column's value; both become
			// UTF-16 byte streams.
			return Compare.LexicalXmlEqual(new MemoryStream(Compare.GetBytes(text)), new MemoryStream(Compare.GetBytes(xml)));
		}

		/// <summary>
		/// Positions s past any XML declaration. Input with a declaration or DOCTYPE is parsed as a
		/// Document; otherwise it is parsed as an Element fragment, which accepts several top-level
		/// nodes or bare text. WhitespaceHandling.All exposes whitespace nodes so that
		/// ReadSkipEndElement decides whether they count.
		/// </summary>
		private static XmlTextReader GetXmlTextReader(Stream s)
		{
			s.Position = Compare.XmlStartStatus(s, out var hasXml, out var hasDTD);
			XmlParserContext context = new XmlParserContext(null, null, "blah", null, null, null, "", "", XmlSpace.Preserve);
			context.Encoding = Compare.Encoder;
			XmlTextReader xmlTextReader;
			if (hasXml || hasDTD)
			{
				xmlTextReader = new XmlTextReader(s, XmlNodeType.Document, context);
			}
			else
			{
				xmlTextReader = new XmlTextReader(s, XmlNodeType.Element, context);
			}
			xmlTextReader.XmlResolver = null;
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.All;
			return xmlTextReader;
		}

		/// <summary>
		/// Returns true only when every compared node matched and both inputs ended together after
		/// at least one full iteration. Two empty inputs never enter the loop, so end stays false
		/// and the result is false.
		/// </summary>
		private static bool LexicalXmlEqual(Stream text, Stream xml)
		{
			bool result = false;
			try
			{
			    using(XmlTextReader textReader = Compare.GetXmlTextReader(text))
			    using (XmlTextReader fileReader = Compare.GetXmlTextReader(xml))
			    {
			        // The first read keeps leading whitespace as a comparable node.
			        var moreInTextFile = Compare.ReadSkipEndElement(textReader, true);
			        var moreInXmlFile = Compare.ReadSkipEndElement(fileReader, true);
			        var end = false;
			        var skipString = true;

			        while (moreInTextFile & moreInXmlFile)
			        {
			            var CDataInText = false;
			            var CDataInFile = false;
			            end = false;
			            // Node types may differ only where the text side is CDATA or whitespace,
			            // or is significant whitespace facing any text-like node; anything else is
			            // a candidate mismatch.
			            if (!(textReader.NodeType == fileReader.NodeType || textReader.NodeType == XmlNodeType.CDATA || textReader.NodeType == XmlNodeType.Whitespace ||
			                (textReader.NodeType == XmlNodeType.SignificantWhitespace &&
			                 (fileReader.NodeType == XmlNodeType.Text || fileReader.NodeType == XmlNodeType.Whitespace || fileReader.NodeType == XmlNodeType.SignificantWhitespace))))
			            {
			                // A DOCTYPE on either side is stepped over. From then until the next
			                // element, whitespace is skipped because skipString is false.
			                if (textReader.NodeType == XmlNodeType.DocumentType)
			                {
			                    skipString = false;
			                    moreInTextFile = Compare.ReadSkipEndElement(textReader, skipString);
			                }
			                if (fileReader.NodeType == XmlNodeType.DocumentType)
			                {
			                    skipString = false;
			                    moreInXmlFile = Compare.ReadSkipEndElement(fileReader, skipString);
			                }
			                // Types that still differ after skipping the DOCTYPE mean the
			                // documents differ.
			                if (!((textReader.NodeType == fileReader.NodeType) ||
			                    textReader.NodeType == XmlNodeType.CDATA || textReader.NodeType == XmlNodeType.Whitespace ||
			                    (textReader.NodeType == XmlNodeType.SignificantWhitespace &&
			                     (fileReader.NodeType == XmlNodeType.Text
			                      || fileReader.NodeType == XmlNodeType.Whitespace || fileReader.NodeType == XmlNodeType.SignificantWhitespace))))
			                {
			                    break;
			                }
			            }

			            // Elements must share a name and an attribute count, and each attribute on
			            // the text side must exist on the file side by name with an identical
			            // value, so attribute order is ignored.
			            if (textReader.NodeType == XmlNodeType.Element)
			            {
			                skipString = true;
			                
			                if (!textReader.Name.Equals(fileReader.Name) || textReader.AttributeCount != fileReader.AttributeCount)
			                {
			                    break;
			                }
			                var attributesMatch = true;
			                if (textReader.MoveToFirstAttribute())
			                {
			                    do
			                    {
			                        if (!fileReader.MoveToAttribute(textReader.Name) || !textReader.Value.Equals(fileReader.Value))
			                        {
			                            attributesMatch = false;
			                            break;
			                        }
			                    }
			                    while (textReader.MoveToNextAttribute());
			                }
			                if (!attributesMatch)
			                {
			                    break;
			                }
			            }
			            else if (fileReader.NodeType == XmlNodeType.Text || fileReader.NodeType == XmlNodeType.Whitespace ||
			                     fileReader.NodeType == XmlNodeType.SignificantWhitespace)
			            {
			                // Text runs on both sides are merged and newline-normalised before
			                // comparing, so "a\r\nb" equals "a\nb" and CDATA splits don't matter.
			                // GenerateText has already moved each reader to its next node.
			                moreInTextFile = Compare.GenerateText(textReader, out string textStr);
			                moreInXmlFile = Compare.GenerateText(fileReader, out string xmlStr);
			                
			                if (!textStr.Equals(xmlStr))
			                    break;
			                // These flags stop the extra advance below, since GenerateText already
			                // consumed the run.
			                CDataInFile = true;
			                CDataInText = true;
			            }
			            else if ((fileReader.NodeType == XmlNodeType.Comment || fileReader.NodeType == XmlNodeType.ProcessingInstruction) &&
			                     !Compare.ConvertNewlines(textReader.Value).Equals(fileReader.Value))
			            {
			                // Comments and processing instructions must match on value, and only
			                // the text side is newline-normalised.
			                break;
			            }
			            
			            // An end element left by GenerateText is still skipped past, so the next
			            // comparison starts on real content.
			            if (!CDataInFile || textReader.NodeType == XmlNodeType.EndElement)
			            {
			                moreInTextFile = Compare.ReadSkipEndElement(textReader, skipString);
			            }
			            if (!CDataInText || fileReader.NodeType == XmlNodeType.EndElement)
			            {
			                moreInXmlFile = Compare.ReadSkipEndElement(fileReader, skipString);
			            }
			            // Marks a completed iteration; any break skips this line, leaving end
			            // false and the result false.
			            end = true;
			        }
			        // Leftover nodes in either input mean the documents differ.
			        if (end && !moreInTextFile && !moreInXmlFile)
			        {
			            result = true;
			        }
			    }
			}
			catch (XmlException)
			{
				// Malformed XML on either side counts as unequal.
				result = false;
			}
			return result;
		}

		private static byte[] GetBytes(string s)
		{
			// Encoder has no byte order mark, so the preamble is empty and "ab" becomes just 4
			// bytes of UTF-16LE.
			byte[] preamble = Compare.Encoder.GetPreamble();
			int byteCount = Compare.Encoder.GetByteCount(s);
			byteCount += preamble.Length;
			byte[] bytes = new byte[byteCount];
			Buffer.BlockCopy(preamble, 0, bytes, 0, preamble.Length);
			Compare.Encoder.GetBytes(s, 0, s.Length, bytes, preamble.Length);
			return bytes;
		}

		internal static Encoding Encoder
		{
			get
			{
				// Little-endian UTF-16 without a byte order mark, created lazily on first use.
				return Compare.s_Encoding ?? (Compare.s_Encoding = new UnicodeEncoding(false, false));
			}
		}

		/// <summary>
		/// Type-aware comparison in which fieldPair's Type1/Type2 and SqlType1/SqlType2 choose the
		/// path. ArgumentException or InvalidCastException from any path is rethrown as
		/// DalbeBexException naming both fields and both runtime types.
		/// </summary>
		internal static int CompareConcreteValues(IComparable o1, IComparable o2, FieldPair fieldPair, bool forceBinaryString = false, bool roundDoubles = false)
		{
			int result;
			try
			{
				// When every present field is computed and either value is the computed-column
				// marker, the values count as equal.
				if ((fieldPair.Field1 == null || fieldPair.Field1.Field.Computed) && (fieldPair.Field2 == null || fieldPair.Field2.Field.Computed) && (o1 is SqlDataCompareComputedColumnMarker || o2 is SqlDataCompareComputedColumnMarker))
				{
					result = 0;
				}
				else if (Compare.GetTypeIsNumber(fieldPair.Type1) && Compare.GetTypeIsNumber(fieldPair.Type2))
				{
					// Only o2 is tested, so any numeric pair whose second value is a SqlDecimal
					// goes through precision and scale rescaling.
					if (o2 is SqlDecimal)
					{
						result = Compare.CompareConcreteSqlDecimals(o1, o2, fieldPair);
					}
					else if (fieldPair.Type1 == fieldPair.Type2)
					{
						// With roundDoubles, doubles within a relative 1e-15 and singles within
						// 1e-07 count as equal instead of using exact CompareTo.
						if (fieldPair.Type1 == ResultsStore.FieldType.Double && roundDoubles && Compare.NearlyEqual((double) o1, (double) o2, 1e-15))
						{
							result = 0;
						}
						else if (fieldPair.Type1 == ResultsStore.FieldType.Single && roundDoubles && Compare.NearlyEqual((float) o1, (float) o2, 1e-07))
						{
							result = 0;
						}
						else
						{
							result = o1.CompareTo(o2);
						}
					}
					else
					{
						try
						{
							if (o1 is SqlDecimal)
							{
								// Unwrapped to decimal so that System.Convert can handle it.
								SqlDecimal sqlDecimal = (SqlDecimal) o1;
								o1 = sqlDecimal.Value;
							}
							// Both values are converted to the second field's type; e.g. Integer32
							// 300 against Integer8 makes Convert.ToByte(300) overflow, and the
							// result is 1.
							IComparable number1 = Compare.ConvertNumberTo(o1, fieldPair.Type2);
							IComparable number2 = Compare.ConvertNumberTo(o2, fieldPair.Type2);
							result = number1.CompareTo(number2);
						}
						catch (OverflowException)
						{
							result = 1;
						}
					}
				}
				else
				{
					string string1 = o1 as string;
					string string2 = o2 as string;
					if (string1 != null && string2 != null)
					{
						result = Compare.CompareConcreteValues(string1, string2, fieldPair, forceBinaryString);
					}
					else if ((string1 != null || string2 != null) && fieldPair.SqlType1 == DalbeBex.Engine.SqlType.ClrType)
					{
						// The first column is a CLR type; its value is cast to string through CLR
						// and then compared as text.
						result = Compare.CompareConcreteValues((string) (o1 as CLR), string2, fieldPair, forceBinaryString);
					}
					else if ((string1 != null || string2 != null) && fieldPair.SqlType2 == DalbeBex.Engine.SqlType.ClrType)
					{
						result = Compare.CompareConcreteValues(string1, (string) (o2 as CLR), fieldPair, forceBinaryString);
					}
					else if ((string1 != null || string2 != null) && fieldPair.SqlType1 == DalbeBex.Engine.SqlType.UniqueIdentifier && string2 != null)
					{
						// A SqlGuid against a string compares the GUID's text form with the
						// string.
						result = Compare.CompareConcreteValues(((SqlGuid) o1).ToString(), string2, fieldPair, forceBinaryString);
					}
					else if ((string1 != null || string2 != null) && string1 != null && fieldPair.SqlType2 == DalbeBex.Engine.SqlType.UniqueIdentifier)
					{
						result = Compare.CompareConcreteValues(string1, ((SqlGuid) o2).ToString(), fieldPair, forceBinaryString);
					}
					else
					{
						// Fallback to the values' own CompareTo; for built-in types of different
						// kinds this throws ArgumentException, which is wrapped below.
						result = o1.CompareTo(o2);
					}
				}
			}
			catch (ArgumentException ex)
			{
				throw new DalbeBexException(string.Format(CultureInfo.InvariantCulture, "Unable to compare between fields {0} and {1}, types being compared {2} and {3}.", new object[]
				{
					fieldPair.Field1?.Name,
					fieldPair.Field2?.Name,
					o1.GetType(),
					o2.GetType()
				}), ex);
			}
			catch (InvalidCastException ex)
			{
				throw new DalbeBexException(string.Format(CultureInfo.InvariantCulture, "Unable to compare fields {0} and {1}, types being compared {2} and {3}.", new object[]
				{
					fieldPair.Field1?.Name,
					fieldPair.Field2?.Name,
					o1.GetType(),
					o2.GetType()
				}), ex);
			}
			return result;
		}

		/// <summary>
		/// When both fields share precision and scale, the values compare directly. Otherwise o1 is
		/// made a SqlDecimal (through decimal if needed) and converted to the second field's
		/// precision and scale before comparing with o2. An overflow or truncation during that
		/// conversion yields 1.
		/// </summary>
		private static int CompareConcreteSqlDecimals(IComparable o1, IComparable o2, FieldPair fieldPair)
		{
			int result;
			try
			{
				if (fieldPair.Field1.Field.Precision == fieldPair.Field2.Field.Precision && fieldPair.Field1.Field.Scale == fieldPair.Field2.Field.Scale)
				{
					result = o1.CompareTo(o2);
				}
				else
				{
					SqlDecimal decimal1;
					if (o1 is SqlDecimal)
					{
						decimal1 = (SqlDecimal) o1;
					}
					else
					{
						decimal value = (decimal) Compare.ConvertNumberTo(o1, ResultsStore.FieldType.Decimal);
						decimal1 = new SqlDecimal(value);
					}
					SqlDecimal rescaled = SqlDecimal.ConvertToPrecScale(decimal1, fieldPair.Field2.Field.Precision, fieldPair.Field2.Field.Scale);
					result = rescaled.CompareTo(o2);
				}
			}
			catch (OverflowException)
			{
				result = 1;
			}
			catch (SqlTruncateException)
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Used with an epsilon of 1e-15 for doubles and 1e-07 for widened singles.
		/// </summary>
		private static bool NearlyEqual(double a, double b, double epsilon)
		{
			double absA = Math.Abs(a);
			double absB = Math.Abs(b);
			double difference = Math.Abs(a - b);
			bool result;
			// A zero operand makes a relative difference meaningless, so an absolute bound of
			// epsilon squared applies: 0 against 1e-31 with epsilon 1e-15 is equal because 1e-31 <
			// 1e-30.
			if (a * b == 0.0)
			{
				result = (difference < epsilon * epsilon);
			}
			else
			{
				// The difference is taken relative to the sum of magnitudes: 1.0 against
				// 1.0000000000000002 gives about 2.2e-16 / 2 = 1.1e-16, below 1e-15, so they are
				// equal.
				result = (difference / (absA + absB) < epsilon);
			}
			return result;
		}

		/// <summary>
		/// True for the ten numeric field types; CompareConcreteValues takes the numeric path only
		/// when both fields' types are among them.
		/// </summary>
		public static bool GetTypeIsNumber(ResultsStore.FieldType fieldType)
		{
			bool result;
			switch (fieldType)
			{
			case ResultsStore.FieldType.Integer8:
			case ResultsStore.FieldType.Integer16:
			case ResultsStore.FieldType.Integer32:
			case ResultsStore.FieldType.Integer64:
			case ResultsStore.FieldType.UInteger16:
			case ResultsStore.FieldType.UInteger32:
			case ResultsStore.FieldType.UInteger64:
			case ResultsStore.FieldType.Single:
			case ResultsStore.FieldType.Double:
			case ResultsStore.FieldType.Decimal:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Converts through System.Convert to the CLR type matching fieldType; out-of-range values
		/// throw OverflowException, which the callers turn into 1.
		/// </summary>
		private static IComparable ConvertNumberTo(IComparable objNum, ResultsStore.FieldType fieldType)
		{
			IComparable result = null;
			switch (fieldType)
			{
			case ResultsStore.FieldType.Integer8:
				result = Convert.ToByte(objNum);
				break;
			case ResultsStore.FieldType.Integer16:
				result = Convert.ToInt16(objNum);
				break;
			case ResultsStore.FieldType.Integer32:
				result = Convert.ToInt32(objNum);
				break;
			case ResultsStore.FieldType.Integer64:
				result = Convert.ToInt64(objNum);
				break;
			case ResultsStore.FieldType.UInteger16:
				result = Convert.ToUInt16(objNum);
				break;
			case ResultsStore.FieldType.UInteger32:
				result = Convert.ToUInt32(objNum);
				break;
			case ResultsStore.FieldType.UInteger64:
				result = Convert.ToUInt64(objNum);
				break;
			case ResultsStore.FieldType.Single:
				result = Convert.ToSingle(objNum);
				break;
			case ResultsStore.FieldType.Double:
				// A float goes through its string form, so 0.1f becomes 0.1 rather than the
				// widened 0.100000001490116 and can match a double column holding 0.1.
				if (objNum is float)
				{
					return double.Parse(objNum.ToString());
				}
				result = Convert.ToDouble(objNum);
				break;
			case ResultsStore.FieldType.Decimal:
				result = Convert.ToDecimal(objNum);
				break;
			default:
				// Non-numeric types are rejected; CompareConcreteValues wraps this exception in
				// DalbeBexException.
				throw new InvalidCastException("Invalid number type cast");
			}
			return result;
		}
	}
}
