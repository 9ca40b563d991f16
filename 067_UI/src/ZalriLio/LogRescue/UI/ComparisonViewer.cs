/*
 * Shows one value, or compares a current value with a previous one, in a user control that stacks
 * four child viewers and shows one at a time. ShowValue and CompareValues unwrap a
 * SqlVariantContainer and pick a viewer by the value's runtime type. They then hand off to the
 * Show or Compare methods, and each of these hides every child through HideAll before it fills and
 * shows its own. Streams and readers passed in belong to the viewer from then on: each is closed
 * after display, even when display throws.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using TextComparisonControl = ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.TextComparison;
	using CompositeViewerControl = ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.CompositeViewer;
	
	internal class ComparisonViewer : System.Windows.Forms.UserControl
	{
		private TextComparisonControl textComparison;

		private CompositeComparisonControl compositeComparison;

		private CompositeViewerControl compositeViewer;

		private ColouredTextBox colouredTextBox;

		/// <summary>
		/// Never assigned here, so Dispose finds it null and skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public ComparisonViewer()
		{
			this.InitializeComponent();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Nearly every child property is read from resources under the designer names ending in 1;
		/// a missing entry fails at the unboxing cast.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ComparisonViewer));
			this.textComparison = new TextComparisonControl();
			this.compositeComparison = new CompositeComparisonControl();
			this.compositeViewer = new CompositeViewerControl();
			this.colouredTextBox = new ColouredTextBox();
			base.SuspendLayout();
			this.textComparison.AccessibleDescription = resources.GetString("textComparison1.AccessibleDescription");
			this.textComparison.AccessibleName = resources.GetString("textComparison1.AccessibleName");
			this.textComparison.Anchor = (AnchorStyles)resources.GetObject("textComparison1.Anchor");
			this.textComparison.AutoScroll = (bool)resources.GetObject("textComparison1.AutoScroll");
			this.textComparison.AutoScrollMargin = (Size)resources.GetObject("textComparison1.AutoScrollMargin");
			this.textComparison.AutoScrollMinSize = (Size)resources.GetObject("textComparison1.AutoScrollMinSize");
			this.textComparison.BackgroundImage = (Image)resources.GetObject("textComparison1.BackgroundImage");
			this.textComparison.Dock = (DockStyle)resources.GetObject("textComparison1.Dock");
			this.textComparison.Enabled = (bool)resources.GetObject("textComparison1.Enabled");
			this.textComparison.Font = (Font)resources.GetObject("textComparison1.Font");
			this.textComparison.ImeMode = (ImeMode)resources.GetObject("textComparison1.ImeMode");
			this.textComparison.Location = (Point)resources.GetObject("textComparison1.Location");
			this.textComparison.Name = "textComparison1";
			this.textComparison.RightToLeft = (RightToLeft)resources.GetObject("textComparison1.RightToLeft");
			this.textComparison.Size = (Size)resources.GetObject("textComparison1.Size");
			this.textComparison.TabIndex = (int)resources.GetObject("textComparison1.TabIndex");
			this.textComparison.Visible = (bool)resources.GetObject("textComparison1.Visible");
			this.compositeComparison.AccessibleDescription = resources.GetString("compositeComparison1.AccessibleDescription");
			this.compositeComparison.AccessibleName = resources.GetString("compositeComparison1.AccessibleName");
			this.compositeComparison.Anchor = (AnchorStyles)resources.GetObject("compositeComparison1.Anchor");
			this.compositeComparison.AutoScroll = (bool)resources.GetObject("compositeComparison1.AutoScroll");
			this.compositeComparison.AutoScrollMargin = (Size)resources.GetObject("compositeComparison1.AutoScrollMargin");
			this.compositeComparison.AutoScrollMinSize = (Size)resources.GetObject("compositeComparison1.AutoScrollMinSize");
			this.compositeComparison.BackgroundImage = (Image)resources.GetObject("compositeComparison1.BackgroundImage");
			this.compositeComparison.Dock = (DockStyle)resources.GetObject("compositeComparison1.Dock");
			this.compositeComparison.Enabled = (bool)resources.GetObject("compositeComparison1.Enabled");
			this.compositeComparison.Font = (Font)resources.GetObject("compositeComparison1.Font");
			this.compositeComparison.ImeMode = (ImeMode)resources.GetObject("compositeComparison1.ImeMode");
			this.compositeComparison.Location = (Point)resources.GetObject("compositeComparison1.Location");
			this.compositeComparison.Name = "compositeComparison1";
			this.compositeComparison.RightToLeft = (RightToLeft)resources.GetObject("compositeComparison1.RightToLeft");
			this.compositeComparison.Size = (Size)resources.GetObject("compositeComparison1.Size");
			this.compositeComparison.TabIndex = (int)resources.GetObject("compositeComparison1.TabIndex");
			this.compositeComparison.Visible = (bool)resources.GetObject("compositeComparison1.Visible");
			this.compositeViewer.AccessibleDescription = resources.GetString("compositeViewer1.AccessibleDescription");
			this.compositeViewer.AccessibleName = resources.GetString("compositeViewer1.AccessibleName");
			this.compositeViewer.Anchor = (AnchorStyles)resources.GetObject("compositeViewer1.Anchor");
			this.compositeViewer.AutoScroll = (bool)resources.GetObject("compositeViewer1.AutoScroll");
			this.compositeViewer.AutoScrollMargin = (Size)resources.GetObject("compositeViewer1.AutoScrollMargin");
			this.compositeViewer.AutoScrollMinSize = (Size)resources.GetObject("compositeViewer1.AutoScrollMinSize");
			this.compositeViewer.BackgroundImage = (Image)resources.GetObject("compositeViewer1.BackgroundImage");
			this.compositeViewer.Dock = (DockStyle)resources.GetObject("compositeViewer1.Dock");
			this.compositeViewer.Enabled = (bool)resources.GetObject("compositeViewer1.Enabled");
			this.compositeViewer.Font = (Font)resources.GetObject("compositeViewer1.Font");
			this.compositeViewer.ImeMode = (ImeMode)resources.GetObject("compositeViewer1.ImeMode");
			this.compositeViewer.Location = (Point)resources.GetObject("compositeViewer1.Location");
			this.compositeViewer.Name = "compositeViewer1";
			this.compositeViewer.RightToLeft = (RightToLeft)resources.GetObject("compositeViewer1.RightToLeft");
			this.compositeViewer.Size = (Size)resources.GetObject("compositeViewer1.Size");
			this.compositeViewer.TabIndex = (int)resources.GetObject("compositeViewer1.TabIndex");
			this.compositeViewer.Visible = (bool)resources.GetObject("compositeViewer1.Visible");
			this.colouredTextBox.AccessibleDescription = resources.GetString("colouredTextBox1.AccessibleDescription");
			this.colouredTextBox.AccessibleName = resources.GetString("colouredTextBox1.AccessibleName");
			this.colouredTextBox.Anchor = (AnchorStyles)resources.GetObject("colouredTextBox1.Anchor");
			this.colouredTextBox.AutoScroll = (bool)resources.GetObject("colouredTextBox1.AutoScroll");
			this.colouredTextBox.AutoScrollMargin = (Size)resources.GetObject("colouredTextBox1.AutoScrollMargin");
			this.colouredTextBox.AutoScrollMinSize = (Size)resources.GetObject("colouredTextBox1.AutoScrollMinSize");
			this.colouredTextBox.BackColor = SystemColors.Window;
			this.colouredTextBox.BackgroundImage = (Image)resources.GetObject("colouredTextBox1.BackgroundImage");
			this.colouredTextBox.Cursor = Cursors.IBeam;
			this.colouredTextBox.Dock = (DockStyle)resources.GetObject("colouredTextBox1.Dock");
			this.colouredTextBox.Enabled = (bool)resources.GetObject("colouredTextBox1.Enabled");
			this.colouredTextBox.Font = (Font)resources.GetObject("colouredTextBox1.Font");
			this.colouredTextBox.ImeMode = (ImeMode)resources.GetObject("colouredTextBox1.ImeMode");
			this.colouredTextBox.Location = (Point)resources.GetObject("colouredTextBox1.Location");
			this.colouredTextBox.Name = "colouredTextBox1";
			this.colouredTextBox.RightToLeft = (RightToLeft)resources.GetObject("colouredTextBox1.RightToLeft");
			this.colouredTextBox.Size = (Size)resources.GetObject("colouredTextBox1.Size");
			this.colouredTextBox.TabIndex = (int)resources.GetObject("colouredTextBox1.TabIndex");
			this.colouredTextBox.TabWidth = 4;
			this.colouredTextBox.TopLeftCharacterPosition = new Point(0, 0);
			this.colouredTextBox.Visible = (bool)resources.GetObject("colouredTextBox1.Visible");
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
			this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
			this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
			this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			this.Controls.Add(this.colouredTextBox);
			this.Controls.Add(this.compositeViewer);
			this.Controls.Add(this.compositeComparison);
			this.Controls.Add(this.textComparison);
			this.Enabled = (bool)resources.GetObject("$this.Enabled");
			this.Font = (Font)resources.GetObject("$this.Font");
			this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
			this.Location = (Point)resources.GetObject("$this.Location");
			this.Name = "Viewer";
			this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
			this.Size = (Size)resources.GetObject("$this.Size");
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Only a SqlVariantContainer is unwrapped, to its Value; anything else, null included,
		/// passes through unchanged.
		/// </summary>
		private object UnwrapValue(object obj)
		{
            if (obj is ZalriLio.LogRescue.Engine.SqlLogDataTypes.SqlVariantContainer)
			{
				ZalriLio.LogRescue.Engine.SqlLogDataTypes.SqlVariantContainer sqlVariantContainer = (ZalriLio.LogRescue.Engine.SqlLogDataTypes.SqlVariantContainer)obj;
				return sqlVariantContainer.Value;
			}
			return obj;
		}


		/// <summary>
		/// Type tests run in order: bytes, string, stream, reader. Anything else is shown as its
		/// ToString text, and null reaches ShowText as null.
		/// </summary>
		public void ShowValue(object obj)
		{
			object value = this.UnwrapValue(obj);
			if (value is byte[])
			{
				this.ShowBytes((byte[])value);
				return;
			}
			if (value is string)
			{
				this.ShowText((string)value);
				return;
			}
			if (value is System.IO.Stream)
			{
				this.ShowStream((System.IO.Stream)value);
				return;
			}
			if (value is System.IO.TextReader)
			{
				this.ShowText(value);
				return;
			}
			string text = null;
			if (value != null)
			{
				text = value.ToString();
			}
			this.ShowText(text);
		}

		/// <summary>
		/// Either side decides the viewer for both, with stream over reader over bytes over string,
		/// so a stream paired with a string goes to CompareStreams with the string side as null.
		/// </summary>
		public void CompareValues(object objCurrent, object objPrevious)
		{
			object current = this.UnwrapValue(objCurrent);
			object previous = this.UnwrapValue(objPrevious);
			if (current is System.IO.Stream || previous is System.IO.Stream)
			{
				this.CompareStreams(current as System.IO.Stream, previous as System.IO.Stream);
				return;
			}
			if (current is System.IO.TextReader || previous is System.IO.TextReader)
			{
				this.CompareTexts(current as System.IO.TextReader, previous as System.IO.TextReader);
				return;
			}
			if (current is byte[] || previous is byte[])
			{
				this.CompareBytes((byte[])current, (byte[])previous);
				return;
			}
			if (current is string || previous is string)
			{
				this.CompareTexts(current as string, previous as string);
				return;
			}
			// Other types, such as numbers or dates, are compared as their ToString text.
			string currentText = null;
			string previousText = null;
			if (current != null)
			{
				currentText = current.ToString();
			}
			if (previous != null)
			{
				previousText = previous.ToString();
			}
			this.CompareTexts(currentText, previousText);
		}

		/// <summary>
		/// A non-reader becomes its ToString text, while a reader is read to the end and closed.
		/// The text box is reset before the text goes in, and FinishLayout runs after it.
		/// </summary>
		public void ShowText(object value)
		{
			string text = null;
			System.IO.TextReader textReader = value as System.IO.TextReader;
			if (textReader == null && value != null)
			{
				text = value.ToString();
			}
			else
			{
				try
				{
					text = StreamHelpers.ReadText(textReader);
				}
				finally
				{
					if (textReader != null)
					{
						textReader.Close();
					}
				}
			}
			this.colouredTextBox.Reset();
			this.colouredTextBox.AppendText(text);
			this.colouredTextBox.FinishLayout();
			this.HideAll();
			this.colouredTextBox.Show();
			base.Show();
		}

		/// <summary>
		/// The array is wrapped in a read-only MemoryStream without copying, and ShowStream closes
		/// that stream.
		/// </summary>
		public void ShowBytes(byte[] value)
		{
			this.ShowStream(new System.IO.MemoryStream(value, false));
		}

		/// <summary>
		/// Reads the whole stream into a byte array for the viewer, and a null stream displays as
		/// null.
		/// </summary>
		public void ShowStream(System.IO.Stream value)
		{
			try
			{
				this.HideAll();
				this.compositeViewer.Display(value == null ? null : StreamHelpers.ReadAllBytes(value));
				this.compositeViewer.Show();
				base.Show();
			}
			finally
			{
				if (value != null)
				{
					value.Close();
				}
			}
		}

		/// <summary>
		/// Non-null values are wrapped in StringReaders from their ToString text only when neither
		/// side is already a reader.
		/// </summary>
		public void CompareTexts(object valueCurrent, object valuePrevious)
		{
			System.IO.TextReader textReader = valueCurrent as System.IO.TextReader;
			System.IO.TextReader textReader2 = valuePrevious as System.IO.TextReader;
			if (textReader == null && textReader2 == null)
			{
				if (valueCurrent != null)
				{
					textReader = new System.IO.StringReader(valueCurrent.ToString());
				}
				if (valuePrevious != null)
				{
					textReader2 = new System.IO.StringReader(valuePrevious.ToString());
				}
			}
			try
			{
				this.HideAll();
				this.textComparison.Display(StreamHelpers.ReadText(textReader), StreamHelpers.ReadText(textReader2));
				this.textComparison.Show();
				base.Show();
			}
			finally
			{
				if (textReader != null)
				{
					textReader.Close();
				}
				if (textReader2 != null)
				{
					textReader2.Close();
				}
			}
		}

		/// <summary>
		/// Either stream may be null, and each non-null one is closed once SetStreams returns or
		/// throws.
		/// </summary>
		public void CompareStreams(System.IO.Stream valueCurrent, System.IO.Stream valuePrevious)
		{
			try
			{
				this.HideAll();
				this.compositeComparison.SetStreams(valueCurrent, valuePrevious);
				this.compositeComparison.Show();
				base.Show();
			}
			finally
			{
				if (valueCurrent != null)
				{
					valueCurrent.Close();
				}
				if (valuePrevious != null)
				{
					valuePrevious.Close();
				}
			}
		}

		public void CompareBytes(byte[] valueCurrent, byte[] valuePrevious)
		{
			// A null array becomes a null stream; the others are wrapped read-only, not copied.
			this.CompareStreams(valueCurrent == null ? null : new System.IO.MemoryStream(valueCurrent, false), valuePrevious == null ? null : new System.IO.MemoryStream(valuePrevious, false));
		}

		/// <summary>
		/// Called first by every Show and Compare method, so only the child shown afterwards stays
		/// visible.
		/// </summary>
		private void HideAll()
		{
			this.compositeComparison.Hide();
			this.compositeViewer.Hide();
			this.colouredTextBox.Hide();
			this.textComparison.Hide();
		}
	}
}

#pragma warning restore 1591
