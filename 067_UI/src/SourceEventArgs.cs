/*
 * Event data carrying a query text; the constructor rejects null and whitespace-only queries with
 * localized messages, so GetQuery never returns either.
 */
using System;

internal class SourceEventArgs : EventArgs
{
	public SourceEventArgs( string query )
	{
		if( query == null ) throw new ArgumentNullException( "query", Messages.GetResourceString( "ERR_QUERYNULL" ) );
		if( query.Trim().Length == 0 ) throw new ArgumentException( Messages.GetResourceString( "ERR_QUERYBLANK" ) );
		
		m_query = query;
	}
	
	public string GetQuery()
	{
		return m_query;
	}
	
	// Member fields
	private string m_query;
}
