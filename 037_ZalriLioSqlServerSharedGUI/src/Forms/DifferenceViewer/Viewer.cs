/*
 * A reusable window that shows a value in one of five full-size views: plain text, binary, a text
 * comparison, a binary comparison, or a hatched panel for a missing value. Every Show method calls
 * HideAll first and then shows exactly one view, so only that view is visible. Closing is
 * cancelled and the form is only hidden, so the same instance can be shown again. F1 help goes
 * through the injected HelpService.
 */
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Colors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    internal class Viewer : BaseForm
    {
        private readonly Container components = null;
        private ColouredTextBox colouredTextBox1;
        private CompositeComparison compositeComparison1;
        private CompositeViewer compositeViewer1;
        [NotNull]
        private Panel m_MissingPanel;
        private TextComparison textComparison1;

        /// <summary>
        /// Viewer_HelpRequested uses this without a null check, so it must be set before help is
        /// requested; it carries Ninject's Inject attribute.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotNull]
        public IHelpService HelpService { get; set; }

        public Viewer()
        {
            ObjectFactory.Inject(this);
            InitializeComponent();
        }

        #region Windows Form Generated Code

        public void ShowMissing()
        {
            HideAll();
            m_MissingPanel.Show();
            Show();
        }

        /// <summary>
        /// The text box is filled and displayed before HideAll hides it, and it is shown again
        /// right after.
        /// </summary>
        public void ShowAsText(String content)
        {
            colouredTextBox1.Clear();
            colouredTextBox1.AppendText(content);
            colouredTextBox1.Display();
            HideAll();
            colouredTextBox1.Show();
            Show();
        }

        public void ShowAsBinary(byte[] content)
        {
            HideAll();
            compositeViewer1.Display(content);
            compositeViewer1.Show();
            Show();
        }

        public void ShowAsText(String left, String right)
        {
            HideAll();
            textComparison1.Display(left, right);
            textComparison1.Show();
            Show();
        }

        public void ShowAsBinary(byte[] left, byte[] right)
        {
            HideAll();
            compositeComparison1.Display(left, right);
            compositeComparison1.Show();
            Show();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancelling the close keeps the form and its child controls alive; the window is only
        /// hidden and can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            HideAll();
            Hide();
        }

        private void InitializeComponent()
        {
            this.textComparison1 = new TextComparison();
            this.compositeComparison1 = new CompositeComparison();
            this.compositeViewer1 = new CompositeViewer();
            this.colouredTextBox1 = new ColouredTextBox();
            this.m_MissingPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // textComparison1
            // 
            this.textComparison1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textComparison1.Location = new System.Drawing.Point(0, 35);
            this.textComparison1.Name = "textComparison1";
            this.textComparison1.Size = new System.Drawing.Size(581, 305);
            this.textComparison1.TabIndex = 0;
            // 
            // compositeComparison1
            // 
            this.compositeComparison1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.compositeComparison1.Location = new System.Drawing.Point(0, 35);
            this.compositeComparison1.Name = "compositeComparison1";
            this.compositeComparison1.Size = new System.Drawing.Size(581, 305);
            this.compositeComparison1.TabIndex = 1;
            // 
            // compositeViewer1
            // 
            this.compositeViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.compositeViewer1.Location = new System.Drawing.Point(0, 35);
            this.compositeViewer1.Name = "compositeViewer1";
            this.compositeViewer1.Size = new System.Drawing.Size(581, 305);
            this.compositeViewer1.TabIndex = 2;
            // 
            // colouredTextBox1
            // 
            this.colouredTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.colouredTextBox1.CaseSensitiveSearch = false;
            this.colouredTextBox1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.colouredTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colouredTextBox1.FindMenuItemChecked = false;
            this.colouredTextBox1.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colouredTextBox1.HighlightBorderColor = System.Drawing.SystemColors.WindowText;
            this.colouredTextBox1.HighlightColor = System.Drawing.Color.Empty;
            this.colouredTextBox1.HighlightWithoutFocus = true;
            this.colouredTextBox1.Location = new System.Drawing.Point(0, 35);
            this.colouredTextBox1.Name = "colouredTextBox1";
            this.colouredTextBox1.Size = new System.Drawing.Size(581, 305);
            this.colouredTextBox1.TabIndex = 3;
            this.colouredTextBox1.TabWidth = 8;
            // 
            // m_MissingPanel
            // 
            this.m_MissingPanel.BackColor = System.Drawing.SystemColors.Window;
            this.m_MissingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MissingPanel.Location = new System.Drawing.Point(0, 35);
            this.m_MissingPanel.Name = "m_MissingPanel";
            this.m_MissingPanel.Size = new System.Drawing.Size(581, 305);
            this.m_MissingPanel.TabIndex = 4;
            this.m_MissingPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.m_MissingPanel_Paint);
            // 
            // Viewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(581, 340);
            this.Controls.Add(this.colouredTextBox1);
            this.Controls.Add(this.compositeViewer1);
            this.Controls.Add(this.compositeComparison1);
            this.Controls.Add(this.textComparison1);
            this.Controls.Add(this.m_MissingPanel);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(581, 340);
            this.Name = "Viewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Value details";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Viewer_HelpRequested);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The three composite views have their own HideAll; the text box and the panel are simply
        /// hidden.
        /// </summary>
        private void HideAll()
        {
            compositeComparison1.HideAll();
            compositeViewer1.HideAll();
            colouredTextBox1.Hide();
            textComparison1.HideAll();
            m_MissingPanel.Hide();
        }

        /// <summary>
        /// Fills only the region being repainted, and the brush is disposed after each paint.
        /// </summary>
        private void m_MissingPanel_Paint(object sender, PaintEventArgs e)
        {
            using (Brush brush = UIColors.CreateHatchBrush(UIColors.SourceDifferenceLineBackgroundColor, BackColor))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }

        private void Viewer_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpService.ShowHelpTopicByContextID(this, HelpContextId.DifferenceViewer);
            hlpevent.Handled = true;
        }
    }
}
