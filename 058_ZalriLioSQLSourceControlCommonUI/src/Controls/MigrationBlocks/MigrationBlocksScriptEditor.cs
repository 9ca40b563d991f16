/*
 * Editor strip shown beside a query window for naming and saving a migration script. The
 * constructor copies the model's name, original content, covered object ids, advice text and
 * create flag into the control. On save, the active query window's text is trimmed at the end. A
 * new migration whose text is unchanged needs the user's confirmation first. The change is then
 * recorded, the window closed, the refresh messages sent, the Commit tab activated and a save
 * event reported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationBlocksScriptEditor : UserControl
    {
        private readonly IQueryWindowManager m_View;
        private readonly IEventAggregator m_Aggregator;
        private readonly IMainWindowActivator m_MainWindowActivator;
        private readonly MigrationScriptEditorController m_MigrationScriptEditorController;
        private readonly IUsageReporter m_UsageReporter;

        /// <summary>
        /// Kept only to detect whether a new migration was edited before saving.
        /// </summary>
        private readonly string m_OriginalScriptContent;
        private readonly bool m_IsNewMigration;
        /// <summary>
        /// Used only to choose which confirmation message is shown for an unedited new migration.
        /// </summary>
        private readonly IEnumerable<DatabaseObjectId> m_CoveredObjectIds;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private TextBox m_NameTextBox;
        private HoneycombButton m_SaveButton;
        private Label m_AdviceText;

        /// <summary>
        /// The public constructor chains here, so the child controls exist before the model values
        /// are written into them.
        /// </summary>
        private MigrationBlocksScriptEditor()
        {
            InitializeComponent();
        }

        public MigrationBlocksScriptEditor(MigrationScriptEditorModel model, IQueryWindowManager view, IEventAggregator aggregator, IMainWindowActivator mainWindowActivator, 
                                           MigrationScriptEditorController migrationScriptEditorController, IUsageReporter usageReporter)
            : this()
        {
            m_View = view;
            m_Aggregator = aggregator;
            m_MainWindowActivator = mainWindowActivator;
            m_MigrationScriptEditorController = migrationScriptEditorController;
            m_UsageReporter = usageReporter;

            m_NameTextBox.Text = model.MigrationScript.Name;
            m_OriginalScriptContent = model.MigrationScript.Content;
            m_CoveredObjectIds = model.MigrationScript.ObjectIds;
            m_AdviceText.Text = model.AdviceText;
            m_IsNewMigration = model.IsCreate;
        }

        private void m_SaveButton_Click(object sender, EventArgs e)
        {
            Reporter.Do(SaveButtonClickInner);
        }

        private void SaveButtonClickInner()
        {
            // Trailing whitespace is removed before both the change check and the save, so the
            // saved content never ends in blank lines.
            var scriptContent = m_View.GetActiveQueryWindowText().TrimEnd();
            if (CanSaveMigration(scriptContent))
                SaveScriptAndClose(scriptContent);
        }

        private bool CanSaveMigration(string scriptContent)
        {
            // Existing migrations always save. A new one prompts only when its text equals the
            // original after trimming.
            if (m_IsNewMigration && !HasScriptChanged(scriptContent))
            {
                var result = ConfirmIncompleteMigration();
                m_UsageReporter.Send(AnEventFor.Migrations("Incomplete prompt").WithProperty("response", result ? "Save" : "Cancel"));
                return result;
            }
            return true;
        }

        private void SaveScriptAndClose(string scriptContent)
        {
            // The change is recorded before the window closes and before the messages that refresh
            // other views are sent.
            m_MigrationScriptEditorController.MakeLocalChange(m_NameTextBox.Text, scriptContent);
            m_View.CloseWithoutSaving<MigrationBlocksScriptEditor>(this);
            m_Aggregator.SendMessage<MigrationScriptsAddedOrRemoved>();
            RefreshCommitTab();

            m_MainWindowActivator.ActivateTab(Tab.Commit);

            ReportSaveEvent(scriptContent);
        }

        private void ReportSaveEvent(string scriptContent)
        {
            var properties = MigrationScriptKeywordCounter.GetKeywordCounts(scriptContent);
            // Splits on each newline character with empty entries dropped, so blank lines are not
            // counted. For example, "a\r\n\r\nb" gives 2.
            var lineCount = scriptContent.Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries).Length;
            var eventToReport = AnEventFor.Migrations("Migration save").WithProperty("line-count", lineCount);
            // Each keyword count becomes its own event property, added after the line count.
            foreach (var pair in properties)
                eventToReport = eventToReport.WithProperty(pair.Key, pair.Value);

            m_UsageReporter.Send(eventToReport);
        }

        private bool ConfirmIncompleteMigration()
        {
            // The "generated" message is used when the script covers at least one object;
            // otherwise the "empty" message is used.
            var message = m_CoveredObjectIds.Any() ? UiStrings.MigrationConfirmSaveGenerated : UiStrings.MigrationConfirmSaveEmpty;
            var buttons = MessageBoxButtons.YesNo;
            var messageBoxResult = MessageBox.Show(message, "Incomplete migration script", buttons);

            return messageBoxResult == DialogResult.Yes;
        }

        private bool HasScriptChanged(string scriptContent)
        {
            // Both sides are trimmed, so an edit that only adds or removes surrounding whitespace
            // counts as unchanged.
            return m_OriginalScriptContent.Trim() != scriptContent.Trim();
        }

        private void RefreshCommitTab()
        {
            m_Aggregator.SendMessage<DatabaseContextChangedEvent>();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check keeps Dispose from
            // throwing.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a grid of three columns: 80 px for the label, a stretching column for the name
        /// and 105 px for the button. The second row is 20 px tall and holds the advice text under
        /// the name box. The name is limited to 200 characters.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            m_NameTextBox = new TextBox();
            m_SaveButton = new HoneycombButton();
            m_AdviceText = new Label();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();

            // tableLayoutPanel1
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 105F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(m_NameTextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(m_SaveButton, 2, 0);
            tableLayoutPanel1.Controls.Add(m_AdviceText, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(728, 60);
            tableLayoutPanel1.TabIndex = 0;

            // label1
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(5, 13);
            label1.Margin = new Padding(5);
            label1.Name = "label1";
            label1.Size = new Size(35, 13);
            label1.TabIndex = 0;
            label1.Text = "Name";
            label1.TextAlign = ContentAlignment.MiddleCenter;

            // m_NameTextBox
            m_NameTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            m_NameTextBox.Location = new Point(85, 10);
            m_NameTextBox.Margin = new Padding(5);
            m_NameTextBox.MaxLength = 200;
            m_NameTextBox.Name = "m_NameTextBox";
            m_NameTextBox.Size = new Size(533, 20);
            m_NameTextBox.TabIndex = 1;

            // m_SaveButton
            m_SaveButton.Anchor = AnchorStyles.Right;
            m_SaveButton.ButtonStyle = default(HoneycombButtonStyle);
            m_SaveButton.Location = new Point(628, 5);
            m_SaveButton.Margin = new Padding(5);
            m_SaveButton.Name = "m_SaveButton";
            m_SaveButton.Size = new Size(95, 30);
            m_SaveButton.TabIndex = 1;
            m_SaveButton.Text = "Save and close";
            m_SaveButton.UseVisualStyleBackColor = true;
            m_SaveButton.Click += m_SaveButton_Click;

            // m_AdviceText
            m_AdviceText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_AdviceText.AutoSize = true;
            m_AdviceText.Location = new Point(83, 40);
            m_AdviceText.Name = "m_AdviceText";
            m_AdviceText.Size = new Size(537, 20);
            m_AdviceText.TabIndex = 2;

            // MigrationBlocksScriptEditor
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(tableLayoutPanel1);
            Name = "MigrationBlocksScriptEditor";
            Size = new Size(728, 60);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
