/*
 * Chooses how to show a pair of byte arrays: as text decoded as ANSI, UTF-16 or UTF-8, as a hex
 * comparison, or as a picture comparison, with a drop-down listing the five views. Display stores
 * both arrays and always tries the picture view first. The picture view stays when the image
 * comparison reports success; otherwise the selected view is shown, or the hex view if Picture was
 * selected. Each switch shows one child control, hides the other two and sets the drop-down to
 * match, and a choice made in the drop-down redraws from the stored arrays.
 */
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    internal class CompositeComparison : UserControl
    {
        private readonly System.ComponentModel.Container components;
        private BinaryComparison binaryComparison1;
        private ComboBox cboStyle;
        private ImageComparison imageComparison1;
        /// <summary>
        /// The last arrays passed to Display, kept so a change of view in the drop-down can redraw
        /// without new data.
        /// </summary>
        private byte[] m_LeftBytes;

        private byte[] m_RightBytes;
        private TextComparison textComparison1;

        public CompositeComparison()
        {
            InitializeComponent();
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.AnsiText, DifferenceViewer.CompositeComparison_ANSIText));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.UnicodeText, DifferenceViewer.CompositeComparison_UnicodeText));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.UTF8Text, DifferenceViewer.CompositeComparison_UTF8Text));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.Binary, DifferenceViewer.CompositeComparison_BinaryText));
            cboStyle.Items.Add(new BinaryDescription(BinaryStyle.Picture, DifferenceViewer.CompositeComparison_PictureText));
            // Index 3 is the fourth item added, the hex view, so that view is the default.
            cboStyle.SelectedIndex = 3;
        }

        public void Display(byte[] leftBytes, byte[] rightBytes)
        {
            m_LeftBytes = leftBytes;
            m_RightBytes = rightBytes;
            ShowComparison();
        }

        /// <summary>
        /// Clear up any windows we need to
        /// </summary>
        public void HideAll()
        {
            binaryComparison1.CloseFindDialog();
            imageComparison1.CloseFindDialog();
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cboStyle = new ComboBox();
            binaryComparison1 = new BinaryComparison();
            textComparison1 = new TextComparison();
            imageComparison1 = new ImageComparison();
            SuspendLayout();
            cboStyle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cboStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStyle.Font = new System.Drawing.Font("Lucida Console",
                8.25F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                (0));
            cboStyle.Location = new System.Drawing.Point(8, 8);
            cboStyle.Name = "cboStyle";
            cboStyle.Size = new System.Drawing.Size(544, 21);
            cboStyle.TabIndex = 0;
            cboStyle.SelectionChangeCommitted += cboStyle_SelectionChangeCommitted;
            //
            // binaryComparison1
            //
            binaryComparison1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            binaryComparison1.Location = new System.Drawing.Point(8, 40);
            binaryComparison1.Name = "binaryComparison1";
            binaryComparison1.Size = new System.Drawing.Size(544, 264);
            binaryComparison1.TabIndex = 1;
            binaryComparison1.Visible = false;
            //
            // textComparison1
            //
            textComparison1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textComparison1.Location = new System.Drawing.Point(8, 40);
            textComparison1.Name = "textComparison1";
            textComparison1.Size = new System.Drawing.Size(544, 264);
            textComparison1.TabIndex = 2;
            textComparison1.Visible = false;
            //
            // imageComparison1
            //
            imageComparison1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            imageComparison1.Location = new System.Drawing.Point(8, 40);
            imageComparison1.Name = "imageComparison1";
            imageComparison1.Size = new System.Drawing.Size(544, 264);
            imageComparison1.TabIndex = 3;
            imageComparison1.Visible = false;
            //
            // CompositeComparison
            //
            Controls.AddRange(new System.Windows.Forms.Control[]
                {imageComparison1, textComparison1, binaryComparison1, cboStyle});
            Name = "CompositeComparison";
            Size = new System.Drawing.Size(560, 312);
            ResumeLayout(false);
        }

        /// <summary>
        /// Also sets the drop-down to the hex view, which matters when this runs as the fallback
        /// for a failed picture view.
        /// </summary>
        private void ShowBinary()
        {
            binaryComparison1.Display(m_LeftBytes, m_RightBytes);
            binaryComparison1.Visible = true;
            imageComparison1.Visible = false;
            textComparison1.Visible = false;
            SetComboValue(BinaryStyle.Binary);
            Refresh();
        }

        /// <summary>
        /// The view switches to pictures whatever Display returns; callers use the result to decide
        /// whether to switch away again.
        /// </summary>
        private bool ShowImage()
        {
            bool retVal = imageComparison1.Display(m_LeftBytes, m_RightBytes);
            binaryComparison1.Visible = false;
            imageComparison1.Visible = true;
            textComparison1.Visible = false;
            SetComboValue(BinaryStyle.Picture);
            Refresh();
            return retVal;
        }

        /// <summary>
        /// Text views decode each non-null array with the chosen encoding and pass null for a
        /// missing side. The hex and picture cases return early because their helpers set the
        /// drop-down themselves.
        /// </summary>
        private void ShowComparison(BinaryStyle style)
        {
            string leftS = null;
            string rightS = null;
            switch (style)
            {
                case BinaryStyle.AnsiText:
                    if (m_LeftBytes != null)
                    {
                        // Encoding.Default reads the bytes with the system ANSI code page.
                        leftS = System.Text.Encoding.Default.GetString(m_LeftBytes);
                    }
                    if (m_RightBytes != null)
                    {
                        rightS = System.Text.Encoding.Default.GetString(m_RightBytes);
                    }
                    textComparison1.Display(leftS, rightS);
                    textComparison1.Visible = true;
                    binaryComparison1.Visible = false;
                    imageComparison1.Visible = false;

                    break;
                case BinaryStyle.UnicodeText:

                    if (m_LeftBytes != null)
                    {
                        // Encoding.Unicode reads the bytes as UTF-16 little-endian, two bytes per
                        // character.
                        leftS = System.Text.Encoding.Unicode.GetString(m_LeftBytes);
                    }
                    if (m_RightBytes != null)
                    {
                        rightS = System.Text.Encoding.Unicode.GetString(m_RightBytes);
                    }
                    textComparison1.Display(leftS, rightS);
                    textComparison1.Visible = true;
                    binaryComparison1.Visible = false;
                    imageComparison1.Visible = false;
                    break;

                case BinaryStyle.UTF8Text:

                    if (m_LeftBytes != null)
                    {
                        leftS = System.Text.Encoding.UTF8.GetString(m_LeftBytes);
                    }
                    if (m_RightBytes != null)
                    {
                        rightS = System.Text.Encoding.UTF8.GetString(m_RightBytes);
                    }
                    textComparison1.Display(leftS, rightS);
                    textComparison1.Visible = true;
                    binaryComparison1.Visible = false;
                    imageComparison1.Visible = false;
                    break;

                case BinaryStyle.Binary:
                    ShowBinary();
                    return;

                case BinaryStyle.Picture:
                    ShowImage();
                    return;
            }
            SetComboValue(style);
            Refresh();
        }

        /// <summary>
        /// Picture detection runs first for every style. If the selected style is not Picture and
        /// the image comparison succeeds, the picture view stays; if it fails,
        /// ShowComparison(style) replaces it with the selected view. If Picture is selected and
        /// fails, the hex view is shown instead.
        /// </summary>
        private void ShowComparison()
        {
            BinaryStyle style = ((BinaryDescription)cboStyle.SelectedItem).Style;
            if (style != BinaryStyle.Picture)
            {
                if (ShowImage())
                {
                    return;
                }
            }
            else if (!ShowImage())
            {
                ShowBinary();
                return;
            }

            ShowComparison(style);
        }

        /// <summary>
        /// Changes the selection only when it differs. Setting SelectedItem from code does not
        /// raise SelectionChangeCommitted, so this does not re-enter
        /// cboStyle_SelectionChangeCommitted.
        /// </summary>
        private void SetComboValue(BinaryStyle style)
        {
            if (((BinaryDescription)cboStyle.SelectedItem).Style != style)
            {
                foreach (BinaryDescription desc in cboStyle.Items)
                {
                    if (desc.Style == style)
                    {
                        cboStyle.SelectedItem = desc;
                    }
                }
            }
        }

        /// <summary>
        /// Shows exactly the chosen view, without the picture detection that Display runs first, so
        /// a picture view whose image comparison fails is still left showing.
        /// </summary>
        private void cboStyle_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            BinaryStyle style = ((BinaryDescription)cboStyle.SelectedItem).Style;
            ShowComparison(style);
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
        /// Pairs a style with its caption. The drop-down displays each item through ToString, so
        /// the caption is the text the user sees.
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
