/*
 * A bindable command identified by a Command value. It holds enabled, visible and name state, each
 * with a change event, plus the UI statuses that disable it. Execute has the shape of an event
 * handler, and there is also an Executer event.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands
{
	public interface ICommand
	{
		Command Command { get; }

		UIStatus DisabledUIStatuses { get; set; }

		bool UpdateControlText { get; set; }

		bool Enabled { get; set; }

		bool Visible { get; set; }

		string Name { get; set; }

		event MethodInvoker Executer;

		event EventHandler VisibleChanged;

		event EventHandler EnabledChanged;

		event EventHandler NameChanged;

		void Execute(object sender, EventArgs ea);
	}
}
