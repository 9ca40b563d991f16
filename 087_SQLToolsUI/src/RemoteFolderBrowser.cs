using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// The remote folder browser displays a tree view containing server names (when supported), drives, and folders as
/// selected by the user.  Folders must be populated as the user expands them, so rather than simulating a model
/// all populated folders are added to the view.
/// </summary>
internal sealed partial class RemoteFolderBrowser : Form
{
    private TreeNode _lastExpandedNode;

    private readonly BackupBeforeSyncController _controller;

    // control the flow of the main thread, for UX purposes.  False when the spinny is running, to indicate
    // to the user that it's busy.
    private readonly ManualResetEvent _populateTreeSemaphore = new ManualResetEvent(false);
    private readonly ManualResetEvent _disableSelectSemaphore = new ManualResetEvent(true);

    private string _defaultSelectPath;

    public RemoteFolderBrowser(BackupBeforeSyncController controller)
    {
        if (String.IsNullOrEmpty(Thread.CurrentThread.Name))
            Thread.CurrentThread.Name = "UI-THREAD";

        _controller = controller;

        // designed code
        InitializeComponent();
        
        // other controls
        Text = Strings.BackupFolderSelectorWindowTitle();
        m_lblSelectFolder.Text = Strings.BackupFolderSelectorTreeViewLabel();
        m_lblPath.Text = Strings.BackupFolderSelectorPathLabel();

        // The window handle is needed so the callback can marshal to this thread.
        CreateHandle();

        FixedDriveLettersFunc getDrives = new FixedDriveLettersFunc(controller.GetFixedDriveLetters);
        // Drive letters come from the controller on a thread-pool thread; the delegate is passed
        // as the state so the callback can call EndInvoke.
        getDrives.BeginInvoke(EndGetFixedDrives, getDrives);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // override the Return key, so that it does the default action on pressing it.

        if ((keyData & Keys.KeyCode) == Keys.Return)
        {
            // The button that is focused is pressed if there is one, otherwise the accept button,
            // so Return behaves the same from the tree and the text box.
            NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);

            return true; // we've handled this, don't let form do anything
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // populate the m_tvFolders treeview with folders as a result of completion of delegate ahdnler.
    private void EndGetFixedDrives(IAsyncResult ar)
    {
        if (InvokeRequired)
        {
            Invoke(
                (MethodInvoker) (() => EndGetFixedDrives(ar)));

            return; // we've handled this.
        }

        FixedDriveLettersFunc d = (FixedDriveLettersFunc) ar.AsyncState;
        IList<string> drives = d.EndInvoke(ar);

        m_tvFolders.Nodes.Clear();

        if (drives != null)
        {
            foreach (string drive in drives)
            {
                TreeNode node = m_tvFolders.Nodes.Add(String.Format("{0}:", drive));
                node.Nodes.Add("<dummy>");
                node.ImageIndex = node.SelectedImageIndex = 2;
                node.Collapse();
            }
        }

        // Always false on this thread after the marshal above, so this branch never hides the
        // spinner. It stays hidden only because it is never shown during the drive load.
        if (m_SpinnyWidget.InvokeRequired)
            m_SpinnyWidget.Invoke(new MethodInvoker(HideSpinny));

        // Starts unset, so any path selection waits until the drive list is in the tree.
        _populateTreeSemaphore.Set();
    }

    public string GetSelectedPath()
    {
        return m_txtPath.Text;
    }

    public void SetSelectedPath(string value)
    {
        // Before the handle exists the tree cannot be walked, so the path is stored and applied in
        // the Shown handler.
        if (Created)
            InternalSetSelectedPath(value);
        else
            _defaultSelectPath = value; // do it when we're shown (afterwards)
    }

    // function to execute when a request has been made to select a folder.  Default path provided.
    private void InternalSetSelectedPath(string defSelect)
    {
        // we can only select a default path when we're not busy. :)
        while (!_populateTreeSemaphore.WaitOne(10, true))
            Application.DoEvents();

        // whether we've found it or not, select this node.
        TreeNode node = null;

        string path = defSelect;

        bool isSrvr = false;

        // For "\\srv\share\dir" the server and share nodes are added at the root, and after the
        // prefix is stripped and restored the segments are "\\srv", "share", "dir". A UNC path
        // with no share falls through and is matched as plain segments.
        if (path.StartsWith(@"\\"))
        {
            // this is a UNC path.
            path = path.Substring(2);
            string[] split = path.Split('\\');

            if (split.Length > 1 && split[0].Length > 0 && split[1].Length > 0) // it must be in this format for us to proceed
            {
                // this is a server path. we must filter out the server, and add that to the tree itself
                // this may include duplicates at the root level - but today we won't worry about that.

                string server = @"\\" + (path.Split('\\')[0]);
                string share = path.Split('\\')[1];
                isSrvr = true;

                TreeNode serverNode = m_tvFolders.Nodes.Add(server);
                serverNode.ImageIndex = serverNode.SelectedImageIndex = 3;

                TreeNode shareNode = serverNode.Nodes.Add(share);
                shareNode.Nodes.Add("<dummy>");
            }
        }

        string[] pathBits = path.Split('\\');

        if (isSrvr)
            pathBits[0] = String.Format(@"\\{0}", pathBits[0]);

        // traverse the path name makes sure that if a single path is selected, that path is root.
        for (int i = 0; i < pathBits.Length; i++)
        {
            // Segment 0 matches a root node, such as "C:" from EndGetFixedDrives, and later
            // segments match children of the node found so far. node is non-null whenever i > 0,
            // because the loop stops at the first miss.
            TreeNodeCollection nodes = (i == 0 ? m_tvFolders.Nodes : node.Nodes);

            TreeNode foundNode = null;

            foreach (TreeNode n in nodes)
            {
                if (n.Text.Equals(pathBits[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    foundNode = n;

                    // expand this node, and wait
                    InternalAfterExpand(n);
                    
                    // Waits for this level's subfolders before matching the next segment against
                    // node.Nodes; otherwise the only child would still be the placeholder.
                    while (!_disableSelectSemaphore.WaitOne(10, true))
                        Application.DoEvents();

                    break;
                }
            }

            if (foundNode == null)
                break;

            node = foundNode;
        }

        // are we at root?
        if (node != null)
        {
            // Setting SelectedNode in code raises AfterSelect with action Unknown, so the text box
            // is not overwritten; the requested path is written just below.
            m_tvFolders.SelectedNode = node;
        }
        else
        {
            HideSpinny();
            m_tvFolders.SelectedNode = null;
            m_txtPath.Focus();
        }

        // whether we've found it or not, select this path.
        m_txtPath.Text = defSelect;
    }


    private void m_tvFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
        InternalAfterExpand(e.Node);
    }

    /// <summary>
    /// Runs for a user expand and for a programmatic walk. Only a node whose first child is still
    /// the "&lt;dummy&gt;" placeholder starts a fetch, so each folder is loaded once. A node with no
    /// children has already been loaded and starts no fetch.
    /// </summary>
    private void InternalAfterExpand(TreeNode node)
    {
        if (node.FirstNode != null && "<dummy>" == node.FirstNode.Text)
        {
            node.FirstNode.Remove();

            _disableSelectSemaphore.Reset(); // we don't want to allow people to select this until we've finished.
            m_tvFolders.Enabled = false;

            _lastExpandedNode = node;

            SubfolderListFunc getSubfolders = new SubfolderListFunc(_controller.GetSubfolders);
            getSubfolders.BeginInvoke(GetFullPath(node), EndGetSubfolder, getSubfolders);

            // if it takes longer than n seconds, we'll start a spinny.
            ShowSpinny();
        }

        // Drives (level 0) keep their disk or server icon; only folders switch to the open-folder
        // image.
        if (node.Level > 0)
            node.ImageIndex = node.SelectedImageIndex = 1;
    }

    private void EndGetSubfolder(IAsyncResult ar)
    {
        // we need to call this on the main thread, because we mess around with the tree.
        if (m_tvFolders.InvokeRequired)
        {
            Invoke((MethodInvoker) (() => EndGetSubfolder(ar)));
            return;
        }

        SubfolderListFunc d = (SubfolderListFunc) ar.AsyncState;

        var subFolders = d.EndInvoke(ar) ?? new List<string>();

        m_tvFolders.BeginUpdate();
        
        // Results always go to _lastExpandedNode, so only one fetch may be in flight. The tree
        // stays disabled until this completes, which keeps users from starting a second one.
        TreeNode folderNode = _lastExpandedNode;
        folderNode.Nodes.Clear();

        foreach (string s in subFolders)
        {
            TreeNode newFolderNode = folderNode.Nodes.Add(s);
            newFolderNode.Nodes.Add("<dummy>");
            newFolderNode.ImageIndex = 0;
            newFolderNode.SelectedImageIndex = 0;
        }

        m_tvFolders.EndUpdate(); // begin & end to encapsulate set's

        // but unfortunately this also collapses it first of all.
        m_tvFolders.BeforeExpand -= m_tvFolders_BeforeExpand;
        _lastExpandedNode.Expand();
        m_tvFolders.BeforeExpand += m_tvFolders_BeforeExpand;

        // re-enable the list view
        m_tvFolders.Enabled = true;
        HideSpinny();
        m_tvFolders.Focus();

        // Releases InternalSetSelectedPath, which waits on this event before descending to the
        // next path segment.
        _disableSelectSemaphore.Set();
    }

    private static string GetFullPath(TreeNode node)
    {
        return node.FullPath;
    }

    private void m_tvFolders_AfterSelect(object sender, TreeViewEventArgs e)
    {
        // Only selections made by the user update the path text.
        if (e.Action != TreeViewAction.Unknown)
            m_txtPath.Text = GetFullPath(e.Node);
    }

    private void m_tvFolders_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
        if (e.Node.Level > 0)
            e.Node.SelectedImageIndex = e.Node.ImageIndex = 0;
    }

    private void RemoteFolderBrowser_Shown(object sender, EventArgs e)
    {
        if (_defaultSelectPath != null)
            InternalSetSelectedPath(_defaultSelectPath);
    }

    private void RemoteFolderBrowser_KeyDown(object sender, KeyEventArgs e)
    {
        if ((e.KeyData & Keys.KeyCode) == Keys.F1)
        {
            e.Handled = true;
            HelpSystem.ShowHelp(this,
                (long) ApplicationConfiguration.Help.BackupBeforeSyncRemoteFolderBrowser);
        }
        else
            e.Handled = false;
    }

    private void HideSpinny()
    {
        m_spinnerTimer.Stop();
        m_SpinnyWidget.Hide();
    }

    /// <summary>
    /// The widget appears only on the timer's first tick, 300 ms later, so fast loads never flash
    /// it.
    /// </summary>
    private void ShowSpinny()
    {
        m_spinnerTimer.Start();
    }

    private void m_spinnerTimer_Tick(object sender, EventArgs e)
    {
        m_SpinnyWidget.Show();
        m_spinnerTimer.Stop();
    }

    private delegate IList<string> FixedDriveLettersFunc();
    private delegate IList<string> SubfolderListFunc(string path);
}
