/*
 * Renders a string with inline format tags in a rich text box, styling tagged runs with named
 * LabelFormat2 entries from a list. Setting Text stores the raw markup and calls DoRTFTextUpdate.
 * That method strips the tags into plain text, records each tagged run as a FormatSpan, then
 * selects each span in turn to apply font, style, colour and alignment. The needsUpdate flag
 * limits parsing to once per change, and the VisibleChanged handler retries a pending update.
 * Entering the inner text box moves focus elsewhere at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using App.Resources;

namespace RichTextFormatting
{

	internal class FormattedLabel : System.Windows.Forms.UserControl
	{
		private TransparentRichTextBox textBox;
		private System.Windows.Forms.Label focusLabel;
		
		private System.ComponentModel.Container components = null;

		public FormattedLabel()
		{
			InitializeComponent();
			SetStyle(ControlStyles.SupportsTransparentBackColor,true);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox = new TransparentRichTextBox();
			this.focusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = (string)StringTable2.TextAt77526Len48();
			this.textBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.textBox.Size = new System.Drawing.Size(150, 150);
			this.textBox.TabIndex = 0;
			this.textBox.Text = "";
			this.textBox.Enter += new System.EventHandler(this.transparentRTFBox1_Enter);
			this.textBox.VisibleChanged += new System.EventHandler(this.m_InnerTransparentRTFBox_VisibleChanged);
			// 
			// focusLabel
			// 
			this.focusLabel.BackColor = System.Drawing.Color.Transparent;
			this.focusLabel.Location = new System.Drawing.Point(48, 128);
			this.focusLabel.Name = (string)StringTable2.TextAt36282Len36();
			this.focusLabel.TabIndex = 1;
			// 
			// FormattedLabel
			// 
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.focusLabel);
			this.Name = (string)StringTable2.TextAt76446Len32();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// If there is no next control in tab order, focus goes to the previous one; otherwise it
		/// goes to focusLabel.
		/// </summary>
		private void transparentRTFBox1_Enter(object sender, System.EventArgs e)
		{
			if (GetNextControl (this,true) == null)
			{
				GetNextControl (this,false).Focus ();
			}
			else
			{
				focusLabel.Focus ();
			}
		}

		private bool needsUpdate = false;
		private string text = "";

		/// <summary>
		/// The getter returns the raw markup with its tags, not the rendered text.
		/// </summary>
		public override string Text 
		{
			get { return text; }
			set 
			{
				text = value;
				needsUpdate = true;
				this.DoRTFTextUpdate ();
			}
		}

		private LabelFormatList formats;

		public LabelFormatList get_Formats ()
		{
			return formats;
		}

		/// <summary>
		/// Only marks the text as stale; new formats take effect at the next Text assignment or
		/// visibility change.
		/// </summary>
		public void set_Formats (LabelFormatList value)
		{
			formats = value;
			needsUpdate = true;
		}

		/// <summary>
		/// Uses an exact, case-sensitive name match, and the first match wins among duplicates. An
		/// unknown name throws.
		/// </summary>
		private LabelFormat2 GetLabelFormatFromString( String stringToFind ) 
		{
			foreach ( LabelFormat2 format in formats ) 
			{
				if ( format.get_Name() == stringToFind ) 
				{
					return format;
				}
			}

			throw new Exception ( (string)StringTable2.TextAt241484Len44() + stringToFind );
		}

		/// <summary>
		/// Offsets into the rendered text: start is inclusive and end is exclusive, so end minus
		/// start is the selection length.
		/// </summary>
		internal struct FormatSpan 
		{
			public int start;
			public int end;
			
			public LabelFormat2 format;
		} 

		private HorizontalAlignment textAlignment;

		/// <summary>
		/// Only stored; it takes effect at the next update, so set it before Text.
		/// </summary>
		public void set_TextAlignment(HorizontalAlignment alignment)
		{
			textAlignment = alignment;
		}

		
		private void DoRTFTextUpdate()
		{
			// If there is no text box yet, nothing happens and needsUpdate stays set, so a later
			// call can still apply the update.
			if (textBox != null)
			{
				if (needsUpdate)
				{
                    needsUpdate = false;
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    int position = 0;
                    int tagIndex = text.IndexOf((string)StringTable2.TextAt2666Len2());
                    int outputLength = 0;
                    Stack openSpans = new Stack();
                    ArrayList spans = new ArrayList();
                    // Text with no opening marker is shown as it is, with no spans and no
                    // alignment applied.
                    if (tagIndex == -1)
                    {
                        textBox.Text = text;
                        return;
                    }

                    builder.Append(text.Substring(position, tagIndex));
                    position = tagIndex;
                    outputLength = tagIndex;

                    // position walks through the markup, while outputLength counts the characters
                    // already written; span starts and ends point into that output. Example: two
                    // plain characters, an opening tag, two characters, then a closing tag give a
                    // span with start 2 and end 4, covering the tagged pair.
                    do
                    {
                        if (position >= text.Length)
                        {
                            break;
                        }
                        else if (text.Substring(position, 4) == (string)StringTable2.TextAt2692Len8())
                        {
                            builder.Append(System.Environment.NewLine);
                            outputLength++;
                            tagIndex = (position = (position + 4));
                        }
                        else if (text.Substring(position, 2) == (string)StringTable2.TextAt2744Len4())
                        {
                            FormatSpan span = (FormatSpan)openSpans.Pop();
                            // The end is the current output length, so a span covers its last
                            // character and no more.
                            span.end = outputLength;

                            int tagLength = text.IndexOf((string)StringTable2.TextAt2680Len2(), position) - position;
                            tagLength++;

                            spans.Add(span);
                            position += tagLength;
                            tagIndex = position;
                        }
                        else
                        {
                            // Opening tag: the name runs from just after the marker's first
                            // character to the terminator, and the span starts at the current
                            // output length.
                            FormatSpan newSpan = new FormatSpan();
                            //this character's not needed, escape past it
                            position++;

                            int nameLength = text.IndexOf((string)StringTable2.TextAt2680Len2(), position) - position;
                            string formatName = text.Substring(position, nameLength);

                            newSpan.start = outputLength;
                            newSpan.format = GetLabelFormatFromString(formatName);
                            openSpans.Push(newSpan);

                            int skip = formatName.Length + 1;
                            position += skip;
                            tagIndex = position;
                        }

                        // If the next marker sits directly at position, nothing is copied. If no
                        // marker remains, the loop ends and the rest of the text is appended
                        // below.
                        tagIndex = text.IndexOf((string)StringTable2.TextAt2666Len2(), position);
                        if (tagIndex > position)
                        {
                            int runLength = tagIndex - position;
                            outputLength += runLength;
                            builder.Append(text.Substring(position, runLength));
                            position = tagIndex;
                        }
                    }
                    while (tagIndex != -1);

                    if (position < text.Length)
                    {
                        builder.Append(text.Substring(position, text.Length - position));
                    }
                    textBox.Text = builder.ToString();
                    // The whole text first gets textAlignment. Each span then overrides it in the
                    // order its tag closed, so an outer span applied after an inner one overwrites
                    // the settings they share.
                    textBox.SelectAll();
                    textBox.SelectionAlignment = textAlignment;

                    foreach (FormatSpan current in spans)
                    {
                        textBox.SelectionStart = current.start;
                        textBox.SelectionLength = current.end - current.start;
                        LabelFormat2 format = current.format;
                        // A null font keeps the current font and changes only the style. A
                        // ControlText colour, or any alignment other than const_1, const_2 or
                        // const_3, leaves that setting unchanged.
                        if (format.get_Font() != null)
                        {
                            if (format.get_FontStyle() != FontStyle.Regular)
                            {
                                textBox.SelectionFont = new Font(format.get_Font(), format.get_FontStyle());
                            }
                            else
                            {
                                textBox.SelectionFont = format.get_Font();
                            }
                        }
                        else
                        {
                            if (format.get_FontStyle() != FontStyle.Regular)
                            {
                                textBox.SelectionFont = new Font(textBox.SelectionFont, format.get_FontStyle());
                            }
                        }
                        if (format.get_ForeColor() != SystemColors.ControlText)
                        {
                            textBox.SelectionColor = format.get_ForeColor();
                        }
                        switch (format.get_Alignment())
                        {
                            case LabelAlignment.const_1:
                                textBox.SelectionAlignment = HorizontalAlignment.Left;
                                break;
                            case LabelAlignment.const_2:
                                textBox.SelectionAlignment = HorizontalAlignment.Center;
                                break;
                            case LabelAlignment.const_3:
                                textBox.SelectionAlignment = HorizontalAlignment.Right;
                                break;
                        }
                    }
                }
			}
		}

        private void m_InnerTransparentRTFBox_VisibleChanged(object sender, System.EventArgs e)
		{
			DoRTFTextUpdate ();
		}
	}
}
