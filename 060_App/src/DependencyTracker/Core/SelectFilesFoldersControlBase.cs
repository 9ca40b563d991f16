/*
 * A user control that lists file and folder paths. Its buttons add files through a multi-select
 * open dialog, add a folder through a folder browser, and remove the selected entry. The
 * SupportFiles and SupportFolders setters show or hide the matching add button, and Items exposes
 * the list contents directly for the caller to fill and read.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DependencyTracker.Core
{
    internal class SelectFilesFoldersControlBase : UserControl
    {
        private SimpleButton btnAddFile;
        private SimpleButton btnAddFolder;
        private SimpleButton btnRemove;
        private readonly Container components;
        private Label lblFilesAndFolders;
        private ListBox listBox;

        /// <summary>
        /// The designed position of Add Folder, kept so it can be restored after the button is
        /// moved into Add File's spot.
        /// </summary>
        private readonly Point addFolderLocation;

        private string filter;
        private bool supportFiles = true;
        private bool supportFolders = true;

        public SelectFilesFoldersControlBase()
        {
            InitializeComponent();

            LocalizeCaptions();

            btnRemove.Enabled = false;

            btnAddFile.Image = CreateCompatibleImage(Images.Images2.AddFileImage);
            btnAddFolder.Image = CreateCompatibleImage(Images.Images2.AddFolderImage);
            btnRemove.Image = CreateCompatibleImage(Images.Images2.DeleteImage);

            // Captured before UpdateButtons runs, so it holds the designer position and not a
            // moved one.
            addFolderLocation = btnAddFolder.Location;
            UpdateButtons();
        }

        /// <summary>
        /// Passed unchanged to the open-file dialog's Filter when files are added; setting it has
        /// no effect on entries already listed.
        /// </summary>
        public string Filter
        {
            get => filter;
            set => filter = value;
        }

        public bool SupportFiles
        {
            get => supportFiles;
            set
            {
                supportFiles = value;
                UpdateButtons();
            }
        }

        public bool SupportFolders
        {
            get => supportFolders;
            set
            {
                supportFolders = value;
                UpdateButtons();
            }
        }

        public IList Items => listBox.Items;

        /// <summary>
        /// Reading Handle creates the control's window if it does not exist yet. That window's
        /// graphics sets the resolution of a new bitmap of the same size, and the source image is
        /// then drawn into it.
        /// </summary>
        protected Image CreateCompatibleImage(Image image)
        {
            var graphics = Graphics.FromHwnd(Handle);
            var bitmap = new Bitmap(image.Width, image.Height, graphics);

            graphics.Dispose();
            graphics = Graphics.FromImage(bitmap);
            graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            graphics.Dispose();

            return bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }

        private void UpdateButtons()
        {
            btnAddFile.Enabled = supportFiles;
            btnAddFile.Visible = supportFiles;

            btnAddFolder.Enabled = supportFolders;
            btnAddFolder.Visible = supportFolders;

            // With files unsupported, Add Folder moves up to Add File's spot at (16, 152) so no
            // gap is left; otherwise it returns to (16, 184). With neither kind supported, both
            // buttons are hidden.
            if (!btnAddFile.Enabled)
                btnAddFolder.Location = btnAddFile.Location;
            else
                btnAddFolder.Location = addFolderLocation;
        }

        private void LocalizeCaptions()
        {
            lblFilesAndFolders.Text = LocalizedStrings.GetText("SelectFilesFolders.lblFilesAndFolders.Caption");
            btnAddFile.Text = LocalizedStrings.GetText("SelectFilesFolders.btnAddFile.Caption");
            btnRemove.Text = LocalizedStrings.GetText("SelectFilesFolders.btnRemove.Caption");
            btnAddFolder.Text = LocalizedStrings.GetText("SelectFilesFolders.btnAddFolder.Caption");
        }

        private void InitializeComponent()
        {
            listBox = new ListBox();
            lblFilesAndFolders = new Label();
            btnAddFile = new SimpleButton();
            btnAddFolder = new SimpleButton();
            btnRemove = new SimpleButton();
            SuspendLayout();

            listBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            listBox.Location = new Point(16, 48);
            listBox.Name = "listBox";
            listBox.Size = new Size(296, 95);
            listBox.TabIndex = 0;
            listBox.SelectedIndexChanged += listBox_SelectedIndexChanged;

            lblFilesAndFolders.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            lblFilesAndFolders.Location = new Point(16, 16);
            lblFilesAndFolders.Name = "lblFilesAndFolders";
            lblFilesAndFolders.Size = new Size(296, 32);
            lblFilesAndFolders.TabIndex = 3;
            lblFilesAndFolders.Text = "lblFilesAndFolders.Caption";
            lblFilesAndFolders.TextAlign = ContentAlignment.BottomLeft;

            btnAddFile.Location = new Point(16, 152);
            btnAddFile.Name = "btnAddFile";
            btnAddFile.Size = new Size(136, 24);
            btnAddFile.TabIndex = 5;
            btnAddFile.Text = "btnAddFile.Caption";
            btnAddFile.Click += btnAddFile_Click;

            btnAddFolder.Location = new Point(16, 184);
            btnAddFolder.Name = "btnAddFolder";
            btnAddFolder.Size = new Size(136, 24);
            btnAddFolder.TabIndex = 6;
            btnAddFolder.Text = "btnAddFolder.Caption";
            btnAddFolder.Click += btnAddFolder_Click;

            btnRemove.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            btnRemove.Location = new Point(184, 152);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(128, 24);
            btnRemove.TabIndex = 7;
            btnRemove.Text = "btnRemove.Caption";
            btnRemove.Click += btnRemove_Click;

            Controls.Add(btnRemove);
            Controls.Add(btnAddFolder);
            Controls.Add(btnAddFile);
            Controls.Add(lblFilesAndFolders);
            Controls.Add(listBox);

            Name = "SelectFilesFoldersControlBase";
            Size = new Size(328, 216);
            ResumeLayout(false);
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = listBox.SelectedIndex != -1;
        }

        private void btnAddFile_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();

            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Title = LocalizedStrings.GetText("FilesAndFolders.SelectFile.Caption");
            openFileDialog.Filter = Filter;

            // Every chosen file is appended, with no check for paths already listed.
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                foreach (var filePath in openFileDialog.FileNames)
                    listBox.Items.Add(filePath);
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();

            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.Description = LocalizedStrings.GetText("FilesAndFolders.SelectFolder.Description");

            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                listBox.Items.Add(folderBrowserDialog.SelectedPath);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex != -1)
            {
                var selectedIndex = listBox.SelectedIndex;

                listBox.Items.Remove(listBox.SelectedItem);
                // Selects the entry now at the removed position, or the new last entry. For
                // example, removing index 2 of 3 selects index 1, while removing the only entry
                // gives -1 and leaves nothing selected.
                listBox.SelectedIndex = Math.Max(-1, Math.Min(listBox.Items.Count - 1, selectedIndex));
            }
        }
    }
}
