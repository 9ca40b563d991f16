/*
 * Routes comparison-result serialization to serializers keyed by format version. Writing always
 * uses the highest registered version: it first stores a metadata entry recording that version,
 * then lets that version's serializer write the result into the same store. Reading reverses this:
 * it loads the metadata entry first and dispatches to the serializer registered for the stored
 * version.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public sealed class ComparisonResultSerializer : IComparisonResultSerializer
    {
        private readonly IComparisonVersionMetadataSerializer m_ComparisonVersionMetadataSerializer;
        private readonly Dictionary<int, IComparisonResultSerializer> m_ComparisonResultSerializers;

        /// <summary>
        /// The chained constructor runs first and creates the empty dictionary, so the version 0
        /// serializer can be registered here. Metadata goes to an entry prefixed with this class's
        /// name.
        /// </summary>
        public ComparisonResultSerializer() : this(new ComparisonVersionsMetadataSerializer(nameof(ComparisonResultSerializer)))
        {
            m_ComparisonResultSerializers[0] = new V0ComparisonResultSerializer();
        }

        internal ComparisonResultSerializer(IComparisonVersionMetadataSerializer comparisonVersionMetadataSerializer)
        {
            m_ComparisonVersionMetadataSerializer = comparisonVersionMetadataSerializer;
            m_ComparisonResultSerializers = new Dictionary<int, IComparisonResultSerializer>();
        }

        public IComparisonResultSerializer this[int index]
        {
            // Init-only, so further versions can be added in an object initializer; assigning a
            // version already present replaces its serializer.
            init => m_ComparisonResultSerializers[index] = value;
        }

        public void SerializeComparisonResult(ComparisonResult result, ISerializedEntryStore store)
        {
            if (m_ComparisonResultSerializers.Count > 0)
            {
                // With versions 0 and 1 registered, version 1 is recorded in the metadata and does
                // the writing.
                int version = m_ComparisonResultSerializers.Keys.Max();
                var metadata = new ComparisonVersionMetadata()
                {
                    Version = version
                };
                m_ComparisonVersionMetadataSerializer.Serialize(metadata, store);
                m_ComparisonResultSerializers[version].SerializeComparisonResult(result, store);
            }
            else
            {
                throw new ComparisonResultSerializerNotFoundException();
            }
        }

        public ComparisonResult DeserializeComparisonResult(IComparisonOptions settings, ISerializedEntryStore store)
        {
            var metadata = m_ComparisonVersionMetadataSerializer.Deserialize(store);
            if (m_ComparisonResultSerializers.TryGetValue(metadata.Version, out IComparisonResultSerializer comparisonResultSerializer))
            {
                return comparisonResultSerializer.DeserializeComparisonResult(settings, store);
            }
            throw new ComparisonResultMetadataVersionUnknownException();
        }
    }
}
