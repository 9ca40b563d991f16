using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace DependencyTracker.Core;

internal class MultiPanePageDesigner : ParentControlDesigner
{
	public override DesignerVerbCollection Verbs => new DesignerVerbCollection
	{
		new DesignerVerb("Remove Page", OnRemovePage)
	};

	/// <summary>
	/// Inside a pane, the page is removed from the page list and the controls, then destroyed
	/// through the host so the removal can be undone. A page with no pane is only disposed.
	/// </summary>
	private void OnRemovePage(object sender, EventArgs e)
	{
		MultiPanePage page = Control as MultiPanePage;
		IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
		IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
		DesignerTransaction designerTransaction = designerHost.CreateTransaction("Remove Page");
		if (page.Parent is MultiPane)
		{
			MultiPane pane = page.Parent as MultiPane;
			componentChangeService.OnComponentChanging(pane, null);
			pane.Pages.Remove(page);
			pane.Controls.Remove(page);
			componentChangeService.OnComponentChanged(pane, null, null, null);
			designerHost.DestroyComponent(page);
		}
		else
		{
			componentChangeService.OnComponentChanging(page, null);
			page.Dispose();
			componentChangeService.OnComponentChanged(page, null, null, null);
		}
		designerTransaction.Commit();
	}
}
