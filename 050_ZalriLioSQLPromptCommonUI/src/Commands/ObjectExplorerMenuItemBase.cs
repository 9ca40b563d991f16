/*
 * Base for licensed Object Explorer menu items: the shell's OnAction is sealed and routed onto the
 * UI thread, where the licence is checked before the subclass's OnUIThreadAction runs.
 */
using System.Drawing;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Menu;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public abstract class ObjectExplorerMenuItemBase : ActionExplorerMenuItemBase
	{
		protected readonly ILicence Licence;

		protected IDteAddinServices Services { get; private set; }

		public string Name { get; private set; }

		protected ObjectExplorerMenuItemBase(IDteAddinServices services, IObjectExplorer objectExplorer, ILicence licence, string name) : base(objectExplorer)
		{
			Services = services;
			Licence = licence;
			Name = name;
		}

		protected sealed override void OnAction(IObjectExplorerNode node)
		{
			var invokeAction = new System.Action<IObjectExplorerNode>(InvokeActionIfLicensed);
			if (Services.UIInvoker.InvokeRequired)
			{
				// BeginInvoke queues the call and returns at once, so OnAction can finish before
				// the action has run.
				Services.UIInvoker.BeginInvoke(invokeAction, new object[] { node });
			}
			else
			{
				invokeAction(node);
			}
		}
		
		public void InvokeActionIfLicensed(IObjectExplorerNode node)
		{
			// Checked on every invocation and not only in AppliesTo, because callers such as
			// ExplorerCommand call this method directly.
			if (!Licence.Enabled) return;
			OnUIThreadAction(node);
		}

		protected abstract void OnUIThreadAction(IObjectExplorerNode node);

        protected override Image ItemImage => null;

		public override Image ToolStripImage => null;
	}
}
