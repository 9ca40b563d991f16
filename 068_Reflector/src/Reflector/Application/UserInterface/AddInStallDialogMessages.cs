/*
 * Fixed English texts for the add-in dialog: checkbox labels, group headers and the install
 * failure message.
 */
namespace Reflector.Application.UserInterface
{
	internal class AddInStallDialogMessages
	{
		#region Visual Studio checkboxes
		/// <summary>
		/// {0} receives the year string from YearForVersion, such as "2005".
		/// </summary>
		public const string VisualStudioCheck_Installed = "Visual Studio {0}";
		public const string VisualStudioCheck_NotInstalled = "Visual Studio {0} not installed on this computer";
		#endregion

		#region Visual Studio Integration Header
		public const string VSIntegrationHeader_Normal = "Visual Studio Integration";
		public const string VSIntegrationHeader_NotLicensed = "NB. Visual Studio Integration functionality not available in .NET Reflector Standard";
		#endregion

		#region Install Failure
		/// <summary>
		/// {0} receives the message of the caught exception.
		/// </summary>
		public const string Message_InstallFailed = "The .NET Reflector Visual Studio add-in installation failed due to the following exception:\r\n{0}";
		#endregion

	}
}
