/*
 * A tooltip body control that shows HTML, converted to RTF, in a borderless rich text box, with a
 * close button that raises CloseRequested. Each distinct Html value is converted once. The
 * conversion also yields dimensions, and GetPreferredSize reports those, so the control's
 * preferred size follows the last converted HTML.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips
{
    public class ToolTipContents: UserControl
    {
        /// <summary>
        /// Stands in for null or empty input, so the Html getter never returns null.
        /// </summary>
        private const string _emptyHtml = "<html><head><title></title></head><body width='0' height='0'></body></html>";
        private Size _htmlDimensions;
        private string _html;
        private IContainer components;
        private RichTextBox _richTextBox;
        private FlatButton _closeButton;

        public event EventHandler CloseRequested;

        public ToolTipContents()
        {
            InitializeComponent();
        }

        private void DoCloseRequested()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        public string Html
        {
            get => _html ?? _emptyHtml;
            set
            {
                var html = string.IsNullOrEmpty(value) ? _emptyHtml : value;
                // Returns early when the value is unchanged, which avoids redoing the RTF
                // conversion and resetting the text box.
                if (html.Equals(_html))
                    return;

                _html = html;
                ErrorReporter.Do(() =>
                                 {
                                     var rtf = Html2Rtf.ConvertHtml2Rtf(_html, out var _, out _htmlDimensions);
                                     _richTextBox.Rtf = rtf;
                                 });
            }
        }

        /// <summary>
        /// Ignores proposedSize. Before any HTML has been converted, this is the default Size of 0
        /// by 0.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
            => _htmlDimensions;

        private void _closeButton_Click(object sender, EventArgs e)
        {
            DoCloseRequested();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the close button is anchored top-right and the text box stretches with
        /// the control.
        /// </summary>
        private void InitializeComponent()
        {
            this._closeButton = new FlatButton();
            this._richTextBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // _closeButton
            // 
            this._closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._closeButton.Borderless = false;
            this._closeButton.ButtonType = ButtonType.Button;
            this._closeButton.Checked = false;
            this._closeButton.CheckState = CheckState.Unchecked;
            this._closeButton.DropDownMenu = null;
            this._closeButton.Font = new Font("Marlett", 10F);
            this._closeButton.Image = null;
            this._closeButton.ImageSize = new Size(16, 16);
            this._closeButton.Location = new Point(365, 0);
            this._closeButton.Name = "_closeButton";
            this._closeButton.RaisedStyle = false;
            this._closeButton.Size = new Size(14, 14);
            this._closeButton.TabIndex = 2;
            this._closeButton.Text = "r";
            this._closeButton.Click += new EventHandler(this._closeButton_Click);
            // 
            // _richTextBox
            // 
            this._richTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._richTextBox.BackColor = SystemColors.Info;
            this._richTextBox.BorderStyle = BorderStyle.None;
            this._richTextBox.Location = new Point(6, 6);
            this._richTextBox.Margin = new Padding(6);
            this._richTextBox.Name = "_richTextBox";
            this._richTextBox.Size = new Size(357, 126);
            this._richTextBox.TabIndex = 1;
            this._richTextBox.Text = "";
            // 
            // ToolTipContents
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Info;
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._richTextBox);
            this.Name = "ToolTipContents";
            this.Size = new Size(379, 127);
            this.ResumeLayout(false);
        }
    }
}
