/*
 * Grouping choices for a synchronization summary: by object, by modification, or by modification
 * in order.
 */
using System.Reflection;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
	[Obfuscation(Exclude = false, Feature = "PreserveLiteralFields")]
	internal enum SummaryGroupBy
	{
		Object,
		Modification,
		ModificationInOrder
	}
}
