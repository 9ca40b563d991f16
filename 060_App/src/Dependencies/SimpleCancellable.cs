/*
 * Stores a status handler and returns it unchanged; cancelling does nothing.
 */
using ZalriLio.Legacy.ProgressTasks;

namespace Dependencies
{
	class SimpleCancellable : ICancellable
	{
		private StatusEventHandler _statusUpdate;

		void ICancellable.CancelOperation()
		{
		}

		StatusEventHandler ICancellable.Status
		{
			get { return _statusUpdate; }
			set { _statusUpdate = value; }
		}
	}
}
