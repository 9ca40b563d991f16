/*
 * Dialog that shows a database's revision history from a cancellable operation and lets the user
 * pick one revision. Selecting a grid row records its revision and comment and enables Select.
 * Select closes with OK and Close with Cancel, both through button DialogResult values. Callers
 * read ValidSelection, Revision and Comment afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.EventArguments;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    /// <summary>
    /// A copy of ShowHistoryForm for use from Compare.
    /// </summary>
    internal class ShowHistoryForCompareForm : Forms.BaseFormWithButtons
    {
        /// <summary>
        /// False until the grid first reports a selection. Nothing in the form sets it back to
        /// false.
        /// </summary>
        private bool m_ValidSelection;

        private SourceControlRevision m_Revision;

        private string m_Comment;

        private System.ComponentModel.IContainer components;
        private Button m_CancelButton;
        private InteractiveHelpAnchor m_InteractiveHelpAnchor;
        private Label m_HistoryForLabel;
        private DevExpress.XtraEditors.LabelControl m_HistoryForNameLabel;
        private CancellableHistoryGridControl m_HistoryGridControl;
        private Button m_SelectButton;
        private Label m_InstructionsLabel;

        public bool ValidSelection
        {
            get => m_ValidSelection;
            private set => m_ValidSelection = value;
        }

        public SourceControlRevision Revision
        {
            get => m_Revision;
            private set => m_Revision = value;
        }

        public string Comment
        {
            get => m_Comment;
            private set => m_Comment = value;
        }

        /// <summary>
        /// The grid starts the history operation here, so loading begins while the form is being
        /// built.
        /// </summary>
        public ShowHistoryForCompareForm(ICancellableOperation<IHistoryEntries> operation, string databaseName) : base(ServiceLocator.Get<UIOptions>())
        {
            InitializeComponent();
            ValidSelection = false;
            m_SelectButton.Enabled = false;
            Text = UiStrings.ShowHistoryTitle;
            m_InstructionsLabel.Text = UiStrings.ShowHistorySelectVersionCompareForm;
            m_HistoryForLabel.Text = UiStrings.ShowHistoryHistoryFor;
            // The help icon is placed at the instructions label's right edge, using the label's
            // width after its new text is set.
            m_InteractiveHelpAnchor.Location = new System.Drawing.Point(m_InstructionsLabel.Location.X + m_InstructionsLabel.Width, m_InteractiveHelpAnchor.Location.Y);
            m_HistoryGridControl.StartOperation(operation);
            m_HistoryForNameLabel.Text = databaseName;
            // Every selection change overwrites Revision and Comment, so the last row chosen
            // before closing is the one returned.
            m_HistoryGridControl.BindableControl.OnSelectionChanged += (sender, e) =>
            {
                ValidSelection = true;
                m_SelectButton.Enabled = true;
                Revision = e.Revision;
                Comment = e.Comment;
            };
            m_SelectButton.Visible = true;
            // Disabled again, so Select stays off until the first selection event.
            m_SelectButton.Enabled = false;
            m_CancelButton.Text = UiStrings.ShowHistorySelectableCloseButton;
            m_SelectButton.Text = UiStrings.ShowHistorySelectableSelectButton;
            // Turns off the grid's revert menu for this form.
            m_HistoryGridControl.BindableControl.RevertMenuEnabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Select carries DialogResult.OK and Close is the CancelButton, so either
        /// one closes the form without a click handler.
        /// </summary>
        private void InitializeComponent()
        {
            m_CancelButton = new Button();
            m_InteractiveHelpAnchor = new InteractiveHelpAnchor();
            m_HistoryGridControl = new CancellableHistoryGridControl();
            m_HistoryForLabel = new Label();
            m_HistoryForNameLabel = new DevExpress.XtraEditors.LabelControl();
            m_SelectButton = new Button();
            m_InstructionsLabel = new Label();
            m_ButtonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_ButtonPanel
            // 
            m_ButtonPanel.Controls.Add(m_SelectButton);
            m_ButtonPanel.Controls.Add(m_CancelButton);
            m_ButtonPanel.Location = new Point(0, 663);
            m_ButtonPanel.Margin = new Padding(2);
            m_ButtonPanel.Size = new Size(1000, 37);
            m_ButtonPanel.TabIndex = 0;
            // 
            // m_CancelButton
            // 
            m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Location = new Point(923, 7);
            m_CancelButton.Margin = new Padding(2);
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.Size = new Size(68, 23);
            m_CancelButton.TabIndex = 1;
            m_CancelButton.Text = "Close";
            m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_InteractiveHelpAnchor
            // 
            m_InteractiveHelpAnchor.Cursor = Cursors.Hand;
            m_InteractiveHelpAnchor.Location = new Point(500, 9);
            m_InteractiveHelpAnchor.Margin = new Padding(2);
            m_InteractiveHelpAnchor.MaximumSize = new Size(24, 24);
            m_InteractiveHelpAnchor.MinimumSize = new Size(12, 12);
            m_InteractiveHelpAnchor.Name = "m_InteractiveHelpAnchor";
            m_InteractiveHelpAnchor.ResourceName = "SOC_IH_ShowHistoryForm";
            m_InteractiveHelpAnchor.Size = new Size(16, 16);
            m_InteractiveHelpAnchor.TabIndex = 19;
            // 
            // m_HistoryGridControl
            // 
            m_HistoryGridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_HistoryGridControl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_HistoryGridControl.Location = new Point(0, 50);
            m_HistoryGridControl.Margin = new Padding(2);
            m_HistoryGridControl.Name = "m_HistoryGridControl";
            m_HistoryGridControl.Size = new Size(1000, 614);
            m_HistoryGridControl.TabIndex = 0;
            // 
            // m_HistoryForLabel
            // 
            m_HistoryForLabel.AutoSize = true;
            m_HistoryForLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_HistoryForLabel.Location = new Point(11, 31);
            m_HistoryForLabel.Margin = new Padding(2, 0, 2, 0);
            m_HistoryForLabel.Name = "m_HistoryForLabel";
            m_HistoryForLabel.Size = new Size(70, 13);
            m_HistoryForLabel.TabIndex = 22;
            m_HistoryForLabel.Text = "History for:";
            // 
            // m_HistoryForNameLabel
            // 
            m_HistoryForNameLabel.AllowHtmlString = true;
            m_HistoryForNameLabel.Location = new Point(81, 31);
            m_HistoryForNameLabel.Margin = new Padding(2, 0, 2, 0);
            m_HistoryForNameLabel.Name = "m_HistoryForNameLabel";
            m_HistoryForNameLabel.Size = new Size(137, 14);
            m_HistoryForNameLabel.TabIndex = 23;
            m_HistoryForNameLabel.Text = "m_HistoryForDatabaseName";
            // 
            // m_SelectButton
            // 
            m_SelectButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_SelectButton.DialogResult = DialogResult.OK;
            m_SelectButton.Location = new Point(846, 7);
            m_SelectButton.Name = "m_SelectButton";
            m_SelectButton.Size = new Size(68, 23);
            m_SelectButton.TabIndex = 4;
            m_SelectButton.Text = "Select";
            m_SelectButton.UseVisualStyleBackColor = true;
            // 
            // m_InstructionsLabel
            // 
            m_InstructionsLabel.AutoSize = true;
            m_InstructionsLabel.Location = new Point(11, 11);
            m_InstructionsLabel.Margin = new Padding(2, 0, 2, 0);
            m_InstructionsLabel.Name = "m_InstructionsLabel";
            m_InstructionsLabel.Size = new Size(103, 13);
            m_InstructionsLabel.TabIndex = 21;
            m_InstructionsLabel.Text = "m_InstructionsLabel";
            // 
            // ShowHistoryForCompareForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = m_CancelButton;
            ClientSize = new Size(1000, 700);
            Controls.Add(m_InstructionsLabel);
            Controls.Add(m_HistoryForLabel);
            Controls.Add(m_HistoryGridControl);
            Controls.Add(m_InteractiveHelpAnchor);
            Controls.Add(m_HistoryForNameLabel);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.Sizable;
            Margin = new Padding(2);
            MaximizeBox = true;
            MinimumSize = new Size(618, 450);
            Name = "ShowHistoryForCompareForm";
            Text = "ShowHistoryForm";
            Controls.SetChildIndex(m_HistoryForNameLabel, 0);
            Controls.SetChildIndex(m_InteractiveHelpAnchor, 0);
            Controls.SetChildIndex(m_HistoryGridControl, 0);
            Controls.SetChildIndex(m_HistoryForLabel, 0);
            Controls.SetChildIndex(m_InstructionsLabel, 0);
            Controls.SetChildIndex(m_ButtonPanel, 0);
            m_ButtonPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
