/*
 * Shows a fixed 16x16 clickable help icon in Windows Forms and opens an InteractiveHelpForm next
 * to it. The help content comes from a resource string named by ResourceName, or else from
 * HelpText, which LoadHelpFile can fill from a file beside the entry assembly. Normal, hot and
 * disabled images are all derived from one base image, and the one drawn follows hover and enabled
 * state. A click, Enter or Space creates or reuses a single help form, copies colours, size, font,
 * title and text into it, and positions it with PlaceForm. When the form closes, its size is kept
 * for the next opening, and FormOpened and FormClosed bracket this lifecycle.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using System.Reflection;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.Utils;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Properties;
using ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp;

namespace ZalriLio.SQLPrompt.CommonUI.External.SharedControls.Controls.InteractiveHelp
{
    /// <summary>
    /// Anchor class for use with Help Forms. Place on main form to provide interactive help file.
    /// </summary>
    public class InteractiveHelpAnchor : UserControl
    {
        /// <summary>
        /// The default help form size is 300 by 400; keep it in step with the "300, 400"
        /// DefaultValue on FormSize, which the designer compares against when deciding whether to
        /// serialize it.
        /// </summary>
        internal const int DefaultHeight = 400;
        internal const int DefaultWidth = 300;
        private string _helpTitle = string.Empty;
        private string _helpText = "";
        private InteractiveHelpForm _helpForm = null;
        private DisplayFormat _displayFormat = DisplayFormat.Auto;
        private Color _formTitleColor = SystemColors.ActiveCaptionText;
        private Color _formBackgroundColor = SystemColors.Info;
        protected Size _formSize;
        private string _resourceName;
        private string _lastExceptionMessage;

        private bool _mouseOverControl = false;
        /// <summary>
        /// True only when a caller supplied the image through HelpImage; while false the built-in
        /// question-mark image is in use and the HelpImage getter reports null.
        /// </summary>
        private bool _imageSet;


        public delegate System.Resources.ResourceManager GetResourceManagerDelegate();
        /// <summary>
        /// Static, so it is shared by every anchor; GetHelpText consults it only when this
        /// instance's GetLocalResourceManager is null.
        /// </summary>
        public static GetResourceManagerDelegate GetResourceManager; // set this to return the Resource Manager that contains the help entries
        public GetResourceManagerDelegate GetLocalResourceManager;  // Use this if the usage of the anchor is local to the target assembly
        /// <summary>
        /// Built lazily by the first anchor that needs it, from that anchor's GetAssembly, then
        /// reused by every anchor that has neither delegate set.
        /// </summary>
        private static System.Resources.ResourceManager s_GlobalResourceManager;

        public InteractiveHelpAnchor()
        {
            _formSize = new Size(DefaultWidth, DefaultHeight);
            // Assigning null installs the default icon and builds its hot and disabled variants,
            // so OnPaint has images before any caller sets one.
            this.HelpImage = null;

            InitializeComponent();
        }

        [DllImport("User32.dll")]
        static extern short GetAsyncKeyState(Keys vKey);

        /// <summary>
        /// Gets or sets the Size for the Interactive Help Form.
        /// It will extract the size from the HTML if the Help is given in HTML Format.
        /// </summary>
        [Category("Help Form")]
        [Description("When using HTML the size can be extracted from the HTML via the body tag.")]
        [DefaultValue(typeof(Size), "300, 400")]
        public Size FormSize
        {
            get { return _formSize; }
            set { _formSize = value; }
        }

        /// <summary>
        /// Gets or sets the Title of the Interactive Help Form
        /// It will extract the title from the HTML if the Help is given in HTML Format.
        /// </summary>
        [Category("Help Form")]
        [Description("When using HTML the title will be extracted from the HTML given if this is empty.")]
        [DefaultValue("")]
        public string HelpTitle
        {
            get { return _helpTitle; }
            set { _helpTitle = value; }
        }

        /// <summary>
        /// Gets or sets the help text to be displayed in the interactive help form
        /// </summary>
        [Category("Help Form")]
        [DefaultValue("")]
        [Localizable(true)]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        /// <summary>
        /// Any exception that has occurred while opening the help form will be in here.
        /// </summary>
        public string LastExceptionMessage
        {
            get { return _lastExceptionMessage; }
        }

        /// <summary>
        /// The display format of the Interactive Help From. When using Auto the Help Form will Auto detect the format.
        /// </summary>
        [Category("Help Form")]
        [DefaultValue(DisplayFormat.Auto)]
        public DisplayFormat DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value; }
        }

        /// <summary>
        /// Sets the Title Color of the Interactive Help Form to simulate tooltips
        /// </summary>
        [Category("Help Form")]
        [DefaultValue(typeof(Color), "ActiveCaptionText")]
        public Color FormTitleColor
        {
            get { return _formTitleColor; }
            set { _formTitleColor = value; }
        }

        /// <summary>
        /// Sets the color of the Body of the Interactive Help Form. Can be used to simulate tooltips.
        /// </summary>
        [Category("Help Form")]
        [DefaultValue(typeof(Color), "Info")]
        public Color FormBackgroundColor
        {
            get { return _formBackgroundColor; }
            set { _formBackgroundColor = value; }
        }

        private bool MouseOverControl
        {
            get { return _mouseOverControl; }
            set
            {
                // Invalidating only on a real change avoids repaints on repeated events; each
                // repaint swaps between the hot and normal image.
                if (_mouseOverControl != value)
                {
                    _mouseOverControl = value;
                    this.Invalidate();
                }
            }
        }

        #region GDI+ Drawing

        protected override void OnChangeUICues(UICuesEventArgs e)
        {
            base.OnChangeUICues(e);
            this.Invalidate();
        }

        /// <summary>
        /// Focus changes and UI cue changes repaint so OnPaint can add or remove the focus
        /// rectangle.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The image is stretched to the client area, which the designer settings pin to 16x16.
            e.Graphics.DrawImage(this.CurrentHelpImage, this.ClientRectangle);

            if (this.ShowFocusCues && this.Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, this.ClientRectangle);
            }
        }

        private Image CurrentHelpImage
        {
            get
            {
                // Disabled state wins over hover, so a disabled anchor stays grey even under the
                // mouse.
                Image result = _helpImageDisabled;
                if (this.Enabled)
                {
                    result = this.MouseOverControl ? _helpImageHot : _helpImage;
                }
                return result;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.MouseOverControl = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.MouseOverControl = false;
        }

        [Category("Images")]
        [DefaultValue(typeof(Image), null)]
        public Image HelpImage
        {
            get
            {
                if (!_imageSet)
                    return null;
                else
                    return _helpImage;
            }
            set
            {
                // The derived images are owned here and always released; the base image is
                // released only when it was the built-in default, so an image handed in by the
                // caller is not disposed on replacement.
                if (_helpImageDisabled != null) _helpImageDisabled.Dispose();
                if (_helpImageHot != null) _helpImageHot.Dispose();
                if (!_imageSet && _helpImage != null) _helpImage.Dispose();
                if (value == null)
                {
                    _imageSet = false;
                    _helpImage = Resources.QuestionMark16;
                }
                else
                {
                    _imageSet = true;
                    _helpImage = value;
                }
                this.Invalidate();
                // Hot and disabled images are regenerated from the new base image, which is why
                // the obsolete setters below ignore their values.
                _helpImageDisabled = _helpImage.CreateImageWithAttribute(ImageUtils.DisabledImageAttributes);
                _helpImageHot = _helpImage.CreateImageWithAttribute(ImageUtils.HotImageAttributes);
            }
        }

        [Category("Images")]
        [DefaultValue(typeof(Image), null)]
        [Obsolete("No longer necessary, disabled image is calculated from main image")]
        [Browsable(false)]
        public Image HelpImageHot
        {
            get
            {
                if (!_imageSet)
                    return null;
                else
                    return _helpImageHot;
            }
            // Assignments are ignored; the getter returns the image derived from HelpImage.
            set
            {
                // Not used
            }
        }

        [Category("Images")]
        [Obsolete("No longer necessary, disabled image is calculated from main image")]
        [DefaultValue(typeof(Image), null)]
        [Browsable(false)]
        public Image HelpImageDisabled
        {
            get
            {
                if (!_imageSet)
                    return null;
                else
                    return _helpImageDisabled;
            }
            set
            {
                // Not used
            }
        }

        [Category("Help Form")]
        [DefaultValue((string)null)]
        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }

        /// <summary>
        /// Virtual so a subclass can point the default resource lookup at another assembly;
        /// Assembly.GetEntryAssembly returns null when the process was started from unmanaged code,
        /// and GetHelpText's catch then reports the failure.
        /// </summary>
        protected virtual Assembly GetAssembly()
        {
            return Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// Precedence: with ResourceName set, the string comes from a resource manager and HelpText
        /// is ignored; with ResourceName null, HelpText is returned as is.
        /// </summary>
        private string GetHelpText()
        {
            string result = null;
            if (_resourceName != null)
            {
                try
                {
                    System.Resources.ResourceManager resourceManager;
                    if (GetResourceManager == null && GetLocalResourceManager == null)
                    {
                        if (s_GlobalResourceManager == null)
                        {
                            var assemblyOfAnchoringAssembly = GetAssembly();
                            // For an entry assembly named "App" the base name is
                            // "App.Properties.Resources", the name used by the standard generated
                            // Resources class.
                            s_GlobalResourceManager = new System.Resources.ResourceManager(assemblyOfAnchoringAssembly.GetName().Name + ".Properties.Resources", assemblyOfAnchoringAssembly);
                        }
                        resourceManager = s_GlobalResourceManager;
                    }
                    else
                    {
                        // A per-instance local manager wins over the static one when both are set.
                        resourceManager = (GetLocalResourceManager ?? GetResourceManager)();
                    }
                    result = resourceManager.GetString(_resourceName);
                }
                catch (Exception ex)
                {
                    ErrorReporter.SendErrorWithoutRateLimit("Help not found: " + _resourceName, ex);
                }

                // A missing or empty resource still yields visible text: ResourceName "Foo" with
                // no entry gives "Help not found: Foo" rather than an empty form.
                if (string.IsNullOrEmpty(result))
                {
                    result = "Help not found: " + _resourceName;
                }
            }

            return result ?? _helpText;
        }

        /// <summary>
        /// Reads the whole file, resolved against the entry assembly's directory, into HelpText and
        /// clears the title; if there is no entry assembly, nothing changes.
        /// </summary>
        public void LoadHelpFile(string fileName)
        {
            ErrorReporter.Do(() =>
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    string fullPath = null;
                    try
                    {
                        fullPath = Path.Combine(Path.GetDirectoryName(entryAssembly.Location), fileName);
                        using (StreamReader sr = new StreamReader(fullPath))
                        {
                            this.HelpTitle = string.Empty;
                            this.HelpText = sr.ReadToEnd();

                            // The high bit 0x8000 of GetAsyncKeyState is set while the key is
                            // held, so holding Ctrl+Shift during loading makes the title show the
                            // file name.
                            if (((GetAsyncKeyState(Keys.ControlKey) & 0x8000) == 0x8000) && ((GetAsyncKeyState(Keys.ShiftKey) & 0x8000) == 0x8000))
                                this.HelpTitle = fileName;
                        }
                    }
                    catch (PathTooLongException)
                    {
                        // On failure the error itself becomes plain-text help, with a matching
                        // title, before the exception is rethrown to the ErrorReporter.Do wrapper.
                        this.DisplayFormat = DisplayFormat.Text;
                        this.HelpText = string.Format("Path {0} is too long", entryAssembly.Location);
                        this.HelpTitle = "Path Too Long Error";
                        throw;
                    }
                    catch (Exception ex)
                    {
                        this.DisplayFormat = DisplayFormat.Text;
                        this.HelpText = string.Format("No Help File:'{0}', Error {1} ", fullPath, ex);
                        this.HelpTitle = ex.Message;
                        throw;
                    }
                }
            });
        }

        protected virtual void ShowInteractiveHelpForm()
        {
            // A new form is built when none exists or the old one was disposed, and the Closed
            // handler is attached once for each new form.
            if (_helpForm == null || _helpForm.IsDisposed)
            {
                _helpForm = new InteractiveHelpForm();
                _helpForm.Closed += HelpForm_Closed;
            }
            // While the form is already showing, nothing is reapplied, so repeated clicks do not
            // reset its content or position.
            if (!_helpForm.Visible)
            {
                _helpForm.FormBackgroundColor = _formBackgroundColor;
                _helpForm.FormTitleColor = _formTitleColor;
                _helpForm.Size = _formSize;
                _helpForm.Font = this.Font;
                _helpForm.HelpImage = _helpImage;
                var helpText = this.GetHelpText();
                switch (_displayFormat)
                {
                    case DisplayFormat.Auto:
                        // Auto detection: text starting "{\rtf1..." goes to Rtf, text containing
                        // the lowercase "<html" goes to Html, and anything else is shown as plain
                        // text.
                        if (helpText.StartsWith(@"{\rtf"))
                            _helpForm.Rtf = helpText;
                        else if (helpText.Contains("<html"))
                            _helpForm.Html = helpText;
                        else
                            _helpForm.HelpText = helpText;
                        break;
                    case DisplayFormat.HTML:
                        _helpForm.Html = helpText;
                        break;
                    case DisplayFormat.Text:
                        _helpForm.HelpText = helpText;
                        break;
                    case DisplayFormat.RTF:
                        _helpForm.Rtf = helpText;
                        break;                    
                }
                // Placement reads the form's Size after the content has been assigned, so it uses
                // whatever size the form has at that moment.
                _helpForm.Location = PlaceForm(_helpForm.Size);
                _helpForm.Title = this.HelpTitle;
                if (FormOpened != null)
                    FormOpened(this, new EventArgs());
                Invalidate();

                _helpForm.Show(this.ParentForm);
                // Read after Show so errors raised while the content is displayed are exposed
                // through LastExceptionMessage.
                _lastExceptionMessage = _helpForm.LastExceptionMessage;
            }
        }

        private void HelpForm_Closed(object sender, EventArgs e)
        {
            if (_helpForm == null)
            {
                return;
            }
            // Keeping the closed form's size means a user's resize carries over to the next
            // opening.
            this._formSize = _helpForm.Size;
            if (FormClosed != null)
                FormClosed(sender, new EventArgs());
            // Cleared so the next ShowInteractiveHelpForm builds a fresh form.
            _helpForm = null;
            Invalidate();
        }

        /// <summary>
        /// Example: working area 1920x1080 with 17-pixel scrollbars gives right 1903 and bottom
        /// 1063; a control at (1890,100) becomes (1890,95)-(1906,111) after the offset; a 300x400
        /// form starting at X 1906 would end at 2206, so X becomes 1603 and Y becomes 95+16+5=116,
        /// just below the control; its bottom of 516 fits, so (1603,116) is returned.
        /// </summary>
        protected Point PlaceForm(Size sz)
        {
            // Try to expand
            Rectangle rcParent = RectangleToScreen(this.ClientRectangle);
            // Lifting the reference rectangle 5 pixels puts the form's top slightly above the icon
            // when the form opens to its right.
            rcParent.Offset(0, -5);
            Rectangle rcScreen = Screen.GetWorkingArea(this);
            // Shrinking the working area by scrollbar sizes keeps a margin from the right and
            // bottom screen edges.
            rcScreen.Width -= SystemInformation.VerticalScrollBarWidth;
            rcScreen.Height -= SystemInformation.HorizontalScrollBarHeight;

            Rectangle rcNewControl = new Rectangle(rcParent.Right, rcParent.Top, sz.Width, sz.Height);

            // Try going right to left
            if (rcNewControl.Right >= rcScreen.Right)
            {
                rcNewControl.X = rcScreen.Right - sz.Width;
                // Subtracting -5 adds 5, undoing the earlier offset so the form starts at the
                // icon's real bottom.
                rcNewControl.Y += rcParent.Height - -5;
            }

            // Try going below
            if (rcNewControl.Bottom >= rcScreen.Bottom)
            {
                rcNewControl.Y = rcScreen.Bottom - sz.Height;
                // If pulling the form up onto the screen would make it cover the icon while it is
                // flush right, it is moved to sit above the icon instead.
                if (rcNewControl.Top < rcParent.Bottom && rcNewControl.Right == rcScreen.Right)
                {
                    rcNewControl.Y = rcParent.Top - sz.Height;
                }
            }

            // Final clamp so the title bar never lands above the working area, even if that means
            // covering the icon.
            if (rcNewControl.Top < rcScreen.Top)
            {
                rcNewControl.Y = rcScreen.Top;
            }

            return rcNewControl.Location;
        }

        protected override void Dispose(bool disposing)
        {
            // Clean up any resources being used.
            if (disposing)
            {
                // Releases the designer container (and its image list) together with all three
                // images.
                if (components != null) components.Dispose();
                if (_helpImage != null) _helpImage.Dispose();
                if (_helpImageDisabled != null) _helpImageDisabled.Dispose();
                if (_helpImageHot != null) _helpImageHot.Dispose();
                components = null;
                _helpImage = null;
                _helpImageDisabled = null;
                _helpImageHot = null;
            }

            base.Dispose(disposing);
        }

        private Image _helpImage = null;

        private Image _helpImageHot = null;

        private Image _helpImageDisabled = null;

        /// <summary>
        /// Opens only when the pointer is tracked as inside the control, as set by OnMouseEnter and
        /// OnMouseLeave.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (this.MouseOverControl)
                ShowInteractiveHelpForm();
        }

        /// <summary>
        /// Not calling the base means KeyDown handlers attached to this control are never raised.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifiers, so only a bare Enter or Space matches; returning true
            // marks the key as handled.
            if (keyData == Keys.Enter || keyData == Keys.Space)
            {
                ShowInteractiveHelpForm();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>
        /// Raised with the help form as sender, before the anchor drops its reference.
        /// </summary>
        [Category("Help Form")]
        public event EventHandler FormClosed;

        /// <summary>
        /// Raised with the anchor as sender after the content and position are set, before the form
        /// is shown.
        /// </summary>
        [Category("Help Form")]
        public event EventHandler FormOpened;



        #endregion GDI+ Drawing Code here.

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InteractiveHelpAnchor));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "QuestionMark16.png");
            this.imageList.Images.SetKeyName(1, "QuestionMarkHot16.png");
            // 
            // InteractiveHelpAnchor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(16, 16);
            this.MinimumSize = new System.Drawing.Size(16, 16);
            this.Name = "InteractiveHelpAnchor";
            this.Size = new System.Drawing.Size(16, 16);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer container that owns the image list and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ImageList imageList;
        #endregion
    }
}
