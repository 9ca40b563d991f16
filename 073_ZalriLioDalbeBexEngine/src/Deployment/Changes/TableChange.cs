/*
 * Holds one planned alteration to an existing table: the table, four field collections (drop,
 * modify, add, rename) and flags for table-level options such as row GUID column, data
 * compression, lock escalation, FileTable directory, remote data archive and system versioning.
 * Its properties are get-only. HasChanges tells callers whether anything would be scripted, and
 * ToString renders a readable summary of the same content.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    using System.Runtime.CompilerServices;

    public sealed class TableChange
    {
        /// <summary>
        /// The two system-versioning flags default to false, so callers that only touch fields can
        /// omit them. HasChanges and ToString read Count on the field collections and enumerate
        /// them, so each must be non-null; callers in this document pass empty collections instead.
        /// </summary>
        internal TableChange(Table table, Fields fieldsToDrop, Fields fieldsToModify, Fields fieldsToAdd, Fields fieldsToRename, bool changeRowGUIDCol, bool rebuildDataCompression, bool changeLockEscalation, bool changeFileTableDirectoryName, bool alterRemoteDataArchiveState, bool disableSystemVersioning = false, bool enableSystemVersioning = false)
        {
            this.Table = table;
            this.FieldsToDrop = fieldsToDrop;
            this.FieldsToModify = fieldsToModify;
            this.FieldsToAdd = fieldsToAdd;
            this.FieldsToRename = fieldsToRename;
            this.ChangeRowGUIDCol = changeRowGUIDCol;
            this.RebuildDataCompression = rebuildDataCompression;
            this.ChangeLockEscalation = changeLockEscalation;
            this.ChangeFileTableDirectoryName = changeFileTableDirectoryName;
            this.AlterRemoteDataArchiveState = alterRemoteDataArchiveState;
            this.DisableSystemVersioning = disableSystemVersioning;
            this.EnableSystemVersioning = enableSystemVersioning;
        }

        /// <summary>
        /// ToString also reads this table's LockEscalation, HistoryTableFullyQualifiedName and, for
        /// FileTables, DirectoryName to describe the target values.
        /// </summary>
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
        /// Field operations come first, in the order drop, add, modify, rename, with one line per
        /// field naming the field and its table. One line then follows for each set flag. For
        /// example, a change that drops one field and sets RebuildDataCompression produces two
        /// lines.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (IField fieldToDrop in FieldsToDrop)
            {
                stringBuilder.AppendFormat("Drop field {0} from {1}\n", fieldToDrop.Name, fieldToDrop.Table.FullyQualifiedName);
            }
            
            foreach (IField fieldToCreate in FieldsToAdd)
            {
                stringBuilder.AppendFormat("Add field {0} to {1}\n", fieldToCreate.Name, fieldToCreate.Table.FullyQualifiedName);
            }
            
            foreach (IField fieldToAlter in FieldsToModify)
            {
                stringBuilder.AppendFormat("Modify field {0} in {1}\n", fieldToAlter.Name, fieldToAlter.Table.FullyQualifiedName);
            }
            
            foreach (IField fieldToRename in FieldsToRename)
            {
                stringBuilder.AppendFormat("Rename field {0} in {1}\n", fieldToRename.Name, fieldToRename.Table.FullyQualifiedName);
            }

            // This entry is appended with a trailing newline, so the next entry starts on its own
            // line.
            if (this.ChangeRowGUIDCol)
                stringBuilder.AppendFormat("ChangeRowGUIDCol\n");

            if (this.ChangeLockEscalation)
                stringBuilder.AppendFormat("Change LOCK_ESCALATION to {0}\n", Table.LockEscalation);

            // Table is cast to FileTable here, so this flag must only be set when Table is a
            // FileTable; otherwise the cast throws InvalidCastException.
            if (this.ChangeFileTableDirectoryName)
                stringBuilder.AppendFormat("Change FileTable dir name to {0}\n", ((FileTable)Table).DirectoryName);

            if (this.RebuildDataCompression)
                stringBuilder.AppendFormat("Rebuild Data Compression\n");

            if (this.AlterRemoteDataArchiveState)
                stringBuilder.AppendFormat("Alter RemoteDataArchive state\n");

            if (this.DisableSystemVersioning)
                stringBuilder.Append("Disable system versioning\n");

            if (this.EnableSystemVersioning)
            {
                // A null history table name means none was given, so the text says the history
                // table will be system-named.
                if (Table.HistoryTableFullyQualifiedName == null)
                    stringBuilder.Append("Enable system versioning using a system-named history table\n");
                else
                    stringBuilder.AppendFormat("Enable system versioning using {0} as the history table", Table.HistoryTableFullyQualifiedName);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// True when any of the four field collections is non-empty or any of the seven flags is
        /// set. An instance with only empty collections and false flags reports false.
        /// </summary>
        internal bool HasChanges()
        {
            return FieldsToDrop.Count != 0 || FieldsToAdd.Count != 0 || FieldsToModify.Count != 0 || FieldsToRename.Count != 0 || this.ChangeRowGUIDCol || this.RebuildDataCompression || this.ChangeFileTableDirectoryName || this.ChangeLockEscalation || this.AlterRemoteDataArchiveState || this.DisableSystemVersioning || this.EnableSystemVersioning;
        }
    }
}
