/*
 * Shows the shared Logger's text in a read-only window that exists once, as a static singleton,
 * with buttons to refresh, clear, save and close, plus a checkbox bound to
 * AppSettings.OptionsAccess.DebugLogMode. Every action ends in RefreshView, which re-reads the
 * setting and the whole log text.
 */
using System;
using System.Windows.Forms;

// ---------------------------------------------------------------------------------
class LogViewForm : Form
{
    private Button closeButton;
    private RichTextBox logRichTextBix;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private Button saveButton;
    private Button refreshButton;
    private Button clearButton;
    private SaveFileDialog saveToFileDialog;
    private CheckBox enableLoggingCheckBox;
    private Logger log;
    /// <summary>
    /// Built during static initialization, so the Logger and controls exist before Instance is
    /// first read.
    /// </summary>
    private static LogViewForm s_af = new LogViewForm();
    public static LogViewForm Instance // Singleton
    {
        get { return s_af; }
    }
    internal void RefreshView()
    {
        // If the setting changed elsewhere, this assignment raises CheckedChanged, which writes
        // the same value back and refreshes once more; that second assignment changes nothing, so
        // no further event follows.
        this.enableLoggingCheckBox.Checked = AppSettings.OptionsAccess.DebugLogMode;
        string logString = log.ToString();
        this.logRichTextBix.Text = logString;
        // Puts the caret on the last character (0 for an empty log) so ScrollToCaret shows the
        // newest entries.
        this.logRichTextBix.SelectionStart = Math.Max(0, logString.Length - 1);
        this.logRichTextBix.ScrollToCaret();
    }
    private void ClearLog()
    {
        log.Clear();
        this.RefreshView();
    }
    private LogViewForm()
    {
        components = null;
        log = Logger.GetInstance();
        this.InitializeComponent();
        this.RefreshView();
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }

        }
        base.Dispose(disposing);
    }
    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LogViewForm));
        this.logRichTextBix = new System.Windows.Forms.RichTextBox();
        this.saveButton = new System.Windows.Forms.Button();
        this.closeButton = new System.Windows.Forms.Button();
        this.refreshButton = new System.Windows.Forms.Button();
        this.clearButton = new System.Windows.Forms.Button();
        this.saveToFileDialog = new System.Windows.Forms.SaveFileDialog();
        this.enableLoggingCheckBox = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // LogRichTextBix
        // 
        this.logRichTextBix.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.logRichTextBix.HideSelection = false;
        this.logRichTextBix.Location = new System.Drawing.Point(0, 0);
        this.logRichTextBix.Name = "LogRichTextBix";
        this.logRichTextBix.ReadOnly = true;
        this.logRichTextBix.Size = new System.Drawing.Size(884, 480);
        this.logRichTextBix.TabIndex = 0;
        this.logRichTextBix.Text = "richTextBox1";
        // 
        // SaveButton
        // 
        this.saveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.saveButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.saveButton.Location = new System.Drawing.Point(456, 488);
        this.saveButton.Name = "SaveButton";
        this.saveButton.Size = new System.Drawing.Size(104, 23);
        this.saveButton.TabIndex = 1;
        this.saveButton.Text = "Save ...";
        this.saveButton.Click += new System.EventHandler(this.SaveLog);
        // 
        // CloseButton
        // 
        this.closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.closeButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.closeButton.Location = new System.Drawing.Point(280, 488);
        this.closeButton.Name = "CloseButton";
        this.closeButton.TabIndex = 2;
        this.closeButton.Text = "Close";
        this.closeButton.Click += new System.EventHandler(this.Close);
        // 
        // refreshButton
        // 
        this.refreshButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.refreshButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.refreshButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.refreshButton.Location = new System.Drawing.Point(368, 488);
        this.refreshButton.Name = "refreshButton";
        this.refreshButton.TabIndex = 3;
        this.refreshButton.Text = "Refresh";
        this.refreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
        // 
        // clearButton
        // 
        this.clearButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.clearButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.clearButton.Location = new System.Drawing.Point(568, 488);
        this.clearButton.Name = "clearButton";
        this.clearButton.TabIndex = 4;
        this.clearButton.Text = "Clear";
        this.clearButton.Click += new System.EventHandler(this.ClearButton_Click);
        // 
        // saveToFileDialog
        // 
        this.saveToFileDialog.DefaultExt = "log";
        this.saveToFileDialog.Filter = "All files|*.*";
        this.saveToFileDialog.Title = "Save SQL Prompt Log";
        // 
        // enableLogging
        // 
        this.enableLoggingCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.enableLoggingCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.enableLoggingCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.enableLoggingCheckBox.Location = new System.Drawing.Point(160, 488);
        this.enableLoggingCheckBox.Name = "enableLoggingCheckBox";
        this.enableLoggingCheckBox.TabIndex = 5;
        this.enableLoggingCheckBox.Text = "Enable Logging";
        this.enableLoggingCheckBox.CheckedChanged += new System.EventHandler(this.EnableLogging_CheckedChanged);
        // 
        // ViewLogForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.closeButton;
        this.ClientSize = new System.Drawing.Size(880, 518);
        this.Controls.Add(this.enableLoggingCheckBox);
        this.Controls.Add(this.clearButton);
        this.Controls.Add(this.refreshButton);
        this.Controls.Add(this.closeButton);
        this.Controls.Add(this.saveButton);
        this.Controls.Add(this.logRichTextBix);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "ViewLogForm";
        this.ShowInTaskbar = false;
        this.Text = "SQL Prompt Log";
        this.Load += new System.EventHandler(this.LogViewForm_Load);
        this.ResumeLayout(false);

    }
    #endregion

    private void Close(object ignore, EventArgs ignore2)
    {
        base.Close();
    }


    private void CopyAll(object ignore, EventArgs ignore2)
    {
        System.Windows.Forms.Clipboard.SetDataObject(this.logRichTextBix.Text, true);
    }

    private void RefreshButton_Click(object ignore, EventArgs ignore2)
    {
        RefreshView();
    }

    private void ClearButton_Click(object ignore, EventArgs ignore2)
    {
        ClearLog();
    }

    private void SaveLog(object ignore, EventArgs ignore2)
    {
        // Proposes a name stamped with the current time to the minute, in the form
        // SQLPrompt_yyyyMMddHHmm.log.
        this.saveToFileDialog.FileName = string.Format("SQLPrompt_{0:yyyyMMddHHmm}.log", DateTime.Now);
        DialogResult saveToFileResult = this.saveToFileDialog.ShowDialog(this);
        if (saveToFileResult != DialogResult.OK)
        {
            return;
        }
        // CreateText replaces any existing file of that name; the using block closes the writer
        // even if WriteTo throws.
        using (System.IO.StreamWriter file = System.IO.File.CreateText(this.saveToFileDialog.FileName))
        {
            log.WriteTo(file);
        }
    }

    private void EnableLogging_CheckedChanged(object ignore, EventArgs ignore2)
    {
        AppSettings.OptionsAccess.DebugLogMode = enableLoggingCheckBox.Checked;
        this.RefreshView();
    }

   private void LogViewForm_Load(object sender, EventArgs e)
   {
       this.RefreshView();
   }
}
