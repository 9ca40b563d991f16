/*
 * Saves a chosen data source to a single snapshot file, using the shared save-data-source form.
 * DoWork turns bad paths into error boxes. It then hands the progress dialog the register task
 * from SetUpRegisterDatabaseTask, followed by DoSavingWork, which calls SaveToDisk on m_Database
 * with the password blanked. On success the file joins the recent files list and its directory
 * becomes the default for the next snapshot. The finally block disposes m_Database and drops
 * m_DataSource whatever the outcome.
 */
using ZalriLio.SQLToolsUI.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using System.Windows.Forms;
using System.IO;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
    public class SaveSnapshotForm : SaveDataSourceBase
    {
        public SaveSnapshotForm()
        {
            InitializeComponent();

            m_SaveSnapshotHelp.HelpText = ApplicationConfiguration.Help.HelpText_CreateSnapshotForm;
        }

        /// <summary>
        /// Use this constructor if you want to specify a database that you 
        /// want to use the form to take a snapshot of.
        /// </summary>
        public SaveSnapshotForm(IDataSource dataSource) : this()
        {
            // The parameterless constructor runs first, so the data source is set after
            // InitializeComponent and the help text.
            m_DataSourceControl.SetDataSource(dataSource);
        }

        #region Properties
        protected override string DefaultFolderPath
        {
            get
            {
                // DoWork writes this after a successful snapshot, so the form opens in the last
                // directory used.
                return ApplicationConfiguration.SavedApplicationOptions.DefaultSnapshotFolder;
            }
        }
        #endregion

        #region DoWork

        protected override bool DoWork()
        {
            // This try also encloses the path checks, so the cleanup in finally runs even when a
            // bad path makes DoWork return early.
            try
            {
                FileInfo fileInfo;
                try
                {
                    // Reading FileInfo can throw for a malformed path. Each caught exception type
                    // maps to its own message and a false result.
                    fileInfo = this.FileInfo;
                }
                catch (ArgumentException ae)
                {
                    UsefulFunctions.ShowErrorMessageBox("Snapshot path contains some invalid characters.");
                    return false;
                }
                catch (System.IO.PathTooLongException ie)
                {
                    UsefulFunctions.ShowErrorMessageBox("Snapshot path exceeds the maximum path limit.");
                    return false;
                }
                catch (NotSupportedException ne)
                {
                    UsefulFunctions.ShowErrorMessageBox("Snapshot path is not in a valid format.");
                    return false;
                }

                
                using (var progressDialog = new MinimizableProgressDialog())
                {
                    progressDialog.ShowInTaskbar = false;

                    progressDialog.ProgressTitle    = "Saving database snapshot";
                    progressDialog.TitleAborted     = "Aborted snapshot";
                    progressDialog.TitleCancelled   = "Cancelled snapshot";
                    progressDialog.TitleCancelling  = "Cancelling snapshot";
                    progressDialog.TitleRunning     = "Taking snapshot";
                    progressDialog.TitleSuccess     = "Saved database snapshot";
                    progressDialog.HideMinimizeButton = true;
                    progressDialog.AutoQuitDialogBox = ApplicationConfiguration.SavedApplicationOptions.AutoHideComparisonProgressBar;

                    var progressTasks = new List<ProgressTask>();

                    // Create 'register snapshot' task
                    progressTasks.Add(this.SetUpRegisterDatabaseTask());

                    // The register task is added first and this save task second. Only the file
                    // name, not the full path, goes into the task name.
                    ProgressTask progressTask = new ProgressTask(this.DoSavingWork, m_Database);
                    progressTask.ProgressText = "Saving snapshot {0}%";
                    progressTask.TaskName = "Saving snapshot " + Path.GetFileName(fileInfo.FullName);
                    progressTasks.Add(progressTask);

                    progressDialog.SetTasks(progressTasks);

                    // A false result from RunTasks leaves the recent files list and the default
                    // snapshot folder untouched.
                    if (base.RunTasks(progressDialog))
                    {
                        // Add to recent scripted files list
                        ApplicationConfiguration.SavedApplicationOptions.RecentScriptedFiles.Add(this.FileInfo.FullName);

                        // Set the DefaultSnapshotFolder
                        ApplicationConfiguration.SavedApplicationOptions.DefaultSnapshotFolder = this.DirectoryName;

                        return true;
                    }
                    return false;
                }
            }
            
            finally
            {
                // Cleanup as appropriate.
                if (m_Database != null)
                {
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
            // The password is blanked for the save and restored in finally, so the connection
            // properties get it back even if SaveToDisk throws.
            string password = m_Database.ConnectionProperties.Password;
            
            // We'll call into SQL Compare to do the actual snapshot work.
            try
            {
                m_Database.ConnectionProperties.Password = string.Empty;
                m_Database.SaveToDisk(FileInfo.FullName);
            }
            finally
            {
                // Restore the original password
                m_Database.ConnectionProperties.Password = password;
            }
        }
        #endregion

        #region Overridden functions

        /// <summary>
        /// Marked handled before base runs, so the request is not passed on to a parent control.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpSystem.ShowHelp(this, ApplicationConfiguration.Help.CreateSnapshot);
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// Disposes this form's own components container, which hides the base field through new,
        /// then calls the base Dispose.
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
            this.m_SaveSnapshotHelp = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.SuspendLayout();

            // 
            // m_SaveSnapshotHelp
            // 
            this.m_SaveSnapshotHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_SaveSnapshotHelp.Location = new System.Drawing.Point(262, 16);
            this.m_SaveSnapshotHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_SaveSnapshotHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_SaveSnapshotHelp.Name = "m_SaveSnapshotHelp";
            this.m_SaveSnapshotHelp.Size = new System.Drawing.Size(16, 16);
            this.m_SaveSnapshotHelp.TabIndex = 1;

            // 
            // SaveSnapshotForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(522, 523);
            this.Controls.Add(this.m_SaveSnapshotHelp);
            this.CreateButtonText = "Create Snapshot";
            this.ExportPropertiesLine = "Snapshot creation properties";
            this.ExportType = "Create snapshot";
            this.ExportTypeLine = "Data source details";
            this.FileExtension = ".snp";
            this.FileNameLabel = "Snapshot name:";
            this.LabelColumnWidth = 107F;
            this.Name = "SaveSnapshotForm";
            this.PathLabel = "Create in:";
            this.Text = "Create New Snapshot";
            this.Controls.SetChildIndex(this.m_BottomPanel, 0);
            this.Controls.SetChildIndex(this.m_SaveSnapshotHelp, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Help icon whose text is set in the constructor.
        /// </summary>
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor m_SaveSnapshotHelp;
    }
}
