/*
 * Public control that places a FormattedLabel inside a panel and registers four named formats, so
 * callers can set tagged text through Text. ItemPadding pads the panel around the label, and
 * TextAlignment is write-only and forwarded to the label. The constructor must call
 * InitializeComponent before InitLabelFormats, because the designer code sets the label's formats
 * to null and InitLabelFormats replaces them with a filled list.
 */
using System.Windows.Forms;
using App.Resources;

namespace ZalriLio.Reflector.Addin.Gui.Licensing
{

	public class HTMLLabel : System.Windows.Forms.UserControl
	{
		private RichTextFormatting.FormattedLabel formattedLabel;
		private System.Windows.Forms.Panel panel;

		private System.ComponentModel.Container components = null;

		public HTMLLabel()
		{
			InitializeComponent();
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.InitLabelFormats ();
		}

		[System.ComponentModel.Description("The padding of all borders of the control")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(int), "0")]
		[System.ComponentModel.Browsable(true)]
		public int ItemPadding
		{
			// The label fills the panel, so a padding of 8 insets it 8 pixels from every edge.
			get { return panel.DockPadding.All; }
			set { panel.DockPadding.All = value; }
		}

		[System.ComponentModel.Description("The alignment of text in the control")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(HorizontalAlignment), "Left")]
		[System.ComponentModel.Browsable(true)]
		public HorizontalAlignment TextAlignment
		{
			// There is no getter. The value applies only at the label's next text update, so set
			// it before Text.
			set	{ formattedLabel.set_TextAlignment(value); }
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public override string Text 
		{
			get { return formattedLabel.Text; }
			// The label stores and renders the text; reading it back returns the raw markup.
			set { formattedLabel.Text = value; }
		}

		/// <summary>
		/// All four formats have a null font, so they keep the text box's font. boldFormat and
		/// redFormat use alignment const_0, which FormattedLabel does not map, so they leave
		/// alignment unchanged. centerFormat and rightFormat set Center and Right. Only redFormat
		/// changes the colour.
		/// </summary>
		private void InitLabelFormats()
		{
			formattedLabel.set_Formats (new RichTextFormatting.LabelFormatList());
			RichTextFormatting.LabelFormat2 boldFormat = new RichTextFormatting.LabelFormat2 ();
			boldFormat.set_Name((string)StringTable2.TextAt92Len2());
			boldFormat.set_Alignment(RichTextFormatting.LabelAlignment.const_0);
			boldFormat.set_FontStyle(System.Drawing.FontStyle.Bold);
			boldFormat.set_Font(null);

			
			RichTextFormatting.LabelFormat2 centerFormat = new RichTextFormatting.LabelFormat2 ();
			centerFormat.set_Name((string)StringTable2.TextAt2668Len12());
			centerFormat.set_Alignment(RichTextFormatting.LabelAlignment.const_2);
			centerFormat.set_FontStyle(System.Drawing.FontStyle.Regular);
			centerFormat.set_Font(null);

			RichTextFormatting.LabelFormat2 rightFormat = new RichTextFormatting.LabelFormat2 ();
			rightFormat.set_Name((string)StringTable2.TextAt75032Len10());
			rightFormat.set_Alignment(RichTextFormatting.LabelAlignment.const_3);
			rightFormat.set_FontStyle(System.Drawing.FontStyle.Regular);
			rightFormat.set_Font(null);

			RichTextFormatting.LabelFormat2 redFormat = new RichTextFormatting.LabelFormat2 ();
			redFormat.set_Name((string)StringTable2.TextAt566Len6());
			redFormat.set_Font(null);
			redFormat.set_Alignment(RichTextFormatting.LabelAlignment.const_0);
			redFormat.set_FontStyle(System.Drawing.FontStyle.Regular);
			redFormat.set_ForeColor (System.Drawing.Color.Red);

			formattedLabel.get_Formats ().Add ( boldFormat );
			formattedLabel.get_Formats ().Add ( centerFormat );
			formattedLabel.get_Formats ().Add ( rightFormat );
			formattedLabel.get_Formats ().Add ( redFormat );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.formattedLabel = new RichTextFormatting.FormattedLabel();
			this.panel = new System.Windows.Forms.Panel();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// formattedLabel
			// 
			this.formattedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.formattedLabel.set_Formats (null);
			this.formattedLabel.Location = new System.Drawing.Point(0, 0);
			this.formattedLabel.Name = (string)StringTable2.TextAt33574Len24();
			this.formattedLabel.Size = new System.Drawing.Size(480, 296);
			this.formattedLabel.TabIndex = 0;
			// 
			// panel
			// 
			this.panel.Controls.Add(this.formattedLabel);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = (string)StringTable2.TextAt5128Len12();
			this.panel.Size = new System.Drawing.Size(480, 296);
			this.panel.TabIndex = 1;

			// 
			// HTMLLabel
			// 
			this.Controls.Add(this.panel);
			this.Name = (string)StringTable2.TextAt74494Len18();
			this.Size = new System.Drawing.Size(480, 296);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
