/*
 * Stacks two full-size children, a panel holding a message link label and an exception display,
 * and shows one of them by bringing it to the front. SetMessage shows the text panel and
 * SetException shows the error view, so whichever was called last is visible. The label is resized
 * whenever the control moves or changes size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class CancellableCoverControl : UserControl
    {
        private IContainer components;
        private ExceptionDisplayControl m_ExceptionDisplayer;
        private Panel m_Panel;
        private LinkLabel m_MessageLabel;
        
        internal CancellableCoverControl()
        {
            InitializeComponent();
        }

        internal void SetMessage(string message)
        {
            m_MessageLabel.Text = message;
            m_Panel.BringToFront();
        }

        public void SetException(Exception exception)
        {
            m_ExceptionDisplayer.SetException(exception);
            m_ExceptionDisplayer.BringToFront();
        }

        public void SetLinkClickedAction(LinkLabelLinkClickedEventHandler onLinkClicked)
        {
            // Each call adds another subscriber, so handlers from earlier calls keep firing too.
            m_MessageLabel.LinkClicked += onLinkClicked;
        }

        private void LocationOrSizeChanged(object sender, EventArgs e)
        {
            var size = Size;
            // The label takes the full width and two thirds of the height, for example a control
            // 150 high gives a label 100 high.
            m_MessageLabel.Size = new Size(size.Width, size.Height * 2/3);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_MessageLabel = new LinkLabelWithAnchorSupport();
            m_ExceptionDisplayer = new ExceptionDisplayControl();
            m_Panel = new Panel();
            m_Panel.SuspendLayout();
            SuspendLayout();
            // 
            // MessageLabel
            // 
            m_MessageLabel.AutoEllipsis = true;
            m_MessageLabel.Location = new Point(0, 0);
            m_MessageLabel.Name = "MessageLabel";
            m_MessageLabel.Size = new Size(150, 100);
		    m_MessageLabel.LinkArea = new LinkArea(0,0);
            m_MessageLabel.TabIndex = 0;
            m_MessageLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // m_ExceptionDisplayer
            // 
            m_ExceptionDisplayer.Dock = DockStyle.Fill;
            m_ExceptionDisplayer.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            m_ExceptionDisplayer.Location = new Point(0, 0);
            m_ExceptionDisplayer.Name = "m_ExceptionDisplayer";
            m_ExceptionDisplayer.Size = new Size(150, 150);
            m_ExceptionDisplayer.TabIndex = 1;
            m_ExceptionDisplayer.TabStop = false;
            // 
            // m_Panel
            // 
            m_Panel.Controls.Add(m_MessageLabel);
            m_Panel.Dock = DockStyle.Fill;
            m_Panel.Location = new Point(0, 0);
            m_Panel.Name = "m_Panel";
            m_Panel.Size = new Size(150, 150);
            m_Panel.TabIndex = 2;
            // 
            // CancellableCoverControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Window;
            Controls.Add(m_ExceptionDisplayer);
            Controls.Add(m_Panel);
            Name = "CancellableCoverControl";
            LocationChanged += LocationOrSizeChanged;
            SizeChanged += LocationOrSizeChanged;
            m_Panel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
