/*
 * Help context ids. The second member follows implicitly, so its value is 261.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model
{
	public enum CompareContextHelpId
	{
		SynchronizationWizardCreateBackup = 260,
		SynchronizationWizardCreateSnapshot
	}
}
