/*
 * Emits schema migration SQL when a table's definition changes between rows written for the same
 * qualified name. CompleteTable compares the current script with the last one stored under that
 * name, writes one batch plus marker per migration statement, and then stores the current one. The
 * first time a name is seen, nothing is emitted.
 */
using ZalriLio.LogRescue.Scripting;
using ZalriLio.SQL.Shared;
using System.Collections;

internal class TableMigrationTracker
{
    private IBlockWriter blockWriter;
    private IWarningSink warnings;
    private IErrorHandlerProvider errorHandler;
    /// <summary>
    /// Maps each qualified table name to the last TableScript seen for it.
    /// </summary>
    private IDictionary lastWritten;

    internal TableMigrationTracker(IBlockWriter block, IWarningSink warn, IErrorHandlerProvider err) {
        this.blockWriter = block;
        this.warnings = warn;
        this.errorHandler = err;
        this.lastWritten = new Hashtable();
    }

    private void Remember(TableScript table) {
        this.lastWritten[table.QualifiedTableName] = table;
    }

    private bool IsTracked(TableScript table) {
        return this.lastWritten.Contains(table.QualifiedTableName);
    }

    internal void CompleteTable(TableScript table) {
        if (this.IsTracked(table)) {
            TableScript lastWrote = (TableScript)this.lastWritten[table.QualifiedTableName];
            MigrationScriptBuilder migrator = new MigrationScriptBuilder(lastWrote, table);
            // Migration runs only when the builder counts at least one difference.
            if (migrator.GetDifferenceCount() > 0) {
                IList results = migrator.GetMigrationSql(this.warnings, this.errorHandler);
                foreach (string result in results) {
                    this.blockWriter.AddBatch(result);
                    this.blockWriter.AddBatchMarker();
                }
            }
        }
        // Storing the table even when nothing changed makes later comparisons start from the most
        // recent definition.
        this.Remember(table);
    }
}
