/*
 * Modeless find dialog that is reused rather than recreated. Closing and Cancel only hide it and
 * clear IsShown. Find next copies the box text into SearchText before raising FindNext, so a
 * handler reads SearchText and GetFindOptions to run the search.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

/// <summary>
/// Form including event and behaviour code after designer generated code.
/// </summary>
internal sealed class FindForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Set only by ShowFindForm and cleared by both hide paths, so it tracks visibility only when
	/// the form is shown through ShowFindForm.
	/// </summary>
	public bool IsShown = false;

	/// <summary>
	/// Occurs when the 'Find Next' button is clicked.
	/// </summary>
	public event EventHandler FindNext;

	public FindForm()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Holds the text captured at the last Find next click, not the live box contents; it is empty
	/// until the first click.
	/// </summary>
	public string SearchText
	{
		get
		{
			return findString;
		}
	}

	/// <summary>
	/// Match case adds MatchCase and the Up radio adds Reverse; with neither set the result is
	/// None.
	/// </summary>
	public System.Windows.Forms.RichTextBoxFinds GetFindOptions
	{
		get
		{
			System.Windows.Forms.RichTextBoxFinds flags = RichTextBoxFinds.None;

			if (m_MatchCase.Checked)
				flags |= RichTextBoxFinds.MatchCase;
			if (m_Up.Checked)
				flags |= RichTextBoxFinds.Reverse;

			return flags;
		}
	}

	string findString = string.Empty;
	public void ShowFindForm()
	{
		base.Show();
		IsShown = true;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	} // Dispose

	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.CheckBox m_MatchCase;
	private System.Windows.Forms.TextBox m_FindTextBox;
	private System.Windows.Forms.Button m_FindNext;
	private System.Windows.Forms.Button m_Cancel;
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.RadioButton m_Up;
	private System.Windows.Forms.RadioButton m_Down;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;


	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.label1 = new System.Windows.Forms.Label();
		this.m_MatchCase = new System.Windows.Forms.CheckBox();
		this.m_FindTextBox = new System.Windows.Forms.TextBox();
		this.m_FindNext = new System.Windows.Forms.Button();
		this.m_Cancel = new System.Windows.Forms.Button();
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.m_Down = new System.Windows.Forms.RadioButton();
		this.m_Up = new System.Windows.Forms.RadioButton();
		this.groupBox1.SuspendLayout();
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.label1.Location = new System.Drawing.Point(8, 12);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(56, 23);
		this.label1.TabIndex = 0;
		this.label1.Text = "Fi&nd what:";
		// 
		// m_MatchCase
		// 
		this.m_MatchCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_MatchCase.Location = new System.Drawing.Point(8, 64);
		this.m_MatchCase.Name = "m_MatchCase";
		this.m_MatchCase.TabIndex = 1;
		this.m_MatchCase.Text = "Match &case";
		// 
		// m_FindTextBox
		// 
		this.m_FindTextBox.Location = new System.Drawing.Point(76, 11);
		this.m_FindTextBox.Name = "m_FindTextBox";
		this.m_FindTextBox.Size = new System.Drawing.Size(184, 21);
		this.m_FindTextBox.TabIndex = 0;
		this.m_FindTextBox.Text = "";
		this.m_FindTextBox.TextChanged += new System.EventHandler(this.m_FindTextBox_TextChanged);
		// 
		// m_FindNext
		// 
		this.m_FindNext.Enabled = false;
		this.m_FindNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_FindNext.Location = new System.Drawing.Point(272, 8);
		this.m_FindNext.Name = "m_FindNext";
		this.m_FindNext.TabIndex = 3;
		this.m_FindNext.Text = "&Find next";
		this.m_FindNext.Click += new System.EventHandler(this.m_FindNext_Click);
		// 
		// m_Cancel
		// 
		this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.m_Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_Cancel.Location = new System.Drawing.Point(272, 38);
		this.m_Cancel.Name = "m_Cancel";
		this.m_Cancel.TabIndex = 4;
		this.m_Cancel.Text = "Cancel";
		this.m_Cancel.Click += new System.EventHandler(this.m_Cancel_Click);
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.m_Down);
		this.groupBox1.Controls.Add(this.m_Up);
		this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.groupBox1.Location = new System.Drawing.Point(162, 42);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new System.Drawing.Size(99, 44);
		this.groupBox1.TabIndex = 2;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = "Direction";
		// 
		// m_Down
		// 
		this.m_Down.Checked = true;
		this.m_Down.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_Down.Location = new System.Drawing.Point(48, 17);
		this.m_Down.Name = "m_Down";
		this.m_Down.Size = new System.Drawing.Size(48, 24);
		this.m_Down.TabIndex = 1;
		this.m_Down.TabStop = true;
		this.m_Down.Text = "&Down";
		// 
		// m_Up
		// 
		this.m_Up.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_Up.Location = new System.Drawing.Point(8, 17);
		this.m_Up.Name = "m_Up";
		this.m_Up.Size = new System.Drawing.Size(36, 24);
		this.m_Up.TabIndex = 0;
		this.m_Up.Text = "&Up";
		// 
		// FindForm
		// 
		this.AcceptButton = this.m_FindNext;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this.m_Cancel;
		this.ClientSize = new System.Drawing.Size(354, 100);
		this.Controls.Add(this.groupBox1);
		this.Controls.Add(this.m_Cancel);
		this.Controls.Add(this.m_FindNext);
		this.Controls.Add(this.m_FindTextBox);
		this.Controls.Add(this.m_MatchCase);
		this.Controls.Add(this.label1);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "FindForm";
		this.ShowInTaskbar = false;
		this.Text = "Find";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
		this.groupBox1.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion


	/// <summary>
	/// Find next starts disabled and follows whether the box holds text, so a click can only
	/// capture non-empty text.
	/// </summary>
	private void m_FindTextBox_TextChanged(object sender, EventArgs e)
	{
		// only allow find if we have something to find
		bool fEmpty = (m_FindTextBox.Text.Length > 0);
		m_FindNext.Enabled = fEmpty;
	}

	/// <summary>
	/// Cancelling the close keeps this instance and its controls alive, so a later ShowFindForm
	/// shows the same form with its previous settings.
	/// </summary>
	private void OnClosing(object sender, CancelEventArgs e)
	{
		IsShown = false;
		this.Hide();
		e.Cancel = true;
	}

	private void m_Cancel_Click(object sender, System.EventArgs e)
	{
		IsShown = false;
		this.Hide();
	}

	private void m_FindNext_Click(object sender, EventArgs e)
	{
		findString = m_FindTextBox.Text;
		if (FindNext != null)
			FindNext(this, EventArgs.Empty);
	}
}
