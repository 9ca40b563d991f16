/*
 * Records which files already have parsed ASTs in the cache by grouping parse details under each
 * file's leaf name and telling them apart by a SHA1 of the file contents. A second dictionary,
 * keyed by full path, remembers each file's hash together with the last write time it was computed
 * for, so unchanged files are not hashed again. A lookup goes from the leaf name to its bucket and
 * then to the entry whose hash matches. For serialization the buckets are flattened into a list of
 * leaf and detail pairs, and loading regroups them through StoreDirectly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    /// <summary>
    /// Allows us to work out if something is present in the cache
    /// </summary>
    public class CacheMetadata : IZalriLioSerializable
    {
        /// <summary>
        /// Maps the leaf filename to a list of parse details that may be valid or invalid.
        /// </summary>
        private readonly IDictionary<string, ICollection<ParseDetails>> m_InnerDictionary;

        /// <summary>
        /// One flattened bucket entry, which lets the dictionary of collections be written as a
        /// plain list.
        /// </summary>
        private class LeafNameParseDetailsPair: IZalriLioSerializable
        {
            [DoNotPrune]
            public LeafNameParseDetailsPair()
            {
            }

            internal LeafNameParseDetailsPair(string leafName, ParseDetails parseDetails)
            {
                LeafName = leafName;
                ParseDetails = parseDetails;
            }

            public string LeafName { get; private set; }
            public ParseDetails ParseDetails { get; private set; }

            /// <summary>
            /// Registers the "ParseDetails" name with the formatter before reading or writing;
            /// Serialize and Deserialize both call it.
            /// </summary>
            private void AddTypes(ISerializeFormatter formatter)
            {
                formatter.AddType("ParseDetails", typeof(ParseDetails));
            }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                AddTypes(formatter);
                // Only version 1 is understood; any other version returns false and reads nothing.
                if (versionId == 1)
                {
                    LeafName = formatter.ReadString("LeafName");
                    ParseDetails = (ParseDetails)formatter.ReadObject("ParseDetails");
                    return true;
                }
                return false;
            }

            public void Serialize(ISerializeFormatter formatter)
            {
                AddTypes(formatter);
                formatter.Write("LeafName", LeafName);
                formatter.Write("ParseDetails", typeof(ParseDetails), ParseDetails, ParseDetails.Version);
            }

            public int Version
            {
                get { return 1; }
            }
        }

        /// <summary>
        /// A content hash paired with the file's last write time at the moment the hash was taken.
        /// </summary>
        private class TimestampedSha1 : IZalriLioSerializable
        {
            public TimestampedSha1()
            {}

            public TimestampedSha1(DateTime timeStamp, string sha1)
            {
                TimeStamp = timeStamp;
                Sha1 = sha1;
            }

            public DateTime TimeStamp { get; private set; }
            public string Sha1 { get; private set; }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                if (versionId == 1)
                {
                    // The time is stored as Int64 ticks and rebuilt with the UTC kind, matching
                    // the LastWriteTimeUtc values it is compared with.
                    TimeStamp = new DateTime(formatter.ReadInt64("TimeStamp"), DateTimeKind.Utc);
                    Sha1 = formatter.ReadString("Sha1");
                    return true;
                }
                return false;
            }

            public void Serialize(ISerializeFormatter formatter)
            {
                formatter.Write("TimeStamp", TimeStamp.Ticks);
                formatter.Write("Sha1", Sha1);
            }

            public int Version
            {
                get { return 1; }
            }
        }

        /// <summary>
        /// Keyed by full path, unlike the leaf-keyed buckets; it is not readonly because
        /// Deserialize replaces it.
        /// </summary>
        private IDictionary<string, TimestampedSha1> m_Sha1s;

        [DoNotPrune]
        public CacheMetadata()
        {
            m_InnerDictionary = new Dictionary<string, ICollection<ParseDetails>>();
            m_Sha1s = new Dictionary<string, TimestampedSha1>();
        }

        public int Version { get { return 1; } }

        private void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("LeafNameParseDetailsPair", typeof (LeafNameParseDetailsPair));
            formatter.AddType("LeafNameParseDetailsPairList", typeof(List<LeafNameParseDetailsPair>));

            formatter.AddType("TimestampedSha1", typeof(TimestampedSha1));
            formatter.AddType("Sha1Dict", typeof (Dictionary<string, TimestampedSha1>));
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            // A leaf with two cached versions, for example "a.sql" with two different hashes,
            // yields two pairs that share the same LeafName.
            IList<LeafNameParseDetailsPair> keyValuePairs = m_InnerDictionary.SelectMany(x => x.Value.Select(y => new LeafNameParseDetailsPair(x.Key, y))).ToList();
            formatter.Write("Items", keyValuePairs);
            formatter.Write("Sha1s", m_Sha1s);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            if (versionId == 1)
            {
                // StoreDirectly regroups the pairs by leaf name and skips any second entry with
                // the same hash under that leaf.
                var keyValuePairs = formatter.ReadList<LeafNameParseDetailsPair>("Items");
                foreach (var pair in keyValuePairs)
                {
                    StoreDirectly(pair.LeafName, pair.ParseDetails);
                }
                // Replaces the empty dictionary made by the constructor.
                m_Sha1s = formatter.ReadDictionary<string, TimestampedSha1>("Sha1s");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Files with the same leaf name in different folders share one bucket and are told apart
        /// only by content hash, so identical contents in two folders hit the same entry. A hit
        /// stamps LastReadTime on the stored object, and that time drives which entries survive a
        /// repack.
        /// </summary>
        internal bool TryGetValueAndUpdateReadTime(FileInfo fileInfo, out ParseDetails parseDetails)
        {
            ICollection<ParseDetails> leaf;
            var leafName = GetLeafName(fileInfo);
            if (m_InnerDictionary.TryGetValue(leafName, out leaf))
            {
                // The file is hashed only when its leaf name has a bucket.
                var sha1 = GetSha1(fileInfo);
                foreach (var pd in leaf)
                {
                    if (pd.Sha1 == sha1)
                    {
                        parseDetails = pd;
                        parseDetails.LastReadTime = DateTime.UtcNow;
                        return true;
                    }
                }
            }
            parseDetails = null;
            return false;
        }

        private string GetLeafName(FileInfo fileInfo)
        {
            return Path.GetFileName(fileInfo.FullName);
        }

        private string GetSha1(FileInfo fileName)
        {
            TimestampedSha1 existingValue;
            var t = fileName.LastWriteTimeUtc;
            // The hash is recomputed when the path is unknown or its last write time differs from
            // the stored one; otherwise the file is not read at all.
            if (!m_Sha1s.TryGetValue(fileName.FullName, out existingValue) || existingValue.TimeStamp != t)
            {
                var sha1 = GetSha1Inner(fileName.FullName);
                m_Sha1s[fileName.FullName] = new TimestampedSha1(t, sha1);
            }
            return m_Sha1s[fileName.FullName].Sha1;
        }

        private string GetSha1Inner(string fileName)
        {
            using (Stream inputStream = File.OpenRead(fileName))
            {
                using (var sha1 = SHA1.Create())
                {
                    var hash = sha1.ComputeHash(inputStream);
                    // A 20-byte SHA1 becomes a 28-character Base64 string.
                    return Convert.ToBase64String(hash);
                }
            }
        }

        public void Store(FileInfo fileInfo, ParseDetails parseDetails)
        {
            // Sha1 must be set before storing because HashSet membership uses ParseDetails
            // equality, which compares only Sha1.
            parseDetails.Sha1 = GetSha1(fileInfo);
            var leafName = GetLeafName(fileInfo);
            StoreDirectly(leafName, parseDetails);
        }

        internal void StoreDirectly(string leaf, ParseDetails parseDetails)
        {
            ICollection<ParseDetails> leafDict;
            if (!m_InnerDictionary.TryGetValue(leaf, out leafDict))
            {
                // A HashSet is used so that each bucket holds at most one entry per content hash.
                leafDict = new HashSet<ParseDetails>();
                m_InnerDictionary.Add(leaf, leafDict);
            }
            // When an equal entry is already present, the existing one is kept and the new object
            // is dropped.
            if (!leafDict.Contains(parseDetails))
            {
                leafDict.Add(parseDetails);
            }
        }

        /// <summary>
        /// Flattened entries, most recently read first; RePack copies them in this order.
        /// </summary>
        public IEnumerable<KeyValuePair<string, ParseDetails>> OrderedByDescendingReadTime()
        {
            return m_InnerDictionary.SelectMany(x => x.Value.Select(y => new KeyValuePair<string, ParseDetails>(x.Key, y)))
                                    .OrderByDescending(x => x.Value.LastReadTime);
        }
    }
}
