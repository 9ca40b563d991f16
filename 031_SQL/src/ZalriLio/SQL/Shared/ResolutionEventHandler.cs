/*
 * Declares a flags enum of database status bits, each a distinct power of two so they can be
 * combined, and the signature for type-resolution event handlers.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
	[EditorBrowsable(EditorBrowsableState.Never)]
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
	} ;
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	public delegate void ResolutionEventHandler(object sender, ResolutionEventHandlerArgs eventArgs);
	
}
