using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using App.Resources;
using Configuration2;
using HelpContent;

namespace HtmlRtf
{
	/// <summary>
	/// Converts help HTML to RTF with one XSLT transform compiled once from an embedded stylesheet,
	/// and resolves external references through embedded resources.
	/// </summary>
	internal static class HtmlRtfConverter
	{
		private static readonly XslCompiledTransform htmlToRtfTransform = GetHtmlToRtfTransform();
		/// <summary>
		/// Shared by every reader made in CreateReaderSettings, so a document's external references
		/// resolve to embedded resources instead of files.
		/// </summary>
		private static readonly Converter<string, Stream> converter = CreateImageResourceLookupConverter(AppResources.ResourceManager);

		private static XslCompiledTransform GetHtmlToRtfTransform()
		{
			var transform = new XslCompiledTransform();
			var xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(AppResources.html2rtf_xsl);
			transform.Load(xmlDoc);
			return transform;
		}

		/// <summary>
		/// Parses the HTML block into an RTF string, and reads the title and dimensions embedded in it.
		/// </summary>
		/// <param name="html">The HTML block to convert to RTF</param>
		/// <param name="title">Returns the title of the HTML document</param>
		/// <param name="dimensions">Returns the dimensions embedded into the HTML document. Will return -1 if they were not specified.</param>
		/// <returns>
		/// The RTF version of the HTML block.
		/// </returns>
		public static string ConvertHtml2Rtf(string html, out string title, out Size dimensions, Converter<string, Image> imageSourceDelegate)
		{
			// Each dimension stays -1 unless a matching attribute parses as an integer, so callers
			// can tell "not specified" apart from a real size.
			dimensions = new Size(-1, -1);
			title = string.Empty;

			try
			{

				XmlReaderSettings htmlXmlReaderSettings = CreateReaderSettings();
				// This first pass reads only the title and dimension attributes. The document is
				// then read again from the start for the transform, because an XmlReader cannot
				// rewind.
				using (XmlReader reader = XmlReader.Create(new StringReader(html), htmlXmlReaderSettings))
				{
					try
					{
						reader.MoveToContent();
						reader.ReadStartElement((string)StringTable2.StringSegment194());
						reader.ReadStartElement((string)StringTable2.StringSegment195());
						reader.ReadStartElement((string)StringTable2.StringSegment196());
						title = reader.ReadString();
						// Skips forward to the element that carries the dimensions. Attributes
						// that do not parse as integers are ignored, not reported.
						reader.ReadToFollowing((string)StringTable2.StringSegment197());
						if (reader.HasAttributes)
						{
							for (int i = 0; i < reader.AttributeCount; i++)
							{
								reader.MoveToAttribute(i);
								string value = reader.Value;
								int x;
								if (int.TryParse(value, out x))
								{
									if (reader.Name == (string)StringTable2.StringSegment198())
									{
										dimensions.Height = x;
									}
									else if (reader.Name == (string)StringTable2.StringSegment199())
									{
										dimensions.Width = x;
									}
								}
							}

							// Puts the reader back on the element after walking its attributes.
							reader.MoveToElement();
						}
					}
					catch (XmlException)
					{
						// Silently consume the XmlException that is expected when we don't completely treat the document.
					}
				}

				using (var input = new StringReader(html))
				{
					using (var reader = XmlReader.Create(input, htmlXmlReaderSettings))
					{
						using (var output = new StringWriter())
						{
							var xsltArgumentList = new XsltArgumentList();
							var imageLibrary = new ImageLoader(imageSourceDelegate);
							xsltArgumentList.AddExtensionObject((string)StringTable2.TextAt63056Len64(), imageLibrary);

							// Errors thrown inside the ImageLoader extension object come back
							// wrapped in an XsltException; the catch below unwraps them.
							htmlToRtfTransform.Transform(reader, xsltArgumentList, output);
							return output.ToString();
						}
					}
				}

			}
			catch (System.Xml.Schema.XmlSchemaException e)
			{
				// Parse and schema errors are passed to the caller as ArgumentException, keeping
				// the line and position of the fault.
				throw new ArgumentException(String.Format((string)StringTable2.TextAt150502Len56(), e.Message, e.LineNumber, e.LinePosition), (string)StringTable2.StringSegment194(), e);
			}
			catch (XmlException e)
			{
				throw new ArgumentException(e.Message, (string)StringTable2.StringSegment194(), e);
			}
			catch (XsltException e)
			{
				var exception = e.InnerException as ImageLoader.ImageLoadException;
				if (exception != null)
				{
					throw new ArgumentException((string)StringTable2.TextAt149320Len60() + exception.InnerException.Message, (string)StringTable2.TextAt148532Len38(), e);
				}

				// XSLT errors that did not come from image loading are rethrown unchanged.
				throw;
			}
		}

		private static XmlReaderSettings CreateReaderSettings()
		{
			// The DTD is allowed and comments and processing instructions are dropped, so the
			// XHTML input can declare entities without being validated.
			return new XmlReaderSettings
			{
				ProhibitDtd = false,
				ValidationType = ValidationType.None,
				IgnoreComments = true,
				IgnoreProcessingInstructions = true,
				ConformanceLevel = ConformanceLevel.Auto,
				XmlResolver = new StreamUrlResolver(converter)
			};
		}

		private static Converter<string, Stream> CreateImageResourceLookupConverter(ResourceManager resourceManager)
		{
			return path =>
			{
				// Only the file name is used, so any directory part of a referenced path is
				// ignored.
				string filenameSansExtension = Path.GetFileNameWithoutExtension(path);

				// Replace '-' with '_' as '-' is not valid .NET resource filename
				filenameSansExtension = filenameSansExtension.Replace('-', '_');
				// A resource missing from the manager gives null. The same happens for a type
				// other than string or byte[], and the resolver then gets no stream.
				object resource = resourceManager.GetObject(filenameSansExtension);
				if (resource != null)
				{
					byte[] bytes = null;
					if (resource is string)
					{
						var svgXml = resource as string;
						// String resources, such as SVG markup, are turned into UTF-8 bytes.
						bytes = Encoding.UTF8.GetBytes(svgXml);
					}
					else if (resource is byte[])
					{
						bytes = resource as byte[];
					}
					if (bytes != null)
					{
						var memoryStream = new MemoryStream(bytes);
						return memoryStream;
					}
				}

				return null;
			};
		}

	}
}
