/// <summary>
/// Holds the column-level differences for one table: fields to drop, modify and add, those left
/// unchanged, and a flag saying whether the table must be rebuilt. The constructor creates four
/// empty Fields collections with the given case sensitivity, and each setter replaces its
/// collection wholesale rather than merging. The unchanged set lives in m_fldsmovetoend and is
/// returned by UnchangedFields. The rebuild flag starts false and the table reference stays null
/// until SetTable is called. ToString lists drops, then adds, then modifies, one newline-terminated
/// line per field, naming each field's own table by its fully qualified name. Unchanged fields are
/// not listed, and an object with no changes gives an empty string.
/// </summary>
internal sealed class TableFieldChanges
{
	internal TableFieldChanges(bool caseSensitive)
	{
		this.m_fldsdrop = new ZalriLio.DalbeBex.Engine.Fields(caseSensitive);
		this.m_fldsmodify = new ZalriLio.DalbeBex.Engine.Fields(caseSensitive);
		this.m_fldsadd = new ZalriLio.DalbeBex.Engine.Fields(caseSensitive);
		this.m_fldsmovetoend = new ZalriLio.DalbeBex.Engine.Fields(caseSensitive);
	}

	public ZalriLio.DalbeBex.Engine.Table Table()
	{
		return this.m_table;
	}

	internal bool RequiresRebuild()
	{
		return this.m_cb;
	}

	internal void SetRequiresRebuild(bool requiresRebuild)
	{
		this.m_cb = requiresRebuild;
	}

	internal void SetTable(ZalriLio.DalbeBex.Engine.Table table)
	{
		this.m_table = table;
	}

	public ZalriLio.DalbeBex.Engine.Fields DroppedFields()
	{
		return this.m_fldsdrop;
	}

	public ZalriLio.DalbeBex.Engine.Fields ModifiedFields()
	{
		return this.m_fldsmodify;
	}

	public ZalriLio.DalbeBex.Engine.Fields AddedFields()
	{
		return this.m_fldsadd;
	}

	public ZalriLio.DalbeBex.Engine.Fields UnchangedFields()
	{
		return this.m_fldsmovetoend;
	}

	internal void SetUnchangedFields(ZalriLio.DalbeBex.Engine.Fields fields)
	{
		this.m_fldsmovetoend = fields;
	}

	internal void SetAddedFields(ZalriLio.DalbeBex.Engine.Fields fields)
	{
		this.m_fldsadd = fields;
	}

	internal void SetDroppedFields(ZalriLio.DalbeBex.Engine.Fields fields)
	{
		this.m_fldsdrop = fields;
	}

	internal void SetModifiedFields(ZalriLio.DalbeBex.Engine.Fields fields)
	{
		this.m_fldsmodify = fields;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (ZalriLio.DalbeBex.Engine.Field field in this.m_fldsdrop)
		{
			stringBuilder.Append("Drop field ");
			stringBuilder.Append(field.Name);
			stringBuilder.Append(" from ");
			stringBuilder.Append(field.Table.FullyQualifiedName);
			stringBuilder.Append("\n");
		}
		foreach (ZalriLio.DalbeBex.Engine.Field field2 in this.m_fldsadd)
		{
			stringBuilder.Append("Add field ");
			stringBuilder.Append(field2.Name);
			stringBuilder.Append(" to ");
			stringBuilder.Append(field2.Table.FullyQualifiedName);
			stringBuilder.Append("\n");
		}
		foreach (ZalriLio.DalbeBex.Engine.Field field3 in this.m_fldsmodify)
		{
			stringBuilder.Append("Modify field ");
			stringBuilder.Append(field3.Name);
			stringBuilder.Append(" in ");
			stringBuilder.Append(field3.Table.FullyQualifiedName);
			stringBuilder.Append("\n");
		}
		return stringBuilder.ToString();
	}

	private ZalriLio.DalbeBex.Engine.Table m_table;
	private ZalriLio.DalbeBex.Engine.Fields m_fldsdrop = null;
	private ZalriLio.DalbeBex.Engine.Fields m_fldsmodify = null;
	private ZalriLio.DalbeBex.Engine.Fields m_fldsadd = null;
	private bool m_cb = false;
	private ZalriLio.DalbeBex.Engine.Fields m_fldsmovetoend = null;
}
