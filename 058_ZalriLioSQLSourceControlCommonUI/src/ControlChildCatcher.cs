/*
 * Calls a callback for a control and for every descendant of type T, now and later: it walks the
 * existing child tree and hooks ControlAdded at each level, so controls added afterwards are
 * caught too.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	class ControlChildCatcher<T> where T : class
	{
		private readonly Action<Control> m_Catcher;

		public ControlChildCatcher(Action<T> catcher)
		{
			m_Catcher = control =>
			{
				var local = control as T;
				if (local != null)
					catcher(local);
			};
		}

		public void CatchAll(Control control)
		{
			// Throws off the UI thread, since reading Controls and adding handlers must happen on
			// the control's own thread.
			if (control.InvokeRequired)
				throw new InvalidOperationException("Shouldn't be doing this off the UI thread");
			CatchRecursive(control);
		}

		private void CatchRecursive(Control control)
		{
			m_Catcher(control);
			// A later child runs through CatchAll, which catches it, its own children, and hooks
			// them in turn.
			control.ControlAdded += (_, e) => CatchAll(e.Control);
			foreach (Control subControl in control.Controls)
				CatchRecursive(subControl);
		}
	}
}
