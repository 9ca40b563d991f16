/*
 * Lets engine code ask the UI to open a query tab or show a warning box by sending each request
 * through the service-located IDelayedInvoker, which runs the UI work on the UI thread.
 * BackgroundCallBacks is the concrete type and adds nothing to the shared abstract base.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	class BackgroundCallBacks : SourceControlConnectionCallBacks
	{
	}

	abstract class SourceControlConnectionCallBacks : ISourceControlConnectionCallBacks
	{
		public void CloseQueryWindows()
		{
			ServiceLocator.Get<IDelayedInvoker>().BeginInvoke(new Action(() => {}), null);
		}

		public void OpenQueryWindow(string fileName)
		{
			// The synchronous Invoke is used here, unlike the BeginInvoke above, so the caller
			// waits until OpenNewTab has run with the given file name.
			ServiceLocator.Get<IDelayedInvoker>().Invoke(new Action(() => ServiceLocator.Get<IView>().OpenNewTab(fileName)), null);
		}

		public void Warn(string caption, string message)
		{
			// Also synchronous, so the caller is held until the user dismisses the warning box.
			ServiceLocator.Get<IDelayedInvoker>().Invoke(new Action(() => MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning)), null);
		}
	}
}
