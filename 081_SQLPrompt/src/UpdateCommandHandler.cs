/*
 * Handles text that starts with "update" and whitespace, in any case. It passes the rest to
 * AddQualifiedName as the table name to complete, for example "dbo.Or" from "  UPDATE dbo.Or", and
 * LookupOptions returns null.
 */
using System.Collections;
using System.Text.RegularExpressions;

internal class UpdateCommandHandler : TableNameCompleter {
	public UpdateCommandHandler(ConnectionContext context) : base(context) {}

	public override bool WillHandle() {
		return Regex.IsMatch(Context.DatabaseName, @"^\s*update\s+", RegexOptions.IgnoreCase);
	}
	
	public override string LookupOptions(ArrayList result) {
		Match beginningMatch = Regex.Match(Context.DatabaseName, @"^\s*update\s+", RegexOptions.IgnoreCase);
		string tableToSearchFor = Context.DatabaseName.Substring(beginningMatch.Length);
		
		AddQualifiedName(tableToSearchFor, result);
		
		return null;
	}
}
