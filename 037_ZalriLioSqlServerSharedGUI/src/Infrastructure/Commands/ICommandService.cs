/*
 * Looks up commands by Command value and applies a UI status update.
 */
namespace ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands
{
	public interface ICommandService
	{
		ICommand this[Command key] { get; }

		void UpdateUIStatus(UIStatus uiStatus);
	}
}
