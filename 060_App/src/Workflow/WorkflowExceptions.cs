using System;

namespace Workflow
{
	// The state machine's errors (WorkflowStateMachine). Written for this build from their callers;
	// the original classes are in no file.

	/// <summary>Advance was called before GoToState chose a state.</summary>
	internal class NoActiveStateException : InvalidOperationException
	{
		public NoActiveStateException()
			: base("The workflow has no current state.")
		{
		}
	}

	/// <summary>No state of the machine has the name asked for.</summary>
	internal class SortStateException : ArgumentException
	{
		public SortStateException(string name)
			: base(string.Format("The workflow has no state named '{0}'.", name))
		{
		}
	}

	/// <summary>A state without its own setup was entered and nothing handles SetupState.</summary>
	internal class MissingStateSetupException : InvalidOperationException
	{
		public MissingStateSetupException(string name)
			: base(string.Format("The workflow state '{0}' has no setup.", name))
		{
		}
	}
}
