/*
 * Completion source that claims every request; ReleaseResults passes the list and
 * CompletionItem.Items to CollectQualifiedNames, and if the list is then non-empty and
 * adjustPaging is set, lowers the context's page index and size by one.
 */
using System;
using System.Collections;

internal class LookupHandler : CompletionSource
{
	public LookupHandler( ConnectionContext context ) : base( context )
	{
	}

	public override bool WillHandle()
	{
		return true;
	}
	public override string LookupOptions( ArrayList result )
	{		
		throw new System.Exception("Not Implemented");
	}
	public string ReleaseResults(ArrayList result, bool adjustPaging)
	{
		CollectQualifiedNames( result, CompletionItem.Items);

		if (result.Count != 0)
		{
			if (adjustPaging)
			{
				Context.PageIndex = Context.PageIndex - 1;
				Context.PageSize = Context.PageSize - 1;
			}
		}

		return null;
	}
}
