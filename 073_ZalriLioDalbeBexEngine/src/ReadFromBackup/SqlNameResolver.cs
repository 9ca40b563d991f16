/*
 * Turns packed collation ids read through BackupViews into SQL Server collation names, and hands
 * out one cached resolver subclass per server version. GetCollationForId splits an id into a sort
 * id, property bits and a language index. A zero sort id builds the name from the language tables
 * plus suffixes. Any other sort id is first looked up in a fixed table of named collations and
 * otherwise falls back to a Compatibility_ form. GetNameResolver keeps resolvers in a static array
 * until Clear empties it. StartTransaction and Commit send T-SQL through the BackupViews command
 * and share its TransactionInProgress flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Base for the version-specific resolvers; each one is built around the BackupViews whose
    /// MajorVersion and CompatibilityVersion steer the collation decoding below.
    /// </summary>
    internal abstract class SqlNameResolver
    {
        /// <summary>
        /// One cached resolver per SQLVersion, indexed by the enum's integer value; GetNameResolver
        /// fills it lazily and Clear empties it.
        /// </summary>
        private static readonly SqlNameResolver[] s_NameResolvers = new SqlNameResolver[15];

        /// <summary>
        /// Language names indexed directly by the 7-bit language id, for ids below 48 and for ids
        /// that neither extended-table branch in GetLanguage takes. There are 49 entries, so 48 is
        /// the last valid index; the parameterless entries at 0 and 35 have a null name, which
        /// appends nothing to the StringBuilder.
        /// </summary>
        private static readonly Collation[] s_Langs = {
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
                                                          new Collation("", true)
                                                      };

        /// <summary>
        /// Names for language ids 48 to 64 on SQL90, read as s_Langs2005[langID - 48]; the names
        /// already end in _90, and the parameterless entry at offset 15 has a null name.
        /// </summary>
        private static readonly Collation[] s_Langs2005 = {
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
        /// Names for language ids 48 to 100 on SQL100 and later, read as s_Langs2008[langID - 48];
        /// GetLanguage appends "_90" to entries flagged true, so id 49 gives "Chinese_PRC_90" while
        /// id 66 (offset 18) gives "Chinese_Traditional_Bopomofo".
        /// </summary>
        private static readonly Collation[] s_Langs2008 = {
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
        /// A language name plus a flag telling GetLanguage whether to add the _90 suffix; the
        /// parameterless form leaves the name null and the flag false.
        /// </summary>
        internal class Collation
        {
            internal Collation(string name, bool overriden)
            {
                m_Name = name;
                m_Overriden = overriden;
            }

            internal Collation()
            {
            }
            internal readonly string m_Name;
            internal readonly bool m_Overriden;
        }
        /// <summary>
        /// Supplies the major and compatibility versions that choose a language table, plus the
        /// command and transaction flag used by StartTransaction and Commit.
        /// </summary>
        protected readonly BackupViews m_BackupViews;

        /// <summary>
        /// Lookups that each version-specific subclass implements; nothing in this class calls
        /// them.
        /// </summary>
        internal abstract ITableName GetTableName(int table);
        internal abstract string GetSqlCmd(int view);
        internal abstract IList<int> GetDependentTables(string sql);
        internal abstract string GetViewName(int view);
        internal abstract string USER_NAME(int uid);
        internal abstract string SCHEMA_NAME(int schemaid);
        internal abstract string DB_NAME();
        internal abstract int SCHEMA_ID(string schema);
        internal abstract object OBJECT_ID(string objectName, int schemaid);

        /// <summary>
        /// Returns the language part of a collation name for a 7-bit language id. On SQL90, and on
        /// SQL100 and later, ids of 48 or more use that version's extended table and return an
        /// empty string when they run past its end. Every other id goes to s_Langs, which throws
        /// for ids outside 0 to 48. Example: id 8 gives "Latin1_General" on any supported version.
        /// </summary>
        private string GetLanguage(int langID)
        {
            if (langID >= 48)
            {
                if (m_BackupViews.MajorVersion == SQLVersion.SQL90)
                {
                    int i = langID - 48;
                    
                    if (i < 0 || i >= s_Langs2005.Length)
                    {
                        return "";
                    }

                    return s_Langs2005[i].m_Name;
                }
                
                if (m_BackupViews.MajorVersion >= SQLVersion.SQL100)
                {
                    int i = langID - 48;
                    
                    if (i < 0 || i >= s_Langs2008.Length)
                    {
                        return "";
                    }

                    return s_Langs2008[i].m_Name + (s_Langs2008[i].m_Overriden ? "_90" : "");
                }
            }
            
            // Unlike the extended tables, which return an empty string past their end, the base
            // table throws.
            if (langID < 0 || langID >= s_Langs.Length)
            {
                throw new IndexOutOfRangeException(String.Format("Index out of range exception - Language Id {0} not in range 0->{1}", langID, s_Langs.Length));
            }
            
            string temp = s_Langs[langID].m_Name;
            // Only a SQL100 server running at SQL90 compatibility adds the suffix to base-table
            // names. In s_Langs only the last entry, whose name is empty, has the flag set.
            if (m_BackupViews.MajorVersion == SQLVersion.SQL100 && m_BackupViews.CompatibilityVersion == SQLVersion.SQL90)
            {
                return temp + (s_Langs[langID].m_Overriden ? "_90" : "");
            }
            
            return temp;
        }
        
        /// <summary>
        /// Inclusive on both ends, so In(124, 124, 124) is true.
        /// </summary>
        private static bool In(int val, int min, int max) { return ((val >= min) && (val <= max)); }
        
        /// <summary>
        /// Maps the unshifted property bits of a compatibility id to the last number in the
        /// Compatibility_ name. 0, 1 and 32 give "0". 2, 4 and 6 give "1" to "3", and even values
        /// from 8 to 30 give five-digit codes. Anything else, such as odd values above 1, gives an
        /// empty string.
        /// </summary>
        private static string GetPropCode(int propCode)
        {
            switch (propCode)
            {
                case 0:
                case 1:
                case 32:
                    return "0";
                case 2:
                    return "1";
                case 4:
                    return "2";
                case 6:
                    return "3";
                case 8:
                    return "10000";
                case 10:
                    return "10001";
                case 12:
                    return "10002";
                case 14:
                    return "10003";
                case 16:
                    return "20000";
                case 18:
                    return "20001";
                case 20:
                    return "20002";
                case 22:
                    return "20003";
                case 24:
                    return "30000";
                case 26:
                    return "30001";
                case 28:
                    return "30002";
                case 30:
                    return "30003";
                default:
                    return "";
            }
        }
        
        /// <summary>
        /// Produces the number that GetCollationForId prints in hex between the sort id and the
        /// property code. Ids in several bands map to a fixed offset from the id: id 3 gives 1025 +
        /// 3 = 1028, printed as "404". Unlisted ids give 0, and a handful of listed ids give
        /// 0xFFFFFFFF, printed as "ffffffff".
        /// </summary>
        private static uint GetLangCode(int langCode, int propBits)
        {
            // A property value of 1, or any positive multiple of 32, overrides the language and
            // returns 0x8200. With propBits 64 this branch fires; with 0 it does not, because of
            // the > 0 test.
            if ((((propBits % 32) == 0) && (propBits > 0)) || (propBits == 1))
            {
                return 0x00008200;
            }
            
            switch (langCode)
            {
                case 0:
                    return 0;
                
                case 1:
                    return 1024 + (uint)langCode;
                
                case 3:
                case 4:
                case 5:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 16:
                case 17:
                    return 1025 + (uint)langCode;
                
                case 19:
                    return 1026 + (uint)langCode;
                
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                    return 1028 + (uint)langCode;

                case 25:
                case 26:
                    return 1029 + (uint)langCode;
                
                case 27:
                    return 1031 + (uint)langCode;
                
                case 28:
                case 29:
                case 30:
                case 31:
                    return 1032 + (uint)langCode;
                
                case 32:
                    return 1034 + (uint)langCode;
                
                case 33:
                    return 1038 + (uint)langCode;
                
                case 34:
                    return 1081;

                case 35:
                    return 2048;
                
                case 36:
                case 49:
                    return 2052;
                
                case 39:
                    return 2087;
                
                case 40:
                    return 3082;
                
                case 41:
                    return 66567;
                
                case 42:
                    return 66574;
                
                case 43:
                    return 66577;
                
                case 44:
                    return 66578;
                
                case 45:
                    return 66615;
                
                case 46:
                case 50:
                    return 133124;
                
                case 47:
                case 51:
                    return 197636; 

                case 48:
                    return 1041;
                
                case 52:
                    return 1028;

                case 53:
                    return 1081;

                case 54:
                    return 1068;

                case 55:
                    return 1087;

                case 56:
                    return 1091;

                case 57:
                    return 1092;

                case 58:
                    return 1071;

                case 59:
                    return 1114;

                case 60:
                    return 1125;

                case 61:
                    return 2092;

                case 62:
                    return 3076;

                case 64:
                    return 1042;
                
                case 65:
                    return 7274571;

                case 2:
                case 6:
                case 15:
                case 18:
                case 37:
                case 38:
                case 63:
                    return 0xFFFFFFFF;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Looks up the whole 32-bit id, not just the sort id, in a fixed table. For example,
        /// 872468488 returns "SQL_Latin1_General_CP1_CI_AS". A null result sends GetCollationForId
        /// on to the Compatibility_ form.
        /// </summary>
        private static string GetSpecialCollation(int id)
        {
            switch (id)
            {
                case -2130657254:
                    return "SQL_Latin1_General_CP1254_CS_AS";
                case -2113875942:
                    return "SQL_Latin1_General_CP1254_CI_AS";
                case -1996439544:
                    return "SQL_Latin1_General_CP1255_CS_AS";
                case -1979658232:
                    return "SQL_Latin1_General_CP1255_CI_AS";
                case -1862221816:
                    return "SQL_Latin1_General_CP1256_CS_AS";
                case -1845440504:
                    return "SQL_Latin1_General_CP1256_CI_AS";
                case -1728004088:
                    return "SQL_Latin1_General_CP1257_CS_AS";
                case -1711222776:
                    return "SQL_Latin1_General_CP1257_CI_AS";
                case -1694449635:
                    return "SQL_Estonian_CP1257_CS_AS";
                case -1677668323:
                    return "SQL_Estonian_CP1257_CI_AS";
                case -1660895202:
                    return "SQL_Latvian_CP1257_CS_AS";
                case -1644113890:
                    return "SQL_Latvian_CP1257_CI_AS";
                case -1627340769:
                    return "SQL_Lithuanian_CP1257_CS_AS";
                case -1610559457:
                    return "SQL_Lithuanian_CP1257_CI_AS";
                case -1224683515:
                    return "SQL_Danish_Pref_CP1_CI_AS";
                case -1207906294:
                    return "SQL_SwedishPhone_Pref_CP1_CI_AS";
                case -1191129078:
                    return "SQL_SwedishStd_Pref_CP1_CI_AS";
                case -1174351858:
                    return "SQL_Icelandic_Pref_CP1_CI_AS";
                case -771702776:
                    return "SQL_EBCDIC037_CP1_CS_AS";
                case -754925527:
                    return "SQL_EBCDIC273_CP1_CS_AS";
                case -738148347:
                    return "SQL_EBCDIC277_CP1_CS_AS";
                case -721371126:
                    return "SQL_EBCDIC278_CP1_CS_AS";
                case -704593912:
                    return "SQL_EBCDIC280_CP1_CS_AS";
                case -687816664:
                    return "SQL_EBCDIC284_CP1_CS_AS";
                case -671039480:
                    return "SQL_EBCDIC285_CP1_CS_AS";
                case -654262261:
                    return "SQL_EBCDIC297_CP1_CS_AS";
                case 503318536:
                    return "SQL_Latin1_General_CP437_BIN2";
                case 503382024:
                    return "SQL_Latin1_General_CP437_BIN";
                case 520142856:
                    return "SQL_Latin1_General_CP437_CS_AS";
                case 536924168:
                    return "SQL_Latin1_General_CP437_CI_AS";
                case 553701384:
                    return "SQL_Latin1_General_Pref_CP437_CI_AS";
                case 570486792:
                    return "SQL_Latin1_General_CP437_CI_AI";
                case 671090696:
                    return "SQL_Latin1_General_CP850_BIN2";
                case 671154184:
                    return "SQL_Latin1_General_CP850_BIN";
                case 687915016:
                    return "SQL_Latin1_General_CP850_CS_AS";
                case 704696328:
                    return "SQL_Latin1_General_CP850_CI_AS";
                case 721473544:
                    return "SQL_Latin1_General_Pref_CP850_CI_AS";
                case 738258952:
                    return "SQL_Latin1_General_CP850_CI_AI";
                case 822136840:
                    return "SQL_1xCompat_CP850_CI_AS";
                case 855687176:
                    return "SQL_Latin1_General_CP1_CS_AS";
                case 872468488:
                    return "SQL_Latin1_General_CP1_CI_AS";
                case 889245704:
                    return "SQL_Latin1_General_Pref_CP1_CI_AS";
                case 906031112:
                    return "SQL_Latin1_General_CP1_CI_AI";
                case 922796040:
                    return "SQL_AltDiction_CP850_CS_AS";
                case 939577352:
                    return "SQL_AltDiction_Pref_CP850_CI_AS";
                case 956362760:
                    return "SQL_AltDiction_CP850_CI_AI";
                case 973131786:
                    return "SQL_Scandinavian_Pref_CP850_CI_AS";
                case 989904906:
                    return "SQL_Scandinavian_CP850_CS_AS";
                case 1006686218:
                    return "SQL_Scandinavian_CP850_CI_AS";
                case 1023463432:
                    return "SQL_AltDiction_CP850_CI_AS";
                case 1359003656:
                    return "SQL_Latin1_General_CP1250_CS_AS";
                case 1375784968:
                    return "SQL_Latin1_General_CP1250_CI_AS";
                case 1392558084:
                    return "SQL_Czech_CP1250_CS_AS";
                case 1409339396:
                    return "SQL_Czech_CP1250_CI_AS";
                case 1426112525:
                    return "SQL_Hungarian_CP1250_CS_AS";
                case 1442893837:
                    return "SQL_Hungarian_CP1250_CI_AS";
                case 1459666963:
                    return "SQL_Polish_CP1250_CS_AS";
                case 1476448275:
                    return "SQL_Polish_CP1250_CI_AS";
                case 1493221396:
                    return "SQL_Romanian_CP1250_CS_AS";
                case 1510002708:
                    return "SQL_Romanian_CP1250_CI_AS";
                case 1526775830:
                    return "SQL_Croatian_CP1250_CS_AS";
                case 1543557142:
                    return "SQL_Croatian_CP1250_CI_AS";
                case 1560330263:
                    return "SQL_Slovak_CP1250_CS_AS";
                case 1577111575:
                    return "SQL_Slovak_CP1250_CI_AS";
                case 1593884700:
                    return "SQL_Slovenian_CP1250_CS_AS";
                case 1610666012:
                    return "SQL_Slovenian_CP1250_CI_AS";
                case 1761656840:
                    return "SQL_Latin1_General_CP1251_CS_AS";
                case 1778438152:
                    return "SQL_Latin1_General_CP1251_CI_AS";
                case 1795211291:
                    return "SQL_Ukrainian_CP1251_CS_AS";
                case 1811992603:
                    return "SQL_Ukrainian_CP1251_CI_AS";
                case 1895874568:
                    return "SQL_Latin1_General_CP1253_CS_AS";
                case 1912655880:
                    return "SQL_Latin1_General_CP1253_CI_AS";
                case 2013315080:
                    return "SQL_MixDiction_CP1253_CS_AS";
                case 2030096392:
                    return "SQL_AltDiction_CP1253_CS_AS";
                case 2046869512:
                    return "SQL_AltDiction2_CP1253_CS_AS";
                case 2080436232:
                    return "SQL_Latin1_General_CP1253_CI_AI";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decodes a packed collation id into a name. Zero returns null, and SQL80 or earlier
        /// throws. Bits 24 to 31 hold the sort id, property flags start at bit 11 (6 bits on SQL90,
        /// 8 on SQL100 and later), and the low 7 bits index the language tables. A zero sort id
        /// yields language plus suffixes; any other sort id yields a table name, a Compatibility_
        /// name, or an empty string.
        /// </summary>
        internal string GetCollationForId(int id)
        {
            if (id == 0) return null;

            SQLVersion version = m_BackupViews.MajorVersion;
            
            if (version <= SQLVersion.SQL80) throw new UnsupportedSqlServerVersionException();
            
            // The shift copies the sign bit, but & 0xFF drops it, so a negative id still yields a
            // sort id from 0 to 255; -2113875942 gives 130.
            int sortid = (id >> 24) & 0xFF;
         
            int props =  0;

            // Any version that is neither SQL90 nor SQL100-or-later leaves props at 0.
            if (version == SQLVersion.SQL90)
            {
                props = (id >> 11) & 0x3F;
            }
            else if (version >= SQLVersion.SQL100)
            {
                props = (id >> 11) & 0xFF;
            }

            // Seven bits allow 0 to 127, while the language tables end at 100 at most, so larger
            // ids either throw in GetLanguage or come back empty.
            int langID = (id & 0x7F);
             
            StringBuilder buf = new StringBuilder(30);

            // Example: id 53256 on SQL90 has sort id 0, raw props 26 and language 8. Bit 0 is
            // clear, so props shifts to 13 and the result is "Latin1_General_CI_AS", with no _KS
            // or _WS.
            if (sortid == 0)
            {
                buf.Append(GetLanguage(langID));
             
                bool writeLangTags = true;
            
                //Binary2 is a special case
                if ((props & 0x0001) > 0)
                {
                    buf.Append("_BIN2");
                    writeLangTags = false;
                }
                else
                {
                    // Dropping the BIN2 bit lines the remaining flags up with the masks below.
                    // After the shift, 0x10 means _BIN and 0x40 means _100 (SQL100 and later
                    // only).
                    props >>= 1;
                }

                if (writeLangTags)
                {                
                    // _BIN replaces all of the case, accent, kana and width suffixes.
                    if ((props & 0x0010) > 0)
                    {
                        buf.Append("_BIN");
                    }
                    else
                    {
                        if (version >= SQLVersion.SQL100)
                        {
                            buf.Append((props & 0x0040) > 0 ? "_100" : "");
                        }
                        buf.Append((props & 0x0001) > 0 ? "_CI" : "_CS");
                        buf.Append((props & 0x0002) > 0 ? "_AI" : "_AS");
                        // Kana and width suffixes are written when their bit is clear and left out
                        // when it is set, the opposite of the case and accent bits.
                        buf.Append((props & 0x0004) > 0 ? "" : "_KS");
                        buf.Append((props & 0x0008) > 0 ? "" : "_WS");
                    }
                }
            }
            else
            {
                // The table is checked before the range test, so a listed id gets its table name
                // even when its sort id lies in one of the bands.
                string spec = GetSpecialCollation(id);
                if (spec != null)
                {
                    return spec;
                }
                
                // Sort ids outside these inclusive bands leave buf empty, so the method returns an
                // empty string, not null.
                if (In(sortid, 30, 35) || In(sortid, 40, 45) || In(sortid, 49, 61) ||
                        In(sortid, 71, 75) || In(sortid, 80, 98) ||
                        In(sortid, 104, 108) || In(sortid, 112, 114) ||
                        In(sortid, 120, 122) || In(sortid, 124, 124) ||
                        In(sortid, 128, 130) || In(sortid, 136, 138) ||
                        In(sortid, 144, 146) || In(sortid, 152, 160) ||
                        In(sortid, 183, 186) || In(sortid, 192, 206) ||
                        In(sortid, 210, 217))
                {
                    // Example: id 503316480 (sort id 30, props 0, language 0) is not in the table
                    // and yields "Compatibility_30_0_0". Props here are the unshifted bits.
                    buf.Append("Compatibility_");
                    buf.Append(sortid);
                    buf.Append("_");
                    buf.Append(String.Format("{0:x}", (GetLangCode(langID, props))));
                    buf.Append("_");
                    buf.Append(GetPropCode(props));
                }
            }

            return buf.ToString();
        }
        
        /// <summary>
        /// Only subclasses construct resolvers; callers get them through GetNameResolver.
        /// </summary>
        protected SqlNameResolver(BackupViews backupViews)
        {
            m_BackupViews = backupViews; 
        }

        /// <summary>
        /// Returns the cached resolver for the version, creating the matching subclass on first
        /// request. Later requests for the same version return that instance and ignore their
        /// backupViews until Clear runs. A version without a case, such as SQL80, throws
        /// ArgumentException and caches nothing.
        /// </summary>
        internal static SqlNameResolver GetNameResolver(BackupViews backupViews, SQLVersion version)
        {
            // The enum's integer value indexes the 15-slot cache directly.
            int idx = (int)version;
            if (s_NameResolvers[idx] == null)
            {
                switch(version)
                {
                    case SQLVersion.SQL140:
                        s_NameResolvers[idx] = new Sql2017NameResolver(backupViews);
                        break;
                    case SQLVersion.SQL130:
                        s_NameResolvers[idx] = new Sql2016NameResolver(backupViews);
                        break;
                    case SQLVersion.SQL120:
                        s_NameResolvers[idx] = new Sql2014NameResolver(backupViews);
                        break;
                    case SQLVersion.SQL110:
                        s_NameResolvers[idx] = new Sql2012NameResolver(backupViews);
                        break;
                    case SQLVersion.SQL100:
                        s_NameResolvers[idx] = new Sql2008NameResolver(backupViews);
                        break;
                    case SQLVersion.SQL90:
                        s_NameResolvers[idx] = new Sql2005NameResolver(backupViews);
                        break;
                    default:
                        throw new ArgumentException("Unrecognised version of Name Resolver requested : " + version);
                }
            }

            return s_NameResolvers[idx];
        }
        
        
        /// <summary>
        /// Empties every slot, so the next GetNameResolver call builds a new resolver with the
        /// BackupViews it is given.
        /// </summary>
        internal static void Clear()
        {
            for (int i = 0; i < s_NameResolvers.Length; ++i)
            {
                s_NameResolvers[i] = null;
            }
        }

        /// <summary>
        /// Begins a server transaction unless BackupViews already records one, so repeated calls
        /// open it only once. The flag is set only after ExecuteNonQuery returns, so a failing
        /// command leaves it false.
        /// </summary>
        protected void StartTransaction()
        {
            if (m_BackupViews.TransactionInProgress) return;

            IDbCommand DBCommand = m_BackupViews.GetCommand();
            DBCommand.CommandText = "BEGIN TRANSACTION";
            // IDbCommand.CommandTimeout is in seconds, so this allows up to 60000 seconds.
            DBCommand.CommandTimeout = 60000;
            DBCommand.ExecuteNonQuery();

            m_BackupViews.TransactionInProgress = true;
        }

        /// <summary>
        /// Does nothing when no transaction is recorded. The flag is cleared only after the commit
        /// command completes, so a failed commit leaves it set.
        /// </summary>
        protected void Commit()
        {
            if (!m_BackupViews.TransactionInProgress) return;

            IDbCommand DBCommand = m_BackupViews.GetCommand();
            DBCommand.CommandText = "COMMIT TRANSACTION";
            DBCommand.CommandTimeout = 60000;
            DBCommand.ExecuteNonQuery();

            m_BackupViews.TransactionInProgress = false;
        }
    }
}
