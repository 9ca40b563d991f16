/*
 * Texts used while generating a synchronization script: errors when rows cannot be identified,
 * warnings about foreign keys, collations and precision, comment headers for the script, progress
 * labels, and T-SQL PRINT statements placed in the output. Progress labels take a row count as {0}
 * and a table as {1}, while most _SQL forms take only the table and are emitted as SQL. Each row
 * action has singular and plural wording and a variant for non-unique comparison keys.
 */
using System;
using System.Resources;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class SqlProviderStrings
	{
        #region Resources
        /// <summary>
        /// Both errors take the table name as {0}; this one also takes the column as {1}, while
        /// ERR_CANNOTIDENTIFYROW covers any row in a table with neither a primary key nor a unique
        /// index.
        /// </summary>
        public const string ERR_NOPKBLOB = "Cannot generate SQL script to insert large object data into table with no primary key or unique index defined on it. Table: {0}. Column: {1}. Output script generation failed.";
        public const string ERR_CANNOTIDENTIFYROW = "Cannot uniquely identify row in table '{0}' because there is no primary key or unique index defined on it. Output script generation failed.";
		
		public const string WARN_CIRCULAR = "Circular dependency for the table or view {0}";
		/// <summary>
		/// The _TO and _FROM texts differ in direction: TO is about keys from {0} to other tables,
		/// FROM about keys into {0}. The _LEAVE forms drop the advice about the deployment option,
		/// and the \" escapes put literal quotes around that option's name.
		/// </summary>
		public const string WARN_FOREIGN_TO = "The table {0} has foreign keys to other undeployed tables; the deployment script may fail when the keys are reinstated. To skip these integrity checks and leave the database without referential integrity, use \"Skip integrity checks for foreign key constraints\" under Deployment Behavior.";
        /// <summary>
        /// Warns that SQL Azure Database needs a clustered index on table {0} before rows can be
        /// inserted.
        /// </summary>
        public const string NO_CLUSTERED_INDEX = "The table {0} has no clustered index. SQL Azure Database does not support tables without clustered indexes. A clustered index must be created before any INSERT operations on this table, or the script will fail.";
		public const string WARN_FOREIGN_FROM = "Undeployed tables have foreign keys to table {0}; the deployment script may fail when the keys are reinstated.  To skip these integrity checks and leave the database without referential integrity, use \"Skip integrity checks for foreign key constraints\" under Deployment Behavior.";
        public const string WARN_FOREIGN_TO_LEAVE = "The table {0} has foreign keys to other undeployed tables; the database may be left in an inconsistent state.";
        public const string WARN_FOREIGN_FROM_LEAVE = "Undeployed tables have foreign keys to table {0}; the database may be left in an inconsistent state.";

		/// <summary>
		/// The SQLGEN_ texts repeat the field-pair warnings with the table as a third argument {2},
		/// for example ("a", "b", "dbo.T").
		/// </summary>
		public const string SQLGEN_COLLATION_MISMATCH = "Collations on the fields {0} and {1} on table {2} vary; results may be unpredictable -  consider using the Force Binary Collation option.";
		public const string SQLGEN_SIZE_MISMATCH = "Character fields {0} and {1} on table {2} have different sizes; migrating the data may cause truncation.";
		public const string SQLGEN_ROUNDING_MISMATCH = "Decimal or numeric fields {0} and {1} on table {2} have difference scales; migrating the data may cause rounding.";
		public const string SQLGEN_OVERFLOWING_MISMATCH = "Decimal or numeric fields {0} and {1} on table {2} have different precisions; migrating the data may cause overflows.";
		public const string SQLGEN_XML_CONVERSION_MISMATCH = "A conversion to XML will occur when migrating from fields {0} to {1} on table {2}; if the data isn't valid XML this may cause errors.";
		public const string SQLGEN_XML_SCHEMA_MISMATCH = "The XML fields {0} and {1} on table {2} have XML schemas associated with them; if the migrating data is not valid against the schema of the other, errors will occur.";
        /// <summary>
        /// Takes only the table name, for a table whose rows differ but where no column can be
        /// written.
        /// </summary>
        public const string NO_UPDATEABLE_FIELDS_DIFFERENT = "Table {0} contains differences. However, these cannot be synchronized because no columns in the table can be updated.";

		public const string MSG_GENERATING = "Generating SQL scripts";

		/// <summary>
		/// Verbatim header comment with four arguments: {0} the target, {1} the source, {2} the
		/// creating tool and {3} the time. If it is formatted with string.Format, any literal brace
		/// added here must be doubled or a FormatException is thrown. The tabs before the closing
		/// quote are part of the text.
		/// </summary>
		public const string SQL_HEADER = @"/*
Run this script on:

{0}    -  This database will be modified

to synchronize it with:

{1}

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";
		/// <summary>
		/// The three script variants use an en dash instead of a hyphen, so the generated script
		/// must be saved in an encoding that keeps that character. SOURCE describes a
		/// scripts-folder source, DEST a target described only by its schema, and SOURCE_AND_DEST
		/// both.
		/// </summary>
		public const string SQL_HEADER_SCRIPT_SOURCE =
			@"/*
Run this script on:

{0} – this database will be modified

to synchronize its data with:

{1} – this scripts folder will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";
		public const string SQL_HEADER_SCRIPT_DEST =
			@"/*
Run this script on a database with the same schema as:

{0} – the database with this schema will be modified

to synchronize its data with:

{1} – this database will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
			";
		public const string SQL_HEADER_SCRIPT_SOURCE_AND_DEST =
			@"/*
Run this script on a database with the same schema as:

{0} – the database with this schema will be modified

to synchronize its data with:

{1} – this scripts folder will not be modified

You are recommended to back up your database before running this script

Script created by {2} from ZalriLio Software Ltd at {3}

*/
		";

		/// <summary>
		/// Written into the script as a T-SQL line comment, so it needs no placeholder.
		/// </summary>
		public const string SQL_TEXTPTR = "-- Pointer used for text / image updates. This might not be needed, but is declared here just in case";


		/// <summary>
		/// Per-table step labels take the table as {0}, and the single-constraint forms take the
		/// constraint name first and the table second.
		/// </summary>
		public const string DROP_CONSTRAINTS = @"Drop constraints from {0}";
		public const string DISABLE_CONSTRAINTS = @"Disable constraints on {0}";
		public const string DROP_TABLE_CONSTRAINT = @"Drop constraint {0} from {1}";
		public const string DISABLE_TABLE_CONSTRAINT = @"Disable constraint {0} on {1}";
		public const string DROP_INDEXES = @"Drop unused indexes from {0}";
		public const string DISABLE_TRIGGERS = @"Disable DML triggers on {0}";
		public const string ADD_INDEXES = @"Add indexes to {0}";
		public const string ADD_CONSTRAINTS = @"Add constraints to {0}";
		public const string ENABLE_CONSTRAINTS = @"Enable constraints on {0}";
		public const string ADD_TABLE_CONSTRAINT = @"Add constraint {0} to {1}";
		public const string ENABLE_TABLE_CONSTRAINT = @"Enable constraint {0} to {1}";
		public const string ADD_TRIGGERS = @"Add DML triggers to {0}";

		/// <summary>
		/// Count labels take the row count as {0} and the table as {1}; (3, "dbo.T") gives "Add 3
		/// rows to dbo.T", and the singular form reads correctly for a count of one.
		/// </summary>
		public const string ADD_ROWS = @"Add {0} rows to {1}";
		public const string ADD_ROW = @"Add {0} row to {1}";

		/// <summary>
		/// The verbatim literal starts with a line break, so each PRINT begins on its own line
		/// after the SQL before it. {0} sits inside an N'...' literal, so any single quote in the
		/// table name must already be doubled.
		/// </summary>
		public const string ADD_ROWS_SQL = @"
PRINT(N'Add rows to {0}')";

		public const string ADD_ROW_SQL = @"
PRINT(N'Add row to {0}')";

		public const string DELETE_ROWS = @"Delete {0} rows from {1}";
		public const string DELETE_ROW = @"Delete {0} row from {1}";

		public const string DELETE_ROWS_SQL = @"
PRINT(N'Delete rows from {0}')";

		public const string DELETE_ROW_SQL = @"
PRINT(N'Delete row from {0}')";

		/// <summary>
		/// These labels describe updates carried out as a delete and re-insert, for identity
		/// changes and, further down, for SQL Graph edge tables.
		/// </summary>
		public const string UPDATE_IDENTITY_ROWS = @"Delete and re-insert {0} rows in {1} due to identity row modification";
		public const string UPDATE_IDENTITY_ROW = @"Delete and re-insert {0} row in {1} due to identity row modification";
		public const string UPDATE_ROWS = @"Update {0} rows in {1}";
		public const string UPDATE_ROW = @"Update {0} row in {1}";
        public const string UPDATE_EDGE_ROWS = @"Delete and re-insert {0} rows in {1} due to table being a SQL Graph EDGE table";
        public const string UPDATE_EDGE_ROW = @"Delete and re-insert {0} row in {1} due to table being a SQL Graph EDGE table";

		public const string UPDATE_EDGE_ROWS_REPEATED = @"Delete and re-insert {0} rows in {1} due to table being a SQL Graph EDGE table with non-unique comparison key";
		public const string UPDATE_EDGE_ROW_REPEATED = @"Delete and re-insert {0} row in {1} due to table being a SQL Graph EDGE table with non-unique comparison key";

		public const string DELETE_ROWS_REPEATED = @"Delete {0} rows from {1} with non-unique comparison key";
		public const string DELETE_ROW_REPEATED = @"Delete {0} row from {1} with non-unique comparison key";

		public const string DELETE_ROWS_REPEATED_SQL = @"
PRINT(N'Delete rows from {0} with non-unique comparison key')";

		public const string DELETE_ROW_REPEATED_SQL = @"
PRINT(N'Delete row from {0} with non-unique comparison key')";


		/// <summary>
		/// Unlike the other PRINT texts it has no leading line break, and it takes two counts: {0}
		/// rows affected out of {1}.
		/// </summary>
		public const string OF_SQL = @"PRINT(N'Operation applied to {0} rows out of {1}')";

		public const string ADD_ROWS_REPEATED = @"Add {0} rows to {1} with non-unique comparison key";
		public const string ADD_ROW_REPEATED = @"Add {0} row to {1} with non-unique comparison key";

		public const string ADD_ROWS_REPEATED_SQL = @"
PRINT(N'Add rows to {0} with non-unique comparison key')";

		public const string ADD_ROW_REPEATED_SQL = @"
PRINT(N'Add row to {0} with non-unique comparison key')";

		public const string UPDATE_ROWS_REPEATED = @"Update {0} rows in {1} with non-unique comparison key";
		public const string UPDATE_ROW_REPEATED = @"Update {0} row in {1} with non-unique comparison key";

		public const string UPDATE_IDENTITY_ROWS_REPEATED = @"Delete and re-insert {0} rows in {1} due to identity row modification with non-unique comparison key";
		public const string UPDATE_IDENTITY_ROW_REPEATED = @"Delete and re-insert {0} row in {1} due to identity row modification with non-unique comparison key";

        /// <summary>
        /// Takes the table or view name only; the reason given is fixed text about text, image or
        /// xml columns.
        /// </summary>
        public const string WHERE_INEXACT = "Unable to use a full row-based where clause on table or view {0} with repeating comparison keys; results may not be as expected. Table or view contains text, image, or xml data types.";

        public const string DISABLE_DDL_TRIGGERS = "Disable all DDL triggers for database";
        /// <summary>
        /// No placeholders; a fixed caution for scripts whose target is a backup.
        /// </summary>
        public const string TARGET_IS_BACKUP = "When the target data source is a backup, the SQL script does not take into account dependencies or foreign keys. If the script references multiple tables you are not recommended to run it against a live database.";
		public const string ENABLE_DDL_TRIGGER = "Enable DDL trigger {0}";

		/// <summary>
		/// Takes the spatial reference identifier as {0}.
		/// </summary>
		public const string INVALID_SRID = "The SRID {0} is invalid for this Spatial Data Column";

		#region Additions

		public const string MULTIPLE_TRANSACTIONS = "The resulting script contains multiple transactions and cannot be rolled back in entirety";

		public const string ERR_NOT_NULL = "Argument must not be null.";

		/// <summary>
		/// Completes the PRINT forms for updates, identity changes and edge-table re-inserts. Like
		/// the other _SQL texts, each takes only the table as {0} and starts with a line break.
		/// </summary>
		public const string UPDATE_IDENTITY_ROWS_SQL = @"
PRINT(N'Delete and re-insert rows in {0} due to identity row modification')";

		public const string UPDATE_IDENTITY_ROW_SQL = @"
PRINT(N'Delete and re-insert row in {0} due to identity row modification')";

		public const string UPDATE_ROWS_SQL = @"
PRINT(N'Update rows in {0}')";

		public const string UPDATE_ROW_SQL = @"
PRINT(N'Update row in {0}')";

		public const string UPDATE_ROWS_REPEATED_SQL = @"
PRINT(N'Update rows in {0} with non-unique comparison key')";

		public const string UPDATE_ROW_REPEATED_SQL = @"
PRINT(N'Update row in {0} with non-unique comparison key')";

		public const string UPDATE_IDENTITY_ROWS_REPEATED_SQL = @"
PRINT(N'Delete and re-insert rows in {0} due to identity row modification with non-unique comparison key')";

		public const string UPDATE_IDENTITY_ROW_REPEATED_SQL = @"
PRINT(N'Delete and re-insert row in {0} due to identity row modification with non-unique comparison key')";

		public const string UPDATE_EDGE_ROWS_SQL = @"
PRINT(N'Delete and re-insert rows in {0} due to table being a SQL Graph EDGE table')";

		public const string UPDATE_EDGE_ROW_SQL = @"
PRINT(N'Delete and re-insert row in {0} due to table being a SQL Graph EDGE table')";

		public const string UPDATE_EDGE_ROWS_REPEATED_SQL = @"
PRINT(N'Delete and re-insert rows in {0} due to table being a SQL Graph EDGE table with non-unique comparison key')";

		public const string UPDATE_EDGE_ROW_REPEATED_SQL = @"
PRINT(N'Delete and re-insert row in {0} due to table being a SQL Graph EDGE table with non-unique comparison key')";

		#endregion

		/// <summary>
		/// Takes the table name as {0} for a step that reseeds its identity value.
		/// </summary>
		public const string RESEED_IDENTITY = "Reseed identity on {0}";
		#endregion

	}
}
