/*
 * Names the task callback that still has to be made, or None.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model
{
	internal enum TaskState
	{
		None,
		NeedToCallFinished,
		NeedToCallRefresh,
		NeedToCallCancel,
		NeedToCallException,
		NeedToCallStarted
	}
}
