/*
 * Shows a dialog that edits how scripts are written to a folder: the folder prefix for each object
 * type and the file encoding. An embedded ScriptFolderStructure control holds the prefixes. Init
 * loads a ScriptDatabaseInformation into the controls through SetValuesFromSavedOptions, and
 * MergeSettings copies the edited values back into an object the caller supplies. The defaults
 * buttons use the same pair of methods. Saving merges into a fresh object and stores it as the
 * application's GlobalScriptDBInfo. Restoring reloads that stored object, and the third button
 * loads a newly constructed one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls;



namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    /// <summary>
    /// Dialog for script-writing settings: the folder per object type and the file encoding. It can
    /// also save the user's own defaults or load them back, or load the ZalriLio defaults.
    /// </summary>
    public class EditScriptProperties : ZalriLio.SQLToolsUI.Common.BaseForm
    {
        /// <summary>
        /// Pairs a display label with an encoding value. The combo box shows each item through
        /// ToString, so the user sees DisplayName while EncodingType is the value that gets stored.
        /// </summary>
        internal class EncodingOption
        {
            internal string DisplayName;
            internal ScriptEncodingType EncodingType;

            internal EncodingOption(string displayName, ScriptEncodingType encodingType)
            {
                DisplayName = displayName;
                EncodingType = encodingType;
            }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        // Variables we need to control
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// This array is shared by all dialog instances. Its order is the drop-down order, and its
        /// first entry, ASCII, is the selection before any settings are loaded.
        /// </summary>
        private static readonly EncodingOption[] m_EncodingItems = new EncodingOption[]{
                                                                                                 new EncodingOption("ASCII", ScriptEncodingType.ASCII),
                                                                                                 new EncodingOption("Windows Code Page 1252", ScriptEncodingType.Windows1252),
                                                                                                 new EncodingOption("UTF8", ScriptEncodingType.UTF8),
                                                                                                 new EncodingOption("UTF8 with preamble", ScriptEncodingType.UTF8_BOM),
                                                                                                 new EncodingOption("Unicode", ScriptEncodingType.UTF16),
                                                                                             };

        private ScriptFolderStructure scriptFolderStructure1;
        private GroupBox       groupBox1;
        private Label          label2;
        private ComboBox       m_ScriptEncoding;
        private Panel          m_BottomPanel;
        private Button         m_OKButton;
        private Button         m_CancelButton;
        private Panel          m_PanelDarkStrip;
        private Button         m_RestoreDefaults;
        private Button         m_SaveDefaults;
        private Button         m_ZalriLioDefaults;
        private InteractiveHelpAnchor m_ScriptEncodingHelp;

        public EditScriptProperties()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_ScriptEncoding.Items.AddRange(m_EncodingItems);
            // Because an item is preselected here, MergeSettings finds an EncodingOption even if
            // Init is never called or finds no matching encoding.
            m_ScriptEncoding.SelectedItem = m_EncodingItems[0];
            m_ZalriLioDefaults.Click    += new System.EventHandler(this.m_ZalrilioDefaults_Click);
            m_RestoreDefaults.Click    += new System.EventHandler(this.m_RestoreDefaults_Click);
            m_SaveDefaults.Click       += new System.EventHandler(this.m_SaveDefaults_Click);
            m_OKButton.Click           += new System.EventHandler(this.m_OKButton_Click);
            m_CancelButton.Click           += new System.EventHandler(this.m_CancelButton_Click);
            groupBox1.Text = ProjectStrings.EditScriptGenerationScriptEncodingLabelText;
            label2.Text = ProjectStrings.EditScriptGenerationScriptEncodingTypeLabelText;
            m_RestoreDefaults.Text = ProjectStrings.EditScriptGenerationMyDefaultsButtonText;
            m_SaveDefaults.Text = ProjectStrings.EditScriptGenerationSaveMyDefaultsButtonText;
            m_ZalriLioDefaults.Text = ProjectStrings.EditScriptGenerationZalriLioDefaultsButtonText;
            Text = ProjectStrings.EditScriptGenerationPropertiesText;
            m_ScriptEncodingHelp.HelpText = ApplicationConfiguration.Help.HelpText_EditScriptProperties_ScriptEncoding;
            HelpRequested += new HelpEventHandler(this.EditScriptPropertiesForm_OnHelpRequested);
        }

        private void EditScriptPropertiesForm_OnHelpRequested(object sender, HelpEventArgs e)
        {
            HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.EditScriptGenerationProperties);
            e.Handled = true;
        }

        void m_CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void m_OKButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        public void Init(ScriptDatabaseInformation sdi)
        {
            SetValuesFromSavedOptions(sdi);
        }

        /// <summary>
        /// Turns the encoding group, its label and its combo box on or off together.
        /// </summary>
        public void SetEncodingTypeEnabled(bool fix)
        {
            groupBox1.Enabled = fix;
            label2.Enabled = fix;
            m_ScriptEncoding.Enabled = fix;
        }

        /// <summary>
        /// Merging into a new object stores only what this dialog edits. Every other field keeps
        /// the value a fresh ScriptDatabaseInformation starts with.
        /// </summary>
        void m_SaveDefaults_Click(object sender, EventArgs e)
        {
            ApplicationConfiguration.SavedApplicationOptions.GlobalScriptDBInfo = MergeSettings(new ScriptDatabaseInformation());
        }

        void m_RestoreDefaults_Click(object sender, EventArgs e)
        {
            SetValuesFromSavedOptions(ApplicationConfiguration.SavedApplicationOptions.GlobalScriptDBInfo);
        }

        void m_ZalrilioDefaults_Click(object sender, EventArgs e)
        {
            // The values a new ScriptDatabaseInformation starts with serve as the ZalriLio
            // defaults.
            SetValuesFromSavedOptions(new ScriptDatabaseInformation());
        }

        /// <summary>
        /// Loads the folder prefixes through the folder control, then searches for the encoding
        /// option whose value matches. If none matches, the previous selection is kept, not
        /// cleared.
        /// </summary>
        private void SetValuesFromSavedOptions(ScriptDatabaseInformation sdi)
        {
            scriptFolderStructure1.RestoreFrom(sdi);
            foreach (EncodingOption e in m_ScriptEncoding.Items)
            {
                if (e.EncodingType == sdi.ScriptEncodingType)
                {
                    m_ScriptEncoding.SelectedItem = e;
                    break;
                }
            }
        }

        /// <summary>
        /// Copies one prefix for each ObjectType value and uses the enum's integer value as the
        /// array index. It reads from scriptFolderStructure1.DBInfo and writes to source, so both
        /// arrays need an entry at every such index. For example, an enum value of 3 reads and
        /// writes ObjectPrefixes[3]. The method returns the same source instance it was given.
        /// </summary>
        public ScriptDatabaseInformation MergeSettings(ScriptDatabaseInformation source)
        {
            foreach (ObjectType objectType in Enum.GetValues(typeof(ObjectType)))
            {
                source.DBWriteToFileOptions.ObjectPrefixes[(int) objectType] = scriptFolderStructure1.DBInfo.DBWriteToFileOptions.ObjectPrefixes[(int) objectType];
            }

            // The cast works because the constructor fills the combo box only with EncodingOption
            // items and selects one of them.
            source.ScriptEncodingType = ((EncodingOption)m_ScriptEncoding.SelectedItem).EncodingType;
            return source;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls with fallback English texts. After this runs, the constructor
        /// replaces the texts of the encoding group, its label, the three defaults buttons and the
        /// form title with ProjectStrings values.
        /// </summary>
        private void InitializeComponent()
        {
            this.scriptFolderStructure1 = new ZalriLio.SQLToolsUI.ProjectConfiguration.ScriptFolderStructure();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ScriptEncodingHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ScriptEncoding = new System.Windows.Forms.ComboBox();
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_PanelDarkStrip = new System.Windows.Forms.Panel();
            this.m_RestoreDefaults = new System.Windows.Forms.Button();
            this.m_SaveDefaults = new System.Windows.Forms.Button();
            this.m_ZalriLioDefaults = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.m_BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // scriptFolderStructure1
            // 
            this.scriptFolderStructure1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.scriptFolderStructure1.Location = new System.Drawing.Point(15, 12);
            this.scriptFolderStructure1.Name = "m_ScriptFolderStructure1";
            this.scriptFolderStructure1.Size = new System.Drawing.Size(442, 359);
            this.scriptFolderStructure1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.m_ScriptEncodingHelp);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_ScriptEncoding);
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(15, 377);
            this.groupBox1.Name = "m_ScriptEncodingGroupBox";
            this.groupBox1.Size = new System.Drawing.Size(442, 57);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Script Encoding";
            // 
            // m_ScriptEncodingHelp
            // 
            this.m_ScriptEncodingHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ScriptEncodingHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ScriptEncodingHelp.Location = new System.Drawing.Point(397, 21);
            this.m_ScriptEncodingHelp.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_ScriptEncodingHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptEncodingHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptEncodingHelp.Name = "m_ScriptEncodingHelp";
            this.m_ScriptEncodingHelp.Size = new System.Drawing.Size(16, 16);
            this.m_ScriptEncodingHelp.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 20);
            this.label2.Name = "m_ScriptEncodingLabel";
            this.label2.Size = new System.Drawing.Size(111, 21);
            this.label2.TabIndex = 1;
            this.label2.Text = "Type:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_ScriptEncoding
            // 
            this.m_ScriptEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ScriptEncoding.FormattingEnabled = true;
            this.m_ScriptEncoding.Location = new System.Drawing.Point(135, 20);
            this.m_ScriptEncoding.Name = "m_ScriptEncoding";
            this.m_ScriptEncoding.Size = new System.Drawing.Size(256, 21);
            this.m_ScriptEncoding.TabIndex = 0;
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_BottomPanel.Controls.Add(this.m_OKButton);
            this.m_BottomPanel.Controls.Add(this.m_CancelButton);
            this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_BottomPanel.Location = new System.Drawing.Point(0, 473);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Size = new System.Drawing.Size(473, 51);
            this.m_BottomPanel.TabIndex = 2;
            // 
            // m_OKButton
            // 
            this.m_OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_OKButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_OKButton.Location = new System.Drawing.Point(304, 14);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(74, 25);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_CancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_CancelButton.Location = new System.Drawing.Point(384, 14);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(79, 25);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_PanelDarkStrip
            // 
            this.m_PanelDarkStrip.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_PanelDarkStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PanelDarkStrip.Location = new System.Drawing.Point(0, 472);
            this.m_PanelDarkStrip.Margin = new System.Windows.Forms.Padding(0);
            this.m_PanelDarkStrip.Name = "m_PanelDarkStrip";
            this.m_PanelDarkStrip.Size = new System.Drawing.Size(473, 1);
            this.m_PanelDarkStrip.TabIndex = 5;
            // 
            // m_RestoreDefaults
            // 
            this.m_RestoreDefaults.BackColor = System.Drawing.SystemColors.Control;
            this.m_RestoreDefaults.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_RestoreDefaults.Location = new System.Drawing.Point(361, 440);
            this.m_RestoreDefaults.Name = "m_RestoreDefaults";
            this.m_RestoreDefaults.Size = new System.Drawing.Size(96, 23);
            this.m_RestoreDefaults.TabIndex = 4;
            this.m_RestoreDefaults.Text = "My Defaults";
            this.m_RestoreDefaults.UseVisualStyleBackColor = false;
            // 
            // m_SaveDefaults
            // 
            this.m_SaveDefaults.BackColor = System.Drawing.SystemColors.Control;
            this.m_SaveDefaults.Location = new System.Drawing.Point(15, 440);
            this.m_SaveDefaults.Name = "m_SaveDefaults";
            this.m_SaveDefaults.Size = new System.Drawing.Size(117, 23);
            this.m_SaveDefaults.TabIndex = 2;
            this.m_SaveDefaults.Text = "Save as My Defaults";
            this.m_SaveDefaults.UseVisualStyleBackColor = false;
            // 
            // m_ZalriLioDefaults
            // 
            this.m_ZalriLioDefaults.BackColor = System.Drawing.SystemColors.Control;
            this.m_ZalriLioDefaults.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_ZalriLioDefaults.Location = new System.Drawing.Point(247, 440);
            this.m_ZalriLioDefaults.Name = "m_ZalriLioDefaults";
            this.m_ZalriLioDefaults.Size = new System.Drawing.Size(108, 23);
            this.m_ZalriLioDefaults.TabIndex = 3;
            this.m_ZalriLioDefaults.Text = "ZalriLio Defaults";
            this.m_ZalriLioDefaults.UseVisualStyleBackColor = false;
            // 
            // EditScriptProperties
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(473, 524);
            this.Controls.Add(this.m_ZalriLioDefaults);
            this.Controls.Add(this.m_SaveDefaults);
            this.Controls.Add(this.m_PanelDarkStrip);
            this.Controls.Add(this.m_RestoreDefaults);
            this.Controls.Add(this.m_BottomPanel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.scriptFolderStructure1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditScriptProperties";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Script Generation Properties";
            this.groupBox1.ResumeLayout(false);
            this.m_BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
