/*
 * Writes SET IDENTITY_INSERT batches so that at most one table has it on: switching tables turns
 * the previous table off, then turns the new one on if it has an identity column.
 */
using System;
using ZalriLio.SQL.Shared;

internal class IdentityInsertTracker
{
	private TableScript _table;

	public void SetTable(TableScript def, IBlockWriter writer)
	{
		// The same object, or the same name with an identity column, writes nothing.
		if (def == _table || def != null && _table != null && def.QualifiedTableName == _table.QualifiedTableName && def.HasIdentityColumn )
            return;

		if (_table != null) {
			writer.AddBatch(String.Format("SET IDENTITY_INSERT {0} OFF", _table.QualifiedTableName));
			_table = null;
		}

		if (def != null && def.HasIdentityColumn)
		{
			_table = def;
			writer.AddBatch(String.Format("SET IDENTITY_INSERT {0} ON", _table.QualifiedTableName));
		}
	}

	public void Reset(IBlockWriter writer)
	{
		SetTable(null, writer);
	}
}
