/*
 * Provides a search box with an object-type filter drop-down and raises SearchRequested with the
 * current text and filter. Typing goes through searchTimer, whose ProdBack handler raises the
 * event, while choosing a filter raises it at once through the Filter setter. A prompt label sits
 * over the empty text box whenever it is not focused, and the filter button is painted by hand to
 * show either the no-filtering text or the chosen type's image, followed by a drop-down wedge. An
 * optional IObjectTypeFilter limits which types the menu offers, and Reset clears text and filter,
 * with or without a search.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using App.Core;
using App.Dependencies;
using App.Diagram;
using DependencyTracker.Core;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;

namespace App.Controls;

internal class GraphSearchControl : UserControl
{
	private readonly BatchTimer searchTimer;

	private readonly ResourceStrings resources;

	private const int FilterButtonMargin = 3;

	private const int WedgeOverlap = 4;

	private const int MenuImageSize = 16;

	private BarDockControl barDockControlBottom;

	private BarDockControl barDockControlLeft;

	private BarDockControl barDockControlRight;

	private BarDockControl barDockControlTop;

	private BarManager barManager;

	private BevelPanel bevelPanel;

	private SimpleButton btnFilter;

	private SimpleButton btnSearch;

	private IContainer components;

	private Label lblSearchPrompt;

	private DependencyViewerObjectType filter;

	private PopupMenu filterMenu;

	private IObjectTypeFilter objectTypeFilter;

	private ToolTip toolTip;

	private TextEdit txtSearch;

	/// <summary>
	/// Backing delegate for SearchRequested, read by OnSearchRequested.
	/// </summary>
	private SelectionEventHandler searchRequested;

	public string SearchPrompt
	{
		get
		{
			return lblSearchPrompt.Text;
		}
		set
		{
			lblSearchPrompt.Text = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool AllowFiltering
	{
		get
		{
			return btnFilter.Visible;
		}
		set
		{
			if (btnFilter.Visible != value)
			{
				if (!value)
				{
					btnFilter.Visible = false;
					// With the button hidden, the text box stretches to the button's right edge;
					// when it is shown again, the text box stops one pixel before it.
					txtSearch.Width = btnFilter.Right - txtSearch.Left;
				}
				else
				{
					btnFilter.Visible = true;
					txtSearch.Width = btnFilter.Left - 1 - txtSearch.Left;
				}
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DependencyViewerObjectType Filter
	{
		get
		{
			return filter;
		}
		set
		{
			// Every set raises SearchRequested, even when the value does not change;
			// SetFilterWithoutSearch only stores it and repaints.
			SetFilterWithoutSearch(value);
			OnSearchRequested();
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string SearchString
	{
		get
		{
			return txtSearch.Text;
		}
		set
		{
			txtSearch.Text = value;
			UpdatePrompt();
			Invalidate();
		}
	}

	public bool Filtering
	{
		get
		{
			// True when any type other than None is selected.
			return Filter != DependencyViewerObjectType.None;
		}
		set
		{
			if (value)
			{
				// Only false is accepted, since true names no type; clearing writes the field
				// directly, with no repaint and no event.
				throw new ArgumentException("GraphSearchControl.Filtering", "value");
			}
			filter = DependencyViewerObjectType.None;
		}
	}

	public event SelectionEventHandler SearchRequested
	{
		add
		{
			// Lock-free add: the combined delegate is stored only if the field still holds the
			// value it was built from, otherwise it retries with the newer value.
			SelectionEventHandler current = searchRequested;
			SelectionEventHandler previous;
			do
			{
				previous = current;
				SelectionEventHandler combined = (SelectionEventHandler)Delegate.Combine(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref searchRequested, combined, previous);
			}
			while ((object)current != previous);
		}
		remove
		{
			SelectionEventHandler current = searchRequested;
			SelectionEventHandler previous;
			do
			{
				previous = current;
				SelectionEventHandler remaining = (SelectionEventHandler)Delegate.Remove(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref searchRequested, remaining, previous);
			}
			while ((object)current != previous);
		}
	}

	public GraphSearchControl()
	{
		searchTimer = new BatchTimer();
		resources = AppHost.CreateResourceStrings("Controls.GraphSearchControl");
		InitializeComponent();
		// Must follow InitializeComponent, because it writes to the label created there.
		LoadStrings();
		bevelPanel.ForeColor = SystemColors.Control;
		// In the designer, the prompt, tooltips, timer hookup and filter menu are all skipped.
		if (!base.DesignMode)
		{
			lblSearchPrompt.Font = AppHost.Fonts.DialogItalic;
			ShowPrompt();
			searchTimer.ProdBack += searchTimer_ProdBack;
			toolTip.SetToolTip(lblSearchPrompt, resources["SearchTip"]);
			toolTip.SetToolTip(txtSearch, resources["SearchTip"]);
			toolTip.SetToolTip(btnFilter, resources["FilterTip"]);
			toolTip.SetToolTip(btnSearch, resources["SearchButtonTip"]);
			BuildFilterMenu();
			EnabledChanged += GraphSearchControl_EnabledChanged;
		}
	}

	/// <summary>
	/// A null typeFilter allows every type; otherwise a current filter that it excludes is reset to
	/// None, which also raises SearchRequested.
	/// </summary>
	public void SetObjectTypeFilter(IObjectTypeFilter typeFilter)
	{
		objectTypeFilter = typeFilter;
		if (objectTypeFilter != null && !objectTypeFilter.IsSelected(Filter))
		{
			Filter = DependencyViewerObjectType.None;
		}
	}

	public void ClearObjectTypeFilter()
	{
		objectTypeFilter = null;
	}

	/// <summary>
	/// Clears text and filter and raises SearchRequested.
	/// </summary>
	public void ResetSearch()
	{
		Reset(silent: false);
	}

	/// <summary>
	/// Same as ResetSearch, but the filter is cleared without raising the event from here.
	/// </summary>
	public void ResetSearchSilently()
	{
		Reset(silent: true);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void LoadStrings()
	{
		lblSearchPrompt.Text = resources["SearchPrompt"];
	}

	private void BuildFilterMenu()
	{
		filterMenu = new HoverPopupMenu(barManager);
		ArrayList arrayList = new ArrayList();
		// One check item per field of DependencyViewerObjectType; Tag keeps the enum value that
		// ShowFilterMenu and filterItem_ItemClick read back.
		foreach (EnumField item in new EnumReflector(DependencyViewerObjectType.None))
		{
			DependencyViewerObjectType value = (DependencyViewerObjectType)(int)item.Value;
			string text = ObjectTypeLabels.GetDependencyViewerLabel(value);
			Image image = GraphicsHelper.GetScaledImage(text + "_SmallImage", DatabaseObjectImages.GetTypeImage(value), 16, 16);
			if (value == DependencyViewerObjectType.None)
			{
				text = resources["NoFiltering"];
				image = GraphicsHelper.GetScaledImage("Filter_SmallImage", AppHost.Images.Controls["Filter"], 16, 16);
			}
			BarCheckItem barCheckItem = new BarCheckItem(barManager);
			barCheckItem.Caption = text;
			barCheckItem.Glyph = image;
			barCheckItem.Tag = value;
			barCheckItem.ItemClick += filterItem_ItemClick;
			arrayList.Add(barCheckItem);
		}
		// Sorting comes after None's caption is replaced, so that entry sorts by its localized
		// text like the others.
		arrayList.Sort(new CaptionComparer());
		foreach (BarItem menuItem in arrayList)
		{
			filterMenu.AddItem(menuItem);
		}
	}

	private void ShowFilterMenu()
	{
		foreach (BarItemLink itemLink in filterMenu.ItemLinks)
		{
			BarCheckItem barCheckItem = (BarCheckItem)itemLink.Item;
			DependencyViewerObjectType flag = (DependencyViewerObjectType)barCheckItem.Tag;
			// Visibility is recomputed on each show, so changes to objectTypeFilter take effect
			// the next time the menu opens.
			if (objectTypeFilter != null && !objectTypeFilter.IsSelected(flag))
			{
				barCheckItem.Visibility = BarItemVisibility.Never;
			}
			else
			{
				barCheckItem.Visibility = BarItemVisibility.Always;
			}
			// The current filter is checked and shown in bold; all other entries use the normal
			// font.
			barCheckItem.Checked = filter == flag;
			barCheckItem.Appearance.Options.UseFont = true;
			if (barCheckItem.Checked)
			{
				barCheckItem.Appearance.Font = AppHost.Fonts.DialogBold;
			}
			else
			{
				barCheckItem.Appearance.Font = AppHost.Fonts.Dialog;
			}
		}
		// Opens at the button's bottom-left corner, in screen coordinates.
		filterMenu.ShowPopup(barManager, btnFilter.PointToScreen(new Point(0, btnFilter.Height)));
	}

	private void SetFilterWithoutSearch(DependencyViewerObjectType newFilter)
	{
		filter = newFilter;
		btnFilter.Invalidate();
	}

	private void Reset(bool silent)
	{
		ClearObjectTypeFilter();
		txtSearch.Text = string.Empty;
		if (!silent)
		{
			Filter = DependencyViewerObjectType.None;
		}
		else
		{
			SetFilterWithoutSearch(DependencyViewerObjectType.None);
		}
		// While the text box has focus the prompt stays hidden; txtSearch_Leave shows it later if
		// the text is still empty.
		if (!txtSearch.Focused)
		{
			ShowPrompt();
		}
	}

	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(GraphSearchControl));
		btnFilter = new SimpleButton();
		btnSearch = new SimpleButton();
		txtSearch = new TextEdit();
		bevelPanel = new BevelPanel();
		lblSearchPrompt = new Label();
		toolTip = new ToolTip(components);
		barManager = new BarManager();
		barDockControlTop = new BarDockControl();
		barDockControlBottom = new BarDockControl();
		barDockControlLeft = new BarDockControl();
		barDockControlRight = new BarDockControl();
		((ISupportInitialize)txtSearch.Properties).BeginInit();
		((ISupportInitialize)barManager).BeginInit();
		SuspendLayout();
		btnFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		btnFilter.Location = new Point(232, 8);
		btnFilter.Name = "btnFilter";
		btnFilter.Size = new Size(32, 21);
		btnFilter.TabIndex = 20;
		btnFilter.Click += btnFilter_Click;
		btnFilter.Paint += btnFilter_Paint;
		btnSearch.Image = (Image)componentResourceManager.GetObject("btnSearch.Image");
		btnSearch.Location = new Point(5, 8);
		btnSearch.Name = "btnSearch";
		btnSearch.Size = new Size(21, 21);
		btnSearch.TabIndex = 30;
		btnSearch.Click += btnSearch_Click;
		txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		txtSearch.EditValue = "";
		txtSearch.Location = new Point(30, 8);
		txtSearch.Name = "txtSearch";
		txtSearch.Size = new Size(198, 20);
		txtSearch.TabIndex = 10;
		txtSearch.Leave += txtSearch_Leave;
		txtSearch.TextChanged += txtSearch_TextChanged;
		txtSearch.Enter += txtSearch_Enter;
		bevelPanel.BevelShape = BevelPanel.BevelStyle.Rectangle;
		bevelPanel.BorderColor = SystemColors.ControlDark;
		bevelPanel.Dock = DockStyle.Fill;
		bevelPanel.Location = new Point(0, 0);
		bevelPanel.Name = "bevelPanel";
		bevelPanel.Size = new Size(272, 34);
		bevelPanel.TabIndex = 4;
		lblSearchPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		lblSearchPrompt.BackColor = SystemColors.Window;
		lblSearchPrompt.Location = new Point(80, 8);
		lblSearchPrompt.Name = "lblSearchPrompt";
		lblSearchPrompt.Size = new Size(96, 16);
		lblSearchPrompt.TabIndex = 5;
		lblSearchPrompt.Text = "lblSearchPrompt";
		lblSearchPrompt.MouseDown += lblSearchPrompt_MouseDown;
		barManager.DockControls.Add(barDockControlTop);
		barManager.DockControls.Add(barDockControlBottom);
		barManager.DockControls.Add(barDockControlLeft);
		barManager.DockControls.Add(barDockControlRight);
		barManager.Form = this;
		barManager.MaxItemId = 0;
		Controls.Add(lblSearchPrompt);
		Controls.Add(txtSearch);
		Controls.Add(btnSearch);
		Controls.Add(btnFilter);
		Controls.Add(bevelPanel);
		Controls.Add(barDockControlLeft);
		Controls.Add(barDockControlRight);
		Controls.Add(barDockControlBottom);
		Controls.Add(barDockControlTop);
		base.Name = "GraphSearchControl";
		base.Size = new Size(272, 34);
		((ISupportInitialize)txtSearch.Properties).EndInit();
		((ISupportInitialize)barManager).EndInit();
		ResumeLayout(performLayout: false);
	}

	private void HidePrompt()
	{
		lblSearchPrompt.Hide();
		// Sent to the back so it no longer covers the text box.
		lblSearchPrompt.SendToBack();
	}

	private void ShowPrompt()
	{
		// The label covers the text box inset by 2 pixels on each side; with the designer bounds
		// (30, 8, 198×20) it becomes (32, 10, 194×16).
		if (txtSearch.Text.Length == 0)
		{
			Rectangle bounds = txtSearch.Bounds;
			bounds.Inflate(-2, -2);
			lblSearchPrompt.Bounds = bounds;
			lblSearchPrompt.BringToFront();
			lblSearchPrompt.Show();
		}
	}

	private void UpdatePrompt()
	{
		// Used by SearchString, where text changes without focus changes.
		if (txtSearch.Text.Length > 0)
		{
			HidePrompt();
		}
		else
		{
			ShowPrompt();
		}
	}

	private void txtSearch_Enter(object sender, EventArgs e)
	{
		HidePrompt();
	}

	private void txtSearch_Leave(object sender, EventArgs e)
	{
		ShowPrompt();
	}

	private void lblSearchPrompt_MouseDown(object sender, MouseEventArgs e)
	{
		// Clicking the prompt focuses the text box, whose Enter handler hides the prompt.
		txtSearch.Focus();
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		txtSearch.Focus();
		txtSearch.SelectAll();
	}

	private void txtSearch_TextChanged(object sender, EventArgs e)
	{
		// Keystrokes only trigger the timer; the search is raised later by searchTimer_ProdBack.
		searchTimer.Trigger();
	}

	private void searchTimer_ProdBack(object sender, EventArgs e)
	{
		OnSearchRequested();
	}

	private void OnSearchRequested()
	{
		if (searchRequested != null)
		{
			// The args capture the text and filter as they are at this moment.
			searchRequested(this, new SearchRequestedEventArgs(txtSearch.Text, filter));
		}
	}

	private void btnFilter_Paint(object sender, PaintEventArgs e)
	{
		if (base.DesignMode)
		{
			return;
		}
		string text = resources["NoFiltering"];
		SizeF textSize = e.Graphics.MeasureString(text, AppHost.Fonts.Dialog, int.MaxValue, AppHost.StringFormats.List);
		bool noFilter = filter == DependencyViewerObjectType.None;
		bool hot = false;
		// The cursor being over the button selects the hot wedge image.
		if (btnFilter.Bounds.Contains(PointToClient(Cursor.Position)))
		{
			hot = true;
		}
		// Content area is the button inset by 3 pixels on each side; the 32×21 designer size
		// leaves 26×15.
		Rectangle rectangle = new Rectangle(3, 3, btnFilter.Width - 6, btnFilter.Height - 6);
		Image filterImage = AppHost.Images.Controls["Filter"];
		Image wedgeImage = ((!hot) ? AppHost.Images.Controls["WedgeDown"] : AppHost.Images.Controls["WedgeDownHot"]);
		Size size;
		if (!noFilter)
		{
			filterImage = DatabaseObjectImages.GetTypeImage(filter);
			// The type image is scaled to fit the content area.
			size = GraphicsHelper.ScaleToFit(filterImage, rectangle.Size);
		}
		else
		{
			// With no filter, the no-filtering text is drawn at its measured size.
			size = new Size((int)textSize.Width, (int)textSize.Height);
		}
		// The wedge overlaps the content by 4 pixels, so the pair is 4 pixels narrower than their
		// sum; e.g. a 16-pixel image and an 8-pixel wedge give 20.
		int totalWidth = size.Width + wedgeImage.Width - 4;
		// Centers the pair horizontally; for a 32-pixel button and a total width of 20, X = 16 -
		// 10 = 6.
		rectangle.X = btnFilter.Width / 2 - totalWidth / 2;
		if (!noFilter)
		{
			e.Graphics.DrawImage(filterImage, rectangle.Left, rectangle.Top, size.Width, size.Height);
		}
		else
		{
			e.Graphics.DrawString(text, AppHost.Fonts.Dialog, SystemBrushes.WindowText, new RectangleF(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height), AppHost.StringFormats.List);
		}
		// The wedge starts 4 pixels before the content's right edge and is aligned with its
		// bottom.
		e.Graphics.DrawImage(wedgeImage, rectangle.Left + size.Width - 4, rectangle.Top + size.Height - wedgeImage.Height, wedgeImage.Width, wedgeImage.Height);
	}

	private void btnFilter_Click(object sender, EventArgs e)
	{
		ShowFilterMenu();
	}

	private void filterItem_ItemClick(object sender, ItemClickEventArgs e)
	{
		DependencyViewerObjectType selected = (DependencyViewerObjectType)e.Item.Tag;
		// Goes through the Filter setter, so the search runs at once rather than through the
		// timer.
		Filter = selected;
	}

	private void GraphSearchControl_EnabledChanged(object sender, EventArgs e)
	{
		// The prompt background follows the enabled state, so it matches the text box behind it.
		if (Enabled)
		{
			lblSearchPrompt.BackColor = SystemColors.Window;
		}
		else
		{
			lblSearchPrompt.BackColor = SystemColors.Control;
		}
	}

	/// <summary>
	/// Orders menu items by caption using string.CompareTo, a culture-sensitive comparison.
	/// </summary>
	private class CaptionComparer : IComparer
	{
		public CaptionComparer()
		{
		}

		int IComparer.Compare(object x, object y)
		{
			BarItem barItem = (BarItem)x;
			BarItem barItem2 = (BarItem)y;
			return barItem.Caption.CompareTo(barItem2.Caption);
		}
	}
}
