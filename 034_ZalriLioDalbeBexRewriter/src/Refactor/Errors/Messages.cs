/*
 * Holds the user-facing text for warnings and errors raised while rewriting SQL, mostly as pairs
 * of a short message and a longer detail. Most entries are composite format strings with a {0}
 * slot for a column, table or object name; ColumnNameClashesWarningDetail also takes the list of
 * tables in {1}.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    internal static class Messages
    {
        public const string ColumnNameClashesWarning = @"The column {0} could not be resolved as a column with that name exists in several tables";
        /// <summary>
        /// Formatting this with string.Format and fewer than two arguments throws a
        /// FormatException, as does formatting any message here with fewer arguments than its
        /// highest placeholder index needs.
        /// </summary>
        public const string ColumnNameClashesWarningDetail = @"The column {0} could not be resolved as a column with that name exists in the tables {1}";
        public const string ColumnNameNotFoundError = @"A column could not be resolved.";
        public const string ColumnNameNotFoundErrorDetails = @"The column {0} could not be found in any of the tables referenced in this SELECT statement.";
        public const string CouldNotExpandWildcardWarning = @"Could not expand a wildcard";
        public const string CouldNotExpandWildcardWarningDetail = @"A wildcard could not be expanded as no columns could be found for {0}";
        /// <summary>
        /// A noun phrase with no placeholders rather than a full sentence.
        /// </summary>
        public const string DerivedObjectName = @"a derived object";
        public const string ObjectDoesNotExistWarning = @"The object {0} could not be found in the database";
        public const string ObjectDoesNotExistWarningDetail = @"The object {0} could not be found in the database";
        public const string RenameClashingAliasWarning = "The rename operation encountered an alias that causes a clash with the new name you have chosen";
        public const string RenameClashingAliasWarningComment = "TODO: this element was aliased in order to prevent a name clash";
        public const string RenameClashingAliasWarningDetail = "If the rename needed to alter a SELECT stament that already contained a table with the same name as the new name in a different schema, or a table aliased to the new name, it will add an alias to avoid causing a name clash.";
        /// <summary>
        /// One detail per DML statement kind, each naming the table in {0}.
        /// </summary>
        public const string UnsplittableTableInDeleteWarningDetail = "The table {0} is used as the target for a DELETE statement, which cannot be automatically rewritten by this tool.";
        public const string UnsplittableTableInInsertWarningDetail = "The table {0} is used as the target for an INSERT statement, which cannot be automatically rewritten by this tool.";
        public const string UnsplittableTableInUpdateWarningDetail = "The table {0} is used as the target for an UPDATE statement, which cannot be automatically rewritten by this tool.";
        public const string UnsplittableTableReferenceTodoComment = "TODO: could not modify this table reference to take account of the split";
        public const string UnsplittableTableReferenceWarning = "Could not split all references to the table {0}";
        public const string UnsplittableTableReferenceWarningDetail = "A reference was found to {0} in a context where it could not be easily split: for example it may have been used as a target for an UPDATE statement";
    }
}
