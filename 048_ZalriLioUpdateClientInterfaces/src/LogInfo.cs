/*
 * Delegate shape for informational logging, which DefaultUpdateLogger calls with each message.
 */
namespace ZalriLio.Update.Client.Interfaces
{
	public delegate void LogInfo(string message);
}
