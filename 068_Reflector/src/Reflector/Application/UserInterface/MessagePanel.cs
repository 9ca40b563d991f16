/*
 * Shows an optional picture next to a message label, with an optional link label under the text,
 * and keeps the group centred in the control. Each appearance property hands its value to one
 * child control and then calls AdjustLayout. AdjustLayout also runs from the constructor and from
 * Layout events aimed at the panel itself, so the children are repositioned after every change.
 * Clicking the link raises ActionClicked with the panel as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Reflector.Application.UserInterface;

namespace Reflector.Application.UserInterface {
  public class MessagePanel : UserControl {
    public MessagePanel() {
      InitializeComponent();
      AdjustLayout();
    }

    [Description("Font in which message should appear.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Appearance")]
    public Font MessageFont {
      get {
        return m_MessageTextLabel.Font;
      }
      set {
        m_MessageTextLabel.Font = value;
        AdjustLayout();
      }
    }

    [Description("Horizontal alignment of text.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Category("Appearance")]
    [Browsable(true)]
    public ContentAlignment TextHAlign {
      get {
        return m_MessageTextLabel.TextAlign;
      }
      set {
        m_MessageTextLabel.TextAlign = value;
        AdjustLayout();
      }
    }

    [Description("Auto-size mode for text.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Appearance")]
    public bool TextAutoSizeMode {
      get {
        return m_MessageTextLabel.AutoSize;
      }
      set {
        m_MessageTextLabel.AutoSize = value;
        AdjustLayout();
      }
    }

    [Description("Width of text label - depending on auto-size mode this can be ignored.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Category("Appearance")]
    [Browsable(true)]
    public int TextLabelWidth {
      get {
        return m_MessageTextLabel.Width;
      }
      set {
        m_MessageTextLabel.Width = value;
        AdjustLayout();
      }
    }

    [Description("Image to display with message - set to null for no image.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Appearance")]
    public Image MessageImage {
      get {
        return m_PictureBox.Image;
      }
      set {
        m_PictureBox.Image = value;
        AdjustLayout();
      }
    }

    [Description("Message text to display in panel - set to null, or empty string, for no text.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Appearance")]
    public string MessageText {
      get {
        return m_MessageTextLabel.Text;
      }
      set {
        m_MessageTextLabel.Text = value;
        AdjustLayout();
      }
    }

    [Description("The text to display in the action link for this panel, or an empty string if this panel should have no action.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Appearance")]
    public string ActionText {
      get {
        return m_ActionLabel.Text;
      }
      set {
        m_ActionLabel.Text = value;
        // Visibility follows the text: null or empty hides the link, and AdjustLayout then counts
        // it as zero-sized.
        m_ActionLabel.Visible = !string.IsNullOrEmpty(value);
        AdjustLayout();
      }
    }

    [Description("Event fired when the user clicks on the action link.")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Category("Action")]
    public event EventHandler ActionClicked;

    /// <summary>
    /// Hooked to the link's LinkClicked event in InitializeComponent. The link-specific arguments
    /// are dropped, and listeners receive the panel and EventArgs.Empty.
    /// </summary>
    private void PerformAction(object sender, LinkLabelLinkClickedEventArgs e) {
      if (ActionClicked != null) ActionClicked(this, EventArgs.Empty);
    }

    /// <summary>
    /// Centres bounds horizontally within this control's Bounds, which are in parent coordinates.
    /// It then shifts left by half the image width when there is both an image and text. For
    /// example, a Bounds X of 0 and width of 561 with a 435-wide rect gives X 63, or 39 with a
    /// 48-wide image.
    /// </summary>
    private void SetCenterLocatedBounds(ref Rectangle bounds, Image image) {
      Rectangle r = this.Bounds;
      bounds.X = r.X + (r.Width - bounds.Width) / 2;
      if (image != null && !string.IsNullOrEmpty(MessageText)) bounds.X -= image.Width / 2;
    }

    /// <summary>
    /// Treats the picture and a text column (label above link) as one block centred in the client
    /// area. With the designer sizes (client 561x283, image 48x48, label 435x52, link hidden), the
    /// total is 483x52 and leftPos is 280-241=39. The picture then lands at (39,117), the label at
    /// (87,115) and the link at (87,167).
    /// </summary>
    private void AdjustLayout() {
      Rectangle bounds = this.ClientRectangle;
      Rectangle pictureBoxBounds = m_PictureBox.Bounds;
      Rectangle labelBounds = m_MessageTextLabel.Bounds;
      Rectangle actionLabelBounds = m_ActionLabel.Visible ? m_ActionLabel.Bounds : new Rectangle(0, 0, 0, 0);

      // With no image the picture box shrinks to 1x1, so the text column is offset by only one
      // pixel.
      if (m_PictureBox.Image == null) pictureBoxBounds.Size = new Size(1, 1);
      else pictureBoxBounds.Size = m_PictureBox.Image.Size;

      int totalWidth = pictureBoxBounds.Width + Math.Max(labelBounds.Width, actionLabelBounds.Width);
      int totalHeight = Math.Max(pictureBoxBounds.Height, labelBounds.Height + actionLabelBounds.Height);

      int leftPos = bounds.X + bounds.Width / 2 - totalWidth / 2;
      int baseline = bounds.Y + bounds.Height / 2;

      pictureBoxBounds.Location = new Point(leftPos, baseline - pictureBoxBounds.Height / 2);
      labelBounds.Location = new Point(leftPos + pictureBoxBounds.Width, baseline - totalHeight / 2);
      actionLabelBounds.Location = new Point(leftPos + pictureBoxBounds.Width, baseline - totalHeight / 2 + labelBounds.Height);

      // Only the picture box is resized; both labels keep their own sizes and are only moved.
      m_PictureBox.Bounds = pictureBoxBounds;
      m_MessageTextLabel.Location = labelBounds.Location;

      m_ActionLabel.Location = actionLabelBounds.Location;
    }

    /// <summary>
    /// Layouts caused by child controls are ignored; only a layout whose affected control is the
    /// panel reruns the calculation.
    /// </summary>
    private void AdjustLayout(object sender, LayoutEventArgs e) {
      if (e.AffectedControl == this) AdjustLayout();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagePanel));
      this.m_MessageTextLabel = new System.Windows.Forms.Label();
      this.m_ActionLabel = new System.Windows.Forms.LinkLabel();
      this.m_PictureBox = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
      this.SuspendLayout();
      //
      // m_MessageTextLabel
      //
      this.m_MessageTextLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_MessageTextLabel.Location = new System.Drawing.Point(109, 80);
      this.m_MessageTextLabel.Margin = new System.Windows.Forms.Padding(16, 0, 16, 0);
      this.m_MessageTextLabel.Name = "m_MessageTextLabel";
      this.m_MessageTextLabel.Padding = new System.Windows.Forms.Padding(16, 0, 16, 0);
      this.m_MessageTextLabel.Size = new System.Drawing.Size(435, 52);
      this.m_MessageTextLabel.TabIndex = 0;
      this.m_MessageTextLabel.Text = "label";
      this.m_MessageTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      //
      // m_ActionLabel
      //
      this.m_ActionLabel.AutoSize = true;
      this.m_ActionLabel.LinkColor = System.Drawing.SystemColors.HotTrack;
      this.m_ActionLabel.Location = new System.Drawing.Point(142, 149);
      this.m_ActionLabel.Name = "m_ActionLabel";
      this.m_ActionLabel.Size = new System.Drawing.Size(0, 13);
      this.m_ActionLabel.TabIndex = 1;
      this.m_ActionLabel.Visible = false;
      this.m_ActionLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PerformAction);
      //
      // m_PictureBox
      //
      this.m_PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.Image")));
      this.m_PictureBox.Location = new System.Drawing.Point(56, 80);
      this.m_PictureBox.Name = "m_PictureBox";
      this.m_PictureBox.Size = new System.Drawing.Size(48, 48);
      this.m_PictureBox.TabIndex = 2;
      this.m_PictureBox.TabStop = false;
      //
      // ProjectWelcomePanel
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.m_PictureBox);
      this.Controls.Add(this.m_ActionLabel);
      this.Controls.Add(this.m_MessageTextLabel);
      this.Name = "ProjectWelcomePanel";
      this.Size = new System.Drawing.Size(561, 283);
      this.Layout += new LayoutEventHandler(AdjustLayout);
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label m_MessageTextLabel;
    private System.Windows.Forms.LinkLabel m_ActionLabel;
    private System.Windows.Forms.PictureBox m_PictureBox;
  }
}
