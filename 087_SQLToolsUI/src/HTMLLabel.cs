using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Security.Permissions;

/// <summary>
/// User control that renders marked-up text through an inner HtmlTextLabel, inside a panel whose
/// padding provides the margin.
/// </summary>
internal class HtmlLabel : UserControl
{
	private HtmlTextLabel m_InnerLabel;
	private System.Windows.Forms.Panel panel1;
	private System.ComponentModel.Container components = null;

	public HtmlLabel()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();

		SetStyle(ControlStyles.DoubleBuffer, true);
		SetStyle(ControlStyles.SupportsTransparentBackColor, true);

		SetupStyles();

	}

	/// <summary>
	/// Gets or sets the Padding.All 
	/// </summary>
	public int LabelPadding
	{
		// One value is applied to all four sides. Reading it through All returns that shared
		// value.
		get { return this.panel1.DockPadding.All; }
		set { this.panel1.DockPadding.All = value; }
	}

	/// <summary>
	/// Gets or sets the text alignment.
	/// </summary>
	public HorizontalAlignment Alignment
	{
		get { return m_InnerLabel.Alignment; }
		set { m_InnerLabel.Alignment = value; }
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

	/// <summary>
	/// Gets or sets the Text
	/// </summary>
	public override string Text
	{
		get { return m_InnerLabel.Text; }
		set { m_InnerLabel.Text = value; }
	}
	#region Style Sheet


	/// <summary>
	/// Replaces any style list the inner label had with four named styles: b, center, right and
	/// red. The markup in Text refers to these names.
	/// </summary>
	private void SetupStyles()
	{
		m_InnerLabel.Styles = new System.Collections.Generic.List<HtmlSegment>();

		HtmlSegment style = new HtmlSegment();
		style.Name = "b"; // Define style for <b> and <bold>
		// Align 0 is used for the left-aligned styles, 2 for center and 3 for right.
		style.Align = 0;
		style.FontStyle = FontStyle.Bold; 
		// A null Font leaves the font to the label; only FontStyle or Color is overridden.
		style.Font = null;


		HtmlSegment style2 = new HtmlSegment(); 
		style2.Name = "center";
		style2.Align=2;
		style2.FontStyle=FontStyle.Regular;
		style2.Font=null;


		HtmlSegment style3 = new HtmlSegment();
		style3.Name = "right";
		style3.Align=3;
		style3.FontStyle=FontStyle.Regular;
		style3.Font=null;


		HtmlSegment style4 = new HtmlSegment();
		style4.Name ="red";
		style4.Font =null;
		style4.Align =0;
		style4.FontStyle =FontStyle.Regular;
		style4.Color = Color.Red;




		m_InnerLabel.Styles.Add(style);
		m_InnerLabel.Styles.Add(style2);
		m_InnerLabel.Styles.Add(style3);
		m_InnerLabel.Styles.Add(style4);

	}
	#endregion

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_InnerLabel = new HtmlTextLabel();
		this.panel1 = new System.Windows.Forms.Panel();
		this.panel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_InnerLabel
		// 
		this.m_InnerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_InnerLabel.Styles = null;
		this.m_InnerLabel.Location = new System.Drawing.Point(0, 0);
		this.m_InnerLabel.Name = "m_InnerLabel";
		this.m_InnerLabel.Size = new System.Drawing.Size(480, 296);
		this.m_InnerLabel.TabIndex = 0;
		this.m_InnerLabel.Alignment = HorizontalAlignment.Left;

		this.panel1.Controls.Add(this.m_InnerLabel);
		this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panel1.Location = new System.Drawing.Point(0, 0);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(480, 296);
		this.panel1.TabIndex = 1;

		// 
		// HTMLLabel
		// 
		
		this.Controls.Add(this.panel1);
		this.Name = "HTMLLabel";
		this.Size = new System.Drawing.Size(480, 296);
		this.panel1.ResumeLayout (false);
		this.ResumeLayout(false);

	}
	#endregion
}
