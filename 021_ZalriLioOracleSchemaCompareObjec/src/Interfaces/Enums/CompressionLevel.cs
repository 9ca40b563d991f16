/*
 * Models compression clauses as a fixed set of shared instances plus parameterised key-compression
 * values. The fixed levels render through EnumBase's version-tagged strings. Key-compression
 * instances carry an optional prefix length and render as COMPRESS followed by that length. Parse
 * maps many spellings onto the shared instances and builds a new key-compression instance for text
 * of the form "COMPRESS n". Because Parse can return fresh instances, equality and hashing compare
 * key-compression values by length and rendered text rather than by reference.
 */
using System;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class CompressionLevel : EnumBase
    {
        private CompressionLevel(string toString) : base(toString)
        {
        }
        private CompressionLevel(params VersionDependentValue[] versionDependentValues) : base(versionDependentValues)
        {
        }
        /// <summary>
        /// base() binds to the params constructor with an empty array, so these instances hold no
        /// version strings. Both ToString overrides must therefore divert key-compression values
        /// before reaching EnumBase, whose First() would throw on the empty list.
        /// </summary>
        private CompressionLevel(int? keyCompressionLength) : base()
        {
            KeyCompressionLength = keyCompressionLength;
            IsKeyCompression = true;
        }

        public int? KeyCompressionLength { get; private set; }
        /// <summary>
        /// Set only by the int? constructor; it marks the key-compression instances and drives
        /// ToString, Equals and IgnoringKeyCompressionLength.
        /// </summary>
        private bool IsKeyCompression { get; set; }

        public static readonly CompressionLevel RowStoreBasic = new CompressionLevel("COMPRESS");

        /// <summary>
        /// The rendered text depends on the requested database version; the parameterless ToString
        /// asks EnumBase for the ElevenG choice.
        /// </summary>
        public static readonly CompressionLevel RowStoreAdvanced = new CompressionLevel(
            new VersionDependentValue(DatabaseVersion.ElevenG, "COMPRESS FOR ALL OPERATIONS"),
            new VersionDependentValue(DatabaseVersion.ElevenG2, "COMPRESS FOR OLTP"),
            new VersionDependentValue(DatabaseVersion.TwelveC, "ROW STORE COMPRESS ADVANCED"));

        public static readonly CompressionLevel NoCompress = new CompressionLevel("NOCOMPRESS");

        public static readonly CompressionLevel AdvancedCompress = new CompressionLevel("COMPRESS ADVANCED LOW");

        public static readonly CompressionLevel ColumnStoreQueryLow = new CompressionLevel("COLUMN STORE COMPRESS FOR QUERY LOW");

        public static readonly CompressionLevel ColumnStoreQueryHigh = new CompressionLevel("COLUMN STORE COMPRESS FOR QUERY");

        public static readonly CompressionLevel ColumnStoreArchiveLow = new CompressionLevel("COLUMN STORE COMPRESS FOR ARCHIVE");

        public static readonly CompressionLevel ColumnStoreArchiveHigh = new CompressionLevel("COLUMN STORE COMPRESS FOR ARCHIVE HIGH");

        public static readonly CompressionLevel ColumnStoreQueryLowRowLocking = new CompressionLevel("COLUMN STORE COMPRESS FOR QUERY LOW ROW LEVEL LOCKING");

        public static readonly CompressionLevel ColumnStoreQueryHighRowLocking = new CompressionLevel("COLUMN STORE COMPRESS FOR QUERY ROW LEVEL LOCKING");

        public static readonly CompressionLevel ColumnStoreArchiveLowRowLocking = new CompressionLevel("COLUMN STORE COMPRESS FOR ARCHIVE ROW LEVEL LOCKING");

        public static readonly CompressionLevel ColumnStoreArchiveHighRowLocking = new CompressionLevel("COLUMN STORE COMPRESS FOR ARCHIVE HIGH ROW LEVEL LOCKING");

        /// <summary>
        /// The cast selects the int? constructor, since a bare null would be ambiguous with the
        /// string and array overloads. The null length formats as empty, so this instance renders
        /// as "COMPRESS " with a trailing space.
        /// </summary>
        public static readonly CompressionLevel KeyCompression = new CompressionLevel((int?)null);

        /// <summary>
        /// Key-compression instances are rendered here because their base version list is empty.
        /// </summary>
        public override string ToString()
        {
            if (IsKeyCompression)
            {
                return KeyCompressionString();
            }

            return base.ToString();
        }

        /// <summary>
        /// The version is ignored for key compression, so the prefix form is the same text for
        /// every version.
        /// </summary>
        public override string ToString(DatabaseVersion databaseVersion)
        {
            if (IsKeyCompression)
            {
                return KeyCompressionString();
            }

            return base.ToString(databaseVersion);
        }

        private const string c_KeyCompresionPrefix = "COMPRESS";

        /// <summary>
        /// For example, a length of 3 gives "COMPRESS 3".
        /// </summary>
        private string KeyCompressionString()
        {
            return string.Format("{0} {1}", c_KeyCompresionPrefix, KeyCompressionLength);
        }

        /// <summary>
        /// Two key-compression values are equal when their lengths match, so "COMPRESS 2" parsed
        /// twice gives two instances that compare equal. Any other pairing falls to base.Equals,
        /// which EnumBase does not override, so it is reference identity; that holds for the fixed
        /// levels because each one is a single shared static instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var enumBase = obj as CompressionLevel;
            if (enumBase == null)
            {
                return false;
            }   


            if (IsKeyCompression && enumBase.IsKeyCompression)
            {
                return Equals(KeyCompressionLength, enumBase.KeyCompressionLength);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// object.Equals settles nulls first: both null gives true and one null gives false.
        /// Otherwise it calls the override above.
        /// </summary>
        public static bool operator ==(CompressionLevel x, CompressionLevel y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(CompressionLevel x, CompressionLevel y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Hashing the rendered text puts equal key-compression values, which share a length and
        /// therefore a string, in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static CompressionLevel Default
        {
            get { return NoCompress; }
        }

        /// <summary>
        /// Input is trimmed and upper-cased, so matching ignores case and surrounding spaces; null
        /// and blank text return Default.
        /// </summary>
        public static CompressionLevel Parse(string value)
        {
            value = (value ?? string.Empty).Trim().ToUpper();
            
            // Removing this suffix folds the explicit no-locking spellings into the plain forms.
            // For example, "QUERY LOW NO ROW LEVEL LOCKING" becomes "QUERY LOW" and maps to
            // ColumnStoreQueryLow. The ROW LEVEL LOCKING cases below are untouched because they
            // lack the leading NO.
            value = value.Replace(" NO ROW LEVEL LOCKING", string.Empty);

            switch (value)
            {
                case "":
                    return Default;

                case "NONE":
                case "NOCOMPRESS":
                    return NoCompress;

                case "COMPRESS ADVANCED LOW":
                    return AdvancedCompress;

                case "BASIC":
                case "COMPRESS":
                case "DIRECTLOADONLY":
                case "DIRECT LOAD ONLY":
                case "ROW STORE COMPRESS":
                case "DIRECT_LOAD OPERATIONS":
                case "COMPRESS FOR DIRECT_LOAD OPERATIONS":
                case "ROW STORE COMPRESS BASIC":
                    return RowStoreBasic;

                case "OLTP":
                case "ADVANCED":
                case "FORALLOPERATIONS":
                case "FOR ALL OPERATIONS":
                case "COMPRESS FOR OLTP":
                case "COMPRESS FOR ALL OPERATIONS":
                case "ROW STORE COMPRESS ADVANCED":
                    return RowStoreAdvanced;
                
                case "COLUMN STORE COMPRESS FOR QUERY LOW":
                case "QUERY LOW":
                    return ColumnStoreQueryLow;

                case "QUERY HIGH":
                case "COLUMN STORE COMPRESS FOR QUERY":
                case "COLUMN STORE COMPRESS FOR QUERY HIGH":
                    return ColumnStoreQueryHigh;

                case "ARCHIVE LOW":
                case "COLUMN STORE COMPRESS FOR ARCHIVE":
                case "COLUMN STORE COMPRESS FOR ARCHIVE LOW":
                    return ColumnStoreArchiveLow;

                case "ARCHIVE HIGH":
                case "COLUMN STORE COMPRESS FOR ARCHIVE HIGH":
                    return ColumnStoreArchiveHigh;

                case "QUERY LOW ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR QUERY LOW ROW LEVEL LOCKING":
                    return ColumnStoreQueryLowRowLocking;

                case "QUERY HIGH ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR QUERY ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR QUERY HIGH ROW LEVEL LOCKING":
                    return ColumnStoreQueryHighRowLocking;
                
                case "ARCHIVE ROW LEVEL LOCKING":
                case "ARCHIVE LOW ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR ARCHIVE ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR ARCHIVE LOW ROW LEVEL LOCKING":
                    return ColumnStoreArchiveLowRowLocking;

                case "ARCHIVE HIGH ROW LEVEL LOCKING":
                case "COLUMN STORE COMPRESS FOR ARCHIVE HIGH ROW LEVEL LOCKING":
                    return ColumnStoreArchiveHighRowLocking;

                default:
                    // Anything else must be COMPRESS followed by an integer. For "COMPRESS 2", the
                    // text after the prefix is " 2", which trims to "2" and yields a new
                    // key-compression instance of length 2. Bare "COMPRESS" never reaches here
                    // because it matches RowStoreBasic above, and "COMPRESSED" fails TryParse and
                    // throws.
                    int prefixLength;
                    if (value.StartsWith(c_KeyCompresionPrefix) && int.TryParse(value.Substring(c_KeyCompresionPrefix.Length).Trim(), out prefixLength))
                    {
                        return new CompressionLevel(prefixLength);
                    }
                    throw new Exception(string.Format("Unrecognized value for CompressionLevel: {0}", value));
            }
        }

        /// <summary>
        /// The byte widens to int?, so this builds a key-compression instance that equals the one
        /// Parse returns for the same "COMPRESS n".
        /// </summary>
        public static CompressionLevel PrefixCompression(byte prefix)
        {
            return new CompressionLevel(prefix);
        }

        /// <summary>
        /// Collapses any key-compression value, with or without a length, to RowStoreBasic so that
        /// comparisons can disregard the prefix length; fixed levels are returned unchanged.
        /// </summary>
        public CompressionLevel IgnoringKeyCompressionLength()
        {
            if (!IsKeyCompression) return this;
            return RowStoreBasic;
        }
    }
}
