using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RichTextFormatting;

/// <summary>
/// This is basically a read-only richtext box, but using the base Label as a native, 
/// transparent fallback to still support standard label behavior in a WinForms-compatible way. 
/// When users tab over the control, it will now (properly) get focus, and clicking on the text 
/// directly (outside of a link) will pass the focus on.
/// </summary>
internal partial class HtmlTextLabel : UserControl
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private TransparentRichTextBox m_InnerTransparentRTFBox;
    private Label m_TransparentLabel;
    private List<HtmlSegment> m_Formats;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    private string m_Text = "";
    private bool m_DirtyText = false;
    private HorizontalAlignment m_HorizontalAlignment;

    public HtmlTextLabel()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.m_InnerTransparentRTFBox = new TransparentRichTextBox();
        this.m_TransparentLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // m_InnerTransparentRTFBox
        // 
        this.m_InnerTransparentRTFBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_InnerTransparentRTFBox.Location = new System.Drawing.Point(0, 0);
        this.m_InnerTransparentRTFBox.Name = "m_InnerTransparentRTFBox";
        this.m_InnerTransparentRTFBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
        this.m_InnerTransparentRTFBox.Size = new System.Drawing.Size(150, 150);
        this.m_InnerTransparentRTFBox.TabIndex = 0;
        this.m_InnerTransparentRTFBox.Text = "";
        this.m_InnerTransparentRTFBox.Enter += new System.EventHandler(this.m_InnerTransparentRTFBox_Enter);
        this.m_InnerTransparentRTFBox.VisibleChanged += InnerTransparentRTFBox_VisibleChanged;
        // 
        // m_TransparentLabel
        // 
        this.m_TransparentLabel.BackColor = System.Drawing.Color.Transparent;
        this.m_TransparentLabel.Location = new System.Drawing.Point(48, 128);
        this.m_TransparentLabel.Name = "m_TransparentLabel";
        this.m_TransparentLabel.TabIndex = 1;
        // 
        // formatableLabel
        // 
        this.Controls.Add(this.m_InnerTransparentRTFBox);
        this.Controls.Add(this.m_TransparentLabel);
        this.Name = "FormattableLabel";
        this.ResumeLayout(false);
    }
    #endregion
    
    private void m_InnerTransparentRTFBox_Enter(object sender, System.EventArgs e)
    {
        // Focus on our hidden label control instead, so we can keep focus while users 
        // can still interact with links in the RTF box. 
        if (GetNextControl(this, true) != null)
        {
            m_TransparentLabel.Focus();
        }
        else
        {
            // When nothing follows in the tab order, focus goes to the previous control. With
            // neither, the box keeps focus.
            Control prevCtrl = GetNextControl(this, false);
            if (prevCtrl != null) prevCtrl.Focus();
        }
    }

    /// <summary>
    /// Setting Text marks it dirty and redraws straight away. SetFormats only marks it dirty, so
    /// new formats show after the next Text change or visibility change.
    /// </summary>
    public override string Text
    {
        get { return m_Text; }
        set
        {
            m_Text = value;
            m_DirtyText = true;
            Redraw();
        }
    }

    internal struct RunInfo
    {
        public HtmlSegment Format;
        public int Start;
        public int Length;
    }

    /// <summary>
    /// Returns the first format with a matching name and throws ArgumentException if there is none.
    /// SetFormats must have been called first, because foreach over a null list throws
    /// NullReferenceException.
    /// </summary>
    private HtmlSegment GetFormat(string s)
    {
        foreach (HtmlSegment t in m_Formats)
        {
            if (t.GetName() == s)
            {
                return t;
            }
        }
        throw new ArgumentException("Could not find format " + s, "s");
    }

    public List<HtmlSegment> GetFormats()
    {
        // Returns the live list, so changes to it affect this label directly.
        return m_Formats;
    }

    public void SetFormats(List<HtmlSegment> value)
    {
        m_Formats = value;
        m_DirtyText = true;
    }

    public HorizontalAlignment GetAlignment()
    {
        return m_HorizontalAlignment;
    }

    public void SetAlignment(HorizontalAlignment value)
    {
        // Does not redraw. The new alignment only shows after the next redraw.
        m_HorizontalAlignment = value;
    }

    private void InnerTransparentRTFBox_VisibleChanged(object sender, EventArgs e)
    {
        Redraw();
    }
}
