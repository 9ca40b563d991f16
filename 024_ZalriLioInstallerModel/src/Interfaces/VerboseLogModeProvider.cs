/*
 * Copies the verbose logging flag from the command-line parameters once; the setter may override
 * it.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
	public class VerboseLogModeProvider : IVerboseLogModeProvider
	{
		public bool VerboseLog { get; set; }

		public VerboseLogModeProvider(ICommandLineParameters commandLineParameters)
		{
			VerboseLog = commandLineParameters.VerboseLog;
		}
	}
}
