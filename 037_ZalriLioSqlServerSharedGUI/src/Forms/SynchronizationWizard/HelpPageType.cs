/*
 * Whether wizard help is addressed by context id or by page number.
 */
namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	public enum HelpPageType
	{
		HelpContextId,
		HelpPageNumber
	}
}
