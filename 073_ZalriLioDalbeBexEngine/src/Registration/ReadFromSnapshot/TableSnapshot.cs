using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    /// <summary>
    /// Writes a table in the layout <see cref="TableFromSnapshot"/> reads: the table's own
    /// settings, then its columns, indexes, check constraints, foreign keys, triggers, permissions
    /// and extended properties; from 13.3 on its partition scheme and full-text index, and what its
    /// columns name elsewhere, by name.
    /// </summary>
    internal static class TableToSnapshot
    {
        internal const float Version = 13.3f;

        internal static void Serialize(Table table, NullableBinaryWriter writer)
        {
            writer.Write(Version);
            writer.Write(table.Owner);
            writer.Write(table.Name);
            writer.Write(table.SysobjectID);
            writer.Write(table.CaseSensitive);
            writer.Write(table.Authorization);
            FieldsToSnapshot.Serialize(table.Fields, writer);
            table.Indexes.Serialize(writer);
            table.CheckConstraints.Serialize(writer);
            table.ForeignKeys.Serialize(writer);
            table.Triggers.Serialize(writer);
            table.Permissions.Serialize(writer);
            table.ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, table.ScriptSource);
            writer.Write(table.TextFileGroup);
            writer.Write((byte)table.LockEscalation);
            writer.Write((int)table.TemporalType);
            writer.Write(table.HistoryTable);
            writer.Write(table.HistoryRetentionPeriod.Period);
            writer.Write(table.HistoryRetentionPeriod.Unit);
            writer.Write((byte)table.Durability);
            writer.Write((int)table.RemoteDataArchiveState);
            writer.Write(table.PartitionScheme?.FullyQualifiedName);
            writer.Write(table.PartitionedField?.Name);
            writer.Write(table.HasFullTextIndex);
            writer.Write(table.CatalogUsedForFullTextIndex?.FullyQualifiedName);
            writer.Write(table.FullTextFileGroup);
            writer.Write((int)table.FullTextChangeTracking);
            writer.Write((int)table.FullTextStoplistType);
            writer.Write(table.FullTextStoplist?.FullyQualifiedName);
            writer.Write(table.FullTextSearchPropertyList?.FullyQualifiedName);
            foreach (Field field in table.Fields)
                FieldToSnapshot.SerializeLinks(field, writer);
        }
    }

    /// <summary>
    /// Reads a table written by <see cref="TableToSnapshot"/>. The parts of the table that point
    /// to other objects are restored in two passes once the whole database has been read: first
    /// the columns, constraints and triggers, then the indexes (which can refer to one another),
    /// full-text index and partition scheme.
    /// </summary>
    internal class TableFromSnapshot
    {
        // The names kept in a 13.3 snapshot, joined in the patch-up passes: the partition scheme and
        // its column, the full-text catalog, stoplist and search property list, and each column's xml
        // collection, rule and default.
        private string m_PartitionSchemeName, m_PartitionedFieldName, m_CatalogName, m_StoplistName, m_SearchPropertyListName;
        private readonly Dictionary<Field, string[]> m_FieldNames = new Dictionary<Field, string[]>();

        public Table Table { get; set; }

        public Table FromSnapshot(NullableBinaryReader reader)
        {
            Table = new Table();
            Read(Table, reader);
            return Table;
        }

        protected void Read(Table table, NullableBinaryReader reader)
        {
            var version = reader.ReadSingle();
            table.Owner = reader.ReadString();
            table.Name = reader.ReadString();
            table.SysobjectID = reader.ReadInt32();
            table.CaseSensitive = reader.ReadBoolean();
            table.Authorization = reader.ReadString();
            table.Fields = FieldsFromSnapshot.Deserialize(reader);
            table.Indexes = new Indexes(reader);
            table.CheckConstraints = new CheckConstraints(reader);
            table.ForeignKeys = new ForeignKeys(reader);
            table.Triggers = new Triggers(reader);
            table.Permissions = new Permissions(reader);
            table.ExtendedProperties = new ExtendedProperties(reader);
            table.ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            // Snapshots before 13.1 end here, without the storage and temporal settings.
            if (version >= 13.1f)
            {
                table.TextFileGroup = reader.ReadString();
                table.LockEscalation = (LockEscalationType)reader.ReadByte();
                table.TemporalType = (Model.DatabaseObjects.TablesViews.Enums.TemporalType)reader.ReadInt32();
                table.HistoryTable = reader.ReadString();
                table.HistoryRetentionPeriod = new Model.DatabaseObjects.TablesViews.HistoryRetentionPeriod(reader.ReadInt32(), reader.ReadString());
            }
            if (version >= 13.2f)
            {
                table.Durability = (DurabilityTypes)reader.ReadByte();
                table.RemoteDataArchiveState = (RemoteDataArchiveState)reader.ReadInt32();
            }
            if (version >= 13.3f)
            {
                m_PartitionSchemeName = reader.ReadString();
                m_PartitionedFieldName = reader.ReadString();
                table.HasFullTextIndex = reader.ReadBoolean();
                m_CatalogName = reader.ReadString();
                table.FullTextFileGroup = reader.ReadString();
                table.FullTextChangeTracking = (FullTextChangeTracking)reader.ReadInt32();
                table.FullTextStoplistType = (FullTextStoplistType)reader.ReadInt32();
                m_StoplistName = reader.ReadString();
                m_SearchPropertyListName = reader.ReadString();
                foreach (Field field in table.Fields)
                    m_FieldNames[field] = FieldsFromSnapshot.ReadLinks(field, reader);
            }
        }

        internal void PatchUpAfterDeserialization(Database database)
        {
            Table.PatchUpAfterDeserialization(database);
            Table.CheckConstraints.PatchUpAfterDeserialization(Table);
            Table.ForeignKeys.PatchUpAfterDeserialization(Table);
            foreach (var pair in m_FieldNames)
            {
                pair.Key.XmlSchemaCollection = pair.Value[0] == null ? null : database.XmlSchemaCollections?[pair.Value[0]];
                pair.Key.Rule = pair.Value[1] == null ? null : database.Rules?[pair.Value[1]];
                pair.Key.Default = pair.Value[2] == null ? null : database.Defaults?[pair.Value[2]];
            }
        }

        /// <summary>
        /// The full-text catalog, stoplist, search property list and partition scheme are found by
        /// name only once their own collections have been patched up, after the first pass.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            Table.Indexes.PatchUpAfterDeserialization2();
            if (m_CatalogName != null)
            {
                Table.CatalogUsedForFullTextIndex = database.FullTextCatalogs?[m_CatalogName];
                Table.CatalogUsedForFullTextIndex?.ViewsAndTables.AddIfNotExists(Table);
            }
            if (m_StoplistName != null)
                Table.FullTextStoplist = database.FullTextStoplists?[m_StoplistName];
            if (m_SearchPropertyListName != null)
                Table.FullTextSearchPropertyList = database.SearchPropertyLists?[m_SearchPropertyListName];
            PatchUpAfterDeserializationPartitions(database);
        }

        /// <summary>
        /// The partition scheme and its column, kept by name in snapshots from 13.3 on.
        /// </summary>
        internal void PatchUpAfterDeserializationPartitions(Database database)
        {
            if (m_PartitionSchemeName == null)
                return;
            Table.PartitionScheme = database.PartitionSchemes?[m_PartitionSchemeName];
            Table.PartitionedField = m_PartitionedFieldName == null ? null : Table.Fields[m_PartitionedFieldName];
        }
    }

    internal sealed class FileTableFromSnapshot : TableFromSnapshot
    {
        public FileTable FTFromSnapshot(NullableBinaryReader reader)
        {
            var fileTable = new FileTable(null, null, 0, false);
            Read(fileTable, reader);
            fileTable.DirectoryName = reader.ReadString();
            fileTable.FilenameCollationName = reader.ReadString();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                fileTable.SystemDefinedObjectIDs.Add(reader.ReadInt32());
            Table = fileTable;
            return fileTable;
        }
    }

    /// <summary>
    /// Writes a column as <see cref="FieldsFromSnapshot"/> reads it.
    /// </summary>
    internal static class FieldToSnapshot
    {
        internal static void Serialize(Field field, NullableBinaryWriter writer)
        {
            writer.Write(field.Name);
            writer.Write(field.Ordinal);
            writer.Write(field.ColumnID);
            writer.Write((int)field.SqlTypeInfo.SqlType);
            writer.Write(field.SqlTypeInfo.TypeName);
            writer.Write(field.SqlTypeInfo.TypeSchemaName);
            writer.Write(field.SqlTypeInfo.DefinedSize);
            writer.Write(field.SqlTypeInfo.Precision);
            writer.Write(field.SqlTypeInfo.Scale);
            writer.Write(field.AllowNulls);
            writer.Write(field.Identity);
            writer.Write(field.IdentitySeed.ToString());
            writer.Write(field.IdentityIncrement);
            writer.Write(field.Computed);
            writer.Write(field.ComputedText);
            writer.Write(field.Persisted);
            writer.Write(field.Collation);
            writer.Write(field.DRIDefault);
            writer.Write(field.DRIDefaultIsSystemNamed);
            writer.Write(field.DefaultText);
            writer.Write(field.RowGUIDCol);
            writer.Write(field.NotForReplication);
            writer.Write(field.Sparse);
            writer.Write(field.Filestream);
        }

        /// <summary>
        /// What a table's column names elsewhere (its xml schema collection, bound rule and default,
        /// by name), its column set and its full-text settings; written after the table from 13.3 on.
        /// </summary>
        internal static void SerializeLinks(Field field, NullableBinaryWriter writer)
        {
            writer.Write(field.XmlDocument);
            writer.Write(field.XmlSchemaCollection?.FullyQualifiedName);
            writer.Write(field.Rule?.FullyQualifiedName);
            writer.Write(field.Default?.FullyQualifiedName);
            writer.Write(field.ColumnSet);
            writer.Write(field.IsIncludedInFullTextIndex);
            writer.Write(field.FullTextLanguage);
            writer.Write(field.FullTextTypeColumn);
        }
    }

    internal static class FieldsFromSnapshot
    {
        internal static Fields Deserialize(NullableBinaryReader reader)
        {
            return SerializableCollection<IField>.ReadCollectionFromSnapshot(reader, ReadField,
                (caseSensitive, count) => new Fields(caseSensitive, count), (fields, field) => fields.Add(field));
        }

        private static IField ReadField(NullableBinaryReader reader)
        {
            var field = new Field(reader.ReadString());
            field.Ordinal = reader.ReadInt32();
            field.ColumnID = reader.ReadInt32();
            field.SqlTypeInfo.SqlType = (SqlType)reader.ReadInt32();
            field.SqlTypeInfo.TypeName = reader.ReadString();
            field.SqlTypeInfo.TypeSchemaName = reader.ReadString();
            field.SqlTypeInfo.DefinedSize = reader.ReadInt32();
            field.SqlTypeInfo.Precision = reader.ReadInt32();
            field.SqlTypeInfo.Scale = reader.ReadInt32();
            field.AllowNulls = reader.ReadBoolean();
            field.Identity = reader.ReadBoolean();
            field.IdentitySeed = System.Data.SqlTypes.SqlDecimal.Parse(reader.ReadString());
            field.IdentityIncrement = reader.ReadInt64();
            field.Computed = reader.ReadBoolean();
            field.ComputedText = reader.ReadString();
            field.Persisted = reader.ReadBoolean();
            field.Collation = reader.ReadString();
            field.DRIDefault = reader.ReadString();
            field.DRIDefaultIsSystemNamed = reader.ReadBoolean();
            field.DefaultText = reader.ReadString();
            field.RowGUIDCol = reader.ReadBoolean();
            field.NotForReplication = reader.ReadBoolean();
            field.Sparse = reader.ReadBoolean();
            field.Filestream = reader.ReadBoolean();
            return field;
        }

        /// <summary>
        /// Reads what <see cref="FieldToSnapshot.SerializeLinks"/> wrote; returns the names of the
        /// xml schema collection, rule and default, joined once the whole database has been read.
        /// </summary>
        internal static string[] ReadLinks(Field field, NullableBinaryReader reader)
        {
            field.XmlDocument = reader.ReadBoolean();
            var names = new[] { reader.ReadString(), reader.ReadString(), reader.ReadString() };
            field.ColumnSet = reader.ReadBoolean();
            field.IsIncludedInFullTextIndex = reader.ReadBoolean();
            field.FullTextLanguage = reader.ReadInt32();
            field.FullTextTypeColumn = reader.ReadString();
            return names;
        }
    }
}
