/*
 * Base dialog giving subclasses a bottom-docked button panel, m_ButtonPanel, topped by a one-pixel
 * black rule. The Layout and Resize handlers both call RedoLayout to re-place that rule.
 * OnPaintBackground fills the panel's area because the panel's own colour is fully transparent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    public class BaseFormWithButtons : BaseForm
    {
        private IContainer components;
        protected Panel m_ButtonPanel;
        private GroupBox groupBox1;

        [Obsolete("For designer use only")]
        public BaseFormWithButtons()
            : base(new DesignModeUIOptions())
        {
            InitializeComponent();
        }

        protected BaseFormWithButtons(IUIOptions options)
            : base(options)
        {
            InitializeComponent();
        }

        private void BaseFormWithButtons_Layout(object sender, LayoutEventArgs e)
        {
            RedoLayout();
        }

        private void BaseFormWithButtons_Resize(object sender, System.EventArgs e)
        {
            RedoLayout();
        }

        private void RedoLayout()
        {
            // Places the rule on the panel's top edge, 8 pixels past each side: a 292-wide panel
            // gives a 308-wide rule at x = -8. BringToFront keeps it drawn above the panel.
            groupBox1.Location = new Point(-8, m_ButtonPanel.Location.Y);
            groupBox1.Width = m_ButtonPanel.Width + 16;
            groupBox1.BringToFront();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            e.Graphics.FillRectangle(SystemBrushes.Control, m_ButtonPanel.Location.X, m_ButtonPanel.Location.Y, m_ButtonPanel.Size.Width, m_ButtonPanel.Size.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_ButtonPanel = new Panel();
            groupBox1 = new GroupBox();
            SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            m_ButtonPanel.BackColor = Color.FromArgb(0, 0, 0, 0);
            m_ButtonPanel.Dock = DockStyle.Bottom;
            m_ButtonPanel.Location = new Point(0, 229);
            m_ButtonPanel.Name = "m_ButtonPanel";
            m_ButtonPanel.Size = new Size(292, 37);
            m_ButtonPanel.TabIndex = 18;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.BackColor = Color.Black;
            groupBox1.FlatStyle = FlatStyle.Flat;
            groupBox1.ForeColor = Color.Black;
            groupBox1.Location = new Point(-8, 223);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(320, 1);
            groupBox1.TabIndex = 18;
            groupBox1.TabStop = false;
            // 
            // BaseFormWithButtons
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(292, 266);
            Controls.Add(groupBox1);
            Controls.Add(m_ButtonPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BaseFormWithButtons";
            Text = "BaseFormWithButtons";
            Layout += BaseFormWithButtons_Layout;
            Resize += BaseFormWithButtons_Resize;
            ResumeLayout(false);
        }
    }
}
