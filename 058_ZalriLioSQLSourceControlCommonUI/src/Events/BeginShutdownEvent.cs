/*
 * An event message, with no data, that tells DelayedInvoker shutdown has begun.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
	public class BeginShutdownEvent
	{
	}
}
