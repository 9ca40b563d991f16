/*
 * A fixed 16×16 help button that draws a help image and opens an interactive help form when it is
 * clicked while hovered, or when Space or Return is pressed. The image is drawn normally,
 * lightened while the pointer is over the control, and grayscale when the control is disabled.
 * Help content comes from explicit help text first. Failing that, it comes from the instance help
 * source, a resource manager delegate, or a shared source built from the entry assembly's
 * resources. Each request carries the starting size, tips, font and background colour, and its
 * size and error callbacks update this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using App.Resources;
using Configuration2;
using Events;
using HelpContent;
using Links;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
	public class InteractiveHelpAnchor : UserControl
	{
		/// <summary>
		/// This property is the default help image, used if no image is set by the user
		/// </summary>
		public virtual Image DefaultHelpImage
		{
			get { return AppResources.helpload; }
		}

		#region Variables

		public delegate ResourceManager ResourceManagerGetter();

		private string _helpText = String.Empty;
		private string _resourceName;
		/// <summary>
		/// Starting help size of 300 wide by 400 high, handed to every request through
		/// SetAtStartHelpSize.
		/// </summary>
		private Size _size = new Size(300, 400);
		public static readonly Color DefaultFormBackgroundColor = SystemColors.Info;
		private string _errorMessage;
		private DisplayFormat _format = DisplayFormat.Html;
		private Color _formBackgroundColor = DefaultFormBackgroundColor;
		private string _tips = String.Empty;
		private bool _mouseIn;
		private Image _helpImage;
		private Image _helpImageNormal;
		private Image _helpImageHighlight;
		private Image _helpImageDepressed;
		private Image _helpImageDisabled;
		private IHelpSource _helpSource;
		/// <summary>
		/// Built once for the type from the entry assembly's resources. DetermineHelpSource returns
		/// it only when no help source and neither resource manager delegate is set.
		/// </summary>
		private static readonly HelpSourceManager _globalHelpSourceManager = new HelpSourceManager(new IHelpSource[] { GetAssemblyResourceManager() });
		public static ResourceManagerGetter GetResourceManager;
		/// <summary>
		/// When set, this instance delegate takes precedence over the static GetResourceManager.
		/// </summary>
		public ResourceManagerGetter GetLocalResourceManager;
		private EventHandler Dimensions_Changed;
		private EventHandler Size_Changed;
		private IContainer components;

		#endregion

		#region Event Handlers

		protected override void OnChangeUICues(UICuesEventArgs e)
		{
			base.OnChangeUICues(e);

			Invalidate();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			Invalidate();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);

			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The image is stretched to the client rectangle, which InitializeComponent pins to
			// 16×16 through equal minimum and maximum sizes.
			e.Graphics.DrawImage(CurrentHelpImage, ClientRectangle);

			if (ShowFocusCues && Focused)
				ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			MouseIn = true;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			MouseIn = false;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// DrawDepressed mirrors the hover flag, so a click opens help only while the pointer
			// is recorded as inside the control.
			if (DrawDepressed)
				ShowInteractiveHelpForm();
		}

		/// <summary>
		/// Base is not called, so KeyDown subscribers are never notified; Space and Return are
		/// handled in ProcessCmdKey instead.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
		}

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Space:
                case Keys.Return:
                    ShowInteractiveHelpForm();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }
		#endregion

		public InteractiveHelpAnchor()
		{
			// Runs before InitializeComponent so the default image and its grayscale and lightened
			// copies exist before the first paint.
			set_HelpImage(null);
			InitializeComponent();
		}

		public void set_HelpText(string value)
		{
			_helpText = value;
		}

		bool DrawDepressed
		{
			get { return _mouseIn; }

		}

		bool MouseIn
		{
			get { return _mouseIn; }
			set
			{
				// Repaints only on a real change, so repeated enter or leave notifications cause
				// no extra redraws.
				if (_mouseIn != value)
				{
					_mouseIn = value;
					Invalidate();
				}
			}
		}

		protected virtual Image CurrentHelpImage
		{
			get
			{
				// The disabled image wins whenever Enabled is false, whatever the hover state.
				Image helpImage = _helpImageDisabled;

				if (Enabled)
					helpImage = DrawDepressed ? _helpImageDepressed : _helpImageNormal;
				return helpImage;
			}

		}

		public void set_HelpImage(Image value)
		{
			_helpImage = value;
			Invalidate();
			// A null value falls back to DefaultHelpImage. Only the derived copies made here are
			// disposed before being replaced; the normal image may belong to the caller or to
			// resources.
			_helpImageNormal = _helpImage ?? DefaultHelpImage;
			_helpImageDisabled?.Dispose();
			_helpImageDepressed?.Dispose();
			_helpImageDisabled = ImageEffects.DrawWithAttributes(_helpImageNormal, ImageEffects.GrayscaleAttributes());
			_helpImageDepressed = ImageEffects.DrawWithAttributes(_helpImageNormal, ImageEffects.LightenAttributes());
		}

		public string get_ResourceName()
		{
			return _resourceName;
		}

		/// <summary>
		/// Gets the help source to use.
		/// </summary>
		/// <remarks>
		/// If help text is set, that is used before this help source.
		/// </remarks>
		public IHelpSource get_HelpSource()
		{
			return _helpSource;
		}

		/// <summary>
		/// Sets the help source to use.
		/// </summary>
		public void set_HelpSource(IHelpSource value)
		{
			_helpSource = value;
		}
		/// <summary>
		/// Gets the global help source to use if no specific help source is used.
		/// </summary>
		public static HelpSourceManager get_GlobalHelpSource()
		{
			return _globalHelpSourceManager;
		}

		protected virtual void ShowInteractiveHelpForm()
		{
			IHelpSource helpSources;
			string topic;
			// Explicit help text wins: it is wrapped in a keyed source whose key becomes the
			// topic, and that source is placed ahead of the usual source.
			if (string.IsNullOrEmpty(_helpText))
			{
				helpSources = DetermineHelpSource();
				topic = get_ResourceName();
			}
			else
			{
				var help = new KeyedHelpSource<string>(_helpText);
				topic = help.GetKey();
                helpSources = new HelpSourceManager(new IHelpSource[] { help, DetermineHelpSource() });
			}
			// Cleared before each request so that only the new request's error callback can set
			// it.
			_errorMessage = null;
			var request = new AnchorHelpRequest(helpSources, topic, this, _helpImageNormal, _formBackgroundColor);
			request.AddDesiredSizeCalculatedHandler(OnHasCalculatedDesiredSize);
			request.AddErrorMessageCalculatedHandler(OnHasCalculatedErrorMessage);
			request.SetAtStartHelpSize(_size);
			request.SetTips(_tips);
			request.Font = Font;

			// Dimensions_Changed is raised before the form is shown.
			UpdateState();
			Invalidate();
			DisplayRequest(request);
		}

		/// <summary>
		/// Virtual hook that lets subclasses handle the request instead of opening a form.
		/// </summary>
		protected virtual void DisplayRequest(AnchorHelpRequest request)
		{
			DisplayInteractiveHelpForm(request);
		}

		public static void DisplayInteractiveHelpForm(AnchorHelpRequest request)
		{
			var helpForm = new InteractiveHelpForm();
			helpForm.Initialize(request);
			helpForm.Show(request.GetOwner());
		}

		/// <summary>
		/// Records the error message produced while rendering the help
		/// </summary>
		private void OnHasCalculatedErrorMessage(object sender, ValueEventArgs<Exception> e)
		{
			_errorMessage = e.Value.Message;
		}

		/// <summary>
		/// Raises the <see cref="Size_Changed"/> event
		/// </summary>
		private void OnSizeChanged()
		{
			EventHandler sizeChanged = Size_Changed;
			if (sizeChanged != null)
				sizeChanged(this, new EventArgs());
		}

		private void OnHasCalculatedDesiredSize(object sender, ValueEventArgs<Size> e)
		{
			OnSizeChanged();
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="Dimensions_Changed"/> event
		/// </summary>
		private void UpdateState()
		{
				EventHandler handler = Dimensions_Changed;
				if (handler != null)
					handler(this, EventArgs.Empty);
		}

		private IHelpSource DetermineHelpSource()
		{
			if (get_HelpSource() != null)
				return get_HelpSource();
			// Example: with no help source, no local delegate and only the static
			// GetResourceManager set, its ResourceManager is wrapped in a new ResourceHelpSource
			// on every call.
			if ((GetResourceManager == null) && (GetLocalResourceManager == null))
				return get_GlobalHelpSource();
			ResourceManager resources = (GetLocalResourceManager ?? GetResourceManager)();
			return new ResourceHelpSource(resources);
		}

		private static IHelpSource GetAssemblyResourceManager()
		{
			// Falls back from the entry assembly to the calling and then the executing assembly,
			// since GetEntryAssembly can return null.
			Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly() ?? Assembly.GetExecutingAssembly();
			
			// The resource base name is the assembly's simple name followed by a fixed suffix from
			// the string table.
			var resources = new ResourceManager(assembly.GetName().Name + (string)StringTable2.TextAt84854Len42(), assembly);

			return new ResourceHelpSource(resources);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The grayscale and lightened images are created by this control, so it disposes them;
			// the normal image is left alone.
			if (disposing)
			{
				_helpImageDisabled?.Dispose();
				_helpImageDepressed?.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Cursor = Cursors.Hand;
			this.DoubleBuffered = true;
			this.MaximumSize = new Size(16, 16);
			this.MinimumSize = new Size(16, 16);
			this.Name = (string)StringTable2.TextAt139654Len42();
			this.Size = new Size(16, 16);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
