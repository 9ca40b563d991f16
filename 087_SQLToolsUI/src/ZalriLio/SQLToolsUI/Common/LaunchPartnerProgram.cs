/*
 * Asks before a project is launched in a partner program whether to save it, and to which file.
 * The constructor picks the unsaved or previously saved wording, hides Don't Save for a project
 * with no file name, and proposes a path. When the dialog closes with Yes (Save), OnClosing
 * releases the project's file lock, points the project at the chosen path and saves it. A failed
 * save or a bad path cancels the close, so the dialog stays open. Don't Save (No) and Cancel close
 * the dialog without saving, and callers can read the chosen path from ProjectSavePath.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Common
{
	public partial class LaunchPartnerProgram : Form
	{

		public LaunchPartnerProgram()
		{
			InitializeComponent();

			// Prefixes a dot to the configured project extension, so the file picker works with
			// names such as ".ext".
			m_SpecifyProjectFile.Extension = string.Format(".{0}", ApplicationConfiguration.ProjectUtilities.ProjectFileExtension);
			m_SaveChangesLabel.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
		}

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Masking with KeyCode drops modifiers, so Shift+Enter and Ctrl+Enter are handled the
            // same as Enter. Returning true stops the key from being processed any further.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls),AcceptButton);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

		public LaunchPartnerProgram(string partnerProgramDescriptiveName, IProject project) :
			this()
		{
            // A project with no file name has never been saved, so only Save and Cancel are
            // offered.
            if (string.IsNullOrEmpty(project.FileName))
            {
				m_DontSaveButton.Visible = false;
				m_DontSaveButton.Enabled = false;
				m_SaveChangesLabel.Text = string.Format(Strings.LaunchPartnerProgram_Description_UnsavedProject, partnerProgramDescriptiveName);
            }
            else
            {
				m_SaveChangesLabel.Text = string.Format(Strings.LaunchPartnerProgram_Description_PreviouslySavedProject, partnerProgramDescriptiveName);                
            }

            m_DontSaveButton.Text = Strings.LaunchPartnerProgram_DontSaveButtonText;
            m_CancelBtn.Text = Strings.LaunchPartnerProgram_CancelButtonText;
            m_SaveBtn.Text = Strings.LaunchPartnerProgram_SaveButtonText;

			Text = string.Format(Strings.LaunchPartnerProgram_Title, partnerProgramDescriptiveName);

            // CenterParent would place the dialog relative to a minimized main form, so the screen
            // is used as the reference instead.
            if (ApplicationConfiguration.MainForm.WindowState == FormWindowState.Minimized)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }

		    string projectFileName = project.FileName;
		
			if (string.IsNullOrEmpty(projectFileName))
            {
                // Falls back to the user's Personal folder when the configured project directory
                // does not exist.
                string directoryToSaveProject = System.IO.Directory.Exists(ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory)
                    ? ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory
                        : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			
				projectFileName = UsefulFunctions.GetProjectFilename(directoryToSaveProject, project);
            }
			
			m_SpecifyProjectFile.FileInfo= new System.IO.FileInfo(projectFileName);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Runs base handling first, so the save below comes after any other Closing handlers
			// and can still set e.Cancel.
			base.OnClosing(e);

			if (DialogResult == DialogResult.Yes)
			{
				try
                {
                    IProject project = ApplicationConfiguration.Controller.Project;

                    // The lock is released while project.FileName still holds the old path, before
                    // the new path is assigned.
                    AppCommands.ProjectFileLocks.GetInstance().ReleaseProjectFile(project);
					project.FileName = m_SpecifyProjectFile.FileInfo.FullName;
					
					// SafeSaveProjectWithDialog returning false keeps the dialog open, so the user
					// can pick another location or cancel.
					if (!UsefulFunctions.SafeSaveProjectWithDialog(
						this,
						project, 
						false
						))
						e.Cancel = true;
				}
				catch (ArgumentException)
				{
					UsefulFunctions.ShowErrorMessageBox("Project path contains some invalid characters.");
					e.Cancel = true;
				}
				catch (System.IO.PathTooLongException)
				{
					UsefulFunctions.ShowErrorMessageBox("Project path exceeds the maximum path limit.");
					e.Cancel = true;
				}
				catch (NotSupportedException)
				{
					UsefulFunctions.ShowErrorMessageBox("Project path contains some invalid characters.");
					e.Cancel = true;
				}
			}
		}

        private void SpecifySaveDestinationOnFileChance(object sender, EventArgs e)
        {
            // Save is usable only while the chosen file location is valid. Don't Save and Cancel
            // stay enabled.
            m_SaveBtn.Enabled = m_SpecifyProjectFile.IsValid;
        }

        internal string ProjectSavePath
        {
            get
            {
                // Returns the full path shown in the picker, which may differ from
                // project.FileName if the user cancelled or chose Don't Save.
                return m_SpecifyProjectFile.FileInfo.FullName;
            }
        }

	}
}
