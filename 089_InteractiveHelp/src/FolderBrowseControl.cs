/*
 * A text box with a Browse button for entering an install folder path, capped at 260 characters.
 * Invalid path characters are blocked as they are typed and stripped from pasted or assigned text,
 * with the caret selection moved to match. The browse dialog opens at the deepest existing
 * directory of the typed path. Read-only mode disables editing and the button and removes the
 * control from the tab order.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using ZalriLio.ToolbeltInstallerWizard.Engine;
using ZalriLio.ToolbeltInstallerWizard.UI;
using System.IO;


///<summary>A control for use in the installer wizard for specifying the folder into which to install the program.</summary>
[DefaultEvent("TextChanged")]
[DefaultBindingProperty("Text")]
internal class FolderBrowseControl : ControlBase
{
    /// <summary>
    /// InitializeComponent sets the same cap. SetMaxLength can lower the limit but never raise it
    /// above this value.
    /// </summary>
    private const int PATH_MAX_LENGTH = 260;
    private static readonly char[] badPathChars = PathUtils.GetInvalidPathChars();
    #region Member Variables

    /// <summary>
    /// True means read-only, as returned by IsReadOnly and changed by SetReadOnly.
    /// </summary>
    private bool useFolderBrowserButton = false;
    private string browserInstructions = null;

    #endregion

    #region Designer Controls

    private IContainer components;

    private System.Windows.Forms.TextBox pathTextBox;
    private System.Windows.Forms.Button browseButton;
    private System.Windows.Forms.FolderBrowserDialog folderBrowse;
    #endregion
    
    #region Constructors

    public FolderBrowseControl()
    {
        InitializeComponent();
        pathTextBox.MaxLength = PATH_MAX_LENGTH;
    }

    #endregion

    #region Member Variable Access Functions
    
    /// <summary>
    /// If the dialog is cancelled, the text is left unchanged.
    /// </summary>
    private void FolderBrowseButton_Click(object sender, EventArgs e)
    {
        folderBrowse.SelectedPath = PathUtils.GetDeepestExistingDirectory(pathTextBox.Text);
        folderBrowse.Description = GetFolderDescription();
        DialogResult result = folderBrowse.ShowDialog();
        if ( result == DialogResult.OK )
        {
            this.pathTextBox.Text = this.folderBrowse.SelectedPath;
        }
    }


    public override string Text
    {
        get
        {
            return pathTextBox.Text;
        }
        set
        {
            // Clips the assigned value to the current maximum length. The text box's TextChanged
            // handler then strips any invalid characters.
            pathTextBox.Text = Strings.Substring(value, 0, GetMaxLength());
        }
    }

    public int GetMaxLength()
    {
        return pathTextBox.MaxLength;
    }

    /// <summary>
    /// The limit becomes min(value, 260), so 300 gives 260. Text already longer than the new limit
    /// is cut to fit, because MaxLength alone only limits typing.
    /// </summary>
    public void SetMaxLength(int value)
    {
        pathTextBox.MaxLength = Math.Min(value, PATH_MAX_LENGTH);

        if (Text.Length > pathTextBox.MaxLength)
        {
            Text = Text.Substring(0, pathTextBox.MaxLength);
        }
    }

    protected override void OnGainFocus()
    {
        base.OnGainFocus();
        // The "&" enables the Alt+R mnemonic only while this control has focus.
        browseButton.Text = "B&rowse...";
    }

    protected override void OnLoseFocus()
    {
        base.OnLoseFocus();
        browseButton.Text = "Browse...";
    }


    /// <summary>
    /// Example: with text "abXc", where X is invalid and the caret is at 4, the loop appends "ab",
    /// then "c". The caret drops by one because X lay before it, giving "abc" with the caret at 3.
    /// </summary>
    private void pathTextBox_TextChanged(object sender, EventArgs e)
    {
        if (pathTextBox.Text.IndexOfAny(badPathChars) >= 0)
        {
            // Alternate separators are converted here only when an invalid character is also
            // present; otherwise the text is kept as entered.
            string normalizedText = pathTextBox.Text.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            int selectionStart = pathTextBox.SelectionStart;
            int selectionEnd = pathTextBox.SelectionStart + pathTextBox.SelectionLength;

			System.Text.StringBuilder tempString = new System.Text.StringBuilder(normalizedText.Length);
			int lastPos = 0;
			while (lastPos < normalizedText.Length)
			{
				int nextPos = normalizedText.IndexOfAny(badPathChars, lastPos);
				if (nextPos < 0) nextPos = normalizedText.Length;
				if (nextPos > lastPos)
				{
					tempString.Append( normalizedText.Substring(lastPos, nextPos - lastPos) );
				}
				// Skips the invalid character. After the last segment, lastPos passes the end of
				// the text, so the checks below cannot fire again.
				lastPos = nextPos + 1;

				// Each removed character that lies before a selection boundary moves that boundary
				// one place left.
				if (pathTextBox.SelectionStart >= lastPos) selectionStart--;
				if (pathTextBox.SelectionStart + pathTextBox.SelectionLength >= lastPos) selectionEnd--;
			}

            // This assignment re-enters the handler. The new text has no invalid characters, so
            // the nested call only forwards the event.
            pathTextBox.Text = tempString.ToString();
            pathTextBox.SelectionStart = selectionStart;
            pathTextBox.SelectionLength = selectionEnd - selectionStart;
        }

        // Forwards the text box change as this control's own TextChanged, its default event.
        OnTextChanged(EventArgs.Empty);
    }

    public bool IsReadOnly()
    {
        return useFolderBrowserButton;
    }

    /// <summary>
    /// Does nothing when the value is unchanged. Read-only mode also shows the arrow cursor in
    /// place of the text cursor.
    /// </summary>
    public void SetReadOnly(bool value)
    {
        if (useFolderBrowserButton != value)
        {
            useFolderBrowserButton = value;

            if (useFolderBrowserButton)
            {
                this.browseButton.Enabled = false;
                this.pathTextBox.ReadOnly = true;
                TabStop = pathTextBox.TabStop = false;
                pathTextBox.Cursor = Cursors.Default;
            }
            else
            {
                this.browseButton.Enabled = true;
                this.pathTextBox.ReadOnly = false;
                TabStop = pathTextBox.TabStop = true;
                pathTextBox.Cursor = Cursors.IBeam;
            }
        }
    }

    /// <summary>
    /// Rewrites an alternate separator to the primary one as it is typed and swallows printable
    /// invalid characters. Characters below space, such as backspace, always pass through.
    /// </summary>
    private void pathTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == Path.AltDirectorySeparatorChar)
            e.KeyChar = Path.DirectorySeparatorChar;
        if (e.KeyChar >= ' ' && Array.IndexOf(badPathChars, e.KeyChar) >= 0)
            e.Handled = true;
    }


    public string GetFolderDescription()
    {
        return browserInstructions;
    }

    public void SetFolderDescription(string value)
    {
        browserInstructions = value;
    }
    #endregion

    #region Cleanup (Designer)

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
        this.pathTextBox = new System.Windows.Forms.TextBox();
        this.browseButton = new System.Windows.Forms.Button();
        this.folderBrowse = new System.Windows.Forms.FolderBrowserDialog();
        this.SuspendLayout();
        // 
        // pathTextBox
        // 
        this.pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pathTextBox.Location = new System.Drawing.Point(0, 2);
        this.pathTextBox.MaxLength = 260;
        this.pathTextBox.Name = "PathTextBox";
        this.pathTextBox.Size = new System.Drawing.Size(250, 20);
        this.pathTextBox.TabIndex = 0;
        this.pathTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.pathTextBox_KeyPress);
        this.pathTextBox.TextChanged += new System.EventHandler(this.pathTextBox_TextChanged);
        // 
        // browseButton
        // 
        this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.browseButton.Location = new System.Drawing.Point(256, 0);
        this.browseButton.Name = "BrowseButton";
        this.browseButton.Size = new System.Drawing.Size(75, 23);
        this.browseButton.TabIndex = 1;
        this.browseButton.Text = "Browse...";
        this.browseButton.UseVisualStyleBackColor = true;
        this.browseButton.Click += new System.EventHandler(this.FolderBrowseButton_Click);
        // 
        // FolderBrowseControl
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.Controls.Add(this.browseButton);
        this.Controls.Add(this.pathTextBox);
        this.Name = "FolderBrowseControl";
        this.Size = new System.Drawing.Size(331, 23);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
