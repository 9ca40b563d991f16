/*
 * Keeps an ordered list of source/destination schema name pairs and hands it out in several
 * shapes: raw pairs, per-side name sequences, per-side collections and a direction-aware
 * dictionary. Pairs are stored exactly as given, duplicates included; quote rewriting only happens
 * on the way out. Add and Remove raise IsDirty when they change the list, and nothing in the class
 * sets it back to false. Binary serialization stores the pairs as two parallel string arrays and
 * rebuilds them in order. Clone copies the list, so later edits to either copy stay separate.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
    [Serializable]
    public sealed class SchemaMapping : ISerializable, IEnumerable<Tuple<string, string>>, ICloneable
    {
        /// <summary>
        /// Insertion order matters: GetDb1Schemas and GetDb2Schemas yield names in this order, and
        /// serialization writes the two arrays index by index.
        /// </summary>
        private readonly List<Tuple<string, string>> m_Mapping = new List<Tuple<string, string>>();

        public SchemaMapping()
        {
        }

        public bool IsDirty { get; set; }

        public int Count
        {
            get { return m_Mapping.Count; }
        }

        /// <summary>
        /// Compares both names with ordinal, case-sensitive string equality, so the pair "HR"/"hr"
        /// does not match "HR"/"HR".
        /// </summary>
        public bool Contains(string sourceSchema, string destinationSchema)
        {
            foreach (var s in m_Mapping)
                if (s.Item1 == sourceSchema && s.Item2 == destinationSchema)
                    return true;
            return false;
        }

        /// <summary>
        /// There is no duplicate check: adding the same pair twice stores it twice, and Count grows
        /// by two.
        /// </summary>
        public void Add(string sourceSchema, string destinationSchema)
        {
            m_Mapping.Add(new Tuple<string, string>(sourceSchema, destinationSchema));
            IsDirty = true;
        }

        public void Remove(string sourceSchema, string destinationSchema)
        {
            var dirty = false;
            // Removes every matching pair, not just the first.
            for (var i = 0; i < m_Mapping.Count; i++)
                if (m_Mapping[i].Item1 == sourceSchema && m_Mapping[i].Item2 == destinationSchema)
                {
                    m_Mapping.RemoveAt(i);
                    // Stepping back keeps the element that slid into slot i from being skipped.
                    // With [A,A,B] and A removed, i goes 0 to -1, back to 0 after the increment,
                    // and the second A is still found.
                    i--;
                    dirty = true;
                }

            // IsDirty is raised only when something was actually removed; removing an absent pair
            // leaves the flag unchanged.
            if (dirty) IsDirty = true;
        }

        public void Clear()
        {
            m_Mapping.Clear();
        }

        public IEnumerator<Tuple<string, string>> GetEnumerator()
        {
            return m_Mapping.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private SchemaMapping(SerializationInfo info, StreamingContext context)
        {
            // Counterpart of GetObjectData: reads the two parallel arrays under the same keys.
            var sourceSchemas = (string[])info.GetValue("source", typeof(string[]));
            var destinationSchemas = (string[])info.GetValue("destination", typeof(string[]));
            // If the arrays differ in length, the extra entries in the longer one are ignored.
            for (var i = 0; i < sourceSchemas.Length && i < destinationSchemas.Length; i++)
                m_Mapping.Add(new Tuple<string, string>(sourceSchemas[i], destinationSchemas[i]));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var sourceSchemas = new string[m_Mapping.Count];
            var destinationSchemas = new string[m_Mapping.Count];
            int i = 0;
            foreach (var item in m_Mapping)
            {
                sourceSchemas[i] = item.Item1;
                destinationSchemas[i] = item.Item2;
                i++;
            }
            // These key names must match the ones read in the deserializing constructor.
            info.AddValue("source", sourceSchemas);
            info.AddValue("destination", destinationSchemas);
        }

        private SchemaMapping(SchemaMapping mapping)
        {
            // Copies the list of immutable tuples. IsDirty is not carried over, so a clone starts
            // with it false.
            m_Mapping = new List<Tuple<string, string>>(mapping.m_Mapping);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SchemaMapping Clone()
        {
            return new SchemaMapping(this);
        }

        /// <summary>
        /// Builds a lookup from the side being synchronized from to the other side. From1To2 maps
        /// Item1 to Item2; any other direction maps Item2 to Item1. Names are quote-converted
        /// first, and the indexer overwrites earlier entries, so pairs (A,X) and (A,Y) leave A
        /// mapped to Y.
        /// </summary>
        public IDictionary<string, string> GetMapping(SynchronizationDirection synchronizationDirection)
        {
            var mapping = new Dictionary<string, string>();
            foreach (var map in m_Mapping)
            {
                string source;
                string destination;
                if (synchronizationDirection == SynchronizationDirection.From1To2)
                {
                    source = CheckAndReplaceSingleQuote(map.Item1);
                    destination = CheckAndReplaceSingleQuote(map.Item2);
                }
                else
                {
                    source = CheckAndReplaceSingleQuote(map.Item2);
                    destination = CheckAndReplaceSingleQuote(map.Item1);
                }
                mapping[source] = destination;
            }
            return mapping;
        }

        private string CheckAndReplaceSingleQuote(string schema)
        {
            // Only a name that both starts and ends with a single quote is rewritten, and then
            // every single quote in it becomes a double quote. So 'Hr' becomes "Hr", while Hr' is
            // left as is.
            return (schema.StartsWith("'") && schema.EndsWith("'")) ? schema.Replace("'", "\"") : schema;
        }

        /// <summary>
        /// Lazy iterator over Item1 in list order, with duplicates kept. The list is read during
        /// enumeration, so changing the mapping mid-enumeration makes the List enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<string> GetDb1Schemas(bool singleQuoteReplace = true)
        {
            foreach (var map in m_Mapping)
                yield return singleQuoteReplace ? CheckAndReplaceSingleQuote(map.Item1) : map.Item1;
        }

        public IEnumerable<string> GetDb2Schemas(bool singleQuoteReplace = true)
        {
            foreach (var map in m_Mapping)
                yield return singleQuoteReplace ? CheckAndReplaceSingleQuote(map.Item2) : map.Item2;
        }

        /// <summary>
        /// Unlike GetDb1Schemas, this is built eagerly into a Set and does no quote conversion. It
        /// chooses the side to read by direction, the same way GetMapping does.
        /// </summary>
        internal ICollection<string> GetSourceSchemas(SynchronizationDirection sd)
        {
            var schemas = new Set<string>();
            foreach (var map in m_Mapping)
                schemas.AddIfNotExists(sd == SynchronizationDirection.From1To2 ? map.Item1 : map.Item2);
            return schemas;
        }

        /// <summary>
        /// Mirror of GetSourceSchemas that reads the opposite side of each pair.
        /// </summary>
        internal ICollection<string> GetDestinationSchemas(SynchronizationDirection sd)
        {
            var schemas = new Set<string>();
            foreach (var map in m_Mapping)
                schemas.AddIfNotExists(sd == SynchronizationDirection.From1To2 ? map.Item2 : map.Item1);
            return schemas;
        }
    }
}
