/*
 * Translates SQL Server collation names into .NET string comparison and compares two strings the
 * way the named collation would. Two dictionaries, built once when the type initializes, map each
 * name to an LCID plus CompareOptions: one holds culture-sensitive variants, the other BIN and
 * BIN2 variants. Compare tries the culture table first, which gives a CompareInfo and options. It
 * then tries the binary table, which gives BIN or BIN2 comparers built from the LCID, and
 * otherwise asks SqlCollationComparer. The result for the most recent name is kept in shared
 * static fields, and empty or unresolved names compare ordinally.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
	using System;
    using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Provides access to a table containing SQL Server
	/// collations, alongside their Microsoft LCIDs and
	/// comparison options.
	/// </summary>
	internal sealed class Collations
	{
		/// <summary>
		/// Immutable pair of an LCID and the CompareOptions to use with it, one instance per table
		/// entry. Both fields are readonly and set only in the constructor, so an entry returned
		/// from either lookup can be held and shared without being changed underneath the caller.
		/// Compare reads the LCID on every path that finds an entry, but reads CompareOptions only
		/// on the culture-table path.
		/// </summary>
		internal class Collation
		{
			/// <summary>
			/// Stored exactly as the table passes it, with no validation. A bad value only surfaces
			/// later, when Compare hands it to CompareInfo.GetCompareInfo (which throws
			/// ArgumentException for an identifier the platform doesn't support) or to a BIN/BIN2
			/// comparer constructor.
			/// </summary>
			private readonly int m_LCID;

			/// <summary>
			/// The Microsoft LCID for this collation.
			/// </summary>
			internal int LCID
			{
				get { return m_LCID; }
			}

			/// <summary>
			/// Holds the option value after the constructor has rewritten the three extra high bits
			/// it checks for, so Compare can pass it straight to CompareInfo.Compare. Any other bit
			/// in the raw value is kept as it was.
			/// </summary>
			private readonly CompareOptions m_CompareOptions;

			/// <summary>
			/// The set of comparison options for this collation.
			/// </summary>
			internal CompareOptions CompareOptions
			{
				get { return m_CompareOptions; }
			}

			/// <summary>
			/// Takes the raw option integer used by both tables, which mixes ordinary
			/// CompareOptions bits with the extra bits 131072, 65536 and 4096. It turns each extra
			/// bit that is present into a CompareOptions flag before storing the result. The three
			/// rewrites use disjoint masks, so their order does not change the outcome.
			/// </summary>
			internal Collation (int lcid, int compareOptions)
			{
				// The LCID is not range-checked or validated here. The option rewriting below
				// touches only the option value, so large identifiers such as 133124 or 197636
				// pass through unchanged.
				m_LCID = lcid;
				// Remove SQL Server specific options that are meaningless in managed code
				if ((compareOptions & 131072) != 0)
				{
					// XOR with both values clears bit 131072 and flips IgnoreWidth (16). No table
					// value in this class carries bit 16, so for every table entry the flag ends
					// up set. Example: 131073 becomes 1 | 16 = 17, which is IgnoreCase plus
					// IgnoreWidth.
					compareOptions ^= 131072 | (int)CompareOptions.IgnoreWidth;
				}
				// The same rewrite for 65536, which is turned into IgnoreKanaType (8). Trace for
				// 196609: the previous step gives 65553, and this step clears 65536 and adds 8,
				// leaving 25, which is IgnoreCase | IgnoreKanaType | IgnoreWidth.
				if ((compareOptions & 65536) != 0)
				{
					compareOptions ^= 65536 | (int)CompareOptions.IgnoreKanaType;
				}
				// Bit 4096 is rewritten into StringSort the same way. None of the option values in
				// this class's two tables sets bit 4096, so for them this branch is skipped.
				if ((compareOptions & 4096) != 0)
				{
					compareOptions ^= 4096 | (int)CompareOptions.StringSort;
				}
				// For the sixteen values the culture table uses, the cast always yields a
				// combination of IgnoreCase (1), IgnoreNonSpace (2), IgnoreKanaType (8) and
				// IgnoreWidth (16), or None when the raw value is 0.
				m_CompareOptions = (CompareOptions)compareOptions;
			}
		}

		/// <summary>
		/// Looks up a culture-sensitive name and returns null for any name not in s_Lookup,
		/// including every BIN and BIN2 name. Matching is exact and case-sensitive because the
		/// dictionary uses the default string equality, so "latin1_general_ci_as" misses. A null
		/// argument makes TryGetValue throw ArgumentNullException.
		/// </summary>
		internal static Collation GetCollationInfo (string collation)
		{
			Collation info;
		    // On a miss TryGetValue leaves info at its default of null, which is exactly what the
		    // method returns, so callers test for null rather than catching an exception.
		    s_Lookup.TryGetValue(collation, out info);
			return info;
		}

		/// <summary>
		/// The binary counterpart of GetCollationInfo, reading s_Binary with the same exact,
		/// case-sensitive match and returning null on a miss. Compare calls it after the culture
		/// lookup fails. The m_LatinCompareInfo initializer also calls it and dereferences the
		/// result without a check, so it needs "Latin1_General_BIN" to stay in the table.
		/// </summary>
		internal static Collation GetBinaryCollationInfo (string collation)
		{
			Collation info;
		    s_Binary.TryGetValue(collation, out info);
			return info;
		}

        /// <summary>
        /// The name the cache was last filled for. Compare rebuilds the four fields below whenever
        /// a different name arrives, so alternating between two collations rebuilds on every call.
        /// Nothing here synchronizes these fields, and every caller shares one cached entry.
        /// </summary>
        static string s_PrevCollationName = null;
        /// <summary>
        /// The table entry for the cached name, taken from s_Lookup or else from s_Binary. It is
        /// null when neither table holds the name, which includes names handed to
        /// SqlCollationComparer.
        /// </summary>
        static Collation s_PrevCollation = null;
        /// <summary>
        /// Set only when the name was found in s_Lookup. A non-null value here, together with
        /// s_PrevCollation, is what routes Compare to culture-sensitive comparison using the
        /// entry's options.
        /// </summary>
        static CompareInfo s_PrevCompareInfo = null;
        /// <summary>
        /// The comparer for non-Unicode input (unicode == false). It is a BIN or BIN2 comparer
        /// built with false, or the SqlCollationComparer for names in neither table, and it is null
        /// on the culture path.
        /// </summary>
        static System.Collections.Generic.IComparer<string> s_PrevComparer = null;
        /// <summary>
        /// The Unicode counterpart of s_PrevComparer, built with true. For names resolved by
        /// SqlCollationComparer it is the same object as s_PrevComparer.
        /// </summary>
        static System.Collections.Generic.IComparer<string> s_PrevComparerUnicode = null;

		/// <summary>
		/// Returns a negative, zero or positive int, as an IComparer&lt;string&gt; would, for s1
		/// against s2 under the named collation. The unicode argument picks between the two
		/// comparers on the binary and SQL paths and is ignored on the culture path. Example: ("a",
		/// "B", "Latin1_General_CI_AS", false) resolves to LCID 1033 with IgnoreCase among its
		/// options, so the result is negative rather than the positive value an ordinal compare of
		/// 'a' (97) against 'B' (66) gives.
		/// </summary>
		internal static int Compare(string s1, string s2, string collation, bool unicode)
		{
			// A null or empty collation skips the cache entirely and leaves it untouched, going
			// straight to the ordinal fallback at the end of the method.
			if (!String.IsNullOrEmpty(collation))
			{
				// Rebuild when the name differs from the cached one or when all three cached
				// results are null. On the very first call s_PrevCollationName is null, so
				// collation.Equals(null) is false and the second test already triggers. The
				// all-null test matters for a name that resolved to nothing last time: such a name
				// is looked up again on every call.
				if (((s_PrevCollation == null) && (s_PrevComparer == null) && (s_PrevComparerUnicode == null))
					|| !collation.Equals(s_PrevCollationName))
				{
					// The name is recorded before it is resolved, so even a name that resolves to
					// nothing is remembered. The all-null test above is what forces that name to
					// be retried.
					s_PrevCollationName = collation;
					// The culture table is tried first. No key appears in both tables, since
					// culture keys carry _CI/_CS suffixes and binary keys end in BIN or BIN2, so
					// the order only decides which path a name takes.
					s_PrevCollation = GetCollationInfo(s_PrevCollationName);
					if (s_PrevCollation != null)
					{
						// CompareInfo is resolved once per name change rather than once per
						// comparison. GetCompareInfo throws ArgumentException for an LCID the
						// platform doesn't support, and that exception propagates out of Compare.
						s_PrevCompareInfo = CompareInfo.GetCompareInfo(s_PrevCollation.LCID);
						// Clearing both comparers keeps the cache describing a single name. On
						// this path Compare returns at the CompareInfo branch and never consults
						// them, but the all-null test on the next call looks at them.
						s_PrevComparer = null;
						s_PrevComparerUnicode = null;
					}
					else
					{
						// The culture lookup missed, so the binary table is tried next with the
						// same exact-match rule.
						s_PrevCollation = GetBinaryCollationInfo(s_PrevCollationName);
						// Without this reset, a binary name following a culture name would pass
						// the check below with s_PrevCollation set. It would then reach the
						// culture branch with the old CompareInfo and the binary entry's options
						// of None.
						s_PrevCompareInfo = null;
						// A binary entry was found. Only its LCID is used, to build one comparer
						// per input kind.
						if (s_PrevCollation != null)
						{
							// EndsWith tells the two suffixes apart: "French_BIN" ends with "BIN",
							// but "French_BIN2" ends with "BIN2", so every BIN2 name takes the
							// else branch.
							if (s_PrevCollationName.EndsWith("BIN"))
							{
								// BIN collations sort non-Unicode characters according to Windows code page contents
								s_PrevComparer = new ZalriLio.SQLDataCompare.Engine.Collation.BinCollationComparer(s_PrevCollation.LCID, false);
								// The second argument marks the comparer that handles Unicode
								// input. Both comparers are built now, so a later call with the
								// other unicode value and the same name needs no rebuild.
								s_PrevComparerUnicode = new ZalriLio.SQLDataCompare.Engine.Collation.BinCollationComparer(s_PrevCollation.LCID, true);
							}
							else
							{
								// BIN2 names get Bin2CollationComparer, with the same false/true
								// split between non-Unicode and Unicode input.
								s_PrevComparer = new ZalriLio.SQLDataCompare.Engine.Collation.Bin2CollationComparer(s_PrevCollation.LCID, false);
								s_PrevComparerUnicode = new ZalriLio.SQLDataCompare.Engine.Collation.Bin2CollationComparer(s_PrevCollation.LCID, true);
							}
						}
						else
						{
							// The name is in neither table, for example a SQL_ name other than the
							// four SQL_..._BIN/BIN2 entries, or a misspelled one.
							// SqlCollationComparer.GetComparer supplies the comparer.
							// s_PrevCollation stays null here because of the failed binary lookup.
							ZalriLio.SQLDataCompare.Engine.Collation.SqlCollationComparer comparer = ZalriLio.SQLDataCompare.Engine.Collation.SqlCollationComparer.GetComparer(s_PrevCollationName);
							// One comparer serves both input kinds, so unicode makes no difference
							// for these names. If GetComparer returns null, all three cached
							// results are null: Compare falls through to the ordinal fallback, and
							// the next call with this name resolves it again.
							s_PrevComparerUnicode = comparer;
							s_PrevComparer = comparer;
						}
						
					}
				}
				// Only the s_Lookup path sets s_PrevCompareInfo, so this test is true exactly for
				// culture-table names. The s_PrevCollation test also guards the read of
				// CompareOptions on the next line.
				if ((s_PrevCollation != null) && (s_PrevCompareInfo != null))
				{
					// Culture-sensitive comparison with the entry's rewritten options. Under
					// "Latin1_General_CS_AS_KS_WS" the options are None, so case counts and "Cafe"
					// differs from "cafe". Under "Latin1_General_CI_AI" the options include
					// IgnoreCase, so those two strings compare equal.
					return s_PrevCompareInfo.Compare(s1, s2, s_PrevCollation.CompareOptions);
				}
				// Binary and SQL paths: unicode chooses which of the two cached comparers handles
				// the call.
				if (unicode)
				{
					// A null comparer means no path resolved the name. In that case the call does
					// not return here but falls through to the ordinal compare.
					if (s_PrevComparerUnicode != null)
						return s_PrevComparerUnicode.Compare(s1, s2);
				}
				else
				{
					// The non-Unicode branch works like the Unicode one. For SqlCollationComparer
					// names both fields hold the same object, so the two branches behave alike.
					if (s_PrevComparer != null)
						return s_PrevComparer.Compare(s1, s2);
				}
			}
			// The fallback for a null or empty collation and for names no path resolved. It
			// compares UTF-16 code units ordinally, so the culture behind m_LatinCompareInfo plays
			// no part. Example: 'a' (97) sorts after 'B' (66), so Compare("a", "B", null, false)
			// is positive.
			return m_LatinCompareInfo.Compare(s1, s2, CompareOptions.Ordinal);
		}

		/// <summary>
		/// Static initializers run in textual order, so s_Lookup and s_Binary are built before
		/// m_LatinCompareInfo at the end of the class, which reads s_Binary. Moving that
		/// initializer above these lines would make its lookup hit a null dictionary and fail type
		/// initialization.
		/// </summary>
		private static readonly Dictionary<string, Collation> s_Lookup = CreateLookup();
	    /// <summary>
	    /// A separate dictionary for BIN and BIN2 names. Compare takes only the LCID from its
	    /// entries, to build comparers, and never reads their options.
	    /// </summary>
	    private static readonly Dictionary<string, Collation> s_Binary = CreateBinaryLookup();

        /// <summary>
        /// Builds the name-to-entry map for culture-sensitive collations. Each name prefix comes as
        /// a block of sixteen entries, one per combination of the _CI/_CS, _AI/_AS, _KS and _WS
        /// suffixes, all sharing the prefix's LCID. Dictionary.Add throws on a repeated key, and
        /// because this runs from a static initializer, a duplicate would make the whole class fail
        /// to initialize.
        /// </summary>
        private static Dictionary<string, Collation> CreateLookup ()
		{
			// The constructor argument only presizes the dictionary; Add grows it when needed, so
			// adding or removing entries requires no change to this number.
			Dictionary<string, Collation> collations = new Dictionary<string, Collation>(832);

			// Option values follow one pattern in every block. Bit 1 appears exactly in _CI names,
			// bit 2 in _AI names, 65536 in names without _KS, and 131072 in names without _WS.
			// After the constructor's rewrite, this first value, 196611, becomes IgnoreCase |
			// IgnoreNonSpace | IgnoreKanaType | IgnoreWidth (27).
			collations.Add("Georgian_Modern_sort_CI_AI", new Collation(66615, 196611));
			// 65539 is 65536 + 3. The name has _WS, so bit 131072 is absent and IgnoreWidth is not
			// set; the stored result is IgnoreCase | IgnoreNonSpace | IgnoreKanaType (11).
			collations.Add("Georgian_Modern_sort_CI_AI_WS", new Collation(66615, 65539));
			// 131075 is 131072 + 3, for a name with _KS but without _WS, which gives IgnoreCase |
			// IgnoreNonSpace | IgnoreWidth (19).
			collations.Add("Georgian_Modern_sort_CI_AI_KS", new Collation(66615, 131075));
			// With both _KS and _WS present, no high bit is set, neither rewrite in the
			// constructor fires, and 3 is stored as IgnoreCase | IgnoreNonSpace.
			collations.Add("Georgian_Modern_sort_CI_AI_KS_WS", new Collation(66615, 3));
			collations.Add("Georgian_Modern_sort_CI_AS", new Collation(66615, 196609));
			collations.Add("Georgian_Modern_sort_CI_AS_WS", new Collation(66615, 65537));
			collations.Add("Georgian_Modern_sort_CI_AS_KS", new Collation(66615, 131073));
			collations.Add("Georgian_Modern_sort_CI_AS_KS_WS", new Collation(66615, 1));
			collations.Add("Georgian_Modern_sort_CS_AI", new Collation(66615, 196610));
			collations.Add("Georgian_Modern_sort_CS_AI_WS", new Collation(66615, 65538));
			collations.Add("Georgian_Modern_sort_CS_AI_KS", new Collation(66615, 131074));
			collations.Add("Georgian_Modern_sort_CS_AI_KS_WS", new Collation(66615, 2));
			collations.Add("Georgian_Modern_sort_CS_AS", new Collation(66615, 196608));
			collations.Add("Georgian_Modern_sort_CS_AS_WS", new Collation(66615, 65536));
			collations.Add("Georgian_Modern_sort_CS_AS_KS", new Collation(66615, 131072));
			// The fully sensitive variant passes 0, which the constructor stores as
			// CompareOptions.None, so every difference the culture's rules see affects the result.
			collations.Add("Georgian_Modern_sort_CS_AS_KS_WS", new Collation(66615, 0));
            // The Albanian block uses LCID 1052, written as 0x41c in the binary table. Like every
            // block after the first, it repeats the Georgian_Modern_sort option values in the same
            // order, so only the LCID changes comparison behavior between prefixes.
            collations.Add("Albanian_CI_AI", new Collation(1052, 196611));
            collations.Add("Albanian_CI_AI_WS", new Collation(1052, 65539));
            collations.Add("Albanian_CI_AI_KS", new Collation(1052, 131075));
            collations.Add("Albanian_CI_AI_KS_WS", new Collation(1052, 3));
            collations.Add("Albanian_CI_AS", new Collation(1052, 196609));
            collations.Add("Albanian_CI_AS_WS", new Collation(1052, 65537));
            collations.Add("Albanian_CI_AS_KS", new Collation(1052, 131073));
            collations.Add("Albanian_CI_AS_KS_WS", new Collation(1052, 1));
            collations.Add("Albanian_CS_AI", new Collation(1052, 196610));
            collations.Add("Albanian_CS_AI_WS", new Collation(1052, 65538));
            collations.Add("Albanian_CS_AI_KS", new Collation(1052, 131074));
            collations.Add("Albanian_CS_AI_KS_WS", new Collation(1052, 2));
            collations.Add("Albanian_CS_AS", new Collation(1052, 196608));
            collations.Add("Albanian_CS_AS_WS", new Collation(1052, 65536));
            collations.Add("Albanian_CS_AS_KS", new Collation(1052, 131072));
            collations.Add("Albanian_CS_AS_KS_WS", new Collation(1052, 0));
            // LCID 1025 (0x401 in s_Binary). Trace for Arabic_CI_AS_WS, 65537: only the 65536 bit
            // is high, so the constructor turns it into IgnoreKanaType, leaving IgnoreCase |
            // IgnoreKanaType (9).
            collations.Add("Arabic_CI_AI", new Collation(1025, 196611));
            collations.Add("Arabic_CI_AI_WS", new Collation(1025, 65539));
            collations.Add("Arabic_CI_AI_KS", new Collation(1025, 131075));
            collations.Add("Arabic_CI_AI_KS_WS", new Collation(1025, 3));
            collations.Add("Arabic_CI_AS", new Collation(1025, 196609));
            collations.Add("Arabic_CI_AS_WS", new Collation(1025, 65537));
            collations.Add("Arabic_CI_AS_KS", new Collation(1025, 131073));
            collations.Add("Arabic_CI_AS_KS_WS", new Collation(1025, 1));
            collations.Add("Arabic_CS_AI", new Collation(1025, 196610));
            collations.Add("Arabic_CS_AI_WS", new Collation(1025, 65538));
            collations.Add("Arabic_CS_AI_KS", new Collation(1025, 131074));
            collations.Add("Arabic_CS_AI_KS_WS", new Collation(1025, 2));
            collations.Add("Arabic_CS_AS", new Collation(1025, 196608));
            collations.Add("Arabic_CS_AS_WS", new Collation(1025, 65536));
            collations.Add("Arabic_CS_AS_KS", new Collation(1025, 131072));
            collations.Add("Arabic_CS_AS_KS_WS", new Collation(1025, 0));
            // LCID 2092, matching 0x82c in the binary table. The _CS_AI_WS entry, 65538, becomes
            // IgnoreNonSpace | IgnoreKanaType (10): case counts, while nonspacing marks such as
            // diacritics are ignored.
            collations.Add("Azeri_Cyrillic_90_CI_AI", new Collation(2092, 196611));
            collations.Add("Azeri_Cyrillic_90_CI_AI_WS", new Collation(2092, 65539));
            collations.Add("Azeri_Cyrillic_90_CI_AI_KS", new Collation(2092, 131075));
            collations.Add("Azeri_Cyrillic_90_CI_AI_KS_WS", new Collation(2092, 3));
            collations.Add("Azeri_Cyrillic_90_CI_AS", new Collation(2092, 196609));
            collations.Add("Azeri_Cyrillic_90_CI_AS_WS", new Collation(2092, 65537));
            collations.Add("Azeri_Cyrillic_90_CI_AS_KS", new Collation(2092, 131073));
            collations.Add("Azeri_Cyrillic_90_CI_AS_KS_WS", new Collation(2092, 1));
            collations.Add("Azeri_Cyrillic_90_CS_AI", new Collation(2092, 196610));
            collations.Add("Azeri_Cyrillic_90_CS_AI_WS", new Collation(2092, 65538));
            collations.Add("Azeri_Cyrillic_90_CS_AI_KS", new Collation(2092, 131074));
            collations.Add("Azeri_Cyrillic_90_CS_AI_KS_WS", new Collation(2092, 2));
            collations.Add("Azeri_Cyrillic_90_CS_AS", new Collation(2092, 196608));
            collations.Add("Azeri_Cyrillic_90_CS_AS_WS", new Collation(2092, 65536));
            collations.Add("Azeri_Cyrillic_90_CS_AS_KS", new Collation(2092, 131072));
            collations.Add("Azeri_Cyrillic_90_CS_AS_KS_WS", new Collation(2092, 0));
            // LCID 1068 (0x42c). The _CI_AS_KS entry, 131073, has bit 131072 rewritten to
            // IgnoreWidth, giving IgnoreCase | IgnoreWidth (17).
            collations.Add("Azeri_Latin_90_CI_AI", new Collation(1068, 196611));
            collations.Add("Azeri_Latin_90_CI_AI_WS", new Collation(1068, 65539));
            collations.Add("Azeri_Latin_90_CI_AI_KS", new Collation(1068, 131075));
            collations.Add("Azeri_Latin_90_CI_AI_KS_WS", new Collation(1068, 3));
            collations.Add("Azeri_Latin_90_CI_AS", new Collation(1068, 196609));
            collations.Add("Azeri_Latin_90_CI_AS_WS", new Collation(1068, 65537));
            collations.Add("Azeri_Latin_90_CI_AS_KS", new Collation(1068, 131073));
            collations.Add("Azeri_Latin_90_CI_AS_KS_WS", new Collation(1068, 1));
            collations.Add("Azeri_Latin_90_CS_AI", new Collation(1068, 196610));
            collations.Add("Azeri_Latin_90_CS_AI_WS", new Collation(1068, 65538));
            collations.Add("Azeri_Latin_90_CS_AI_KS", new Collation(1068, 131074));
            collations.Add("Azeri_Latin_90_CS_AI_KS_WS", new Collation(1068, 2));
            collations.Add("Azeri_Latin_90_CS_AS", new Collation(1068, 196608));
            collations.Add("Azeri_Latin_90_CS_AS_WS", new Collation(1068, 65536));
            collations.Add("Azeri_Latin_90_CS_AS_KS", new Collation(1068, 131072));
            collations.Add("Azeri_Latin_90_CS_AS_KS_WS", new Collation(1068, 0));
            // LCID 3076 (0xc04). The _CS_AI_KS entry, 131074, becomes IgnoreNonSpace | IgnoreWidth
            // (18).
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AI", new Collation(3076, 196611));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AI_WS", new Collation(3076, 65539));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AI_KS", new Collation(3076, 131075));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AI_KS_WS", new Collation(3076, 3));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AS", new Collation(3076, 196609));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AS_WS", new Collation(3076, 65537));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AS_KS", new Collation(3076, 131073));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CI_AS_KS_WS", new Collation(3076, 1));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AI", new Collation(3076, 196610));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AI_WS", new Collation(3076, 65538));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AI_KS", new Collation(3076, 131074));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AI_KS_WS", new Collation(3076, 2));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AS", new Collation(3076, 196608));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AS_WS", new Collation(3076, 65536));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AS_KS", new Collation(3076, 131072));
            collations.Add("Chinese_Hong_Kong_Stroke_90_CS_AS_KS_WS", new Collation(3076, 0));
            // Shares LCID 2052 and every option value with the Chinese_PRC_90 block below, so the
            // two prefixes compare identically. Both also map to 0x804 in the binary table.
            collations.Add("Chinese_PRC_CI_AI", new Collation(2052, 196611));
            collations.Add("Chinese_PRC_CI_AI_WS", new Collation(2052, 65539));
            collations.Add("Chinese_PRC_CI_AI_KS", new Collation(2052, 131075));
            collations.Add("Chinese_PRC_CI_AI_KS_WS", new Collation(2052, 3));
            collations.Add("Chinese_PRC_CI_AS", new Collation(2052, 196609));
            collations.Add("Chinese_PRC_CI_AS_WS", new Collation(2052, 65537));
            collations.Add("Chinese_PRC_CI_AS_KS", new Collation(2052, 131073));
            collations.Add("Chinese_PRC_CI_AS_KS_WS", new Collation(2052, 1));
            collations.Add("Chinese_PRC_CS_AI", new Collation(2052, 196610));
            collations.Add("Chinese_PRC_CS_AI_WS", new Collation(2052, 65538));
            collations.Add("Chinese_PRC_CS_AI_KS", new Collation(2052, 131074));
            collations.Add("Chinese_PRC_CS_AI_KS_WS", new Collation(2052, 2));
            collations.Add("Chinese_PRC_CS_AS", new Collation(2052, 196608));
            collations.Add("Chinese_PRC_CS_AS_WS", new Collation(2052, 65536));
            collations.Add("Chinese_PRC_CS_AS_KS", new Collation(2052, 131072));
            collations.Add("Chinese_PRC_CS_AS_KS_WS", new Collation(2052, 0));
            // Same values as the Chinese_PRC block, but these are separate Collation instances
            // under different keys. Compare caches by name, so switching between the two prefixes
            // still rebuilds the cached CompareInfo.
            collations.Add("Chinese_PRC_90_CI_AI", new Collation(2052, 196611));
            collations.Add("Chinese_PRC_90_CI_AI_WS", new Collation(2052, 65539));
            collations.Add("Chinese_PRC_90_CI_AI_KS", new Collation(2052, 131075));
            collations.Add("Chinese_PRC_90_CI_AI_KS_WS", new Collation(2052, 3));
            collations.Add("Chinese_PRC_90_CI_AS", new Collation(2052, 196609));
            collations.Add("Chinese_PRC_90_CI_AS_WS", new Collation(2052, 65537));
            collations.Add("Chinese_PRC_90_CI_AS_KS", new Collation(2052, 131073));
            collations.Add("Chinese_PRC_90_CI_AS_KS_WS", new Collation(2052, 1));
            collations.Add("Chinese_PRC_90_CS_AI", new Collation(2052, 196610));
            collations.Add("Chinese_PRC_90_CS_AI_WS", new Collation(2052, 65538));
            collations.Add("Chinese_PRC_90_CS_AI_KS", new Collation(2052, 131074));
            collations.Add("Chinese_PRC_90_CS_AI_KS_WS", new Collation(2052, 2));
            collations.Add("Chinese_PRC_90_CS_AS", new Collation(2052, 196608));
            collations.Add("Chinese_PRC_90_CS_AS_WS", new Collation(2052, 65536));
            collations.Add("Chinese_PRC_90_CS_AS_KS", new Collation(2052, 131072));
            collations.Add("Chinese_PRC_90_CS_AS_KS_WS", new Collation(2052, 0));
            // LCID 133124, which is 0x20804 in the binary table. It passes through the constructor
            // unchanged, because only the option argument is rewritten, and reaches
            // CompareInfo.GetCompareInfo as is.
            collations.Add("Chinese_PRC_Stroke_CI_AI", new Collation(133124, 196611));
            collations.Add("Chinese_PRC_Stroke_CI_AI_WS", new Collation(133124, 65539));
            collations.Add("Chinese_PRC_Stroke_CI_AI_KS", new Collation(133124, 131075));
            collations.Add("Chinese_PRC_Stroke_CI_AI_KS_WS", new Collation(133124, 3));
            collations.Add("Chinese_PRC_Stroke_CI_AS", new Collation(133124, 196609));
            collations.Add("Chinese_PRC_Stroke_CI_AS_WS", new Collation(133124, 65537));
            collations.Add("Chinese_PRC_Stroke_CI_AS_KS", new Collation(133124, 131073));
            collations.Add("Chinese_PRC_Stroke_CI_AS_KS_WS", new Collation(133124, 1));
            collations.Add("Chinese_PRC_Stroke_CS_AI", new Collation(133124, 196610));
            collations.Add("Chinese_PRC_Stroke_CS_AI_WS", new Collation(133124, 65538));
            collations.Add("Chinese_PRC_Stroke_CS_AI_KS", new Collation(133124, 131074));
            collations.Add("Chinese_PRC_Stroke_CS_AI_KS_WS", new Collation(133124, 2));
            collations.Add("Chinese_PRC_Stroke_CS_AS", new Collation(133124, 196608));
            collations.Add("Chinese_PRC_Stroke_CS_AS_WS", new Collation(133124, 65536));
            collations.Add("Chinese_PRC_Stroke_CS_AS_KS", new Collation(133124, 131072));
            collations.Add("Chinese_PRC_Stroke_CS_AS_KS_WS", new Collation(133124, 0));
            // Same LCID as the Chinese_PRC_Stroke block. The _CS_AS_WS entry, 65536, becomes
            // IgnoreKanaType alone (8).
            collations.Add("Chinese_PRC_Stroke_90_CI_AI", new Collation(133124, 196611));
            collations.Add("Chinese_PRC_Stroke_90_CI_AI_WS", new Collation(133124, 65539));
            collations.Add("Chinese_PRC_Stroke_90_CI_AI_KS", new Collation(133124, 131075));
            collations.Add("Chinese_PRC_Stroke_90_CI_AI_KS_WS", new Collation(133124, 3));
            collations.Add("Chinese_PRC_Stroke_90_CI_AS", new Collation(133124, 196609));
            collations.Add("Chinese_PRC_Stroke_90_CI_AS_WS", new Collation(133124, 65537));
            collations.Add("Chinese_PRC_Stroke_90_CI_AS_KS", new Collation(133124, 131073));
            collations.Add("Chinese_PRC_Stroke_90_CI_AS_KS_WS", new Collation(133124, 1));
            collations.Add("Chinese_PRC_Stroke_90_CS_AI", new Collation(133124, 196610));
            collations.Add("Chinese_PRC_Stroke_90_CS_AI_WS", new Collation(133124, 65538));
            collations.Add("Chinese_PRC_Stroke_90_CS_AI_KS", new Collation(133124, 131074));
            collations.Add("Chinese_PRC_Stroke_90_CS_AI_KS_WS", new Collation(133124, 2));
            collations.Add("Chinese_PRC_Stroke_90_CS_AS", new Collation(133124, 196608));
            collations.Add("Chinese_PRC_Stroke_90_CS_AS_WS", new Collation(133124, 65536));
            collations.Add("Chinese_PRC_Stroke_90_CS_AS_KS", new Collation(133124, 131072));
            collations.Add("Chinese_PRC_Stroke_90_CS_AS_KS_WS", new Collation(133124, 0));
            // LCID 197636 (0x30404 in s_Binary), shared with the Chinese_Taiwan_Bopomofo_90 block.
            // The _CI_AI_KS_WS entry, 3, needs no rewrite and stays IgnoreCase | IgnoreNonSpace.
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AI", new Collation(197636, 196611));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AI_WS", new Collation(197636, 65539));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AI_KS", new Collation(197636, 131075));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AI_KS_WS", new Collation(197636, 3));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AS", new Collation(197636, 196609));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AS_WS", new Collation(197636, 65537));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AS_KS", new Collation(197636, 131073));
            collations.Add("Chinese_Taiwan_Bopomofo_CI_AS_KS_WS", new Collation(197636, 1));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AI", new Collation(197636, 196610));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AI_WS", new Collation(197636, 65538));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AI_KS", new Collation(197636, 131074));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AI_KS_WS", new Collation(197636, 2));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AS", new Collation(197636, 196608));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AS_WS", new Collation(197636, 65536));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AS_KS", new Collation(197636, 131072));
            collations.Add("Chinese_Taiwan_Bopomofo_CS_AS_KS_WS", new Collation(197636, 0));
            // Identical LCID and options to the Chinese_Taiwan_Bopomofo block, so both prefixes
            // produce the same comparison results.
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AI", new Collation(197636, 196611));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AI_WS", new Collation(197636, 65539));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AI_KS", new Collation(197636, 131075));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AI_KS_WS", new Collation(197636, 3));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AS", new Collation(197636, 196609));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AS_WS", new Collation(197636, 65537));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AS_KS", new Collation(197636, 131073));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CI_AS_KS_WS", new Collation(197636, 1));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AI", new Collation(197636, 196610));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AI_WS", new Collation(197636, 65538));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AI_KS", new Collation(197636, 131074));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AI_KS_WS", new Collation(197636, 2));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AS", new Collation(197636, 196608));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AS_WS", new Collation(197636, 65536));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AS_KS", new Collation(197636, 131072));
            collations.Add("Chinese_Taiwan_Bopomofo_90_CS_AS_KS_WS", new Collation(197636, 0));
            // LCID 1028 (0x404), shared with Chinese_Taiwan_Stroke_90. The _CS_AS_KS entry,
            // 131072, becomes IgnoreWidth alone (16).
            collations.Add("Chinese_Taiwan_Stroke_CI_AI", new Collation(1028, 196611));
            collations.Add("Chinese_Taiwan_Stroke_CI_AI_WS", new Collation(1028, 65539));
            collations.Add("Chinese_Taiwan_Stroke_CI_AI_KS", new Collation(1028, 131075));
            collations.Add("Chinese_Taiwan_Stroke_CI_AI_KS_WS", new Collation(1028, 3));
            collations.Add("Chinese_Taiwan_Stroke_CI_AS", new Collation(1028, 196609));
            collations.Add("Chinese_Taiwan_Stroke_CI_AS_WS", new Collation(1028, 65537));
            collations.Add("Chinese_Taiwan_Stroke_CI_AS_KS", new Collation(1028, 131073));
            collations.Add("Chinese_Taiwan_Stroke_CI_AS_KS_WS", new Collation(1028, 1));
            collations.Add("Chinese_Taiwan_Stroke_CS_AI", new Collation(1028, 196610));
            collations.Add("Chinese_Taiwan_Stroke_CS_AI_WS", new Collation(1028, 65538));
            collations.Add("Chinese_Taiwan_Stroke_CS_AI_KS", new Collation(1028, 131074));
            collations.Add("Chinese_Taiwan_Stroke_CS_AI_KS_WS", new Collation(1028, 2));
            collations.Add("Chinese_Taiwan_Stroke_CS_AS", new Collation(1028, 196608));
            collations.Add("Chinese_Taiwan_Stroke_CS_AS_WS", new Collation(1028, 65536));
            collations.Add("Chinese_Taiwan_Stroke_CS_AS_KS", new Collation(1028, 131072));
            collations.Add("Chinese_Taiwan_Stroke_CS_AS_KS_WS", new Collation(1028, 0));
            // The same LCID and options as the Chinese_Taiwan_Stroke block.
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AI", new Collation(1028, 196611));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AI_WS", new Collation(1028, 65539));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AI_KS", new Collation(1028, 131075));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AI_KS_WS", new Collation(1028, 3));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AS", new Collation(1028, 196609));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AS_WS", new Collation(1028, 65537));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AS_KS", new Collation(1028, 131073));
            collations.Add("Chinese_Taiwan_Stroke_90_CI_AS_KS_WS", new Collation(1028, 1));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AI", new Collation(1028, 196610));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AI_WS", new Collation(1028, 65538));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AI_KS", new Collation(1028, 131074));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AI_KS_WS", new Collation(1028, 2));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AS", new Collation(1028, 196608));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AS_WS", new Collation(1028, 65536));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AS_KS", new Collation(1028, 131072));
            collations.Add("Chinese_Taiwan_Stroke_90_CS_AS_KS_WS", new Collation(1028, 0));
            // LCID 1050 (0x41a). The _CI_AS_KS_WS entry, 1, is stored as IgnoreCase only.
            collations.Add("Croatian_CI_AI", new Collation(1050, 196611));
            collations.Add("Croatian_CI_AI_WS", new Collation(1050, 65539));
            collations.Add("Croatian_CI_AI_KS", new Collation(1050, 131075));
            collations.Add("Croatian_CI_AI_KS_WS", new Collation(1050, 3));
            collations.Add("Croatian_CI_AS", new Collation(1050, 196609));
            collations.Add("Croatian_CI_AS_WS", new Collation(1050, 65537));
            collations.Add("Croatian_CI_AS_KS", new Collation(1050, 131073));
            collations.Add("Croatian_CI_AS_KS_WS", new Collation(1050, 1));
            collations.Add("Croatian_CS_AI", new Collation(1050, 196610));
            collations.Add("Croatian_CS_AI_WS", new Collation(1050, 65538));
            collations.Add("Croatian_CS_AI_KS", new Collation(1050, 131074));
            collations.Add("Croatian_CS_AI_KS_WS", new Collation(1050, 2));
            collations.Add("Croatian_CS_AS", new Collation(1050, 196608));
            collations.Add("Croatian_CS_AS_WS", new Collation(1050, 65536));
            collations.Add("Croatian_CS_AS_KS", new Collation(1050, 131072));
            collations.Add("Croatian_CS_AS_KS_WS", new Collation(1050, 0));
            // LCID 1049 (0x419). The _CS_AI_KS_WS entry, 2, is stored as IgnoreNonSpace only.
            collations.Add("Cyrillic_General_CI_AI", new Collation(1049, 196611));
            collations.Add("Cyrillic_General_CI_AI_WS", new Collation(1049, 65539));
            collations.Add("Cyrillic_General_CI_AI_KS", new Collation(1049, 131075));
            collations.Add("Cyrillic_General_CI_AI_KS_WS", new Collation(1049, 3));
            collations.Add("Cyrillic_General_CI_AS", new Collation(1049, 196609));
            collations.Add("Cyrillic_General_CI_AS_WS", new Collation(1049, 65537));
            collations.Add("Cyrillic_General_CI_AS_KS", new Collation(1049, 131073));
            collations.Add("Cyrillic_General_CI_AS_KS_WS", new Collation(1049, 1));
            collations.Add("Cyrillic_General_CS_AI", new Collation(1049, 196610));
            collations.Add("Cyrillic_General_CS_AI_WS", new Collation(1049, 65538));
            collations.Add("Cyrillic_General_CS_AI_KS", new Collation(1049, 131074));
            collations.Add("Cyrillic_General_CS_AI_KS_WS", new Collation(1049, 2));
            collations.Add("Cyrillic_General_CS_AS", new Collation(1049, 196608));
            collations.Add("Cyrillic_General_CS_AS_WS", new Collation(1049, 65536));
            collations.Add("Cyrillic_General_CS_AS_KS", new Collation(1049, 131072));
            collations.Add("Cyrillic_General_CS_AS_KS_WS", new Collation(1049, 0));
            // LCID 1029 (0x405). Trace for Czech_CS_AI, 196610: the first rewrite gives 65554 and
            // the second gives 26, which is IgnoreNonSpace | IgnoreKanaType | IgnoreWidth.
            collations.Add("Czech_CI_AI", new Collation(1029, 196611));
            collations.Add("Czech_CI_AI_WS", new Collation(1029, 65539));
            collations.Add("Czech_CI_AI_KS", new Collation(1029, 131075));
            collations.Add("Czech_CI_AI_KS_WS", new Collation(1029, 3));
            collations.Add("Czech_CI_AS", new Collation(1029, 196609));
            collations.Add("Czech_CI_AS_WS", new Collation(1029, 65537));
            collations.Add("Czech_CI_AS_KS", new Collation(1029, 131073));
            collations.Add("Czech_CI_AS_KS_WS", new Collation(1029, 1));
            collations.Add("Czech_CS_AI", new Collation(1029, 196610));
            collations.Add("Czech_CS_AI_WS", new Collation(1029, 65538));
            collations.Add("Czech_CS_AI_KS", new Collation(1029, 131074));
            collations.Add("Czech_CS_AI_KS_WS", new Collation(1029, 2));
            collations.Add("Czech_CS_AS", new Collation(1029, 196608));
            collations.Add("Czech_CS_AS_WS", new Collation(1029, 65536));
            collations.Add("Czech_CS_AS_KS", new Collation(1029, 131072));
            collations.Add("Czech_CS_AS_KS_WS", new Collation(1029, 0));
            // LCID 1030 (0x406). The _CI_AS entry, 196609, becomes IgnoreCase | IgnoreKanaType |
            // IgnoreWidth (25).
            collations.Add("Danish_Norwegian_CI_AI", new Collation(1030, 196611));
            collations.Add("Danish_Norwegian_CI_AI_WS", new Collation(1030, 65539));
            collations.Add("Danish_Norwegian_CI_AI_KS", new Collation(1030, 131075));
            collations.Add("Danish_Norwegian_CI_AI_KS_WS", new Collation(1030, 3));
            collations.Add("Danish_Norwegian_CI_AS", new Collation(1030, 196609));
            collations.Add("Danish_Norwegian_CI_AS_WS", new Collation(1030, 65537));
            collations.Add("Danish_Norwegian_CI_AS_KS", new Collation(1030, 131073));
            collations.Add("Danish_Norwegian_CI_AS_KS_WS", new Collation(1030, 1));
            collations.Add("Danish_Norwegian_CS_AI", new Collation(1030, 196610));
            collations.Add("Danish_Norwegian_CS_AI_WS", new Collation(1030, 65538));
            collations.Add("Danish_Norwegian_CS_AI_KS", new Collation(1030, 131074));
            collations.Add("Danish_Norwegian_CS_AI_KS_WS", new Collation(1030, 2));
            collations.Add("Danish_Norwegian_CS_AS", new Collation(1030, 196608));
            collations.Add("Danish_Norwegian_CS_AS_WS", new Collation(1030, 65536));
            collations.Add("Danish_Norwegian_CS_AS_KS", new Collation(1030, 131072));
            collations.Add("Danish_Norwegian_CS_AS_KS_WS", new Collation(1030, 0));
            // LCID 1125 (0x465). The _CS_AS entry, 196608, becomes IgnoreKanaType | IgnoreWidth
            // (24).
            collations.Add("Divehi_90_CI_AI", new Collation(1125, 196611));
            collations.Add("Divehi_90_CI_AI_WS", new Collation(1125, 65539));
            collations.Add("Divehi_90_CI_AI_KS", new Collation(1125, 131075));
            collations.Add("Divehi_90_CI_AI_KS_WS", new Collation(1125, 3));
            collations.Add("Divehi_90_CI_AS", new Collation(1125, 196609));
            collations.Add("Divehi_90_CI_AS_WS", new Collation(1125, 65537));
            collations.Add("Divehi_90_CI_AS_KS", new Collation(1125, 131073));
            collations.Add("Divehi_90_CI_AS_KS_WS", new Collation(1125, 1));
            collations.Add("Divehi_90_CS_AI", new Collation(1125, 196610));
            collations.Add("Divehi_90_CS_AI_WS", new Collation(1125, 65538));
            collations.Add("Divehi_90_CS_AI_KS", new Collation(1125, 131074));
            collations.Add("Divehi_90_CS_AI_KS_WS", new Collation(1125, 2));
            collations.Add("Divehi_90_CS_AS", new Collation(1125, 196608));
            collations.Add("Divehi_90_CS_AS_WS", new Collation(1125, 65536));
            collations.Add("Divehi_90_CS_AS_KS", new Collation(1125, 131072));
            collations.Add("Divehi_90_CS_AS_KS_WS", new Collation(1125, 0));
            // LCID 1061 (0x425). The _CI_AI_WS entry, 65539, becomes 11.
            collations.Add("Estonian_CI_AI", new Collation(1061, 196611));
            collations.Add("Estonian_CI_AI_WS", new Collation(1061, 65539));
            collations.Add("Estonian_CI_AI_KS", new Collation(1061, 131075));
            collations.Add("Estonian_CI_AI_KS_WS", new Collation(1061, 3));
            collations.Add("Estonian_CI_AS", new Collation(1061, 196609));
            collations.Add("Estonian_CI_AS_WS", new Collation(1061, 65537));
            collations.Add("Estonian_CI_AS_KS", new Collation(1061, 131073));
            collations.Add("Estonian_CI_AS_KS_WS", new Collation(1061, 1));
            collations.Add("Estonian_CS_AI", new Collation(1061, 196610));
            collations.Add("Estonian_CS_AI_WS", new Collation(1061, 65538));
            collations.Add("Estonian_CS_AI_KS", new Collation(1061, 131074));
            collations.Add("Estonian_CS_AI_KS_WS", new Collation(1061, 2));
            collations.Add("Estonian_CS_AS", new Collation(1061, 196608));
            collations.Add("Estonian_CS_AS_WS", new Collation(1061, 65536));
            collations.Add("Estonian_CS_AS_KS", new Collation(1061, 131072));
            collations.Add("Estonian_CS_AS_KS_WS", new Collation(1061, 0));
            // LCID 1035 (0x40b). The _CS_AI entry, 196610, becomes 26.
            collations.Add("Finnish_Swedish_CI_AI", new Collation(1035, 196611));
            collations.Add("Finnish_Swedish_CI_AI_WS", new Collation(1035, 65539));
            collations.Add("Finnish_Swedish_CI_AI_KS", new Collation(1035, 131075));
            collations.Add("Finnish_Swedish_CI_AI_KS_WS", new Collation(1035, 3));
            collations.Add("Finnish_Swedish_CI_AS", new Collation(1035, 196609));
            collations.Add("Finnish_Swedish_CI_AS_WS", new Collation(1035, 65537));
            collations.Add("Finnish_Swedish_CI_AS_KS", new Collation(1035, 131073));
            collations.Add("Finnish_Swedish_CI_AS_KS_WS", new Collation(1035, 1));
            collations.Add("Finnish_Swedish_CS_AI", new Collation(1035, 196610));
            collations.Add("Finnish_Swedish_CS_AI_WS", new Collation(1035, 65538));
            collations.Add("Finnish_Swedish_CS_AI_KS", new Collation(1035, 131074));
            collations.Add("Finnish_Swedish_CS_AI_KS_WS", new Collation(1035, 2));
            collations.Add("Finnish_Swedish_CS_AS", new Collation(1035, 196608));
            collations.Add("Finnish_Swedish_CS_AS_WS", new Collation(1035, 65536));
            collations.Add("Finnish_Swedish_CS_AS_KS", new Collation(1035, 131072));
            collations.Add("Finnish_Swedish_CS_AS_KS_WS", new Collation(1035, 0));
            // LCID 1036 (0x40c). The _CI_AS_KS_WS entry, 1, is stored as IgnoreCase.
            collations.Add("French_CI_AI", new Collation(1036, 196611));
            collations.Add("French_CI_AI_WS", new Collation(1036, 65539));
            collations.Add("French_CI_AI_KS", new Collation(1036, 131075));
            collations.Add("French_CI_AI_KS_WS", new Collation(1036, 3));
            collations.Add("French_CI_AS", new Collation(1036, 196609));
            collations.Add("French_CI_AS_WS", new Collation(1036, 65537));
            collations.Add("French_CI_AS_KS", new Collation(1036, 131073));
            collations.Add("French_CI_AS_KS_WS", new Collation(1036, 1));
            collations.Add("French_CS_AI", new Collation(1036, 196610));
            collations.Add("French_CS_AI_WS", new Collation(1036, 65538));
            collations.Add("French_CS_AI_KS", new Collation(1036, 131074));
            collations.Add("French_CS_AI_KS_WS", new Collation(1036, 2));
            collations.Add("French_CS_AS", new Collation(1036, 196608));
            collations.Add("French_CS_AS_WS", new Collation(1036, 65536));
            collations.Add("French_CS_AS_KS", new Collation(1036, 131072));
            collations.Add("French_CS_AS_KS_WS", new Collation(1036, 0));
            // Same LCID 66615 and options as the Georgian_Modern_sort block at the top. The keys
            // differ only in the case of "Sort", and because keys compare case-sensitively, both
            // spellings coexist without Add throwing. The binary table has only this capital-S
            // spelling.
            collations.Add("Georgian_Modern_Sort_CI_AI", new Collation(66615, 196611));
            collations.Add("Georgian_Modern_Sort_CI_AI_WS", new Collation(66615, 65539));
            collations.Add("Georgian_Modern_Sort_CI_AI_KS", new Collation(66615, 131075));
            collations.Add("Georgian_Modern_Sort_CI_AI_KS_WS", new Collation(66615, 3));
            collations.Add("Georgian_Modern_Sort_CI_AS", new Collation(66615, 196609));
            collations.Add("Georgian_Modern_Sort_CI_AS_WS", new Collation(66615, 65537));
            collations.Add("Georgian_Modern_Sort_CI_AS_KS", new Collation(66615, 131073));
            collations.Add("Georgian_Modern_Sort_CI_AS_KS_WS", new Collation(66615, 1));
            collations.Add("Georgian_Modern_Sort_CS_AI", new Collation(66615, 196610));
            collations.Add("Georgian_Modern_Sort_CS_AI_WS", new Collation(66615, 65538));
            collations.Add("Georgian_Modern_Sort_CS_AI_KS", new Collation(66615, 131074));
            collations.Add("Georgian_Modern_Sort_CS_AI_KS_WS", new Collation(66615, 2));
            collations.Add("Georgian_Modern_Sort_CS_AS", new Collation(66615, 196608));
            collations.Add("Georgian_Modern_Sort_CS_AS_WS", new Collation(66615, 65536));
            collations.Add("Georgian_Modern_Sort_CS_AS_KS", new Collation(66615, 131072));
            collations.Add("Georgian_Modern_Sort_CS_AS_KS_WS", new Collation(66615, 0));
            // LCID 66567, written as 0x10407 in the binary table. The _CS_AS_WS entry, 65536,
            // becomes IgnoreKanaType.
            collations.Add("German_PhoneBook_CI_AI", new Collation(66567, 196611));
            collations.Add("German_PhoneBook_CI_AI_WS", new Collation(66567, 65539));
            collations.Add("German_PhoneBook_CI_AI_KS", new Collation(66567, 131075));
            collations.Add("German_PhoneBook_CI_AI_KS_WS", new Collation(66567, 3));
            collations.Add("German_PhoneBook_CI_AS", new Collation(66567, 196609));
            collations.Add("German_PhoneBook_CI_AS_WS", new Collation(66567, 65537));
            collations.Add("German_PhoneBook_CI_AS_KS", new Collation(66567, 131073));
            collations.Add("German_PhoneBook_CI_AS_KS_WS", new Collation(66567, 1));
            collations.Add("German_PhoneBook_CS_AI", new Collation(66567, 196610));
            collations.Add("German_PhoneBook_CS_AI_WS", new Collation(66567, 65538));
            collations.Add("German_PhoneBook_CS_AI_KS", new Collation(66567, 131074));
            collations.Add("German_PhoneBook_CS_AI_KS_WS", new Collation(66567, 2));
            collations.Add("German_PhoneBook_CS_AS", new Collation(66567, 196608));
            collations.Add("German_PhoneBook_CS_AS_WS", new Collation(66567, 65536));
            collations.Add("German_PhoneBook_CS_AS_KS", new Collation(66567, 131072));
            collations.Add("German_PhoneBook_CS_AS_KS_WS", new Collation(66567, 0));
            // LCID 1032 (0x408). The _CI_AI_KS entry, 131075, becomes 19.
            collations.Add("Greek_CI_AI", new Collation(1032, 196611));
            collations.Add("Greek_CI_AI_WS", new Collation(1032, 65539));
            collations.Add("Greek_CI_AI_KS", new Collation(1032, 131075));
            collations.Add("Greek_CI_AI_KS_WS", new Collation(1032, 3));
            collations.Add("Greek_CI_AS", new Collation(1032, 196609));
            collations.Add("Greek_CI_AS_WS", new Collation(1032, 65537));
            collations.Add("Greek_CI_AS_KS", new Collation(1032, 131073));
            collations.Add("Greek_CI_AS_KS_WS", new Collation(1032, 1));
            collations.Add("Greek_CS_AI", new Collation(1032, 196610));
            collations.Add("Greek_CS_AI_WS", new Collation(1032, 65538));
            collations.Add("Greek_CS_AI_KS", new Collation(1032, 131074));
            collations.Add("Greek_CS_AI_KS_WS", new Collation(1032, 2));
            collations.Add("Greek_CS_AS", new Collation(1032, 196608));
            collations.Add("Greek_CS_AS_WS", new Collation(1032, 65536));
            collations.Add("Greek_CS_AS_KS", new Collation(1032, 131072));
            collations.Add("Greek_CS_AS_KS_WS", new Collation(1032, 0));
            // LCID 1037 (0x40d). The _CS_AI_KS_WS entry, 2, is stored as IgnoreNonSpace.
            collations.Add("Hebrew_CI_AI", new Collation(1037, 196611));
            collations.Add("Hebrew_CI_AI_WS", new Collation(1037, 65539));
            collations.Add("Hebrew_CI_AI_KS", new Collation(1037, 131075));
            collations.Add("Hebrew_CI_AI_KS_WS", new Collation(1037, 3));
            collations.Add("Hebrew_CI_AS", new Collation(1037, 196609));
            collations.Add("Hebrew_CI_AS_WS", new Collation(1037, 65537));
            collations.Add("Hebrew_CI_AS_KS", new Collation(1037, 131073));
            collations.Add("Hebrew_CI_AS_KS_WS", new Collation(1037, 1));
            collations.Add("Hebrew_CS_AI", new Collation(1037, 196610));
            collations.Add("Hebrew_CS_AI_WS", new Collation(1037, 65538));
            collations.Add("Hebrew_CS_AI_KS", new Collation(1037, 131074));
            collations.Add("Hebrew_CS_AI_KS_WS", new Collation(1037, 2));
            collations.Add("Hebrew_CS_AS", new Collation(1037, 196608));
            collations.Add("Hebrew_CS_AS_WS", new Collation(1037, 65536));
            collations.Add("Hebrew_CS_AS_KS", new Collation(1037, 131072));
            collations.Add("Hebrew_CS_AS_KS_WS", new Collation(1037, 0));
            // LCID 1038 (0x40e). This differs from Hungarian_Technical's 66574 below, so the two
            // prefixes get different CompareInfo objects.
            collations.Add("Hungarian_CI_AI", new Collation(1038, 196611));
            collations.Add("Hungarian_CI_AI_WS", new Collation(1038, 65539));
            collations.Add("Hungarian_CI_AI_KS", new Collation(1038, 131075));
            collations.Add("Hungarian_CI_AI_KS_WS", new Collation(1038, 3));
            collations.Add("Hungarian_CI_AS", new Collation(1038, 196609));
            collations.Add("Hungarian_CI_AS_WS", new Collation(1038, 65537));
            collations.Add("Hungarian_CI_AS_KS", new Collation(1038, 131073));
            collations.Add("Hungarian_CI_AS_KS_WS", new Collation(1038, 1));
            collations.Add("Hungarian_CS_AI", new Collation(1038, 196610));
            collations.Add("Hungarian_CS_AI_WS", new Collation(1038, 65538));
            collations.Add("Hungarian_CS_AI_KS", new Collation(1038, 131074));
            collations.Add("Hungarian_CS_AI_KS_WS", new Collation(1038, 2));
            collations.Add("Hungarian_CS_AS", new Collation(1038, 196608));
            collations.Add("Hungarian_CS_AS_WS", new Collation(1038, 65536));
            collations.Add("Hungarian_CS_AS_KS", new Collation(1038, 131072));
            collations.Add("Hungarian_CS_AS_KS_WS", new Collation(1038, 0));
            // LCID 66574 (0x1040e), distinct from plain Hungarian. The _CI_AS_WS entry, 65537,
            // becomes 9.
            collations.Add("Hungarian_Technical_CI_AI", new Collation(66574, 196611));
            collations.Add("Hungarian_Technical_CI_AI_WS", new Collation(66574, 65539));
            collations.Add("Hungarian_Technical_CI_AI_KS", new Collation(66574, 131075));
            collations.Add("Hungarian_Technical_CI_AI_KS_WS", new Collation(66574, 3));
            collations.Add("Hungarian_Technical_CI_AS", new Collation(66574, 196609));
            collations.Add("Hungarian_Technical_CI_AS_WS", new Collation(66574, 65537));
            collations.Add("Hungarian_Technical_CI_AS_KS", new Collation(66574, 131073));
            collations.Add("Hungarian_Technical_CI_AS_KS_WS", new Collation(66574, 1));
            collations.Add("Hungarian_Technical_CS_AI", new Collation(66574, 196610));
            collations.Add("Hungarian_Technical_CS_AI_WS", new Collation(66574, 65538));
            collations.Add("Hungarian_Technical_CS_AI_KS", new Collation(66574, 131074));
            collations.Add("Hungarian_Technical_CS_AI_KS_WS", new Collation(66574, 2));
            collations.Add("Hungarian_Technical_CS_AS", new Collation(66574, 196608));
            collations.Add("Hungarian_Technical_CS_AS_WS", new Collation(66574, 65536));
            collations.Add("Hungarian_Technical_CS_AS_KS", new Collation(66574, 131072));
            collations.Add("Hungarian_Technical_CS_AS_KS_WS", new Collation(66574, 0));
            // LCID 1039 (0x40f). The _CS_AS_KS entry, 131072, becomes IgnoreWidth.
            collations.Add("Icelandic_CI_AI", new Collation(1039, 196611));
            collations.Add("Icelandic_CI_AI_WS", new Collation(1039, 65539));
            collations.Add("Icelandic_CI_AI_KS", new Collation(1039, 131075));
            collations.Add("Icelandic_CI_AI_KS_WS", new Collation(1039, 3));
            collations.Add("Icelandic_CI_AS", new Collation(1039, 196609));
            collations.Add("Icelandic_CI_AS_WS", new Collation(1039, 65537));
            collations.Add("Icelandic_CI_AS_KS", new Collation(1039, 131073));
            collations.Add("Icelandic_CI_AS_KS_WS", new Collation(1039, 1));
            collations.Add("Icelandic_CS_AI", new Collation(1039, 196610));
            collations.Add("Icelandic_CS_AI_WS", new Collation(1039, 65538));
            collations.Add("Icelandic_CS_AI_KS", new Collation(1039, 131074));
            collations.Add("Icelandic_CS_AI_KS_WS", new Collation(1039, 2));
            collations.Add("Icelandic_CS_AS", new Collation(1039, 196608));
            collations.Add("Icelandic_CS_AS_WS", new Collation(1039, 65536));
            collations.Add("Icelandic_CS_AS_KS", new Collation(1039, 131072));
            collations.Add("Icelandic_CS_AS_KS_WS", new Collation(1039, 0));
            // LCID 1081 (0x439). The _CS_AI_WS entry, 65538, becomes 10.
            collations.Add("Indic_General_90_CI_AI", new Collation(1081, 196611));
            collations.Add("Indic_General_90_CI_AI_WS", new Collation(1081, 65539));
            collations.Add("Indic_General_90_CI_AI_KS", new Collation(1081, 131075));
            collations.Add("Indic_General_90_CI_AI_KS_WS", new Collation(1081, 3));
            collations.Add("Indic_General_90_CI_AS", new Collation(1081, 196609));
            collations.Add("Indic_General_90_CI_AS_WS", new Collation(1081, 65537));
            collations.Add("Indic_General_90_CI_AS_KS", new Collation(1081, 131073));
            collations.Add("Indic_General_90_CI_AS_KS_WS", new Collation(1081, 1));
            collations.Add("Indic_General_90_CS_AI", new Collation(1081, 196610));
            collations.Add("Indic_General_90_CS_AI_WS", new Collation(1081, 65538));
            collations.Add("Indic_General_90_CS_AI_KS", new Collation(1081, 131074));
            collations.Add("Indic_General_90_CS_AI_KS_WS", new Collation(1081, 2));
            collations.Add("Indic_General_90_CS_AS", new Collation(1081, 196608));
            collations.Add("Indic_General_90_CS_AS_WS", new Collation(1081, 65536));
            collations.Add("Indic_General_90_CS_AS_KS", new Collation(1081, 131072));
            collations.Add("Indic_General_90_CS_AS_KS_WS", new Collation(1081, 0));
            // LCID 1041, shared with the Japanese_90 and Japanese_Unicode blocks, whose options
            // are identical, so all three prefixes compare alike. Names without _KS get
            // IgnoreKanaType; names with _KS don't.
            collations.Add("Japanese_CI_AI", new Collation(1041, 196611));
            collations.Add("Japanese_CI_AI_WS", new Collation(1041, 65539));
            collations.Add("Japanese_CI_AI_KS", new Collation(1041, 131075));
            collations.Add("Japanese_CI_AI_KS_WS", new Collation(1041, 3));
            collations.Add("Japanese_CI_AS", new Collation(1041, 196609));
            collations.Add("Japanese_CI_AS_WS", new Collation(1041, 65537));
            collations.Add("Japanese_CI_AS_KS", new Collation(1041, 131073));
            collations.Add("Japanese_CI_AS_KS_WS", new Collation(1041, 1));
            collations.Add("Japanese_CS_AI", new Collation(1041, 196610));
            collations.Add("Japanese_CS_AI_WS", new Collation(1041, 65538));
            collations.Add("Japanese_CS_AI_KS", new Collation(1041, 131074));
            collations.Add("Japanese_CS_AI_KS_WS", new Collation(1041, 2));
            collations.Add("Japanese_CS_AS", new Collation(1041, 196608));
            collations.Add("Japanese_CS_AS_WS", new Collation(1041, 65536));
            collations.Add("Japanese_CS_AS_KS", new Collation(1041, 131072));
            collations.Add("Japanese_CS_AS_KS_WS", new Collation(1041, 0));
            // The same LCID and options as the Japanese block.
            collations.Add("Japanese_90_CI_AI", new Collation(1041, 196611));
            collations.Add("Japanese_90_CI_AI_WS", new Collation(1041, 65539));
            collations.Add("Japanese_90_CI_AI_KS", new Collation(1041, 131075));
            collations.Add("Japanese_90_CI_AI_KS_WS", new Collation(1041, 3));
            collations.Add("Japanese_90_CI_AS", new Collation(1041, 196609));
            collations.Add("Japanese_90_CI_AS_WS", new Collation(1041, 65537));
            collations.Add("Japanese_90_CI_AS_KS", new Collation(1041, 131073));
            collations.Add("Japanese_90_CI_AS_KS_WS", new Collation(1041, 1));
            collations.Add("Japanese_90_CS_AI", new Collation(1041, 196610));
            collations.Add("Japanese_90_CS_AI_WS", new Collation(1041, 65538));
            collations.Add("Japanese_90_CS_AI_KS", new Collation(1041, 131074));
            collations.Add("Japanese_90_CS_AI_KS_WS", new Collation(1041, 2));
            collations.Add("Japanese_90_CS_AS", new Collation(1041, 196608));
            collations.Add("Japanese_90_CS_AS_WS", new Collation(1041, 65536));
            collations.Add("Japanese_90_CS_AS_KS", new Collation(1041, 131072));
            collations.Add("Japanese_90_CS_AS_KS_WS", new Collation(1041, 0));
            // The same LCID and options as the Japanese block. Japanese_Unicode_BIN and _BIN2
            // likewise share 0x411 in the binary table.
            collations.Add("Japanese_Unicode_CI_AI", new Collation(1041, 196611));
            collations.Add("Japanese_Unicode_CI_AI_WS", new Collation(1041, 65539));
            collations.Add("Japanese_Unicode_CI_AI_KS", new Collation(1041, 131075));
            collations.Add("Japanese_Unicode_CI_AI_KS_WS", new Collation(1041, 3));
            collations.Add("Japanese_Unicode_CI_AS", new Collation(1041, 196609));
            collations.Add("Japanese_Unicode_CI_AS_WS", new Collation(1041, 65537));
            collations.Add("Japanese_Unicode_CI_AS_KS", new Collation(1041, 131073));
            collations.Add("Japanese_Unicode_CI_AS_KS_WS", new Collation(1041, 1));
            collations.Add("Japanese_Unicode_CS_AI", new Collation(1041, 196610));
            collations.Add("Japanese_Unicode_CS_AI_WS", new Collation(1041, 65538));
            collations.Add("Japanese_Unicode_CS_AI_KS", new Collation(1041, 131074));
            collations.Add("Japanese_Unicode_CS_AI_KS_WS", new Collation(1041, 2));
            collations.Add("Japanese_Unicode_CS_AS", new Collation(1041, 196608));
            collations.Add("Japanese_Unicode_CS_AS_WS", new Collation(1041, 65536));
            collations.Add("Japanese_Unicode_CS_AS_KS", new Collation(1041, 131072));
            collations.Add("Japanese_Unicode_CS_AS_KS_WS", new Collation(1041, 0));
            // LCID 1087 (0x43f). The _CI_AS_KS entry, 131073, becomes 17.
            collations.Add("Kazakh_90_CI_AI", new Collation(1087, 196611));
            collations.Add("Kazakh_90_CI_AI_WS", new Collation(1087, 65539));
            collations.Add("Kazakh_90_CI_AI_KS", new Collation(1087, 131075));
            collations.Add("Kazakh_90_CI_AI_KS_WS", new Collation(1087, 3));
            collations.Add("Kazakh_90_CI_AS", new Collation(1087, 196609));
            collations.Add("Kazakh_90_CI_AS_WS", new Collation(1087, 65537));
            collations.Add("Kazakh_90_CI_AS_KS", new Collation(1087, 131073));
            collations.Add("Kazakh_90_CI_AS_KS_WS", new Collation(1087, 1));
            collations.Add("Kazakh_90_CS_AI", new Collation(1087, 196610));
            collations.Add("Kazakh_90_CS_AI_WS", new Collation(1087, 65538));
            collations.Add("Kazakh_90_CS_AI_KS", new Collation(1087, 131074));
            collations.Add("Kazakh_90_CS_AI_KS_WS", new Collation(1087, 2));
            collations.Add("Kazakh_90_CS_AS", new Collation(1087, 196608));
            collations.Add("Kazakh_90_CS_AS_WS", new Collation(1087, 65536));
            collations.Add("Kazakh_90_CS_AS_KS", new Collation(1087, 131072));
            collations.Add("Kazakh_90_CS_AS_KS_WS", new Collation(1087, 0));
            // LCID 1042, shared with the Korean_Wansung block, whose options are identical.
            collations.Add("Korean_90_CI_AI", new Collation(1042, 196611));
            collations.Add("Korean_90_CI_AI_WS", new Collation(1042, 65539));
            collations.Add("Korean_90_CI_AI_KS", new Collation(1042, 131075));
            collations.Add("Korean_90_CI_AI_KS_WS", new Collation(1042, 3));
            collations.Add("Korean_90_CI_AS", new Collation(1042, 196609));
            collations.Add("Korean_90_CI_AS_WS", new Collation(1042, 65537));
            collations.Add("Korean_90_CI_AS_KS", new Collation(1042, 131073));
            collations.Add("Korean_90_CI_AS_KS_WS", new Collation(1042, 1));
            collations.Add("Korean_90_CS_AI", new Collation(1042, 196610));
            collations.Add("Korean_90_CS_AI_WS", new Collation(1042, 65538));
            collations.Add("Korean_90_CS_AI_KS", new Collation(1042, 131074));
            collations.Add("Korean_90_CS_AI_KS_WS", new Collation(1042, 2));
            collations.Add("Korean_90_CS_AS", new Collation(1042, 196608));
            collations.Add("Korean_90_CS_AS_WS", new Collation(1042, 65536));
            collations.Add("Korean_90_CS_AS_KS", new Collation(1042, 131072));
            collations.Add("Korean_90_CS_AS_KS_WS", new Collation(1042, 0));
            // The same LCID and options as the Korean_90 block.
            collations.Add("Korean_Wansung_CI_AI", new Collation(1042, 196611));
            collations.Add("Korean_Wansung_CI_AI_WS", new Collation(1042, 65539));
            collations.Add("Korean_Wansung_CI_AI_KS", new Collation(1042, 131075));
            collations.Add("Korean_Wansung_CI_AI_KS_WS", new Collation(1042, 3));
            collations.Add("Korean_Wansung_CI_AS", new Collation(1042, 196609));
            collations.Add("Korean_Wansung_CI_AS_WS", new Collation(1042, 65537));
            collations.Add("Korean_Wansung_CI_AS_KS", new Collation(1042, 131073));
            collations.Add("Korean_Wansung_CI_AS_KS_WS", new Collation(1042, 1));
            collations.Add("Korean_Wansung_CS_AI", new Collation(1042, 196610));
            collations.Add("Korean_Wansung_CS_AI_WS", new Collation(1042, 65538));
            collations.Add("Korean_Wansung_CS_AI_KS", new Collation(1042, 131074));
            collations.Add("Korean_Wansung_CS_AI_KS_WS", new Collation(1042, 2));
            collations.Add("Korean_Wansung_CS_AS", new Collation(1042, 196608));
            collations.Add("Korean_Wansung_CS_AS_WS", new Collation(1042, 65536));
            collations.Add("Korean_Wansung_CS_AS_KS", new Collation(1042, 131072));
            collations.Add("Korean_Wansung_CS_AS_KS_WS", new Collation(1042, 0));
            // LCID 1033, the same value as 0x409, which m_LatinCompareInfo takes from the
            // Latin1_General_BIN entry. That CompareInfo is only ever used with Ordinal, though,
            // while these entries drive culture-sensitive comparison.
            collations.Add("Latin1_General_CI_AI", new Collation(1033, 196611));
            collations.Add("Latin1_General_CI_AI_WS", new Collation(1033, 65539));
            collations.Add("Latin1_General_CI_AI_KS", new Collation(1033, 131075));
            collations.Add("Latin1_General_CI_AI_KS_WS", new Collation(1033, 3));
            collations.Add("Latin1_General_CI_AS", new Collation(1033, 196609));
            collations.Add("Latin1_General_CI_AS_WS", new Collation(1033, 65537));
            collations.Add("Latin1_General_CI_AS_KS", new Collation(1033, 131073));
            collations.Add("Latin1_General_CI_AS_KS_WS", new Collation(1033, 1));
            collations.Add("Latin1_General_CS_AI", new Collation(1033, 196610));
            collations.Add("Latin1_General_CS_AI_WS", new Collation(1033, 65538));
            collations.Add("Latin1_General_CS_AI_KS", new Collation(1033, 131074));
            collations.Add("Latin1_General_CS_AI_KS_WS", new Collation(1033, 2));
            collations.Add("Latin1_General_CS_AS", new Collation(1033, 196608));
            collations.Add("Latin1_General_CS_AS_WS", new Collation(1033, 65536));
            collations.Add("Latin1_General_CS_AS_KS", new Collation(1033, 131072));
            collations.Add("Latin1_General_CS_AS_KS_WS", new Collation(1033, 0));
            // LCID 1062 (0x426). The _CS_AI_KS entry, 131074, becomes 18.
            collations.Add("Latvian_CI_AI", new Collation(1062, 196611));
            collations.Add("Latvian_CI_AI_WS", new Collation(1062, 65539));
            collations.Add("Latvian_CI_AI_KS", new Collation(1062, 131075));
            collations.Add("Latvian_CI_AI_KS_WS", new Collation(1062, 3));
            collations.Add("Latvian_CI_AS", new Collation(1062, 196609));
            collations.Add("Latvian_CI_AS_WS", new Collation(1062, 65537));
            collations.Add("Latvian_CI_AS_KS", new Collation(1062, 131073));
            collations.Add("Latvian_CI_AS_KS_WS", new Collation(1062, 1));
            collations.Add("Latvian_CS_AI", new Collation(1062, 196610));
            collations.Add("Latvian_CS_AI_WS", new Collation(1062, 65538));
            collations.Add("Latvian_CS_AI_KS", new Collation(1062, 131074));
            collations.Add("Latvian_CS_AI_KS_WS", new Collation(1062, 2));
            collations.Add("Latvian_CS_AS", new Collation(1062, 196608));
            collations.Add("Latvian_CS_AS_WS", new Collation(1062, 65536));
            collations.Add("Latvian_CS_AS_KS", new Collation(1062, 131072));
            collations.Add("Latvian_CS_AS_KS_WS", new Collation(1062, 0));
            // LCID 1063 (0x427). The _CI_AI entry, 196611, becomes 27.
            collations.Add("Lithuanian_CI_AI", new Collation(1063, 196611));
            collations.Add("Lithuanian_CI_AI_WS", new Collation(1063, 65539));
            collations.Add("Lithuanian_CI_AI_KS", new Collation(1063, 131075));
            collations.Add("Lithuanian_CI_AI_KS_WS", new Collation(1063, 3));
            collations.Add("Lithuanian_CI_AS", new Collation(1063, 196609));
            collations.Add("Lithuanian_CI_AS_WS", new Collation(1063, 65537));
            collations.Add("Lithuanian_CI_AS_KS", new Collation(1063, 131073));
            collations.Add("Lithuanian_CI_AS_KS_WS", new Collation(1063, 1));
            collations.Add("Lithuanian_CS_AI", new Collation(1063, 196610));
            collations.Add("Lithuanian_CS_AI_WS", new Collation(1063, 65538));
            collations.Add("Lithuanian_CS_AI_KS", new Collation(1063, 131074));
            collations.Add("Lithuanian_CS_AI_KS_WS", new Collation(1063, 2));
            collations.Add("Lithuanian_CS_AS", new Collation(1063, 196608));
            collations.Add("Lithuanian_CS_AS_WS", new Collation(1063, 65536));
            collations.Add("Lithuanian_CS_AS_KS", new Collation(1063, 131072));
            collations.Add("Lithuanian_CS_AS_KS_WS", new Collation(1063, 0));
            // LCID 1071 (0x42f). The _CS_AS_KS_WS entry, 0, becomes None.
            collations.Add("Macedonian_FYROM_90_CI_AI", new Collation(1071, 196611));
            collations.Add("Macedonian_FYROM_90_CI_AI_WS", new Collation(1071, 65539));
            collations.Add("Macedonian_FYROM_90_CI_AI_KS", new Collation(1071, 131075));
            collations.Add("Macedonian_FYROM_90_CI_AI_KS_WS", new Collation(1071, 3));
            collations.Add("Macedonian_FYROM_90_CI_AS", new Collation(1071, 196609));
            collations.Add("Macedonian_FYROM_90_CI_AS_WS", new Collation(1071, 65537));
            collations.Add("Macedonian_FYROM_90_CI_AS_KS", new Collation(1071, 131073));
            collations.Add("Macedonian_FYROM_90_CI_AS_KS_WS", new Collation(1071, 1));
            collations.Add("Macedonian_FYROM_90_CS_AI", new Collation(1071, 196610));
            collations.Add("Macedonian_FYROM_90_CS_AI_WS", new Collation(1071, 65538));
            collations.Add("Macedonian_FYROM_90_CS_AI_KS", new Collation(1071, 131074));
            collations.Add("Macedonian_FYROM_90_CS_AI_KS_WS", new Collation(1071, 2));
            collations.Add("Macedonian_FYROM_90_CS_AS", new Collation(1071, 196608));
            collations.Add("Macedonian_FYROM_90_CS_AS_WS", new Collation(1071, 65536));
            collations.Add("Macedonian_FYROM_90_CS_AS_KS", new Collation(1071, 131072));
            collations.Add("Macedonian_FYROM_90_CS_AS_KS_WS", new Collation(1071, 0));
            // LCID 3082 (0xc0a). This differs from Traditional_Spanish's 1034, so the two Spanish
            // prefixes get separate CompareInfo objects.
            collations.Add("Modern_Spanish_CI_AI", new Collation(3082, 196611));
            collations.Add("Modern_Spanish_CI_AI_WS", new Collation(3082, 65539));
            collations.Add("Modern_Spanish_CI_AI_KS", new Collation(3082, 131075));
            collations.Add("Modern_Spanish_CI_AI_KS_WS", new Collation(3082, 3));
            collations.Add("Modern_Spanish_CI_AS", new Collation(3082, 196609));
            collations.Add("Modern_Spanish_CI_AS_WS", new Collation(3082, 65537));
            collations.Add("Modern_Spanish_CI_AS_KS", new Collation(3082, 131073));
            collations.Add("Modern_Spanish_CI_AS_KS_WS", new Collation(3082, 1));
            collations.Add("Modern_Spanish_CS_AI", new Collation(3082, 196610));
            collations.Add("Modern_Spanish_CS_AI_WS", new Collation(3082, 65538));
            collations.Add("Modern_Spanish_CS_AI_KS", new Collation(3082, 131074));
            collations.Add("Modern_Spanish_CS_AI_KS_WS", new Collation(3082, 2));
            collations.Add("Modern_Spanish_CS_AS", new Collation(3082, 196608));
            collations.Add("Modern_Spanish_CS_AS_WS", new Collation(3082, 65536));
            collations.Add("Modern_Spanish_CS_AS_KS", new Collation(3082, 131072));
            collations.Add("Modern_Spanish_CS_AS_KS_WS", new Collation(3082, 0));
            // LCID 1045 (0x415). The _CI_AS entry, 196609, becomes 25.
            collations.Add("Polish_CI_AI", new Collation(1045, 196611));
            collations.Add("Polish_CI_AI_WS", new Collation(1045, 65539));
            collations.Add("Polish_CI_AI_KS", new Collation(1045, 131075));
            collations.Add("Polish_CI_AI_KS_WS", new Collation(1045, 3));
            collations.Add("Polish_CI_AS", new Collation(1045, 196609));
            collations.Add("Polish_CI_AS_WS", new Collation(1045, 65537));
            collations.Add("Polish_CI_AS_KS", new Collation(1045, 131073));
            collations.Add("Polish_CI_AS_KS_WS", new Collation(1045, 1));
            collations.Add("Polish_CS_AI", new Collation(1045, 196610));
            collations.Add("Polish_CS_AI_WS", new Collation(1045, 65538));
            collations.Add("Polish_CS_AI_KS", new Collation(1045, 131074));
            collations.Add("Polish_CS_AI_KS_WS", new Collation(1045, 2));
            collations.Add("Polish_CS_AS", new Collation(1045, 196608));
            collations.Add("Polish_CS_AS_WS", new Collation(1045, 65536));
            collations.Add("Polish_CS_AS_KS", new Collation(1045, 131072));
            collations.Add("Polish_CS_AS_KS_WS", new Collation(1045, 0));
            // LCID 1048 (0x418). The _CS_AS entry, 196608, becomes 24.
            collations.Add("Romanian_CI_AI", new Collation(1048, 196611));
            collations.Add("Romanian_CI_AI_WS", new Collation(1048, 65539));
            collations.Add("Romanian_CI_AI_KS", new Collation(1048, 131075));
            collations.Add("Romanian_CI_AI_KS_WS", new Collation(1048, 3));
            collations.Add("Romanian_CI_AS", new Collation(1048, 196609));
            collations.Add("Romanian_CI_AS_WS", new Collation(1048, 65537));
            collations.Add("Romanian_CI_AS_KS", new Collation(1048, 131073));
            collations.Add("Romanian_CI_AS_KS_WS", new Collation(1048, 1));
            collations.Add("Romanian_CS_AI", new Collation(1048, 196610));
            collations.Add("Romanian_CS_AI_WS", new Collation(1048, 65538));
            collations.Add("Romanian_CS_AI_KS", new Collation(1048, 131074));
            collations.Add("Romanian_CS_AI_KS_WS", new Collation(1048, 2));
            collations.Add("Romanian_CS_AS", new Collation(1048, 196608));
            collations.Add("Romanian_CS_AS_WS", new Collation(1048, 65536));
            collations.Add("Romanian_CS_AS_KS", new Collation(1048, 131072));
            collations.Add("Romanian_CS_AS_KS_WS", new Collation(1048, 0));
            // LCID 1051 (0x41b). The _CI_AI_KS_WS entry, 3, stays unchanged.
            collations.Add("Slovak_CI_AI", new Collation(1051, 196611));
            collations.Add("Slovak_CI_AI_WS", new Collation(1051, 65539));
            collations.Add("Slovak_CI_AI_KS", new Collation(1051, 131075));
            collations.Add("Slovak_CI_AI_KS_WS", new Collation(1051, 3));
            collations.Add("Slovak_CI_AS", new Collation(1051, 196609));
            collations.Add("Slovak_CI_AS_WS", new Collation(1051, 65537));
            collations.Add("Slovak_CI_AS_KS", new Collation(1051, 131073));
            collations.Add("Slovak_CI_AS_KS_WS", new Collation(1051, 1));
            collations.Add("Slovak_CS_AI", new Collation(1051, 196610));
            collations.Add("Slovak_CS_AI_WS", new Collation(1051, 65538));
            collations.Add("Slovak_CS_AI_KS", new Collation(1051, 131074));
            collations.Add("Slovak_CS_AI_KS_WS", new Collation(1051, 2));
            collations.Add("Slovak_CS_AS", new Collation(1051, 196608));
            collations.Add("Slovak_CS_AS_WS", new Collation(1051, 65536));
            collations.Add("Slovak_CS_AS_KS", new Collation(1051, 131072));
            collations.Add("Slovak_CS_AS_KS_WS", new Collation(1051, 0));
            // LCID 1060 (0x424). The _CS_AI_WS entry, 65538, becomes 10.
            collations.Add("Slovenian_CI_AI", new Collation(1060, 196611));
            collations.Add("Slovenian_CI_AI_WS", new Collation(1060, 65539));
            collations.Add("Slovenian_CI_AI_KS", new Collation(1060, 131075));
            collations.Add("Slovenian_CI_AI_KS_WS", new Collation(1060, 3));
            collations.Add("Slovenian_CI_AS", new Collation(1060, 196609));
            collations.Add("Slovenian_CI_AS_WS", new Collation(1060, 65537));
            collations.Add("Slovenian_CI_AS_KS", new Collation(1060, 131073));
            collations.Add("Slovenian_CI_AS_KS_WS", new Collation(1060, 1));
            collations.Add("Slovenian_CS_AI", new Collation(1060, 196610));
            collations.Add("Slovenian_CS_AI_WS", new Collation(1060, 65538));
            collations.Add("Slovenian_CS_AI_KS", new Collation(1060, 131074));
            collations.Add("Slovenian_CS_AI_KS_WS", new Collation(1060, 2));
            collations.Add("Slovenian_CS_AS", new Collation(1060, 196608));
            collations.Add("Slovenian_CS_AS_WS", new Collation(1060, 65536));
            collations.Add("Slovenian_CS_AS_KS", new Collation(1060, 131072));
            collations.Add("Slovenian_CS_AS_KS_WS", new Collation(1060, 0));
            // LCID 1114 (0x45a). The _CI_AS_KS_WS entry, 1, becomes IgnoreCase.
            collations.Add("Syriac_90_CI_AI", new Collation(1114, 196611));
            collations.Add("Syriac_90_CI_AI_WS", new Collation(1114, 65539));
            collations.Add("Syriac_90_CI_AI_KS", new Collation(1114, 131075));
            collations.Add("Syriac_90_CI_AI_KS_WS", new Collation(1114, 3));
            collations.Add("Syriac_90_CI_AS", new Collation(1114, 196609));
            collations.Add("Syriac_90_CI_AS_WS", new Collation(1114, 65537));
            collations.Add("Syriac_90_CI_AS_KS", new Collation(1114, 131073));
            collations.Add("Syriac_90_CI_AS_KS_WS", new Collation(1114, 1));
            collations.Add("Syriac_90_CS_AI", new Collation(1114, 196610));
            collations.Add("Syriac_90_CS_AI_WS", new Collation(1114, 65538));
            collations.Add("Syriac_90_CS_AI_KS", new Collation(1114, 131074));
            collations.Add("Syriac_90_CS_AI_KS_WS", new Collation(1114, 2));
            collations.Add("Syriac_90_CS_AS", new Collation(1114, 196608));
            collations.Add("Syriac_90_CS_AS_WS", new Collation(1114, 65536));
            collations.Add("Syriac_90_CS_AS_KS", new Collation(1114, 131072));
            collations.Add("Syriac_90_CS_AS_KS_WS", new Collation(1114, 0));
            // LCID 1092 (0x444). The _CS_AS_WS entry, 65536, becomes IgnoreKanaType.
            collations.Add("Tatar_90_CI_AI", new Collation(1092, 196611));
            collations.Add("Tatar_90_CI_AI_WS", new Collation(1092, 65539));
            collations.Add("Tatar_90_CI_AI_KS", new Collation(1092, 131075));
            collations.Add("Tatar_90_CI_AI_KS_WS", new Collation(1092, 3));
            collations.Add("Tatar_90_CI_AS", new Collation(1092, 196609));
            collations.Add("Tatar_90_CI_AS_WS", new Collation(1092, 65537));
            collations.Add("Tatar_90_CI_AS_KS", new Collation(1092, 131073));
            collations.Add("Tatar_90_CI_AS_KS_WS", new Collation(1092, 1));
            collations.Add("Tatar_90_CS_AI", new Collation(1092, 196610));
            collations.Add("Tatar_90_CS_AI_WS", new Collation(1092, 65538));
            collations.Add("Tatar_90_CS_AI_KS", new Collation(1092, 131074));
            collations.Add("Tatar_90_CS_AI_KS_WS", new Collation(1092, 2));
            collations.Add("Tatar_90_CS_AS", new Collation(1092, 196608));
            collations.Add("Tatar_90_CS_AS_WS", new Collation(1092, 65536));
            collations.Add("Tatar_90_CS_AS_KS", new Collation(1092, 131072));
            collations.Add("Tatar_90_CS_AS_KS_WS", new Collation(1092, 0));
            // LCID 1054 (0x41e). The _CI_AI_WS entry, 65539, becomes 11.
            collations.Add("Thai_CI_AI", new Collation(1054, 196611));
            collations.Add("Thai_CI_AI_WS", new Collation(1054, 65539));
            collations.Add("Thai_CI_AI_KS", new Collation(1054, 131075));
            collations.Add("Thai_CI_AI_KS_WS", new Collation(1054, 3));
            collations.Add("Thai_CI_AS", new Collation(1054, 196609));
            collations.Add("Thai_CI_AS_WS", new Collation(1054, 65537));
            collations.Add("Thai_CI_AS_KS", new Collation(1054, 131073));
            collations.Add("Thai_CI_AS_KS_WS", new Collation(1054, 1));
            collations.Add("Thai_CS_AI", new Collation(1054, 196610));
            collations.Add("Thai_CS_AI_WS", new Collation(1054, 65538));
            collations.Add("Thai_CS_AI_KS", new Collation(1054, 131074));
            collations.Add("Thai_CS_AI_KS_WS", new Collation(1054, 2));
            collations.Add("Thai_CS_AS", new Collation(1054, 196608));
            collations.Add("Thai_CS_AS_WS", new Collation(1054, 65536));
            collations.Add("Thai_CS_AS_KS", new Collation(1054, 131072));
            collations.Add("Thai_CS_AS_KS_WS", new Collation(1054, 0));
            // LCID 1034 (0x40a), distinct from Modern_Spanish's 3082.
            collations.Add("Traditional_Spanish_CI_AI", new Collation(1034, 196611));
            collations.Add("Traditional_Spanish_CI_AI_WS", new Collation(1034, 65539));
            collations.Add("Traditional_Spanish_CI_AI_KS", new Collation(1034, 131075));
            collations.Add("Traditional_Spanish_CI_AI_KS_WS", new Collation(1034, 3));
            collations.Add("Traditional_Spanish_CI_AS", new Collation(1034, 196609));
            collations.Add("Traditional_Spanish_CI_AS_WS", new Collation(1034, 65537));
            collations.Add("Traditional_Spanish_CI_AS_KS", new Collation(1034, 131073));
            collations.Add("Traditional_Spanish_CI_AS_KS_WS", new Collation(1034, 1));
            collations.Add("Traditional_Spanish_CS_AI", new Collation(1034, 196610));
            collations.Add("Traditional_Spanish_CS_AI_WS", new Collation(1034, 65538));
            collations.Add("Traditional_Spanish_CS_AI_KS", new Collation(1034, 131074));
            collations.Add("Traditional_Spanish_CS_AI_KS_WS", new Collation(1034, 2));
            collations.Add("Traditional_Spanish_CS_AS", new Collation(1034, 196608));
            collations.Add("Traditional_Spanish_CS_AS_WS", new Collation(1034, 65536));
            collations.Add("Traditional_Spanish_CS_AS_KS", new Collation(1034, 131072));
            collations.Add("Traditional_Spanish_CS_AS_KS_WS", new Collation(1034, 0));
            // LCID 1055 (0x41f). The _CI_ entries here pass IgnoreCase to a culture-sensitive
            // CompareInfo, so case folding follows that culture's own rules rather than ordinal
            // ones.
            collations.Add("Turkish_CI_AI", new Collation(1055, 196611));
            collations.Add("Turkish_CI_AI_WS", new Collation(1055, 65539));
            collations.Add("Turkish_CI_AI_KS", new Collation(1055, 131075));
            collations.Add("Turkish_CI_AI_KS_WS", new Collation(1055, 3));
            collations.Add("Turkish_CI_AS", new Collation(1055, 196609));
            collations.Add("Turkish_CI_AS_WS", new Collation(1055, 65537));
            collations.Add("Turkish_CI_AS_KS", new Collation(1055, 131073));
            collations.Add("Turkish_CI_AS_KS_WS", new Collation(1055, 1));
            collations.Add("Turkish_CS_AI", new Collation(1055, 196610));
            collations.Add("Turkish_CS_AI_WS", new Collation(1055, 65538));
            collations.Add("Turkish_CS_AI_KS", new Collation(1055, 131074));
            collations.Add("Turkish_CS_AI_KS_WS", new Collation(1055, 2));
            collations.Add("Turkish_CS_AS", new Collation(1055, 196608));
            collations.Add("Turkish_CS_AS_WS", new Collation(1055, 65536));
            collations.Add("Turkish_CS_AS_KS", new Collation(1055, 131072));
            collations.Add("Turkish_CS_AS_KS_WS", new Collation(1055, 0));
            // LCID 1058 (0x422). The _CS_AI_KS entry, 131074, becomes 18.
            collations.Add("Ukrainian_CI_AI", new Collation(1058, 196611));
            collations.Add("Ukrainian_CI_AI_WS", new Collation(1058, 65539));
            collations.Add("Ukrainian_CI_AI_KS", new Collation(1058, 131075));
            collations.Add("Ukrainian_CI_AI_KS_WS", new Collation(1058, 3));
            collations.Add("Ukrainian_CI_AS", new Collation(1058, 196609));
            collations.Add("Ukrainian_CI_AS_WS", new Collation(1058, 65537));
            collations.Add("Ukrainian_CI_AS_KS", new Collation(1058, 131073));
            collations.Add("Ukrainian_CI_AS_KS_WS", new Collation(1058, 1));
            collations.Add("Ukrainian_CS_AI", new Collation(1058, 196610));
            collations.Add("Ukrainian_CS_AI_WS", new Collation(1058, 65538));
            collations.Add("Ukrainian_CS_AI_KS", new Collation(1058, 131074));
            collations.Add("Ukrainian_CS_AI_KS_WS", new Collation(1058, 2));
            collations.Add("Ukrainian_CS_AS", new Collation(1058, 196608));
            collations.Add("Ukrainian_CS_AS_WS", new Collation(1058, 65536));
            collations.Add("Ukrainian_CS_AS_KS", new Collation(1058, 131072));
            collations.Add("Ukrainian_CS_AS_KS_WS", new Collation(1058, 0));
            // LCID 1091 (0x443). The _CI_AS_KS entry, 131073, becomes 17.
            collations.Add("Uzbek_Latin_90_CI_AI", new Collation(1091, 196611));
            collations.Add("Uzbek_Latin_90_CI_AI_WS", new Collation(1091, 65539));
            collations.Add("Uzbek_Latin_90_CI_AI_KS", new Collation(1091, 131075));
            collations.Add("Uzbek_Latin_90_CI_AI_KS_WS", new Collation(1091, 3));
            collations.Add("Uzbek_Latin_90_CI_AS", new Collation(1091, 196609));
            collations.Add("Uzbek_Latin_90_CI_AS_WS", new Collation(1091, 65537));
            collations.Add("Uzbek_Latin_90_CI_AS_KS", new Collation(1091, 131073));
            collations.Add("Uzbek_Latin_90_CI_AS_KS_WS", new Collation(1091, 1));
            collations.Add("Uzbek_Latin_90_CS_AI", new Collation(1091, 196610));
            collations.Add("Uzbek_Latin_90_CS_AI_WS", new Collation(1091, 65538));
            collations.Add("Uzbek_Latin_90_CS_AI_KS", new Collation(1091, 131074));
            collations.Add("Uzbek_Latin_90_CS_AI_KS_WS", new Collation(1091, 2));
            collations.Add("Uzbek_Latin_90_CS_AS", new Collation(1091, 196608));
            collations.Add("Uzbek_Latin_90_CS_AS_WS", new Collation(1091, 65536));
            collations.Add("Uzbek_Latin_90_CS_AS_KS", new Collation(1091, 131072));
            collations.Add("Uzbek_Latin_90_CS_AS_KS_WS", new Collation(1091, 0));
            // LCID 1066 (0x42a). The _CS_AI entry, 196610, becomes 26.
            collations.Add("Vietnamese_CI_AI", new Collation(1066, 196611));
            collations.Add("Vietnamese_CI_AI_WS", new Collation(1066, 65539));
            collations.Add("Vietnamese_CI_AI_KS", new Collation(1066, 131075));
            collations.Add("Vietnamese_CI_AI_KS_WS", new Collation(1066, 3));
            collations.Add("Vietnamese_CI_AS", new Collation(1066, 196609));
            collations.Add("Vietnamese_CI_AS_WS", new Collation(1066, 65537));
            collations.Add("Vietnamese_CI_AS_KS", new Collation(1066, 131073));
            collations.Add("Vietnamese_CI_AS_KS_WS", new Collation(1066, 1));
            collations.Add("Vietnamese_CS_AI", new Collation(1066, 196610));
            collations.Add("Vietnamese_CS_AI_WS", new Collation(1066, 65538));
            collations.Add("Vietnamese_CS_AI_KS", new Collation(1066, 131074));
            collations.Add("Vietnamese_CS_AI_KS_WS", new Collation(1066, 2));
            collations.Add("Vietnamese_CS_AS", new Collation(1066, 196608));
            collations.Add("Vietnamese_CS_AS_WS", new Collation(1066, 65536));
            collations.Add("Vietnamese_CS_AS_KS", new Collation(1066, 131072));
            // Last entry. Adding a collation means adding a full block of sixteen keys; any key
            // already present makes Add throw during type initialization.
            collations.Add("Vietnamese_CS_AS_KS_WS", new Collation(1066, 0));

			// The dictionary is stored in a static readonly field, and this class never writes to
			// it afterward, so every later use only reads it.
			return collations;
		}


		/// <summary>
		/// Builds the map for BIN and BIN2 names: two keys per prefix, the same LCID for both, and
		/// options 0 (None), so none of the constructor's rewrites run. Compare reads only the LCID
		/// from these entries and picks the comparer type from the name's suffix, so a BIN and a
		/// BIN2 entry with equal LCIDs still compare through different classes.
		/// </summary>
		private static Dictionary<string, Collation> CreateBinaryLookup ()
		{
			// Presized to the 108 entries added below.
			Dictionary<string, Collation> collations = new Dictionary<string, Collation>(108);
            // Binary collations are used by SQL Server to compare the raw data representation stored in the Unicode pages
            // This means we can use a fixed lcid and clear compare options
            collations.Add("Albanian_BIN", new Collation(0x41c, 0));
            // LCIDs here are written in hex, but each prefix shared with s_Lookup has the same
            // value there in decimal; for example, 0x41c is 1052 for Albanian.
            collations.Add("Albanian_BIN2", new Collation(0x41c, 0));
            collations.Add("Arabic_BIN", new Collation(0x401, 0));
            collations.Add("Arabic_BIN2", new Collation(0x401, 0));
            collations.Add("Azeri_Cyrillic_90_BIN", new Collation(0x82c, 0));
            collations.Add("Azeri_Cyrillic_90_BIN2", new Collation(0x82c, 0));
            collations.Add("Azeri_Latin_90_BIN", new Collation(0x42c, 0));
            collations.Add("Azeri_Latin_90_BIN2", new Collation(0x42c, 0));
            collations.Add("Chinese_Hong_Kong_Stroke_90_BIN", new Collation(0xc04, 0));
            collations.Add("Chinese_Hong_Kong_Stroke_90_BIN2", new Collation(0xc04, 0));
            // Chinese_PRC and Chinese_PRC_90 share 0x804 (2052), as their culture-table blocks do.
            collations.Add("Chinese_PRC_BIN", new Collation(0x804, 0));
            collations.Add("Chinese_PRC_BIN2", new Collation(0x804, 0));
            collations.Add("Chinese_PRC_90_BIN", new Collation(0x804, 0));
            collations.Add("Chinese_PRC_90_BIN2", new Collation(0x804, 0));
            // 0x20804 equals the 133124 used by the Chinese_PRC_Stroke culture blocks.
            collations.Add("Chinese_PRC_Stroke_BIN", new Collation(0x20804, 0));
            collations.Add("Chinese_PRC_Stroke_BIN2", new Collation(0x20804, 0));
            collations.Add("Chinese_PRC_Stroke_90_BIN", new Collation(0x20804, 0));
            collations.Add("Chinese_PRC_Stroke_90_BIN2", new Collation(0x20804, 0));
            // 0x30404 equals the 197636 used by the Chinese_Taiwan_Bopomofo culture blocks.
            collations.Add("Chinese_Taiwan_Bopomofo_BIN", new Collation(0x30404, 0));
            collations.Add("Chinese_Taiwan_Bopomofo_BIN2", new Collation(0x30404, 0));
            collations.Add("Chinese_Taiwan_Bopomofo_90_BIN", new Collation(0x30404, 0));
            collations.Add("Chinese_Taiwan_Bopomofo_90_BIN2", new Collation(0x30404, 0));
            collations.Add("Chinese_Taiwan_Stroke_BIN", new Collation(0x404, 0));
            collations.Add("Chinese_Taiwan_Stroke_BIN2", new Collation(0x404, 0));
            collations.Add("Chinese_Taiwan_Stroke_90_BIN", new Collation(0x404, 0));
            collations.Add("Chinese_Taiwan_Stroke_90_BIN2", new Collation(0x404, 0));
            collations.Add("Croatian_BIN", new Collation(0x41a, 0));
            collations.Add("Croatian_BIN2", new Collation(0x41a, 0));
            collations.Add("Cyrillic_General_BIN", new Collation(0x419, 0));
            collations.Add("Cyrillic_General_BIN2", new Collation(0x419, 0));
            collations.Add("Czech_BIN", new Collation(0x405, 0));
            collations.Add("Czech_BIN2", new Collation(0x405, 0));
            collations.Add("Danish_Norwegian_BIN", new Collation(0x406, 0));
            collations.Add("Danish_Norwegian_BIN2", new Collation(0x406, 0));
            collations.Add("Divehi_90_BIN", new Collation(0x465, 0));
            collations.Add("Divehi_90_BIN2", new Collation(0x465, 0));
            collations.Add("Estonian_BIN", new Collation(0x425, 0));
            collations.Add("Estonian_BIN2", new Collation(0x425, 0));
            collations.Add("Finnish_Swedish_BIN", new Collation(0x40b, 0));
            collations.Add("Finnish_Swedish_BIN2", new Collation(0x40b, 0));
            collations.Add("French_BIN", new Collation(0x40c, 0));
            collations.Add("French_BIN2", new Collation(0x40c, 0));
            // Only the capital-S spelling exists here, so "Georgian_Modern_sort_BIN" misses both
            // tables and goes to SqlCollationComparer.GetComparer.
            collations.Add("Georgian_Modern_Sort_BIN", new Collation(0x10437, 0));
            collations.Add("Georgian_Modern_Sort_BIN2", new Collation(0x10437, 0));
            // 0x10407 equals the 66567 used by the German_PhoneBook culture block.
            collations.Add("German_PhoneBook_BIN", new Collation(0x10407, 0));
            collations.Add("German_PhoneBook_BIN2", new Collation(0x10407, 0));
            collations.Add("Greek_BIN", new Collation(0x408, 0));
            collations.Add("Greek_BIN2", new Collation(0x408, 0));
            collations.Add("Hebrew_BIN", new Collation(0x40d, 0));
            collations.Add("Hebrew_BIN2", new Collation(0x40d, 0));
            collations.Add("Hungarian_BIN", new Collation(0x40e, 0));
            collations.Add("Hungarian_BIN2", new Collation(0x40e, 0));
            // 0x1040e equals 66574, which differs from plain Hungarian's 0x40e.
            collations.Add("Hungarian_Technical_BIN", new Collation(0x1040e, 0));
            collations.Add("Hungarian_Technical_BIN2", new Collation(0x1040e, 0));
            collations.Add("Icelandic_BIN", new Collation(0x40f, 0));
            collations.Add("Icelandic_BIN2", new Collation(0x40f, 0));
            collations.Add("Indic_General_90_BIN", new Collation(0x439, 0));
            collations.Add("Indic_General_90_BIN2", new Collation(0x439, 0));
            // The three Japanese prefixes all use 0x411 here, matching their shared 1041 in
            // s_Lookup.
            collations.Add("Japanese_BIN", new Collation(0x411, 0));
            collations.Add("Japanese_BIN2", new Collation(0x411, 0));
            collations.Add("Japanese_90_BIN", new Collation(0x411, 0));
            collations.Add("Japanese_90_BIN2", new Collation(0x411, 0));
            collations.Add("Japanese_Unicode_BIN", new Collation(0x411, 0));
            collations.Add("Japanese_Unicode_BIN2", new Collation(0x411, 0));
            collations.Add("Kazakh_90_BIN", new Collation(0x43f, 0));
            collations.Add("Kazakh_90_BIN2", new Collation(0x43f, 0));
            collations.Add("Korean_90_BIN", new Collation(0x412, 0));
            collations.Add("Korean_90_BIN2", new Collation(0x412, 0));
            collations.Add("Korean_Wansung_BIN", new Collation(0x412, 0));
            collations.Add("Korean_Wansung_BIN2", new Collation(0x412, 0));
            // The m_LatinCompareInfo initializer also reads this entry. Removing or renaming it
            // would make that initializer dereference null and the class fail to initialize.
            collations.Add("Latin1_General_BIN", new Collation(0x409, 0));
            collations.Add("Latin1_General_BIN2", new Collation(0x409, 0));
            collations.Add("Latvian_BIN", new Collation(0x426, 0));
            collations.Add("Latvian_BIN2", new Collation(0x426, 0));
            collations.Add("Lithuanian_BIN", new Collation(0x427, 0));
            collations.Add("Lithuanian_BIN2", new Collation(0x427, 0));
            collations.Add("Macedonian_FYROM_90_BIN", new Collation(0x42f, 0));
            collations.Add("Macedonian_FYROM_90_BIN2", new Collation(0x42f, 0));
            collations.Add("Modern_Spanish_BIN", new Collation(0xc0a, 0));
            collations.Add("Modern_Spanish_BIN2", new Collation(0xc0a, 0));
            collations.Add("Polish_BIN", new Collation(0x415, 0));
            collations.Add("Polish_BIN2", new Collation(0x415, 0));
            collations.Add("Romanian_BIN", new Collation(0x418, 0));
            collations.Add("Romanian_BIN2", new Collation(0x418, 0));
            collations.Add("Slovak_BIN", new Collation(0x41b, 0));
            collations.Add("Slovak_BIN2", new Collation(0x41b, 0));
            collations.Add("Slovenian_BIN", new Collation(0x424, 0));
            collations.Add("Slovenian_BIN2", new Collation(0x424, 0));
            collations.Add("Syriac_90_BIN", new Collation(0x45a, 0));
            collations.Add("Syriac_90_BIN2", new Collation(0x45a, 0));
            collations.Add("Tatar_90_BIN", new Collation(0x444, 0));
            collations.Add("Tatar_90_BIN2", new Collation(0x444, 0));
            collations.Add("Thai_BIN", new Collation(0x41e, 0));
            collations.Add("Thai_BIN2", new Collation(0x41e, 0));
            collations.Add("Traditional_Spanish_BIN", new Collation(0x40a, 0));
            collations.Add("Traditional_Spanish_BIN2", new Collation(0x40a, 0));
            collations.Add("Turkish_BIN", new Collation(0x41f, 0));
            collations.Add("Turkish_BIN2", new Collation(0x41f, 0));
            collations.Add("Ukrainian_BIN", new Collation(0x422, 0));
            collations.Add("Ukrainian_BIN2", new Collation(0x422, 0));
            collations.Add("Uzbek_Latin_90_BIN", new Collation(0x443, 0));
            collations.Add("Uzbek_Latin_90_BIN2", new Collation(0x443, 0));
            collations.Add("Vietnamese_BIN", new Collation(0x42a, 0));
            collations.Add("Vietnamese_BIN2", new Collation(0x42a, 0));
            // The four SQL_ names have no block in s_Lookup and use 0x409, like Latin1_General.
            // Their BIN/BIN2 suffix picks the comparer type as for any other entry, and other SQL_
            // names miss both tables.
            collations.Add("SQL_Latin1_General_CP437_BIN", new Collation(0x409, 0));
            collations.Add("SQL_Latin1_General_CP437_BIN2", new Collation(0x409, 0));
            collations.Add("SQL_Latin1_General_CP850_BIN", new Collation(0x409, 0));
            collations.Add("SQL_Latin1_General_CP850_BIN2", new Collation(0x409, 0));
			// Returned for the static readonly s_Binary field and only read afterward.
			return collations;
		}

		/// <summary>
		/// Initialized last, after s_Binary exists, from the Latin1_General_BIN entry's LCID
		/// (0x409). It serves only the ordinal fallback in Compare, where CompareOptions.Ordinal
		/// makes the result independent of the LCID.
		/// </summary>
		private static readonly CompareInfo m_LatinCompareInfo = CompareInfo.GetCompareInfo(GetBinaryCollationInfo("Latin1_General_BIN").LCID);
	}
}
