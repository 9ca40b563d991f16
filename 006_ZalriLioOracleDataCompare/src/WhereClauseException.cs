/*
 * Holds a rejected WHERE clause and reports it through ToString rather than Message.
 */
using System;

namespace ZalriLio.Oracle.DataCompare
{
	public class WhereClauseException : Exception
	{
		private readonly string m_WhereClause;

		public WhereClauseException(string whereClause)
		{
			m_WhereClause = whereClause;
		}

		public override string ToString()
		{
			return "The where clause '" + m_WhereClause + "' is not well formed";
		}
	}
}
