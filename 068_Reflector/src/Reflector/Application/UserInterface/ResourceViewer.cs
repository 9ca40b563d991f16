/*
 * Shows the content of an assembly resource by choosing one child viewer from the resource's kind
 * and from its name's extension. Setting Value calls Translate once the control has a parent.
 * Translate shows assembly references as text and passes raw resource bytes to ShowBuffer, which
 * picks a resource list, image, cursor, text, XML, BAML or hex view by the lower-cased extension.
 * Every Show method goes through the private Viewer property, which keeps at most one child
 * control and reuses the current one when it already has the needed type. XML and BAML content is
 * written as indented, highlighted markup by Xml2Html into an HtmlFormatterViewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Reflector;
using Reflector.CodeModel;

using Reflector.BamlDecompiler.MarkupReflection;
using Reflector.BamlDecompiler.Model;
using Reflector.BamlDecompiler;

namespace Reflector.Application.UserInterface
{
	/// <summary>
	/// Host control whose only child is the current viewer; the command bar manager it keeps is
	/// passed to the list and formatter viewers it creates.
	/// </summary>
	internal class ResourceViewer : System.Windows.Forms.Control
	{
		/// <summary>
		/// Fills its parent; the manager is only stored here and used later when viewers are built.
		/// </summary>
		public ResourceViewer(ICommandBarManager commandBarManager)
		{
			this.TabStop = false;
			this.Dock = DockStyle.Fill;

			this.commandBarManager = commandBarManager;
		}

		public object Value
		{
			get { return this.value; }
			// Translation waits until the control has a parent; Value's setter is the only shown
			// caller of Translate, so a value assigned earlier is not shown until Value is set
			// again.
			set 
			{
				this.value = value;
				if (this.Parent != null) this.Translate();
			}
		}

		/// <summary>
		/// IAssemblyReferenceResource is tested before IResource, so a value that is both is shown
		/// as the reference text; any other value, including null, clears the host.
		/// </summary>
		private void Translate()
		{
			IAssemblyReferenceResource assemblyReferenceResource = this.value as IAssemblyReferenceResource;
			if (assemblyReferenceResource != null)
			{
				this.ShowText(assemblyReferenceResource.AssemblyReference.ToString());
				return;
			}

			IResource resource = this.value as IResource;
			if (resource != null)
			{
				// ResourceInformation supplies the bytes; null means there is nothing to show and
				// the host is emptied.
				byte[] value = new ResourceInformation(resource).Value;
				if (value != null)
				{
					this.ShowBuffer(resource.Name, value);
				}
				else
				{
					this.Viewer = null;
				}
				return;
			}

			this.Viewer = null;
		}

		/// <summary>
		/// The name's extension selects the viewer. If Path.GetExtension throws ArgumentException,
		/// the extension stays empty and the bytes fall to the hex view. Example: "Form1.resources"
		/// gives ".resources" and the resource list; "logo.PNG" gives ".png" after invariant
		/// lower-casing and the image view.
		/// </summary>
		private void ShowBuffer(string resourceName, byte[] buffer)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
			string extension = String.Empty;
			try
			{
				extension = Path.GetExtension(resourceName);
			}
			catch (ArgumentException)
			{
			}

			switch (extension.ToLower(CultureInfo.InvariantCulture))
			{
				case ".resources":
				{
					try
					{
						// Errors while reading the resource table arrive as one of the four caught
						// exceptions and are shown as text in place of the list.
						ResourceReader reader = new ResourceReader(stream);
						// An existing list viewer is reused; building a new one would add another
						// context menu to the shared manager.
						ResourceListViewer resourceListViewer = this.Viewer as ResourceListViewer;
						if (resourceListViewer == null)
						{
							resourceListViewer = new ResourceListViewer(this.commandBarManager);
						}
						this.Viewer = resourceListViewer;
						resourceListViewer.Value = reader;
					}
					catch (InvalidOperationException exception)
					{
						this.ShowText(exception.Message);
					}
					catch (NotSupportedException exception)
					{
						this.ShowText(exception.Message);
					}
					catch (IOException exception)
					{
						this.ShowText(exception.Message);
					}
					catch (ArgumentOutOfRangeException exception)
					{
						this.ShowText(exception.Message);
					}
					break;
				}

				case ".jpg":
				case ".jpeg":
				case ".png":
				case ".gif":
				case ".bmp":
				case ".ico":
				case ".tif":
				case ".tiff":
				case ".emf":
				{
					try
					{
						// An unreadable image raises ArgumentException and is reported in a
						// warning box; the previous viewer stays because ShowImage is not reached.
						this.ShowImage(new Bitmap(stream));
					}
					catch (ArgumentException exception)
					{
						MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					break;
				}

				case ".cur":
				{
					try
					{
						// ".cur" data is loaded as an Icon and converted to a bitmap, unlike
						// ".cursor" below, which is drawn through a Cursor.
						this.ShowImage(new Icon(stream).ToBitmap());
					}
					catch (ArgumentException exception)
					{
						MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					break;
				}

				case ".cursor":
				{
					try
					{
						this.ShowCursor(new Cursor(stream));
					}
					catch (ArgumentException exception)
					{
						MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					break;
				}

				case ".lproj":
				case ".rc":
				case ".htm":
				case ".html":
				case ".asp":
				case ".aspx":
				case ".txt":
				case ".cs":
				case ".cpp":
				case ".h":
				case ".inc":
				case ".log":
				case ".mof":
				case ".config":
				{
					// StreamReader detects a byte order mark and otherwise decodes as UTF-8;
					// disposing it also closes the memory stream.
					using (StreamReader reader = new StreamReader(stream))
					{
						this.ShowText(reader.ReadToEnd());
					}
					break;
				}
				case ".xml":
				case ".xsl":
				case ".xsd":
				case ".wsdl":
				case ".xslt":
				{
					// XML-like files go through ShowXml, which falls back to plain text when the
					// content does not parse.
					using (StreamReader reader = new StreamReader(stream))
					{
						this.ShowXml(reader.ReadToEnd());
					}
					break;
				}
				case ".baml":
				{
					ShowBaml(stream);
					break;
				}
				default:
				{
					// Any extension not listed, including an empty one, gets the hex dump.
					this.ShowByteArray(stream);
					break;
				}
			}
		}

		/// <summary>
		/// Converts a BAML stream to XAML text: XmlBamlReader reads the BAML with the given type
		/// resolver, an XPathDocument is built from that reader, and the navigator created by
		/// XamlData supplies the OuterXml. MyTypeResolver returns null for every lookup, so the
		/// reader gets no type or dependency-property information from it.
		/// </summary>
		internal static string DecompileBaml(System.IO.MemoryStream resourceStream)
		{
			BamlFile file = new BamlFile(new Uri("compiled/test.baml", UriKind.Relative), resourceStream);

			ITypeResolver typeResolver = new MyTypeResolver();
			string text;
			using (XmlBamlReader bamlReader = new XmlBamlReader(file.Stream, typeResolver))
			{
				IXamlFile xamlFile = new CompiledXamlFile(file, typeResolver);
				XamlData xamlData = new XamlData(xamlFile, new XPathDocument(bamlReader));

				text = xamlData.CreateNavigator().OuterXml;

			}

			return text;
		}

		/// <summary>
		/// The stream is converted to XAML text and shown as XML; any exception of any type is
		/// shown as its full ToString text, including the stack trace.
		/// </summary>
		private void ShowBaml(System.IO.MemoryStream resourceStream)
		{

			try
			{
				string text = DecompileBaml(resourceStream);

				this.ShowXml(text);
			}
			catch (Exception e)
			{
				this.ShowText(e.ToString());
			}
		}

		/// <summary>
		/// XmlResolver is null, so no external DTDs or entities are fetched while loading; text
		/// that is not well-formed XML is shown as plain text.
		/// </summary>
		private void ShowXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException)
			{
				this.ShowText(xml);
				return;
			}
			
			// A new formatter viewer is built on each call; the tree is written into it and Flush
			// is called before it is installed as the current viewer.
			HtmlFormatterViewer formatterViewer = new HtmlFormatterViewer(this.commandBarManager, false);
			formatterViewer.Indentation = 2;
			ResourceViewer.Xml2Html(doc.DocumentElement, formatterViewer);
			formatterViewer.Flush();
			this.Viewer = formatterViewer;
		}

		/// <summary>
		/// Writes one element recursively: the name as a keyword, each attribute as its name plus a
		/// quoted literal value, child nodes indented one level on their own lines, then a closing
		/// tag; an element with no child nodes becomes self-closing. Example: &lt;a
		/// x="1"&gt;&lt;b/&gt;&lt;/a&gt; is written as '&lt;a x="1"&gt;', a new line, an indented
		/// '&lt;b/&gt;', a new line, then '&lt;/a&gt;'.
		/// </summary>
		internal static void Xml2Html(XmlElement ele, IFormatterViewer formatterViewer)
		{
			formatterViewer.Write("<");
			formatterViewer.WriteKeyword(ele.Name);


			foreach (XmlAttribute attr in ele.Attributes)
			{
				formatterViewer.Write(" ");
				formatterViewer.Write(attr.Name);
				// An attribute with an empty value is written as its bare name, without ="".
				if (!String.IsNullOrEmpty(attr.Value))
					formatterViewer.WriteLiteral(String.Format("=\"{0}\"", attr.Value));
			}

			if (ele.ChildNodes.Count > 0)
			{

				formatterViewer.Write(">");
				formatterViewer.WriteIndent();
				formatterViewer.WriteLine();

				// empty turns true after the first child is written, so line breaks go between
				// children but not before the first, and one more comes before the closing tag.
				bool empty = false;
				foreach (XmlNode node in ele.ChildNodes)
				{
					if (empty)
						formatterViewer.WriteLine();

					// Child elements recurse; comments go through WriteComment; text, CDATA and
					// every other node kind are written as their OuterXml.
					if (node.NodeType == XmlNodeType.Element)
						ResourceViewer.Xml2Html(node as XmlElement, formatterViewer);
					else if (node.NodeType == System.Xml.XmlNodeType.Comment)
						formatterViewer.WriteComment(node.OuterXml);
					else
						formatterViewer.Write(node.OuterXml);

					empty = true;
				}
				formatterViewer.WriteOutdent();

				if (empty)
					formatterViewer.WriteLine();

				formatterViewer.Write("</");
				formatterViewer.WriteKeyword(ele.Name);
				formatterViewer.Write(">");
			}
			else
				formatterViewer.Write("/>");
		}

		/// <summary>
		/// Reuses the current StringViewer when there is one; ShowByteArray and ShowImage follow
		/// the same pattern with their own viewer types.
		/// </summary>
		public void ShowText(string value)
		{
			StringViewer stringViewer = this.Viewer as StringViewer;
			if (stringViewer == null) stringViewer = new StringViewer();
			this.Viewer = stringViewer;
			stringViewer.Value = value;
		}

		/// <summary>
		/// Position is reset to 0 so the whole stream is copied wherever it was left; the length is
		/// cast to int for the array size.
		/// </summary>
		public void ShowByteArray(System.IO.Stream stream)
		{
			ByteArrayViewer byteArrayViewer = this.Viewer as ByteArrayViewer;
			if (byteArrayViewer == null) byteArrayViewer = new ByteArrayViewer();
			this.Viewer = byteArrayViewer;

			stream.Position = 0;
			int length = (int) stream.Length;
			byte[] array = new byte[length];
			stream.Read(array, 0, length);
			byteArrayViewer.Value = array;
		}

		/// <summary>
		/// Draws the cursor onto a bitmap of the cursor's size over a dark cyan fill, so
		/// transparent cursor pixels show as that colour.
		/// </summary>
		public void ShowCursor(Cursor cursor)
		{
			Bitmap bitmap = new Bitmap(cursor.Size.Width, cursor.Size.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (SolidBrush brush = new SolidBrush(Color.DarkCyan))
			{
				graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
				cursor.Draw(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			}
			this.ShowImage(bitmap);
		}

		/// <summary>
		/// Reuses the current ImageViewer or creates one before the image is assigned.
		/// </summary>
		private void ShowImage(Image image)
		{
			ImageViewer imageViewer = this.Viewer as ImageViewer;
			if (imageViewer == null) imageViewer = new ImageViewer();
			this.Viewer = imageViewer;
		
			if (!ImageAnimator.CanAnimate(image))
			{
				imageViewer.Value = image;
			}
			else
			{
				imageViewer.Value = new Bitmap(image.Width, image.Height);
			}
		}

		/// <summary>
		/// The single child control counts as the current viewer; with zero children, or more than
		/// one, the getter returns null. Setting a different control clears all children and adds
		/// the new one, null leaves the host empty, and setting the control already shown does
		/// nothing.
		/// </summary>
		private System.Windows.Forms.Control Viewer
		{
			get
			{
				if (this.Controls.Count == 1) return this.Controls[0];
				return null;
			}

			set
			{
				if (value != this.Viewer)
				{
					this.Controls.Clear();
					if (value != null) this.Controls.Add(value);
				}
			}
		}

		/// <summary>
		/// Read-only, non-wrapping text box that shows bytes as a hex dump.
		/// </summary>
		private class ByteArrayViewer : System.Windows.Forms.TextBox
		{
			public ByteArrayViewer()
			{
				this.Dock = DockStyle.Fill;
				this.BackColor = Color.FromArgb(255, 255, 225);
				this.Multiline = true;
				this.ReadOnly = true;
				this.WordWrap = false;
				this.Font = new Font("Consolas", 7.5f);
				this.ScrollBars = ScrollBars.Both;
			}

			/// <summary>
			/// Each line is an 8-digit hex offset, a colon, 16 two-digit hex bytes each followed by
			/// a space (blank slots past the end), a space, then a character column where control
			/// characters become '.' and bytes above 127 decode to '?' under ASCII. Example: bytes
			/// 48 69 0A give '00000000:48 69 0A ', thirteen padded slots, then ' Hi.'. Offsets 0 to
			/// 4080 are dumped in full, 256 lines; the offset 4096 line shows only '...' and ends
			/// the dump.
			/// </summary>
			public byte[] Value
			{
				set
				{
					this.value = value;
					using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
					{
						for (int offset = 0; offset < value.Length; offset += 16)
						{
							writer.Write(offset.ToString("X8", CultureInfo.InvariantCulture));
							writer.Write(":");

							if (offset >= 4096)
							{
								writer.Write("...");
								break;
							}
							else
							{
								for (int i = offset; i < offset + 16; i++)
								{
									if (i < value.Length)
									{
										writer.Write((i < value.Length) ? value[i].ToString("X2", CultureInfo.InvariantCulture) : "  ");
									}
									else
									{
										writer.Write("  ");
									}

									writer.Write(" ");
								}

								writer.Write(" ");
								for (int i = offset; i < offset + 16; i++)
								{
									if (i < value.Length)
									{
										char[] chars = Encoding.ASCII.GetChars(new byte[] { value[i] });
										writer.Write(Char.IsControl(chars[0]) ? '.' : chars[0]);
									}
								}
							}

							writer.WriteLine();
						}

						writer.Flush();
						this.Text = writer.ToString();
					}
				}

				get
				{
					return this.value;
				}
			}

			private byte[] value;
		}

		/// <summary>
		/// Read-only text box for plain text; text assigned while it is hidden is held in the text
		/// field until it becomes visible.
		/// </summary>
		private class StringViewer : System.Windows.Forms.TextBox
		{
			public StringViewer()
			{
				this.Dock = DockStyle.Fill;
				this.BackColor = Color.FromArgb(255, 255, 225);
				this.Multiline = true;
				this.ReadOnly = true;
				this.ScrollBars = ScrollBars.Both;
				this.WordWrap = false;
				this.Font = new Font("Consolas", 8.25f);
			}

			/// <summary>
			/// While hidden, the getter still returns the earlier Text, because the new value only
			/// reaches Text in OnVisibleChanged.
			/// </summary>
			public string Value
			{
				get { return this.Text; }
				set
				{
					if (this.Visible)
					{
						this.Text = value;
					}
					else
					{
						this.text = value;
					}
				}
			}

			/// <summary>
			/// The pending text is cleared after use, so later visibility changes do not overwrite
			/// text set while the box was visible.
			/// </summary>
			protected override void OnVisibleChanged(System.EventArgs e)
			{
				base.OnVisibleChanged(e);
				if (this.text != null)
				{
					this.Text = this.text;
					this.text = null;
				}
			}

			private string text;
		}

		/// <summary>
		/// Scrolling panel that holds one auto-sized PictureBox.
		/// </summary>
		private class ImageViewer : ScrollableControl
		{
			public ImageViewer()
			{
				this.Dock = DockStyle.Fill;
				this.AutoScroll = true;
				this.BackColor = Color.FromArgb(255, 255, 225);

				this.pictureBox = new PictureBox();
				this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
				this.Controls.Add(pictureBox);
			}

			public System.Drawing.Image Value
			{
				get { return this.pictureBox.Image; }
				set
				{
					// The scroll position goes back to the origin first, so the 20,20 location
					// counts from the unscrolled top-left; the 40 pixel margin leaves space past
					// the far edges too.
					this.AutoScrollPosition = new Point(0, 0);
					this.AutoScrollMargin = new Size(40, 40);
					this.pictureBox.Location = new Point(20, 20);
					this.pictureBox.Size = value.Size;
					this.pictureBox.Image = value;
				}
			}

			private PictureBox pictureBox;
		}

		/// <summary>
		/// Details list of the entries a ResourceReader yields, with Name, Value and Type columns,
		/// multi-select, sorting by column click, and a Copy and Save As context menu.
		/// </summary>
		private class ResourceListViewer : System.Windows.Forms.ListView
		{
			public ResourceListViewer(ICommandBarManager commandBarManager)
			{
				this.Dock = DockStyle.Fill;
				this.View = System.Windows.Forms.View.Details;
				this.MultiSelect = true;
				this.AllowColumnReorder = true;
				this.FullRowSelect = true;
				this.HeaderStyle = ColumnHeaderStyle.Clickable;
				this.HideSelection = false;

				ColumnHeader column;

				// Set up columns
				column = new ColumnHeader();
				column.Text = "Name";
				column.Width = 240;
				this.Columns.Add(column);

				column = new ColumnHeader();
				column.Text = "Value";
				column.Width = 300;
				this.Columns.Add(column);

				column = new ColumnHeader();
				column.Text = "Type";
				column.Width = 500;
				this.Columns.Add(column);

				this.SmallImageList = ImageResource.BrowserImageList;

				// Each instance adds a context menu to the shared manager; the cast requires
				// AddContextMenu to return a WinForms ContextMenu.
				ICommandBar contextCommandBar = commandBarManager.CommandBars.AddContextMenu("ResourceListViewerContextMenu");
				contextCommandBar.Items.AddButton(StringTable.GetString("Command.Copy"), CommandIcons.Copy, Copy_Click, Keys.C | Keys.Control);
				contextCommandBar.Items.AddSeparator();
				this.saveAsButton = contextCommandBar.Items.AddButton(StringTable.GetString("Command.SaveAs"), CommandIcons.Save, SaveAs_Click);
				this.ContextMenu = (System.Windows.Forms.ContextMenu) contextCommandBar;
			}

			/// <summary>
			/// Sorting is turned off before refilling so rows keep reader order until a column is
			/// clicked. Each row gets exactly three cells: on an exception, its message and type
			/// name; on null, "(null)" and "&lt;Unknown&gt;"; otherwise a value text (the string, a
			/// byte summary for MemoryStream or byte[], or ToString with "&lt;Unknown&gt;" on
			/// FormatException) and the value's type name. Tag keeps the Resource for the activate,
			/// copy and save handlers.
			/// </summary>
			public ResourceReader Value
			{
				get { return this.value; }
				set
				{
					this.value = value;
					this.BeginUpdate();
					this.Sorting = SortOrder.None;
					this.Items.Clear();
					foreach (Resource resource in value)
					{
						string key = resource.Name;
						object obj = resource.Value;

						System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
						item.Tag = resource;

						item.Text = key;
						if (resource.Exception != null)
						{
							item.SubItems.Add(resource.Exception.Message);
							item.SubItems.Add(resource.Exception.GetType().AssemblyQualifiedName);
							item.ImageIndex = 166;
						}
						else if (obj == null)
						{
							item.SubItems.Add("(null)");
							item.SubItems.Add("<Unknown>");
							item.ImageIndex = 0;
						}
						else
						{
							Stream stream;
							switch (obj.GetType().FullName)
							{
								case "System.String":
									item.ImageIndex = 162;
									item.SubItems.Add(obj.ToString());
									break;
								case "System.IO.MemoryStream":
									// This Read starts at the stream's current position;
									// GetByteArray rewinds to 0 before it reads.
									stream = (Stream) obj;
									byte[] buffer = new byte[stream.Length];
									stream.Read(buffer, 0, buffer.Length);
									item.ImageIndex = 158;
									item.SubItems.Add(FormatByteArray(buffer));
									break;
								case "System.Byte[]":
									item.ImageIndex = 158;
									item.SubItems.Add(FormatByteArray((byte[]) obj));
									break;
								default:
								{
									try
									{
										item.ImageIndex = 159;
										string text = obj.ToString();
										item.SubItems.Add(text);
									}
									catch (FormatException)
									{
										item.ImageIndex = 166;
										item.SubItems.Add("<Unknown>");
									}
									break;
								}
							}
							item.SubItems.Add(obj.GetType().FullName);
						}

						this.Items.Add(item);
					}

					this.EndUpdate();

					if (this.Items.Count > 0)
					{
						this.SelectedItems.Clear();
						this.Items[0].Selected = true;
						this.Items[0].Focused = true;
					}
				}
			}

			/// <summary>
			/// Space acts as item activation, so it opens a byte-array resource, and is marked
			/// handled before base processing.
			/// </summary>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				if (e.KeyData == Keys.Space)
				{
					this.OnItemActivate(EventArgs.Empty);
					e.Handled = true;
				}
				base.OnKeyDown(e);
			}

			/// <summary>
			/// Acts only when exactly one row is selected and its value is a MemoryStream or
			/// byte[]. The bytes are written to a file in a temp subfolder, named from the resource
			/// name, and the file is opened with its default program. A Win32Exception from
			/// Process.Start shows a message naming the path; any other exception while writing or
			/// starting shows its message.
			/// </summary>
			protected override void OnItemActivate(System.EventArgs e)
			{
				if (this.SelectedItems.Count == 1)
				{
					System.Windows.Forms.ListViewItem item = this.SelectedItems[0];
					Resource resource = (Resource) item.Tag;
					if (IsByteArray(resource.Value))
					{
						string tempPath = Path.Combine(Environment.ExpandEnvironmentVariables(@"%Temp%\Reflector"), Path.GetFileName(GetFileName(resource.Name)));
						try
						{
							using (Stream stream = File.Create(tempPath))
							{
								byte[] buffer = GetByteArray(resource.Value);
								stream.Write(buffer, 0, buffer.Length);
							}

							try
							{
								Process.Start(tempPath);
							}
							catch (Win32Exception)
							{
								MessageBox.Show(null, String.Format(CultureInfo.InvariantCulture, StringTable.GetString("MessageText.FileOpenOpenWithPermission"), tempPath), StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						catch (Exception exception)
						{
							MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}

			/// <summary>
			/// Save As is disabled first, so it is enabled only when exactly one row is selected
			/// and that row holds a MemoryStream or byte[].
			/// </summary>
			protected override void OnSelectedIndexChanged(System.EventArgs e)
			{
				this.saveAsButton.Enabled = false;

				if (this.SelectedItems.Count == 1)
				{
					System.Windows.Forms.ListViewItem item = this.SelectedItems[0];
					Resource resource = (Resource) item.Tag;
					if (resource.Value != null && IsByteArray(resource.Value))
					{
						this.saveAsButton.Enabled = true;
					}
				}

				base.OnSelectedIndexChanged(e);
			}

			/// <summary>
			/// Orders rows by String.CompareTo on one column's text, which compares by the current
			/// culture; every row has three cells, so any clicked column index is in range.
			/// </summary>
			private class Comparer : IComparer
			{
				public Comparer(int columnIndex)
				{
					this.columnIndex = columnIndex;
				}

				public int Compare(object x, object y)
				{
					string left = (x as ListViewItem).SubItems[this.columnIndex].Text;
					string right = (y as ListViewItem).SubItems[this.columnIndex].Text;
					return left.CompareTo(right);
				}

				private int columnIndex;
			}

			/// <summary>
			/// Writes one line per selected row: the name and, for string values, '=' plus the
			/// value with CRLF turned into LF; other values copy the name alone. Example: name
			/// Title with value "A\r\nB" gives "Title=A\nB" and a line end. Clipboard errors are
			/// shown in a message box.
			/// </summary>
			private void Copy_Click(object sender, EventArgs e)
			{
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
				{
					foreach (System.Windows.Forms.ListViewItem item in this.SelectedItems)
					{
						Resource resource = (Resource) item.Tag;
						if (resource != null)
						{
							writer.Write(item.Text);
							if (resource.Value is string)
							{
								string value = (string) resource.Value;
								value = value.Replace("\r\n", "\n");
								writer.Write("=");
								writer.Write(value);
							}
							writer.WriteLine();
						}
					}

					try
					{
						Clipboard.SetDataObject(writer.ToString(), true);
					}
					catch (SystemException exception)
					{
						MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}

			/// <summary>
			/// The dialog proposes GetFileName of the resource name and puts a filter for its
			/// extension in front of All Files. Example: "Data.Pack.bin" gives ".bin" and "Bin
			/// files (*.bin)|*.bin|" before the all-files entry. If ShowDialog throws, result stays
			/// None and nothing is written.
			/// </summary>
			private void SaveAs_Click(object sender, EventArgs e)
			{
				if (this.SelectedItems.Count == 1)
				{
					System.Windows.Forms.ListViewItem item = this.SelectedItems[0];
					Resource resource = (Resource) item.Tag;
					if (resource.Value != null && IsByteArray(resource.Value))
					{
						SaveFileDialog dialog = new SaveFileDialog();
						dialog.Title = StringTable.GetString("Dialog.ResourceExtract.Caption");
						string extension = GetFileExtension(resource.Name);
						dialog.Filter = StringTable.GetString("FilterString.AllFiles") + " (*.*)|*.*";
						dialog.FileName = GetFileName(resource.Name);
						dialog.AddExtension = true;
						dialog.DefaultExt = extension;
						// The length check skips a bare ".", for which Substring(1, 1) would
						// throw.
						if (extension != null && extension.Length > 1)
						{
							dialog.Filter = extension.Substring(1, 1).ToUpper(CultureInfo.InvariantCulture) + extension.Substring(2).ToLower(CultureInfo.InvariantCulture) + " files (*" + extension + ")|*" + extension + "|" + dialog.Filter;
						}
						
						DialogResult result = DialogResult.None;
						try
						{
							result = dialog.ShowDialog();
						}
						catch (ArgumentException exception)
						{
							MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						catch (InvalidOperationException exception)
						{
							MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						if (result == DialogResult.OK)
						{
							try
							{
								using (Stream stream = dialog.OpenFile())
								{
									byte[] buffer = GetByteArray(resource.Value);
									stream.Write(buffer, 0, buffer.Length);
								}
							}
							catch (UnauthorizedAccessException exception)
							{
								MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
							catch (IOException exception)
							{
								MessageBox.Show(null, exception.Message, StringTable.GetString("MessageTitle.FileLoadError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns the text after the last '~', or after the last '.' when there is no '~', or
			/// the whole value when neither occurs. Example: "Images~logo.png" gives "logo.png".
			/// </summary>
			private static string GetFileName(string value)
			{
				int i = value.LastIndexOf("~");
				if (i == -1) i = value.LastIndexOf(".");
				return (i != -1) ? value.Substring(i + 1) : value;
			}

			/// <summary>
			/// The result keeps the dot: "a.b.txt" gives ".txt"; a name without a dot gives an
			/// empty string.
			/// </summary>
			private static string GetFileExtension(string resourceName)
			{
				string value = String.Empty;
				int i = resourceName.LastIndexOf('.');
				if (i != -1) value = resourceName.Substring(i);
				return value;
			}

			/// <summary>
			/// Matches exact type names, so MemoryStream subclasses are not taken; the stream is
			/// rewound before reading so repeated calls return all bytes. Other values give null,
			/// which callers rule out first through IsByteArray.
			/// </summary>
			private static byte[] GetByteArray(object value)
			{
				if (value.GetType().FullName == "System.IO.MemoryStream")
				{
					MemoryStream stream = (MemoryStream) value;
					stream.Position = 0;
					byte[] buffer = new byte[stream.Length];
					stream.Read(buffer, 0, buffer.Length);
					return buffer;
				}
				else if (value.GetType().FullName == "System.Byte[]")
				{
					byte[] buffer = (byte[]) value;
					return buffer;
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Same exact type-name test as GetByteArray; null gives false.
			/// </summary>
			private static bool IsByteArray(object value)
			{
				if (value != null && (value.GetType().FullName == "System.IO.MemoryStream" ||
					value.GetType().FullName == "System.Byte[]"))
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Writes up to 8 bytes as uppercase hex with no zero padding, then "... " if there are
			/// more, then the length in braces. Example: 0A FF 03 gives "A FF 3 {3 bytes}"; 20
			/// bytes give the first 8, "... " and "{20 bytes}".
			/// </summary>
			private static string FormatByteArray(byte[] value)
			{
				string result;
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
				{
					int length = value.Length > 8 ? 8 : value.Length;
					for (int i = 0; i < length; i++)
					{
						writer.Write(value[i].ToString("X"));
						writer.Write(" ");
					}
					if (value.Length > 8)
					{
						writer.Write("... ");
					}

					writer.Write("{");
					writer.Write(value.Length.ToString(CultureInfo.InvariantCulture));
					writer.Write(" ");
					writer.Write("bytes");
					writer.Write("}");
					result = writer.ToString();
				}
				return result;
			}

			/// <summary>
			/// Each click installs a new Comparer for that column and sorts ascending; a second
			/// click on the same column does not reverse the order.
			/// </summary>
			protected override void OnColumnClick(ColumnClickEventArgs e)
			{
				base.OnColumnClick(e);
				this.ListViewItemSorter = new Comparer(e.Column);
				this.Sorting = SortOrder.Ascending;
			}

			/// <summary>
			/// The reader last assigned, returned by Value's getter.
			/// </summary>
			private ResourceReader value;
			/// <summary>
			/// Enabled and disabled by OnSelectedIndexChanged; SaveAs_Click checks the selection
			/// again itself.
			/// </summary>
			private ICommandBarItem saveAsButton;
		}

		/// <summary>
		/// Kept from the constructor and passed to the list and formatter viewers built later.
		/// </summary>
		private ICommandBarManager commandBarManager;
		/// <summary>
		/// Last object assigned to Value; Translate reads it.
		/// </summary>
		private object value;
	}


	/// <summary>
	/// Resolver passed to the BAML reading code; both lookups return null for any input, so it
	/// resolves no types or dependency properties.
	/// </summary>
	internal class MyTypeResolver : ITypeResolver
	{
		public IType GetTypeByAssemblyQualifiedName(string name)
		{
			return null;
		}

		public IDependencyPropertyDescriptor GetDependencyPropertyDescriptor(string name, IType ownerType, IType targetType)
		{
			return null;
		}
	}
}
