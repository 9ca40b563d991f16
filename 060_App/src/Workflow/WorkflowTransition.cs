/*
 * Pairs a grid column with the name of the state to enter. Advance picks the first transition
 * whose column matches and then looks up this name.
 */
namespace Workflow
{
	internal class WorkflowTransition
	{
		private readonly DevExpress.XtraGrid.Columns.GridColumn column;
		private readonly string destinationState;

		public WorkflowTransition(DevExpress.XtraGrid.Columns.GridColumn column, string destinationState)
		{
			this.column = column;
			this.destinationState = destinationState;
		}

		public DevExpress.XtraGrid.Columns.GridColumn Column
		{
			get
			{
				return this.column;
			}
		}

		public string DestinationState
		{
			get
			{
				return this.destinationState;
			}
		}
	}
}
