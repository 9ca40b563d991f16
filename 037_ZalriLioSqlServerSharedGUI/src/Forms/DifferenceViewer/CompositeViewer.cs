/*
 * Shows one byte array as ANSI, UTF-16 or UTF-8 text, as a hex dump or as a picture, with the form
 * picked from a drop-down. Display stores the bytes and tries them as an image first, whatever
 * style is selected. If that fails, it falls back to the selected style, or to the hex dump when
 * Picture is selected. A user's pick in the drop-down re-renders the stored bytes in that style
 * without the image attempt. The three views share one spot, and each path shows one of them and
 * moves the drop-down to the style actually shown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    internal class CompositeViewer : UserControl
    {
        private readonly System.ComponentModel.Container components;
        private ComboBox cboStyle;
        private HexViewer hexViewer1;
        /// <summary>
        /// Last array passed to Display, kept so that a later drop-down change can re-render it.
        /// Null is shown as empty text, an empty hex view or a blank picture.
        /// </summary>
        private byte[] m_Bytes;
        private PictureBox pictureBox1;
        private ColouredTextBox rtfText;

        public CompositeViewer()
        {
            InitializeComponent();
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.AnsiText, global::ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.DifferenceViewer.CompositeComparison_ANSIText));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.UnicodeText, global::ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.DifferenceViewer.CompositeComparison_UnicodeText));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.UTF8Text, global::ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.DifferenceViewer.CompositeComparison_UTF8Text));
            cboStyle.Items.Add(
                new BinaryDescription(BinaryStyle.Binary,
                                      global::ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.DifferenceViewer.
                                          CompositeComparison_BinaryText));
            cboStyle.Items.Add(
                new BinaryDescription(BinaryStyle.Picture,
                                      global::ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.DifferenceViewer.
                                          CompositeComparison_PictureText));
            // Index 3 is the fourth item, Binary, so the hex dump is the default style.
            cboStyle.SelectedIndex = 3;
        }

        private void cboStyle_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only on a user's pick, not when SetComboValue sets
            // SelectedItem in code, so this cannot loop. Choosing a text style here shows image
            // bytes as text rather than switching back to Picture.
            var validStyle = ((BinaryDescription) cboStyle.SelectedItem).Style;
            ShowComparison(validStyle);
        }

        public void Display(byte[] bytes)
        {
            m_Bytes = bytes;
            ShowComparison();
        }

        public void HideAll()
        {
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CR LF becomes LF, and a lone or trailing CR becomes LF. LF and characters above 0x1F
        /// pass through, and other control characters, tab included, become a dot. Example: a, CR,
        /// LF, b, CR, c, TAB gives a, LF, b, LF, c, dot.
        /// </summary>
        private string MakeSafe(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            var builder = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                // A CR followed by LF appends nothing, because the LF is appended on the next
                // pass.
                if (text[i] == '\r')
                {
                    if (i >= (text.Length - 1))
                    {
                        builder.Append('\n');
                    }
                    else if (text[i + 1] != '\n')
                    {
                        builder.Append('\n');
                    }
                }
                else if (((text[i] == '\n') || (text[i] > '\x001f')))
                {
                    builder.Append(text[i]);
                }
                else
                {
                    builder.Append('.');
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Clears all three views so nothing stale survives a switch. Binary and Picture return
        /// early because ShowBinary and ShowImage set the drop-down and refresh on their own.
        /// </summary>
        private void ShowComparison(BinaryStyle style)
        {
            string text = null;
            rtfText.Clear();
            hexViewer1.Clear();
            ClearPictureBox();
            switch (style)
            {
                case BinaryStyle.AnsiText:
                    if (m_Bytes != null)
                    {
                        // Decoded with the system ANSI code page, so bytes above 0x7F keep their characters.
                        text = Encoding.Default.GetString(m_Bytes);
                    }
                    rtfText.AppendText(MakeSafe(text));
                    rtfText.Display();
                    rtfText.Visible = true;
                    hexViewer1.Visible = false;
                    pictureBox1.Visible = false;
                    break;

                case BinaryStyle.UnicodeText:
                    if (m_Bytes != null)
                    {
                        text = Encoding.Unicode.GetString(m_Bytes);
                    }
                    rtfText.AppendText(MakeSafe(text));
                    rtfText.Display();
                    rtfText.Visible = true;
                    hexViewer1.Visible = false;
                    pictureBox1.Visible = false;
                    break;

                case BinaryStyle.UTF8Text:
                    if (m_Bytes != null)
                    {
                        text = Encoding.UTF8.GetString(m_Bytes);
                    }
                    rtfText.AppendText(MakeSafe(text));
                    rtfText.Display();
                    rtfText.Visible = true;
                    hexViewer1.Visible = false;
                    pictureBox1.Visible = false;
                    break;

                case BinaryStyle.Binary:
                    ShowBinary();
                    return;

                case BinaryStyle.Picture:
                    if (ShowImage())
                    {
                        return;
                    }
                    // Reached only when the bytes fail to decode as an image. The hex dump is
                    // shown instead.
                    ShowBinary();
                    return;
            }

            SetComboValue(style);
            Refresh();
        }

        private void ShowBinary()
        {
            hexViewer1.Display(m_Bytes);
            hexViewer1.Visible = true;
            pictureBox1.Visible = false;
            rtfText.Visible = false;

            SetComboValue(BinaryStyle.Binary);
            Refresh();
        }

        /// <summary>
        /// Each style appears once, so at most one item matches; nothing is set when the current
        /// item already has the style.
        /// </summary>
        private void SetComboValue(BinaryStyle style)
        {
            if (((BinaryDescription) cboStyle.SelectedItem).Style != style)
            {
                foreach (BinaryDescription description in cboStyle.Items)
                {
                    if (description.Style == style)
                    {
                        cboStyle.SelectedItem = description;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and shows the picture when decoding succeeds. Null or empty bytes also
        /// count as success: the box is shown with no image and the drop-down moves to Picture. On
        /// a decoding exception nothing on screen changes and it returns false.
        /// </summary>
        private bool ShowImage()
        {
            Image image = null;
            var isError = false;
            if ((m_Bytes != null) && (m_Bytes.Length > 0))
            {
                // The stream is closed only on failure, since Image.FromStream needs its stream
                // open for the image's lifetime.
                var stream = new MemoryStream(m_Bytes, 0, m_Bytes.Length, false, false);
                try
                {
                    image = Image.FromStream(stream);
                }
                catch
                {
                    isError = true;
                    stream.Close();
                }
            }

            if (!isError)
            {
                if (pictureBox1.Image != null)
                {
                    pictureBox1.Image.Dispose();
                }
                pictureBox1.Image = image;
                pictureBox1.Visible = true;
                hexViewer1.Visible = false;
                rtfText.Visible = false;
                SetComboValue(BinaryStyle.Picture);
                Refresh();
                return true;
            }
            // Reached only when isError is true, so this returns false.
            return !isError;
        }

        private void ClearPictureBox()
        {
            if (pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
            }
        }

        private void ShowComparison()
        {
            // Because the image attempt comes first, PNG bytes switch the drop-down to Picture
            // even with Binary selected. Text bytes that fail to decode go on to ShowComparison
            // with the selected style.
            var validStyle = ((BinaryDescription) cboStyle.SelectedItem).Style;
            if (validStyle == BinaryStyle.Picture)
            {
                if (!ShowImage())
                {
                    ShowBinary();
                    return;
                }
            }
            else if (ShowImage())
            {
                return;
            }
            ShowComparison(validStyle);
        }

        /// <summary>
        /// The text box, picture box and hex viewer get the same location and size and start
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            cboStyle = new ComboBox();
            pictureBox1 = new PictureBox();
            rtfText = new ColouredTextBox();
            hexViewer1 = new HexViewer();
            SuspendLayout();

            cboStyle.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            cboStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStyle.Font = new Font("Lucida Console", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cboStyle.Location = new Point(8, 8);
            cboStyle.Name = "cboStyle";
            cboStyle.Size = new Size(0x228, 0x15);
            cboStyle.TabIndex = 1;
            cboStyle.SelectedIndexChanged += cboStyle_SelectedIndexChanged;
            cboStyle.SelectionChangeCommitted += cboStyle_SelectionChangeCommitted;

            pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.Location = new Point(8, 0x20);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(0x228, 0xe0);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 2;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;

            rtfText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rtfText.BackColor = SystemColors.Window;
            rtfText.Cursor = Cursors.Arrow;
            rtfText.Font = new Font("Lucida Console", 9.75F);
            rtfText.Location = new Point(8, 0x20);
            rtfText.Name = "rtfText";
            rtfText.Size = new Size(0x228, 0xe0);
            rtfText.TabIndex = 4;
            rtfText.TabWidth = 4;
            rtfText.Visible = false;

            hexViewer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            hexViewer1.BackColor = SystemColors.Window;
            hexViewer1.Location = new Point(8, 0x20);
            hexViewer1.Name = "hexViewer1";
            hexViewer1.Size = new Size(0x228, 0xe0);
            hexViewer1.TabIndex = 5;
            hexViewer1.Visible = false;
            Controls.Add(rtfText);
            Controls.Add(pictureBox1);
            Controls.Add(cboStyle);
            Controls.Add(hexViewer1);
            Name = "CompositeViewer";
            Size = new Size(0x238, 0x108);

            ResumeLayout(false);
        }

        private void cboStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private enum BinaryStyle
        {
            AnsiText = 1,
            UnicodeText = 2,
            UTF8Text = 3,
            Binary = 4,
            Picture = 5
        }

        /// <summary>
        /// The ComboBox shows each item's ToString, so the drop-down lists these descriptions.
        /// </summary>
        private class BinaryDescription
        {
            private readonly string m_Description;

            public BinaryDescription(BinaryStyle style, string Description)
            {
                Style = style;
                m_Description = Description;
            }

            public BinaryStyle Style { get; }

            public override string ToString()
            {
                return m_Description;
            }
        }
    }
}
