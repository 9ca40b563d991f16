/*
 * Modal dialog for choosing the method-name prefixes that profiling either excludes or is limited
 * to. A radio pair picks the mode. The caller fills the two multi-line boxes with SetFilters,
 * shows the form, and after OK reads IsIncludeChecked, GetIncludeFilters and GetExcludeFilters.
 * Only the box under the selected radio button is enabled, and OK refuses to close while that box
 * holds no non-blank line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

/// <summary>
/// Allows user to enter filter (in or excluding) namespaces of methods to be profiled
/// </summary>
internal sealed class NamespacesForm : Form
{
    private RadioButton rdoIncludeNamespaces;
    private RadioButton rdoExcludeNamespaces;
    private TextBox txtInclusions;
    private TextBox txtExclusions;
    private Label label1;
    private Label label2;
    private Button button1;
    private Button button2;
    private Button RestoreDefaultsButton;
    private ToolTip ToolTip;
    private Label label3;
    private Label label4;
    private System.ComponentModel.IContainer components;

    public NamespacesForm()
    {
        InitializeComponent(); 
    }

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

    /// <summary>
    /// The box beneath the exclude option (txtInclusions) starts with System, Microsoft and ASP,
    /// and its first line ends in a tab that FilterStrings trims away.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NamespacesForm));
        this.rdoIncludeNamespaces = new System.Windows.Forms.RadioButton();
        this.rdoExcludeNamespaces = new System.Windows.Forms.RadioButton();
        this.txtInclusions = new System.Windows.Forms.TextBox();
        this.txtExclusions = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.button1 = new System.Windows.Forms.Button();
        this.button2 = new System.Windows.Forms.Button();
        this.RestoreDefaultsButton = new System.Windows.Forms.Button();
        this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // rdoIncludeNamespaces
        // 
        this.rdoIncludeNamespaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rdoIncludeNamespaces.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.rdoIncludeNamespaces.Location = new System.Drawing.Point(8, 208);
        this.rdoIncludeNamespaces.Name = "rdoIncludeNamespaces";
        this.rdoIncludeNamespaces.Size = new System.Drawing.Size(472, 24);
        this.rdoIncludeNamespaces.TabIndex = 2;
        this.rdoIncludeNamespaces.Text = "Onl&y profile .NET methods that start with";
        this.ToolTip.SetToolTip(this.rdoIncludeNamespaces, "Please enter the fully qualified method name. For example, use System.Windows.For" +
            "ms.Control  to profile all methods in the Control class");
        this.rdoIncludeNamespaces.CheckedChanged += new System.EventHandler(this.rdoIncludeNamespaces_CheckedChanged);
        // 
        // rdoExcludeNamespaces
        // 
        this.rdoExcludeNamespaces.Checked = true;
        this.rdoExcludeNamespaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rdoExcludeNamespaces.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.rdoExcludeNamespaces.Location = new System.Drawing.Point(8, 8);
        this.rdoExcludeNamespaces.Name = "rdoExcludeNamespaces";
        this.rdoExcludeNamespaces.Size = new System.Drawing.Size(472, 24);
        this.rdoExcludeNamespaces.TabIndex = 0;
        this.rdoExcludeNamespaces.TabStop = true;
        this.rdoExcludeNamespaces.Text = "&Do not profile .NET methods that start with";
        this.ToolTip.SetToolTip(this.rdoExcludeNamespaces, "Please enter the fully qualified method name. For example, use System.Windows.For" +
            "ms.Control  to exclude all methods in the Control class");
        this.rdoExcludeNamespaces.CheckedChanged += new System.EventHandler(this.rdoExcludeNamespaces_CheckedChanged);
        // 
        // txtInclusions
        // 
        this.txtInclusions.Location = new System.Drawing.Point(8, 80);
        this.txtInclusions.Multiline = true;
        this.txtInclusions.Name = "textBox1";
        this.txtInclusions.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtInclusions.Size = new System.Drawing.Size(490, 120);
        this.txtInclusions.TabIndex = 1;
        this.txtInclusions.Text = "System\t\r\nMicrosoft\r\nASP";
        this.txtInclusions.WordWrap = false;
        // 
        // txtExclusions
        // 
        this.txtExclusions.Location = new System.Drawing.Point(8, 280);
        this.txtExclusions.Multiline = true;
        this.txtExclusions.Name = "textBox2";
        this.txtExclusions.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txtExclusions.Size = new System.Drawing.Size(490, 120);
        this.txtExclusions.TabIndex = 3;
        this.txtExclusions.WordWrap = false;
        // 
        // label1
        // 
        this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label1.Location = new System.Drawing.Point(8, 32);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(480, 32);
        this.label1.TabIndex = 6;
        this.label1.Text = "Please use the fully qualified method name. For example, use System.Windows.Forms" +
            ".Control  to specify all methods in the Control class.";
        // 
        // label2
        // 
        this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label2.Location = new System.Drawing.Point(8, 232);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(488, 32);
        this.label2.TabIndex = 2;
        this.label2.Text = "Please use the fully qualified method name. For example, use System.Windows.Forms" +
            ".Control  to specify all methods in the Control class.";
        // 
        // button1
        // 
        this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.button1.Location = new System.Drawing.Point(344, 408);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(75, 23);
        this.button1.TabIndex = 5;
        this.button1.Text = "&OK";
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // button2
        // 
        this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.button2.Location = new System.Drawing.Point(424, 408);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(75, 23);
        this.button2.TabIndex = 6;
        this.button2.Text = "Cancel";
        this.button2.Click += new System.EventHandler(this.button2_Click);
        // 
        // RestoreDefaultsButton
        // 
        this.RestoreDefaultsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.RestoreDefaultsButton.Location = new System.Drawing.Point(8, 408);
        this.RestoreDefaultsButton.Name = "button3";
        this.RestoreDefaultsButton.Size = new System.Drawing.Size(104, 23);
        this.RestoreDefaultsButton.TabIndex = 4;
        this.RestoreDefaultsButton.Text = "&Restore defaults";
        this.RestoreDefaultsButton.Click += new System.EventHandler(this.RestoreDefaultsButton_Click);
        // 
        // label3
        // 
        this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label3.Location = new System.Drawing.Point(8, 64);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(440, 16);
        this.label3.TabIndex = 7;
        this.label3.Text = "Enter strings (one per line):";
        // 
        // label4
        // 
        this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label4.Location = new System.Drawing.Point(8, 264);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(440, 16);
        this.label4.TabIndex = 8;
        this.label4.Text = "Enter strings (one per line):";
        // 
        // NamespacesForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.CancelButton = this.button2;
        this.ClientSize = new System.Drawing.Size(506, 440);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.RestoreDefaultsButton);
        this.Controls.Add(this.button2);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.txtInclusions);
        this.Controls.Add(this.txtExclusions);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.rdoIncludeNamespaces);
        this.Controls.Add(this.rdoExcludeNamespaces);
        this.Controls.Add(this.label2);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "NamespacesForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Namespaces";
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NamespacesForm_HelpRequested);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    public void SetFilters(bool bIncludeNamespaces, string[] Exclusions, string[] Inclusions)
    {
        this.txtInclusions.Lines = Inclusions;
        this.txtExclusions.Lines = Exclusions;

        // Places the caret after the last character of each box.
        this.txtInclusions.SelectionStart = this.txtInclusions.Text.Length;
        this.txtExclusions.SelectionStart = this.txtExclusions.Text.Length;

        rdoIncludeNamespaces.Checked = bIncludeNamespaces;
        rdoExcludeNamespaces.Checked = !bIncludeNamespaces;
        // Set directly because assigning a radio button the value it already holds raises no
        // CheckedChanged.
        txtInclusions.Enabled = rdoExcludeNamespaces.Checked;
        txtExclusions.Enabled = rdoIncludeNamespaces.Checked;        
    }

    /// <summary>
    /// button1 has no DialogResult of its own, so the form stays open while the selected mode has
    /// no usable filter.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        if ( IsIncludeChecked() )
        {
            if ( GetIncludeFilters().Length == 0 )
            {
                MessageBox.Show( "Please enter at least one filter string for the methods that you want to include.", "Invalid method filter", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }
        }
        else
        {
            if ( GetExcludeFilters().Length == 0 )
            {
                MessageBox.Show( "Please enter at least one filter string for the methods that you want to exclude.", "Invalid method filter", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }
        }

        DialogResult = DialogResult.OK;
        Close();	
    }

    private void button2_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();	
    }

    private void rdoExcludeNamespaces_CheckedChanged(object sender, EventArgs e)
    {
        txtInclusions.Enabled = rdoExcludeNamespaces.Checked;
    }

    private void rdoIncludeNamespaces_CheckedChanged(object sender, EventArgs e)
    {
        txtExclusions.Enabled = rdoIncludeNamespaces.Checked;        
    }

    /// <summary>
    /// Reads txtExclusions, the box placed under the include option.
    /// </summary>
    public string[] GetIncludeFilters()
    {
        return FilterStrings( txtExclusions.Lines );
    }

    /// <summary>
    /// Trims each line and drops blank ones: {"System\t", "", " Microsoft "} gives {"System",
    /// "Microsoft"}. All-blank input gives an empty array, which the OK check rejects.
    /// </summary>
    private string[] FilterStrings( string[] Lines )
    {
        ArrayList entries = new ArrayList();
        for (int i = 0; i < Lines.Length; i++)
        {
            String line = Lines[i].Trim();
            if (line.Length > 0)
            {
                entries.Add(line);   
            }
        }
        return (string[]) entries.ToArray(typeof(string));
    }

    private void RestoreDefaultsButton_Click(object sender, EventArgs e)
    {
        // Checking this radio button unchecks the other, and both CheckedChanged handlers then
        // enable only the exclude box.
        rdoExcludeNamespaces.Checked = true;
        txtInclusions.Lines = new string[] {"System", "Microsoft", "ASP"};
        txtExclusions.Lines = new string[] {};
    }

    private void NamespacesForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        HelpLauncher.ShowHelp(this, 4150);
    }

    public string[] GetExcludeFilters()
    {
        return FilterStrings(txtInclusions.Lines);
    }

    public bool IsIncludeChecked()
    {
        return rdoIncludeNamespaces.Checked;
    }
}
