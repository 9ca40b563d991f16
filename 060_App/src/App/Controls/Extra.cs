/*
 * Supplies customised DevExpress and WinForms controls. SafeTreeList changes how the base class
 * handles a mouse-down exception. CaptionDockPanel and CaptionDockLayout let a dock panel's
 * caption be hidden by swapping in a layout object that holds a flag. FileMenuControl is a
 * two-column file menu: hovering a command in the left toolbar refills the right toolbar with
 * sub-commands, recent files or a tip, and clicks in either toolbar become the control's own
 * events for the host. Button captions come from a resource set that is loaded once per type.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraBars.Docking;
using System.Drawing;
using App.Core;
using System.ComponentModel;
using DevExpress.XtraBars.Docking.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;

namespace App.Controls
{
	internal class SafeTreeList : TreeList
	{
		/// <summary>
		/// A NullReferenceException thrown by the base mouse-down handling is absorbed here, and
		/// any other exception type still propagates to the caller.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				base.OnMouseDown(e);
			}
			catch (NullReferenceException)
			{
			}
		}
	}

	internal class CaptionDockPanel : DockPanel
	{
		public CaptionDockPanel() : base()
		{
			// Wraps the layout built by the base constructor in a CaptionDockLayout that keeps the
			// same dock style, so ShowCaption below can cast DockLayout; if DockLayout is later
			// set to another layout type, that cast throws InvalidCastException.
			this.DockLayout = new CaptionDockLayout(this.DockLayout.Dock, this);
		}

		/// <summary>
		/// The value lives on the layout object, not on the panel itself.
		/// </summary>
		[Category("Appearance")]
		public bool ShowCaption
		{
			get
			{
				return ((CaptionDockLayout)this.DockLayout).ShowCaption;
			}
			set
			{
				((CaptionDockLayout)this.DockLayout).ShowCaption = value;
			}
		}
	}

	/// <summary>
	/// Dock layout whose caption visibility comes from a settable flag instead of the base rule;
	/// both constructors start with the caption shown.
	/// </summary>
	internal class CaptionDockLayout : DockLayout
	{
		private bool showCaption;

		public CaptionDockLayout(DockingStyle dock, Size size, DockPanel panel) : base(dock, size, panel)
		{
			this.showCaption = true;
		}

		public CaptionDockLayout(DockingStyle dock, DockPanel panel) : base(dock, panel)
		{
			this.showCaption = true;
		}

		/// <summary>
		/// Replaces the base visibility with the flag, so setting ShowCaption to false reports the
		/// caption as hidden.
		/// </summary>
		protected override bool CaptionVisible
		{
			get
			{
				return this.showCaption;
			}
		}

		public virtual bool ShowCaption
		{
			get
			{
				return this.showCaption;
			}
			set
			{
				this.showCaption = value;
			}
		}
	}

	internal class FileMenuControl : UserControl
	{
		/// <summary>
		/// Filled by the static constructor, which C# runs before any instance field initializer
		/// below, so the button captions can look strings up here.
		/// </summary>
		private static readonly ResourceStrings resourceStrings;
		private SimpleButton btnExit;
		private readonly System.ComponentModel.Container components;
		private GridToolBar gridToolBar;
		private GridToolBar subToolBar;
		/// <summary>
		/// Sub-commands for the right toolbar; the same instances are reused on every hover, so the
		/// click handlers match them by reference.
		/// </summary>
		private readonly MenuButton sqlScriptButton = new MenuButton(resourceStrings["SQLScript"], AppHost.Images.Controls["Doc"]);
		private readonly MenuButton graphButton = new MenuButton(resourceStrings["Graph"], AppHost.Images.Controls["Doc"]);
		private readonly MenuButton newButton = new MenuButton(resourceStrings["New"], AppHost.Images.Controls["Doc"]);
		private readonly MenuButton newFromSqlScriptButton = new MenuButton(resourceStrings["FromSQLScript"], AppHost.Images.Controls["Doc"]);
		private readonly MenuButton openButton = new MenuButton(resourceStrings["Open"], AppHost.Images.Controls["FolderOut"]);
		private readonly MenuButton saveButton = new MenuButton(resourceStrings["Save"], AppHost.Images.Controls["Save"]);
		private readonly MenuButton saveAsButton = new MenuButton(resourceStrings["SaveAs"], AppHost.Images.Controls["SaveAs"]);
		private readonly MenuButton printButton = new MenuButton(resourceStrings["Print"], AppHost.Images.Controls["Print"]);
		private readonly MenuButton closeButton = new MenuButton(resourceStrings["Close"], AppHost.Images.Controls["FolderClosed"]);
		private readonly MenuButton importButton = new MenuButton(resourceStrings["Import"], AppHost.Images.Controls["FolderOut"]);
		private readonly MenuButton exportButton = new MenuButton(resourceStrings["Export"], AppHost.Images.Controls["SaveAs"]);
		private readonly MenuButton exportImageButton = new MenuButton(resourceStrings["Image"], AppHost.Images.Controls["Doc"]);
		private readonly MenuButton exportXmlButton = new MenuButton(resourceStrings["XML"], AppHost.Images.Controls["Doc"]);
		/// <summary>
		/// The left toolbar gets New, Open, Save, Save As, Print, Export and Close in that order,
		/// and RefreshButtons runs once after all of them are added.
		/// </summary>
		public FileMenuControl()
		{
			this.InitializeComponent();
			this.gridToolBar.ButtonClick += new ClassEventHandler(this.GridToolBar_ButtonClick);
			this.gridToolBar.ButtonHover += new ClassEventHandler(this.GridToolBar_ButtonHover);
			this.gridToolBar.Buttons.Add(this.NewButton);
			this.gridToolBar.Buttons.Add(this.OpenButton);
			this.gridToolBar.Buttons.Add(this.SaveButton);
			this.gridToolBar.Buttons.Add(this.SaveAsButton);
			this.gridToolBar.Buttons.Add(this.PrintButton);
			this.gridToolBar.Buttons.Add(this.ExportButton);
			this.gridToolBar.Buttons.Add(this.CloseButton);
			this.gridToolBar.RefreshButtons();
			this.subToolBar.ButtonClick += new ClassEventHandler(this.SubToolBar_ButtonClick);
			this.btnExit.Text = resourceStrings["Exit"];
		}
		
		public MenuButton NewButton
		{
			get
			{
				return this.newButton;
			}
		}
		
		public MenuButton NewFromSQLScriptButton
		{
			get
			{
				return this.newFromSqlScriptButton;
			}
		}
		
		public MenuButton OpenButton
		{
			get
			{
				return this.openButton;
			}
		}
		
		public MenuButton SaveButton
		{
			get
			{
				return this.saveButton;
			}
		}
		
		public MenuButton SaveAsButton
		{
			get
			{
				return this.saveAsButton;
			}
		}
		
		public MenuButton PrintButton
		{
			get
			{
				return this.printButton;
			}
		}
		
		public MenuButton CloseButton
		{
			get
			{
				return this.closeButton;
			}
		}
		
		public MenuButton ImportButton
		{
			get
			{
				return this.importButton;
			}
		}
		
		public MenuButton ExportButton
		{
			get
			{
				return this.exportButton;
			}
		}
		
		public MenuButton ExportImageButton
		{
			get
			{
				return this.exportImageButton;
			}
		}
		
		public MenuButton ExportXMLButton
		{
			get
			{
				return this.exportXmlButton;
			}
		}
		
		/// <summary>
		/// Each event is raised with this control as sender and is skipped when it has no
		/// subscriber.
		/// </summary>
		public event EventHandler NewClick;
		public event EventHandler OpenClick;
		public event EventHandler SaveClick;
		public event EventHandler SaveAsClick;
		public event EventHandler PrintClick;
		public event EventHandler CloseClick;
		public event EventHandler ExitClick;
		public event EventHandler Popup;
		public event EventHandler ImportSQLScriptClick;
		public event EventHandler ExportImageClick;
		public event EventHandler ExportXMLClick;
		public event EventHandler NewFromSQLScriptClick;
		public event EventHandler NewGraphClick;
		/// <summary>
		/// Its link text is the full path of the chosen recent file.
		/// </summary>
		public event LinkClickedEventHandler OpenMRU;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a 176 px left toolbar and a right toolbar that fills the rest, with Exit
		/// anchored bottom-right so it follows resizing.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnExit = new SimpleButton();
			this.subToolBar = new GridToolBar();
			this.gridToolBar = new GridToolBar();
			this.SuspendLayout();
			this.btnExit.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnExit.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.btnExit.Location = new Point(304, 320);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new Size(136, 23);
			this.btnExit.TabIndex = 0;
			this.btnExit.Text = "btnExit";
			this.btnExit.Click += new EventHandler(this.btnExit_Click);
			this.btnExit.Paint += new PaintEventHandler(this.btnExit_Paint);
			this.subToolBar.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.subToolBar.EmptyText = "";
			this.subToolBar.Location = new Point(192, 8);
			this.subToolBar.Name = "subToolBar";
			this.subToolBar.Size = new Size(248, 304);
			this.subToolBar.TabIndex = 1;
			this.gridToolBar.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.gridToolBar.EmptyText = "";
			this.gridToolBar.Location = new Point(8, 8);
			this.gridToolBar.Name = "gridToolBar";
			this.gridToolBar.Size = new Size(176, 304);
			this.gridToolBar.TabIndex = 0;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this.subToolBar);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.gridToolBar);
			this.Name = "FileMenuControl";
			this.Size = new Size(448, 346);
			this.VisibleChanged += new EventHandler(this.FileMenuControl_VisibleChanged);
			this.Paint += new PaintEventHandler(this.FileMenuControl_Paint);
			this.ResumeLayout(false);
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			if (this.ExitClick != null)
			{
				this.ExitClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Each command is checked independently, and a button matches at most one reference, so
		/// one click fires one event; Export raises nothing here because its sub-commands raise
		/// events from the right toolbar.
		/// </summary>
		private void GridToolBar_ButtonClick(object sender, ButtonEventArgs e)
		{
			if (e.Button == this.NewButton && this.NewClick != null)
			{
				this.NewClick(this, EventArgs.Empty);
			}
			if (e.Button == this.OpenButton && this.OpenClick != null)
			{
				this.OpenClick(this, EventArgs.Empty);
			}
			if (e.Button == this.SaveButton && this.SaveClick != null)
			{
				this.SaveClick(this, EventArgs.Empty);
			}
			if (e.Button == this.SaveAsButton && this.SaveAsClick != null)
			{
				this.SaveAsClick(this, EventArgs.Empty);
			}
			if (e.Button == this.PrintButton && this.PrintClick != null)
			{
				this.PrintClick(this, EventArgs.Empty);
			}
			if (e.Button == this.CloseButton && this.CloseClick != null)
			{
				this.CloseClick(this, EventArgs.Empty);
			}
		}

		private void GridToolBar_ButtonHover(object sender, ButtonEventArgs e)
		{
			// Emptied on every hover so entries from the previously hovered command don't pile up.
			this.subToolBar.Buttons.Clear();
			if (e.Button == this.NewButton)
			{
				this.subToolBar.Buttons.Add(this.graphButton);
				this.subToolBar.Buttons.Add(this.NewFromSQLScriptButton);
			}
			else if (e.Button == this.OpenButton)
			{
				// Entries whose files no longer exist are pruned first: with three recent paths
				// and one deleted, two buttons appear, and with none left only EmptyText is set.
				AppHost.Settings.MRU.RemoveMissingFiles();
				foreach (string fileName in AppHost.Settings.MRU)
				{
					// The caption is the file name without its extension, for example Orders for
					// data/Orders.xml; the full path goes in as the third argument.
					this.subToolBar.Buttons.Add(new MenuButton(System.IO.Path.GetFileNameWithoutExtension(fileName), AppHost.Images.Controls["Doc"], fileName));
				}
				this.subToolBar.EmptyText = resourceStrings["NoRecentlyUsedDocsTip"];
			}
			else if (e.Button == this.SaveButton)
			{
				this.subToolBar.EmptyText = resourceStrings["SaveTip"];
			}
			else if (e.Button == this.SaveAsButton)
			{
				this.subToolBar.EmptyText = resourceStrings["SaveAsTip"];
			}
			else if (e.Button == this.PrintButton)
			{
				this.subToolBar.EmptyText = resourceStrings["PrintTip"];
			}
			else if (e.Button == this.CloseButton)
			{
				this.subToolBar.EmptyText = resourceStrings["CloseTip"];
			}
			else if (e.Button == this.ImportButton)
			{
				this.subToolBar.Buttons.Add(this.sqlScriptButton);
			}
			else if (e.Button == this.ExportButton)
			{
				this.subToolBar.Buttons.Add(this.ExportImageButton);
				this.subToolBar.Buttons.Add(this.ExportXMLButton);
			}
			// The right toolbar copies the hovered command's enabled state, so a disabled Save
			// shows its tip in a disabled bar.
			this.subToolBar.Enabled = e.Button.Enabled;
			this.subToolBar.RefreshButtons();
		}

		/// <summary>
		/// As in the main list, an event with no subscriber is skipped.
		/// </summary>
		private void SubToolBar_ButtonClick(object sender, ButtonEventArgs e)
		{
			// Fixed sub-commands are matched by reference first; the graph and from-script entries
			// are the ones shown under New.
			if (e.Button == this.sqlScriptButton)
			{
				if (this.ImportSQLScriptClick != null) this.ImportSQLScriptClick(this, EventArgs.Empty);
			}
			else if (e.Button == this.ExportImageButton)
			{
				if (this.ExportImageClick != null) this.ExportImageClick(this, EventArgs.Empty);
			}
			else if (e.Button == this.ExportXMLButton)
			{
				if (this.ExportXMLClick != null) this.ExportXMLClick(this, EventArgs.Empty);
			}
			else if (e.Button == this.graphButton)
			{
				if (this.NewGraphClick != null) this.NewGraphClick(this, EventArgs.Empty);
			}
			else if (e.Button == this.NewFromSQLScriptButton)
			{
				if (this.NewFromSQLScriptClick != null) this.NewFromSQLScriptClick(this, EventArgs.Empty);
			}
			else
			{
				// Any other entry is treated as a recent file: its Tag must be a non-empty string,
				// which becomes the OpenMRU link text, otherwise the click does nothing.
				string text = e.Button.Tag as string;
				if (text != null && text.Length > 0 && this.OpenMRU != null)
				{
					this.OpenMRU(this, new LinkClickedEventArgs(text));
				}
			}
		}

		private void FileMenuControl_VisibleChanged(object sender, EventArgs e)
		{
			// Acts only when the control becomes visible: the right toolbar is emptied so no
			// earlier hover content shows, then Popup lets the host adjust buttons before use.
			if (base.Visible)
			{
				this.subToolBar.Buttons.Clear();
				this.subToolBar.RefreshButtons();
				if (this.Popup != null)
				{
					this.Popup(this, EventArgs.Empty);
				}
			}
		}

		private void FileMenuControl_Paint(object sender, PaintEventArgs e)
		{
			// Skipped in the designer and until the main form's theme is loaded; otherwise the
			// whole control gets a 225-degree gradient from Control to ControlLightLight, and the
			// brush is disposed after the fill.
			if (!base.DesignMode && AppHost.MainForm.Theme.IsLoaded)
			{
				Rectangle rectangle = new Rectangle(0, 0, base.Width, base.Height);
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rectangle, SystemColors.Control, SystemColors.ControlLightLight, 225f, false);
				e.Graphics.FillRectangle(brush, rectangle);
				brush.Dispose();
			}
		}

		private void btnExit_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Runs once before the first FileMenuControl is created, loading the strings stored under
		/// Controls.FileMenuControl.
		/// </summary>
		static FileMenuControl()
		{
			resourceStrings = AppHost.CreateResourceStrings("Controls.FileMenuControl");
		}
	}
}
