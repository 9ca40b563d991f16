/*
 * A 35-pixel yellow strip docked to the top of its parent that summarises a list of warnings. It
 * shows an icon, a count label, optionally the first warning's title, and a panel with dock-toggle
 * and dismiss buttons. Setting Warnings or IsSummary rebuilds the label text, while
 * ShowNumberOfWarnings and ShowButtons only toggle visibility. The bar does not move or hide
 * itself: the toggle flips IsDocked and raises Docked or UnDocked, and dismiss sets IsDismissed
 * and raises Dismissed, leaving the reaction to subscribers.
 */
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.ApplicationHandling;

namespace ZalriLio.SqlServer.SharedGUI.WarningsBar
{
    public class WarningsBar : System.Windows.Forms.UserControl
    {
        private bool m_BarIsSummary;
        private bool m_ShowButtons;
        private bool m_ShowNumberOfWarnings;
        private System.Collections.Generic.List<Warning> m_Warnings;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel m_WarningsSummaryPanel;
        private System.Windows.Forms.Label m_NumberOfWarningsLabel;
        private System.Windows.Forms.PictureBox m_WarningsIcon;
        private System.Windows.Forms.Label m_FirstWarningTitle;
        private System.Windows.Forms.Panel m_ButtonsPanel;
        private System.Windows.Forms.Button m_ToggleDockingBtn;
        private System.Windows.Forms.Button m_DismissBtn;

        /// <summary>
        /// Builds a one-warning bar with buttons and count shown, in non-summary mode.
        /// </summary>
        internal WarningsBar()
            : this(new Warning[] { new Warning { Title = "1st Warning Title" } }, true, true, false)
        {
        }

        internal WarningsBar(System.Collections.Generic.IEnumerable<Warning> warnings, bool showButtons = true, bool showNumberOfWarnings = true, bool barIsSummary = true)
        {
            // The setters below touch the labels and panels, so the controls must exist first.
            this.InitializeComponent();
            // SetLabelsText runs here with IsSummary still false, then again when IsSummary is
            // assigned, so the final text reflects barIsSummary.
            this.Warnings = warnings;
            this.Dock = DockStyle.Top;
            this.IsSummary = barIsSummary;
            this.ShowNumberOfWarnings = showNumberOfWarnings;
            this.ShowButtons = showButtons;
            // Only the dock toggle is wired here; the dismiss button's handler is attached inside
            // InitializeComponent.
            this.m_ToggleDockingBtn.Click += new System.EventHandler(this.DockButtonClick);
        }

        public bool IsDocked { get; set; } = true;

        public System.Collections.Generic.IEnumerable<Warning> Warnings
        {
            get { return this.m_Warnings; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("Warnings");
                }
                // Null throws; otherwise the sequence is copied, so later changes to the caller's
                // collection do not reach the bar until Warnings is set again.
                this.m_Warnings = new System.Collections.Generic.List<Warning>(value);
                this.SetLabelsText();
            }
        }

        public bool IsSummary
        {
            get { return this.m_BarIsSummary; }
            set
            {
                this.m_BarIsSummary = value;
                this.SetLabelsText();
            }
        }

        public bool ShowNumberOfWarnings
        {
            get { return this.m_ShowNumberOfWarnings; }
            set
            {
                this.m_ShowNumberOfWarnings = value;
                this.m_NumberOfWarningsLabel.Visible = this.m_ShowNumberOfWarnings;
            }
        }

        public bool ShowButtons
        {
            get { return this.m_ShowButtons; }
            set
            {
                this.m_ShowButtons = value;
                this.m_ButtonsPanel.Visible = this.m_ShowButtons;
            }
        }

        public bool ShowCloseButton
        {
            get { return this.m_DismissBtn.Visible; }
            set { this.m_DismissBtn.Visible = value; }
        }

        public bool IsDismissed { get; set; }

        public event System.Action Dismissed;

        public event System.Action Docked;

        public event System.Action UnDocked;

        /// <summary>
        /// This toggles IsDocked and then raises only the event matching the new state; since
        /// IsDocked starts true, the first call raises UnDocked.
        /// </summary>
        public void OnDock()
        {
            this.IsDocked = !this.IsDocked;
            if (this.IsDocked && this.Docked != null)
            {
                this.Docked.Invoke();
                return;
            }
            if (!this.IsDocked && this.UnDocked != null)
            {
                this.UnDocked.Invoke();
            }
        }

        private void SetLabelsText()
        {
            int count = this.m_Warnings.Count;
            if (count > 0)
            {
                // Summary with 3 warnings gives "1 of 3 warnings:". Non-summary with 1 gives "1
                // warning that applies to the comparison:", and with 2 gives "2 warnings that
                // apply to the comparison:".
                this.m_NumberOfWarningsLabel.Text = string.Format(this.m_BarIsSummary ? "1 of {0} warning{1}:" : "{0} warning{1} that appl{2} to the comparison:", count, (count > 1) ? "s" : string.Empty, (count > 1) ? "y" : "ies");
                // The first warning's title appears only in summary mode; otherwise the title
                // label is emptied.
                this.m_FirstWarningTitle.Text = this.m_BarIsSummary ? this.m_Warnings[0].Title : string.Empty;
                return;
            }
            // An empty list clears both labels rather than showing a zero count.
            this.m_NumberOfWarningsLabel.Text = this.m_FirstWarningTitle.Text = string.Empty;
        }

        private void DismissBtnClick(object sender, System.EventArgs e)
        {
            // IsDismissed is set before the event fires, so handlers already see the bar as
            // dismissed.
            this.IsDismissed = true;
            if (this.Dismissed != null)
            {
                this.Dismissed.Invoke();
            }
        }

        private void DockButtonClick(object sender, System.EventArgs e)
        {
            this.OnDock();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a four-column row of icon, count, title and buttons; the equal minimum and
        /// maximum height of 35 pin the bar to one line whatever its content.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_WarningsSummaryPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_NumberOfWarningsLabel = new System.Windows.Forms.Label();
            this.m_WarningsIcon = new System.Windows.Forms.PictureBox();
            this.m_FirstWarningTitle = new System.Windows.Forms.Label();
            this.m_ButtonsPanel = new System.Windows.Forms.Panel();
            this.m_DismissBtn = new System.Windows.Forms.Button();
            this.m_ToggleDockingBtn = new System.Windows.Forms.Button();
            this.m_WarningsSummaryPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.m_WarningsIcon).BeginInit();
            this.m_ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            this.m_WarningsSummaryPanel.AutoSize = true;
            this.m_WarningsSummaryPanel.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.m_WarningsSummaryPanel.ColumnCount = 4;
            this.m_WarningsSummaryPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_WarningsSummaryPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_WarningsSummaryPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_WarningsSummaryPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_WarningsSummaryPanel.Controls.Add(this.m_NumberOfWarningsLabel, 1, 0);
            this.m_WarningsSummaryPanel.Controls.Add(this.m_WarningsIcon, 0, 0);
            this.m_WarningsSummaryPanel.Controls.Add(this.m_FirstWarningTitle, 2, 0);
            this.m_WarningsSummaryPanel.Controls.Add(this.m_ButtonsPanel, 3, 0);
            this.m_WarningsSummaryPanel.Dock = DockStyle.Fill;
            this.m_WarningsSummaryPanel.Location = new System.Drawing.Point(0, 0);
            this.m_WarningsSummaryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_WarningsSummaryPanel.MaximumSize = new System.Drawing.Size(0, 35);
            this.m_WarningsSummaryPanel.MinimumSize = new System.Drawing.Size(100, 35);
            this.m_WarningsSummaryPanel.Name = "m_WarningsSummaryPanel";
            this.m_WarningsSummaryPanel.RowCount = 1;
            this.m_WarningsSummaryPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
            this.m_WarningsSummaryPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35f));
            this.m_WarningsSummaryPanel.Size = new System.Drawing.Size(400, 35);
            this.m_WarningsSummaryPanel.TabIndex = 0;
            this.m_NumberOfWarningsLabel.AutoSize = true;
            this.m_NumberOfWarningsLabel.Dock = DockStyle.Left;
            this.m_NumberOfWarningsLabel.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_NumberOfWarningsLabel.Location = new System.Drawing.Point(37, 0);
            this.m_NumberOfWarningsLabel.Name = "m_NumberOfWarningsLabel";
            this.m_NumberOfWarningsLabel.Size = new System.Drawing.Size(94, 35);
            this.m_NumberOfWarningsLabel.TabIndex = 0;
            this.m_NumberOfWarningsLabel.Text = "x of y warnings:";
            this.m_NumberOfWarningsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_WarningsIcon.BackgroundImageLayout = ImageLayout.Center;
            this.m_WarningsIcon.Dock = DockStyle.Left;
            this.m_WarningsIcon.Image = (System.Drawing.Image)DpiConversions.Scale((System.Drawing.Image)CommonImages.SmallWarning);
            this.m_WarningsIcon.Location = new System.Drawing.Point(3, 3);
            this.m_WarningsIcon.Name = "m_WarningsIcon";
            this.m_WarningsIcon.Size = new System.Drawing.Size(28, 29);
            this.m_WarningsIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_WarningsIcon.TabIndex = 1;
            this.m_WarningsIcon.TabStop = false;
            this.m_FirstWarningTitle.AutoSize = true;
            this.m_FirstWarningTitle.Dock = DockStyle.Fill;
            this.m_FirstWarningTitle.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_FirstWarningTitle.Location = new System.Drawing.Point(134, 0);
            this.m_FirstWarningTitle.Margin = new System.Windows.Forms.Padding(0);
            this.m_FirstWarningTitle.Name = "m_FirstWarningTitle";
            this.m_FirstWarningTitle.Size = new System.Drawing.Size(200, 35);
            this.m_FirstWarningTitle.TabIndex = 10;
            this.m_FirstWarningTitle.Text = "Error connecting to source control.";
            this.m_FirstWarningTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonsPanel.AutoSize = true;
            this.m_ButtonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_ButtonsPanel.Controls.Add(this.m_DismissBtn);
            this.m_ButtonsPanel.Controls.Add(this.m_ToggleDockingBtn);
            this.m_ButtonsPanel.Dock = DockStyle.Right;
            this.m_ButtonsPanel.Location = new System.Drawing.Point(337, 3);
            this.m_ButtonsPanel.Name = "m_ButtonsPanel";
            this.m_ButtonsPanel.Size = new System.Drawing.Size(60, 29);
            this.m_ButtonsPanel.TabIndex = 11;
            this.m_DismissBtn.Anchor = AnchorStyles.Left;
            this.m_DismissBtn.AutoSize = true;
            this.m_DismissBtn.BackColor = System.Windows.Forms.Control.DefaultBackColor;
            this.m_DismissBtn.FlatAppearance.BorderSize = 0;
            this.m_DismissBtn.Image = (System.Drawing.Image)CommonImages.dialog_close;
            this.m_DismissBtn.Location = new System.Drawing.Point(33, 4);
            this.m_DismissBtn.Name = "m_DismissBtn";
            this.m_DismissBtn.Size = new System.Drawing.Size(24, 22);
            this.m_DismissBtn.TabIndex = 11;
            this.m_DismissBtn.UseVisualStyleBackColor = false;
            this.m_DismissBtn.Click += new System.EventHandler(this.DismissBtnClick);
            this.m_ToggleDockingBtn.Anchor = AnchorStyles.Left;
            this.m_ToggleDockingBtn.BackColor = System.Windows.Forms.Control.DefaultBackColor;
            this.m_ToggleDockingBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.m_ToggleDockingBtn.Image = (System.Drawing.Image)CommonImages.dockToggle;
            this.m_ToggleDockingBtn.Location = new System.Drawing.Point(3, 4);
            this.m_ToggleDockingBtn.Name = "m_ToggleDockingBtn";
            this.m_ToggleDockingBtn.Size = new System.Drawing.Size(24, 22);
            this.m_ToggleDockingBtn.TabIndex = 10;
            this.m_ToggleDockingBtn.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.AutoSize = true;
            base.Controls.Add(this.m_WarningsSummaryPanel);
            base.MaximumSize = new System.Drawing.Size(0, 35);
            base.MinimumSize = new System.Drawing.Size(0, 35);
            base.Name = "WarningsBar";
            base.Size = new System.Drawing.Size(400, 35);
            this.m_WarningsSummaryPanel.ResumeLayout(false);
            this.m_WarningsSummaryPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.m_WarningsIcon).EndInit();
            this.m_ButtonsPanel.ResumeLayout(false);
            this.m_ButtonsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
