using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
    /// <summary>
    /// User control allowing the user to enter information about a file and it's location
    /// </summary>
    public class SpecifyFileLocationControl : UserControl
    {
        static readonly char[] s_InvalidNameChars = Path.GetInvalidFileNameChars();
        static readonly char[] s_InvalidPathChars;

        private IContainer components;
        private TableLayoutPanel m_TableLayout;
        private Label m_FileNameLabel;
        private Label m_PathLabel;
        private TextBox m_FileName;
        private TextBox m_Path;
        private Label m_ExtensionLabel;
        private Button m_PathChooser;

        static SpecifyFileLocationControl()
        {
            s_InvalidPathChars = Path.GetInvalidPathChars();
            s_InvalidPathChars = Path.GetInvalidPathChars();
            // Built from Path.GetInvalidPathChars, with '*' and '?' added because they are
            // wildcards, not directory name characters.
            List<char> invalidPathChars = new List<char>(Path.GetInvalidPathChars());
            invalidPathChars.Add('*');
            invalidPathChars.Add('?');
            //we already test for the invalid directory characters but I'm including them
            //incase we want to inforce stronger validation later
            s_InvalidPathChars = invalidPathChars.ToArray();

        }

        /// <summary>
        /// processes a key event to detect whether it was ALT+x where x is a mnemonic character of the right hand
        /// field of this user control
        /// </summary>
        /// <param name="k">The pressed key</param>
        /// <returns>True iff the keypress matches one of the mnemonics on this control.</returns>
        public bool ProcessKey(Keys k)
        {
            // Lets a parent form pass keys on, so the mnemonics work even when focus is outside
            // this control.
            return ProcessMnemonic(k);
        }

        /// <summary>
        /// helper to determine if this control's field matches the keypress. If so The tab order on the mnemonic is selected.
        /// </summary>
        /// <param name="msg">the window message</param>
        /// <param name="keyData">the keypressed</param>
        /// <returns>true iff focus was assigned to a textbox within this control</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Mnemonics are tried before the base handling, so Alt plus a label's letter moves
            // focus into this control before the form sees the key.
            return ProcessMnemonic(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// helper to determine if this control's field matches the keypress. If so The tab order on the mnemonic is selected.
        /// </summary>
        /// <param name="k">the keypressed</param>
        /// <returns>True iff focus was assigned to a textbox within this control.</returns>
        private bool ProcessMnemonic(Keys k)
        {
            string pathlabel = PathLabel;
            string filenamelabel = FileNameLabel;

            // The path field is tested before the file name field, so if both labels use the same
            // mnemonic the path box takes focus.
            int ch = pathlabel.IndexOf('&');
            // Only the first ampersand is checked, and a trailing "&" with nothing after it is
            // ignored.
            if (ch >= 0 && pathlabel.Length > ch + 1)
            {
                char cMnemonic = pathlabel[ch + 1];
                // "&&" is an escaped ampersand shown literally, not a mnemonic, so it is skipped.
                if (cMnemonic != '&')
                {
                    // A Keys value for a letter equals its upper case character code, so the
                    // mnemonic is converted to upper case; "&Location:" and "&location:" both
                    // match Alt+L.
                    Keys HotKey = (Keys)char.ToUpperInvariant(cMnemonic) | Keys.Alt;
                    if (k == HotKey)
                    {
                        m_Path.Focus();
                        return true;
                    }
                }
            }
            ch = filenamelabel.IndexOf('&');
            if (ch >= 0 && filenamelabel.Length > ch + 1)
            {
                char cMnemonic = filenamelabel[ch + 1];
                if (cMnemonic != '&')
                {
                    Keys HotKey = (Keys)char.ToUpperInvariant(cMnemonic) | Keys.Alt;
                    if (k == HotKey)
                    {
                        m_FileName.Focus();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Constructs a new instance of this control
        /// </summary>
        public SpecifyFileLocationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the name of the file to be created.
        /// </summary>
        /// <value>The name of the file.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public string FileName
        {
            get
            {
                return m_FileName.Text;
            }
            set
            {
                m_FileName.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the path of the directory where the created file will be located
        /// </summary>
        /// <value>The name of the directory.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public string DirectoryName
        {
            get
            {
                return m_Path.Text;
            }
            set
            {
                m_Path.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the file info for the file to be created.
        /// </summary>
        /// <value>The file info.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public FileInfo FileInfo
        {
            get
            {
                try
                {
                    // The extension label text is appended to the typed name before combining, so
                    // "data" in "C:\out" with ".txt" becomes "C:\out\data.txt". A path over the
                    // system limit is reported in a message box and null is returned, so callers
                    // must handle null.
                    return new FileInfo(Path.Combine(m_Path.Text, m_FileName.Text + m_ExtensionLabel.Text));
                }
                catch (PathTooLongException)
                {
                    UsefulFunctions.ShowErrorMessageBox(string.Format("The entered path was too long."));
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    // Only the file name is cleared on null; the directory text is left as it was.
                    m_FileName.Text = null;
                    return;
                }
                // Assumes value.Name ends in the current Extension, so only the length is cut off:
                // "report.txt" with ".txt" gives "report". A name shorter than the extension makes
                // Substring throw ArgumentOutOfRangeException.
                m_FileName.Text = value.Name.Substring(0, value.Name.Length - m_ExtensionLabel.Text.Length);
                m_Path.Text = value.DirectoryName;
            }
        }

        /// <summary>
        /// Determines whether the specified filename is valid.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="filename">The filename</param>
        /// <returns>
        /// 	<c>true</c> if the specified filename is valid; otherwise, <c>false</c>.
        /// </returns>
        static bool IsFilenameValid(string directory, string filename)
        {
            // Both entries are required; an empty or null directory or name is never valid.
            if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(filename))
            {
                return false;
            }
            // The directory is checked against path characters and the name against file name
            // characters, since a directory may contain separators and a volume colon that a file
            // name may not.
            if (directory.IndexOfAny(s_InvalidPathChars) >= 0)
            {
                return false;
            }
            // The extension is not checked here; only the typed name is.
            if (filename.IndexOfAny(s_InvalidNameChars) >= 0)
            {
                return false;
            }
            return true;
        }

        private void m_MoveCaret_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = (TextBox)sender;
            // Only an unmodified Right is handled here, so Shift+Right and Ctrl+Right keep their
            // default behaviour.
            if (e.KeyData == Keys.Right)
            {
                // With text selected, Right collapses the selection to its end and is marked
                // handled, so the caret lands after the selection instead of one character past
                // its start.
                if (t.SelectionStart >= 0 && t.SelectionLength > 0)
                {
                    t.SelectionStart += t.SelectionLength;
                    t.SelectionLength = 0;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the label that appears above the filename text box
        /// </summary>
        /// <value>The file name label.</value>
        [Category("Appearance"), DefaultValue("Name:"), Description("The first textbox description label")]
        public string FileNameLabel
        {
            get
            {
                return m_FileNameLabel.Text;
            }
            set
            {
                m_FileNameLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the label that appears above the file path text box
        /// </summary>
        /// <value>The path label.</value>
        [Category("Appearance"), DefaultValue("Location:"), Description("The second textbox description label")]
        public string PathLabel
        {
            get
            {
                return m_PathLabel.Text;
            }
            set
            {
                m_PathLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of size that the label column will exhibit.
        /// </summary>
        /// <value>The type of the label column size.</value>
        [Category("Appearance"), DefaultValue(SizeType.AutoSize), Description("The label column size type")]
        public SizeType LabelColumnSizeType
        {
            get
            {
                // Column 0 is the label column; columns 1 and 2 share the remaining width at 50%
                // each and column 3 holds the browse button.
                return m_TableLayout.ColumnStyles[0].SizeType;
            }
            set
            {
                m_TableLayout.ColumnStyles[0].SizeType = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the column containing the labels
        /// </summary>
        /// <value>The width of the label column.</value>
        [Category("Appearance"), Description("The label column width")]
        public float LabelColumnWidth
        {
            get
            {
                return m_TableLayout.ColumnStyles[0].Width;
            }
            set
            {
                m_TableLayout.ColumnStyles[0].Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the margin of the file name label.
        /// </summary>
        /// <value>The file name label margin.</value>
        [Category("Appearance"), Description("The file name label margin")]
        public Padding FileNameLabelMargin
        {
            get
            {
                return m_FileNameLabel.Margin;
            }
            set
            {
                m_FileNameLabel.Margin = value;
            }
        }

        /// <summary>
        /// Gets or sets the margin of the path label.
        /// </summary>
        /// <value>The path label margin.</value>
        [Category("Appearance"), Description("The path label margin")]
        public Padding PathLabelMargin
        {
            get
            {
                return m_PathLabel.Margin;
            }
            set
            {
                m_PathLabel.Margin = value;
            }
        }

        /// <summary>
        /// Gets or sets the extension of the file.
        /// </summary>
        /// <value>The extension.</value>
        [Category("Appearance"), DefaultValue(".txt"), Description("The extension that should be used for the filename")]
        public string Extension
        {
            get
            {
                return m_ExtensionLabel.Text;
            }
            set
            {
                m_ExtensionLabel.Text = value;
            }
        }
        /// <summary>
        /// Occurs when the filename or directory are changed
        /// </summary>
        [Description("Occurs when the filename or path changes")]
        public event EventHandler FileChanged
        {
            add
            {
                // Handlers are attached to both text boxes, so one subscriber is called once per
                // box that changes, with that text box as sender rather than this control.
                m_FileName.TextChanged += value;
                m_Path.TextChanged += value;
            }
            remove
            {
                // Must remove from both boxes to mirror add, or a handler stays on one of them.
                m_FileName.TextChanged -= value;
                m_Path.TextChanged -= value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified path and filename are valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get
            {
                // Only checks characters and emptiness; it does not check that the folder exists
                // or that the full path fits the length limit.
                return IsFilenameValid(m_Path.Text, m_FileName.Text);
            }
        }

        private void m_PathChooser_Click(object sender, EventArgs e)
        {
            using(ModalFolderChooser modalFolderChooser = new ModalFolderChooser())
            {
                // The chooser opens on the folder currently typed, and the text box only changes
                // on OK, so cancelling keeps the user's entry.
                modalFolderChooser.IsOpenDialog = true;
                modalFolderChooser.Folder = m_Path.Text;
                if (modalFolderChooser.ShowDialog() == DialogResult.OK)
                {
                    m_Path.Text = modalFolderChooser.Folder;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch only runs if it is set
            // elsewhere; child controls are disposed through the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_TableLayout = new TableLayoutPanel();
            m_FileNameLabel = new Label();
            m_PathLabel = new Label();
            m_FileName = new TextBox();
            m_Path = new TextBox();
            m_PathChooser = new Button();
            m_ExtensionLabel = new Label();
            m_TableLayout.SuspendLayout();
            SuspendLayout();
            // 
            // m_TableLayout
            // 
            m_TableLayout.AllowDrop = true;
            m_TableLayout.ColumnCount = 4;
            m_TableLayout.ColumnStyles.Add(new ColumnStyle());
            m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            m_TableLayout.ColumnStyles.Add(new ColumnStyle());
            m_TableLayout.Controls.Add(m_FileNameLabel, 0, 0);
            m_TableLayout.Controls.Add(m_PathLabel, 0, 1);
            m_TableLayout.Controls.Add(m_FileName, 1, 0);
            m_TableLayout.Controls.Add(m_Path, 1, 1);
            m_TableLayout.Controls.Add(m_PathChooser, 3, 1);
            m_TableLayout.Controls.Add(m_ExtensionLabel, 2, 0);
            m_TableLayout.Dock = DockStyle.Fill;
            m_TableLayout.Location = new Point(0, 0);
            m_TableLayout.Name = "m_TableLayout";
            m_TableLayout.RowCount = 3;
            m_TableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            m_TableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            m_TableLayout.RowStyles.Add(new RowStyle());
            m_TableLayout.Size = new Size(571, 63);
            m_TableLayout.TabIndex = 6;
            // 
            // m_FileNameLabel
            // 
            m_FileNameLabel.Dock = DockStyle.Fill;
            m_FileNameLabel.Font = new Font("Tahoma", 8.25F);
            m_FileNameLabel.Location = new Point(0, 0);
            m_FileNameLabel.Margin = new Padding(0, 0, 3, 0);
            m_FileNameLabel.Name = "m_FileNameLabel";
            m_FileNameLabel.Size = new Size(51, 30);
            m_FileNameLabel.TabIndex = 0;
            m_FileNameLabel.Text = "Name:";
            m_FileNameLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // m_PathLabel
            // 
            m_PathLabel.Dock = DockStyle.Fill;
            m_PathLabel.Font = new Font("Tahoma", 8.25F);
            m_PathLabel.Location = new Point(0, 30);
            m_PathLabel.Margin = new Padding(0, 0, 3, 0);
            m_PathLabel.Name = "m_PathLabel";
            m_PathLabel.Size = new Size(51, 30);
            m_PathLabel.TabIndex = 1;
            m_PathLabel.Text = "Location:";
            m_PathLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // m_FileName
            // 
            m_FileName.Dock = DockStyle.Fill;
            m_FileName.Font = new Font("Tahoma", 8.25F);
            m_FileName.Location = new Point(57, 5);
            m_FileName.Margin = new Padding(3, 5, 3, 3);
            m_FileName.MaxLength = 240;
            m_FileName.Name = "m_FileName";
            m_FileName.Size = new Size(235, 21);
            m_FileName.TabIndex = 2;
            m_FileName.KeyDown += new KeyEventHandler(m_MoveCaret_KeyDown);
            // 
            // m_Path
            // 
            m_TableLayout.SetColumnSpan(m_Path, 2);
            m_Path.Dock = DockStyle.Fill;
            m_Path.Font = new Font("Tahoma", 8.25F);
            m_Path.Location = new Point(57, 35);
            m_Path.Margin = new Padding(3, 5, 3, 3);
            m_Path.MaxLength = 240;
            m_Path.Name = "m_Path";
            m_Path.Size = new Size(476, 21);
            m_Path.TabIndex = 3;
            m_Path.KeyDown += new KeyEventHandler(m_MoveCaret_KeyDown);
            // 
            // m_PathChooser
            // 
            m_PathChooser.BackColor = SystemColors.Control;
            m_PathChooser.Font = new Font("Tahoma", 8.25F);
            m_PathChooser.Location = new Point(539, 35);
            m_PathChooser.Margin = new Padding(3, 5, 3, 3);
            m_PathChooser.Name = "m_PathChooser";
            m_PathChooser.Size = new Size(28, 20);
            m_PathChooser.TabIndex = 4;
            m_PathChooser.Text = "...";
            m_PathChooser.UseVisualStyleBackColor = true;
            m_PathChooser.Click += new EventHandler(m_PathChooser_Click);
            // 
            // m_ExtensionLabel
            // 
            m_ExtensionLabel.Dock = DockStyle.Fill;
            m_ExtensionLabel.Font = new Font("Tahoma", 8.25F);
            m_ExtensionLabel.Location = new Point(298, 0);
            m_ExtensionLabel.Name = "m_ExtensionLabel";
            m_ExtensionLabel.Size = new Size(235, 30);
            m_ExtensionLabel.TabIndex = 5;
            m_ExtensionLabel.Text = ".txt";
            m_ExtensionLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // SpecifyFileLocationControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Controls.Add(m_TableLayout);
            Name = "SpecifyFileLocationControl";
            Size = new Size(571, 63);
            m_TableLayout.ResumeLayout(false);
            m_TableLayout.PerformLayout();
            ResumeLayout(false);
        }

    }
}
