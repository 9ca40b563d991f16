/*
 * A WinForms user control that collects a folder and a base file name, shows a fixed extension
 * beside the name, and joins the three into a FileInfo. The two text boxes are the only store of
 * that state: the properties read and write them directly, so nothing needs syncing. IsValid
 * checks both parts for emptiness and invalid characters. Alt plus the letter after '&' in either
 * label moves focus to its text box, the "..." button fills the folder from a folder browser, and
 * FileInfoChanged forwards subscriptions to both text boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ZalriLio.Honeycomb.Winforms;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
	public sealed class SyncSpecifyFileLocationControl : UserControl
	{
		/// <summary>
		/// Filled once by the static constructor and shared by every instance for the checks in
		/// CheckFileNameValid.
		/// </summary>
		private static readonly char[] s_InvalidFileNameChars;

		/// <summary>
		/// Holds the platform's invalid path characters plus '*' and '?', so wildcards are rejected
		/// in the folder.
		/// </summary>
		private static readonly char[] s_InvalidPathChars;

		private IContainer components;

		private TableLayoutPanel m_TableLayout;

		private Label m_FileNameLabel;

		private TextBox m_FileName;

		private TextBox m_Path;

		private Label m_ExtensionLabel;

		private HoneycombButton m_PathChooser;

		private Label m_PathLabel;

		private TableLayoutPanel BackupLabelAndHelpAnchor;

		private Label BackupLabel;


		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DefaultDirectory
		{
			get;
			set;
		}

		[Browsable(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obfuscation(Exclude=true)]
		public FileInfo FileInfo
		{
			// Builds folder + name + extension, e.g. "C:\data", "snap", ".txt" gives
			// C:\data\snap.txt; on a too-long or malformed path it shows a message box and returns
			// null, so callers must handle null and expect UI from a property read.
			get
			{
				try
				{
					return new FileInfo(System.IO.Path.Combine(m_Path.Text, m_FileName.Text + m_ExtensionLabel.Text));
				}
				catch (PathTooLongException)
				{
					MessageBox.Show("The entered path was too long.", SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return null;
				}
				catch (ArgumentException argumentException)
				{
					MessageBox.Show(argumentException.Message, SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return null;
				}
			}
			set
			{
				// A null value clears only the file name; the folder text is left as it was.
				if (value == null)
				{
					m_FileName.Text = null;
					return;
				}
				// Strips as many trailing characters as Extension has, without checking they
				// match: "snap.bak" with ".txt" gives "snap". A name shorter than Extension makes
				// Substring throw.
				m_FileName.Text = value.Name.Substring(0, value.Name.Length - m_ExtensionLabel.Text.Length);
				m_Path.Text = value.DirectoryName;
			}
		}

		[DefaultValue("Name:")]
		[Category("Appearance")]
		[Description("The first textbox description label")]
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

		[Description("The second textbox description label")]
		[Category("Appearance")]
		[DefaultValue("Location:")]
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

		[Category("Appearance")]
		[DefaultValue(typeof(SizeType), "AutoSize")]
		[Description("The label column size type")]
		public SizeType LabelColumnSizeType
		{
			get
			{
				// Column 0 is the label column, so this size type and LabelColumnWidth affect only
				// the labels.
				return m_TableLayout.ColumnStyles[0].SizeType;
			}
			set
			{
				m_TableLayout.ColumnStyles[0].SizeType = value;
			}
		}

		[Description("The label column width")]
		[Category("Appearance")]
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

		[Category("Appearance")]
		[Description("The file name label margin")]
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

		[Description("The path label margin")]
		[Category("Appearance")]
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

		[Category("Appearance")]
		[DefaultValue(".txt")]
		[Description("The extension that should be used for the filename")]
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

		public bool IsValid
		{
			get
			{
				// Only characters and emptiness are checked; the folder need not exist and the
				// combined length is not tested.
				return CheckFileNameValid(m_Path.Text, m_FileName.Text);
			}
		}

		[Description("Occurs when the filename or path changes")]
		public event EventHandler FileInfoChanged
		{
			// Each handler is attached to both text boxes, so it fires once per changed box and
			// its sender is that TextBox, not this control.
			add
			{
				m_FileName.TextChanged += value;
				m_Path.TextChanged += value;
			}
			remove
			{
				m_FileName.TextChanged -= value;
				m_Path.TextChanged -= value;
			}
		}

		static SyncSpecifyFileLocationControl()
		{
			SyncSpecifyFileLocationControl.s_InvalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
			SyncSpecifyFileLocationControl.s_InvalidPathChars = System.IO.Path.GetInvalidPathChars();
			SyncSpecifyFileLocationControl.s_InvalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
			// This final assignment decides the path set, adding '*' and '?' to the platform list.
			SyncSpecifyFileLocationControl.s_InvalidPathChars = (new List<char>(System.IO.Path.GetInvalidPathChars())
			{
				'*',
				'?'
			}).ToArray();
		}

		public SyncSpecifyFileLocationControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Lets a host run the mnemonic check for a key it has received, without a window message.
		/// </summary>
		public bool ProcessKey(Keys k)
		{
			return ProcessCmdKey(k);
		}

		/// <summary>
		/// The control's own mnemonics take precedence; unmatched keys fall through to normal
		/// handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (ProcessCmdKey(keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private static bool CheckFileNameValid(string path, string filename)
		{
			// A null or empty folder or name is always invalid.
			if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(filename))
			{
				return false;
			}
			if (path.IndexOfAny(SyncSpecifyFileLocationControl.s_InvalidPathChars) >= 0)
			{
				return false;
			}
			if (filename.IndexOfAny(SyncSpecifyFileLocationControl.s_InvalidFileNameChars) >= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the first '&amp;' in each label is examined, and "&amp;&amp;" (a literal ampersand)
		/// defines no shortcut. The folder label is tested first, so if both labels share a letter
		/// the folder box wins.
		/// </summary>
		private bool ProcessCmdKey(Keys keyData)
		{
			string pathLabel = PathLabel;
			string fileNameLabel = FileNameLabel;
			int ampersandIndex = pathLabel.IndexOf('&');
			if (ampersandIndex >= 0 && pathLabel.Length > ampersandIndex + 1)
			{
				char pathMnemonic = pathLabel[ampersandIndex + 1];
				if (pathMnemonic != '&')
				{
					// A letter's uppercase character code equals its Keys value, e.g. "&Folder"
					// gives 'F', which is Keys.F, combined with Keys.Alt.
					Keys pathShortcut = (Keys)((int)Convert.ToUInt16(char.ToUpperInvariant(pathMnemonic)) | (int)Keys.Alt);
					if (pathShortcut == keyData)
					{
						m_Path.Focus();
						return true;
					}
				}
			}
			ampersandIndex = fileNameLabel.IndexOf('&');
			if (ampersandIndex >= 0 && fileNameLabel.Length > ampersandIndex + 1)
			{
				char fileNameMnemonic = fileNameLabel[ampersandIndex + 1];
				if (fileNameMnemonic != '&')
				{
					Keys fileNameShortcut = (Keys)((int)Convert.ToUInt16(char.ToUpperInvariant(fileNameMnemonic)) | (int)Keys.Alt);
					if (fileNameShortcut == keyData)
					{
						m_FileName.Focus();
						return true;
					}
				}
			}
			return false;
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			// Right arrow with a selection collapses it and puts the caret at the selection's end,
			// e.g. start 2 and length 3 puts the caret at 5; the key is then marked handled.
			if (e.KeyData == Keys.Right && textBox.SelectionStart >= 0 && textBox.SelectionLength > 0)
			{
				textBox.SelectionStart = textBox.SelectionStart + textBox.SelectionLength;
				textBox.SelectionLength = 0;
				e.Handled = true;
			}
		}

		private void m_PathChooser_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				// A blank or whitespace-only folder starts the browser at DefaultDirectory.
				if (m_Path.Text.Trim().Length == 0)
				{
					folderBrowserDialog.SelectedPath = DefaultDirectory;
				}
				else
				{
					try
					{
						// GetDirectoryName gives the parent of the typed folder, e.g.
						// "C:\data\backups" opens at "C:\data".
						folderBrowserDialog.SelectedPath = System.IO.Path.GetDirectoryName(m_Path.Text);
					}
					catch
					{
						// Any exception from the typed text falls back to DefaultDirectory rather
						// than reaching the user.
						folderBrowserDialog.SelectedPath = DefaultDirectory;
					}
				}
				// Cancelling leaves the current folder text unchanged.
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					m_Path.Text = folderBrowserDialog.SelectedPath;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes designer-owned components before the base class releases the child
			// controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			m_TableLayout = new TableLayoutPanel();
			m_PathLabel = new Label();
			m_Path = new TextBox();
			m_PathChooser = new HoneycombButton();
			m_FileNameLabel = new Label();
			m_ExtensionLabel = new Label();
			BackupLabelAndHelpAnchor = new TableLayoutPanel();
			BackupLabel = new Label();
			m_FileName = new TextBox();
			m_TableLayout.SuspendLayout();
			BackupLabelAndHelpAnchor.SuspendLayout();
			SuspendLayout();
			m_TableLayout.AllowDrop = true;
			m_TableLayout.AutoSize = true;
			m_TableLayout.ColumnCount = 6;
			m_TableLayout.ColumnStyles.Add(new ColumnStyle());
			m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 11.55943f));
			m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 38.38605f));
			m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25.02726f));
			m_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25.02726f));
			m_TableLayout.ColumnStyles.Add(new ColumnStyle());
			m_TableLayout.Controls.Add(m_PathLabel, 0, 1);
			m_TableLayout.Controls.Add(m_Path, 1, 1);
			m_TableLayout.Controls.Add((Control)m_PathChooser, 5, 1);
			m_TableLayout.Controls.Add(m_FileNameLabel, 1, 2);
			m_TableLayout.Controls.Add(m_ExtensionLabel, 4, 2);
			m_TableLayout.Controls.Add(BackupLabelAndHelpAnchor, 1, 0);
			m_TableLayout.Controls.Add(m_FileName, 2, 2);
			m_TableLayout.Dock = DockStyle.Fill;
			m_TableLayout.Location = new Point(0, 0);
			m_TableLayout.Name = "m_TableLayout";
			m_TableLayout.RowCount = 3;
			m_TableLayout.RowStyles.Add(new RowStyle());
			m_TableLayout.RowStyles.Add(new RowStyle());
			m_TableLayout.RowStyles.Add(new RowStyle());
			m_TableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			m_TableLayout.Size = new Size(571, 93);
			m_TableLayout.TabIndex = 0;
			m_PathLabel.Anchor = AnchorStyles.Right;
			m_PathLabel.AutoSize = true;
			m_PathLabel.Font = new Font("Segoe UI", 8.25f);
			m_PathLabel.Location = new Point(0, 38);
			m_PathLabel.Margin = new Padding(0, 0, 3, 0);
			m_PathLabel.Name = "m_PathLabel";
			m_PathLabel.Size = new Size(40, 13);
			m_PathLabel.TabIndex = 2;
			m_PathLabel.Text = "Folder";
			m_PathLabel.TextAlign = ContentAlignment.MiddleRight;
			m_Path.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			m_Path.BorderStyle = BorderStyle.FixedSingle;
			m_TableLayout.SetColumnSpan(m_Path, 4);
			m_Path.Font = new Font("Segoe UI", 8.25f);
			m_Path.Location = new Point(46, 35);
			m_Path.Margin = new Padding(3, 5, 3, 3);
			m_Path.MaxLength = 240;
			m_Path.Name = "m_Path";
			m_Path.Size = new Size(474, 22);
			m_Path.TabIndex = 3;
			m_Path.KeyDown += new KeyEventHandler(TextBox_KeyDown);
			((Control)m_PathChooser).Anchor = AnchorStyles.Left;
			((Control)m_PathChooser).BackColor = SystemColors.Control;
			((Control)m_PathChooser).Font = new Font("Segoe UI", 8.25f);
			((Control)m_PathChooser).Location = new Point(526, 35);
			((Control)m_PathChooser).Margin = new Padding(3, 5, 4, 4);
			((Control)m_PathChooser).Name = "m_PathChooser";
			((Control)m_PathChooser).Size = new Size(38, 21);
			((Control)m_PathChooser).TabIndex = 4;
			((Control)m_PathChooser).Text = "&...";
			m_PathChooser.UseVisualStyleBackColor = true;
			((Control)m_PathChooser).Click += new EventHandler(m_PathChooser_Click);
			m_FileNameLabel.Anchor = AnchorStyles.Right;
			m_FileNameLabel.AutoSize = true;
			m_FileNameLabel.Font = new Font("Segoe UI", 8.25f);
			m_FileNameLabel.Location = new Point(59, 70);
			m_FileNameLabel.Margin = new Padding(0, 0, 3, 0);
			m_FileNameLabel.Name = "m_FileNameLabel";
			m_FileNameLabel.Size = new Size(36, 13);
			m_FileNameLabel.TabIndex = 5;
			m_FileNameLabel.Text = "Name";
			m_FileNameLabel.TextAlign = ContentAlignment.MiddleRight;
			m_ExtensionLabel.Anchor = AnchorStyles.Left;
			m_ExtensionLabel.AutoSize = true;
			m_ExtensionLabel.Font = new Font("Segoe UI", 8.25f);
			m_ExtensionLabel.Location = new Point(406, 70);
			m_ExtensionLabel.Name = "m_ExtensionLabel";
			m_ExtensionLabel.Size = new Size(23, 13);
			m_ExtensionLabel.TabIndex = 0;
			m_ExtensionLabel.Text = ".txt";
			m_ExtensionLabel.TextAlign = ContentAlignment.MiddleLeft;
			BackupLabelAndHelpAnchor.ColumnCount = 2;
			m_TableLayout.SetColumnSpan(BackupLabelAndHelpAnchor, 2);
			BackupLabelAndHelpAnchor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50.42735f));
			BackupLabelAndHelpAnchor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 49.57265f));
			BackupLabelAndHelpAnchor.Controls.Add(BackupLabel, 0, 0);
			BackupLabelAndHelpAnchor.Location = new Point(46, 3);
			BackupLabelAndHelpAnchor.Name = "BackupLabelAndHelpAnchor";
			BackupLabelAndHelpAnchor.RowCount = 1;
			BackupLabelAndHelpAnchor.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			BackupLabelAndHelpAnchor.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
			BackupLabelAndHelpAnchor.Size = new Size(230, 24);
			BackupLabelAndHelpAnchor.TabIndex = 1;
			BackupLabel.Anchor = AnchorStyles.Left;
			BackupLabel.AutoSize = true;
			BackupLabel.Location = new Point(0, 5);
			BackupLabel.Margin = new Padding(0);
			BackupLabel.Name = "BackupLabel";
			BackupLabel.Size = new Size(107, 13);
			BackupLabel.TabIndex = 0;
			BackupLabel.Text = "Snapshot backup file";
			BackupLabel.TextAlign = ContentAlignment.MiddleLeft;
			m_FileName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			m_FileName.BorderStyle = BorderStyle.FixedSingle;
			m_TableLayout.SetColumnSpan(m_FileName, 2);
			m_FileName.Font = new Font("Segoe UI", 8.25f);
			m_FileName.Location = new Point(101, 66);
			m_FileName.Margin = new Padding(3, 5, 3, 3);
			m_FileName.MaxLength = 240;
			m_FileName.Name = "m_FileName";
			m_FileName.Size = new Size(299, 22);
			m_FileName.TabIndex = 6;
			m_FileName.KeyDown += new KeyEventHandler(TextBox_KeyDown);
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			Controls.Add(m_TableLayout);
			Name = "SyncSpecifyFileLocationControl";
			Size = new Size(571, 93);
			m_TableLayout.ResumeLayout(false);
			m_TableLayout.PerformLayout();
			BackupLabelAndHelpAnchor.ResumeLayout(false);
			BackupLabelAndHelpAnchor.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
