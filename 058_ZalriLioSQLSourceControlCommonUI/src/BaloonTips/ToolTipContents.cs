/*
 * Shows the body of a tooltip: a read-only, borderless rich text box filled with RTF converted
 * from HTML, and a close button that raises CloseRequested. Setting Html records the rendered size
 * the converter reports, scaled from 96 DPI to the screen's DPI. GetPreferredSize returns that
 * size, and BeakyManualToolTip uses it to size itself around this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf;

namespace ZalriLio.SQLSourceControl.CommonUI.BaloonTips
{
    /// <summary>
    /// Used to show the contents of a tool tip, as opposed to the actual visual reasentation of the tool tip, i.e. the shading etc.
    /// </summary>
    internal class ToolTipContents : UserControl
    {
        public event EventHandler CloseRequested;

        [DllImport("user32.dll")]
        private static extern Int64 HideCaret(IntPtr hwnd);

        private const double DesignTimeDpi = 96f;
        /// <summary>
        /// Stays 0x0 until Html is first set, so GetPreferredSize returns an empty size before
        /// then.
        /// </summary>
        private Size m_HtmlDimensions;

        private IContainer components = null;
        private RichTextBox m_RichTextBox;
        private Button m_CloseButton;

        public ToolTipContents()
        {
            InitializeComponent();
            // Replaces the designer image with the 12x12 close icon from the shared artwork
            // resources.
            m_CloseButton.Image = ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork.UiArtwork.CloseIcon12x12;
        }

        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null call.
            EventHandler closeRequestedHandler = CloseRequested;
            if (closeRequestedHandler == null)
            {
                return;
            }

            closeRequestedHandler(this, EventArgs.Empty);
        }

        public string Html
        {
            set
            {
                Size unscaledSize;
                string text;
                // Null or empty input becomes an empty document whose body declares zero width and
                // height; image names in the HTML are resolved through the artwork resource
                // manager, and the plain-text output is not used.
                string rtf = Html2Rtf.ConvertHtml2Rtf( string.IsNullOrEmpty( value ) ? @"<html><head><title></title></head><body width='0' height='0'></body></html>" : value , out text, out unscaledSize, imageName=>(System.Drawing.Image)ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork.UiArtwork.ResourceManager.GetObject(imageName));
                m_RichTextBox.Rtf = rtf;

                m_HtmlDimensions = GetScaledSize(unscaledSize);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return m_HtmlDimensions;
        }

        private Size GetScaledSize(Size size)
        {
            using (Graphics g = CreateGraphics())
            {
                // Example: at 144 DPI a 200x100 measured size becomes 300x150; the int cast
                // truncates any fraction.
                int width = (int)((g.DpiX / DesignTimeDpi) * size.Width);
                int height = (int)((g.DpiY / DesignTimeDpi) * size.Height);

                return new Size(width, height);
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Hides the text caret that a click in the read-only box would otherwise show.
            HideCaret(m_RichTextBox.Handle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolTipContents));
            this.m_CloseButton = new Button();
            this.m_RichTextBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_CloseButton.Cursor = Cursors.Hand;
            this.m_CloseButton.FlatStyle = FlatStyle.Flat;
            this.m_CloseButton.Font = new Font("Segoe UI", 9F);
            this.m_CloseButton.ForeColor = Color.Transparent;
            this.m_CloseButton.Image = (Image)resources.GetObject("m_CloseButton.Image");
            this.m_CloseButton.ImageAlign = ContentAlignment.TopLeft;
            this.m_CloseButton.Location = new Point(354, 2);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Size = new Size(22, 22);
            this.m_CloseButton.TabIndex = 2;
            this.m_CloseButton.Click += new EventHandler(this.OnCloseButtonClicked);
            // 
            // m_RichTextBox
            // 
            this.m_RichTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_RichTextBox.BackColor = SystemColors.Info;
            this.m_RichTextBox.BorderStyle = BorderStyle.None;
            this.m_RichTextBox.Cursor = Cursors.Default;
            this.m_RichTextBox.Location = new Point(6, 6);
            this.m_RichTextBox.Margin = new Padding(6);
            this.m_RichTextBox.Name = "m_RichTextBox";
            this.m_RichTextBox.ReadOnly = true;
            this.m_RichTextBox.Size = new Size(346, 115);
            this.m_RichTextBox.TabIndex = 1;
            this.m_RichTextBox.Text = "";
            this.m_RichTextBox.MouseDown += new MouseEventHandler(this.OnMouseDown);
            // 
            // ToolTipContents
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Info;
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_RichTextBox);
            this.Name = "ToolTipContents";
            this.Size = new Size(379, 127);
            this.ResumeLayout(false);
        }
    }
}
