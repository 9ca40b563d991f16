/*
 * Wraps file dialogs, message boxes and isolated storage around RecoveryProject's own save and
 * load calls, so callers get a bool, a project or null instead of the expected I/O, XML and
 * security exceptions. SaveProject and LoadProject work on user-chosen paths and report failures
 * in boxes owned by the given window, and PromptLoadProject feeds ChooseProjectFile into
 * LoadProject. LoadLastProject and SaveLastProject keep the working project in one
 * isolated-storage file and fail silently.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;

using ZalriLio.LogRescue.Project;
using ZalriLio.LogRescue.UI;

internal class ProjectFileService
{
    /// <summary>
    /// One fixed name inside isolated storage, shared by LoadLastProject and SaveLastProject.
    /// </summary>
    private const string _projectFileName = "SQLLogRescueLastProject.slr";

    private static void ShowSaveError(IWin32Window owner, Exception ex)
    {
        MessageBox.Show(owner, ex.Message, Messages.GetString("CAPTION_ERRORSAVINGPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    //
    // project save
    //
    public static bool SaveProject(IWin32Window owner, RecoveryProject project, string title, bool saveAs)
    {
        string filename = project.Filename;

        //show the user the save dialog so they can enter a new filename

        string useFilename;
        // The dialog appears on Save As or when the project has no filename yet; otherwise the
        // existing path is reused without asking.
        if (filename == null || saveAs)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.DefaultExt = Messages.GetString("PROJECT_FILEEXTENSION");
                sfd.Filter = Messages.GetString("PROJECT_FILEFILTER");
                sfd.Title = title;
                // Seeds the dialog with the current path so Save As starts from it.
                if (filename != null)
                    sfd.FileName = filename;

                // Cancelling returns false without touching the disk or the recent list.
                if (sfd.ShowDialog(owner) != DialogResult.OK)
                    return false;

                useFilename = sfd.FileName;
            }
        }
        else
            useFilename = filename;

        // Only the four caught exception types are shown to the user; any other exception
        // propagates. The recent list is updated only after SaveToDisk returns.
        try
        {
            project.SaveToDisk(useFilename);

            // remember the saved project in the recent list
            RescueUtilities.AddRecentProject(useFilename);

            return true;
        }
        catch (IOException ex) { ShowSaveError(owner, ex); }
        catch (UnauthorizedAccessException ex) { ShowSaveError(owner, ex); }
        catch (System.Security.SecurityException ex) { ShowSaveError(owner, ex); }
        catch (XmlException ex) { ShowSaveError(owner, ex); }

        // Reached only after a reported failure.
        return false;
    }

    //
    // project load
    //
    public static RecoveryProject LoadProject(IWin32Window owner, string filename)
    {
        RecoveryProject project = null;

        // Null, blank or whitespace-only names and missing files get a warning before any load is
        // tried, and each of these paths leaves project null.
        if (filename == null || filename.Trim().Length == 0)
            MessageBox.Show(owner, Messages.GetString("ERR_NOPROJECTSELECTED"), Messages.GetString("CAPTION_NOPROJECTSELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        else if (!File.Exists(filename))
            MessageBox.Show(owner, string.Format(Messages.GetString("ERR_CANNOTFINDPROJECT"), filename), Messages.GetString("CAPTION_CANNOTFINDPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        else
        {
            try
            {
                project = RecoveryProject.LoadFromDisk(filename);
            }
            catch (IOException ex) { MessageBox.Show(owner, string.Format(Messages.GetString("ERR_ERRORLOADINGPROJECT"), filename, ex.Message), Messages.GetString("CAPTION_ERRORLOADINGPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            catch (XmlException) { MessageBox.Show(owner, string.Format(Messages.GetString("ERR_CORRUPTPROJECT"), filename), Messages.GetString("CAPTION_CORRUPTPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            catch (System.Security.SecurityException ex) { MessageBox.Show(owner, string.Format(Messages.GetString("ERR_CANNOTACCESSPROJECT"), filename, ex.Message), Messages.GetString("CAPTION_ERRORLOADINGPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            catch (UnauthorizedAccessException ex) { MessageBox.Show(owner, string.Format(Messages.GetString("ERR_CANNOTACCESSPROJECT"), filename, ex.Message), Messages.GetString("CAPTION_ERRORLOADINGPROJECT"), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        // Null means the user has already been told why; exceptions other than the four caught
        // types still propagate.
        return project;
    }

    public static RecoveryProject PromptLoadProject(IWin32Window owner, string title)
    {
        string filename = ChooseProjectFile(owner, title);

        // A null filename means the dialog was cancelled, so no warning is shown.
        if (filename == null)
            return null;

        return LoadProject(owner, filename);
    }

    public static string ChooseProjectFile(IWin32Window owner, string title)
    {
        using (OpenFileDialog ofd = new OpenFileDialog())
        {
            ofd.DefaultExt = Messages.GetString("PROJECT_FILEEXTENSION");
            ofd.Filter = Messages.GetString("PROJECT_FILEFILTER");
            ofd.Title = title;
            // The dialog rejects paths that don't exist, and LoadProject still checks existence
            // again.
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;

            if (ofd.ShowDialog(owner) != DialogResult.OK)
                return null;

            return ofd.FileName;
        }
    }


    //
    // persistance
    //
    private ProjectFileService()
    {
    }

    public static RecoveryProject LoadLastProject()
    {
        RecoveryProject project = null;

        try
        {
            // The store is scoped by user, assembly and application domain, so another user or
            // another assembly reads a separate file.
            using (IsolatedStorageFile storageNow = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Domain, null, null))
            {
                // first try the XML version
                string[] lastProjectXML = storageNow.GetFileNames(_projectFileName);
                // GetFileNames with the exact name as its pattern returns one entry when the file
                // exists and none otherwise.
                if (lastProjectXML != null && lastProjectXML.Length > 0)
                {
                    using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(_projectFileName, FileMode.Open, storageNow))
                    using (XmlTextReader xr = new XmlTextReader(isfs))
                    {
                        // With no resolver, external DTDs and entities referenced by the file are
                        // not fetched.
                        xr.XmlResolver = null;
                        project = RecoveryProject.LoadFromXML(xr);
                    }
                }
                else
                {
                    // there was no XML version, so fall back to the old string version
                    string ser = (string)RescueUtilities.ReadRegistryValue("Last project", null);
                    // The registry value is read only when the XML file is absent. SaveLastProject
                    // writes only the XML file, so after one successful save this branch is no
                    // longer taken.
                    if (ser != null && ser.Trim().Length > 0)
                    {
                        // load the last one
                        project = RecoveryProject.LoadFromString(ser);
                    }
                }
            }
        }
        catch (ExecutionEngineException) { throw; }
        catch (IOException) { }
        catch (CryptographicException) { }
        catch (XmlException) { }
        catch (System.Security.SecurityException) {}
        catch (Exception) { }	// couldn't load the project from isolated storage

        // The caller gets a new RecoveryProject rather than null when nothing loaded.
        if (project == null)
            project = new RecoveryProject();

        return project;
        
    }

    public static void SaveLastProject(RecoveryProject project)
    {
        try
        {
            using (IsolatedStorageFile storageNow = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Domain, null, null))
            using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(_projectFileName, FileMode.Create, storageNow))
            using (XmlWriter xw = new XmlTextWriter(isfs, System.Text.Encoding.Unicode))
            {
                project.SaveToXML(xw);
            }
        }
        catch (ExecutionEngineException) { throw; }
        catch (CryptographicException) { }
        catch (System.Security.SecurityException) { }
        catch (Exception) { }		// couldnt store the project
    }
}
