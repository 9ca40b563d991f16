/*
 * Immutable value that bundles a SQL text, a message object and a flag for adding a batch marker.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
	internal struct ExternalSQL
	{
		public readonly string SQL;
		public readonly ZalriLio.DalbeBex.Engine.MessageBase Message;
		public readonly bool AddBatchMarker;
	    public ExternalSQL(string sql, ZalriLio.DalbeBex.Engine.MessageBase message, bool addBatchMarker)
		{
			SQL = sql;
			Message = message;
			AddBatchMarker = addBatchMarker;
		}
	}
}
