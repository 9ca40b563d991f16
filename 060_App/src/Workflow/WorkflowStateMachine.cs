/*
 * Moves between named workflow states. GoToState jumps to a state by name, and Advance follows the
 * first transition of the current state whose column matches the given column. Each entry runs the
 * state's Setup callback if there is one, and otherwise raises SetupState. Names are found by
 * linear search, so when names are duplicated the first one in the array wins.
 */
using DevExpress.XtraGrid.Columns;

namespace Workflow
{
	internal class WorkflowStateMachine
	{
		private WorkflowState currentState;
		private readonly WorkflowState[] states;

		public WorkflowStateMachine(WorkflowState[] states)
		{
            this.states = states;
		}

        public event StatusEventHandler2 SetupState;

        public void GoToState(string name)
        {
            this.currentState = this.FindState(name);
            this.SetupCurrentState();
        }

        /// <summary>
        /// Throws if no state has been entered yet. Returns false and keeps the current state when
        /// no transition matches. Columns are compared by reference.
        /// </summary>
        public bool Advance(GridColumn column)
        {
            if (this.currentState == null) {
                throw new NoActiveStateException();
            }

            foreach (WorkflowTransition transition in this.currentState.ExitStates) {
                if (transition.Column == column) {
                    this.currentState = this.FindState(transition.DestinationState);
                    this.SetupCurrentState();
                    return true;
                }
            }
            return false;
        }

        private WorkflowState FindState(string name)
        {
            foreach (WorkflowState state in this.states) {
                if (state.Name == name) {
                    return state;
                }
            }
            // An unknown name throws here, before currentState is reassigned, so the current state
            // is left unchanged.
            throw new SortStateException(name);
        }

        private void SetupCurrentState()
        {
            if (this.currentState.Setup != null) {
                this.currentState.Setup.Invoke();
            } else {
                if (this.SetupState == null) {
                    // This exception is thrown after currentState already points to the new state.
                    throw new MissingStateSetupException(this.currentState.Name);
                }

                this.SetupState(this, new WorkflowStateEventArgs(this.currentState));
            }
        }
	}
}
