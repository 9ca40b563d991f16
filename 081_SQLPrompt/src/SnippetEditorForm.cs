/*
 * Dialog for writing one text snippet, identified by a shortcut name. Each edit to the shortcut is
 * checked against ExistingShortcuts, and Save is enabled only when the name is non-empty, not
 * already in that list and free of spaces. Each code edit runs ValidateCode and shows any
 * exception message in red. Test Snippet types the code into a preview box through SendKeys. The
 * caller must call SetExistingShortcuts before SetShortcut or Show, because both paths reach
 * ValidateShortcut. It reads the result back with GetSnippet.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQL.Shared;

internal partial class SnippetEditorForm : Form {
    /// <summary>
    /// Key names that SendKeys accepts inside braces, such as {TAB} or {F5}.
    /// </summary>
    private static ArrayList sendKeysSpecialKeys;
    static SnippetEditorForm() {
        sendKeysSpecialKeys = new ArrayList();
        sendKeysSpecialKeys.Add("BACKSPACE");
        sendKeysSpecialKeys.Add("BS");
        sendKeysSpecialKeys.Add("BKSP");
        sendKeysSpecialKeys.Add("BREAK");
        sendKeysSpecialKeys.Add("CAPSLOCK");
        sendKeysSpecialKeys.Add("DELETE");
        sendKeysSpecialKeys.Add("DEL");
        sendKeysSpecialKeys.Add("DOWN");
        sendKeysSpecialKeys.Add("END");
        sendKeysSpecialKeys.Add("ENTER");
        sendKeysSpecialKeys.Add("ESC");
        sendKeysSpecialKeys.Add("HELP");
        sendKeysSpecialKeys.Add("HOME");
        sendKeysSpecialKeys.Add("INSERT");
        sendKeysSpecialKeys.Add("INS");
        sendKeysSpecialKeys.Add("LEFT");
        sendKeysSpecialKeys.Add("NUMLOCK");
        sendKeysSpecialKeys.Add("PGDN");
        sendKeysSpecialKeys.Add("PGUP");
        sendKeysSpecialKeys.Add("PRTSC");
        sendKeysSpecialKeys.Add("RIGHT");
        sendKeysSpecialKeys.Add("SCROLLLOCK");
        sendKeysSpecialKeys.Add("TAB");
        sendKeysSpecialKeys.Add("UP");
        sendKeysSpecialKeys.Add("F1");
        sendKeysSpecialKeys.Add("F2");
        sendKeysSpecialKeys.Add("F3");
        sendKeysSpecialKeys.Add("F4");
        sendKeysSpecialKeys.Add("F5");
        sendKeysSpecialKeys.Add("F6");
        sendKeysSpecialKeys.Add("F7");
        sendKeysSpecialKeys.Add("F8");
        sendKeysSpecialKeys.Add("F9");
        sendKeysSpecialKeys.Add("F10");
        sendKeysSpecialKeys.Add("F11");
        sendKeysSpecialKeys.Add("F12");
        sendKeysSpecialKeys.Add("F13");
        sendKeysSpecialKeys.Add("F14");
        sendKeysSpecialKeys.Add("F15");
        sendKeysSpecialKeys.Add("F16");
        sendKeysSpecialKeys.Add("ADD");
        sendKeysSpecialKeys.Add("SUBTRACT");
        sendKeysSpecialKeys.Add("MULTIPLY");
        sendKeysSpecialKeys.Add("DIVIDE");
    }

    private Panel contentPanel;
    private Panel buttonPanel;
    private Button cancelButton;
    private Button saveButton;
    private GroupBox snippetGroupBox;
    private Label codeLabel;
    private Label shortcutLabel;
    private Label codeErrorLabel;
    private TextBox codeTextBox;
    private TextBox shortcutTextBox;
    private Label shortcutErrorLabel;
    /// <summary>
    /// Compared against the trimmed, upper-cased shortcut, so a match needs the entries to be upper
    /// case. Contains is called on it from the first shortcut edit or from Load, so it must be set
    /// before either of those.
    /// </summary>
    public IList ExistingShortcuts;
    private Label testHintLabel;

    private Button testButton;
    private TextBox testTextBox;
    private System.ComponentModel.Container components = null;

    public SnippetEditorForm() {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
	private void InitializeComponent() {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SnippetEditorForm));
        this.contentPanel = new System.Windows.Forms.Panel();
        this.snippetGroupBox = new System.Windows.Forms.GroupBox();
        this.testHintLabel = new System.Windows.Forms.Label();
        this.testButton = new System.Windows.Forms.Button();
        this.testTextBox = new System.Windows.Forms.TextBox();
        this.codeErrorLabel = new System.Windows.Forms.Label();
        this.shortcutErrorLabel = new System.Windows.Forms.Label();
        this.codeTextBox = new System.Windows.Forms.TextBox();
        this.codeLabel = new System.Windows.Forms.Label();
        this.shortcutTextBox = new System.Windows.Forms.TextBox();
        this.shortcutLabel = new System.Windows.Forms.Label();
        this.buttonPanel = new System.Windows.Forms.Panel();
        this.cancelButton = new System.Windows.Forms.Button();
        this.saveButton = new System.Windows.Forms.Button();
        this.contentPanel.SuspendLayout();
        this.snippetGroupBox.SuspendLayout();
        this.buttonPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        this.contentPanel.BackColor = System.Drawing.Color.White;
        this.contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.contentPanel.Controls.Add(this.snippetGroupBox);
        this.contentPanel.Location = new System.Drawing.Point(8, 8);
        this.contentPanel.Name = "panel1";
        this.contentPanel.Size = new System.Drawing.Size(528, 408);
        this.contentPanel.TabIndex = 15;
        // 
        // groupBox2
        // 
        this.snippetGroupBox.Controls.Add(this.testHintLabel);
        this.snippetGroupBox.Controls.Add(this.testButton);
        this.snippetGroupBox.Controls.Add(this.testTextBox);
        this.snippetGroupBox.Controls.Add(this.codeErrorLabel);
        this.snippetGroupBox.Controls.Add(this.shortcutErrorLabel);
        this.snippetGroupBox.Controls.Add(this.codeTextBox);
        this.snippetGroupBox.Controls.Add(this.codeLabel);
        this.snippetGroupBox.Controls.Add(this.shortcutTextBox);
        this.snippetGroupBox.Controls.Add(this.shortcutLabel);
        this.snippetGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.snippetGroupBox.Location = new System.Drawing.Point(8, 8);
        this.snippetGroupBox.Name = "groupBox2";
        this.snippetGroupBox.Size = new System.Drawing.Size(512, 392);
        this.snippetGroupBox.TabIndex = 18;
        this.snippetGroupBox.TabStop = false;
        this.snippetGroupBox.Text = "Snippet";
        // 
        // label1
        // 
        this.testHintLabel.Location = new System.Drawing.Point(8, 256);
        this.testHintLabel.Name = "label1";
        this.testHintLabel.Size = new System.Drawing.Size(376, 16);
        this.testHintLabel.TabIndex = 25;
        this.testHintLabel.Text = "Click the Test Snippet button to test and preview the SQL code";
        // 
        // m_Test
        // 
        this.testButton.BackColor = System.Drawing.SystemColors.Control;
        this.testButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.testButton.Location = new System.Drawing.Point(416, 248);
        this.testButton.Name = "m_Test";
        this.testButton.Size = new System.Drawing.Size(88, 24);
        this.testButton.TabIndex = 24;
        this.testButton.Text = "Test Snippet";
        this.testButton.Click += new System.EventHandler(this.OnTestClick);
        // 
        // m_TestTextBox
        // 
        this.testTextBox.Location = new System.Drawing.Point(8, 280);
        this.testTextBox.Multiline = true;
        this.testTextBox.Name = "m_TestTextBox";
        this.testTextBox.Size = new System.Drawing.Size(504, 104);
        this.testTextBox.TabIndex = 23;
        this.testTextBox.Text = "";
        // 
        // m_CodeError
        // 
        this.codeErrorLabel.ForeColor = System.Drawing.Color.Red;
        this.codeErrorLabel.Location = new System.Drawing.Point(8, 184);
        this.codeErrorLabel.Name = "m_CodeError";
        this.codeErrorLabel.Size = new System.Drawing.Size(496, 56);
        this.codeErrorLabel.TabIndex = 22;
        this.codeErrorLabel.Text = "There is an error in your code";
        this.codeErrorLabel.Visible = false;
        // 
        // m_ShortcutError
        // 
        this.shortcutErrorLabel.ForeColor = System.Drawing.Color.Red;
        this.shortcutErrorLabel.Location = new System.Drawing.Point(112, 40);
        this.shortcutErrorLabel.Name = "m_ShortcutError";
        this.shortcutErrorLabel.Size = new System.Drawing.Size(208, 16);
        this.shortcutErrorLabel.TabIndex = 21;
        this.shortcutErrorLabel.Text = "A shortcut with this name already exists";
        this.shortcutErrorLabel.Visible = false;
        // 
        // m_Code
        // 
        this.codeTextBox.AcceptsReturn = true;
        this.codeTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.codeTextBox.Location = new System.Drawing.Point(8, 88);
        this.codeTextBox.Multiline = true;
        this.codeTextBox.Name = "m_Code";
        this.codeTextBox.Size = new System.Drawing.Size(496, 88);
        this.codeTextBox.TabIndex = 20;
        this.codeTextBox.Text = "";
        this.codeTextBox.TextChanged += new System.EventHandler(this.OnCodeTextChanged);
        // 
        // label16
        // 
        this.codeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.codeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.codeLabel.Location = new System.Drawing.Point(8, 72);
        this.codeLabel.Name = "label16";
        this.codeLabel.Size = new System.Drawing.Size(40, 23);
        this.codeLabel.TabIndex = 19;
        this.codeLabel.Text = "&Code:";
        // 
        // m_Shortcut
        // 
        this.shortcutTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.shortcutTextBox.Location = new System.Drawing.Point(8, 40);
        this.shortcutTextBox.Name = "m_Shortcut";
        this.shortcutTextBox.TabIndex = 18;
        this.shortcutTextBox.Text = "";
        this.shortcutTextBox.TextChanged += new System.EventHandler(this.OnShortcutTextChanged);
        // 
        // label15
        // 
        this.shortcutLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.shortcutLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.shortcutLabel.Location = new System.Drawing.Point(8, 24);
        this.shortcutLabel.Name = "label15";
        this.shortcutLabel.TabIndex = 17;
        this.shortcutLabel.Text = "S&hortcut:";
        // 
        // panel2
        // 
        this.buttonPanel.Controls.Add(this.cancelButton);
        this.buttonPanel.Controls.Add(this.saveButton);
        this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.buttonPanel.Location = new System.Drawing.Point(0, 416);
        this.buttonPanel.Name = "panel2";
        this.buttonPanel.Size = new System.Drawing.Size(546, 32);
        this.buttonPanel.TabIndex = 16;
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.cancelButton.Location = new System.Drawing.Point(458, 5);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.TabIndex = 16;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
        // 
        // okButton
        // 
        this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.saveButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.saveButton.Location = new System.Drawing.Point(370, 5);
        this.saveButton.Name = "okButton";
        this.saveButton.TabIndex = 15;
        this.saveButton.Text = "Save";
        this.saveButton.Click += new System.EventHandler(this.OnSaveClick);
        // 
        // EditSnippet
        // 

        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.ClientSize = new System.Drawing.Size(546, 448);
        this.Controls.Add(this.buttonPanel);
        this.Controls.Add(this.contentPanel);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "EditSnippet";
        this.Text = "Snippet Editor";
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.contentPanel.ResumeLayout(false);
        this.snippetGroupBox.ResumeLayout(false);
        this.buttonPanel.ResumeLayout(false);
        this.ResumeLayout(false);

    }
	#endregion

    /// <summary>
    /// SendKeys types into whichever control has focus, so the preview box is focused first. The
    /// code text is read as SendKeys syntax, so "{ENTER}" becomes a key press, and malformed braces
    /// throw into the catch block. Flush handles the queued keystrokes before the method returns.
    /// </summary>
    private void OnTestClick(object sender, EventArgs e) {
        this.testTextBox.Focus();
        try {
            SendKeys.Send(this.codeTextBox.Text);
        }
        catch (Exception) {
            MessageBox.Show("There was an error trying to send the code to the text box", "SQL Prompt");
            SendKeys.Send("{LEFT}");
        }
        SendKeys.Flush();
    }

    public void SetExistingShortcuts(IList shortcuts) {
        this.ExistingShortcuts = shortcuts;
    }

    public void SetCode(string code) {
        this.codeTextBox.Text = code;
    }

    public void SetShortcut(string shortcut) {
        this.shortcutTextBox.Text = shortcut;
    }

    /// <summary>
    /// The shortcut is trimmed but keeps its case; the code is returned exactly as typed.
    /// </summary>
    public SnippetDefinition GetSnippet() {
        return new SnippetDefinition(this.shortcutTextBox.Text.Trim(), this.codeTextBox.Text);
    }

    /// <summary>
    /// Success hides the error label. Any exception replaces the label's text with its message, so
    /// the last failure stays visible until the code validates again.
    /// </summary>
    private void OnCodeTextChanged(object sender, EventArgs e) {
        try {
            this.ValidateCode();
            this.codeErrorLabel.Visible = false;
        }
        catch (Exception ex) {
            this.codeErrorLabel.Visible = true;
            this.codeErrorLabel.Text = ex.Message;
        }
    }

    private void OnShortcutTextChanged(object sender, EventArgs e) {
        this.ValidateShortcut();
    }

    /// <summary>
    /// The first failing check wins: empty, then duplicate, then containing a space. For example, "
    /// sel " becomes "SEL", which fails as a duplicate if "SEL" is in the list, while "my snip"
    /// fails on the space check.
    /// </summary>
    private void ValidateShortcut() {
        string shortcut = this.shortcutTextBox.Text.ToUpper().Trim();
        if (shortcut.Length == 0) {
            this.shortcutErrorLabel.Text = "You need to supply a shortcut";
            this.shortcutErrorLabel.Visible = true;
            this.saveButton.Enabled = false;
            return;
        }
        if (this.ExistingShortcuts.Contains(shortcut)) {
            this.shortcutErrorLabel.Text = "A shortcut or keyword for automatic casing with this name already exists";
            this.shortcutErrorLabel.Visible = true;
            this.saveButton.Enabled = false;
            return;
        }
        if (shortcut.IndexOf(' ') >= 0) {
            this.shortcutErrorLabel.Text = "A shortcut cannot contain spaces";
            this.shortcutErrorLabel.Visible = true;
            this.saveButton.Enabled = false;
            return;
        }
        this.shortcutErrorLabel.Visible = false;
        this.saveButton.Enabled = true;
    }

    private void OnCancelClick(object sender, EventArgs e) {
        this.Close();
    }

    /// <summary>
    /// The button's DialogResult is OK and Cancel's is Cancel, so a modal caller reads the outcome
    /// from ShowDialog's result.
    /// </summary>
    private void OnSaveClick(object sender, EventArgs e) {
        this.Close();
    }

    /// <summary>
    /// Runs the shortcut check once on open, so Save starts disabled when the preset shortcut is
    /// empty, a duplicate or contains a space.
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e) {
        this.ValidateShortcut();
    }
}
