/*
 * Shows a progress bar with a percentage label and, once a run is aborted, hides them and shows an
 * icon, a message and optional details in their place. The field m_UserControl always points at
 * the control that currently holds the message. It starts as the plain label, SetAbortedMessage
 * may switch it to the HTML box, and the FinishedControl setter may replace it with a control the
 * caller supplies. ResizeUserControl moves that control onto the top row only the first time it
 * runs. SetAbortedDetails then places the details box just below wherever the message control
 * sits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp;

namespace ZalriLio.Shared.Controls
{
    internal class ProgressBarControl : UserControl, IProgressBarControl
    {
        #region Constructor

        public ProgressBarControl()
        {
            InitializeComponent();

            // The plain label is the starting message control; the HTML box only replaces it when
            // SetAbortedMessage receives HTML.
            m_UserControl = m_LblAbortedMessage;
        }

        #endregion

        #region Disposer

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Components?.Dispose();
                // This container owns the tooltip, which was created with it in
                // InitializeComponent.
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this.m_LblPercentage = new System.Windows.Forms.Label();
            this.m_HtmlAbortedMessage = new Html2RtfBox();
            this.m_LblAbortedMessage = new System.Windows.Forms.Label();
            this.m_PictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_TbAbortedDetails = new Html2RtfBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ProgressBar1
            // 
            this.m_ProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressBar1.Location = new System.Drawing.Point(0, 0);
            this.m_ProgressBar1.Name = "m_ProgressBar1";
            this.m_ProgressBar1.Size = new System.Drawing.Size(423, 23);
            this.m_ProgressBar1.TabIndex = 2;
            // 
            // m_LblPercentage
            // 
            this.m_LblPercentage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LblPercentage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LblPercentage.Location = new System.Drawing.Point(429, 0);
            this.m_LblPercentage.Name = "m_LblPercentage";
            this.m_LblPercentage.Size = new System.Drawing.Size(48, 23);
            this.m_LblPercentage.TabIndex = 19;
            this.m_LblPercentage.Text = "0%";
            this.m_LblPercentage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_HtmlAbortedMessage
            // 
            this.m_HtmlAbortedMessage.BackColor = System.Drawing.Color.White;
            this.m_HtmlAbortedMessage.Location = new System.Drawing.Point(40, 24);
            this.m_HtmlAbortedMessage.Name = "m_HtmlAbortedMessage";
            this.m_HtmlAbortedMessage.Size = new System.Drawing.Size(432, 32);
            this.m_HtmlAbortedMessage.TabIndex = 20;
            this.m_HtmlAbortedMessage.Visible = false;
            // 
            // m_LblAbortedMessage
            // 
            this.m_LblAbortedMessage.AutoEllipsis = true;
            this.m_LblAbortedMessage.BackColor = System.Drawing.Color.Transparent;
            this.m_LblAbortedMessage.Location = new System.Drawing.Point(40, 24);
            this.m_LblAbortedMessage.Name = "m_LblAbortedMessage";
            this.m_LblAbortedMessage.Size = new System.Drawing.Size(432, 32);
            this.m_LblAbortedMessage.TabIndex = 20;
            this.m_LblAbortedMessage.Text = "error";
            this.m_LblAbortedMessage.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.m_LblAbortedMessage.Visible = false;
            // 
            // m_PictureBox1
            // 
            this.m_PictureBox1.Location = new System.Drawing.Point(0, 24);
            this.m_PictureBox1.Name = "m_PictureBox1";
            this.m_PictureBox1.Size = new System.Drawing.Size(32, 32);
            this.m_PictureBox1.TabIndex = 21;
            this.m_PictureBox1.TabStop = false;
            this.m_PictureBox1.Visible = false;
            // 
            // m_TbAbortedDetails
            // 
            this.m_TbAbortedDetails.BackColor = System.Drawing.Color.White;
            this.m_TbAbortedDetails.ForeColor = System.Drawing.Color.Gray;
            this.m_TbAbortedDetails.Location = new System.Drawing.Point(40, 40);
            this.m_TbAbortedDetails.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.m_TbAbortedDetails.Name = "m_TbAbortedDetails";
            this.m_TbAbortedDetails.Size = new System.Drawing.Size(432, 39);
            this.m_TbAbortedDetails.TabIndex = 22;
            this.m_TbAbortedDetails.TabStop = false;
            this.m_TbAbortedDetails.Visible = false;
            // 
            // ProgressBarControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_TbAbortedDetails);
            this.Controls.Add(this.m_PictureBox1);
            this.Controls.Add(this.m_HtmlAbortedMessage);
            this.Controls.Add(this.m_LblAbortedMessage);
            this.Controls.Add(this.m_LblPercentage);
            this.Controls.Add(this.m_ProgressBar1);
            this.Name = "ProgressBarControl";
            this.Size = new System.Drawing.Size(480, 53);
            this.Load += new System.EventHandler(this.ProgressBarControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private void ProgressBarControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hiding the bar and percentage frees the top row, which ResizeUserControl then gives to
        /// the message control.
        /// </summary>
        private void Finished()
        {
            m_ProgressBar1.Visible = false;
            m_LblPercentage.Visible = false;
        }

        /// <summary>
        /// m_AbortShown limits this to one run, so later calls (including from the FinishedControl
        /// setter) leave the position alone. Example: width 480 and label X 40 give location (40,
        /// 0) and size 440 x Height.
        /// </summary>
        private void ResizeUserControl()
        {
            if (m_AbortShown == false)
            {
                m_AbortShown = true;
                m_UserControl.Location = new System.Drawing.Point(m_LblAbortedMessage.Location.X, 0);
                m_UserControl.Size = new Size(Width - m_LblAbortedMessage.Location.X, Height);
            }
        }

        #region Public Properties, Methods, etc.

        /// <summary>
        /// The setter hands the value straight to ProgressBar.Value, which throws outside
        /// Minimum..Maximum (0..100 unless changed). The label is updated only after that succeeds,
        /// so 42 shows "42%".
        /// </summary>
        public int Percentage
        {
            get => m_ProgressBar1.Value;
            set
            {
                m_ProgressBar1.Value = value;
                m_LblPercentage.Text = value + "%";
            }
        }

        /// <summary>
        /// The bar is hidden even for a null or empty message, in which case nothing replaces it.
        /// </summary>
        public void SetAbortedMessage(string htmlAbortedMessage)
        {
            Finished();

            if (!string.IsNullOrEmpty(htmlAbortedMessage))
            {
                m_PictureBox1.Location = new Point(m_PictureBox1.Location.X, m_ProgressBar1.Location.Y);
                // The check is a case-sensitive prefix match, so "<HTML>" or text with leading
                // whitespace goes down the plain-text path.
                if (htmlAbortedMessage.StartsWith("<!DOCTYPE html") || htmlAbortedMessage.StartsWith("<html>"))
                {
                    m_UserControl.Visible = false;
                    // The label is hidden but stays in Controls; later calls, including
                    // SetAbortedDetails, act on the HTML box.
                    m_UserControl = m_HtmlAbortedMessage;
                    m_HtmlAbortedMessage.HTML = htmlAbortedMessage;
                }
                else
                {
                    m_UserControl.Text = htmlAbortedMessage;
                    // Move the tooltip up to three controls that could be holding the text - progress control, error icon and error text label
                    m_ToolTip.SetToolTip(this, htmlAbortedMessage);
                    m_ToolTip.SetToolTip(m_PictureBox1, htmlAbortedMessage);
                    m_ToolTip.SetToolTip(m_UserControl, htmlAbortedMessage);
                }
                ResizeUserControl();
                m_PictureBox1.Visible = m_UserControl.Visible = true;
            }
        }

        /// <summary>
        /// Subtracts an offset from the controls that need to appear exactly on the same line as the image box,
        /// so that its y offset matches the text control
        /// </summary>
        /// <remarks>
        /// This is required because when the rich control is above the picture box the control is exactly un-offsetted,
        /// but we don't know why that works, so we use a magic number relating to the graphics DPI
        /// </remarks>
        private int CalculateAbortMessageOffset()
        {
            using (Graphics g = CreateGraphics())
            {
                // A DPI of 96 gives 0; 120 or 144 gives 5.
                return g.DpiY > 100 ? 5 : 0;
            }
        }

        /// <summary>
        /// Details are only laid out for non-empty text, but the high-DPI offset below runs either
        /// way.
        /// </summary>
        public void SetAbortedDetails(string abortedMessageDetails, bool doOffsetOnHighDpi = false, bool isHtml = false)
        {
            if (!string.IsNullOrEmpty(abortedMessageDetails))
            {
                ResizeUserControl();
                SuspendLayout();
                // The message shrinks to one 13-pixel line, so the details start at its Y + 14 (Y
                // 14 when the message is at the top) and take its width.
                m_UserControl.Height = 13;
                if (isHtml)
                {
                    m_TbAbortedDetails.HTML = abortedMessageDetails;
                }
                else
                {
                    // Splitting on both characters turns "a\r\nb" into three lines, with an empty
                    // one in the middle, so blank entries count toward the limit of 3 that
                    // switches on the vertical scrollbar.
                    m_TbAbortedDetails.RichTextBox.Lines = abortedMessageDetails.Split('\r', '\n');
                    m_TbAbortedDetails.RichTextBox.ReadOnly = true;
                    m_TbAbortedDetails.RichTextBox.ScrollBars = m_TbAbortedDetails.RichTextBox.Lines.Length > 3 ? RichTextBoxScrollBars.Vertical : RichTextBoxScrollBars.None;
                }
                m_TbAbortedDetails.Location = new System.Drawing.Point(m_UserControl.Location.X, m_UserControl.Location.Y + m_UserControl.Height + 1);
                m_TbAbortedDetails.Width = m_UserControl.Width;
                m_TbAbortedDetails.Visible = true;
                ResumeLayout(true);
            }
            if (doOffsetOnHighDpi)
            {
                // The height grows by exactly as much as Y moves up, so the bottom edge stays put.
                // Each call with the flag set shifts the control again.
                int offset = CalculateAbortMessageOffset();
                m_UserControl.Height += offset;
                m_UserControl.Location = new Point(m_UserControl.Location.X, m_UserControl.Location.Y - offset);
            }
        }

        /// <summary>
        /// The setter copies dock, visibility and tab settings from the old control and then
        /// disposes it, so the old control must not be used afterwards.
        /// </summary>
        public Control FinishedControl
        {
            get => m_UserControl;
            set
            {
                SuspendLayout();
                Control old = m_UserControl;
                Controls.Remove(old);
                m_UserControl = value;
                ResizeUserControl();
                Controls.Add(m_UserControl);
                m_UserControl.Dock = old.Dock;
                m_UserControl.Visible = old.Visible;
                m_UserControl.TabIndex = old.TabIndex;
                m_UserControl.TabStop = old.TabStop;
                old.Visible = false;
                Controls.Remove(old);
                old.Dispose();
                ResumeLayout(false);
            }
        }

       /// <summary>
       /// A null argument removes every tooltip, including those set by SetAbortedMessage. An empty
       /// string is not null and sets an empty tooltip.
       /// </summary>
       public void SetToolTip(string toolTipText)
        {
            if (toolTipText != null)
            {
                m_ToolTip.SetToolTip(this, toolTipText);
                m_ToolTip.SetToolTip(m_ProgressBar1, toolTipText);
            }
            else
            {
                m_ToolTip.RemoveAll();
            }
        }

        #endregion
        #region Variables

        private ProgressBar m_ProgressBar1;
        private Label m_LblPercentage;
        private Html2RtfBox m_HtmlAbortedMessage;
        private Label m_LblAbortedMessage;
        private PictureBox m_PictureBox1;
        private ToolTip m_ToolTip;
        /// <summary>
        /// InitializeComponent fills 'components', which holds the tooltip's container; Dispose
        /// releases both.
        /// </summary>
        private IContainer m_Components;
        private Html2RtfBox m_TbAbortedDetails;
        private Control m_UserControl;

        #endregion

        #region Designer variables

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set by ResizeUserControl and never cleared here.
        /// </summary>
        private bool m_AbortShown;

        /// <summary>
        /// Exposes this instance as a plain Control for users of the interface.
        /// </summary>
        public Control Control => this;

        #endregion
    }
}
