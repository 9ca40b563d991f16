/*
 * Pane shown in place of the licensed pane, with a single centred label explaining that the tool
 * is disabled. It inherits shutdown tracking and delayed-invoker registration from
 * MainPaneControl.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class MultipleInstanceMainPaneControl : MainPaneControl
    {
        private IContainer components;
        private Panel m_Panel;
        private Label m_MessageLabel;

        public MultipleInstanceMainPaneControl(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            InitializeComponent();
            // Replaces the designer's hard-coded sentence with the resource string, so the text
            // shown comes from resources.
            m_MessageLabel.Text = UiStrings.MultipleSsmsExplanation;
        }

        /// <summary>
        /// Frees designer components, then lets the base pane dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Panel = new Panel();
            this.m_MessageLabel = new Label();
            this.m_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MessageLabel
            // 
            this.m_MessageLabel.Anchor = AnchorStyles.None;
            this.m_MessageLabel.AutoSize = true;
            this.m_MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_MessageLabel.Location = new System.Drawing.Point(3, 10);
            this.m_MessageLabel.Name = "m_MessageLabel";
            this.m_MessageLabel.Size = new System.Drawing.Size(349, 13);
            this.m_MessageLabel.TabIndex = 0;
            this.m_MessageLabel.Text = "SQL Source Control is disabled because you have another Management Studio window open. Please close it, or change your settings.";
            this.m_MessageLabel.ForeColor = System.Drawing.Color.White;
            this.m_MessageLabel.Font = new System.Drawing.Font("Segoe UI", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) (0));

            // 
            // m_Panel
            // 
            this.m_Panel.BackColor = System.Drawing.Color.Transparent;
            this.m_Panel.Dock = DockStyle.Fill;
            this.m_Panel.Location = new System.Drawing.Point(0, 0);
            this.m_Panel.Name = "m_Panel";
            this.m_Panel.Size = new System.Drawing.Size(418, 130);
            this.m_Panel.TabIndex = 5;
            this.m_Panel.Controls.Add(this.m_MessageLabel);
            // 
            // MultipleInstanceMainPaneControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_Panel);
            this.Name = "MultipleInstanceMainPaneControl";
            this.Size = new System.Drawing.Size(418, 130);
            this.m_Panel.ResumeLayout(false);
            this.m_Panel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
