/*
 * Event data carrying one command bar, fixed at construction and read-only thereafter.
 */
using System;

namespace Reflector
{
	public class CommandBarCollectionEventArgs : EventArgs
	{
		public CommandBarCollectionEventArgs(ICommandBar commandBar)
		{
			this.CommandBar = commandBar;
		}

		public ICommandBar CommandBar { get; private set; }
	}
}
