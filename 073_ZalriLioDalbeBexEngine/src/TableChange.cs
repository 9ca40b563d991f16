/*
 * Records one table's pending alterations as an immutable set: four field collections (drop,
 * modify, add, rename) plus flags for table-level changes such as ROWGUIDCOL, data compression,
 * lock escalation, FileTable directory name, remote data archive and system versioning. ToString
 * turns that set into a newline-separated human-readable summary. HasChanges reports whether
 * anything at all is pending, so a caller can tell an empty change set from a real one.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public sealed class TableChange
    {
        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly builds change sets. The two system-versioning
        /// flags default to false, so callers that do not touch versioning can omit them. All
        /// values are stored as given and have no setters, so they cannot change afterwards.
        /// </summary>
        internal TableChange(Table table, Fields fieldsToDrop, Fields fieldsToModify, Fields fieldsToAdd,
            Fields fieldsToRename, bool changeRowGUIDCol, bool rebuildDataCompression, bool changeLockEscalation,
            bool changeFileTableDirectoryName, bool alterRemoteDataArchiveState, bool disableSystemVersioning = false, 
            bool enableSystemVersioning = false)
        {
            Table = table;
            FieldsToDrop = fieldsToDrop;
            FieldsToModify = fieldsToModify;
            FieldsToAdd = fieldsToAdd;
            FieldsToRename = fieldsToRename;
            ChangeRowGUIDCol = changeRowGUIDCol;
            RebuildDataCompression = rebuildDataCompression;
            ChangeLockEscalation = changeLockEscalation;
            ChangeFileTableDirectoryName = changeFileTableDirectoryName;
            AlterRemoteDataArchiveState = alterRemoteDataArchiveState;
            DisableSystemVersioning = disableSystemVersioning;
            EnableSystemVersioning = enableSystemVersioning;
        }
        #endregion
        internal Table Table { get; }

        internal bool ChangeRowGUIDCol { get; }

        internal bool RebuildDataCompression { get; }

        internal bool ChangeLockEscalation { get; }

        internal bool ChangeFileTableDirectoryName { get; }

        internal bool AlterRemoteDataArchiveState { get; }

        internal bool DisableSystemVersioning { get; }

        public bool EnableSystemVersioning { get; }

        internal Fields FieldsToDrop { get; }

        internal Fields FieldsToModify { get; }

        internal Fields FieldsToAdd { get; }

        internal Fields FieldsToRename { get; }

        /// <summary>
        /// Lists field changes in the order drop, add, modify, rename, and then the table-level
        /// flags. Each field line names the field's own table rather than the Table property. With
        /// no fields and no flags set, the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            foreach (IField f in FieldsToDrop)
            {
                sb.AppendFormat("Drop field {0} from {1}\n", f.Name, f.Table.FullyQualifiedName);
            }
            foreach (IField fToAdd in FieldsToAdd)
            {
                sb.AppendFormat("Add field {0} to {1}\n", fToAdd.Name, fToAdd.Table.FullyQualifiedName);
            }
            foreach (IField fToModify in FieldsToModify)
            {
                sb.AppendFormat("Modify field {0} in {1}\n", fToModify.Name, fToModify.Table.FullyQualifiedName);
            }
            foreach (IField fToRename in FieldsToRename)
            {
                sb.AppendFormat("Rename field {0} in {1}\n", fToRename.Name, fToRename.Table.FullyQualifiedName);
            }
            // This line ends with a newline, so the next entry in the summary starts on its own
            // line.
            if (ChangeRowGUIDCol)
            {
                sb.AppendFormat("ChangeRowGUIDCol\n");
            }
            if (ChangeLockEscalation)
            {
                // Shows the LockEscalation value read from Table at the moment ToString runs.
                sb.AppendFormat("Change LOCK_ESCALATION to {0}\n", Table.LockEscalation);
            }
            if (ChangeFileTableDirectoryName)
            {
                // Precondition: when this flag is set, Table must be a FileTable, otherwise the
                // cast throws InvalidCastException.
                sb.AppendFormat("Change FileTable dir name to {0}\n", ((FileTable)(Table)).DirectoryName);
            }
            if (RebuildDataCompression)
            {
                sb.AppendFormat("Rebuild Data Compression\n");
            }
            if (AlterRemoteDataArchiveState)
            {
                sb.AppendFormat("Alter RemoteDataArchive state\n");
            }
            if (DisableSystemVersioning)
            {
                sb.Append("Disable system versioning\n");
            }
            if(EnableSystemVersioning)
            {
                // A null HistoryTable selects the wording for a history table whose name the
                // system chooses; otherwise the history table itself is formatted into the line.
                if(Table.HistoryTable == null)
                {
                    sb.Append("Enable system versioning using a system-named history table\n");
                }
                else
                {
                    sb.AppendFormat("Enable system versioning using {0} as the history table", Table.HistoryTable);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// True as soon as any of the four field collections is non-empty or any of the seven flags
        /// is set. False only when every collection has a zero Count and every flag is false.
        /// </summary>
        internal bool HasChanges()
        {
            if (FieldsToDrop.Count != 0
                || FieldsToAdd.Count != 0
                || FieldsToModify.Count != 0
                || FieldsToRename.Count != 0
                || ChangeRowGUIDCol
                || RebuildDataCompression
                || ChangeFileTableDirectoryName
                || ChangeLockEscalation
                || AlterRemoteDataArchiveState
                || DisableSystemVersioning 
                || EnableSystemVersioning)
            {
                return true;
            }
            return false;
        }
    }
}
