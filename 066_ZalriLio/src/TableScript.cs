/*
 * Builds undo or redo SQL for one logged row or table operation and writes it as batches to a
 * block writer. Counts go to a summary and problems go to a warning sink. The constructor works
 * out the owner, the table name and the schema source, then builds columns and indexes.
 * GenerateScript stores the script type and picks the statement for the operation: Insert and
 * Delete swap between INSERT and DELETE, Update becomes an UPDATE, DropTable becomes CREATE plus
 * row reinsertion or DROP, and DropTableData becomes reinsertion or TRUNCATE. Row statements pass
 * through the identity and migration trackers and the text-pointer LOB writer.
 */
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.SQL.Shared;
using System;
using System.Collections;
using System.Text;

internal class TableScript : ColumnBase, IColumn, IDiffable
{
    private short userId;
    private string ownerName;
    private string tableName;
    private ColumnCollection columns;
    private TableIndexCollection indexes;
    private bool hasIdentityColumn;
    private IBlockWriter blockWriter;
    private Summary summary;
    private IWarningSink warnings;
    private IErrorHandlerProvider errorHandler;
    /// <summary>
    /// Shared with other table scripts so IDENTITY_INSERT state is switched only when the target
    /// table changes.
    /// </summary>
    private IdentityInsertTracker identityInsert;
    private TableMigrationTracker migrationTracker;
    private IEngine engine;
    private LogEntryExtract extract;
    private ScriptType scriptType;
    /// <summary>
    /// Restored rows for drop operations. The constructor peeks at it and then rewinds it so
    /// reinsertion starts at the first row.
    /// </summary>
    private IDroppedTableEnumerator droppedTableEnumerator;
    /// <summary>
    /// When set, reinsertion of dropped table data stops after five rows.
    /// </summary>
    private bool isShortcutScript;
    private ScriptingOptions scriptingOptions;

    #region Constructors
    public TableScript(IBlockWriter block, Summary summary, bool isShortcutScript, IWarningSink warn, IErrorHandlerProvider err, IdentityInsertTracker identityInsert, TableMigrationTracker schemaManager, IEngine engine, ScriptingOptions scriptingOptions, LogEntryExtract extract) : this(block, summary, isShortcutScript, warn, err, identityInsert, schemaManager, engine, scriptingOptions, extract, null) { }
    public TableScript(IBlockWriter block, Summary summary, bool isShortcutScript, IWarningSink warn, IErrorHandlerProvider err, IdentityInsertTracker identityInsert, TableMigrationTracker schemaManager, IEngine engine, ScriptingOptions scriptingOptions, LogEntryExtract extract, LogEntrySummary sysObjectsRow)
    {
        this.blockWriter = block;
        this.summary = summary;
        this.isShortcutScript = isShortcutScript;
        this.warnings = warn;
        this.errorHandler = err;
        this.identityInsert = identityInsert;
        this.migrationTracker = schemaManager;
        this.engine = engine;
        this.scriptingOptions = scriptingOptions;
        this.extract = extract;

        LogEntrySummary schemaSummary = null;
        // When no row is passed in, the summary is fetched from the engine for this extract.
        if (sysObjectsRow == null) //Sometimes we need to pass the undo or object summary in -- this is bad design but still...
            sysObjectsRow = engine.GetLogEntrySummary(this.extract);
        switch (this.extract.Operation) {
            case LogEntryExtract.SimpleOperation.DropTable:
                this.droppedTableEnumerator = ((LogEngine)engine).GetTableRestoreEnumerator(extract);
                if (this.droppedTableEnumerator == null)
                    throw new ScriptGenerationException(Messages.GetString("ERR_NOBACKUP"));
                // The first restored row supplies the schema. An empty table falls back to the
                // enumerator's own schema summary, and Reset rewinds after the peek.
                schemaSummary = this.droppedTableEnumerator.MoveNext() ? this.droppedTableEnumerator.CurrentLogEntrySummary : this.droppedTableEnumerator.SchemaSummary;
                this.droppedTableEnumerator.Reset();
                // For a dropped table, the owner id and name come from the old values of the uid
                // and name fields in the row passed in or fetched.
                this.userId = (short)TableScript.GetFieldOldValue(sysObjectsRow, "uid");
                this.tableName = SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(TableScript.GetFieldOldValue(sysObjectsRow, "name").ToString());
                break;
            case LogEntryExtract.SimpleOperation.DropTableData:
                this.droppedTableEnumerator = ((LogEngine)engine).GetTableRestoreEnumerator(extract);
                if (this.droppedTableEnumerator == null)
                    throw new ScriptGenerationException(Messages.GetString("ERR_NOBACKUP"));
                schemaSummary = this.droppedTableEnumerator.MoveNext() ? this.droppedTableEnumerator.CurrentLogEntrySummary : this.droppedTableEnumerator.SchemaSummary;
                this.droppedTableEnumerator.Reset();
                this.userId = this.extract.UserID;
                this.tableName = engine.TableIDToName(this.extract.TableID);
                break;
            default:
                schemaSummary = sysObjectsRow;
                this.userId = this.extract.UserID;
                this.tableName = engine.TableIDToName(this.extract.TableID);
                break;
        }

        this.ownerName = SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(engine.UserIDToName(this.userId));

        // A dropped table's name is stored pre-qualified, for example [dbo].[Orders], so
        // QualifiedTableName returns it unchanged.
        if (this.extract.Operation == LogEntryExtract.SimpleOperation.DropTable)
            this.tableName = $"[{this.ownerName}].[{this.tableName}]";

        this.columns = new ColumnCollection(this, schemaSummary.Fields);
        this.indexes = TableIndexFactory.CreateIndexes(this);
        // The identity flag is set if any column is an identity column.
        foreach (Column column in this.columns)
            if (column.IsIdentity) {
                this.hasIdentityColumn = true;
                break;
            }
    }
    #endregion

    /// <summary>
    /// Field names are compared case-insensitively. The first match's old value is returned, or
    /// null when nothing matches.
    /// </summary>
    private static object GetFieldOldValue(LogEntrySummary row, string fieldName) {
        fieldName = fieldName.ToLower();
        foreach (LogEntrySummary.Field field in row.Fields)
            if (field.Name.ToLower().Equals(fieldName))
                return field.OldValue;
        return null;
    }

    public short UserID => this.userId;

    public string OwnerName {
        get {
            return this.ownerName;
        }
    }

    public string TableName {
        get {
            return this.tableName;
        }
    }

    /// <summary>
    /// Any '[' in the stored name is taken to mean it is already qualified. Otherwise both parts
    /// are escaped and bracketed, for example [dbo].[Orders].
    /// </summary>
    public string QualifiedTableName {
        get {
            if (this.tableName.IndexOf('[') >= 0)
                return this.tableName;
            return $"[{SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(this.ownerName)}].[{SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(this.tableName)}]";
        }
    }

    public LogEntryExtract.SimpleOperation Operation {
        get {
            return this.extract.Operation;
        }
    }

    public ColumnCollection Columns {
        get {
            return this.columns;
        }
    }

    public TableIndexCollection Indexes {
        get {
            return this.indexes;
        }
    }

    public bool HasIdentityColumn {
        get {
            return this.hasIdentityColumn;
        }
    }

    /// <summary>
    /// Each list entry is meant to be its own batch. The entries are the CREATE TABLE statement,
    /// the error handler SQL if any, and then the index statements. A table with no columns yields
    /// an empty list and a ShowStopper warning, and is not counted.
    /// </summary>
    public IList GetCreateSQL(IWarningSink warn, IErrorHandlerProvider err) {
        ArrayList list = new ArrayList();

        if (this.columns.Count == 0) {
            warn.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_NOCOLUMNS"), QualifiedTableName), WarningSeverity.ShowStopper);
        } else {
            StringBuilder buffer = new StringBuilder();
            buffer.Append("CREATE TABLE ");
            buffer.Append(QualifiedTableName);
            buffer.Append(" (\n");

            foreach (string column in this.columns.GetCreateSQL(warn, err))
                buffer.Append(column);

            buffer.Append(")");
            list.Add(buffer.ToString());
            // The buffer is cleared and reused to collect the error handler SQL, which is added
            // only if the handler wrote something.
            buffer.Length = 0;
            err.AppendErrorHandlerSQL(buffer);
            if (buffer.Length > 0)
                list.Add(buffer.ToString());
            list.AddRange(this.indexes.GetCreateSQL(warn, err));
            this.summary.IncrementTableCreateCount();
        }
        return list;
    }

    /// <summary>
    /// The DROP statement comes first, followed by the error handler SQL when it is not empty. The
    /// drop is always counted.
    /// </summary>
    public IList GetDropSQL(IWarningSink warn, IErrorHandlerProvider err) {
        IList list = new ArrayList();
        list.Add($"DROP TABLE {QualifiedTableName}");
        string errorHandlerSql = err.GetErrorHandlerSQL();
        if (errorHandlerSql.Length > 0)
            list.Add(errorHandlerSql);
        this.summary.IncrementTableDropCount();
        return list;
    }

    /// <summary>
    /// This script is the source and target is the new definition. Its difference count is added to
    /// the summary before the SQL is built.
    /// </summary>
    private IList GetMigrationSql(TableScript target, IWarningSink warn, IErrorHandlerProvider err) {
        MigrationScriptBuilder builder = new MigrationScriptBuilder(this, target);
        this.summary.AddSchemaObjectAlterations(builder.GetDifferenceCount());
        return builder.GetMigrationSql(warn, err);
    }

    /// <summary>
    /// Only TableScript targets are accepted. Any other type raises ArgumentException.
    /// </summary>
    public IList GetMigrateSQL(ColumnBase target, IWarningSink warn, IErrorHandlerProvider err) {
        TableScript other = target as TableScript;
        if (other == null) throw new ArgumentException();
        return this.GetMigrationSql(other, warn, err);
    }

    public ObjectType Type => ObjectType.Table;

    /// <summary>
    /// The table difference is the column difference followed by the index difference, and both are
    /// collected into the same list.
    /// </summary>
    public void Diff(IDiffable target, DifferenceList differences) {
        TableScript other = target as TableScript;
        if (other == null) throw new ArgumentException();
        this.columns.Diff(other.columns, differences);
        this.indexes.Diff(other.indexes, differences);
    }

    /// <summary>
    /// A null or empty handler SQL adds no batch. No batch marker is written here.
    /// </summary>
    private void AddErrorHandlerBatch() {
        string se = this.errorHandler.GetErrorHandlerSQL();
        if (se != null && se.Length > 0)
            this.blockWriter.AddBatch(se);
    }

    /// <summary>
    /// LOB columns are refused here because their values are built through ColumnStorageInfo
    /// instead. An image value whose SQL type is known is wrapped as CONVERT( type, literal );
    /// every other value is written as a plain literal.
    /// </summary>
    private void AppendColumnValue(StringBuilder output, Column column, Object columnValue) {
        bool unicode = column.IsUnicode;
        if (column.IsLob) throw new ArgumentException("This method cannot be used for writing LOB columns such as " + column.FullColumnName + ".", "column");

        if (column.IsImage) {
            string typeString = SqlValueHelper.GetSQLTypeString(columnValue);
            if (typeString != null) {
                output.Append("CONVERT( ");
                output.Append(typeString);
                output.Append(", ");
                output.Append(SqlValueHelper.ToSQLValue(columnValue, unicode, true));
                output.Append(" )");
                return;
            }
        }
        
        output.Append(SqlValueHelper.ToSQLValue(columnValue, unicode, true));
    }

    /// <summary>
    /// Runs only when the storage info says the values neither fit in the row nor use a text
    /// pointer, and only for non-null columns. Each column is streamed in blocks of
    /// TextPointerBlockSizeBytes, one batch per block: the batch finds the row's text pointer
    /// through the WHERE clause and uses UPDATETEXT at the running offset. A
    /// CannotCreateWhereClauseException from BuildWhereClause is not caught here and passes to the
    /// caller.
    /// </summary>
    private void WriteLobColumns(ColumnStorageInfo storage) {
        if (!(storage.FitsInRow || storage.UsesTextPointer)) {
            IList listLOBColumns = new ArrayList(storage.NonNullColumns.Values);
            if (listLOBColumns.Count > 0) {
                BlockReader blenumeratorLOBValueEnumerator = null;
                StringBuilder buffer = new StringBuilder();
                Column lobcolumnColumn = null;
                for (int i = 0, j = listLOBColumns.Count; i < j; i++) {
                    int cumulativeLength = 0;
                    lobcolumnColumn = listLOBColumns[i] as Column;
                    try {
                        // Image columns are read as binary blocks. Every other LOB type is read as
                        // text blocks.
                        if (lobcolumnColumn.BaseDataType != SqlDataTypeExtract.BaseSqlDataTypes.Image) {
                            blenumeratorLOBValueEnumerator = new CharLobBlockReader(this.engine as LogEngine, lobcolumnColumn, storage.UseNewValues, this.scriptingOptions.TextPointerBlockSizeBytes, false);
                        }
                        else {
                            blenumeratorLOBValueEnumerator = new LobBlockReader(this.engine as LogEngine, lobcolumnColumn, storage.UseNewValues, this.scriptingOptions.TextPointerBlockSizeBytes, false);
                        }

                        while (blenumeratorLOBValueEnumerator.MoveNextBlock()) {
                            buffer.Length = 0;
                            buffer.Append("DECLARE @ptrValue binary(16)\r\n");
                            buffer.Append("SELECT @ptrValue = TEXTPTR( " + lobcolumnColumn.FullColumnName + " ) FROM " + QualifiedTableName + " WHERE " + BuildWhereClause(storage.UseNewValues) + "\r\n");
                            // The offset is the number of units already written, and NULL as the
                            // delete length replaces everything from that point. With 8000-byte
                            // Unicode blocks of 4000 chars, the offsets are 0, 4000 and 8000.
                            buffer.Append("UPDATETEXT " + QualifiedTableName + '.' + lobcolumnColumn.FullColumnName + " @ptrValue " + cumulativeLength + " NULL\r\n");
                            buffer.Append(blenumeratorLOBValueEnumerator.CurrentBlock());
                            // Blocks larger than 8000 bytes produce statements that are split
                            // before they are written.
                            if (scriptingOptions.TextPointerBlockSizeBytes > 8000) {
                                buffer = ScriptFormatter.SplitBatchedStatement(buffer);
                            }
                            blockWriter.AddBatch(buffer.ToString());
                            blockWriter.AddBatchMarker();
                            cumulativeLength += blenumeratorLOBValueEnumerator.CurrentBlockLength;
                        }
                    } catch (UnableToRetrieveLOBDataException retrievalFailure) {
                        warnings.Warning(QualifiedTableName, string.Format(Messages.GetString(""), retrievalFailure.Column, QualifiedTableName), WarningSeverity.ShowStopper);
                    } finally {
                        // The reader is disposed after every column, whether or not an exception
                        // was thrown.
                        if (blenumeratorLOBValueEnumerator != null) {
                            blenumeratorLOBValueEnumerator.Dispose();
                            blenumeratorLOBValueEnumerator = null;
                            GC.Collect(); //http://support.microsoft.com/kb/260210
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Identity insert state and any pending schema migration are written before the INSERT, so the
    /// statement targets the current definition. A null row uses this table's own columns; a
    /// restored row uses the columns built from its fields.
    /// </summary>
    private void WriteInsert(LogEntrySummary row) {
        identityInsert.SetTable(this, blockWriter);
        migrationTracker.CompleteTable(this);

        StringBuilder buffer = new StringBuilder();
        ColumnCollection columns;
        if (row == null)
            columns = this.Columns;
        else
            columns = new ColumnCollection(this, row.Fields);
        // Undo of a drop operation and any redo insert the new values. Undo of a Delete inserts
        // the old values, which are the deleted row.
        bool usenew = scriptType == ScriptType.Undo ? (extract.Operation == LogEntryExtract.SimpleOperation.DropTable || extract.Operation == LogEntryExtract.SimpleOperation.DropTableData) : true;
        int numsaveid = 0;
        ColumnStorageInfo savepoint = new ColumnStorageInfo(engine as LogEngine, columns, usenew, scriptingOptions);

        // Timestamp columns are left out. Unknown columns are left out with a warning. numsaveid
        // counts the columns kept, and the value loop below uses the same filter so values line up
        // with names.
        for (int i = 0, j = columns.Count; i < j; i++) {
            Column todelete = columns[i] as Column;
            if (todelete.IsNotTimestamp)
            {
                if (todelete.IsUnknown) {
                    warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTINSERTCOLUMNVALUE"), todelete.FullColumnName, QualifiedTableName), WarningSeverity.ShowStopper);
                } else {
                    buffer.Append($"{todelete.FullColumnName}, ");
                    numsaveid++;
                }
            }
        }

        if (buffer.Length > 0) {
            // This removes the trailing ", " from the last column, turning "[a], [b], " into "[a],
            // [b]".
            buffer.Length -= 2;
            buffer.Insert(0, "INSERT INTO " + QualifiedTableName + " ( ");
            buffer.Append(" ) VALUES ( ");
            int numinsertid = 0;
            object value;
            string lobStringValue = null;
            for (int i = 0, j = columns.Count; i < j; i++) {
                Column toinsert = columns[i] as Column;
                if (toinsert.IsNotTimestamp && !toinsert.IsUnknown) {
                    value = usenew ? toinsert.LogEntryField.NewValue : toinsert.LogEntryField.OldValue;
                    if (toinsert.IsLob) {
                        try {
                            // The second argument asks for text pointer SQL when the value does
                            // not fit in the row but a text pointer is used. A multi-line value
                            // starts on its own line.
                            lobStringValue = savepoint.GetColumnValueSql(toinsert, !savepoint.FitsInRow && savepoint.UsesTextPointer);
                            if (lobStringValue.IndexOf('\n') >= 0)
                                buffer.Append("\r\n");
                            buffer.Append(lobStringValue);
                        } catch (LobRetrievalFailedException lobFailure) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_NULLLOBREADERFORINSERT"), lobFailure.Column, QualifiedTableName), WarningSeverity.ShowStopper);
                            buffer.Append("NULL");
                        } catch (UnableToRetrieveLOBDataException retrievalFailure) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTRETRIEVELOBDATAFORINSERT"), retrievalFailure.Column, QualifiedTableName), WarningSeverity.ShowStopper);
                            if (toinsert.BaseDataType == SqlDataTypeExtract.BaseSqlDataTypes.Image) {
                                buffer.Append("0x");
                            } else {
                                if (toinsert.IsUnicode) buffer.Append('N');
                                buffer.Append("''");
                            }
                        }
                    } else {
                        this.AppendColumnValue(buffer, toinsert, value);
                    }

                    numinsertid++;
                    // A comma follows every value except the last. A space follows non-LOB values,
                    // and a LOB value containing a newline is followed by a line break.
                    if (numinsertid < numsaveid) {
                        buffer.Append(',');
                        if (!toinsert.IsLob) buffer.Append(' ');
                        else if (lobStringValue != null && lobStringValue.IndexOf('\n') > 0)
                            buffer.Append("\r\n");
                    }
                }
            }
            buffer.Append(" )");

            if (buffer.Length > 0) {
                if (!savepoint.FitsInRow && savepoint.UsesTextPointer) {
                    buffer = ScriptFormatter.SplitBatchedStatement(buffer);
                }
                // The INSERT goes first so the row exists before WriteLobColumns writes LOB blocks
                // into it. No batch marker or error handler batch is added here.
                blockWriter.AddBatch(buffer.ToString());
                this.WriteLobColumns(savepoint);
                summary.IncrementInsertCount();
            }
        } else
            warnings.Warning(this.QualifiedTableName, Messages.GetString("WARN_CANNOTINSERT"), WarningSeverity.ShowStopper);
    }

    /// <summary>
    /// The WHERE clause uses the columns of a usable index. With no index defined it falls back to
    /// all columns with a High warning; with no usable index it falls back to all columns with a
    /// ShowStopper warning. LOB and unknown fields are skipped.
    /// </summary>
    private string BuildWhereClause(bool useNewValue) {
        ColumnCollection hashKeyColumns;
        try {
            hashKeyColumns = this.Indexes.GetUsableIndex(useNewValue).Columns;
        } catch (NoIndexDefinedException) {
            hashKeyColumns = this.Columns;
            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_NOUNIQUEINDEX"), QualifiedTableName), WarningSeverity.High);
        } catch (NoUsableIndexException) {
            hashKeyColumns = this.Columns;
            warnings.Warning(QualifiedTableName, string.Format(Messages.GetString("WARN_NOUSABLEINDEX"), QualifiedTableName), WarningSeverity.ShowStopper);
        }

        StringBuilder buffer = new StringBuilder();
        for (int i = 0, j = hashKeyColumns.Count; i < j; i++) {
            LogEntrySummary.Field decision = ((Column)hashKeyColumns[i]).LogEntryField;
            if (!decision.IsLOB && !decision.Unknown) {
                buffer.Append('[');
                buffer.Append(SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(decision.Name));
                buffer.Append(']');
                // A null value becomes IS NULL, because = NULL matches nothing. The result looks
                // like [id] = 5 AND [note] IS NULL.
                object obj = useNewValue ? decision.NewValue : decision.OldValue;
                if (obj == null)
                    buffer.Append(" IS NULL");
                else {
                    buffer.Append(" = ");
                    buffer.Append(SqlValueHelper.ToSQLValue(obj, decision.IsUnicode, true));
                }
                buffer.Append(" AND ");
            }
        }

        if (buffer.Length > 0) {
            // This cuts the trailing " AND ", which is five characters.
            buffer.Length = buffer.Length - 5;
            return buffer.ToString();
        }
        // If every key column was skipped there is nothing to match on. Callers catch this
        // exception and turn it into a warning.
        throw new CannotCreateWhereClauseException($"Unable to create WHERE clause for operation on table {QualifiedTableName}.  No column values are available.");
    }

    private void WriteUpdate() {
        // For undo, the row is found by its new values and SET writes the old values back. For
        // redo, the row is found by its old values and SET writes the new ones.
        bool usenew = scriptType == ScriptType.Undo;

        ColumnStorageInfo savepoint = new ColumnStorageInfo(engine as LogEngine, this.Columns, !usenew, scriptingOptions);

        StringBuilder buffer = new StringBuilder("UPDATE ");
        buffer.Append(this.QualifiedTableName);
        buffer.Append(" SET ");
        Column todelete;
        int numsaveid = 0;
        int limit = 0;
        // limit counts the changed non-timestamp columns and numsaveid counts the known ones among
        // them. If no column changed, nothing is written and no warning is raised.
        for (int i = 0, j = this.columns.Count; i < j; i++) {
            todelete = (Column)this.columns[i];
            if (todelete.IsNotTimestamp && todelete.IsDifferent) {
                limit++;
                if (todelete.IsUnknown)
                    warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTUPDATEUNKNOWNCOLUMN"), todelete.FullColumnName, QualifiedTableName), WarningSeverity.ShowStopper);
                else
                    numsaveid++;
            }
        }
        if (numsaveid > 0) {
            try {
                // The WHERE clause is built before any SET text, so a failure abandons the whole
                // statement with a single warning.
                string forupdate = this.BuildWhereClause(usenew);
                object value;
                string lobStringValue = null;
                // limit is reused here as the count of values written, and it decides whether a
                // separator follows each value.
                limit = 0;

                for (int i = 0, j = this.columns.Count; i < j; i++) {
                    todelete = (Column)this.columns[i];
                    if (todelete.IsNotTimestamp && todelete.IsDifferent && !todelete.IsUnknown) {
                        value = usenew ? todelete.LogEntryField.OldValue : todelete.LogEntryField.NewValue;
                        buffer.Append(todelete.FullColumnName);
                        buffer.Append(" = ");
                        if (todelete.IsLob) {
                            try {
                                lobStringValue = savepoint.GetColumnValueSql(todelete, !savepoint.FitsInRow && savepoint.UsesTextPointer);
                                if (lobStringValue.IndexOf('\n') > 0)
                                    buffer.Append("\r\n");
                                buffer.Append(lobStringValue);
                            } catch (LobRetrievalFailedException lobFailure) {
                                warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_NULLLOBREADERFORUPDATE"), lobFailure.Column, QualifiedTableName), WarningSeverity.ShowStopper);
                                buffer.Append("NULL");
                            } catch (UnableToRetrieveLOBDataException retrievalFailure) {
                                warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTRETRIEVELOBDATAFORUPDATE"), retrievalFailure.Column, QualifiedTableName), WarningSeverity.ShowStopper);
                                if (todelete.BaseDataType == SqlDataTypeExtract.BaseSqlDataTypes.Image) {
                                    buffer.Append("0x");
                                } else {
                                    if (todelete.IsUnicode) buffer.Append('N');
                                    buffer.Append("''");
                                }
                            }
                        } else this.AppendColumnValue(buffer, todelete, value);

                        limit++;
                        // Separators follow the same rules as in WriteInsert: none after the last
                        // value, a space after a non-LOB value, and a line break after a LOB value
                        // containing a newline.
                        if (limit < numsaveid) {
                            buffer.Append(',');
                            if (!todelete.IsLob) buffer.Append(' ');
                            else if (lobStringValue != null && lobStringValue.IndexOf('\n') > 0) buffer.Append("\r\n");
                        }
                    }
                }

                buffer.Append(" WHERE ");
                buffer.Append(forupdate);

                if (!savepoint.FitsInRow && savepoint.UsesTextPointer) {
                    buffer = ScriptFormatter.SplitBatchedStatement(buffer);
                }
                // The UPDATE goes first, then any LOB block batches, then the count, then the
                // error handler batch.
                blockWriter.AddBatch(buffer.ToString());
                this.WriteLobColumns(savepoint);
                summary.IncrementUpdateCount();
                AddErrorHandlerBatch();
            } catch (CannotCreateWhereClauseException) {
                warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTCREATEWHERETOUPDATE"), QualifiedTableName), WarningSeverity.ShowStopper);
            }
        } else if (numsaveid < limit)
            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTUPDATETABLEROW"), QualifiedTableName), WarningSeverity.ShowStopper);
    }

    /// <summary>
    /// Reinserts the table data from an extract.
    /// </summary>
    private void ReinsertTableData() {
        // A null enumerator means no restored rows are available, so a ShowStopper warning is
        // raised instead.
        if (this.droppedTableEnumerator == null)
            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTREINSERTTABLEDATA"), QualifiedTableName), WarningSeverity.ShowStopper);
        else {
            int rowcount = 0;
            while (this.droppedTableEnumerator.MoveNext()) {
                this.WriteInsert(this.droppedTableEnumerator.Current as LogEntrySummary);
                rowcount++;
                // rowcount is above 4 after the fifth row, so a shortcut script writes five rows
                // and then stops with a Medium warning.
                if (isShortcutScript && rowcount > 4) {
                    warnings.Warning(this.QualifiedTableName, Messages.GetString("WARN_TRUNCATEDTABLERESTORE"), WarningSeverity.Medium);
                    break;
                }
            }
            // Rewinding lets the enumerator be read again from its first row.
            this.droppedTableEnumerator.Reset();
        }
    }

    /// <summary>
    /// Undo writes the CREATE statements, each followed by a batch marker, and then reinserts the
    /// restored rows. Redo writes the DROP statements. A ScriptGenerationException becomes a
    /// ShowStopper warning.
    /// </summary>
    private void WriteCreateOrDrop() {
        try {
            if (scriptType == ScriptType.Undo) {
                IList createSQL = this.GetCreateSQL(warnings, errorHandler);
                foreach (string statement in createSQL) {
                    blockWriter.AddBatch(statement);
                    blockWriter.AddBatchMarker();
                }
                ReinsertTableData();
            } else {
                IList dropSQL = this.GetDropSQL(warnings, errorHandler);
                foreach (string statement in dropSQL) {
                    blockWriter.AddBatch(statement);
                    blockWriter.AddBatchMarker();
                }
            }
        } catch (ScriptGenerationException e) {
            warnings.Warning(this.QualifiedTableName, e.Message, WarningSeverity.ShowStopper);
        }
    }

    public void GenerateScript(ScriptType type) {
        // The type must be stored first, because WriteInsert, WriteUpdate and WriteCreateOrDrop
        // read it to pick old or new values and statements.
        this.scriptType = type;
        switch (type) {
            case ScriptType.Undo:
                switch (this.extract.Operation) {
                    case LogEntryExtract.SimpleOperation.Delete:
                        try {
                            this.WriteInsert(null);
                            this.AddErrorHandlerBatch();
                        } catch (CannotCreateWhereClauseException) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTCREATEWHERETOADDLOB"), QualifiedTableName), WarningSeverity.ShowStopper);
                        }
                        break;

                    case LogEntryExtract.SimpleOperation.Insert:
                        try {
                            // Undoing an insert deletes the row matched by its new values.
                            blockWriter.AddBatch("DELETE FROM " + this.QualifiedTableName + " WHERE " + this.BuildWhereClause(true));
                            summary.IncrementDeleteCount();
                            AddErrorHandlerBatch();
                        } catch (CannotCreateWhereClauseException) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTCREATEWHERETOUNDOINSERT"), QualifiedTableName), WarningSeverity.ShowStopper);
                        }
                        break;

                    case LogEntryExtract.SimpleOperation.Update:
                        this.WriteUpdate();
                        break;

                    case LogEntryExtract.SimpleOperation.DropTable:
                        this.WriteCreateOrDrop();
                        break;

                    case LogEntryExtract.SimpleOperation.DropTableData:
                        this.ReinsertTableData();
                        break;
                }
                break;

            case ScriptType.Redo:
                switch (this.extract.Operation) {
                    case LogEntryExtract.SimpleOperation.Delete:
                        try {
                            // Redoing a delete removes the row matched by its old values.
                            blockWriter.AddBatch("DELETE FROM " + this.QualifiedTableName + " WHERE " + this.BuildWhereClause(false));
                            summary.IncrementDeleteCount();
                            AddErrorHandlerBatch();
                        } catch (CannotCreateWhereClauseException) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTCREATEWHERETOREDODELETE"), QualifiedTableName), WarningSeverity.ShowStopper);
                        }
                        break;

                    case LogEntryExtract.SimpleOperation.Insert:
                        try {
                            this.WriteInsert(null);
                            this.AddErrorHandlerBatch();
                        } catch (CannotCreateWhereClauseException) {
                            warnings.Warning(this.QualifiedTableName, string.Format(Messages.GetString("WARN_CANNOTCREATEWHERETOADDLOB"), QualifiedTableName), WarningSeverity.ShowStopper);
                        }
                        break;

                    case LogEntryExtract.SimpleOperation.Update:
                        this.WriteUpdate();
                        AddErrorHandlerBatch();
                        break;

                    case LogEntryExtract.SimpleOperation.DropTable:
                        this.WriteCreateOrDrop();
                        break;

                    case LogEntryExtract.SimpleOperation.DropTableData:
                        // Redoing a data drop truncates the table instead of deleting row by row.
                        blockWriter.AddBatch("TRUNCATE TABLE " + this.QualifiedTableName);
                        summary.IncrementTableTruncateCount();
                        AddErrorHandlerBatch();
                        break;
                }
                break;
        }
    }
}
