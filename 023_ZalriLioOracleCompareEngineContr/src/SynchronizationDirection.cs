/*
 * Synchronization direction: source 1 to 2 is 0, and 2 to 1 is 1.
 */
namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
	public enum SynchronizationDirection
	{
		From1To2 = 0,
		From2To1 = 1
	}
}
