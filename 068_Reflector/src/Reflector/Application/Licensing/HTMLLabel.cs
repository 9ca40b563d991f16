/*
 * Padded wrapper around FormattableLabel that pre-registers four named formats, so callers can
 * assign marked-up text directly. The formats are bold "b", centred "center", right-aligned
 * "right" and red "red". Text and alignment pass straight through to the inner label, and
 * ItemPadding is the padding of the docking panel that holds it. Double buffering and a
 * transparent back colour are enabled after designer setup.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Reflector.Application.Licensing {
	public class HTMLLabel : UserControl {
		private FormattableLabel m_InnerLabel;
		private Panel panel1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		public HTMLLabel() : base() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// Must follow InitializeComponent, which creates the inner label and leaves its
			// Formats null.
			InitLabelFormats();
		}

		[DefaultValue(0)]
		[Description("The padding of all borders of the control")]
		[Browsable(true)]
		[Category("Appearance")]
		public int ItemPadding {
			// Reads the uniform padding on all four sides; setting it pads the inner label equally
			// on every side.
			get => panel1.DockPadding.All;
			set => panel1.DockPadding.All = value;
		}

		[DefaultValue(HorizontalAlignment.Left)]
		[Description("The alignment of text in the control")]
		[Browsable(true)]
		[Category("Appearance")]
		public HorizontalAlignment TextAlignment {
			// Write-only; the value applies on the inner label's next rebuild.
			set => m_InnerLabel.TextAlignment = value;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public override string Text {
			get => m_InnerLabel.Text;
			set => m_InnerLabel.Text = value;
		}

		/// <summary>
		/// Replaces any existing collection. Each format clears Font, so only its style, colour or
		/// alignment is applied on top of the existing text font. For example, "b" makes a bold
		/// copy of the current font and "center" changes only the alignment.
		/// </summary>
		private void InitLabelFormats() {
			m_InnerLabel.Formats = new LabelFormatCollection();
			LabelFormat labelFormat = new LabelFormat();
			labelFormat.Name = "b";
			labelFormat.Alignment = Alignment.Inherit;
			labelFormat.FontStyle = FontStyle.Bold;
			labelFormat.Font = null;
			LabelFormat labelFormat2 = new LabelFormat();
			labelFormat2.Name = "center";
			labelFormat2.Alignment = Alignment.Middle;
			labelFormat2.FontStyle = FontStyle.Regular;
			labelFormat2.Font = null;
			LabelFormat labelFormat3 = new LabelFormat();
			labelFormat3.Name = "right";
			labelFormat3.Alignment = Alignment.Right;
			labelFormat3.FontStyle = FontStyle.Regular;
			labelFormat3.Font = null;
			LabelFormat labelFormat4 = new LabelFormat();
			labelFormat4.Name = "red";
			labelFormat4.Font = null;
			labelFormat4.Alignment = Alignment.Inherit;
			labelFormat4.FontStyle = FontStyle.Regular;
			labelFormat4.ForeColor = Color.Red;
			m_InnerLabel.Formats.Add(labelFormat);
			m_InnerLabel.Formats.Add(labelFormat2);
			m_InnerLabel.Formats.Add(labelFormat3);
			m_InnerLabel.Formats.Add(labelFormat4);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.m_InnerLabel = new Reflector.Application.Licensing.FormattableLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_InnerLabel
			// 
			this.m_InnerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_InnerLabel.Formats = null;
			this.m_InnerLabel.Location = new System.Drawing.Point(0, 0);
			this.m_InnerLabel.Name = "m_InnerLabel";
			this.m_InnerLabel.Size = new System.Drawing.Size(480, 296);
			this.m_InnerLabel.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_InnerLabel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(480, 296);
			this.panel1.TabIndex = 1;
			// 
			// HTMLLabel
			// 
			this.Controls.Add(this.panel1);
			this.Name = "HTMLLabel";
			this.Size = new System.Drawing.Size(480, 296);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
