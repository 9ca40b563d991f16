/*
 * Fixed error texts for a user's change to the comparison setup that cannot be applied. The
 * changes covered are selecting or deselecting tables and columns, marking columns as a custom
 * key, mapping or unmapping owners, tables and columns, and setting where clauses or indexes. None
 * has a format placeholder, so each can be shown as written.
 */
using System;
using System.Resources;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class DataCompareUserActionsStrings
	{
		/// <summary>
		/// The left and right variants differ only in which side's where clause was being set; both
		/// report a missing table mapping.
		/// </summary>
		public const string LeftWhereClause = "Unable to set left where clause for comparison of table mapping. Table mapping does not exist.";
		public const string RightWhereClause = "Unable to set right where clause for comparison of table mapping. Table mapping does not exist.";
		/// <summary>
		/// Column-level actions come in pairs: the plain name is for a missing column, and the
		/// _Table_Not_Exist name is for a missing table mapping one level up.
		/// </summary>
		public const string DeselectColumn = "Unable to deselect column of table mapping. Column does not exist.";
		public const string DeselectColumn_Table_Not_Exist = "Unable to deselect column of table mapping. Table mapping does not exist.";
        public const string DeselectColumnAsKey = "Unable to remove column from custom comparison of table mapping. Column does not exist.";
        public const string DeselectColumnAsKey_Table_Not_Exist = "Unable to remove column from custom comparison of table mapping. Table mapping does not exist.";
        public const string DeselectTable = "Unable to deselect comparison of table mapping. Table mapping does not exist.";
		/// <summary>
		/// Mapping columns can fail because the columns are still mapped (this text) or because
		/// they are missing; the Unmap_ texts below mirror this with the opposite state.
		/// </summary>
		public const string Map_Columns = "Unable to map columns of table mapping. Columns have not been unmapped.";
		public const string Map_Columns_Not_Exist = "Unable to map columns of table mapping. Columns do not exist.";
		public const string Map_Columns_Table_Not_Exist = "Unable to map columns of table mapping. Table mapping does not exist.";
		public const string Map_Owners = "Unable to map owners. Owners do not exist.";
		/// <summary>
		/// One text covers both failure causes for tables, so it does not tell a missing table
		/// apart from one that is still mapped.
		/// </summary>
		public const string Map_Tables = "Unable to map tables. The tables don't exist or have not been unmapped.";
        /// <summary>
        /// Unlike its neighbours this is a default label rather than an error text.
        /// </summary>
        public const string NEW_PROJ = "New Project";
		public const string SelectColumn = "Unable to select column of table mapping. Column does not exist.";
		public const string SelectColumn_Table_Not_Exist = "Unable to select column of table mapping. Table mapping does not exist.";
        public const string SelectColumnAsKey = "Unable to use column for custom comparison of table mapping. Column does not exist.";
        public const string SelectColumnAsKey_Table_Not_Exist = "Unable to use column for custom comparison of table mapping. Table mapping does not exist.";
        public const string SelectTable = "Unable to select comparison of table mapping. Table mapping does not exist";
		public const string Unmap_Columns = "Unable to unmap column of table mapping. Column has not been mapped.";
		public const string Unmap_Columns_Not_Exist = "Unable to unmap column of table mapping. Column does not exist.";
		public const string Unmap_Columns_Table_Not_Exist = "Unable to unmap column of table mapping. Table mapping does not exist.";
		public const string Unmap_Owners = "Unable to unmap owner. Owner does not exist.";
		public const string Unmap_Tables = "Unable to unmap tables. The tables don't exist or have not been mapped.";
		public const string UseCustomKey = "Unable to use custom comparison key for table mapping. Table mapping does not exist.";
        /// <summary>
        /// This text and WhereClause_Backup reject custom keys and where clauses when a backup is
        /// being compared, separately from the missing-mapping case.
        /// </summary>
        public const string UseCustomKey_Backup = "Unable to use custom comparison key for table mapping. Custom comparison keys cannot be used when comparing a backup.";
		public const string UseIndex = "Unable to use index for table mapping. Index mapping does not exist.";
		public const string UseIndex_Table_Not_Exist = "Unable to use index for table mapping. Table mapping does not exist.";
        public const string WhereClause_Backup = "Unable to use where clause for table mapping. Where clauses cannot be used when comparing a backup.";
    }
}
