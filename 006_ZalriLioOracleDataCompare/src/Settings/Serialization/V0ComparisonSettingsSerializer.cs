/*
 * Saves and loads the top-level data comparison options. The boolean flags and the time zone go
 * into one JSON entry under a fixed key. The per-table settings are handed to the injected table
 * collection serializer, which writes and reads its own entries in the same store. Loading builds
 * a ComparisonSettings for the given source and target databases and attaches the table settings
 * read back for them.
 */
using System;
using System.IO;
using System.Text.Json;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings.Serialization;

public class V0ComparisonSettingsSerializer : IComparisonSettingsSerializer
{
    private const string ComparisonSettings = "comparison:settings";

    internal V0ComparisonSettingsSerializer(ITableComparisonSettingsCollectionSerializer tableComparisonSettingsCollectionSerializer)
    {
        m_TableComparisonSettingsCollectionSerializer = tableComparisonSettingsCollectionSerializer;
    }
    
    public void SerializeComparisonSettings(IComparisonOptions settings, ISerializedEntryStore store)
    {
        // The check runs before anything is written, so a wrong type makes this call write nothing
        // to the store.
        if (settings.TableComparisonSettings is not TableComparisonSettingsCollection)
        {
            throw new ArgumentException("Serializing comparison settings requires that the " +
                                        "TableComparisonSettings from IComparisonOptions be of type TableComparisonSettingsCollection");
        }

        var model = new ComparisonSettingsModel
        {
            CheckForData = settings.CheckForData,
            IncludeViews = settings.IncludeViews,
            TrimTrailingSpaces = settings.TrimTrailingSpaces,
            IgnoreControlCharacters = settings.IgnoreControlCharacters,
            IgnoreWhiteSpace = settings.IgnoreWhiteSpace,
            DbTimeZone = settings.DbTimeZone,
            IncludeSourceTables = settings.IncludeSourceTables,
            IgnoreDateTypeDifferences = settings.IgnoreDateTypeDifferences
        };

        // Table settings are written before the top-level entry. The top-level entry holds no
        // reference to them, because loading finds them through the table serializer.
        m_TableComparisonSettingsCollectionSerializer.Serialize(store, settings.TableComparisonSettings);
        // The model is turned into a string and written through a StreamWriter. The writer is
        // disposed at the end of the method, which flushes it.
        using var write = new StreamWriter(store.Write(ComparisonSettings));
        write.Write(JsonSerializer.Serialize(model));
    }
    
    public IComparisonOptions DeserializeComparisonSettings(ISerializedEntryStore store, ISchemaCompareDatabase source, ISchemaCompareDatabase target)
    {
        var model = ReadModel(store);

        // "Table" is passed as the object type name for the rebuilt table collection.
        var tableComparisonSettings = m_TableComparisonSettingsCollectionSerializer.Deserialize(store, "Table", source, target);

        return new ComparisonSettings(source, target)
        {
            CheckForData = model.CheckForData,
            IncludeViews = model.IncludeViews,
            TrimTrailingSpaces = model.TrimTrailingSpaces,
            IgnoreControlCharacters = model.IgnoreControlCharacters,
            IgnoreWhiteSpace = model.IgnoreWhiteSpace,
            DbTimeZone = model.DbTimeZone,
            IncludeSourceTables = model.IncludeSourceTables,
            IgnoreDateTypeDifferences = model.IgnoreDateTypeDifferences,
            TableComparisonSettings = tableComparisonSettings
        };
    }
    
    private static ComparisonSettingsModel ReadModel(ISerializedEntryStore store)
    {
        // Reads the whole entry as text before deserializing, to match the string-based write
        // above.
        using var readToEnd = new StreamReader(store.Read(ComparisonSettings));
        return JsonSerializer.Deserialize<ComparisonSettingsModel>(readToEnd.ReadToEnd());
    }

    private readonly ITableComparisonSettingsCollectionSerializer m_TableComparisonSettingsCollectionSerializer;
    
    private class ComparisonSettingsModel
    {
        /// <summary>
        /// All members are required, so an entry missing any of them fails to deserialize with a
        /// JsonException.
        /// </summary>
        public required bool CheckForData { get; init; }
        public required bool IncludeViews { get; init; }
        public required bool TrimTrailingSpaces { get; init; }
        public required bool IgnoreControlCharacters { get; init; }
        public required bool IgnoreWhiteSpace { get; init; }
        public required string DbTimeZone { get; init; }
        public required bool IncludeSourceTables { get; init; }
        public required bool IgnoreDateTypeDifferences { get; init; }
    }
}
