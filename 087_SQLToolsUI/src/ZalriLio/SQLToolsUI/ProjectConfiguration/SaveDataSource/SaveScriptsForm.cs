/*
 * Saves a chosen database as a folder of scripts, using the shared save-data-source form. The
 * constructors set the data source and split an optional existing folder path into a parent
 * directory and a folder name. DoWork checks the path, then creates the folder or rejects a
 * non-empty one. It then hands the progress dialog two tasks: the register task from
 * SetUpRegisterDatabaseTask, then DoSavingWork, which saves m_Database to the folder with the
 * options held in m_ScriptDBInfo. After a successful run the folder joins the recent list and its
 * parent becomes the next default location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public class SaveScriptsForm : SaveDataSourceBase
    {
        #region Constructor
        public SaveScriptsForm()
            : base()
        {
            InitializeComponent();

            m_ScriptsFolderHelp.HelpText = ApplicationConfiguration.Help.HelpText_CreateScriptsForm;

            // The rosette notice is shown only outside the Professional edition, with the product
            // name put into its text; the designer otherwise leaves it hidden.
            if (ApplicationConfiguration.Licensing.Edition != Edition.Professional)
            {
                m_Rosette.Text = string.Format(ProjectStrings.RequiresProfessionalText, ApplicationConfiguration.ProductName);
                m_Rosette.Visible = true;
            }

            m_SubfolderOptionsLink.Text = SaveDataSource.GetEditScriptGenerationOptionsText();

            // Script options start from the global saved options. ShowAdvancedOptions may replace
            // this field, and DoSavingWork passes whatever it holds when saving.
            m_ScriptDBInfo = ApplicationConfiguration.SavedApplicationOptions.GlobalScriptDBInfo;
        }

        /// <summary>
        /// Use this constructor if you want to specify a path for the created scripts folder.
        /// </summary>
        public SaveScriptsForm(string folderPath)
            : this()
        {
            // Passing null clears the data source control before the folder path is applied.
            m_DataSourceControl.SetDataSource(null);
            this.SetFolderPath(folderPath);
        }

        /// <summary>
        /// Use this constructor if you want to specify a path for the created scripts folder and a data source to script.
        /// </summary>
        public SaveScriptsForm(IDataSource ds, string folderPath)
            : this()
        {
            m_DataSourceControl.SetDataSource(ds);
            this.SetFolderPath(folderPath);
        }

        /// <summary>
        /// Splits an existing folder path into DirectoryName (its parent) and FileName (the
        /// folder's own name), e.g. C:\Scripts\Sales gives C:\Scripts and Sales. A null, empty or
        /// non-existent path is not applied; instead the m_SpecifyLocation enter handler is called
        /// as though that control had been entered.
        /// </summary>
        private void SetFolderPath(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath) || !System.IO.Directory.Exists(folderPath))
            {
                m_SpecifyLocation_Enter(m_SpecifyLocation, EventArgs.Empty);
                return;
            }
            var info = new System.IO.DirectoryInfo(folderPath);
            // A root such as C:\ has no parent, so DirectoryName becomes empty and FileName takes
            // the root's own name.
            DirectoryName = info.Parent != null ? info.Parent.FullName : string.Empty;
            FileName = info.Name;
        }
        #endregion

        #region Properties

        protected override bool IsValid
        {
            // Both the application's CanSaveScripts flag and the base form's checks must pass.
            get { return ApplicationConfiguration.CanSaveScripts && base.IsValid; }
        }

        protected override string DefaultFolderPath
        {
            // After a successful save, DoWork sets DefaultScriptsFolder to the parent directory,
            // so the next form opens there.
            get
            {   // The data will be overwritten should folders be successfuly passed in
                // to the constructor.
                return ApplicationConfiguration.SavedApplicationOptions.DefaultScriptsFolder;
            }
        }
        #endregion

        #region DoWork

        protected override bool DoWork()
        {
            System.IO.FileInfo fileInfo;
            // Reading FileInfo can throw for a malformed path. Each of the three caught types
            // becomes its own error box and a false result.
            try
            {
                fileInfo = this.FileInfo;
            }
            catch (ArgumentException ae)
            {
                UsefulFunctions.ShowErrorMessageBox("Scripts folder path contains some invalid characters.");
                return false;
            }
            catch (System.IO.PathTooLongException ie)
            {
                UsefulFunctions.ShowErrorMessageBox("Scripts folder path exceeds the maximum path limit.");
                return false;
            }
            catch (NotSupportedException ne)
            {
                UsefulFunctions.ShowErrorMessageBox("Scripts folder path is not in a valid format.");
                return false;
            }

            // did the folder exist and have stuff in it?
            try
            {
                // Only files directly inside the folder count, so a folder holding nothing but
                // subfolders passes. Any exception from the existence check, the creation or the
                // listing is reported as a failure to create the directory.
                if (!System.IO.Directory.Exists(fileInfo.FullName))
                {
                    System.IO.Directory.CreateDirectory(fileInfo.FullName);
                }
                else if (System.IO.Directory.GetFiles(fileInfo.FullName).Length > 0)
                {
                    UsefulFunctions.ShowErrorMessageBox(string.Format(@"{0}
This folder is not empty.
Please select an empty folder or specify the name of a new folder.", FileName));
                    return false;
                }
            }
            catch (Exception e)
            {
                UsefulFunctions.ShowErrorMessageBox(string.Format("Could not create directory {0}", fileInfo.FullName));
                return false;
            }

            // The finally below covers only this block; the path and folder checks above return
            // before reaching it.
            try
            {
                using (var progressDialog = new MinimizableProgressDialog())
                {
                    progressDialog.ShowInTaskbar = false;

                    progressDialog.ProgressTitle    = "Saving scripts from a database";
                    progressDialog.TitleAborted     = "Aborted save scripts";
                    progressDialog.TitleCancelled   = "Cancelled save scripts";
                    progressDialog.TitleCancelling  = "Cancelling save scripts";
                    progressDialog.TitleRunning     = "Saving scripts";
                    progressDialog.TitleSuccess     = "Saved scripts from a database";
                    progressDialog.HideMinimizeButton = true;
                    progressDialog.AutoQuitDialogBox = ApplicationConfiguration.SavedApplicationOptions.AutoHideComparisonProgressBar;

                    var progressTasks = new List<ProgressTask>();

                    // Create 'register database' task
                    progressTasks.Add(this.SetUpRegisterDatabaseTask());

                    // The register task is added first and this save task second. The task gets
                    // m_Database as it stands when the task is built.
                    ProgressTask progressTask = new ProgressTask(this.DoSavingWork, m_Database);
                    progressTask.ProgressText = "Saving scripts {0}%";
                    progressTask.TaskName = "Save scripts to folder " + fileInfo.FullName;

                    progressTasks.Add(progressTask);

                    progressDialog.SetTasks(progressTasks);

                    // Application options change only when RunTasks reports success. A false
                    // result leaves the recent list and the default folder alone.
                    if (base.RunTasks(progressDialog))
                    {
                        // Add to recent scripted folders list
                        ApplicationConfiguration.SavedApplicationOptions.RecentScriptFolders.Add(fileInfo.FullName);

                        // Set the DefaultScriptsFolder
                        ApplicationConfiguration.SavedApplicationOptions.DefaultScriptsFolder = this.DirectoryName;

                        return true;
                    }
                    else
                    { 
                        return false;
                    }
                }
            }
            finally
            {
                // Cleanup as appropriate.
                if (m_Database != null)
                {
                    // Disposing and nulling m_Database, and dropping m_DataSource, happens on
                    // success, failure and exception alike, so a later DoWork call never sees this
                    // run's database.
                    m_Database.Dispose();
                    m_Database = null;
                }

                if (m_DataSource != null)
                {
                    m_DataSource = null;
                }
            }
        }

        private void DoSavingWork()
        {
            // The password is blanked while SaveToFolder runs and restored in finally, so the
            // connection properties get it back even when saving throws.
            string password = m_Database.ConnectionProperties.Password;
            
            try
            {
                m_Database.ConnectionProperties.Password = string.Empty;
                // FileInfo is read again here, and m_ScriptDBInfo is passed as the read-only
                // script options.
                m_Database.SaveToFolder(FileInfo.FullName, readOnlyDbInfo: m_ScriptDBInfo);
            }
            finally
            {
                // Restore the original password
                m_Database.ConnectionProperties.Password = password;
            }
        }

        /// <summary>
        /// Opens the script options editor seeded with m_ScriptDBInfo. On OK, the edited settings
        /// are merged into the current ones and stored back in the field; any other result leaves
        /// the field unchanged. Nothing here writes the result to the global options.
        /// </summary>
        private void ShowAdvancedOptions(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (EditScriptProperties esp = new EditScriptProperties())
            {
                esp.Init(m_ScriptDBInfo);
                DialogResult result = esp.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    this.m_ScriptDBInfo = esp.MergeSettings(m_ScriptDBInfo);
                }
            }
        }
        #endregion

        #region Overridden functions

        /// <summary>
        /// Marking the event handled before calling base keeps it from being passed on to a parent
        /// control.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpSystem.ShowHelp(this, ApplicationConfiguration.Help.CreateScriptsFolder);
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// The components field hides the base one with new, so this form disposes its own
        /// container before the base disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion



        #region Component designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private new IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ScriptsFolderHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_SubfolderOptionsLink = new System.Windows.Forms.LinkLabel();
            this.m_Rosette = new ZalriLio.Shared.Controls.UI.RequiresProfessionalControl();
            this.m_BottomPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.Controls.Add(this.m_Rosette);
            this.m_BottomPanel.Controls.SetChildIndex(this.m_Rosette, 0);

            // 
            // m_ScriptsFolderHelp
            // 
            this.m_ScriptsFolderHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ScriptsFolderHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ScriptsFolderHelp.Location = new System.Drawing.Point(209, 16);
            this.m_ScriptsFolderHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptsFolderHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptsFolderHelp.Name = "m_ScriptsFolderHelp";
            this.m_ScriptsFolderHelp.Size = new System.Drawing.Size(16, 16);
            this.m_ScriptsFolderHelp.TabIndex = 1;

            // 
            // m_SubfolderOptionsLink
            // 
            this.m_SubfolderOptionsLink.AutoSize = true;
            this.m_SubfolderOptionsLink.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_SubfolderOptionsLink.Location = new System.Drawing.Point(325, 349);
            this.m_SubfolderOptionsLink.Name = "m_SubfolderOptionsLink";
            this.m_SubfolderOptionsLink.Size = new System.Drawing.Size(123, 13);
            this.m_SubfolderOptionsLink.TabIndex = 9;
            this.m_SubfolderOptionsLink.TabStop = true;
            this.m_SubfolderOptionsLink.Text = "Edit script generation options...";
            this.m_SubfolderOptionsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowAdvancedOptions);

            // 
            // m_Rosette
            // 
            this.m_Rosette.AutoSize = true;
            this.m_Rosette.BackColor = System.Drawing.Color.Transparent;
            this.m_Rosette.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_Rosette.Label = "";
            this.m_Rosette.Location = new System.Drawing.Point(9, 11);
            this.m_Rosette.Name = "m_Rosette";
            this.m_Rosette.Size = new System.Drawing.Size(282, 16);
            this.m_Rosette.TabIndex = 13;
            this.m_Rosette.TabStop = false;
            this.m_Rosette.Visible = false;

            // 
            // SaveScriptsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(522, 523);
            this.Controls.Add(this.m_SubfolderOptionsLink);
            this.Controls.Add(this.m_ScriptsFolderHelp);
            this.CreateButtonText = "Create Scripts Folder";
            this.ExportPropertiesLine = "Scripts folder properties";
            this.ExportType = "Create scripts folder";
            this.ExportTypeLine = "Data source details";
            this.FileExtension = "";
            this.FileNameLabel = "New folder name:";
            this.LabelColumnWidth = 107F;
            this.Name = "SaveScriptsForm";
            this.PathLabel = "Create in:";
            this.Text = "Create New Scripts Folder";
            this.Controls.SetChildIndex(this.m_BottomPanel, 0);
            this.Controls.SetChildIndex(this.m_ScriptsFolderHelp, 0);
            this.Controls.SetChildIndex(this.m_SubfolderOptionsLink, 0);
            this.m_BottomPanel.ResumeLayout(false);
            this.m_BottomPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    #region Fields
        /// <summary>
        /// Script generation options for this dialog only, set from the global options in the
        /// constructor.
        /// </summary>
        private ScriptDatabaseInformation m_ScriptDBInfo;
        #endregion

        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_ScriptsFolderHelp;
        private System.Windows.Forms.LinkLabel m_SubfolderOptionsLink;
        private ZalriLio.Shared.Controls.UI.RequiresProfessionalControl m_Rosette;
    }
}
