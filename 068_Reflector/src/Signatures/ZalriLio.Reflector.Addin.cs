namespace Signatures
{
	internal static class StreamExtensions
	{
		internal static ushort ReadUInt16At(this System.IO.Stream stream, long position)
		{
			stream.Position = position;
			byte[] array = new byte[2];
			stream.Read(array, 0, 2);
			return (ushort)(array[1] << 8 | array[0]);
		}

		internal static uint ReadUInt32At(this System.IO.Stream stream, long position)
		{
			stream.Position = position;
			byte[] array = new byte[4];
			stream.Read(array, 0, 4);
			return (uint)array[3] << 24 | (uint)array[2] << 16 | (uint)array[1] << 8 | (uint)array[0];
		}
	}
}
namespace Events
{
	public class ValueEventArgs<T> : System.EventArgs
	{
		private readonly T value;

		public ValueEventArgs(T value)
		{
			this.value = value;
		}

		public T Value => value;
	}
}
namespace HelpContent
{
	public class HelpTopic
	{
		private readonly ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource helpSource;

		private readonly string key;

		public HelpTopic(ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource helpSource, string key)
		{
			this.helpSource = helpSource;
			this.key = key;
		}

		public string GetKey()
		{
			return key;
		}

		public ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource HelpSource => helpSource;

		public string Help => helpSource.Get<string>(key);
	}

	public class StyledHelpTopic : HelpTopic
	{
		private System.Drawing.Font font;

		private System.Drawing.Size defaultSize;

		private string title;

		private System.EventHandler<Links.LinkEventArgs> linkClicked;

		public StyledHelpTopic(ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource helpSource, string key)
			: base(helpSource, key)
		{
		}

		public System.Drawing.Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public System.Drawing.Size DefaultSize
		{
			get
			{
				return defaultSize;
			}
		}

		public void SetDefaultSize(System.Drawing.Size size)
		{
			defaultSize = size;
		}

		public string GetTitle()
		{
			return title;
		}

		public void SetTitle(string value)
		{
			title = value;
		}

		public virtual void OnLinkClicked(Links.LinkEventArgs e)
		{
			System.EventHandler<Links.LinkEventArgs> eventHandler = linkClicked;
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		internal virtual Configuration2.RenderableHelp CreateContent()
		{
			string text = Help;
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format(AppResources.smethod_5(), GetKey());
			}
			if (text.StartsWith(App.Resources.StringTable2.TextAt110782Len10()))
			{
				return new Configuration2.RtfHelpContent(text, GetTitle(), DefaultSize);
			}
			if (text.Contains(App.Resources.StringTable2.TextAt102646Len10()))
			{
				return new Configuration2.RtfHtmlContent(text, LoadImage, GetTitle(), DefaultSize);
			}
			return new Configuration2.TextHelpContent(text, GetTitle(), DefaultSize, Font);
		}

		internal System.Drawing.Image LoadImage(string name)
		{
			return HelpSource.Get<System.Drawing.Image>(name) ?? AppResources.smethod_3();
		}
	}
}
namespace ZalriLio.Shared.Controls.InteractiveHelp
{
	public class AnchorHelpRequest : HelpContent.StyledHelpTopic
	{
		private readonly System.Windows.Forms.Control control;

		private readonly System.Drawing.Image image;

		private readonly System.Drawing.Color backColor;

		private System.EventHandler<Events.ValueEventArgs<System.Drawing.Size>> autoSized;

		private System.EventHandler<Events.ValueEventArgs<System.Exception>> error;

		public event System.EventHandler<Events.ValueEventArgs<System.Drawing.Size>> AutoSized
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				autoSized = (System.EventHandler<Events.ValueEventArgs<System.Drawing.Size>>)System.Delegate.Combine(autoSized, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				autoSized = (System.EventHandler<Events.ValueEventArgs<System.Drawing.Size>>)System.Delegate.Remove(autoSized, value);
			}
		}

		public event System.EventHandler<Events.ValueEventArgs<System.Exception>> Error
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				error = (System.EventHandler<Events.ValueEventArgs<System.Exception>>)System.Delegate.Combine(error, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				error = (System.EventHandler<Events.ValueEventArgs<System.Exception>>)System.Delegate.Remove(error, value);
			}
		}

		public AnchorHelpRequest(IHelpSource helpSource, string key, System.Windows.Forms.Control control, System.Drawing.Image image, System.Drawing.Color backColor)
			: base(helpSource, key)
		{
			this.control = control;
			this.image = image;
			this.backColor = backColor;
		}

		public System.Windows.Forms.Control GetControl()
		{
			return control;
		}

		public System.Drawing.Image Image => image;

		public System.Drawing.Color BackColor => backColor;

		public virtual System.Drawing.Rectangle GetScreenBounds()
		{
			System.Windows.Forms.Control anchor = GetControl();
			System.Drawing.Rectangle rectangle = anchor.ClientRectangle;
			return anchor.RectangleToScreen(rectangle);
		}

		public void OnAutoSized(System.Drawing.Size size)
		{
			System.EventHandler<Events.ValueEventArgs<System.Drawing.Size>> eventHandler = autoSized;
			if (eventHandler != null)
			{
				eventHandler(this, new Events.ValueEventArgs<System.Drawing.Size>(size));
			}
		}

		public void OnError(System.Exception exception)
		{
			System.EventHandler<Events.ValueEventArgs<System.Exception>> eventHandler = error;
			if (eventHandler != null)
			{
				eventHandler(this, new Events.ValueEventArgs<System.Exception>(exception));
			}
		}

		internal override Configuration2.RenderableHelp CreateContent()
		{
			Configuration2.RenderableHelp result = base.CreateContent();
			return result;
		}
	}
}
namespace Configuration2
{
	internal class StreamUrlResolver : System.Xml.XmlUrlResolver
	{
		private readonly System.Converter<string, System.IO.Stream> streamProvider;

		internal StreamUrlResolver(System.Converter<string, System.IO.Stream> streamProvider)
		{
			this.streamProvider = streamProvider;
		}

		public override System.Uri ResolveUri(System.Uri baseUri, string relativeUri)
		{
			string text = relativeUri;
			if (text != null)
			{
				if (text == App.Resources.StringTable2.TextAt188700Len64())
				{
					return new System.Uri(App.Resources.StringTable2.TextAt179584Len98());
				}
				if (text == App.Resources.StringTable2.TextAt187828Len66())
				{
					return new System.Uri(App.Resources.StringTable2.TextAt95040Len110());
				}
				if (text == App.Resources.StringTable2.TextAt187000Len76())
				{
					return new System.Uri(App.Resources.StringTable2.TextAt95040Len110());
				}
				if (text == App.Resources.StringTable2.TextAt186120Len58())
				{
					return new System.Uri(App.Resources.StringTable2.TextAt183300Len102());
				}
				if (text == App.Resources.StringTable2.TextAt185600Len50())
				{
					return new System.Uri(App.Resources.StringTable2.TextAt184966Len88());
				}
			}
			return base.ResolveUri(baseUri, relativeUri);
		}

		public override object GetEntity(System.Uri absoluteUri, string role, System.Type ofObjectToReturn)
		{
			System.IO.Stream result = streamProvider(absoluteUri.AbsoluteUri);
			return result ?? base.GetEntity(absoluteUri, role, ofObjectToReturn);
		}
	}
}
namespace Configuration2
{
	internal class ImageLoader
	{
		private readonly System.Converter<string, System.Drawing.Image> imageProvider;

		public ImageLoader(System.Converter<string, System.Drawing.Image> imageProvider)
		{
			this.imageProvider = imageProvider;
		}
	}
}
namespace Configuration2
{
	internal abstract class RenderableHelp
	{
		private readonly string content;

		private readonly System.Drawing.Size size;

		internal abstract void Render(System.Windows.Forms.RichTextBox richTextBox);

		protected RenderableHelp(string content, System.Drawing.Size size)
		{
			this.content = content;
			this.size = size;
		}

		public string GetContent()
		{
			return content;
		}

		public System.Drawing.Size GetSize()
		{
			return size;
		}
	}
}
namespace Configuration2
{
	internal class RtfHtmlContent : RenderableHelp
	{
		private readonly string rtf;

		public RtfHtmlContent(string html, System.Converter<string, System.Drawing.Image> imageProvider, string defaultTitle, System.Drawing.Size defaultSize)
			: this(ConvertHtml(html, imageProvider, defaultTitle, defaultSize))
		{
		}

		private RtfHtmlContent(ConversionResult result)
			: base(result.Title, result.Size)
		{
			rtf = result.Rtf;
		}

		internal override void Render(System.Windows.Forms.RichTextBox richTextBox)
		{
			richTextBox.Rtf = rtf;
		}

		private static ConversionResult ConvertHtml(string html, System.Converter<string, System.Drawing.Image> imageProvider, string defaultTitle, System.Drawing.Size defaultSize)
		{
			System.Drawing.Size size = default(System.Drawing.Size);
			string bstrRTF = HtmlRtf.HtmlRtfConverter.ConvertHtml2Rtf(html, out var bstrBookmark, out size, imageProvider);
			if (string.IsNullOrEmpty(bstrBookmark))
			{
				bstrBookmark = defaultTitle;
			}
			if (size.Height < 0)
			{
				size.Height = defaultSize.Height;
			}
			if (size.Width < 0)
			{
				size.Width = defaultSize.Width;
			}
			return new ConversionResult(bstrRTF, bstrBookmark, size);
		}

		private struct ConversionResult
		{
			public readonly string Rtf;

			public readonly string Title;

			public readonly System.Drawing.Size Size;

			public ConversionResult(string rtf, string title, System.Drawing.Size size)
			{
				Title = title;
				Rtf = rtf;
				Size = size;
			}
		}
	}
}
namespace HelpContent
{
	internal class ResourceHelpSource : ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource
	{
		private readonly System.Resources.ResourceManager resourceManager;

		public ResourceHelpSource(System.Resources.ResourceManager resourceManager)
		{
			this.resourceManager = resourceManager;
		}

		public T Get<T>(string name)
		{
			try
			{
				object resource = resourceManager.GetObject(name);
				if (resource != null && resource is T)
				{
					return (T)resource;
				}
			}
			catch
			{
			}
			return default(T);
		}
	}
}
namespace Configuration2
{
	internal class RtfHelpContent : RenderableHelp
	{
		private readonly string rtf;

		public RtfHelpContent(string rtf, string title, System.Drawing.Size size)
			: base(title, size)
		{
			this.rtf = rtf;
		}

		internal override void Render(System.Windows.Forms.RichTextBox richTextBox)
		{
			richTextBox.Rtf = rtf;
		}
	}
}
namespace Configuration2
{
	internal class TextHelpContent : RenderableHelp
	{
		private readonly string text;

		private System.Drawing.Font font;

		public TextHelpContent(string text, string title, System.Drawing.Size size, System.Drawing.Font font)
			: base(title, size)
		{
			SetFont(font);
			this.text = text;
		}

		public void SetFont(System.Drawing.Font value)
		{
			font = value;
		}

		internal override void Render(System.Windows.Forms.RichTextBox richTextBox)
		{
			richTextBox.Text = text;
			if (font != null)
			{
				richTextBox.Font = font;
			}
		}
	}
}
namespace Configuration2
{
	internal class KeyedHelpSource<T> : ZalriLio.Shared.Controls.InteractiveHelp.IHelpSource
	{
		private readonly string key;

		private readonly T value;

		public KeyedHelpSource(T value)
			: this(System.Guid.NewGuid().ToString(), value)
		{
		}

		public KeyedHelpSource(string key, T value)
		{
			this.key = key;
			this.value = value;
		}

		public string GetKey()
		{
			return key;
		}

		public U Get<U>(string name)
		{
			if (typeof(U) == typeof(T) && name == key)
			{
				return (U)(object)value;
			}
			return default(U);
		}
	}
}
namespace ZalriLio.Shared.Controls.InteractiveHelp
{
	public class HelpSourceManager : IHelpSource
	{
		private readonly System.Collections.Generic.IList<IHelpSource> sources;

		public HelpSourceManager(IHelpSource[] sources)
		{
			this.sources = new System.Collections.Generic.List<IHelpSource>(sources);
		}

		public T Get<T>(string name)
		{
			using (System.Collections.Generic.IEnumerator<IHelpSource> enumerator = sources.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IHelpSource current = enumerator.Current;
					T val = current.Get<T>(name);
					if (!Equals(val, default(T)))
					{
						return val;
					}
				}
			}
			return default(T);
		}
	}
}
namespace Links
{
	public class LinkEventArgs : System.EventArgs
	{
		private System.Uri uri;

		private bool handled;

		public LinkEventArgs(System.Uri uri)
			: this(uri, false)
		{
		}

		public LinkEventArgs(System.Uri uri, bool handled)
		{
			this.uri = uri;
			this.handled = handled;
		}

		public System.Uri Uri => uri;

		public bool Handled
		{
			get
			{
				return handled;
			}
			set
			{
				handled = value;
			}
		}
	}
}
namespace ns57
{
	internal static class AboutBox
	{
		internal delegate void TimeoutCallback();

		public static void Show(System.Windows.Forms.IWin32Window owner, string productName, string bannerText, System.Version version, bool showDetails, string details, string statusText, System.Drawing.Icon icon, System.Drawing.Image logo, System.Windows.Forms.HelpEventHandler helpHandler, TimeoutCallback timeoutCallback)
		{
			if (owner == null)
			{
				throw new System.ArgumentNullException(App.Resources.StringTable2.TextAt36296Len12(), App.Resources.StringTable2.TextAt178022Len66());
			}
			if (showDetails && string.IsNullOrEmpty(details))
			{
				throw new System.ArgumentException(App.Resources.StringTable2.TextAt177012Len172());
			}
			using (AboutForm form = new AboutForm(productName, bannerText, version, icon, isSplash: false))
			{
				if (helpHandler != null)
				{
					form.HelpRequested += helpHandler;
				}
				form.SetShowDetails(showDetails);
				form.SetDetails(details);
				if (form.GetShowDetails())
				{
					form.SetMessage(string.Format(App.Resources.StringTable2.TextAt442Len6(), details));
				}
				else
				{
					form.SetMessage(string.Format(App.Resources.StringTable2.TextAt88696Len32(), new object[0]));
				}
				form.SetStatusText(statusText);
				form.SetMode(Configuration2.HelpState.Automatic);
				form.SetLogo(logo);
				form.SetCloseCallback(timeoutCallback);
				form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				form.ShowDialog(owner);
			}
		}
	}
}
namespace ns57
{
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;

		private System.Windows.Forms.Label versionLabel;

		private System.Windows.Forms.PictureBox logoPictureBox;

		private System.Windows.Forms.Timer closeTimer;

		private System.Windows.Forms.ContextMenu versionContextMenu;

		private System.Windows.Forms.MenuItem versionMenuItem;

		private System.Windows.Forms.ContextMenu messageContextMenu;

		private System.Windows.Forms.MenuItem copyMenuItem;

		private System.ComponentModel.IContainer components;

		private Control8 statusControl;

		private bool showDetails;

		private string details;

		private Configuration2.HelpState mode;

		private System.EventHandler modeChanged;

		private readonly System.Drawing.Icon icon;

		private readonly string productName;

		private string statusText;

		private System.Windows.Forms.Panel bannerPanel;

		private System.Windows.Forms.Label bannerLabel;

		private AboutBox.TimeoutCallback timeoutCallback;

		private readonly bool isSplash;

		internal AboutForm(string productName, string bannerText, System.Version version, System.Drawing.Icon icon, bool isSplash)
		{
			details = "";
			this.productName = App.Resources.StringTable2.TextAt174358Len30();
			this.isSplash = isSplash;
			this.icon = icon;
			this.productName = productName;
			InitializeComponent();
			if (this.isSplash)
			{
				InitSplash(version);
			}
			else
			{
				InitDialog(version);
			}
			base.Icon = this.icon;
			bannerLabel.Text = bannerText;
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			if (!this.isSplash)
			{
				base.KeyPress += OnKeyPress;
			}
		}

		internal AboutForm()
		{
			details = "";
			productName = App.Resources.StringTable2.TextAt174358Len30();
		}

		private void OnKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				Close();
				e.Handled = true;
			}
		}

		private static bool GetDpiScale(out float scaleX, out float scaleY)
		{
			scaleX = 1f;
			scaleY = 1f;
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero);
			if (graphics.DpiX == 96f && graphics.DpiY == 96f)
			{
				return false;
			}
			scaleX = graphics.DpiX / 96f;
			scaleY = graphics.DpiY / 96f;
			return true;
		}

		internal void SetLogo(System.Drawing.Image logo)
		{
			if (GetDpiScale(out var scaleX, out var scaleY))
			{
				System.Drawing.Image image = logo;
				System.Drawing.Bitmap image2 = new System.Drawing.Bitmap((int)(scaleX * image.Width), (int)(scaleY * image.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image2);
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image2.Width, image2.Height), new System.Drawing.Rectangle(0, 0, image.Width, image.Height), System.Drawing.GraphicsUnit.Pixel);
				graphics.Dispose();
				logoPictureBox.Image = image2;
			}
			else
			{
				logoPictureBox.Image = logo;
			}
			base.ClientSize = (logoPictureBox.Size = new System.Drawing.Size(logoPictureBox.Image.Size.Width, logoPictureBox.Image.Size.Height));
		}

		internal void SetCloseCallback(AboutBox.TimeoutCallback callback)
		{
			timeoutCallback = callback;
		}

		private void InitDialog(System.Version version)
		{
			Text = string.Format(App.Resources.StringTable2.TextAt173940Len18(), productName);
			versionLabel.Text = string.Format(App.Resources.StringTable2.TextAt69456Len14(), productName, version.ToString(4));
		}

		private void InitSplash(System.Version version)
		{
			statusControl.Location = messageLabel.Location;
			statusControl.BringToFront();
			versionLabel.Text = string.Format(App.Resources.StringTable2.TextAt69456Len14(), productName, version.ToString(2));
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			Name = App.Resources.StringTable2.TextAt173360Len38();
			RightToLeftLayout = true;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			base.Location = new System.Drawing.Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Left + (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - base.Size.Width) / 2, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Top + (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - base.Size.Height) / 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			messageLabel = new System.Windows.Forms.Label();
			messageContextMenu = new System.Windows.Forms.ContextMenu();
			copyMenuItem = new System.Windows.Forms.MenuItem();
			versionLabel = new System.Windows.Forms.Label();
			versionContextMenu = new System.Windows.Forms.ContextMenu();
			versionMenuItem = new System.Windows.Forms.MenuItem();
			logoPictureBox = new System.Windows.Forms.PictureBox();
			closeTimer = new System.Windows.Forms.Timer(components);
			bannerPanel = new System.Windows.Forms.Panel();
			bannerLabel = new System.Windows.Forms.Label();
			statusControl = new Control8();
			((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
			bannerPanel.SuspendLayout();
			SuspendLayout();
			messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			messageLabel.BackColor = System.Drawing.Color.White;
			messageLabel.ContextMenu = messageContextMenu;
			messageLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			messageLabel.Font = new System.Drawing.Font(App.Resources.StringTable2.TextAt86548Len12(), 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			messageLabel.Location = new System.Drawing.Point(259, 197);
			messageLabel.Margin = new System.Windows.Forms.Padding(0);
			messageLabel.Name = App.Resources.StringTable2.TextAt172860Len32();
			messageLabel.Size = new System.Drawing.Size(223, 16);
			messageLabel.TabIndex = 3;
			messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			messageContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[1] { copyMenuItem });
			copyMenuItem.Index = 0;
			copyMenuItem.Text = App.Resources.StringTable2.TextAt32482Len8();
			copyMenuItem.Click += OnCopyClick;
			versionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			versionLabel.BackColor = System.Drawing.Color.White;
			versionLabel.ContextMenu = versionContextMenu;
			versionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			versionLabel.Font = new System.Drawing.Font(App.Resources.StringTable2.TextAt86548Len12(), 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			versionLabel.ForeColor = System.Drawing.Color.Black;
			versionLabel.Location = new System.Drawing.Point(259, 181);
			versionLabel.Margin = new System.Windows.Forms.Padding(0);
			versionLabel.Name = App.Resources.StringTable2.TextAt172444Len28();
			versionLabel.Size = new System.Drawing.Size(223, 16);
			versionLabel.TabIndex = 4;
			versionLabel.Text = App.Resources.StringTable2.TextAt171810Len46();
			versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			versionContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[1] { versionMenuItem });
			versionMenuItem.Index = 0;
			versionMenuItem.Text = App.Resources.StringTable2.TextAt171384Len24();
			versionMenuItem.Click += OnVersionMenuClick;
			logoPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			logoPictureBox.Location = new System.Drawing.Point(0, 0);
			logoPictureBox.Name = App.Resources.StringTable2.TextAt171040Len26();
			logoPictureBox.Size = new System.Drawing.Size(502, 297);
			logoPictureBox.TabIndex = 0;
			logoPictureBox.TabStop = false;
			logoPictureBox.Click += OnLogoClick;
			closeTimer.Enabled = true;
			closeTimer.Interval = 30000;
			closeTimer.Tick += OnTimerTick;
			bannerPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			bannerPanel.BackColor = System.Drawing.Color.FromArgb(204, 0, 0);
			bannerPanel.Controls.Add(bannerLabel);
			bannerPanel.Font = new System.Drawing.Font(App.Resources.StringTable2.TextAt86548Len12(), 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			bannerPanel.ForeColor = System.Drawing.Color.White;
			bannerPanel.Location = new System.Drawing.Point(6, 271);
			bannerPanel.Name = App.Resources.StringTable2.TextAt170566Len54();
			bannerPanel.Size = new System.Drawing.Size(298, 27);
			bannerPanel.TabIndex = 6;
			bannerLabel.Font = new System.Drawing.Font(App.Resources.StringTable2.TextAt86548Len12(), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			bannerLabel.Location = new System.Drawing.Point(3, 0);
			bannerLabel.Name = App.Resources.StringTable2.TextAt169418Len32();
			bannerLabel.Size = new System.Drawing.Size(306, 16);
			bannerLabel.TabIndex = 0;
			bannerLabel.Text = App.Resources.StringTable2.TextAt20940Len12();
			bannerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			statusControl.Anchor = System.Windows.Forms.AnchorStyles.Right;
			statusControl.AutoSize = true;
			statusControl.BackColor = System.Drawing.Color.White;
			statusControl.Font = new System.Drawing.Font(App.Resources.StringTable2.TextAt86548Len12(), 8f);
			statusControl.ForeColor = System.Drawing.Color.Black;
			statusControl.SetText(App.Resources.StringTable2.TextAt169130Len40());
			statusControl.Location = new System.Drawing.Point(258, 212);
			statusControl.Margin = new System.Windows.Forms.Padding(0);
			statusControl.Name = App.Resources.StringTable2.TextAt168328Len32();
			statusControl.Size = new System.Drawing.Size(224, 16);
			statusControl.TabIndex = 5;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			base.ClientSize = new System.Drawing.Size(502, 297);
			base.Controls.Add(bannerPanel);
			base.Controls.Add(versionLabel);
			base.Controls.Add(messageLabel);
			base.Controls.Add(statusControl);
			base.Controls.Add(logoPictureBox);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			Name = App.Resources.StringTable2.TextAt81440Len44();
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = App.Resources.StringTable2.TextAt167172Len36();
			((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
			bannerPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		private void OnTimerTick(object sender, System.EventArgs e)
		{
			closeTimer.Enabled = false;
			timeoutCallback?.Invoke();
		}

		private void OnVersionMenuClick(object sender, System.EventArgs e)
		{
			using (Configuration2.Form8 form = new Configuration2.Form8(base.Icon))
			{
				closeTimer.Enabled = false;
				form.ShowDialog(this);
				closeTimer.Enabled = true;
			}
		}

		internal string GetDetails()
		{
			return details;
		}

		internal void SetDetails(string value)
		{
			details = value;
		}

		internal bool GetShowDetails()
		{
			return showDetails;
		}

		internal void SetShowDetails(bool value)
		{
			showDetails = value;
			if (showDetails)
			{
				copyMenuItem.Enabled = true;
				copyMenuItem.Visible = true;
			}
			else
			{
				copyMenuItem.Enabled = false;
				copyMenuItem.Visible = false;
			}
		}

		internal void SetMessage(string value)
		{
			messageLabel.Text = value;
		}

		internal string GetStatusText()
		{
			return statusText;
		}

		internal void SetStatusText(string value)
		{
			statusText = value;
		}

		internal void SetMode(Configuration2.HelpState value)
		{
			mode = value;
			Configuration2.HelpState effective = mode;
			modeChanged = (System.EventHandler)System.Delegate.Remove(modeChanged, new System.EventHandler(OnModeChanged));
			if (effective == Configuration2.HelpState.Automatic)
			{
				modeChanged = (System.EventHandler)System.Delegate.Combine(modeChanged, new System.EventHandler(OnModeChanged));
				effective = Configuration2.HelpState.Custom;
				if (GetShowDetails())
				{
					if (GetStatusText().ToLower() == App.Resources.StringTable2.TextAt6378Len16())
					{
						effective = Configuration2.HelpState.Licensed;
					}
					else if (GetStatusText().ToLower() == App.Resources.StringTable2.bvk())
					{
						effective = Configuration2.HelpState.Warning;
					}
					else if (GetStatusText().ToLower() == App.Resources.StringTable2.bvl())
					{
						effective = Configuration2.HelpState.Trial;
					}
				}
				else
				{
					effective = Configuration2.HelpState.Free;
				}
			}
			switch (effective)
			{
			default:
				statusControl.SetIconVisible(false);
				statusControl.SetText(GetStatusText());
				break;
			case Configuration2.HelpState.Hidden:
				statusControl.SetIconVisible(false);
				statusControl.Visible = false;
				break;
			case Configuration2.HelpState.Free:
				statusControl.SetIconVisible(false);
				if (effective == Configuration2.HelpState.Free)
				{
					statusControl.Visible = false;
				}
				statusControl.SetText(App.Resources.StringTable2.TextAt166462Len26());
				break;
			case Configuration2.HelpState.Trial:
				statusControl.SetIconVisible(false);
				statusControl.SetText(App.Resources.StringTable2.TextAt147070Len24());
				break;
			case Configuration2.HelpState.Licensed:
				statusControl.SetIconVisible(false);
				statusControl.SetText(App.Resources.StringTable2.TextAt165940Len32());
				break;
			case Configuration2.HelpState.Warning:
				statusControl.SetIconVisible(true);
				statusControl.Visible = true;
				statusControl.SetText(App.Resources.StringTable2.TextAt169130Len40());
				break;
			}
		}

		private void OnModeChanged(object sender, System.EventArgs e)
		{
			SetMode(Configuration2.HelpState.Automatic);
		}

		private void OnCopyClick(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Clipboard.SetText(GetDetails());
		}

		private void OnLogoClick(object sender, System.EventArgs e)
		{
		}
	}
}
