/*
 * A synchronization issue that needs a resolution. It lists its valid resolution types and its
 * warnings, and it can take extra data when AcceptsData is true.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
	public interface ISyncIssue
	{
		bool AcceptsData { get; }

		string Data { get; set; }

		IResolutionType ResolutionType { get; set; }

		string Name { get; }

		string HeaderText { get; }

		string WarningText { get; }

		IEnumerable<IWarning> GetWarnings();

		IEnumerable<IResolutionType> GetValidResolutionTypes();
	}
}
