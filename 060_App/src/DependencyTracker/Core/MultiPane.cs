using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DependencyTracker.Core;

/// <summary>
/// Container that shows one page at a time, with design-time verbs from MultiPaneDesigner.
/// </summary>
[Designer(typeof(MultiPaneDesigner))]
[ToolboxItem(true)]
internal class MultiPane : XtraUserControl
{
	public const int DefaultCapacity = 100;

	private readonly Container components;

	private readonly PageCollection pages;

	private MultiPanePage page;

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public PageCollection Pages => pages;

	/// <summary>
	/// Index -1 means no page is shown. With no pages, any value clears the page instead of
	/// throwing.
	/// </summary>
	internal int SelectedIndex
	{
		get
		{
			return Pages.IndexOf(Page);
		}
		set
		{
			if (Pages.Count == 0)
			{
				ShowPage(-1);
				return;
			}
			if (value >= -1 && value < Pages.Count)
			{
				ShowPage(value);
				return;
			}
			throw new ArgumentOutOfRangeException("SelectedIndex", value, "The SelectedIndex must be between 0 and " + Convert.ToString(Pages.Count - 1));
		}
	}

	public MultiPanePage Page
	{
		get
		{
			return page;
		}
		private set
		{
			page = value;
		}
	}

	public MultiPane()
	{
		pages = new PageCollection(this);
		InitializeComponent();
	}

	protected internal void ShowPage(int index)
	{
		if (index >= 0 && index <= Pages.Count)
		{
			MultiPanePage page = Pages[index];
			ActivatePage(page);
		}
		else
		{
			ActivatePage(null);
		}
	}

	/// <summary>
	/// The previous page is hidden before the new one is docked and brought to front. This keeps a
	/// single visible page.
	/// </summary>
	protected internal void ActivatePage(MultiPanePage newPage)
	{
		if (Page != null)
		{
			Page.Visible = false;
		}
		Page = newPage;
		if (Page != null)
		{
			Page.Parent = this;
			if (!Contains(Page))
			{
				base.Container.Add(Page);
			}
			Page.Dock = DockStyle.Fill;
			Page.Visible = true;
			Page.BringToFront();
			Page.FocusFirstControl();
		}
		if (Page != null)
		{
			Page.Invalidate();
		}
		else
		{
			Invalidate();
		}
	}

	/// <summary>
	/// Invalidation is passed on to the shown page and its children, so they repaint with the pane.
	/// </summary>
	protected override void OnInvalidated(InvalidateEventArgs e)
	{
		base.OnInvalidated(e);
		if (Page != null)
		{
			Page.Invalidate(invalidateChildren: true);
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

	private void InitializeComponent()
	{
		base.Name = "MultiPane";
		Load += MultiPane_Load;
	}

	/// <summary>
	/// On load, the current page is kept if set; otherwise the first page or none is shown.
	/// </summary>
	private void MultiPane_Load(object sender, EventArgs e)
	{
		if (SelectedIndex > 0)
		{
			ShowPage(SelectedIndex);
		}
		else if (Pages.Count > 0)
		{
			ShowPage(0);
		}
		else
		{
			ShowPage(-1);
		}
	}
}
