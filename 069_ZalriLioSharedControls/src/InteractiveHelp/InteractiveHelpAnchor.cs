/*
 * A 16×16 help button that draws a question-mark style image and, when clicked or activated with
 * Return or Space, builds an AnchorHelpRequest and opens an InteractiveHelpForm owned by this
 * control. Help content comes from HelpText when it is non-empty. Otherwise ResourceName is looked
 * up in a help source chosen in order: the instance HelpSource, then the obsolete resource-manager
 * getters, then the static GlobalHelpSource. HelpShown is raised just before the form is shown,
 * and HelpHidden when the request reports that the form has closed. Setting HelpImage rebuilds the
 * normal, hot and disabled images that OnPaint chooses between.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.Shared.Controls.Events;

#endregion

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    /// <summary>
    /// A anchor allowing the user to request interactive help
    /// </summary>
    [ToolboxBitmap(typeof(InteractiveHelpAnchor), "InteractiveHelpAnchor.png")]
    public partial class InteractiveHelpAnchor : UserControl
    {
        /// <summary>Colors used to describe the background of a form</summary>
        public static readonly Color DefaultFormBackgroundColor = SystemColors.Info;

        /// <summary>
        /// Returns the ResourceManager that GetHelpSource wraps in a ResourceHelpSource; it is
        /// consulted only while HelpSource is null.
        /// </summary>
        [Obsolete("Use HelpSource")]
        public delegate ResourceManager ResourceManagerGetter();
        
        /// <summary>
        /// Supplies the resource manager used to locate help for this anchor.
        /// This is not used when HelpSource is not null; it takes precedence over GetResourceManager
        /// </summary>
        [Obsolete("Use HelpSource")]
        public ResourceManagerGetter GetLocalResourceManager;

        /// <summary>
        /// Static getter shared by every anchor; when both this and GetLocalResourceManager are
        /// set, GetLocalResourceManager is called instead.
        /// </summary>
        [Obsolete("Use GlobalHelpSource")]
        public static ResourceManagerGetter GetResourceManager;

        /// <summary>
        /// Created once, when the type is initialized, around DefaultHelpSource(); every anchor
        /// without its own HelpSource or getter falls back to this shared instance.
        /// </summary>
        private static readonly HelpSourceManager s_GlobalHelpSource = new HelpSourceManager(DefaultHelpSource());

        /// <summary>
        /// These two constants give FormSize its 300×400 default, matching its DefaultValue
        /// attribute.
        /// </summary>
        internal const int DefaultHeight = 400;

        internal const int DefaultWidth = 300;

        private Size m_formSize = new Size(DefaultWidth, DefaultHeight);

        private string m_helpTitle = string.Empty;

        private string m_HelpText = string.Empty;

        /// <summary>
        /// Null by default; passed as the request name only when HelpText is empty.
        /// </summary>
        private string m_ResourceName;

        /// <summary>
        /// Written by Request_ExceptionThrown and reset to null each time a help form is requested.
        /// </summary>
        private string m_LastExceptionMessage;

        private bool m_MouseOverControl;

        private DisplayFormat m_DisplayFormat = DisplayFormat.Auto;

        private Color m_formBackgroundColor = DefaultFormBackgroundColor;

        /// <summary>
        /// Holds exactly what the caller assigned, possibly null; m_HelpImageNormal holds the image
        /// actually drawn, which falls back to DefaultHelpImage.
        /// </summary>
        private Image m_HelpImage;

        private Image m_HelpImageNormal;

        /// <summary>
        /// The hot and disabled images are derived copies that this control creates, so it disposes
        /// them when HelpImage changes and in Dispose.
        /// </summary>
        private Image m_HelpImageHot;

        private Image m_HelpImageDisabled;

        private IHelpSource m_HelpSource;

        public InteractiveHelpAnchor()
        {
            // Running the HelpImage setter with null fills the normal, hot and disabled images
            // from DefaultHelpImage, so OnPaint always has an image to draw.
            HelpImage = null;
            InitializeComponent();
        }

        /// <summary>
        /// [Obsolete("Use HelpShown, which is fired at the same time but has a different sender.", true)]
        ///  The FormOpened event is fired when the form is being opened.
        /// </summary>
        [Category("Help Form")]
        [Browsable(false)]
        [Obsolete("Use HelpShown, which is fired at the same time but has a different sender.", true)]
        public event EventHandler FormOpened;

        /// <summary>
        /// [Obsolete("Use HelpHidden, which is fired at the same time but has a different sender.", true)]
        /// The FormClosed event is fired when the help form is being closed.
        /// </summary>
        [Category("Help Form")]
        [Browsable(false)]
        [Obsolete("Use HelpHidden, which is fired at the same time but has a different sender.", true)]
        public event EventHandler FormClosed;

        /// <summary>
        /// The HelpShown event is fired when the help form is being opened.
        /// </summary>
        [Category("Help Form")]
        public event EventHandler HelpShown;

        /// <summary>
        /// The HelpHidden event is fired when the help form is being closed.
        /// </summary>
        [Category("Help Form")]
        public event EventHandler HelpHidden;

        /// <summary>
        /// OnPaint draws a focus rectangle only when ShowFocusCues and Focused are both true, so
        /// cue and focus changes must trigger a repaint.
        /// </summary>
        protected override void OnChangeUICues(UICuesEventArgs e)
        {
            base.OnChangeUICues(e);
            Invalidate();
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The image is stretched to the client area, which the designer fixes at 16×16 through
            // equal minimum and maximum sizes.
            e.Graphics.DrawImage(CurrentHelpImage, ClientRectangle);
            if (ShowFocusCues && Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
            }
        }



        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // The property setter invalidates only on an actual change, which swaps between the
            // hot and normal images.
            MouseOverControl = true;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            MouseOverControl = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The form opens only when the pointer entered the control first; a mouse-down that
            // arrives without a prior MouseEnter does nothing.
            if (MouseOverControl)
            {
                ShowInteractiveHelpForm();
            }
        }

        /// <summary>
        /// Reads the live keyboard state; LoadHelpFile uses it to test whether Ctrl and Shift are
        /// being held.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);

        /// <summary>
        /// Because base.OnKeyDown is not called, KeyDown handlers attached to this control are not
        /// raised; Return and Space are handled in ProcessCmdKey instead.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData must match exactly, so combinations such as Shift+Space fall through to the
            // base class; returning true marks the key as handled.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                ShowInteractiveHelpForm();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Sets the preferred size of the help form
        /// </summary>
        [Category("Help Form")]
        [Description("Help form size.  If the HTML has a size in the body tag it will override this value.")]
        [DefaultValue(typeof(Size), "300, 400")]
        public Size FormSize
        {
            get
            {
                return m_formSize;
            }
            set
            {
                m_formSize = value;
            }
        }

        /// <summary>
        /// Sets the title of the help form.  If the HTML has a title tag it will override this value
        /// </summary>
        [Category("Help Form")]
        [Description("When using HTML the title will be extracted from the HTML given if this is empty.")]
        [DefaultValue("")]
        public string HelpTitle
        {
            get
            {
                return m_helpTitle;
            }
            set
            {
                m_helpTitle = value;
            }
        }

        private bool MouseOverControl
        {
            [DebuggerStepThrough]
            get
            {
                return m_MouseOverControl;
            }
            set
            {
                if (m_MouseOverControl != value)
                {
                    m_MouseOverControl = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets the HTML help text to display.  If this is not an empty string ResourceName will be ignored
        /// </summary>
        [Category("Help Form")]
        [Description("Set this to non empty if you want to manually set help.  Generally this should not be called, interactive help should be provided via the resource specified as ResourceName")]
        [DefaultValue("")]
        [Localizable(true)]
        public string HelpText
        {
            [DebuggerStepThrough]
            get
            {
                return m_HelpText;
            }
            set
            {
                m_HelpText = value;
            }
        }

        [Browsable(false)]
        public string LastExceptionMessage
        {
            get
            {
                return m_LastExceptionMessage;
            }
        }

        [Category("Help Form")]
        [DefaultValue(typeof(DisplayFormat), "Auto")]
        [Obsolete("See DisplayFormat")]
        [Browsable(false)]
        public DisplayFormat DisplayFormat
        {
            get
            {
                return m_DisplayFormat;
            }
            set
            {
                m_DisplayFormat = value;
            }
        }

        [Category("Help Form")]
        [DefaultValue(typeof(Color), "HotPink")]
        [Obsolete("No longer supported, not useful combined with themes.")]
        [Browsable(false)]
        public Color FormTitleColor
        {
            // Always reports HotPink, and assignments are ignored.
            get { return Color.HotPink; }
            set { }
        }

        [Category("Help Form")]
        [DefaultValue(typeof(Color), "Info")]
        public Color FormBackgroundColor
        {
            get
            {
                return m_formBackgroundColor;
            }
            set
            {
                m_formBackgroundColor = value;
            }
        }
        /// <summary>
        /// This can be used to change the Image used to represent the help anchor
        /// </summary>
        [Category("Images")]
        [Description("The image to be displayed when the mouse is not over the control.  If set to null the default is used")]
        [DefaultValue(typeof(Image), null)]
        public Image HelpImage
        {
            get
            {
                return m_HelpImage;
            }
            set
            {
                m_HelpImage = value;
                Invalidate();

                // A null assignment selects the default image, e.g. HelpImage = null makes
                // Resources.QuestionMark16 the normal image.
                m_HelpImageNormal = m_HelpImage ?? DefaultHelpImage;
                // Only the derived images are disposed; the caller's image and the default image
                // are left alone.
                m_HelpImageDisabled?.Dispose();
                m_HelpImageHot?.Dispose();
                m_HelpImageDisabled = ImageUtils.CreateImageWithAttribute(m_HelpImageNormal, ImageUtils.DisabledImageAttributes);
                m_HelpImageHot = ImageUtils.CreateImageWithAttribute(m_HelpImageNormal, ImageUtils.HotImageAttributes);
            }
        }

        /// <summary>
        /// A disabled control always shows the disabled image, even under the pointer; when
        /// enabled, the hot image is shown while the pointer is over it and the normal image
        /// otherwise.
        /// </summary>
        protected virtual Image CurrentHelpImage
        {
            get
            {
                Image retVal = m_HelpImageDisabled;
                if (Enabled)
                {
                    retVal =
                        MouseOverControl ?  m_HelpImageHot : m_HelpImageNormal;
                }
                return retVal;
            }
        }

        [Browsable(false)]
        public virtual Image DefaultHelpImage
        {
            get
            {
                return Resources.QuestionMark16;
            }
        }

        /// <summary>
        /// The name of the help to load from the HelpSource.
        /// Without a HelpSource, help is loaded from the resource manager returned by
        /// GetLocalResourceManager or GetResourceManager, otherwise from GlobalHelpSource,
        /// which by default reads Namespace.Properties.Resources of the entry assembly.
        /// </summary>
        [Category("Help Form")]
        [Description("Sets the name of help to load using the IHelpSource")]
        [DefaultValue(null)]
        public string ResourceName
        {
            get
            {
                return m_ResourceName;
            }
            set
            {
                m_ResourceName = value;
            }
        }
        [Browsable(false)]
        public IHelpSource HelpSource
        {
            get
            {
                return m_HelpSource;
            }
            set
            {
                m_HelpSource = value;
            }
        }

        public static HelpSourceManager GlobalHelpSource
        {
            get
            {
                return s_GlobalHelpSource;
            }
        }

        [Obsolete("Use ResourceName instead")]
        public void LoadHelpFile(string fileName)
        {

            // When there is no entry assembly the method returns with HelpText and HelpTitle
            // unchanged.
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                string codebasePath = null;
                try
                {
                    // The file name is resolved relative to the folder that holds the entry
                    // assembly.
                    codebasePath = Path.Combine(Path.GetDirectoryName(entryAssembly.Location), fileName);
                    using (var reader = new StreamReader(codebasePath))
                    {
                        // The title is cleared so that the form can take it from the loaded
                        // content.
                        HelpTitle = string.Empty;
                        HelpText = reader.ReadToEnd();
                        // The 32768 (0x8000) bit of GetAsyncKeyState is set while a key is held
                        // down, so the file name becomes the title only when Ctrl and Shift are
                        // both held during the load.
                        if ((GetAsyncKeyState(Keys.ControlKey) & 32768) == 32768 && (GetAsyncKeyState(Keys.ShiftKey) & 32768) == 32768)
                        {
                            HelpTitle = fileName;
                        }
                    }    
                } catch (PathTooLongException)
                {
                    HelpText = string.Format("Path {0} is too long", entryAssembly.Location);
                    HelpTitle = "Path Too Long Error";
                }
                catch (System.Exception e)
                {
                    // codebasePath is still null if building the path failed, so the message can
                    // show an empty path; the full exception text goes into the help body and its
                    // message into the title.
                    HelpText = string.Format("No Help File:'{0}', Error {1} ",codebasePath, e);
                    HelpTitle = e.Message;
                }
                
            }
    }

        protected virtual void ShowInteractiveHelpForm()
        {
            IHelpSource helpSource;
            string requestName;
            // Non-empty HelpText wins: it is wrapped in a SingleHelpSource, which is combined with
            // the normal source, and that source's HelpID becomes the request name so the lookup
            // finds the text.
            if (string.IsNullOrEmpty(m_HelpText))
            {
                helpSource = GetHelpSource();
                requestName = ResourceName;
            }
            else
            {
                var helpTextHelpSource = new SingleHelpSource<string>(m_HelpText);
                requestName = helpTextHelpSource.HelpID;
                helpSource =new HelpSourceManager(helpTextHelpSource, GetHelpSource());
            }

            // Cleared here so that LastExceptionMessage reflects only the most recent request.
            m_LastExceptionMessage = null;
            var request = new AnchorHelpRequest(helpSource, requestName, this, m_HelpImageNormal, m_formBackgroundColor);

            // The handlers are attached before the form is shown so that both closing and
            // exceptions raised by the request are seen.
            request.HelpFormClosed += Request_HelpFormClosed;
            request.ExceptionThrown += Request_ExceptionThrown;
            request.DefaultSize = m_formSize;
            request.DefaultTitle = m_helpTitle;
            request.Font = Font;

            // HelpShown runs before the form is created, so its handlers execute before the form
            // appears.
            DoHelpShown();

            Invalidate();
            // Virtual so that a subclass can present the request some other way; the default opens
            // an InteractiveHelpForm.
            DisplayRequest(request);
        }

        protected virtual void DisplayRequest(AnchorHelpRequest request)
        {
            DisplayInteractiveHelpForm(request);
        }

        /// <summary>
        /// Shows the form modelessly with request.Control as its owner and returns immediately.
        /// </summary>
        public static void DisplayInteractiveHelpForm(AnchorHelpRequest request)
        {
            var helpForm = new InteractiveHelpForm();
            helpForm.SetRequest(request);
            helpForm.Show(request.Control);
        }

        private void Request_ExceptionThrown(object sender, EventArg<Exception> e)
        {
            m_LastExceptionMessage = e.Value.Message;
        }

        private void DoHelpHidden()
        {
            EventHandler handler = HelpHidden;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// The Size carried by the event is not used; the anchor only raises HelpHidden and
        /// repaints.
        /// </summary>
        private void Request_HelpFormClosed(object sender, EventArg<Size> e)
        {
            DoHelpHidden();
            Invalidate();
        }

        private void DoHelpShown()
        {
            EventHandler handler = HelpShown;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Chooses the source in this order: an explicit HelpSource, then a ResourceHelpSource
        /// built from whichever obsolete getter is set, then the shared GlobalHelpSource.
        /// </summary>
        private IHelpSource GetHelpSource()
        {
            if (HelpSource != null)
            {
                return HelpSource;
            }
            if(GetResourceManager != null || GetLocalResourceManager != null)
                return new ResourceHelpSource((GetLocalResourceManager ?? GetResourceManager)());
            return GlobalHelpSource;
        }

        private static IHelpSource DefaultHelpSource()
        {
            // Falls back to the calling assembly, then the executing assembly, when the entry
            // assembly is unavailable.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly() ?? Assembly.GetExecutingAssembly();
            // The base name is the assembly's simple name plus ".Properties.Resources"; for
            // example, an assembly named App reads App.Properties.Resources.
            return new ResourceHelpSource(new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly));
        }
    }
}
