/*
 * Exposes licence actions as integration commands, keeping the window that is passed to
 * serial-number deactivation.
 */
using System.Windows.Forms;
using RichTextFormatting;

namespace DebuggerIntegration
{
	internal class LicenceCommands : IIntegrationCommand
	{
		private readonly IWin32Window _win32Window;

		public LicenceCommands(IWin32Window win32Window)
		{
			_win32Window = win32Window;
		}

		#region IIntegrationCommand Members

		public CommandState GetLicenceStatus()
		{
			// Enabled exactly when the current licence reports itself valid.
			if (!LicenceManager.Licence.IsValid())
				return CommandState.Disabled;

			return CommandState.Enabled;
		}

		public void DeactivateSerialNumber()
		{
			LicenceManager.DeactivateSerialNumber(_win32Window);
		}

		#endregion
	}
}
