/*
 * Shows text in a rich-text box and applies named LabelFormat styles to ranges of it. Setting Text
 * stores the raw string and rebuilds the box. The rebuild scans for "##"-led markers and copies
 * ordinary text to the output while counting the characters it writes. It pushes an open-range
 * record on a stack at each opening marker and pops it at a "#/" closing marker, then applies
 * font, colour and alignment to each recorded range. Every format name is looked up in Formats, so
 * that collection must be filled before marked-up text is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Reflector.Application.Licensing {
	internal class FormattableLabel : UserControl {
		/// <summary>
		/// One styled range: the format plus its start and end offsets in the displayed text, not
		/// in the raw marked-up string.
		/// </summary>
		internal struct FormatInfo {
			public LabelFormat format;

			public int startIndex;

			public int endIndex;
		}

		private Container components;
		private TransparentRTFBox m_InnerTransparentRTFBox;
		private Label m_TransparentLabel;
		private LabelFormatCollection m_labelFormats;
		/// <summary>
		/// Set when Text or Formats changes. The rebuild runs only while this flag is set and
		/// clears it first, so repeated calls without changes do nothing.
		/// </summary>
		private bool m_textChanged;
		private HorizontalAlignment m_TextAlignment;
		private string m_text = "";

		public FormattableLabel() {
			InitializeComponent();
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			m_InnerTransparentRTFBox = new TransparentRTFBox();
			m_TransparentLabel = new Label();
			SuspendLayout();
			m_InnerTransparentRTFBox.Dock = DockStyle.Fill;
			m_InnerTransparentRTFBox.Location = new Point(0, 0);
			m_InnerTransparentRTFBox.Name = "m_TransparentRTFBox";
			m_InnerTransparentRTFBox.ScrollBars = RichTextBoxScrollBars.None;
			m_InnerTransparentRTFBox.Size = new Size(150, 150);
			m_InnerTransparentRTFBox.TabIndex = 0;
			m_InnerTransparentRTFBox.Text = "";
			m_InnerTransparentRTFBox.Enter += transparentRTFBox1_Enter;
			m_InnerTransparentRTFBox.VisibleChanged += m_InnerTransparentRTFBox_VisibleChanged;
			m_TransparentLabel.BackColor = Color.Transparent;
			m_TransparentLabel.Location = new Point(48, 128);
			m_TransparentLabel.Name = "m_TransparentLabel";
			m_TransparentLabel.TabIndex = 1;
			Controls.Add(m_InnerTransparentRTFBox);
			Controls.Add(m_TransparentLabel);
			Name = "FormattableLabel";
			ResumeLayout(false);
		}

		/// <summary>
		/// Keeps focus off the rich-text box. It moves focus to the hidden label when a next
		/// control exists, otherwise to the previous control.
		/// </summary>
		private void transparentRTFBox1_Enter(object sender, EventArgs e) {
			if (GetNextControl(this, forward: true) != null) {
				m_TransparentLabel.Focus();
			} else {
				GetNextControl(this, forward: false).Focus();
			}
		}

		public override string Text {
			get => m_text;
			set {
				m_text = value;
				m_textChanged = true;
				DoRTFTextUpdate();
			}
		}

		/// <summary>
		/// Linear search by exact name. An unknown name throws, which aborts the whole rebuild.
		/// </summary>
		private LabelFormat GetLabelFormatFromString(string s) {
			LabelFormat result;
			foreach (LabelFormat labelFormat in m_labelFormats) {
				if (labelFormat.Name == s) {
					result = labelFormat;
					return result;
				}
			}
			throw new Exception("Requested style '" + s);
		}

		/// <summary>
		/// Assigning a collection marks the text dirty but does not rebuild. The next Text
		/// assignment or visibility change does.
		/// </summary>
		public LabelFormatCollection Formats {
			get => m_labelFormats;
			set {
				m_labelFormats = value;
				m_textChanged = true;
			}
		}

		[Browsable(true)]
		[Description("The alignment of text in the control")]
		[DefaultValue(HorizontalAlignment.Left)]
		[Category("Appearance")]
		public HorizontalAlignment TextAlignment {
			get => m_TextAlignment;
			// Changing alignment alone does not trigger a rebuild; it takes effect on the next
			// one.
			set => m_TextAlignment = value;
		}

		private void DoRTFTextUpdate() {
			// Guards calls made before InitializeComponent has created the box.
			if (m_InnerTransparentRTFBox == null) {
				return;
			}
			if (m_textChanged) {
				m_textChanged = false;
				StringBuilder stringBuilder = new StringBuilder();
				string text = m_text;
				string value = "##";
				string value2 = "#/";
				string value3 = "\r\n";
				int num = 0;
				int num2 = text.IndexOf(value);
				// Count of characters written to the displayed text, used as the range offsets.
				int num3 = 0;
				Stack stack = new Stack();
				ArrayList arrayList = new ArrayList();
				// Text with no marker is shown as it is, with no styling pass.
				if (num2 == -1) {
					m_InnerTransparentRTFBox.Text = m_text;
					return;
				}
				// Text before the first marker is copied unchanged.
				stringBuilder.Append(text.Substring(num, num2));
				num = num2;
				num3 = num2;
				while (num < text.Length) {
					if (text.Substring(num, 4) == value3) {
						stringBuilder.Append(Environment.NewLine);
						num3++;
						num += 4;
						num2 = num;
					} else if (text.Substring(num, 2) == value2) {
						// A closing marker ends the most recently opened range, so ranges nest
						// like a stack. Closing with nothing open makes Pop throw.
						FormatInfo formatInfo = (FormatInfo)stack.Pop();
						formatInfo.endIndex = num3 + 1;
						// Moves the cursor to just past the next '#' at or after the closing
						// marker.
						int num4 = text.IndexOf("#", num) - num;
						num4++;
						arrayList.Add(formatInfo);
						num += num4;
						num2 = num;
					} else {
						FormatInfo value4 = default;
						num++;
						// The format name runs up to the next '#', and the cursor is then moved
						// past the name and that '#'.
						int num5 = text.IndexOf("#", num) - num;
						string formatName = text.Substring(num, num5);
						value4.startIndex = num3;
						value4.format = GetLabelFormatFromString(formatName);
						stack.Push(value4);
						int num6 = formatName.Length + 1;
						num += num6;
						num2 = num;
					}
					// Plain text up to the next marker is copied and counted. When no marker
					// remains, the rest is appended and the scan stops.
					num2 = text.IndexOf(value, num);
					if (num2 > num + 1) {
						int num7 = num2 - num;
						num3 += num7;
						stringBuilder.Append(text.Substring(num, num7));
						num = num2;
					}
					if (num2 == -1) {
						stringBuilder.Append(text.Substring(num, text.Length - num));
						break;
					}
				}
				m_InnerTransparentRTFBox.Text = stringBuilder.ToString();
				// The whole text gets the control-level alignment first, so per-range alignments
				// override it.
				m_InnerTransparentRTFBox.SelectAll();
				m_InnerTransparentRTFBox.SelectionAlignment = m_TextAlignment;
				// Ranges are styled in the order their closing markers were met.
				foreach (object item in arrayList) {
					FormatInfo formatInfo2 = (FormatInfo)item;
					m_InnerTransparentRTFBox.SelectionStart = formatInfo2.startIndex;
					m_InnerTransparentRTFBox.SelectionLength = formatInfo2.endIndex - formatInfo2.startIndex;
					LabelFormat format = formatInfo2.format;
					if (format.Font != null) {
						if (format.FontStyle != FontStyle.Regular) {
							m_InnerTransparentRTFBox.SelectionFont = new Font(format.Font, format.FontStyle);
						} else {
							m_InnerTransparentRTFBox.SelectionFont = format.Font;
						}
					} else if (format.FontStyle != FontStyle.Regular) {
						m_InnerTransparentRTFBox.SelectionFont = new Font(m_InnerTransparentRTFBox.SelectionFont, format.FontStyle);
					}
					// The ControlText colour is treated as "no colour set", leaving the
					// selection's colour unchanged.
					if (format.ForeColor != SystemColors.ControlText) {
						m_InnerTransparentRTFBox.SelectionColor = format.ForeColor;
					}
					// Inherit, or any other value, leaves the alignment set above.
					switch (format.Alignment) {
					case Alignment.Left:
						m_InnerTransparentRTFBox.SelectionAlignment = HorizontalAlignment.Left;
						break;
					case Alignment.Middle:
						m_InnerTransparentRTFBox.SelectionAlignment = HorizontalAlignment.Center;
						break;
					case Alignment.Right:
						m_InnerTransparentRTFBox.SelectionAlignment = HorizontalAlignment.Right;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds when the box's visibility changes, which picks up pending text or format
		/// changes.
		/// </summary>
		private void m_InnerTransparentRTFBox_VisibleChanged(object sender, EventArgs e) {
			DoRTFTextUpdate();
		}
	}
}
