/*
 * Carries the state that was just entered, raised with SetupState when that state has no setup
 * callback.
 */
using System;

namespace Workflow
{
	internal class WorkflowStateEventArgs : EventArgs
	{
		private readonly WorkflowState state;

		public WorkflowStateEventArgs(WorkflowState state)
		{
			this.state = state;
		}

		public WorkflowState State
		{
			get => this.state;
		}
	}
}
