/*
 * Lets the user choose which namespaces a grid column's filter includes. The constructor parses
 * the column's current filter string. LoadNamespaces then fills a checked list, ticking the
 * namespaces named in that filter, or all of them when the filter has no rules. All and None set
 * every item, OK and Cancel set DialogResult and close, and BuildFilterString turns the checked
 * items into an OR of equality tests on the field.
 */
using ZalriLio.Profiler.Transfer;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

internal sealed class CustomFilterDialog : System.Windows.Forms.Form
{
	private System.Windows.Forms.Label label1;
	private CheckedListBoxControl checkedListBoxControl1;
	private System.Windows.Forms.Button button1;
	private System.Windows.Forms.Button button2;
	private System.Windows.Forms.Button button3;
	private System.Windows.Forms.Button button4;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	private string fieldName;
	private string description;
	/// <summary>
	/// Parsed form of the column's existing filter; GetSelectedNamespaces reads its rule list.
	/// </summary>
	private FilterExpressionParser filterClassifier;

	public CustomFilterDialog(DevExpress.XtraGrid.Columns.GridColumn column)
	{
		InitializeComponent();
		// Caption is set through its property so the window title and label follow the column
		// caption.
		FieldName=column.FieldName;
		Caption=column.Caption;
		string filter=column.FilterInfo.FilterString;

		filterClassifier=new FilterExpressionParser(filter);
	}

	internal string FieldName
	{
		get { return fieldName; }
		set { fieldName = value; }
	}
	internal string Caption
	{
		get { return description; }
		set
		{
			// Title and label text are rebuilt only when the caption really changes.
			if (description!=value)
			{
				description = value;
				UpdateText();
			}
		}
	}

	private void UpdateText()
	{
		this.Text=string.Format("Custom filter for {0}",description);
		// For example, caption "Namespace" gives "Please select the Namespaces that you would like
		// to include".
		label1.Text=string.Format("Please select the {0}s that you would like to include",description);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CustomFilterDialog));
		this.label1 = new System.Windows.Forms.Label();
		this.checkedListBoxControl1 = new DevExpress.XtraEditors.CheckedListBoxControl();
		this.button1 = new System.Windows.Forms.Button();
		this.button2 = new System.Windows.Forms.Button();
		this.button3 = new System.Windows.Forms.Button();
		this.button4 = new System.Windows.Forms.Button();
		((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).BeginInit();
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.Dock = System.Windows.Forms.DockStyle.Top;
		this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.label1.Location = new System.Drawing.Point(0, 0);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(442, 23);
		this.label1.TabIndex = 0;
		this.label1.Text = "Please choose the namespaces that you want to include";
		this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// checkedListBoxControl1
		// 
		this.checkedListBoxControl1.CheckOnClick = true;
		this.checkedListBoxControl1.Dock = System.Windows.Forms.DockStyle.Top;
		this.checkedListBoxControl1.Location = new System.Drawing.Point(0, 23);
		this.checkedListBoxControl1.Name = "checkedListBoxControl1";
		this.checkedListBoxControl1.Size = new System.Drawing.Size(442, 273);
		this.checkedListBoxControl1.TabIndex = 1;
		// 
		// button1
		// 
		this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.button1.Location = new System.Drawing.Point(272, 304);
		this.button1.Name = "button1";
		this.button1.TabIndex = 2;
		this.button1.Text = "OK";
		this.button1.Click += new System.EventHandler(this.Ok_Pressed);
		// 
		// button2
		// 
		this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.button2.Location = new System.Drawing.Point(360, 304);
		this.button2.Name = "button2";
		this.button2.TabIndex = 3;
		this.button2.Text = "Cancel";
		this.button2.Click += new System.EventHandler(this.Cancel_Pressed);
		// 
		// button3
		// 
		this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.button3.Location = new System.Drawing.Point(8, 304);
		this.button3.Name = "button3";
		this.button3.TabIndex = 4;
		this.button3.Text = "&All";
		this.button3.Click += new System.EventHandler(this.button3_Click);
		// 
		// button4
		// 
		this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.button4.Location = new System.Drawing.Point(96, 304);
		this.button4.Name = "button4";
		this.button4.TabIndex = 5;
		this.button4.Text = "&None";
		this.button4.Click += new System.EventHandler(this.button4_Click);
		// 
		// CustomFilterForm
		// 
		this.AcceptButton = this.button1;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.button2;
		this.ClientSize = new System.Drawing.Size(442, 336);
		this.Controls.Add(this.button4);
		this.Controls.Add(this.button3);
		this.Controls.Add(this.button2);
		this.Controls.Add(this.button1);
		this.Controls.Add(this.checkedListBoxControl1);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "CustomFilterForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Custom namespace filters";
		((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Creates the list items based on the provided namespaces
	/// </summary>
	public void LoadNamespaces(string[] namespaces)
	{
		bool allEnabled=false;

		// Recomputed from the parsed filter on each access. Null means the filter had no rules, so
		// every namespace starts checked.
		Hashtable ht=GetSelectedNamespaces;
		if (ht==null)
			allEnabled=true;

		// Clearing first makes repeated calls replace the items instead of appending to them.
		checkedListBoxControl1.Items.Clear();

		foreach(string ns in namespaces)
		{
			// Items not named in the existing filter stay unchecked unless allEnabled is set.
			CheckedListBoxItem item=new CheckedListBoxItem(ns);
			if (allEnabled)
				item.CheckState=CheckState.Checked;
			else if (ht[ns]!=null)
				item.CheckState=CheckState.Checked;
			checkedListBoxControl1.Items.Add(item);
		}
	}


	private void Cancel_Pressed(object sender, System.EventArgs e)
	{
		this.DialogResult=DialogResult.Cancel;
		this.Close();
	}

	private void Ok_Pressed(object sender, System.EventArgs e)
	{
		this.DialogResult=DialogResult.OK;
		this.Close();
	}

	private void button3_Click(object sender, System.EventArgs e)
	{
		foreach (CheckedListBoxItem item in checkedListBoxControl1.Items)
		{
			item.CheckState=CheckState.Checked;
		}
	}

	private void button4_Click(object sender, System.EventArgs e)
	{
		foreach (CheckedListBoxItem item in checkedListBoxControl1.Items)
		{
			item.CheckState=CheckState.Unchecked;
		}
	}

	internal Hashtable GetSelectedNamespaces
	{
		get
		{
			// A filter with no rules returns null rather than an empty table, and LoadNamespaces
			// reads null as select all.
			if (filterClassifier.RuleIL.Count==0)
				return null;

			Hashtable ht=new Hashtable();

			FilterComparison opLHSRHS=null;

			foreach (string item in filterClassifier.RuleIL)
			{
				// Logical-operator entries are skipped. Each remaining entry is turned into a
				// comparison, and its literal value becomes a key.
				if (filterClassifier.IsLogicalOperator(item))
					continue;

				// opLHSRHS is filled by reference and reused on each pass.
				filterClassifier.ExtractTerm(ref opLHSRHS,item);

				ht[opLHSRHS.LiteralValue]=true;
			}

			return ht;
		}
	}
	internal string BuildFilterString
	{
		get
		{
			// With nothing checked, the filter becomes "<field> Is Null".
			if (checkedListBoxControl1.CheckedItems.Count==0)
				return string.Format("{0} Is Null",fieldName);

			StringBuilder builder=new StringBuilder();
			foreach (CheckedListBoxItem item in checkedListBoxControl1.CheckedItems)
			{
				// Only items whose state is exactly Checked are written; if none are, the result
				// is an empty string.
				if (item.CheckState==CheckState.Checked)
					builder.Append(string.Format("{0}='{1}' OR ",fieldName,item.Value));
			}
			string result=builder.ToString();
			// TrimEnd removes the trailing run of space, O and R characters, so "F='A' OR F='B' OR
			// " becomes "F='A' OR F='B'".
			result=result.TrimEnd(" OR".ToCharArray());
			return result;
		}
	}
}
