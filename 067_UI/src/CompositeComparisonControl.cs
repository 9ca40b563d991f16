/*
 * Keeps two byte buffers and shows them through one of three child views (binary, text or image),
 * chosen with a combo box. SetStreams reads both streams fully, treating null as empty, then
 * displays them in the selected style. Committing a new combo selection redisplays the same stored
 * bytes, and each display method leaves only its own view visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using ZalriLio.SQL.Controls;
using ZalriLio.LogRescue.UI;
using TextComparisonControl = ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer.TextComparison;

internal partial class CompositeComparisonControl : UserControl
{
	#region UI bits
	private BinaryComparison binaryComparison1;
	private System.Windows.Forms.ComboBox cboStyle;
	private TextComparisonControl textComparison1;
	private ImageComparisonView imageComparison1;
	#endregion

	#region Variables
	private System.ComponentModel.Container components = null;
	private byte[] dataleft;
	private byte[] dataRight;
	#endregion

	#region Constructors/Disposers
	public CompositeComparisonControl()
	{
		InitializeComponent();
		BinaryStyleComboFiller.Populate(cboStyle);
		cboStyle.SelectedIndex = 3;
	}
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}
	#endregion

	#region UI generated code
	private void InitializeComponent()
	{
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CompositeComparisonControl));
        this.cboStyle = new System.Windows.Forms.ComboBox();
        this.binaryComparison1 = new BinaryComparison();
        this.textComparison1 = new TextComparisonControl();
        this.imageComparison1 = new ImageComparisonView();
        this.SuspendLayout();
        // 
        // cboStyle
        // 
        this.cboStyle.AccessibleDescription = resources.GetString("cboStyle.AccessibleDescription");
        this.cboStyle.AccessibleName = resources.GetString("cboStyle.AccessibleName");
        this.cboStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboStyle.Anchor")));
        this.cboStyle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboStyle.BackgroundImage")));
        this.cboStyle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboStyle.Dock")));
        this.cboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboStyle.Enabled = ((bool)(resources.GetObject("cboStyle.Enabled")));
        this.cboStyle.Font = ((System.Drawing.Font)(resources.GetObject("cboStyle.Font")));
        this.cboStyle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboStyle.ImeMode")));
        this.cboStyle.IntegralHeight = ((bool)(resources.GetObject("cboStyle.IntegralHeight")));
        this.cboStyle.ItemHeight = ((int)(resources.GetObject("cboStyle.ItemHeight")));
        this.cboStyle.Location = ((System.Drawing.Point)(resources.GetObject("cboStyle.Location")));
        this.cboStyle.MaxDropDownItems = ((int)(resources.GetObject("cboStyle.MaxDropDownItems")));
        this.cboStyle.MaxLength = ((int)(resources.GetObject("cboStyle.MaxLength")));
        this.cboStyle.Name = "cboStyle";
        this.cboStyle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboStyle.RightToLeft")));
        this.cboStyle.Size = ((System.Drawing.Size)(resources.GetObject("cboStyle.Size")));
        this.cboStyle.TabIndex = ((int)(resources.GetObject("cboStyle.TabIndex")));
        this.cboStyle.Text = resources.GetString("cboStyle.Text");
        this.cboStyle.Visible = ((bool)(resources.GetObject("cboStyle.Visible")));
        this.cboStyle.SelectionChangeCommitted += new System.EventHandler(this.cboStyle_SelectionChangeCommitted);
        // 
        // binaryComparison1
        // 
        this.binaryComparison1.AccessibleDescription = resources.GetString("binaryComparison1.AccessibleDescription");
        this.binaryComparison1.AccessibleName = resources.GetString("binaryComparison1.AccessibleName");
        this.binaryComparison1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("binaryComparison1.Anchor")));
        this.binaryComparison1.AutoScroll = ((bool)(resources.GetObject("binaryComparison1.AutoScroll")));
        this.binaryComparison1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("binaryComparison1.AutoScrollMargin")));
        this.binaryComparison1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("binaryComparison1.AutoScrollMinSize")));
        this.binaryComparison1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("binaryComparison1.BackgroundImage")));
        this.binaryComparison1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("binaryComparison1.Dock")));
        this.binaryComparison1.Enabled = ((bool)(resources.GetObject("binaryComparison1.Enabled")));
        this.binaryComparison1.Font = ((System.Drawing.Font)(resources.GetObject("binaryComparison1.Font")));
        this.binaryComparison1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("binaryComparison1.ImeMode")));
        this.binaryComparison1.Location = ((System.Drawing.Point)(resources.GetObject("binaryComparison1.Location")));
        this.binaryComparison1.Name = "binaryComparison1";
        this.binaryComparison1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("binaryComparison1.RightToLeft")));
        this.binaryComparison1.Size = ((System.Drawing.Size)(resources.GetObject("binaryComparison1.Size")));
        this.binaryComparison1.TabIndex = ((int)(resources.GetObject("binaryComparison1.TabIndex")));
        this.binaryComparison1.Visible = ((bool)(resources.GetObject("binaryComparison1.Visible")));
        // 
        // textComparison1
        // 
        this.textComparison1.AccessibleDescription = resources.GetString("textComparison1.AccessibleDescription");
        this.textComparison1.AccessibleName = resources.GetString("textComparison1.AccessibleName");
        this.textComparison1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textComparison1.Anchor")));
        this.textComparison1.AutoScroll = ((bool)(resources.GetObject("textComparison1.AutoScroll")));
        this.textComparison1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("textComparison1.AutoScrollMargin")));
        this.textComparison1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("textComparison1.AutoScrollMinSize")));
        this.textComparison1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textComparison1.BackgroundImage")));
        this.textComparison1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textComparison1.Dock")));
        this.textComparison1.Enabled = ((bool)(resources.GetObject("textComparison1.Enabled")));
        this.textComparison1.Font = ((System.Drawing.Font)(resources.GetObject("textComparison1.Font")));
        this.textComparison1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textComparison1.ImeMode")));
        this.textComparison1.Location = ((System.Drawing.Point)(resources.GetObject("textComparison1.Location")));
        this.textComparison1.Name = "textComparison1";
        this.textComparison1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textComparison1.RightToLeft")));
        this.textComparison1.Size = ((System.Drawing.Size)(resources.GetObject("textComparison1.Size")));
        this.textComparison1.TabIndex = ((int)(resources.GetObject("textComparison1.TabIndex")));
        this.textComparison1.Visible = ((bool)(resources.GetObject("textComparison1.Visible")));
        // 
        // imageComparison1
        // 
        this.imageComparison1.AccessibleDescription = resources.GetString("imageComparison1.AccessibleDescription");
        this.imageComparison1.AccessibleName = resources.GetString("imageComparison1.AccessibleName");
        this.imageComparison1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("imageComparison1.Anchor")));
        this.imageComparison1.AutoScroll = ((bool)(resources.GetObject("imageComparison1.AutoScroll")));
        this.imageComparison1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("imageComparison1.AutoScrollMargin")));
        this.imageComparison1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("imageComparison1.AutoScrollMinSize")));
        this.imageComparison1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("imageComparison1.BackgroundImage")));
        this.imageComparison1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("imageComparison1.Dock")));
        this.imageComparison1.Enabled = ((bool)(resources.GetObject("imageComparison1.Enabled")));
        this.imageComparison1.Font = ((System.Drawing.Font)(resources.GetObject("imageComparison1.Font")));
        this.imageComparison1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("imageComparison1.ImeMode")));
        this.imageComparison1.Location = ((System.Drawing.Point)(resources.GetObject("imageComparison1.Location")));
        this.imageComparison1.Name = "imageComparison1";
        this.imageComparison1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("imageComparison1.RightToLeft")));
        this.imageComparison1.Size = ((System.Drawing.Size)(resources.GetObject("imageComparison1.Size")));
        this.imageComparison1.TabIndex = ((int)(resources.GetObject("imageComparison1.TabIndex")));
        this.imageComparison1.Visible = ((bool)(resources.GetObject("imageComparison1.Visible")));
        // 
        // CompositeComparison
        // 
        this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        this.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
        this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
        this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.Controls.Add(this.imageComparison1);
        this.Controls.Add(this.textComparison1);
        this.Controls.Add(this.binaryComparison1);
        this.Controls.Add(this.cboStyle);
        this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
        this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
        this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
        this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
        this.Name = "CompositeComparison";
        this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
        this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
        this.ResumeLayout(false);

    }
	#endregion

	/// <summary>
	/// Both streams are read completely and kept, so switching styles later never reads them again.
	/// </summary>
	public void SetStreams(Stream left, Stream right)
	{
		dataleft = left==null ? new byte[0] : StreamHelpers.ReadAllBytes( left );
		dataRight = right==null ? new byte[0] : StreamHelpers.ReadAllBytes( right );
		DisplayInSelectedStyle();
	}
	private void DisplayBinary()
	{
		binaryComparison1.Compare( dataleft, dataRight);
		this.binaryComparison1.Visible = true;
		this.imageComparison1.Visible = false;
		this.textComparison1.Visible = false;
		SelectStyle(4);
		this.Refresh();
	}
	/// <summary>
	/// The image view is shown even if loading fails; only the return value reports whether it
	/// worked.
	/// </summary>
	private bool DisplayImage()
	{
		bool success = this.imageComparison1.LoadImages(dataleft, dataRight);
		this.binaryComparison1.Visible = false;
		this.imageComparison1.Visible = true;
		this.textComparison1.Visible = false;
		SelectStyle(5);
		this.Refresh();
		return success;
	}

	private void cboStyle_SelectionChangeCommitted(object sender, System.EventArgs e)
	{
		BinaryStyle style = ((StyleItem)(cboStyle.SelectedItem)).Style;
		Display(style);
	}
}
