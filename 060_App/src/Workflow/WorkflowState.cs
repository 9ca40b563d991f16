/*
 * Holds one immutable, named workflow state with its outgoing transitions and an optional setup
 * callback that runs when the state is entered.
 */
namespace Workflow
{
	internal class WorkflowState
	{
		private readonly string name;
		private readonly WorkflowTransition[] exitStates;
		/// <summary>
		/// Null when the state is built with the two-argument constructor. In that case the state
		/// machine raises its SetupState event instead.
		/// </summary>
		private readonly VoidCallback setup;

		public WorkflowState(string name, WorkflowTransition[] exitStates)
		{
            this.name = name;
            this.exitStates = exitStates;
            this.setup = null;
		}

		public WorkflowState(string name, WorkflowTransition[] exitStates, VoidCallback setup)
		{
            this.name = name;
            this.exitStates = exitStates;
            this.setup = setup;
		}

		public string Name
		{
			get => this.name;
        }

		public WorkflowTransition[] ExitStates
		{
			get => this.exitStates;
        }

		public VoidCallback Setup
		{
			get => this.setup;
        }
	}
}
