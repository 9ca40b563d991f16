using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DependencyTracker.Core;

/// <summary>
/// Lets only pages be dropped into the pane and adds paging verbs to the designer.
/// </summary>
internal class MultiPaneDesigner : ParentControlDesigner
{
	public override DesignerVerbCollection Verbs => new DesignerVerbCollection
	{
		new DesignerVerb("Add Page", OnAddPage),
		new DesignerVerb("Next Page", OnNextPage),
		new DesignerVerb("Previous Page", OnPreviousPage)
	};

	public override bool CanParent(ControlDesigner controlDesigner)
	{
		if (controlDesigner is MultiPanePageDesigner)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returning false leaves mouse clicks on the pane to the designer.
	/// </summary>
	protected override bool GetHitTest(Point point)
	{
		return false;
	}

	public override bool CanParent(Control control)
	{
		if (control is MultiPanePage)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates the page through the designer host, inside a transaction with change notices around
	/// it. The new page is then serialized and can be undone.
	/// </summary>
	private void OnAddPage(object sender, EventArgs e)
	{
		MultiPane pane = Control as MultiPane;
		IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
		IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
		DesignerTransaction designerTransaction = designerHost.CreateTransaction("Add Page");
		MultiPanePage page = (MultiPanePage)designerHost.CreateComponent(typeof(MultiPanePage));
		componentChangeService.OnComponentChanging(pane, null);
		pane.Pages.Add(page);
		componentChangeService.OnComponentChanged(pane, null, null, null);
		designerTransaction.Commit();
	}

	private void OnNextPage(object sender, EventArgs e)
	{
		MultiPane pane = Control as MultiPane;
		// Stops at the last page, so the SelectedIndex setter never sees an out-of-range value.
		if (pane.SelectedIndex < pane.Pages.Count - 1)
		{
			pane.SelectedIndex++;
		}
	}

	private void OnPreviousPage(object sender, EventArgs e)
	{
		MultiPane pane = Control as MultiPane;
		if (pane.SelectedIndex > 0)
		{
			pane.SelectedIndex--;
		}
	}
}
