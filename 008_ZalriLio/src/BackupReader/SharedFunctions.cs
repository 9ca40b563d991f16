/*
 * Turns a collation name into a packed integer collation id, and checks that an assembly carries
 * the same public key as this one. GetCollationIdFromString tries three routes in order. First it
 * looks the name up in a fixed table of SQL_ names. Next it parses a Compatibility_ name, mapping
 * its locale and style through GetLangCode and GetPropCode. Otherwise GetlangBits finds a language
 * number in the language tables, and style flags are read from suffixes in the name. The tables
 * are shared read-only state, and the version passed in decides which version table joins the
 * search.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.BackupReader
{
	internal static class SharedFunctions
	{
		/// <summary>
		/// These are compared against the integer value of SQLVersion, and versions 8 and below
		/// always get collation id 0.
		/// </summary>
		private const int SqlServer2000Version = 8;

		private const int SqlServer2005Version = 9;

		private const int SqlServer2008Version = 10;

		/// <summary>
		/// This is the number of s_Langs entries that are scanned, and also the first language
		/// number given to entries of s_Langs2005 and s_Langs2008.
		/// </summary>
		private const int BaseLanguageCount = 48;

		/// <summary>
		/// Holds the executing assembly's full public key (from GetPublicKey, not a token) and is
		/// read once when the class initialises; CheckAssemblyRights compares other assemblies
		/// against it.
		/// </summary>
		private static readonly byte[] s_PublicKeyToken = Assembly.GetExecutingAssembly().GetName().GetPublicKey();

		/// <summary>
		/// A match at index i yields language number i. Entries 0 and 35 have no name and are
		/// skipped. The scan in GetlangBits stops before index 48, so this table only yields
		/// numbers from 1 to 47, other than 35.
		/// </summary>
		private static readonly Collation[] s_Langs = new Collation[]
		{
			new Collation(),
			new Collation("Arabic", false),
			new Collation("Dari", false),
			new Collation("Chinese_Taiwan_Stroke", false),
			new Collation("Czech", false),
			new Collation("Danish_Norwegian", false),
			new Collation("Yakut", false),
			new Collation("Greek", false),
			new Collation("Latin1_General", false),
			new Collation("Traditional_Spanish", false),
			new Collation("Finnish_Swedish", false),
			new Collation("French", false),
			new Collation("Hebrew", false),
			new Collation("Hungarian", false),
			new Collation("Icelandic", false),
			new Collation("Corsican", false),
			new Collation("Japanese", false),
			new Collation("Korean_Wansung", false),
			new Collation("Maori", false),
			new Collation("Polish", false),
			new Collation("Romanian", false),
			new Collation("Cyrillic_General", false),
			new Collation("Croatian", false),
			new Collation("Slovak", false),
			new Collation("Albanian", false),
			new Collation("Thai", false),
			new Collation("Turkish", false),
			new Collation("Ukrainian", false),
			new Collation("Slovenian", false),
			new Collation("Estonian", false),
			new Collation("Latvian", false),
			new Collation("Lithuanian", false),
			new Collation("Vietnamese", false),
			new Collation("Macedonian", false),
			new Collation("Hindi", false),
			new Collation(),
			new Collation("Chinese_PRC", false),
			new Collation("Uighur", false),
			new Collation("Breton", false),
			new Collation("Lithuanian_Classic", false),
			new Collation("Modern_Spanish", false),
			new Collation("German_PhoneBook", false),
			new Collation("Hungarian_Technical", false),
			new Collation("Japanese_Unicode", false),
			new Collation("Korean_Wansung_Unicode", false),
			new Collation("Georgian_Modern_Sort", false),
			new Collation("Chinese_PRC_Stroke", false),
			new Collation("Chinese_Taiwan_Bopomofo", false),
			new Collation("??????????????", true)
		};

		/// <summary>
		/// Version 9 additions, numbered from 48 (Japanese_90 is 48 and Korean_90 is 64); the
		/// nameless entry at position 15, number 63, never matches.
		/// </summary>
		private static readonly Collation[] s_Langs2005 = new Collation[]
		{
			new Collation("Japanese_90", false),
			new Collation("Chinese_PRC_90", false),
			new Collation("Chinese_PRC_Stroke_90", false),
			new Collation("Chinese_Taiwan_Bopomofo_90", false),
			new Collation("Chinese_Taiwan_Stroke_90", false),
			new Collation("Indic_General_90", false),
			new Collation("Azeri_Latin_90", false),
			new Collation("Kazakh_90", false),
			new Collation("Uzbek_Latin_90", false),
			new Collation("Tatar_90", false),
			new Collation("Macedonian_FYROM_90", false),
			new Collation("Syriac_90", false),
			new Collation("Divehi_90", false),
			new Collation("Azeri_Cyrillic_90", false),
			new Collation("Chinese_Hong_Kong_Stroke_90", false),
			new Collation(),
			new Collation("Korean_90", false)
		};

		/// <summary>
		/// Used only for version 10, numbered from BaseLanguageCount in the same way as
		/// s_Langs2005. An overridden entry stands for its name with "_90" (Japanese_90), as in
		/// the backup engine's SqlNameResolver.
		/// </summary>
		private static readonly Collation[] s_Langs2008 = new Collation[]
		{
			new Collation("Japanese", true),
			new Collation("Chinese_PRC", true),
			new Collation("Chinese_PRC_Stroke", true),
			new Collation("Chinese_Taiwan_Bopomofo", true),
			new Collation("Chinese_Taiwan_Stroke", true),
			new Collation("Indic_General", true),
			new Collation("Azeri_Latin", true),
			new Collation("Kazakh", true),
			new Collation("Uzbek_Latin", true),
			new Collation("Tatar", true),
			new Collation("Macedonian_FYROM", true),
			new Collation("Syriac", true),
			new Collation("Divehi", true),
			new Collation("Azeri_Cyrillic", true),
			new Collation("Chinese_Hong_Kong_Stroke", true),
			new Collation("Mohawk", false),
			new Collation("Korean", true),
			new Collation("Chinese_Traditional_Stroke_Count", false),
			new Collation("Chinese_Traditional_Bopomofo", false),
			new Collation("Chinese_Simplified_Pinyin", false),
			new Collation("Chinese_Simplified_Stroke_Order", false),
			new Collation("Chinese_Traditional_Pinyin", false),
			new Collation("Chinese_Traditional_Stroke_Order", false),
			new Collation("Danish_Greenlandic", false),
			new Collation("Japanese_XJIS", false),
			new Collation("Japanese_Bushu_Kakusu", false),
			new Collation("Norwegian", false),
			new Collation("Romansh", false),
			new Collation("Serbian_Latin", false),
			new Collation("Serbian_Cyrillic", false),
			new Collation("Bosnian_Latin", false),
			new Collation("Bosnian_Cyrillic", false),
			new Collation("Urdu", false),
			new Collation("Persian", false),
			new Collation("Mapudungan", false),
			new Collation("Upper_Sorbian", false),
			new Collation("Bashkir", false),
			new Collation("Maltese", false),
			new Collation("Sami_Norway", false),
			new Collation("Sami_Sweden_Finland", false),
			new Collation("Turkmen", false),
			new Collation("Bengali", false),
			new Collation("Assamese", false),
			new Collation("Pashto", false),
			new Collation("Tibetan", false),
			new Collation("Welsh", false),
			new Collation("Khmer", false),
			new Collation("Lao", false),
			new Collation("Frisian", false),
			new Collation("Tamazight", false),
			new Collation("Nepali", false),
			new Collation("Azeri_Latin", false),
			new Collation("Azeri_Cyrillic", false)
		};

		/// <summary>
		/// Throws ApplicationException unless asm's public key has exactly this assembly's length
		/// and bytes. A null key or a length difference fails before any byte is compared, and the
		/// first byte that differs throws at once.
		/// </summary>
		internal static void CheckAssemblyRights(Assembly asm)
		{
			byte[] publicKey = asm.GetName().GetPublicKey();
			if (publicKey != null && publicKey.Length == s_PublicKeyToken.Length)
			{
				for (int index = 0; index < publicKey.Length; index++)
				{
					if (publicKey[index] != s_PublicKeyToken[index])
					{
						throw new ApplicationException(Strings.License_NotFromRGCode);
					}
				}
				return;
			}
			throw new ApplicationException(Strings.License_NotFromRGCode);
		}

		/// <summary>
		/// Matches the whole name exactly and case-sensitively against a fixed list of ids. Any
		/// other name gives -1, which is not among the listed ids, so the caller can safely treat
		/// it as "try the next route".
		/// </summary>
		private static int GetSpecialCollation(string collation)
		{
			switch (collation)
			{
				case "SQL_EBCDIC284_CP1_CS_AS":
					return -687816664;
				case "SQL_EBCDIC273_CP1_CS_AS":
					return -754925527;
				case "SQL_Lithuanian_CP1257_CI_AS":
					return -1610559457;
				case "SQL_Lithuanian_CP1257_CS_AS":
					return -1627340769;
				case "SQL_Latvian_CP1257_CI_AS":
					return -1644113890;
				case "SQL_Latvian_CP1257_CS_AS":
					return -1660895202;
				case "SQL_Estonian_CP1257_CI_AS":
					return -1677668323;
				case "SQL_Estonian_CP1257_CS_AS":
					return -1694449635;
				case "SQL_Slovenian_CP1250_CI_AS":
					return 1610666012;
				case "SQL_Slovenian_CP1250_CS_AS":
					return 1593884700;
				case "SQL_Ukrainian_CP1251_CI_AS":
					return 1811992603;
				case "SQL_Ukrainian_CP1251_CS_AS":
					return 1795211291;
				case "SQL_Latin1_General_CP1254_CI_AS":
					return -2113875942;
				case "SQL_Latin1_General_CP1254_CS_AS":
					return -2130657254;
				case "SQL_Slovak_CP1250_CI_AS":
					return 1577111575;
				case "SQL_Slovak_CP1250_CS_AS":
					return 1560330263;
				case "SQL_Croatian_CP1250_CI_AS":
					return 1543557142;
				case "SQL_Croatian_CP1250_CS_AS":
					return 1526775830;
				case "SQL_Romanian_CP1250_CI_AS":
					return 1510002708;
				case "SQL_Romanian_CP1250_CS_AS":
					return 1493221396;
				case "SQL_Polish_CP1250_CI_AS":
					return 1476448275;
				case "SQL_Polish_CP1250_CS_AS":
					return 1459666963;
				case "SQL_Icelandic_Pref_CP1_CI_AS":
					return -1174351858;
				case "SQL_Hungarian_CP1250_CI_AS":
					return 1442893837;
				case "SQL_Hungarian_CP1250_CS_AS":
					return 1426112525;
				case "SQL_EBCDIC297_CP1_CS_AS":
					return -654262261;
				case "SQL_SwedishStd_Pref_CP1_CI_AS":
					return -1191129078;
				case "SQL_SwedishPhone_Pref_CP1_CI_AS":
					return -1207906294;
				case "SQL_Scandinavian_CP850_CI_AS":
					return 1006686218;
				case "SQL_Scandinavian_Pref_CP850_CI_AS":
					return 973131786;
				case "SQL_EBCDIC278_CP1_CS_AS":
					return -721371126;
				case "SQL_Scandinavian_CP850_CS_AS":
					return 989904906;
				case "SQL_Czech_CP1250_CS_AS":
					return 1392558084;
				case "SQL_Czech_CP1250_CI_AS":
					return 1409339396;
				case "SQL_EBCDIC277_CP1_CS_AS":
					return -738148347;
				case "SQL_Danish_Pref_CP1_CI_AS":
					return -1224683515;
				case "SQL_Latin1_General_CP437_CS_AS":
					return 520142856;
				case "SQL_Latin1_General_CP850_CS_AS":
					return 687915016;
				case "SQL_Latin1_General_CP850_BIN":
					return 671154184;
				case "SQL_Latin1_General_CP437_BIN":
					return 503382024;
				case "SQL_Latin1_General_CP1253_CI_AI":
					return 2080436232;
				case "SQL_AltDiction_CP850_CI_AI":
					return 956362760;
				case "SQL_Latin1_General_CP1_CS_AS":
					return 855687176;
				case "SQL_AltDiction_CP850_CS_AS":
					return 922796040;
				case "SQL_Latin1_General_CP1_CI_AI":
					return 906031112;
				case "SQL_Latin1_General_CP850_CI_AI":
					return 738258952;
				case "SQL_Latin1_General_CP437_CI_AI":
					return 570486792;
				case "SQL_Latin1_General_CP1250_CS_AS":
					return 1359003656;
				case "SQL_Latin1_General_CP1251_CS_AS":
					return 1761656840;
				case "SQL_Latin1_General_CP1253_CS_AS":
					return 1895874568;
				case "SQL_MixDiction_CP1253_CS_AS":
					return 2013315080;
				case "SQL_Latin1_General_CP1257_CI_AS":
					return -1711222776;
				case "SQL_Latin1_General_CP1256_CI_AS":
					return -1845440504;
				case "SQL_Latin1_General_CP1255_CI_AS":
					return -1979658232;
				case "SQL_Latin1_General_CP1255_CS_AS":
					return -1996439544;
				case "SQL_Latin1_General_CP1256_CS_AS":
					return -1862221816;
				case "SQL_Latin1_General_CP1257_CS_AS":
					return -1728004088;
				case "SQL_EBCDIC037_CP1_CS_AS":
					return -771702776;
				case "SQL_EBCDIC280_CP1_CS_AS":
					return -704593912;
				case "SQL_EBCDIC285_CP1_CS_AS":
					return -671039480;
				case "SQL_Latin1_General_CP437_CI_AS":
					return 536924168;
				case "SQL_Latin1_General_Pref_CP437_CI_AS":
					return 553701384;
				case "SQL_Latin1_General_CP850_CI_AS":
					return 704696328;
				case "SQL_Latin1_General_Pref_CP850_CI_AS":
					return 721473544;
				case "SQL_1xCompat_CP850_CI_AS":
					return 822136840;
				case "SQL_Latin1_General_CP1_CI_AS":
					return 872468488;
				case "SQL_Latin1_General_Pref_CP1_CI_AS":
					return 889245704;
				case "SQL_AltDiction_CP1253_CS_AS":
					return 2030096392;
				case "SQL_Latin1_General_CP1253_CI_AS":
					return 1912655880;
				case "SQL_Latin1_General_CP1251_CI_AS":
					return 1778438152;
				case "SQL_Latin1_General_CP1250_CI_AS":
					return 1375784968;
				case "SQL_AltDiction_CP850_CI_AS":
					return 1023463432;
				case "SQL_AltDiction_Pref_CP850_CI_AS":
					return 939577352;
				case "SQL_Latin1_General_CP437_BIN2":
					return 503318536;
				case "SQL_Latin1_General_CP850_BIN2":
					return 671090696;
				case "SQL_AltDiction2_CP1253_CS_AS":
					return 2046869512;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Maps a Compatibility_ style field to an even code: for the listed values "n000m" gives
		/// 8n + 2m, so "20003" gives 22 and "3" gives 6. Any other text, such as "4" or "00001",
		/// gives -1.
		/// </summary>
		private static int GetPropCode(string propCode)
		{
			switch (propCode)
			{
				case "0":
					return 0;
				case "1":
					return 2;
				case "2":
					return 4;
				case "3":
					return 6;
				case "10000":
					return 8;
				case "10001":
					return 10;
				case "10002":
					return 12;
				case "10003":
					return 14;
				case "20000":
					return 16;
				case "20001":
					return 18;
				case "20002":
					return 20;
				case "20003":
					return 22;
				case "30000":
					return 24;
				case "30001":
					return 26;
				case "30002":
					return 28;
				case "30003":
					return 30;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Maps a locale value parsed from a Compatibility_ name to a language number, using exact
		/// values and a few ranges, and gives -1 for anything unlisted. The ranges are offset so
		/// their numbers run on consecutively, e.g. 1030 gives 5 and 1049 gives 1049 - 1028 = 21.
		/// </summary>
		private static void GetLangCode(uint langBits, out int langCode, ref int propBits)
		{
			// For 33280 only, a propBits that is zero or not a multiple of 32 is replaced by 1.
			// This runs before the lookup, and the caller sees the new value through ref.
			if (langBits == 33280u && propBits != 1)
			{
				if (propBits % 32 != 0 || propBits == 0)
				{
					propBits = 1;
				}
			}
			if (langBits == 0u)
			{
				langCode = 0;
				return;
			}
			if (langBits == 1025u)
			{
				langCode = 1;
				return;
			}
			if (langBits >= 1027u && langBits <= 1042u)
			{
				langCode = (int)langBits - 1025;
				return;
			}
			if (langBits == 1045u)
			{
				langCode = 19;
				return;
			}
			if (langBits >= 1048u && langBits <= 1052u)
			{
				langCode = (int)langBits - 1028;
				return;
			}
			if (langBits >= 1054u && langBits <= 1055u)
			{
				langCode = (int)langBits - 1029;
				return;
			}
			if (langBits == 1058u)
			{
				langCode = 27;
				return;
			}
			if (langBits >= 1060u && langBits <= 1063u)
			{
				langCode = (int)langBits - 1032;
				return;
			}
			if (langBits == 1066u)
			{
				langCode = 32;
				return;
			}
			if (langBits == 1071u)
			{
				langCode = 33;
				return;
			}
			if (langBits == 1081u)
			{
				langCode = 34;
				return;
			}
			if (langBits == 2048u)
			{
				langCode = 35;
				return;
			}
			if (langBits == 2052u)
			{
				langCode = 36;
				return;
			}
			if (langBits == 2087u)
			{
				langCode = 39;
				return;
			}
			if (langBits == 3082u)
			{
				langCode = 40;
				return;
			}
			if (langBits == 66567u)
			{
				langCode = 41;
				return;
			}
			if (langBits == 66574u)
			{
				langCode = 42;
				return;
			}
			if (langBits == 66577u)
			{
				langCode = 43;
				return;
			}
			if (langBits == 66578u)
			{
				langCode = 44;
				return;
			}
			if (langBits == 66615u)
			{
				langCode = 45;
				return;
			}
			if (langBits == 133124u)
			{
				langCode = 46;
				return;
			}
			if (langBits == 197636u)
			{
				langCode = 47;
				return;
			}
			// Values from here on give numbers from 54 upward, past the range of the base table.
			if (langBits == 1068u)
			{
				langCode = 54;
				return;
			}
			if (langBits == 1087u)
			{
				langCode = 55;
				return;
			}
			if (langBits == 1091u)
			{
				langCode = 56;
				return;
			}
			if (langBits == 1092u)
			{
				langCode = 57;
				return;
			}
			if (langBits == 1114u)
			{
				langCode = 59;
				return;
			}
			if (langBits == 1125u)
			{
				langCode = 60;
				return;
			}
			if (langBits == 2092u)
			{
				langCode = 61;
				return;
			}
			if (langBits == 3076u)
			{
				langCode = 62;
				return;
			}
			if (langBits == 7274571u)
			{
				langCode = 65;
				return;
			}
			// Reached when the hex locale text is FFFFFFFF: int.TryParse with HexNumber reads it
			// as -1, and the caller's cast to uint turns that into uint.MaxValue.
			if (langBits == uint.MaxValue)
			{
				langCode = 2;
				return;
			}
			// Any other value, 33280 included, yields -1, and the caller then returns collation id
			// 0.
			langCode = -1;
		}

		/// <summary>
		/// Returns the language number of the longest table entry whose name is a case-insensitive
		/// prefix of collationName; among names of equal length the earlier entry wins. Returns -1
		/// when nothing matches. A null name throws on ToLower.
		/// </summary>
		internal static int GetlangBits(string collationName, SQLVersion version)
		{
			int bestCode = -1;
			int bestLength = 0;
			// Example: "Chinese_PRC_Stroke_CI_AS" matches both Chinese_PRC (36, length 11) and
			// Chinese_PRC_Stroke (46, length 18), so 46 is kept.
			for (int index = 0; index < BaseLanguageCount; index++)
			{
				if (!string.IsNullOrEmpty(s_Langs[index].m_Name) && collationName.ToLower().StartsWith(s_Langs[index].m_Name.ToLower()) && s_Langs[index].m_Name.Length > bestLength)
				{
					bestCode = index;
					bestLength = s_Langs[index].m_Name.Length;
				}
			}
			// The version tables are searched after the base table with bestLength carried over,
			// so a version entry only wins if its name is longer. Any version other than 9 or 10
			// uses the base table alone.
			if ((int)version == SqlServer2005Version)
			{
				for (int index = 0; index < s_Langs2005.Length; index++)
				{
					if (!string.IsNullOrEmpty(s_Langs2005[index].m_Name) && collationName.ToLower().StartsWith(s_Langs2005[index].m_Name.ToLower()) && s_Langs2005[index].m_Name.Length > bestLength)
					{
						bestCode = index + BaseLanguageCount;
						bestLength = s_Langs2005[index].m_Name.Length;
					}
				}
			}
			else if ((int)version == SqlServer2008Version)
			{
				for (int index = 0; index < s_Langs2008.Length; index++)
				{
					// Example in version 10: "Azeri_Latin_90_CI_AS" matches entry 6 as
					// "Azeri_Latin_90" and gives 54. "Azeri_Latin_100_CI_AS" does not match that
					// entry, so it falls to the plain entry 51 and gives 99.
					string name = s_Langs2008[index].m_Name + (s_Langs2008[index].m_Overriden ? "_90" : "");
					if (!string.IsNullOrEmpty(s_Langs2008[index].m_Name) && collationName.ToLower().StartsWith(name.ToLower()) && name.Length > bestLength)
					{
						bestCode = index + BaseLanguageCount;
						bestLength = name.Length;
					}
				}
			}
			return bestCode;
		}

		/// <summary>
		/// Every failed parse or lookup returns 0 rather than throwing. Once version is above 8,
		/// though, a null collationName throws at the StartsWith check.
		/// </summary>
		internal static int GetCollationIdFromString(string collationName, SQLVersion version)
		{
			// This check runs before the name is examined at all.
			if ((int)version <= SqlServer2000Version)
			{
				return 0;
			}
			int specialCollation;
			if ((specialCollation = GetSpecialCollation(collationName)) != -1)
			{
				return specialCollation;
			}
			// This prefix check is case-sensitive. The regex below then requires the whole name to
			// be Compatibility_, a decimal sort id, a hex locale and a decimal style, each
			// separated by an underscore; any mismatch gives 0.
			if (collationName.StartsWith("Compatibility_"))
			{
				Regex regex = new Regex("^Compatibility_(\\d+)_([0-9a-fA-F]+)_(\\d+)$");
				Match match = regex.Match(collationName);
				if (!match.Success)
				{
					return 0;
				}
				string sortIdText = match.Groups[1].Value;
				string localeText = match.Groups[2].Value;
				string styleText = match.Groups[3].Value;
				int sortId;
				// This fails, and 0 is returned, when the digits overflow int.
				if (!int.TryParse(sortIdText, out sortId))
				{
					return 0;
				}
				int propCode;
				if ((propCode = GetPropCode(styleText)) == -1)
				{
					return 0;
				}
				int localeId;
				if (!int.TryParse(localeText, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out localeId))
				{
					return 0;
				}
				int langCode;
				// GetLangCode may change propCode here through ref before it is packed below.
				GetLangCode((uint)localeId, out langCode, ref propCode);
				if (langCode == -1)
				{
					return 0;
				}
				// The sort id goes from bit 24 up, the style code from bit 11, and the language
				// number sits in the low bits. Example: "Compatibility_52_409_30001" has sort 52
				// and style 26, and locale 0x409 = 1033 gives language 8. So 52<<24 | 26<<11 | 8 =
				// 872415232 + 53248 + 8 = 872468488, the same value GetSpecialCollation returns
				// for SQL_Latin1_General_CP1_CI_AS.
				return sortId << 24 | propCode << 11 | langCode;
			}
			// For all other names, the table language number goes in the low bits and the style
			// flags built below are shifted up to bit 11.
			int langBits = GetlangBits(collationName, version);
			if (langBits == -1)
			{
				return 0;
			}
			int styleFlags = 0;
			// _BIN2 is tested before _BIN because any name containing _BIN2 also contains _BIN. A
			// binary name sets a single flag and skips the sensitivity checks.
			if (collationName.Contains("_BIN2"))
			{
				styleFlags = 1;
			}
			else if (collationName.Contains("_BIN"))
			{
				styleFlags = 256;
			}
			else
			{
				// These are case-sensitive substring tests on the whole name. _KS and _WS set
				// their bits when absent, so a name with neither gets both 64 and 128.
				if (collationName.Contains("_100"))
				{
					styleFlags |= 1024;
				}
				if (collationName.Contains("_CI"))
				{
					styleFlags |= 16;
				}
				if (collationName.Contains("_AI"))
				{
					styleFlags |= 32;
				}
				if (!collationName.Contains("_KS"))
				{
					styleFlags |= 64;
				}
				if (!collationName.Contains("_WS"))
				{
					styleFlags |= 128;
				}
			}
			// Example: "Latin1_General_CI_AS" gives language 8 and flags 16 + 64 + 128 = 208, so
			// the result is 208 << 11 | 8 = 425984 + 8 = 425992. "Latin1_General_BIN" gives 256 <<
			// 11 | 8 = 524296.
			return styleFlags << 11 | langBits;
		}

		/// <summary>
		/// An entry of the language tables. The parameterless constructor leaves m_Name null, and
		/// GetlangBits treats that as a gap that never matches.
		/// </summary>
		internal class Collation
		{
			internal string m_Name;

			/// <summary>
			/// In s_Langs2008, true makes GetlangBits search for m_Name followed by "_90"; the
			/// loops over the base and version 9 tables never read this field.
			/// </summary>
			internal bool m_Overriden;

			internal Collation(string name, bool overriden)
			{
				m_Name = name;
				m_Overriden = overriden;
			}

			internal Collation()
			{
			}
		}
	}
}
