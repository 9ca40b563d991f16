/*
 * A fixed 32×32 help icon that opens an InteractiveHelpForm beside itself when its opaque pixels
 * are clicked or Return is pressed. Hover is tracked by pixel, against the alpha of the current
 * bitmap, and switches between the normal and hover images. A focus rectangle is drawn while the
 * icon has focus, unless the system's UI cues say to hide it; overriding the cues ignores those
 * signals. The help form is created on demand, reused while open and placed to the right of the
 * icon, or to its left and clamped vertically to stay within the working area.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.ToolbeltInstallerWizard.UI.InteractiveHelp;

internal class InteractiveHelpAnchor : ControlBase
{
    /// <summary>
    /// Default 300×400; used both as the help form's size and to compute its position.
    /// </summary>
    protected Size helpSize;
    private bool hasFocus;
    /// <summary>
    /// When true, system UI cue changes are ignored, so the focus cue depends only on focus.
    /// </summary>
    private bool perFormFocus;
    private string helpHtml;
    private bool isHovering;
    private bool useUICues = true;

    public InteractiveHelpAnchor()
    {
        helpSize = new Size(300, 400);
        this.InitializeComponent();
    }

    /// <summary>
    /// Records whether the system wants focus cues shown, unless the cues are overridden.
    /// </summary>
    protected override void OnChangeUICues(UICuesEventArgs e)
    {
        base.OnChangeUICues(e);

        if (!perFormFocus)
        {
            useUICues = e.ShowFocus;
            Invalidate();
        }
    }

    protected override void OnEnter(EventArgs e)
    {
        hasFocus = true;
        base.OnEnter(e);
        Invalidate();
    }

    protected override void OnLeave(EventArgs e)
    {
        hasFocus = false;
        base.OnLeave(e);
        Invalidate();
    }

    public Size GetHelpSize()
    {
        return helpSize;
    }

    public void SetHelpSize(Size value)
    {
        helpSize = value;
    }

    #region Data Members

    /// <summary>
    /// Passed unchanged to the help form as its HelpID; -1 until set.
    /// </summary>
    private int helpId = -1;

    #endregion

    private string helpTopic = string.Empty;


    public string GetHelpTopic()
    {
        return helpTopic;
    }

    public void SetHelpTopic(string value)
    {
        helpTopic = value;
    }

    public string GetHtmlContent()
    {
        return helpHtml;
    }

    public void SetHtmlContent(string value)
    {
        helpHtml = value;
    }

    public int GetHelpId()
    {
        return helpId;
    }

    public void SetHelpId(int value)
    {
        helpId = value;
    }

    public bool GetCuesOverridden()
    {
        return perFormFocus;
    }

    /// <summary>
    /// Resets useUICues to true either way, which discards any hide-focus cue received earlier.
    /// </summary>
    public void SetCuesOverridden(bool value)
    {
        perFormFocus = value;
        useUICues = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        Point pt = this.PointToClient(MousePosition);
        // Stretches the current bitmap over the whole client area.
        e.Graphics.DrawImage(this.Image, this.ClientRectangle);
        if (ShouldShowFocusCue())
        {
            ControlPaint.DrawFocusRectangle(e.Graphics, this.ClientRectangle);
        }
    }

    protected bool ShouldShowFocusCue()
    {
        // hasFocus follows Enter and Leave, and Focused covers direct focus, so either one shows
        // the rectangle.
        return (useUICues && (hasFocus || this.Focused));
    }

    #region Hover-related members

    /// <summary>
    /// Whether the mouse pointer is currently over the opaque portion of the anchor
    /// </summary>
    public bool GetHovering()
    {
        return isHovering;
    }

    public void SetHovering(bool value)
    {
        if (isHovering != value)
        {
            isHovering = value;
            Invalidate();
        }
    }

    private Bitmap Image
    {
        get
        {
            // Chooses the bitmap by hover state. The same choice drives both drawing and the pixel
            // test in OnMouseMove.
            if (!GetHovering())
            {
                return ZalriLio.ToolbeltInstallerWizard.UI.InteractiveHelp.Resources.Help;
            }
            else
            {
                return ZalriLio.ToolbeltInstallerWizard.UI.InteractiveHelp.Resources.HelpHover;
            }
        }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // MouseMove stops firing once the pointer is outside, so hover must be cleared here.
        SetHovering(false);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        bool fIsMouseOverOpaquePart;
        // The bounds checks keep GetPixel within the bitmap. Hover counts only where the pixel's
        // alpha exceeds 50 of 255, so transparent areas of the icon do not react.
        if (0 <= e.Location.X && e.Location.X < Image.Width &&
            0 <= e.Location.Y && e.Location.Y < Image.Height &&
            Image.GetPixel(e.Location.X, e.Location.Y).A > 50)
        {
            fIsMouseOverOpaquePart = true;
        }
        else
        {
            fIsMouseOverOpaquePart = false;
        }

        SetHovering(fIsMouseOverOpaquePart);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // Opens help only when the press lands on an opaque pixel.
        if (GetHovering())
        {
            ShowInteractiveHelpForm();
        }
    }

    protected override void OnMouseHover(EventArgs e)
    {
        base.OnMouseHover(e);
    }

    #endregion

    #region Keyboard support
    /// <summary>
    /// Does not call the base method, so KeyDown listeners are never raised for this control;
    /// Return is handled in ProcessCmdKey instead.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Return opens help and is reported as handled, so dialog-key processing, such as the
        // form's accept button, does not also receive it.
        if (keyData == Keys.Return)
        {
            ShowInteractiveHelpForm();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion

    private InteractiveHelpForm interactiveHelpForm;

    /// <summary>
    /// Creates a form if there is none or the old one was disposed. An already visible form is left
    /// alone, so repeated clicks neither move nor reload it. Size, font, position and content are
    /// set fresh on each showing.
    /// </summary>
    protected virtual void ShowInteractiveHelpForm()
    {
        if (interactiveHelpForm == null  ||  interactiveHelpForm.IsDisposed)
        {
            interactiveHelpForm = new InteractiveHelpForm();
            interactiveHelpForm.Closed += new EventHandler(interactiveHelpForm_Closed);
        }

        if (!interactiveHelpForm.Visible)
        {
            interactiveHelpForm.Size = helpSize;
            interactiveHelpForm.Font = this.Font;
            interactiveHelpForm.Location = ComputeHelpLocation(helpSize);
            interactiveHelpForm.Html = GetHtmlContent();
            interactiveHelpForm.HelpID = GetHelpId();
            // Owned by the parent form, so it stays above that form.
            interactiveHelpForm.Show(this.ParentForm);
        }
    }

    /// <summary>
    /// Dropping the reference makes the next request build a new form.
    /// </summary>
    private void interactiveHelpForm_Closed(object sender, EventArgs e)
    {
        interactiveHelpForm = null;
    }

    /// <summary>
    /// Opens at the icon's adjusted right edge in screen coordinates, and flips to the left side if
    /// it would reach the working area's right edge. A bottom overflow shifts it up so its bottom
    /// meets the area's bottom. The top clamp runs last and wins: a 1200-pixel-tall form in a
    /// 1080-pixel area gets Y = -120, then 0.
    /// </summary>
    protected Point ComputeHelpLocation(Size size)
    {
        Rectangle bounds = RectangleBase.Cut(RectangleBase.Inflate(RectangleToScreen(ClientRectangle), new RectangleBase(3)), new RectangleBase(0, 3, 2, 0));
        // The working area of the screen holding this control, which excludes docked taskbars.
        Rectangle workingArea = Screen.GetWorkingArea(this);
        Rectangle inflatedBounds = new Rectangle(bounds.Right, bounds.Top, size.Width, size.Height);
        if (inflatedBounds.Right >= workingArea.Right)
        {
            inflatedBounds.X = bounds.Left - size.Width;
        }
        if (inflatedBounds.Bottom >= workingArea.Bottom)
        {
            inflatedBounds.Y = workingArea.Bottom - size.Height;
        }
        if (inflatedBounds.Top < workingArea.Top)
        {
            inflatedBounds.Y = workingArea.Top;
        }

        return inflatedBounds.Location;
    }

    #region Designer Controls
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #endregion

    #region Cleanup (Designer)
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.DoubleBuffered = true;

        this.MaximumSize = new System.Drawing.Size(32, 32);
        this.MinimumSize = new System.Drawing.Size(32, 32);
        this.Name = "InteractiveHelpAnchor";
        this.Size = new System.Drawing.Size(32, 32);

        this.ResumeLayout(false);

    }
    #endregion
}
