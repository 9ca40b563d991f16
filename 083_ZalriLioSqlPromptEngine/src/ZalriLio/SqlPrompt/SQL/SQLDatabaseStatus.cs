/*
 * Database status bit flags; distinct powers of two combine via bitwise OR.
 */
using System;

namespace ZalriLio.SqlPrompt.SQL
{
	[Flags]
	public enum SQLDatabaseStatus
	{
		None = 0,
		OffLine = 1,
		Suspect = 2,
		NotRecoveredYet = 4,
		InRecovery = 8,
		CrashedWhileLoading = 16,
		SystemOwned = 32,
		UserOwned = 64
	}
}
