/*
 * Integration command that reports help scope const_2 and opens a fixed web help topic, ignoring
 * WebHelpException.
 */
using ZalriLio.Reflector.Tools;

namespace DebuggerIntegration
{
	internal class HelpLauncher : IIntegrationCommand
	{
		public CommandState GetHelpScope()
		{
			return CommandState.const_2;
		}

		public void ShowWebHelp()
		{
			try
			{
				global::AppSupport.HelpLauncher.smethod_2(11001L);
			}
			catch ( WebHelpException )
			{
			}
		}
	}
}
