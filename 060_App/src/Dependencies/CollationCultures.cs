/*
 * Builds a fixed table from collation names to numeric culture identifiers and turns a name into a
 * CultureInfo on request. GetInstance creates the single CollationCultures object on its first
 * call, under a lock. The private constructor fills a Hashtable with 753 CollationEntry values,
 * each keyed by the same name it carries. The string indexer looks a name up and, when it is
 * found, builds a new CultureInfo from the entry's number; an unknown name yields the calling
 * thread's CurrentUICulture instead. The table is written only during construction, so once
 * GetInstance returns, callers only read it.
 */
using System.Collections;
using System.Globalization;

namespace Dependencies {
    /// <summary>
    /// Sealed, and its constructor is private, so within this class the only path to an instance is
    /// GetInstance. That method keeps at most one instance in the static field. All lookups go
    /// through that one object and its one table, so the table is built once and shared by every
    /// caller that reaches this class through GetInstance.
    /// </summary>
    internal sealed class CollationCultures {
        /// <summary>
        /// Holds the single shared instance. It is null until the first successful GetInstance call
        /// and is read and written only inside the lock in GetInstance. Nothing in this class
        /// resets it, so every call after the first successful one returns this same object and
        /// never rebuilds the table.
        /// </summary>
        private static CollationCultures instance;
        /// <summary>
        /// Non-generic Hashtable keyed by collation name string, with CollationEntry values. Values
        /// come back typed as object, which is why the indexer casts them with as. Key matching
        /// uses string equality, which is ordinal and case-sensitive: "Latin1_General_CI_AS" finds
        /// an entry, but "latin1_general_ci_as" does not and falls back to CurrentUICulture.
        /// Because the field is readonly, the reference cannot be replaced after the constructor,
        /// although the Hashtable behind it is itself mutable.
        /// </summary>
        private readonly IDictionary collationToCultureInfo;
        /// <summary>
        /// Populates the whole table eagerly, so the first GetInstance call pays for 753 inserts
        /// and as many CollationEntry allocations, while later lookups are single hash probes.
        /// Hashtable.Add throws ArgumentException when a key is already present. Adding a name that
        /// is already listed would therefore abort construction, and GetInstance would throw
        /// instead of returning an instance. Before adding a line, search for the name.
        /// </summary>
        private CollationCultures() {
            // Created with the default capacity and comparer, so it grows while the Adds below
            // run. The default comparer relies on each key's own Equals and GetHashCode, so string
            // keys are compared as exact character sequences, with no trimming, case folding or
            // culture-aware comparison.
            this.collationToCultureInfo = new Hashtable();
            // Each family of entries follows one shape: a _BIN name, then sixteen names built from
            // CI or CS, then AI or AS, then an optional _KS, then an optional _WS, always in that
            // order. That gives seventeen keys that all carry the same number. Lookup uses the
            // whole string, so "Albanian_CI_AS_KS" returns new CultureInfo(1052), while the
            // reordered "Albanian_CI_AS_WS_KS" is not a key and yields CurrentUICulture.
            this.collationToCultureInfo.Add("Albanian_BIN", new CollationEntry("Albanian_BIN", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AI", new CollationEntry("Albanian_CI_AI", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AI_WS", new CollationEntry("Albanian_CI_AI_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AI_KS", new CollationEntry("Albanian_CI_AI_KS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AI_KS_WS", new CollationEntry("Albanian_CI_AI_KS_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AS", new CollationEntry("Albanian_CI_AS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AS_WS", new CollationEntry("Albanian_CI_AS_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AS_KS", new CollationEntry("Albanian_CI_AS_KS", 1052));
            this.collationToCultureInfo.Add("Albanian_CI_AS_KS_WS", new CollationEntry("Albanian_CI_AS_KS_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AI", new CollationEntry("Albanian_CS_AI", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AI_WS", new CollationEntry("Albanian_CS_AI_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AI_KS", new CollationEntry("Albanian_CS_AI_KS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AI_KS_WS", new CollationEntry("Albanian_CS_AI_KS_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AS", new CollationEntry("Albanian_CS_AS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AS_WS", new CollationEntry("Albanian_CS_AS_WS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AS_KS", new CollationEntry("Albanian_CS_AS_KS", 1052));
            this.collationToCultureInfo.Add("Albanian_CS_AS_KS_WS", new CollationEntry("Albanian_CS_AS_KS_WS", 1052));
            // The Arabic names carry 1025, and no other entry in the table, including every SQL_
            // entry further down, carries that number. These seventeen keys are therefore the only
            // lookups that return new CultureInfo(1025). Changing the number here affects exactly
            // these seventeen keys and nothing else.
            this.collationToCultureInfo.Add("Arabic_BIN", new CollationEntry("Arabic_BIN", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AI", new CollationEntry("Arabic_CI_AI", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AI_WS", new CollationEntry("Arabic_CI_AI_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AI_KS", new CollationEntry("Arabic_CI_AI_KS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AI_KS_WS", new CollationEntry("Arabic_CI_AI_KS_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AS", new CollationEntry("Arabic_CI_AS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AS_WS", new CollationEntry("Arabic_CI_AS_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AS_KS", new CollationEntry("Arabic_CI_AS_KS", 1025));
            this.collationToCultureInfo.Add("Arabic_CI_AS_KS_WS", new CollationEntry("Arabic_CI_AS_KS_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AI", new CollationEntry("Arabic_CS_AI", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AI_WS", new CollationEntry("Arabic_CS_AI_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AI_KS", new CollationEntry("Arabic_CS_AI_KS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AI_KS_WS", new CollationEntry("Arabic_CS_AI_KS_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AS", new CollationEntry("Arabic_CS_AS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AS_WS", new CollationEntry("Arabic_CS_AS_WS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AS_KS", new CollationEntry("Arabic_CS_AS_KS", 1025));
            this.collationToCultureInfo.Add("Arabic_CS_AS_KS_WS", new CollationEntry("Arabic_CS_AS_KS_WS", 1025));
            // Chinese_PRC and Chinese_PRC_Stroke are separate families with different numbers:
            // 2052 here and 133124 for the Stroke names that follow. Because the Hashtable matches
            // whole keys, Chinese_PRC is never treated as a prefix. "Chinese_PRC_CI_AS" yields
            // 2052, and "Chinese_PRC_Stroke_CI_AS" matches only its own key and yields 133124.
            this.collationToCultureInfo.Add("Chinese_PRC_BIN", new CollationEntry("Chinese_PRC_BIN", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AI", new CollationEntry("Chinese_PRC_CI_AI", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AI_WS", new CollationEntry("Chinese_PRC_CI_AI_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AI_KS", new CollationEntry("Chinese_PRC_CI_AI_KS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AI_KS_WS", new CollationEntry("Chinese_PRC_CI_AI_KS_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AS", new CollationEntry("Chinese_PRC_CI_AS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AS_WS", new CollationEntry("Chinese_PRC_CI_AS_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AS_KS", new CollationEntry("Chinese_PRC_CI_AS_KS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CI_AS_KS_WS", new CollationEntry("Chinese_PRC_CI_AS_KS_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AI", new CollationEntry("Chinese_PRC_CS_AI", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AI_WS", new CollationEntry("Chinese_PRC_CS_AI_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AI_KS", new CollationEntry("Chinese_PRC_CS_AI_KS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AI_KS_WS", new CollationEntry("Chinese_PRC_CS_AI_KS_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AS", new CollationEntry("Chinese_PRC_CS_AS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AS_WS", new CollationEntry("Chinese_PRC_CS_AS_WS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AS_KS", new CollationEntry("Chinese_PRC_CS_AS_KS", 2052));
            this.collationToCultureInfo.Add("Chinese_PRC_CS_AS_KS_WS", new CollationEntry("Chinese_PRC_CS_AS_KS_WS", 2052));
            // Numbers such as 133124 exceed 65535, and like every other entry they are passed
            // unchanged to CultureInfo(int). Neither CollationEntry nor the indexer masks or
            // range-checks them. If the runtime rejects the value, the constructor's
            // CultureNotFoundException reaches the caller of the indexer; if the runtime accepts
            // it, the caller gets that culture.
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_BIN", new CollationEntry("Chinese_PRC_Stroke_BIN", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AI", new CollationEntry("Chinese_PRC_Stroke_CI_AI", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AI_WS", new CollationEntry("Chinese_PRC_Stroke_CI_AI_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AI_KS", new CollationEntry("Chinese_PRC_Stroke_CI_AI_KS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AI_KS_WS", new CollationEntry("Chinese_PRC_Stroke_CI_AI_KS_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AS", new CollationEntry("Chinese_PRC_Stroke_CI_AS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AS_WS", new CollationEntry("Chinese_PRC_Stroke_CI_AS_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AS_KS", new CollationEntry("Chinese_PRC_Stroke_CI_AS_KS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CI_AS_KS_WS", new CollationEntry("Chinese_PRC_Stroke_CI_AS_KS_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AI", new CollationEntry("Chinese_PRC_Stroke_CS_AI", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AI_WS", new CollationEntry("Chinese_PRC_Stroke_CS_AI_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AI_KS", new CollationEntry("Chinese_PRC_Stroke_CS_AI_KS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AI_KS_WS", new CollationEntry("Chinese_PRC_Stroke_CS_AI_KS_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AS", new CollationEntry("Chinese_PRC_Stroke_CS_AS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AS_WS", new CollationEntry("Chinese_PRC_Stroke_CS_AS_WS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AS_KS", new CollationEntry("Chinese_PRC_Stroke_CS_AS_KS", 133124));
            this.collationToCultureInfo.Add("Chinese_PRC_Stroke_CS_AS_KS_WS", new CollationEntry("Chinese_PRC_Stroke_CS_AS_KS_WS", 133124));
            // The Chinese_Taiwan_Bopomofo keys carry 197636, and the Chinese_Taiwan_Stroke keys
            // that follow carry 1028. Two families that share the Chinese_Taiwan prefix therefore
            // produce different cultures. Each Add builds its own CollationEntry, so changing one
            // family's number changes only its own seventeen keys.
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_BIN", new CollationEntry("Chinese_Taiwan_Bopomofo_BIN", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AI", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AI", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AI_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AI_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AI_KS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AI_KS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AI_KS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AI_KS_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AS_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AS_KS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AS_KS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CI_AS_KS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CI_AS_KS_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AI", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AI", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AI_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AI_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AI_KS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AI_KS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AI_KS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AI_KS_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AS_WS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AS_KS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AS_KS", 197636));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Bopomofo_CS_AS_KS_WS", new CollationEntry("Chinese_Taiwan_Bopomofo_CS_AS_KS_WS", 197636));
            // Every Add allocates a fresh CollationEntry even when the number repeats, so the
            // seventeen 1028 entries here are distinct objects. The indexer reads only an entry's
            // LCID and never compares entries, so lookups would not change if one entry were
            // shared across a family.
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_BIN", new CollationEntry("Chinese_Taiwan_Stroke_BIN", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AI", new CollationEntry("Chinese_Taiwan_Stroke_CI_AI", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AI_WS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AI_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AI_KS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AI_KS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AI_KS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AI_KS_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AS_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AS_KS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AS_KS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CI_AS_KS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CI_AS_KS_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AI", new CollationEntry("Chinese_Taiwan_Stroke_CS_AI", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AI_WS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AI_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AI_KS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AI_KS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AI_KS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AI_KS_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AS_WS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AS_KS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AS_KS", 1028));
            this.collationToCultureInfo.Add("Chinese_Taiwan_Stroke_CS_AS_KS_WS", new CollationEntry("Chinese_Taiwan_Stroke_CS_AS_KS_WS", 1028));
            // Croatian names carry 1050, and so do SQL_Croatian_CP1250_CI_AS and
            // SQL_Croatian_CP1250_CS_AS near the end of the table. For example, both
            // "Croatian_CS_AS" and "SQL_Croatian_CP1250_CS_AS" produce new CultureInfo(1050), each
            // as a separate object built by its own indexer call. Editing the number here leaves
            // those two SQL_ entries unchanged.
            this.collationToCultureInfo.Add("Croatian_BIN", new CollationEntry("Croatian_BIN", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AI", new CollationEntry("Croatian_CI_AI", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AI_WS", new CollationEntry("Croatian_CI_AI_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AI_KS", new CollationEntry("Croatian_CI_AI_KS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AI_KS_WS", new CollationEntry("Croatian_CI_AI_KS_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AS", new CollationEntry("Croatian_CI_AS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AS_WS", new CollationEntry("Croatian_CI_AS_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AS_KS", new CollationEntry("Croatian_CI_AS_KS", 1050));
            this.collationToCultureInfo.Add("Croatian_CI_AS_KS_WS", new CollationEntry("Croatian_CI_AS_KS_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AI", new CollationEntry("Croatian_CS_AI", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AI_WS", new CollationEntry("Croatian_CS_AI_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AI_KS", new CollationEntry("Croatian_CS_AI_KS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AI_KS_WS", new CollationEntry("Croatian_CS_AI_KS_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AS", new CollationEntry("Croatian_CS_AS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AS_WS", new CollationEntry("Croatian_CS_AS_WS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AS_KS", new CollationEntry("Croatian_CS_AS_KS", 1050));
            this.collationToCultureInfo.Add("Croatian_CS_AS_KS_WS", new CollationEntry("Croatian_CS_AS_KS_WS", 1050));
            // The number belongs to each entry, not to any part of its name.
            // SQL_Ukrainian_CP1251_CI_AS carries 1058, SQL_Latin1_General_CP1251_CI_AS carries
            // 1033, and no SQL_ entry carries this family's 1049. Only the seventeen
            // Cyrillic_General keys below yield new CultureInfo(1049).
            this.collationToCultureInfo.Add("Cyrillic_General_BIN", new CollationEntry("Cyrillic_General_BIN", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AI", new CollationEntry("Cyrillic_General_CI_AI", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AI_WS", new CollationEntry("Cyrillic_General_CI_AI_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AI_KS", new CollationEntry("Cyrillic_General_CI_AI_KS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AI_KS_WS", new CollationEntry("Cyrillic_General_CI_AI_KS_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AS", new CollationEntry("Cyrillic_General_CI_AS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AS_WS", new CollationEntry("Cyrillic_General_CI_AS_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AS_KS", new CollationEntry("Cyrillic_General_CI_AS_KS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CI_AS_KS_WS", new CollationEntry("Cyrillic_General_CI_AS_KS_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AI", new CollationEntry("Cyrillic_General_CS_AI", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AI_WS", new CollationEntry("Cyrillic_General_CS_AI_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AI_KS", new CollationEntry("Cyrillic_General_CS_AI_KS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AI_KS_WS", new CollationEntry("Cyrillic_General_CS_AI_KS_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AS", new CollationEntry("Cyrillic_General_CS_AS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AS_WS", new CollationEntry("Cyrillic_General_CS_AS_WS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AS_KS", new CollationEntry("Cyrillic_General_CS_AS_KS", 1049));
            this.collationToCultureInfo.Add("Cyrillic_General_CS_AS_KS_WS", new CollationEntry("Cyrillic_General_CS_AS_KS_WS", 1049));
            // SQL_Czech_CP1250_CI_AS and SQL_Czech_CP1250_CS_AS share this family's 1029. The
            // family has seventeen keys, but the SQL_Czech names have only those two. A name such
            // as "SQL_Czech_CP1250_CI_AI" is not a key, so it yields CurrentUICulture rather than
            // 1029.
            this.collationToCultureInfo.Add("Czech_BIN", new CollationEntry("Czech_BIN", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AI", new CollationEntry("Czech_CI_AI", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AI_WS", new CollationEntry("Czech_CI_AI_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AI_KS", new CollationEntry("Czech_CI_AI_KS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AI_KS_WS", new CollationEntry("Czech_CI_AI_KS_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AS", new CollationEntry("Czech_CI_AS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AS_WS", new CollationEntry("Czech_CI_AS_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AS_KS", new CollationEntry("Czech_CI_AS_KS", 1029));
            this.collationToCultureInfo.Add("Czech_CI_AS_KS_WS", new CollationEntry("Czech_CI_AS_KS_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AI", new CollationEntry("Czech_CS_AI", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AI_WS", new CollationEntry("Czech_CS_AI_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AI_KS", new CollationEntry("Czech_CS_AI_KS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AI_KS_WS", new CollationEntry("Czech_CS_AI_KS_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AS", new CollationEntry("Czech_CS_AS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AS_WS", new CollationEntry("Czech_CS_AS_WS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AS_KS", new CollationEntry("Czech_CS_AS_KS", 1029));
            this.collationToCultureInfo.Add("Czech_CS_AS_KS_WS", new CollationEntry("Czech_CS_AS_KS_WS", 1029));
            // The number 1030 is also carried by SQL_Danish_Pref_CP1_CI_AS and
            // SQL_EBCDIC277_CP1_CS_AS. Changing the number for the Danish_Norwegian names
            // therefore means editing these seventeen Adds only; those two SQL_ entries keep 1030
            // unless they are edited separately. The table has no single place that holds a
            // family's number.
            this.collationToCultureInfo.Add("Danish_Norwegian_BIN", new CollationEntry("Danish_Norwegian_BIN", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AI", new CollationEntry("Danish_Norwegian_CI_AI", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AI_WS", new CollationEntry("Danish_Norwegian_CI_AI_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AI_KS", new CollationEntry("Danish_Norwegian_CI_AI_KS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AI_KS_WS", new CollationEntry("Danish_Norwegian_CI_AI_KS_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AS", new CollationEntry("Danish_Norwegian_CI_AS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AS_WS", new CollationEntry("Danish_Norwegian_CI_AS_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AS_KS", new CollationEntry("Danish_Norwegian_CI_AS_KS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CI_AS_KS_WS", new CollationEntry("Danish_Norwegian_CI_AS_KS_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AI", new CollationEntry("Danish_Norwegian_CS_AI", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AI_WS", new CollationEntry("Danish_Norwegian_CS_AI_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AI_KS", new CollationEntry("Danish_Norwegian_CS_AI_KS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AI_KS_WS", new CollationEntry("Danish_Norwegian_CS_AI_KS_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AS", new CollationEntry("Danish_Norwegian_CS_AS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AS_WS", new CollationEntry("Danish_Norwegian_CS_AS_WS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AS_KS", new CollationEntry("Danish_Norwegian_CS_AS_KS", 1030));
            this.collationToCultureInfo.Add("Danish_Norwegian_CS_AS_KS_WS", new CollationEntry("Danish_Norwegian_CS_AS_KS_WS", 1030));
            // A bare family name such as "Estonian" is not a key, so it yields CurrentUICulture.
            // Only complete names with a suffix match, and here they yield 1061.
            // SQL_Estonian_CP1257_CI_AS and SQL_Estonian_CP1257_CS_AS yield the same number.
            this.collationToCultureInfo.Add("Estonian_BIN", new CollationEntry("Estonian_BIN", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AI", new CollationEntry("Estonian_CI_AI", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AI_WS", new CollationEntry("Estonian_CI_AI_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AI_KS", new CollationEntry("Estonian_CI_AI_KS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AI_KS_WS", new CollationEntry("Estonian_CI_AI_KS_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AS", new CollationEntry("Estonian_CI_AS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AS_WS", new CollationEntry("Estonian_CI_AS_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AS_KS", new CollationEntry("Estonian_CI_AS_KS", 1061));
            this.collationToCultureInfo.Add("Estonian_CI_AS_KS_WS", new CollationEntry("Estonian_CI_AS_KS_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AI", new CollationEntry("Estonian_CS_AI", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AI_WS", new CollationEntry("Estonian_CS_AI_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AI_KS", new CollationEntry("Estonian_CS_AI_KS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AI_KS_WS", new CollationEntry("Estonian_CS_AI_KS_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AS", new CollationEntry("Estonian_CS_AS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AS_WS", new CollationEntry("Estonian_CS_AS_WS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AS_KS", new CollationEntry("Estonian_CS_AS_KS", 1061));
            this.collationToCultureInfo.Add("Estonian_CS_AS_KS_WS", new CollationEntry("Estonian_CS_AS_KS_WS", 1061));
            // The number 1035 is carried by these seventeen keys and by six SQL_ entries:
            // SQL_EBCDIC278_CP1_CS_AS, three SQL_Scandinavian names,
            // SQL_SwedishPhone_Pref_CP1_CI_AS and SQL_SwedishStd_Pref_CP1_CI_AS. That makes
            // twenty-three keys that each build new CultureInfo(1035).
            this.collationToCultureInfo.Add("Finnish_Swedish_BIN", new CollationEntry("Finnish_Swedish_BIN", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AI", new CollationEntry("Finnish_Swedish_CI_AI", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AI_WS", new CollationEntry("Finnish_Swedish_CI_AI_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AI_KS", new CollationEntry("Finnish_Swedish_CI_AI_KS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AI_KS_WS", new CollationEntry("Finnish_Swedish_CI_AI_KS_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AS", new CollationEntry("Finnish_Swedish_CI_AS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AS_WS", new CollationEntry("Finnish_Swedish_CI_AS_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AS_KS", new CollationEntry("Finnish_Swedish_CI_AS_KS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CI_AS_KS_WS", new CollationEntry("Finnish_Swedish_CI_AS_KS_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AI", new CollationEntry("Finnish_Swedish_CS_AI", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AI_WS", new CollationEntry("Finnish_Swedish_CS_AI_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AI_KS", new CollationEntry("Finnish_Swedish_CS_AI_KS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AI_KS_WS", new CollationEntry("Finnish_Swedish_CS_AI_KS_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AS", new CollationEntry("Finnish_Swedish_CS_AS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AS_WS", new CollationEntry("Finnish_Swedish_CS_AS_WS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AS_KS", new CollationEntry("Finnish_Swedish_CS_AS_KS", 1035));
            this.collationToCultureInfo.Add("Finnish_Swedish_CS_AS_KS_WS", new CollationEntry("Finnish_Swedish_CS_AS_KS_WS", 1035));
            // The numbers of the SQL_EBCDIC entries are set one by one. SQL_EBCDIC297_CP1_CS_AS
            // carries 1036 like this French family, while SQL_EBCDIC037_CP1_CS_AS,
            // SQL_EBCDIC280_CP1_CS_AS and SQL_EBCDIC285_CP1_CS_AS carry 1033. A lookup returns
            // whatever number its own entry holds.
            this.collationToCultureInfo.Add("French_BIN", new CollationEntry("French_BIN", 1036));
            this.collationToCultureInfo.Add("French_CI_AI", new CollationEntry("French_CI_AI", 1036));
            this.collationToCultureInfo.Add("French_CI_AI_WS", new CollationEntry("French_CI_AI_WS", 1036));
            this.collationToCultureInfo.Add("French_CI_AI_KS", new CollationEntry("French_CI_AI_KS", 1036));
            this.collationToCultureInfo.Add("French_CI_AI_KS_WS", new CollationEntry("French_CI_AI_KS_WS", 1036));
            this.collationToCultureInfo.Add("French_CI_AS", new CollationEntry("French_CI_AS", 1036));
            this.collationToCultureInfo.Add("French_CI_AS_WS", new CollationEntry("French_CI_AS_WS", 1036));
            this.collationToCultureInfo.Add("French_CI_AS_KS", new CollationEntry("French_CI_AS_KS", 1036));
            this.collationToCultureInfo.Add("French_CI_AS_KS_WS", new CollationEntry("French_CI_AS_KS_WS", 1036));
            this.collationToCultureInfo.Add("French_CS_AI", new CollationEntry("French_CS_AI", 1036));
            this.collationToCultureInfo.Add("French_CS_AI_WS", new CollationEntry("French_CS_AI_WS", 1036));
            this.collationToCultureInfo.Add("French_CS_AI_KS", new CollationEntry("French_CS_AI_KS", 1036));
            this.collationToCultureInfo.Add("French_CS_AI_KS_WS", new CollationEntry("French_CS_AI_KS_WS", 1036));
            this.collationToCultureInfo.Add("French_CS_AS", new CollationEntry("French_CS_AS", 1036));
            this.collationToCultureInfo.Add("French_CS_AS_WS", new CollationEntry("French_CS_AS_WS", 1036));
            this.collationToCultureInfo.Add("French_CS_AS_KS", new CollationEntry("French_CS_AS_KS", 1036));
            this.collationToCultureInfo.Add("French_CS_AS_KS_WS", new CollationEntry("French_CS_AS_KS_WS", 1036));
            // Every key in this family spells "sort" in lower case. Because matching is
            // case-sensitive, "Georgian_Modern_Sort_CI_AS" misses and falls back to
            // CurrentUICulture, while the exact "Georgian_Modern_sort_CI_AS" yields 66615. No
            // other entry carries 66615.
            this.collationToCultureInfo.Add("Georgian_Modern_sort_BIN", new CollationEntry("Georgian_Modern_sort_BIN", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AI", new CollationEntry("Georgian_Modern_sort_CI_AI", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AI_WS", new CollationEntry("Georgian_Modern_sort_CI_AI_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AI_KS", new CollationEntry("Georgian_Modern_sort_CI_AI_KS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AI_KS_WS", new CollationEntry("Georgian_Modern_sort_CI_AI_KS_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AS", new CollationEntry("Georgian_Modern_sort_CI_AS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AS_WS", new CollationEntry("Georgian_Modern_sort_CI_AS_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AS_KS", new CollationEntry("Georgian_Modern_sort_CI_AS_KS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CI_AS_KS_WS", new CollationEntry("Georgian_Modern_sort_CI_AS_KS_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AI", new CollationEntry("Georgian_Modern_sort_CS_AI", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AI_WS", new CollationEntry("Georgian_Modern_sort_CS_AI_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AI_KS", new CollationEntry("Georgian_Modern_sort_CS_AI_KS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AI_KS_WS", new CollationEntry("Georgian_Modern_sort_CS_AI_KS_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AS", new CollationEntry("Georgian_Modern_sort_CS_AS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AS_WS", new CollationEntry("Georgian_Modern_sort_CS_AS_WS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AS_KS", new CollationEntry("Georgian_Modern_sort_CS_AS_KS", 66615));
            this.collationToCultureInfo.Add("Georgian_Modern_sort_CS_AS_KS_WS", new CollationEntry("Georgian_Modern_sort_CS_AS_KS_WS", 66615));
            // There is no plain German family in the table, so "German_CI_AS" is not a key and
            // yields CurrentUICulture. Only names beginning German_PhoneBook, with a capital B,
            // yield 66567. The same number is also carried by SQL_EBCDIC273_CP1_CS_AS further
            // down.
            this.collationToCultureInfo.Add("German_PhoneBook_BIN", new CollationEntry("German_PhoneBook_BIN", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AI", new CollationEntry("German_PhoneBook_CI_AI", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AI_WS", new CollationEntry("German_PhoneBook_CI_AI_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AI_KS", new CollationEntry("German_PhoneBook_CI_AI_KS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AI_KS_WS", new CollationEntry("German_PhoneBook_CI_AI_KS_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AS", new CollationEntry("German_PhoneBook_CI_AS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AS_WS", new CollationEntry("German_PhoneBook_CI_AS_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AS_KS", new CollationEntry("German_PhoneBook_CI_AS_KS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CI_AS_KS_WS", new CollationEntry("German_PhoneBook_CI_AS_KS_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AI", new CollationEntry("German_PhoneBook_CS_AI", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AI_WS", new CollationEntry("German_PhoneBook_CS_AI_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AI_KS", new CollationEntry("German_PhoneBook_CS_AI_KS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AI_KS_WS", new CollationEntry("German_PhoneBook_CS_AI_KS_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AS", new CollationEntry("German_PhoneBook_CS_AS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AS_WS", new CollationEntry("German_PhoneBook_CS_AS_WS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AS_KS", new CollationEntry("German_PhoneBook_CS_AS_KS", 66567));
            this.collationToCultureInfo.Add("German_PhoneBook_CS_AS_KS_WS", new CollationEntry("German_PhoneBook_CS_AS_KS_WS", 66567));
            // Only these seventeen Greek keys yield 1032. SQL_AltDiction_CP1253_CS_AS,
            // SQL_MixDiction_CP1253_CS_AS and the three SQL_Latin1_General_CP1253 names all carry
            // 1033. A lookup with any of those names therefore builds new CultureInfo(1033), not
            // 1032.
            this.collationToCultureInfo.Add("Greek_BIN", new CollationEntry("Greek_BIN", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AI", new CollationEntry("Greek_CI_AI", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AI_WS", new CollationEntry("Greek_CI_AI_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AI_KS", new CollationEntry("Greek_CI_AI_KS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AI_KS_WS", new CollationEntry("Greek_CI_AI_KS_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AS", new CollationEntry("Greek_CI_AS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AS_WS", new CollationEntry("Greek_CI_AS_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AS_KS", new CollationEntry("Greek_CI_AS_KS", 1032));
            this.collationToCultureInfo.Add("Greek_CI_AS_KS_WS", new CollationEntry("Greek_CI_AS_KS_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AI", new CollationEntry("Greek_CS_AI", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AI_WS", new CollationEntry("Greek_CS_AI_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AI_KS", new CollationEntry("Greek_CS_AI_KS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AI_KS_WS", new CollationEntry("Greek_CS_AI_KS_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AS", new CollationEntry("Greek_CS_AS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AS_WS", new CollationEntry("Greek_CS_AS_WS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AS_KS", new CollationEntry("Greek_CS_AS_KS", 1032));
            this.collationToCultureInfo.Add("Greek_CS_AS_KS_WS", new CollationEntry("Greek_CS_AS_KS_WS", 1032));
            // The _BIN key is looked up like any other and maps to the same number as its sixteen
            // siblings. The table does not separate names by suffix when choosing a culture, so
            // "Hebrew_BIN" and "Hebrew_CS_AS_KS_WS" both return new CultureInfo(1037). No SQL_
            // entry carries 1037.
            this.collationToCultureInfo.Add("Hebrew_BIN", new CollationEntry("Hebrew_BIN", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AI", new CollationEntry("Hebrew_CI_AI", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AI_WS", new CollationEntry("Hebrew_CI_AI_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AI_KS", new CollationEntry("Hebrew_CI_AI_KS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AI_KS_WS", new CollationEntry("Hebrew_CI_AI_KS_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AS", new CollationEntry("Hebrew_CI_AS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AS_WS", new CollationEntry("Hebrew_CI_AS_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AS_KS", new CollationEntry("Hebrew_CI_AS_KS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CI_AS_KS_WS", new CollationEntry("Hebrew_CI_AS_KS_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AI", new CollationEntry("Hebrew_CS_AI", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AI_WS", new CollationEntry("Hebrew_CS_AI_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AI_KS", new CollationEntry("Hebrew_CS_AI_KS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AI_KS_WS", new CollationEntry("Hebrew_CS_AI_KS_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AS", new CollationEntry("Hebrew_CS_AS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AS_WS", new CollationEntry("Hebrew_CS_AS_WS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AS_KS", new CollationEntry("Hebrew_CS_AS_KS", 1037));
            this.collationToCultureInfo.Add("Hebrew_CS_AS_KS_WS", new CollationEntry("Hebrew_CS_AS_KS_WS", 1037));
            // Two different outcomes are possible for a name in this table. A missing key quietly
            // returns CurrentUICulture. A key that is present, such as "Hindi_CI_AS" with 1081,
            // always calls the CultureInfo constructor, and any exception that constructor throws
            // for the number propagates out of the indexer uncaught.
            this.collationToCultureInfo.Add("Hindi_BIN", new CollationEntry("Hindi_BIN", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AI", new CollationEntry("Hindi_CI_AI", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AI_WS", new CollationEntry("Hindi_CI_AI_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AI_KS", new CollationEntry("Hindi_CI_AI_KS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AI_KS_WS", new CollationEntry("Hindi_CI_AI_KS_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AS", new CollationEntry("Hindi_CI_AS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AS_WS", new CollationEntry("Hindi_CI_AS_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AS_KS", new CollationEntry("Hindi_CI_AS_KS", 1081));
            this.collationToCultureInfo.Add("Hindi_CI_AS_KS_WS", new CollationEntry("Hindi_CI_AS_KS_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AI", new CollationEntry("Hindi_CS_AI", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AI_WS", new CollationEntry("Hindi_CS_AI_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AI_KS", new CollationEntry("Hindi_CS_AI_KS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AI_KS_WS", new CollationEntry("Hindi_CS_AI_KS_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AS", new CollationEntry("Hindi_CS_AS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AS_WS", new CollationEntry("Hindi_CS_AS_WS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AS_KS", new CollationEntry("Hindi_CS_AS_KS", 1081));
            this.collationToCultureInfo.Add("Hindi_CS_AS_KS_WS", new CollationEntry("Hindi_CS_AS_KS_WS", 1081));
            // The plain Hungarian names carry 1038, and so do SQL_Hungarian_CP1250_CI_AS and
            // SQL_Hungarian_CP1250_CS_AS. The Hungarian_Technical names that follow carry 66574.
            // Which of the two numbers a Hungarian name gets depends entirely on whether the key
            // includes _Technical.
            this.collationToCultureInfo.Add("Hungarian_BIN", new CollationEntry("Hungarian_BIN", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AI", new CollationEntry("Hungarian_CI_AI", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AI_WS", new CollationEntry("Hungarian_CI_AI_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AI_KS", new CollationEntry("Hungarian_CI_AI_KS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AI_KS_WS", new CollationEntry("Hungarian_CI_AI_KS_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AS", new CollationEntry("Hungarian_CI_AS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AS_WS", new CollationEntry("Hungarian_CI_AS_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AS_KS", new CollationEntry("Hungarian_CI_AS_KS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CI_AS_KS_WS", new CollationEntry("Hungarian_CI_AS_KS_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AI", new CollationEntry("Hungarian_CS_AI", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AI_WS", new CollationEntry("Hungarian_CS_AI_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AI_KS", new CollationEntry("Hungarian_CS_AI_KS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AI_KS_WS", new CollationEntry("Hungarian_CS_AI_KS_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AS", new CollationEntry("Hungarian_CS_AS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AS_WS", new CollationEntry("Hungarian_CS_AS_WS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AS_KS", new CollationEntry("Hungarian_CS_AS_KS", 1038));
            this.collationToCultureInfo.Add("Hungarian_CS_AS_KS_WS", new CollationEntry("Hungarian_CS_AS_KS_WS", 1038));
            // The Hashtable hashes the whole key, so there is no prefix matching.
            // "Hungarian_Technical_CI_AS" finds this family's 66574, and "Hungarian_CI_AS" finds
            // the 1038 entry above; neither lookup can spill into the other family, whatever order
            // the Adds appear in.
            this.collationToCultureInfo.Add("Hungarian_Technical_BIN", new CollationEntry("Hungarian_Technical_BIN", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AI", new CollationEntry("Hungarian_Technical_CI_AI", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AI_WS", new CollationEntry("Hungarian_Technical_CI_AI_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AI_KS", new CollationEntry("Hungarian_Technical_CI_AI_KS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AI_KS_WS", new CollationEntry("Hungarian_Technical_CI_AI_KS_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AS", new CollationEntry("Hungarian_Technical_CI_AS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AS_WS", new CollationEntry("Hungarian_Technical_CI_AS_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AS_KS", new CollationEntry("Hungarian_Technical_CI_AS_KS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CI_AS_KS_WS", new CollationEntry("Hungarian_Technical_CI_AS_KS_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AI", new CollationEntry("Hungarian_Technical_CS_AI", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AI_WS", new CollationEntry("Hungarian_Technical_CS_AI_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AI_KS", new CollationEntry("Hungarian_Technical_CS_AI_KS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AI_KS_WS", new CollationEntry("Hungarian_Technical_CS_AI_KS_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AS", new CollationEntry("Hungarian_Technical_CS_AS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AS_WS", new CollationEntry("Hungarian_Technical_CS_AS_WS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AS_KS", new CollationEntry("Hungarian_Technical_CS_AS_KS", 66574));
            this.collationToCultureInfo.Add("Hungarian_Technical_CS_AS_KS_WS", new CollationEntry("Hungarian_Technical_CS_AS_KS_WS", 66574));
            // The Icelandic names carry 1039, and so does SQL_Icelandic_Pref_CP1_CI_AS, the only
            // SQL_ entry with this number. "SQL_Icelandic_Pref_CP1_CS_AS" is not listed, so that
            // name yields CurrentUICulture instead of 1039.
            this.collationToCultureInfo.Add("Icelandic_BIN", new CollationEntry("Icelandic_BIN", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AI", new CollationEntry("Icelandic_CI_AI", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AI_WS", new CollationEntry("Icelandic_CI_AI_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AI_KS", new CollationEntry("Icelandic_CI_AI_KS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AI_KS_WS", new CollationEntry("Icelandic_CI_AI_KS_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AS", new CollationEntry("Icelandic_CI_AS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AS_WS", new CollationEntry("Icelandic_CI_AS_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AS_KS", new CollationEntry("Icelandic_CI_AS_KS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CI_AS_KS_WS", new CollationEntry("Icelandic_CI_AS_KS_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AI", new CollationEntry("Icelandic_CS_AI", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AI_WS", new CollationEntry("Icelandic_CS_AI_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AI_KS", new CollationEntry("Icelandic_CS_AI_KS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AI_KS_WS", new CollationEntry("Icelandic_CS_AI_KS_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AS", new CollationEntry("Icelandic_CS_AS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AS_WS", new CollationEntry("Icelandic_CS_AS_WS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AS_KS", new CollationEntry("Icelandic_CS_AS_KS", 1039));
            this.collationToCultureInfo.Add("Icelandic_CS_AS_KS_WS", new CollationEntry("Icelandic_CS_AS_KS_WS", 1039));
            // Japanese and Japanese_Unicode are separate families, carrying 1041 here and 66577
            // below. "Japanese_CI_AS" yields new CultureInfo(1041), and "Japanese_Unicode_CI_AS"
            // yields new CultureInfo(66577). Neither number appears in any SQL_ entry.
            this.collationToCultureInfo.Add("Japanese_BIN", new CollationEntry("Japanese_BIN", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AI", new CollationEntry("Japanese_CI_AI", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AI_WS", new CollationEntry("Japanese_CI_AI_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AI_KS", new CollationEntry("Japanese_CI_AI_KS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AI_KS_WS", new CollationEntry("Japanese_CI_AI_KS_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AS", new CollationEntry("Japanese_CI_AS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AS_WS", new CollationEntry("Japanese_CI_AS_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AS_KS", new CollationEntry("Japanese_CI_AS_KS", 1041));
            this.collationToCultureInfo.Add("Japanese_CI_AS_KS_WS", new CollationEntry("Japanese_CI_AS_KS_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AI", new CollationEntry("Japanese_CS_AI", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AI_WS", new CollationEntry("Japanese_CS_AI_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AI_KS", new CollationEntry("Japanese_CS_AI_KS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AI_KS_WS", new CollationEntry("Japanese_CS_AI_KS_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AS", new CollationEntry("Japanese_CS_AS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AS_WS", new CollationEntry("Japanese_CS_AS_WS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AS_KS", new CollationEntry("Japanese_CS_AS_KS", 1041));
            this.collationToCultureInfo.Add("Japanese_CS_AS_KS_WS", new CollationEntry("Japanese_CS_AS_KS_WS", 1041));
            // The Hashtable keeps no insertion order, so where a family's Adds sit in this
            // constructor has no effect on lookups. A new family could be placed anywhere without
            // changing any other result; only a repeated key matters, and it would throw.
            this.collationToCultureInfo.Add("Japanese_Unicode_BIN", new CollationEntry("Japanese_Unicode_BIN", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AI", new CollationEntry("Japanese_Unicode_CI_AI", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AI_WS", new CollationEntry("Japanese_Unicode_CI_AI_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AI_KS", new CollationEntry("Japanese_Unicode_CI_AI_KS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AI_KS_WS", new CollationEntry("Japanese_Unicode_CI_AI_KS_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AS", new CollationEntry("Japanese_Unicode_CI_AS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AS_WS", new CollationEntry("Japanese_Unicode_CI_AS_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AS_KS", new CollationEntry("Japanese_Unicode_CI_AS_KS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CI_AS_KS_WS", new CollationEntry("Japanese_Unicode_CI_AS_KS_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AI", new CollationEntry("Japanese_Unicode_CS_AI", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AI_WS", new CollationEntry("Japanese_Unicode_CS_AI_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AI_KS", new CollationEntry("Japanese_Unicode_CS_AI_KS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AI_KS_WS", new CollationEntry("Japanese_Unicode_CS_AI_KS_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AS", new CollationEntry("Japanese_Unicode_CS_AS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AS_WS", new CollationEntry("Japanese_Unicode_CS_AS_WS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AS_KS", new CollationEntry("Japanese_Unicode_CS_AS_KS", 66577));
            this.collationToCultureInfo.Add("Japanese_Unicode_CS_AS_KS_WS", new CollationEntry("Japanese_Unicode_CS_AS_KS_WS", 66577));
            // The Korean_Wansung names carry 1042, and the Korean_Wansung_Unicode names that
            // follow carry 66578. "Korean_Wansung_CS_AS" and "Korean_Wansung_Unicode_CS_AS"
            // therefore produce different cultures even though one name contains the other.
            this.collationToCultureInfo.Add("Korean_Wansung_BIN", new CollationEntry("Korean_Wansung_BIN", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AI", new CollationEntry("Korean_Wansung_CI_AI", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AI_WS", new CollationEntry("Korean_Wansung_CI_AI_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AI_KS", new CollationEntry("Korean_Wansung_CI_AI_KS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AI_KS_WS", new CollationEntry("Korean_Wansung_CI_AI_KS_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AS", new CollationEntry("Korean_Wansung_CI_AS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AS_WS", new CollationEntry("Korean_Wansung_CI_AS_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AS_KS", new CollationEntry("Korean_Wansung_CI_AS_KS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CI_AS_KS_WS", new CollationEntry("Korean_Wansung_CI_AS_KS_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AI", new CollationEntry("Korean_Wansung_CS_AI", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AI_WS", new CollationEntry("Korean_Wansung_CS_AI_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AI_KS", new CollationEntry("Korean_Wansung_CS_AI_KS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AI_KS_WS", new CollationEntry("Korean_Wansung_CS_AI_KS_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AS", new CollationEntry("Korean_Wansung_CS_AS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AS_WS", new CollationEntry("Korean_Wansung_CS_AS_WS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AS_KS", new CollationEntry("Korean_Wansung_CS_AS_KS", 1042));
            this.collationToCultureInfo.Add("Korean_Wansung_CS_AS_KS_WS", new CollationEntry("Korean_Wansung_CS_AS_KS_WS", 1042));
            // Like the other numbers above 65535 in this table, 66578 goes unchanged into
            // CultureInfo(int) whenever one of these seventeen keys is looked up. Whether that
            // produces a culture or throws is decided by the runtime, not by this class.
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_BIN", new CollationEntry("Korean_Wansung_Unicode_BIN", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AI", new CollationEntry("Korean_Wansung_Unicode_CI_AI", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AI_WS", new CollationEntry("Korean_Wansung_Unicode_CI_AI_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AI_KS", new CollationEntry("Korean_Wansung_Unicode_CI_AI_KS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AI_KS_WS", new CollationEntry("Korean_Wansung_Unicode_CI_AI_KS_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AS", new CollationEntry("Korean_Wansung_Unicode_CI_AS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AS_WS", new CollationEntry("Korean_Wansung_Unicode_CI_AS_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AS_KS", new CollationEntry("Korean_Wansung_Unicode_CI_AS_KS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CI_AS_KS_WS", new CollationEntry("Korean_Wansung_Unicode_CI_AS_KS_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AI", new CollationEntry("Korean_Wansung_Unicode_CS_AI", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AI_WS", new CollationEntry("Korean_Wansung_Unicode_CS_AI_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AI_KS", new CollationEntry("Korean_Wansung_Unicode_CS_AI_KS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AI_KS_WS", new CollationEntry("Korean_Wansung_Unicode_CS_AI_KS_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AS", new CollationEntry("Korean_Wansung_Unicode_CS_AS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AS_WS", new CollationEntry("Korean_Wansung_Unicode_CS_AS_WS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AS_KS", new CollationEntry("Korean_Wansung_Unicode_CS_AS_KS", 66578));
            this.collationToCultureInfo.Add("Korean_Wansung_Unicode_CS_AS_KS_WS", new CollationEntry("Korean_Wansung_Unicode_CS_AS_KS_WS", 66578));
            // 1033 is the most common number in the table. These seventeen Latin1_General keys
            // carry it, and so do 37 of the SQL_ entries below, so 54 keys in all build new
            // CultureInfo(1033). Changing this family's number does not move those SQL_ entries.
            this.collationToCultureInfo.Add("Latin1_General_BIN", new CollationEntry("Latin1_General_BIN", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AI", new CollationEntry("Latin1_General_CI_AI", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AI_WS", new CollationEntry("Latin1_General_CI_AI_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AI_KS", new CollationEntry("Latin1_General_CI_AI_KS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AI_KS_WS", new CollationEntry("Latin1_General_CI_AI_KS_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AS", new CollationEntry("Latin1_General_CI_AS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AS_WS", new CollationEntry("Latin1_General_CI_AS_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AS_KS", new CollationEntry("Latin1_General_CI_AS_KS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CI_AS_KS_WS", new CollationEntry("Latin1_General_CI_AS_KS_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AI", new CollationEntry("Latin1_General_CS_AI", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AI_WS", new CollationEntry("Latin1_General_CS_AI_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AI_KS", new CollationEntry("Latin1_General_CS_AI_KS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AI_KS_WS", new CollationEntry("Latin1_General_CS_AI_KS_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AS", new CollationEntry("Latin1_General_CS_AS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AS_WS", new CollationEntry("Latin1_General_CS_AS_WS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AS_KS", new CollationEntry("Latin1_General_CS_AS_KS", 1033));
            this.collationToCultureInfo.Add("Latin1_General_CS_AS_KS_WS", new CollationEntry("Latin1_General_CS_AS_KS_WS", 1033));
            // The Latvian names carry 1062, and so do SQL_Latvian_CP1257_CI_AS and
            // SQL_Latvian_CP1257_CS_AS. SQL_Latin1_General_CP1257_CI_AS carries 1033, so the
            // CP1257 part of a name does not decide which of the two numbers a lookup returns.
            this.collationToCultureInfo.Add("Latvian_BIN", new CollationEntry("Latvian_BIN", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AI", new CollationEntry("Latvian_CI_AI", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AI_WS", new CollationEntry("Latvian_CI_AI_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AI_KS", new CollationEntry("Latvian_CI_AI_KS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AI_KS_WS", new CollationEntry("Latvian_CI_AI_KS_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AS", new CollationEntry("Latvian_CI_AS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AS_WS", new CollationEntry("Latvian_CI_AS_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AS_KS", new CollationEntry("Latvian_CI_AS_KS", 1062));
            this.collationToCultureInfo.Add("Latvian_CI_AS_KS_WS", new CollationEntry("Latvian_CI_AS_KS_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AI", new CollationEntry("Latvian_CS_AI", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AI_WS", new CollationEntry("Latvian_CS_AI_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AI_KS", new CollationEntry("Latvian_CS_AI_KS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AI_KS_WS", new CollationEntry("Latvian_CS_AI_KS_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AS", new CollationEntry("Latvian_CS_AS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AS_WS", new CollationEntry("Latvian_CS_AS_WS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AS_KS", new CollationEntry("Latvian_CS_AS_KS", 1062));
            this.collationToCultureInfo.Add("Latvian_CS_AS_KS_WS", new CollationEntry("Latvian_CS_AS_KS_WS", 1062));
            // The plain Lithuanian names carry 1063, and so do SQL_Lithuanian_CP1257_CI_AS and
            // SQL_Lithuanian_CP1257_CS_AS. The Lithuanian_Classic names that follow carry 2087, so
            // inserting _Classic into a name changes the resulting culture.
            this.collationToCultureInfo.Add("Lithuanian_BIN", new CollationEntry("Lithuanian_BIN", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AI", new CollationEntry("Lithuanian_CI_AI", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AI_WS", new CollationEntry("Lithuanian_CI_AI_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AI_KS", new CollationEntry("Lithuanian_CI_AI_KS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AI_KS_WS", new CollationEntry("Lithuanian_CI_AI_KS_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AS", new CollationEntry("Lithuanian_CI_AS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AS_WS", new CollationEntry("Lithuanian_CI_AS_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AS_KS", new CollationEntry("Lithuanian_CI_AS_KS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CI_AS_KS_WS", new CollationEntry("Lithuanian_CI_AS_KS_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AI", new CollationEntry("Lithuanian_CS_AI", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AI_WS", new CollationEntry("Lithuanian_CS_AI_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AI_KS", new CollationEntry("Lithuanian_CS_AI_KS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AI_KS_WS", new CollationEntry("Lithuanian_CS_AI_KS_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AS", new CollationEntry("Lithuanian_CS_AS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AS_WS", new CollationEntry("Lithuanian_CS_AS_WS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AS_KS", new CollationEntry("Lithuanian_CS_AS_KS", 1063));
            this.collationToCultureInfo.Add("Lithuanian_CS_AS_KS_WS", new CollationEntry("Lithuanian_CS_AS_KS_WS", 1063));
            // No entry outside this family carries 2087, so only these seventeen
            // Lithuanian_Classic keys yield new CultureInfo(2087). "Lithuanian_Classic" alone,
            // with no suffix, is not a key and yields CurrentUICulture.
            this.collationToCultureInfo.Add("Lithuanian_Classic_BIN", new CollationEntry("Lithuanian_Classic_BIN", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AI", new CollationEntry("Lithuanian_Classic_CI_AI", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AI_WS", new CollationEntry("Lithuanian_Classic_CI_AI_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AI_KS", new CollationEntry("Lithuanian_Classic_CI_AI_KS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AI_KS_WS", new CollationEntry("Lithuanian_Classic_CI_AI_KS_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AS", new CollationEntry("Lithuanian_Classic_CI_AS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AS_WS", new CollationEntry("Lithuanian_Classic_CI_AS_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AS_KS", new CollationEntry("Lithuanian_Classic_CI_AS_KS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CI_AS_KS_WS", new CollationEntry("Lithuanian_Classic_CI_AS_KS_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AI", new CollationEntry("Lithuanian_Classic_CS_AI", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AI_WS", new CollationEntry("Lithuanian_Classic_CS_AI_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AI_KS", new CollationEntry("Lithuanian_Classic_CS_AI_KS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AI_KS_WS", new CollationEntry("Lithuanian_Classic_CS_AI_KS_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AS", new CollationEntry("Lithuanian_Classic_CS_AS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AS_WS", new CollationEntry("Lithuanian_Classic_CS_AS_WS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AS_KS", new CollationEntry("Lithuanian_Classic_CS_AS_KS", 2087));
            this.collationToCultureInfo.Add("Lithuanian_Classic_CS_AS_KS_WS", new CollationEntry("Lithuanian_Classic_CS_AS_KS_WS", 2087));
            // The Macedonian names carry 1071, a number found nowhere else in the table. A lookup
            // such as "Macedonian_CI_AI_KS" builds new CultureInfo(1071) on every call, so two
            // calls with the same name return two distinct objects.
            this.collationToCultureInfo.Add("Macedonian_BIN", new CollationEntry("Macedonian_BIN", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AI", new CollationEntry("Macedonian_CI_AI", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AI_WS", new CollationEntry("Macedonian_CI_AI_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AI_KS", new CollationEntry("Macedonian_CI_AI_KS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AI_KS_WS", new CollationEntry("Macedonian_CI_AI_KS_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AS", new CollationEntry("Macedonian_CI_AS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AS_WS", new CollationEntry("Macedonian_CI_AS_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AS_KS", new CollationEntry("Macedonian_CI_AS_KS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CI_AS_KS_WS", new CollationEntry("Macedonian_CI_AS_KS_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AI", new CollationEntry("Macedonian_CS_AI", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AI_WS", new CollationEntry("Macedonian_CS_AI_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AI_KS", new CollationEntry("Macedonian_CS_AI_KS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AI_KS_WS", new CollationEntry("Macedonian_CS_AI_KS_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AS", new CollationEntry("Macedonian_CS_AS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AS_WS", new CollationEntry("Macedonian_CS_AS_WS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AS_KS", new CollationEntry("Macedonian_CS_AS_KS", 1071));
            this.collationToCultureInfo.Add("Macedonian_CS_AS_KS_WS", new CollationEntry("Macedonian_CS_AS_KS_WS", 1071));
            // Modern_Spanish carries 3082, and so does SQL_EBCDIC284_CP1_CS_AS. The
            // Traditional_Spanish family further down carries 1034. "Modern_Spanish_CI_AS" and
            // "Traditional_Spanish_CI_AS" therefore resolve to different cultures, although both
            // contain Spanish.
            this.collationToCultureInfo.Add("Modern_Spanish_BIN", new CollationEntry("Modern_Spanish_BIN", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AI", new CollationEntry("Modern_Spanish_CI_AI", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AI_WS", new CollationEntry("Modern_Spanish_CI_AI_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AI_KS", new CollationEntry("Modern_Spanish_CI_AI_KS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AI_KS_WS", new CollationEntry("Modern_Spanish_CI_AI_KS_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AS", new CollationEntry("Modern_Spanish_CI_AS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AS_WS", new CollationEntry("Modern_Spanish_CI_AS_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AS_KS", new CollationEntry("Modern_Spanish_CI_AS_KS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CI_AS_KS_WS", new CollationEntry("Modern_Spanish_CI_AS_KS_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AI", new CollationEntry("Modern_Spanish_CS_AI", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AI_WS", new CollationEntry("Modern_Spanish_CS_AI_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AI_KS", new CollationEntry("Modern_Spanish_CS_AI_KS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AI_KS_WS", new CollationEntry("Modern_Spanish_CS_AI_KS_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AS", new CollationEntry("Modern_Spanish_CS_AS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AS_WS", new CollationEntry("Modern_Spanish_CS_AS_WS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AS_KS", new CollationEntry("Modern_Spanish_CS_AS_KS", 3082));
            this.collationToCultureInfo.Add("Modern_Spanish_CS_AS_KS_WS", new CollationEntry("Modern_Spanish_CS_AS_KS_WS", 3082));
            // The Polish names carry 1045. The two SQL_Polish entries are split in the table, with
            // SQL_Polish_CP1250_CS_AS before the Romanian SQL_ names and SQL_Polish_CP1250_CI_AS
            // after the Latvian ones. Both still carry 1045, and their position has no effect on
            // lookup.
            this.collationToCultureInfo.Add("Polish_BIN", new CollationEntry("Polish_BIN", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AI", new CollationEntry("Polish_CI_AI", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AI_WS", new CollationEntry("Polish_CI_AI_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AI_KS", new CollationEntry("Polish_CI_AI_KS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AI_KS_WS", new CollationEntry("Polish_CI_AI_KS_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AS", new CollationEntry("Polish_CI_AS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AS_WS", new CollationEntry("Polish_CI_AS_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AS_KS", new CollationEntry("Polish_CI_AS_KS", 1045));
            this.collationToCultureInfo.Add("Polish_CI_AS_KS_WS", new CollationEntry("Polish_CI_AS_KS_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AI", new CollationEntry("Polish_CS_AI", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AI_WS", new CollationEntry("Polish_CS_AI_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AI_KS", new CollationEntry("Polish_CS_AI_KS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AI_KS_WS", new CollationEntry("Polish_CS_AI_KS_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AS", new CollationEntry("Polish_CS_AS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AS_WS", new CollationEntry("Polish_CS_AS_WS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AS_KS", new CollationEntry("Polish_CS_AS_KS", 1045));
            this.collationToCultureInfo.Add("Polish_CS_AS_KS_WS", new CollationEntry("Polish_CS_AS_KS_WS", 1045));
            // The Romanian names carry 1048, and so do SQL_Romanian_CP1250_CI_AS and
            // SQL_Romanian_CP1250_CS_AS. For example, "Romanian_CS_AI_WS" returns new
            // CultureInfo(1048), while "SQL_Romanian_CP1250_CS_AI" is not a key and falls back to
            // CurrentUICulture.
            this.collationToCultureInfo.Add("Romanian_BIN", new CollationEntry("Romanian_BIN", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AI", new CollationEntry("Romanian_CI_AI", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AI_WS", new CollationEntry("Romanian_CI_AI_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AI_KS", new CollationEntry("Romanian_CI_AI_KS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AI_KS_WS", new CollationEntry("Romanian_CI_AI_KS_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AS", new CollationEntry("Romanian_CI_AS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AS_WS", new CollationEntry("Romanian_CI_AS_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AS_KS", new CollationEntry("Romanian_CI_AS_KS", 1048));
            this.collationToCultureInfo.Add("Romanian_CI_AS_KS_WS", new CollationEntry("Romanian_CI_AS_KS_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AI", new CollationEntry("Romanian_CS_AI", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AI_WS", new CollationEntry("Romanian_CS_AI_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AI_KS", new CollationEntry("Romanian_CS_AI_KS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AI_KS_WS", new CollationEntry("Romanian_CS_AI_KS_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AS", new CollationEntry("Romanian_CS_AS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AS_WS", new CollationEntry("Romanian_CS_AS_WS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AS_KS", new CollationEntry("Romanian_CS_AS_KS", 1048));
            this.collationToCultureInfo.Add("Romanian_CS_AS_KS_WS", new CollationEntry("Romanian_CS_AS_KS_WS", 1048));
            // The Slovak names carry 1051, shared with SQL_Slovak_CP1250_CI_AS and
            // SQL_Slovak_CP1250_CS_AS. Of the two SQL_Slovak names, only the CI_AS and CS_AS forms
            // exist, while this family offers all seventeen suffix forms.
            this.collationToCultureInfo.Add("Slovak_BIN", new CollationEntry("Slovak_BIN", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AI", new CollationEntry("Slovak_CI_AI", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AI_WS", new CollationEntry("Slovak_CI_AI_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AI_KS", new CollationEntry("Slovak_CI_AI_KS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AI_KS_WS", new CollationEntry("Slovak_CI_AI_KS_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AS", new CollationEntry("Slovak_CI_AS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AS_WS", new CollationEntry("Slovak_CI_AS_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AS_KS", new CollationEntry("Slovak_CI_AS_KS", 1051));
            this.collationToCultureInfo.Add("Slovak_CI_AS_KS_WS", new CollationEntry("Slovak_CI_AS_KS_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AI", new CollationEntry("Slovak_CS_AI", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AI_WS", new CollationEntry("Slovak_CS_AI_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AI_KS", new CollationEntry("Slovak_CS_AI_KS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AI_KS_WS", new CollationEntry("Slovak_CS_AI_KS_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AS", new CollationEntry("Slovak_CS_AS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AS_WS", new CollationEntry("Slovak_CS_AS_WS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AS_KS", new CollationEntry("Slovak_CS_AS_KS", 1051));
            this.collationToCultureInfo.Add("Slovak_CS_AS_KS_WS", new CollationEntry("Slovak_CS_AS_KS_WS", 1051));
            // The Slovenian names carry 1060, shared with the SQL_Slovenian_CP1250 pair. Slovak
            // and Slovenian differ after the first five letters, and because whole keys are
            // hashed, that difference fully separates the 1051 and 1060 results.
            this.collationToCultureInfo.Add("Slovenian_BIN", new CollationEntry("Slovenian_BIN", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AI", new CollationEntry("Slovenian_CI_AI", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AI_WS", new CollationEntry("Slovenian_CI_AI_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AI_KS", new CollationEntry("Slovenian_CI_AI_KS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AI_KS_WS", new CollationEntry("Slovenian_CI_AI_KS_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AS", new CollationEntry("Slovenian_CI_AS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AS_WS", new CollationEntry("Slovenian_CI_AS_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AS_KS", new CollationEntry("Slovenian_CI_AS_KS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CI_AS_KS_WS", new CollationEntry("Slovenian_CI_AS_KS_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AI", new CollationEntry("Slovenian_CS_AI", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AI_WS", new CollationEntry("Slovenian_CS_AI_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AI_KS", new CollationEntry("Slovenian_CS_AI_KS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AI_KS_WS", new CollationEntry("Slovenian_CS_AI_KS_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AS", new CollationEntry("Slovenian_CS_AS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AS_WS", new CollationEntry("Slovenian_CS_AS_WS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AS_KS", new CollationEntry("Slovenian_CS_AS_KS", 1060));
            this.collationToCultureInfo.Add("Slovenian_CS_AS_KS_WS", new CollationEntry("Slovenian_CS_AS_KS_WS", 1060));
            // The Thai names carry 1054, and no SQL_ entry repeats it. "Thai_BIN" and every Thai_
            // suffix form return new CultureInfo(1054); any other spelling, such as "THAI_BIN",
            // misses because matching is case-sensitive.
            this.collationToCultureInfo.Add("Thai_BIN", new CollationEntry("Thai_BIN", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AI", new CollationEntry("Thai_CI_AI", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AI_WS", new CollationEntry("Thai_CI_AI_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AI_KS", new CollationEntry("Thai_CI_AI_KS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AI_KS_WS", new CollationEntry("Thai_CI_AI_KS_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AS", new CollationEntry("Thai_CI_AS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AS_WS", new CollationEntry("Thai_CI_AS_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AS_KS", new CollationEntry("Thai_CI_AS_KS", 1054));
            this.collationToCultureInfo.Add("Thai_CI_AS_KS_WS", new CollationEntry("Thai_CI_AS_KS_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AI", new CollationEntry("Thai_CS_AI", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AI_WS", new CollationEntry("Thai_CS_AI_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AI_KS", new CollationEntry("Thai_CS_AI_KS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AI_KS_WS", new CollationEntry("Thai_CS_AI_KS_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AS", new CollationEntry("Thai_CS_AS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AS_WS", new CollationEntry("Thai_CS_AS_WS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AS_KS", new CollationEntry("Thai_CS_AS_KS", 1054));
            this.collationToCultureInfo.Add("Thai_CS_AS_KS_WS", new CollationEntry("Thai_CS_AS_KS_WS", 1054));
            // Traditional_Spanish carries 1034, which appears nowhere else in the table. The
            // SQL_EBCDIC284 entry carries Modern_Spanish's 3082 instead, so 1034 is reachable only
            // through these seventeen keys.
            this.collationToCultureInfo.Add("Traditional_Spanish_BIN", new CollationEntry("Traditional_Spanish_BIN", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AI", new CollationEntry("Traditional_Spanish_CI_AI", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AI_WS", new CollationEntry("Traditional_Spanish_CI_AI_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AI_KS", new CollationEntry("Traditional_Spanish_CI_AI_KS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AI_KS_WS", new CollationEntry("Traditional_Spanish_CI_AI_KS_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AS", new CollationEntry("Traditional_Spanish_CI_AS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AS_WS", new CollationEntry("Traditional_Spanish_CI_AS_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AS_KS", new CollationEntry("Traditional_Spanish_CI_AS_KS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CI_AS_KS_WS", new CollationEntry("Traditional_Spanish_CI_AS_KS_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AI", new CollationEntry("Traditional_Spanish_CS_AI", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AI_WS", new CollationEntry("Traditional_Spanish_CS_AI_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AI_KS", new CollationEntry("Traditional_Spanish_CS_AI_KS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AI_KS_WS", new CollationEntry("Traditional_Spanish_CS_AI_KS_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AS", new CollationEntry("Traditional_Spanish_CS_AS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AS_WS", new CollationEntry("Traditional_Spanish_CS_AS_WS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AS_KS", new CollationEntry("Traditional_Spanish_CS_AS_KS", 1034));
            this.collationToCultureInfo.Add("Traditional_Spanish_CS_AS_KS_WS", new CollationEntry("Traditional_Spanish_CS_AS_KS_WS", 1034));
            // The Turkish names carry 1055, and so do SQL_Latin1_General_CP1254_CI_AS and
            // SQL_Latin1_General_CP1254_CS_AS. Those two are the only SQL_Latin1_General names in
            // the table whose number is not 1033.
            this.collationToCultureInfo.Add("Turkish_BIN", new CollationEntry("Turkish_BIN", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AI", new CollationEntry("Turkish_CI_AI", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AI_WS", new CollationEntry("Turkish_CI_AI_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AI_KS", new CollationEntry("Turkish_CI_AI_KS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AI_KS_WS", new CollationEntry("Turkish_CI_AI_KS_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AS", new CollationEntry("Turkish_CI_AS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AS_WS", new CollationEntry("Turkish_CI_AS_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AS_KS", new CollationEntry("Turkish_CI_AS_KS", 1055));
            this.collationToCultureInfo.Add("Turkish_CI_AS_KS_WS", new CollationEntry("Turkish_CI_AS_KS_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AI", new CollationEntry("Turkish_CS_AI", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AI_WS", new CollationEntry("Turkish_CS_AI_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AI_KS", new CollationEntry("Turkish_CS_AI_KS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AI_KS_WS", new CollationEntry("Turkish_CS_AI_KS_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AS", new CollationEntry("Turkish_CS_AS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AS_WS", new CollationEntry("Turkish_CS_AS_WS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AS_KS", new CollationEntry("Turkish_CS_AS_KS", 1055));
            this.collationToCultureInfo.Add("Turkish_CS_AS_KS_WS", new CollationEntry("Turkish_CS_AS_KS_WS", 1055));
            // The Ukrainian names carry 1058, shared with SQL_Ukrainian_CP1251_CI_AS and
            // SQL_Ukrainian_CP1251_CS_AS. A lookup of "Ukrainian_CI_AS" and one of
            // "SQL_Ukrainian_CP1251_CI_AS" both build new CultureInfo(1058).
            this.collationToCultureInfo.Add("Ukrainian_BIN", new CollationEntry("Ukrainian_BIN", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AI", new CollationEntry("Ukrainian_CI_AI", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AI_WS", new CollationEntry("Ukrainian_CI_AI_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AI_KS", new CollationEntry("Ukrainian_CI_AI_KS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AI_KS_WS", new CollationEntry("Ukrainian_CI_AI_KS_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AS", new CollationEntry("Ukrainian_CI_AS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AS_WS", new CollationEntry("Ukrainian_CI_AS_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AS_KS", new CollationEntry("Ukrainian_CI_AS_KS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CI_AS_KS_WS", new CollationEntry("Ukrainian_CI_AS_KS_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AI", new CollationEntry("Ukrainian_CS_AI", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AI_WS", new CollationEntry("Ukrainian_CS_AI_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AI_KS", new CollationEntry("Ukrainian_CS_AI_KS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AI_KS_WS", new CollationEntry("Ukrainian_CS_AI_KS_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AS", new CollationEntry("Ukrainian_CS_AS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AS_WS", new CollationEntry("Ukrainian_CS_AS_WS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AS_KS", new CollationEntry("Ukrainian_CS_AS_KS", 1058));
            this.collationToCultureInfo.Add("Ukrainian_CS_AS_KS_WS", new CollationEntry("Ukrainian_CS_AS_KS_WS", 1058));
            // The Vietnamese names carry 1066, found nowhere else in the table. This is the last
            // seventeen-key family; the 40 families above account for 680 entries, and the 73 SQL_
            // entries that follow complete the 753.
            this.collationToCultureInfo.Add("Vietnamese_BIN", new CollationEntry("Vietnamese_BIN", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AI", new CollationEntry("Vietnamese_CI_AI", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AI_WS", new CollationEntry("Vietnamese_CI_AI_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AI_KS", new CollationEntry("Vietnamese_CI_AI_KS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AI_KS_WS", new CollationEntry("Vietnamese_CI_AI_KS_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AS", new CollationEntry("Vietnamese_CI_AS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AS_WS", new CollationEntry("Vietnamese_CI_AS_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AS_KS", new CollationEntry("Vietnamese_CI_AS_KS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CI_AS_KS_WS", new CollationEntry("Vietnamese_CI_AS_KS_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AI", new CollationEntry("Vietnamese_CS_AI", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AI_WS", new CollationEntry("Vietnamese_CS_AI_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AI_KS", new CollationEntry("Vietnamese_CS_AI_KS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AI_KS_WS", new CollationEntry("Vietnamese_CS_AI_KS_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AS", new CollationEntry("Vietnamese_CS_AS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AS_WS", new CollationEntry("Vietnamese_CS_AS_WS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AS_KS", new CollationEntry("Vietnamese_CS_AS_KS", 1066));
            this.collationToCultureInfo.Add("Vietnamese_CS_AS_KS_WS", new CollationEntry("Vietnamese_CS_AS_KS_WS", 1066));
            // From here on, the SQL_ entries no longer follow the seventeen-key shape. Each name
            // lists only the suffix forms written out, mostly CI_AS and CS_AS, with a few CI_AI
            // and two BIN forms. A form that is not written out, such as
            // "SQL_1xCompat_CP850_CS_AS", is not a key and yields CurrentUICulture.
            this.collationToCultureInfo.Add("SQL_1xCompat_CP850_CI_AS", new CollationEntry("SQL_1xCompat_CP850_CI_AS", 1033));
            // The AltDiction names, including the Pref variant, all carry 1033.
            // SQL_AltDiction_CP1253_CS_AS also carries 1033, even though the Greek family above
            // uses 1032; each entry's number is set on its own line.
            this.collationToCultureInfo.Add("SQL_AltDiction_CP1253_CS_AS", new CollationEntry("SQL_AltDiction_CP1253_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_AltDiction_CP850_CI_AI", new CollationEntry("SQL_AltDiction_CP850_CI_AI", 1033));
            this.collationToCultureInfo.Add("SQL_AltDiction_CP850_CI_AS", new CollationEntry("SQL_AltDiction_CP850_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_AltDiction_CP850_CS_AS", new CollationEntry("SQL_AltDiction_CP850_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_AltDiction_Pref_CP850_CI_AS", new CollationEntry("SQL_AltDiction_Pref_CP850_CI_AS", 1033));
            // The SQL_Croatian and SQL_Czech pairs copy their families' numbers, 1050 and 1029.
            // Each pair offers only the CI_AS and CS_AS forms, so other suffix forms of these
            // names fall back to CurrentUICulture.
            this.collationToCultureInfo.Add("SQL_Croatian_CP1250_CI_AS", new CollationEntry("SQL_Croatian_CP1250_CI_AS", 1050));
            this.collationToCultureInfo.Add("SQL_Croatian_CP1250_CS_AS", new CollationEntry("SQL_Croatian_CP1250_CS_AS", 1050));
            this.collationToCultureInfo.Add("SQL_Czech_CP1250_CI_AS", new CollationEntry("SQL_Czech_CP1250_CI_AS", 1029));
            this.collationToCultureInfo.Add("SQL_Czech_CP1250_CS_AS", new CollationEntry("SQL_Czech_CP1250_CS_AS", 1029));
            // SQL_Danish_Pref_CP1_CI_AS is the only SQL_Danish name and carries 1030, like the
            // Danish_Norwegian family. The CS_AS form is absent, so "SQL_Danish_Pref_CP1_CS_AS"
            // yields CurrentUICulture.
            this.collationToCultureInfo.Add("SQL_Danish_Pref_CP1_CI_AS", new CollationEntry("SQL_Danish_Pref_CP1_CI_AS", 1030));
            // Each SQL_EBCDIC entry has only the CS_AS form, and each has its own number. 037
            // carries 1033, and 297 carries 1036; the entries after the Estonian pair continue the
            // same pattern with their own values.
            this.collationToCultureInfo.Add("SQL_EBCDIC037_CP1_CS_AS", new CollationEntry("SQL_EBCDIC037_CP1_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_EBCDIC297_CP1_CS_AS", new CollationEntry("SQL_EBCDIC297_CP1_CS_AS", 1036));
            this.collationToCultureInfo.Add("SQL_Estonian_CP1257_CI_AS", new CollationEntry("SQL_Estonian_CP1257_CI_AS", 1061));
            this.collationToCultureInfo.Add("SQL_Estonian_CP1257_CS_AS", new CollationEntry("SQL_Estonian_CP1257_CS_AS", 1061));
            // SQL_EBCDIC273_CP1_CS_AS sits after the Estonian pair rather than beside the other
            // EBCDIC names, and it carries German_PhoneBook's 66567. Its position does not matter
            // to the Hashtable, but a reader searching this table by eye should scan the whole
            // list.
            this.collationToCultureInfo.Add("SQL_EBCDIC273_CP1_CS_AS", new CollationEntry("SQL_EBCDIC273_CP1_CS_AS", 66567));
            // The numbers for these EBCDIC names are 1030, 1035, 1033, 3082 and 1033 in order.
            // Each repeats the number of a family above, so changing a family does not change the
            // EBCDIC entry that shares its number.
            this.collationToCultureInfo.Add("SQL_EBCDIC277_CP1_CS_AS", new CollationEntry("SQL_EBCDIC277_CP1_CS_AS", 1030));
            this.collationToCultureInfo.Add("SQL_EBCDIC278_CP1_CS_AS", new CollationEntry("SQL_EBCDIC278_CP1_CS_AS", 1035));
            this.collationToCultureInfo.Add("SQL_EBCDIC280_CP1_CS_AS", new CollationEntry("SQL_EBCDIC280_CP1_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_EBCDIC284_CP1_CS_AS", new CollationEntry("SQL_EBCDIC284_CP1_CS_AS", 3082));
            this.collationToCultureInfo.Add("SQL_EBCDIC285_CP1_CS_AS", new CollationEntry("SQL_EBCDIC285_CP1_CS_AS", 1033));
            // The SQL_Hungarian pair carries the plain Hungarian 1038, not Hungarian_Technical's
            // 66574. SQL_Icelandic_Pref, on the next line, carries 1039 and has only the CI_AS
            // form.
            this.collationToCultureInfo.Add("SQL_Hungarian_CP1250_CI_AS", new CollationEntry("SQL_Hungarian_CP1250_CI_AS", 1038));
            this.collationToCultureInfo.Add("SQL_Hungarian_CP1250_CS_AS", new CollationEntry("SQL_Hungarian_CP1250_CS_AS", 1038));
            this.collationToCultureInfo.Add("SQL_Icelandic_Pref_CP1_CI_AS", new CollationEntry("SQL_Icelandic_Pref_CP1_CI_AS", 1039));
            // SQL_Latin1_General_CP1 has the CI_AI, CI_AS and CS_AS forms but no CS_AI form.
            // "SQL_Latin1_General_CP1_CS_AI" therefore misses and returns CurrentUICulture, while
            // the three listed forms return new CultureInfo(1033).
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1_CI_AI", new CollationEntry("SQL_Latin1_General_CP1_CI_AI", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1_CI_AS", new CollationEntry("SQL_Latin1_General_CP1_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1_CS_AS", new CollationEntry("SQL_Latin1_General_CP1_CS_AS", 1033));
            // The CP1250 and CP1251 forms of SQL_Latin1_General carry 1033, unlike
            // SQL_Croatian_CP1250 (1050) and SQL_Ukrainian_CP1251 (1058). Within SQL_ names, the
            // part before the code page decides nothing; the number is whatever this line states.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1250_CI_AS", new CollationEntry("SQL_Latin1_General_CP1250_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1250_CS_AS", new CollationEntry("SQL_Latin1_General_CP1250_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1251_CI_AS", new CollationEntry("SQL_Latin1_General_CP1251_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1251_CS_AS", new CollationEntry("SQL_Latin1_General_CP1251_CS_AS", 1033));
            // SQL_Polish_CP1250_CS_AS appears here and its CI_AS partner appears after the Latvian
            // pair. Both carry 1045, and their order relative to the Romanian pair has no bearing
            // on lookup.
            this.collationToCultureInfo.Add("SQL_Polish_CP1250_CS_AS", new CollationEntry("SQL_Polish_CP1250_CS_AS", 1045));
            this.collationToCultureInfo.Add("SQL_Romanian_CP1250_CI_AS", new CollationEntry("SQL_Romanian_CP1250_CI_AS", 1048));
            this.collationToCultureInfo.Add("SQL_Romanian_CP1250_CS_AS", new CollationEntry("SQL_Romanian_CP1250_CS_AS", 1048));
            // The CP1253 forms of SQL_Latin1_General include CI_AI as well as CI_AS and CS_AS, and
            // all three carry 1033. No other CP125x group of SQL_Latin1_General has a CI_AI form.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1253_CI_AI", new CollationEntry("SQL_Latin1_General_CP1253_CI_AI", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1253_CI_AS", new CollationEntry("SQL_Latin1_General_CP1253_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1253_CS_AS", new CollationEntry("SQL_Latin1_General_CP1253_CS_AS", 1033));
            // This pair is the exception within the SQL_Latin1_General names: CP1254 carries 1055,
            // the same number as the Turkish family, so "SQL_Latin1_General_CP1254_CI_AS" yields
            // new CultureInfo(1055) rather than 1033.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1254_CI_AS", new CollationEntry("SQL_Latin1_General_CP1254_CI_AS", 1055));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1254_CS_AS", new CollationEntry("SQL_Latin1_General_CP1254_CS_AS", 1055));
            // The CP1255, CP1256 and CP1257 forms of SQL_Latin1_General each have a CI_AS and
            // CS_AS entry, six lines in all, and every one carries 1033.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1255_CI_AS", new CollationEntry("SQL_Latin1_General_CP1255_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1255_CS_AS", new CollationEntry("SQL_Latin1_General_CP1255_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1256_CI_AS", new CollationEntry("SQL_Latin1_General_CP1256_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1256_CS_AS", new CollationEntry("SQL_Latin1_General_CP1256_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1257_CI_AS", new CollationEntry("SQL_Latin1_General_CP1257_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP1257_CS_AS", new CollationEntry("SQL_Latin1_General_CP1257_CS_AS", 1033));
            // SQL_Latin1_General_CP437 has four forms, including BIN, and SQL_Latin1_General_CP850
            // has BIN and CI_AI here, with its CI_AS and CS_AS forms after the SQL_Polish CI_AS
            // line. All of them carry 1033.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP437_BIN", new CollationEntry("SQL_Latin1_General_CP437_BIN", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP437_CI_AI", new CollationEntry("SQL_Latin1_General_CP437_CI_AI", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP437_CI_AS", new CollationEntry("SQL_Latin1_General_CP437_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP437_CS_AS", new CollationEntry("SQL_Latin1_General_CP437_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP850_BIN", new CollationEntry("SQL_Latin1_General_CP850_BIN", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP850_CI_AI", new CollationEntry("SQL_Latin1_General_CP850_CI_AI", 1033));
            // The SQL_Latvian pair carries 1062, like the Latvian family. SQL_Polish_CP1250_CI_AS
            // on the line after completes the Polish pair begun earlier, again with 1045.
            this.collationToCultureInfo.Add("SQL_Latvian_CP1257_CI_AS", new CollationEntry("SQL_Latvian_CP1257_CI_AS", 1062));
            this.collationToCultureInfo.Add("SQL_Latvian_CP1257_CS_AS", new CollationEntry("SQL_Latvian_CP1257_CS_AS", 1062));
            this.collationToCultureInfo.Add("SQL_Polish_CP1250_CI_AS", new CollationEntry("SQL_Polish_CP1250_CI_AS", 1045));
            // The remaining SQL_Latin1_General names, the CP850 CI_AS and CS_AS forms and the
            // three Pref variants, all carry 1033. The Pref variants exist only in their CI_AS
            // form.
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP850_CI_AS", new CollationEntry("SQL_Latin1_General_CP850_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_CP850_CS_AS", new CollationEntry("SQL_Latin1_General_CP850_CS_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_Pref_CP1_CI_AS", new CollationEntry("SQL_Latin1_General_Pref_CP1_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_Pref_CP437_CI_AS", new CollationEntry("SQL_Latin1_General_Pref_CP437_CI_AS", 1033));
            this.collationToCultureInfo.Add("SQL_Latin1_General_Pref_CP850_CI_AS", new CollationEntry("SQL_Latin1_General_Pref_CP850_CI_AS", 1033));
            // The SQL_Lithuanian pair carries the plain Lithuanian 1063, not Lithuanian_Classic's
            // 2087. SQL_MixDiction_CP1253_CS_AS on the line after carries 1033.
            this.collationToCultureInfo.Add("SQL_Lithuanian_CP1257_CI_AS", new CollationEntry("SQL_Lithuanian_CP1257_CI_AS", 1063));
            this.collationToCultureInfo.Add("SQL_Lithuanian_CP1257_CS_AS", new CollationEntry("SQL_Lithuanian_CP1257_CS_AS", 1063));
            this.collationToCultureInfo.Add("SQL_MixDiction_CP1253_CS_AS", new CollationEntry("SQL_MixDiction_CP1253_CS_AS", 1033));
            // The three SQL_Scandinavian names and the two Swedish Pref names further down all
            // carry 1035, the Finnish_Swedish number. Only the Scandinavian CP850 names have both
            // CI_AS and CS_AS forms.
            this.collationToCultureInfo.Add("SQL_Scandinavian_CP850_CI_AS", new CollationEntry("SQL_Scandinavian_CP850_CI_AS", 1035));
            this.collationToCultureInfo.Add("SQL_Scandinavian_CP850_CS_AS", new CollationEntry("SQL_Scandinavian_CP850_CS_AS", 1035));
            this.collationToCultureInfo.Add("SQL_Scandinavian_Pref_CP850_CI_AS", new CollationEntry("SQL_Scandinavian_Pref_CP850_CI_AS", 1035));
            // The SQL_Slovak and SQL_Slovenian pairs carry 1051 and 1060, matching their families.
            // Each has only the CI_AS and CS_AS forms.
            this.collationToCultureInfo.Add("SQL_Slovak_CP1250_CI_AS", new CollationEntry("SQL_Slovak_CP1250_CI_AS", 1051));
            this.collationToCultureInfo.Add("SQL_Slovak_CP1250_CS_AS", new CollationEntry("SQL_Slovak_CP1250_CS_AS", 1051));
            this.collationToCultureInfo.Add("SQL_Slovenian_CP1250_CI_AS", new CollationEntry("SQL_Slovenian_CP1250_CI_AS", 1060));
            this.collationToCultureInfo.Add("SQL_Slovenian_CP1250_CS_AS", new CollationEntry("SQL_Slovenian_CP1250_CS_AS", 1060));
            // SQL_SwedishPhone_Pref and SQL_SwedishStd_Pref each have only a CI_AS form, and both
            // carry 1035. Their CS_AS spellings are not keys.
            this.collationToCultureInfo.Add("SQL_SwedishPhone_Pref_CP1_CI_AS", new CollationEntry("SQL_SwedishPhone_Pref_CP1_CI_AS", 1035));
            this.collationToCultureInfo.Add("SQL_SwedishStd_Pref_CP1_CI_AS", new CollationEntry("SQL_SwedishStd_Pref_CP1_CI_AS", 1035));
            // The SQL_Ukrainian pair is the last set of entries and carries 1058. After this Add
            // the table is complete, and no later code in this class adds to or removes from it.
            this.collationToCultureInfo.Add("SQL_Ukrainian_CP1251_CI_AS", new CollationEntry("SQL_Ukrainian_CP1251_CI_AS", 1058));
            this.collationToCultureInfo.Add("SQL_Ukrainian_CP1251_CS_AS", new CollationEntry("SQL_Ukrainian_CP1251_CS_AS", 1058));
        }

        /// <summary>
        /// Internal indexer that turns a collation name into a culture. A listed name gives a newly
        /// built CultureInfo from its entry's number. An unlisted name gives CurrentUICulture. A
        /// null name throws ArgumentNullException from the Hashtable lookup, because Hashtable does
        /// not accept null keys. There is no setter, so callers can only read through this member.
        /// </summary>
        internal CultureInfo this[string collationName]
        {
            // Runs one hash lookup and, on a hit, one CultureInfo construction. It never writes to
            // the table, so any number of threads can read through it at the same time once
            // GetInstance has returned.
            get
            {
                // The Hashtable indexer returns null for a missing key rather than throwing. Every
                // value the constructor adds is a CollationEntry, so the as cast yields null only
                // when the name is not a key. For example, "French_CI_AS" gives the entry holding
                // 1036, and "French" gives null.
                CollationEntry entry = this.collationToCultureInfo[collationName] as CollationEntry;
                // A non-null entry means the exact name is in the table. The name is never
                // trimmed, case-folded or split, so the only way to reach the fallback is a name
                // that is not listed character for character.
                if (entry != null)
                {
                    // Builds a new CultureInfo from the stored number on every call, so each
                    // caller gets its own object. For "French_CI_AS_KS_WS" this is new
                    // CultureInfo(1036). If the runtime does not recognize the number, the
                    // CultureNotFoundException passes straight to the caller, because nothing here
                    // catches it.
                    return new CultureInfo(entry.LCID);
                }
                // The fallback is the calling thread's current UI culture, read at the moment of
                // the call. The same unknown name can therefore produce different cultures on
                // different threads, or on one thread after its UI culture changes. Callers cannot
                // tell from the result alone whether the name was found.
                return CultureInfo.CurrentUICulture;
            }
        }

        /// <summary>
        /// Returns the shared instance, creating it on the first call. Creation and the null check
        /// happen inside one lock, so concurrent first callers wait while one thread builds the
        /// table, and all of them receive the same object.
        /// </summary>
        public static CollationCultures GetInstance(object state)
        {
            // Assigned inside the lock and returned after it, so the value handed back is the one
            // read while the lock was held.
            CollationCultures result;
            // Every caller locks on the CollationCultures type object, so all GetInstance calls in
            // the process serialize on it, and the constructor's 753 inserts run at most once at a
            // time. Any other code that locks on the same type object would wait on, or be waited
            // on by, this block.
            lock (typeof(CollationCultures))
            {
                // The check is made inside the lock, so two threads that both arrive before the
                // instance exists cannot both see null and build two tables. The second thread
                // finds the field set by the first.
                if (CollationCultures.instance == null)
                {
                    // If the constructor throws, for example on a repeated key, the assignment
                    // never happens. The field stays null, the lock is released as the exception
                    // leaves the block, and the next GetInstance call tries construction again.
                    CollationCultures.instance = new CollationCultures();
                }
                // Read while still holding the lock, so it sees the value written by whichever
                // thread created the instance.
                result = CollationCultures.instance;
            }
            // Once returned, the instance's table is only read, so callers may keep the reference
            // and use its indexer without locking.
            return result;
        }

        /// <summary>
        /// Immutable pair of a collation name and the number later passed to CultureInfo. Both
        /// fields are readonly and set only by the constructor. The class is nested and internal,
        /// so it is visible to code in the same assembly as well as to CollationCultures.
        /// </summary>
        internal class CollationEntry
        {
            /// <summary>
            /// Stored exactly as given, with no validation. A number the runtime cannot turn into a
            /// culture is accepted here and surfaces only when the indexer calls new CultureInfo
            /// with it.
            /// </summary>
            private readonly int lcid;
            /// <summary>
            /// In every Add in the table, this holds the same text as the Hashtable key under which
            /// the entry is stored.
            /// </summary>
            private readonly string name;
            /// <summary>
            /// Accepts any name, including null, and any int without checks. The uppercase
            /// parameter LCID only sets the lcid field and does not clash with the property of the
            /// same name, because inside the constructor the parameter takes precedence.
            /// </summary>
            internal CollationEntry(string name, int LCID)
            {
                this.name = name;
                this.lcid = LCID;
            }
            /// <summary>
            /// Read by the indexer on every successful lookup. Because the backing field is
            /// readonly, the value returned is always the one passed to the constructor.
            /// </summary>
            internal int LCID
            {
                get
                {
                    return this.lcid;
                }
            }
            /// <summary>
            /// Returns the name given at construction. For entries in the table this equals the
            /// entry's key, so it can identify which collation an entry came from once the entry is
            /// separated from the Hashtable.
            /// </summary>
            internal string Name
            {
                get
                {
                    return this.name;
                }
            }
        }
    }
}
