/*
 * Reads and writes the version metadata as JSON in one store entry, named from the constructor's
 * prefix plus ".metadata.json". Serializers with different prefixes therefore keep separate
 * metadata in one store. Each call disposes the stream it opens once the JSON has been read or
 * written.
 */
using System.Text.Json;

namespace ZalriLio.Oracle.DataCompare.Results
{
    internal sealed class ComparisonVersionsMetadataSerializer : IComparisonVersionMetadataSerializer
    {
        private const string EntrySuffix = "metadata.json";

        private readonly string m_EntryPrefix;

        public ComparisonVersionsMetadataSerializer(string entryPrefix)
        {
            m_EntryPrefix = entryPrefix;
        }

        public ComparisonVersionMetadata Deserialize(ISerializedEntryStore store)
        {
            using var stream = store.Read(EntryName());
            return JsonSerializer.Deserialize<ComparisonVersionMetadata>(stream);
        }

        public void Serialize(ComparisonVersionMetadata metadata, ISerializedEntryStore store)
        {
            using var stream = store.Write(EntryName());
            JsonSerializer.Serialize(stream, metadata);
        }

        private string EntryName()
        {
            return $"{m_EntryPrefix}.{EntrySuffix}";
        }
    }
}
