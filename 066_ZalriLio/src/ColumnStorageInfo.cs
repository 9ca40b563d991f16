/*
 * Summarises the large-object columns of one log entry for either its new or its old values, and
 * renders a single such column as a SQL literal. The constructor scans the columns once. It sorts
 * changed LOB columns into null and non-null maps keyed by full column name and records the
 * largest and total byte lengths, so the width properties are fixed after construction.
 * GetColumnValueSql reads a value through a block reader chosen by the column's base type and
 * returns only the first block that reader produces.
 */
using System;
using System.Collections;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using SqlDataTypeExtract=ZalriLio.LogRescue.Engine.SqlDataTypeExtract;

internal class ColumnStorageInfo
{
	private LogEngine engine;
	private readonly bool useNewValues;
	private int maxColumnWidth;
	private long totalColumnWidth;
	private IDictionary nonNullColumns;
	private IDictionary nullColumns;
	private IList oversizedColumns;
	private ScriptingOptions scriptingOptions;

	public ColumnStorageInfo(LogEngine engine, ColumnCollection columns, bool useNewValues, ScriptingOptions scriptingOptions)
	{
		this.engine = engine;
		this.useNewValues = useNewValues;
		this.scriptingOptions = scriptingOptions;

		nonNullColumns = new Hashtable();
		nullColumns = new Hashtable();
		oversizedColumns = new ArrayList();

		// Only LOB columns whose IsDifferent flag is set are counted; all others are skipped.
		// Example: changed LOB columns of 5000 and 9000 bytes give a maximum of 9000, a total of
		// 14000, one oversized column and FitsInRow false.
		foreach (Column column in columns)
		{
			if (!column.IsLob)
				continue;

			if (column.IsDifferent)
			{
				// The side being scripted decides null-ness, so the same column can land in
				// different maps for new and for old values.
				if ((useNewValues ? column.LogEntryField.NewValue : column.LogEntryField.OldValue) == null)
					nullColumns[column.FullColumnName] = column;
				else
				{
					nonNullColumns[column.FullColumnName] = column; 

					int colwidth = column.GetLobLength(useNewValues);
					if (colwidth > maxColumnWidth)
						maxColumnWidth = colwidth;
					totalColumnWidth += colwidth;

					// 8000 bytes is the boundary used throughout this class; a column of exactly
					// 8000 bytes still counts as fitting in the row.
					if (colwidth > 8000)
						oversizedColumns.Add(column);
				}
			}
		}
	}

	public bool UseNewValues
	{
		get { return useNewValues; }
	}

	public int MaxColumnWidth
	{
		get { return maxColumnWidth; }
	}

	public long TotalColumnWidth
	{
		get { return totalColumnWidth; }
	}

	public bool FitsInRow
	{
		get { return maxColumnWidth <= 8000; }
	}

	public bool UsesTextPointer
	{
		get
		{
			int maxWidth = MaxColumnWidth;
			// True only for a maximum above 8000 and below the configured threshold; with a
			// 9000-byte maximum and a threshold of 9000 the result is false.
			return !FitsInRow && maxWidth < scriptingOptions.LobTextPointerThresholdBytes;
		}
	}

	public IDictionary NullColumns
	{
		get { return nullColumns; }
	}

	public IDictionary NonNullColumns
	{
		get { return nonNullColumns; }
	}

	public IList OversizedColumns
	{
		get { return oversizedColumns; }
	}

	public string GetColumnValueSql(Column column, bool howeverLargeLobIsForceTextPointer)
	{
		if (!column.IsLob)
			throw new InvalidLobColumnException(column);

		if ((useNewValues ? column.LogEntryField.NewValue : column.LogEntryField.OldValue) == null)
			return "NULL";

		// Values up to 8000 bytes, or of any size when the caller forces it, are read from the
		// engine; larger unforced values fall through to the empty literal below.
		if (column.GetLobLength(useNewValues) <= 8000 || howeverLargeLobIsForceTextPointer)
		{
			object data = useNewValues ? column.LogEntryField.NewValue : column.LogEntryField.OldValue;
			if (null == data)
				return "NULL";

			BlockReader tpReader = null;
			try
			{
				if (column.BaseDataType == SqlDataTypeExtract.BaseSqlDataTypes.Image)
					tpReader = new LobBlockReader(engine, column, useNewValues, scriptingOptions.TextPointerBlockSizeBytes, howeverLargeLobIsForceTextPointer);
				else
					tpReader = new CharLobBlockReader(engine, column, useNewValues, scriptingOptions.TextPointerBlockSizeBytes, howeverLargeLobIsForceTextPointer);

				// Only the first block is returned; when the reader yields none, an empty literal
				// of the column's type is produced instead.
				if (tpReader.MoveNextBlock())
					return tpReader.CurrentBlock();
				else				
					return column.BaseDataType == SqlDataTypeExtract.BaseSqlDataTypes.Image ? "0x" : column.IsUnicode ? "N''" : "''";
			}
			finally
			{
				// The reader is disposed in every case, whether a block was returned or an
				// exception was thrown.
				if (null != tpReader)
				{
					tpReader.Dispose();
					tpReader = null;
					GC.Collect();
				}
			}
		}

		// Only image, ntext and text are handled here; any other base type throws.
		switch (column.BaseDataType)
		{
			case SqlDataTypeExtract.BaseSqlDataTypes.Image:
				return "0x";
			case SqlDataTypeExtract.BaseSqlDataTypes.NText:
				return "N''";
			case SqlDataTypeExtract.BaseSqlDataTypes.Text:
				return "''";
			default:
				throw new ArgumentOutOfRangeException("column", column.BaseDataType, "Unrecognised column data type.");
		}
	}
}
