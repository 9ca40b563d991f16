using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace DependencyTracker.Core;

/// <summary>
/// Vertical bar of check buttons added at run time, docked on the left. It passes on their
/// down-state changes.
/// </summary>
internal class OptionsFormNavigationPane : XtraUserControl
{
	private Bar bar;

	private BarAndDockingController barAndDockingController;

	private BarDockControl barDockControlBottom;

	private BarDockControl barDockControlLeft;

	private BarDockControl barDockControlRight;

	private BarDockControl barDockControlTop;

	private BarManager barManager;

	private IContainer components;

	private readonly ArrayList runTimeItems = new ArrayList();

	public event ItemClickEventHandler RunTimeItemDownChanged;

	public OptionsFormNavigationPane()
	{
		InitializeComponent();
	}

	public void AddRunTimeItem(string caption, Image image, int id)
	{
		BarLargeButtonItem barLargeButtonItem = new BarLargeButtonItem();
		barLargeButtonItem.ButtonStyle = BarButtonStyle.Check;
		barLargeButtonItem.Caption = caption;
		// A shared group index makes the buttons exclusive, so only one stays down.
		barLargeButtonItem.GroupIndex = 1;
		// The glyph is a copy, so the bar does not share the caller's image.
		barLargeButtonItem.LargeGlyph = CopyImage(image);
		barLargeButtonItem.DownChanged += OnRunTimeItemDownChanged;
		barLargeButtonItem.Id = id;
		if (image != null)
		{
			// Stretches the button to the pane width.
			barLargeButtonItem.MinSize = new Size(base.Width, 0);
		}
		barLargeButtonItem.Name = "RuntimeItem" + id;
		bar.AddItem(barLargeButtonItem);
		runTimeItems.Add(barLargeButtonItem);
		// The new button is made down, which raises the change event and deselects the others in
		// the group.
		barLargeButtonItem.Down = true;
	}

	public void SetRunTimeItemDown(int id, bool down)
	{
		foreach (BarItem item in runTimeItems)
		{
			if (item.Id == id)
			{
				((BarLargeButtonItem)item).Down = down;
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	protected Image CopyImage(Image image)
	{
		// The bitmap is created compatible with the window's graphics; the window handle must
		// exist or is created here.
		Graphics graphics = Graphics.FromHwnd(base.Handle);
		Bitmap bitmap = new Bitmap(image.Width, image.Height, graphics);
		graphics.Dispose();
		graphics = Graphics.FromImage(bitmap);
		graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
		graphics.Dispose();
		return bitmap;
	}

	private void InitializeComponent()
	{
		components = new Container();
		ResourceManager resourceManager = new ResourceManager(typeof(OptionsFormNavigationPane));
		barManager = new BarManager();
		bar = new Bar();
		barAndDockingController = new BarAndDockingController(components);
		barDockControlTop = new BarDockControl();
		barDockControlBottom = new BarDockControl();
		barDockControlLeft = new BarDockControl();
		barDockControlRight = new BarDockControl();
		((ISupportInitialize)barManager).BeginInit();
		((ISupportInitialize)barAndDockingController).BeginInit();
		SuspendLayout();
		barManager.Bars.AddRange(new Bar[1] { bar });
		barManager.Controller = barAndDockingController;
		barManager.DockControls.Add(barDockControlTop);
		barManager.DockControls.Add(barDockControlBottom);
		barManager.DockControls.Add(barDockControlLeft);
		barManager.DockControls.Add(barDockControlRight);
		barManager.Form = this;
		barManager.MainMenu = bar;
		barManager.MaxItemId = 1000000;
		bar.Appearance.BackColor = Color.White;
		bar.Appearance.Options.UseBackColor = true;
		bar.BarName = "Custom 1";
		bar.CanDockStyle = BarCanDockStyle.Left;
		bar.DockCol = 0;
		bar.DockRow = 0;
		bar.DockStyle = BarDockStyle.Left;
		bar.OptionsBar.AllowQuickCustomization = false;
		bar.OptionsBar.DisableClose = true;
		bar.OptionsBar.DisableCustomization = true;
		bar.OptionsBar.DrawDragBorder = false;
		bar.OptionsBar.RotateWhenVertical = false;
		bar.OptionsBar.UseWholeRow = true;
		bar.Text = "Custom 1";
		barAndDockingController.PaintStyleName = "OfficeXP";
		base.Controls.Add(barDockControlLeft);
		base.Controls.Add(barDockControlRight);
		base.Controls.Add(barDockControlBottom);
		base.Controls.Add(barDockControlTop);
		base.Name = "OptionsFormNavigationPane";
		base.Size = new Size(63, 408);
		((ISupportInitialize)barManager).EndInit();
		((ISupportInitialize)barAndDockingController).EndInit();
		ResumeLayout(performLayout: false);
	}

	private void OnRunTimeItemDownChanged(object sender, ItemClickEventArgs e)
	{
		if (RunTimeItemDownChanged != null)
		{
			RunTimeItemDownChanged(this, e);
		}
	}
}
