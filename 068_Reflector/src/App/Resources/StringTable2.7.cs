/*
 * Turns fixed slices of one shared byte array into strings on demand. Every LoadText method casts
 * the class member TextEncoding to Encoding and the class member EncodedData to byte[], then calls
 * Encoding.GetString with a hard-coded start index and byte count, returning the decoded text
 * typed as object. The methods keep no state of their own and only read those two members, so they
 * may be called in any order and any number of times. Nothing is cached, so each call decodes its
 * bytes again. Many ranges share a start index with a different count, end on the same byte as
 * another range, or abut one, so one stretch of bytes can feed several results.
 */
namespace App.Resources
{
    using System.Text;

    internal sealed partial class StringTable2
    {
        /// <summary>
        /// Worked example of the index and count pair: 0x1f1b2 is 127410 and 0x12 is 18, so
        /// GetString decodes array indices 127410 through 127427 and ignores every other byte of
        /// EncodedData. Every method below follows the same start-plus-count rule.
        /// </summary>
        internal static object LoadText001() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1f1b2, 0x12);

        /// <summary>
        /// Encoding.GetString throws ArgumentOutOfRangeException when index plus count runs past
        /// the array's end. For this entry alone, EncodedData must therefore hold at least 0x1a248
        /// + 0x12 = 0x1a25a bytes.
        /// </summary>
        internal static object LoadText002() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a248, 0x12);

        /// <summary>
        /// The explicit casts are checked at run time. A TextEncoding holding anything other than
        /// an Encoding fails with InvalidCastException before decoding starts, and a null
        /// TextEncoding makes the GetString call throw NullReferenceException. A null EncodedData
        /// passes its cast and then makes GetString throw ArgumentNullException.
        /// </summary>
        internal static object LoadText003() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1f01a, 0x22);

        /// <summary>
        /// The return type is object, not string, so callers must cast the result back to string to
        /// use string members. The value itself is whatever GetString produced for these 0x10
        /// bytes.
        /// </summary>
        internal static object LoadText004() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ee9e, 0x10);

        /// <summary>
        /// Each call runs GetString again over the same 0x26 (38) bytes. A caller that needs the
        /// text many times can keep the returned value instead of calling again.
        /// </summary>
        internal static object LoadText005() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ee2c, 0x26);

        /// <summary>
        /// The result depends only on the bytes at 0x1ecc2 and on the current TextEncoding.
        /// Replacing the encoding object changes the text of every entry in the table at once.
        /// </summary>
        internal static object LoadText006() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ecc2, 0x22);

        /// <summary>
        /// Reads 20 bytes at 0x1e9d6. Counts in this table appear as hex and as decimal literals
        /// interchangeably, so 20 here and 0x14 would mean the same thing.
        /// </summary>
        internal static object LoadText007() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e9d6, 20);

        internal static object LoadText008() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e938, 0x18);

        /// <summary>
        /// This entry's index, 0x19826, is far below its neighbours at 0x1e938 and 0x1e5e0. Offsets
        /// are not sorted by method number, so an entry's position in the array cannot be inferred
        /// from its name.
        /// </summary>
        internal static object LoadText009() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19826, 0x1a);

        /// <summary>
        /// Starts at the same index as LoadText011 but reads only 0x16 (22) of that entry's 40
        /// bytes, so its input is the leading part of LoadText011's input. Changing any byte from
        /// 0x1e5e0 to 0x1e5f5 changes both results.
        /// </summary>
        internal static object LoadText010() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e5e0, 0x16);

        /// <summary>
        /// Covers 0x1e5e0 to 0x1e607 inclusive, enclosing LoadText010's range. The byte sequences
        /// are nested, but whether LoadText010's text is the start of this text depends on
        /// TextEncoding: if a multi-byte character straddles byte 22, the shorter decode ends
        /// differently.
        /// </summary>
        internal static object LoadText011() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e5e0, 40);

        internal static object LoadText012() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e3a4, 20);

        internal static object LoadText013() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1e276, 0x12);

        /// <summary>
        /// At 0x19174, this entry sits between entries at 0x1e276 and 0xf0d4, another case where
        /// the method order says nothing about where the bytes lie.
        /// </summary>
        internal static object LoadText014() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19174, 0x18);

        /// <summary>
        /// At 12 bytes, this is one of the shorter ranges. It lies well below the surrounding
        /// entries, at 0xf0d4.
        /// </summary>
        internal static object LoadText015() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf0d4, 12);

        internal static object LoadText016() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1d886, 0x20);

        internal static object LoadText017() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1d668, 0x22);

        /// <summary>
        /// Ends exactly where LoadText058 begins. 0x18bf6 plus 0x36 (54) is 0x18c2c, so the two
        /// ranges abut without sharing a byte, and widening this count would run into LoadText058's
        /// bytes.
        /// </summary>
        internal static object LoadText018() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18bf6, 0x36);

        internal static object LoadText019() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1d1a2, 0x18);

        internal static object LoadText020() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1cfaa, 0x16);

        internal static object LoadText021() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1cd98, 40);

        internal static object LoadText022() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1cb4e, 0x18);

        internal static object LoadText023() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c97a, 0x16);

        /// <summary>
        /// Shares the start index 0x12d42 with LoadText026 and reads the first 20 of that entry's
        /// 28 bytes.
        /// </summary>
        internal static object LoadText024() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12d42, 20);

        internal static object LoadText025() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c6e2, 0x26);

        /// <summary>
        /// Reads 0x1c (28) bytes from 0x12d42, so bytes 20 through 27 of this range belong to this
        /// entry alone and not to LoadText024.
        /// </summary>
        internal static object LoadText026() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12d42, 0x1c);

        internal static object LoadText027() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c3b2, 0x2e);

        /// <summary>
        /// LoadText028 and LoadText030 both start at 0x1be4c, with 0x1c and 0x38 bytes, so the
        /// longer range is exactly twice the shorter and contains it. LoadText029, between them,
        /// reads its own 0x24-byte range at 0x1bf76.
        /// </summary>
        internal static object LoadText028() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1be4c, 0x1c);

        /// <summary>
        /// Its range, 0x1bf76 to 0x1bf99, does not touch the 0x1be4c ranges used by its two
        /// neighbours.
        /// </summary>
        internal static object LoadText029() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1bf76, 0x24);

        /// <summary>
        /// Spans 0x1be4c to 0x1be83. The first 28 of these bytes are exactly the ones LoadText028
        /// decodes.
        /// </summary>
        internal static object LoadText030() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1be4c, 0x38);

        internal static object LoadText031() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1bbc0, 0x1c);

        /// <summary>
        /// This range, 0x11050 to 0x11069, is the tail of LoadText080's range. 0x11050 is 12 bytes
        /// past 0x11044, and 12 plus 0x1a (26) equals 0x26 (38), so both ranges end at 0x1106a.
        /// </summary>
        internal static object LoadText032() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11050, 0x1a);

        internal static object LoadText033() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b7f6, 0x2e);

        /// <summary>
        /// Repeats the shape of LoadText028 to LoadText030: 0x1c bytes here and 0x38 bytes in
        /// LoadText036, both from 0x1b218, with LoadText035 reading 0x24 bytes elsewhere.
        /// </summary>
        internal static object LoadText034() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b218, 0x1c);

        /// <summary>
        /// Reads 0x24 bytes at 0x1b3e2, outside the 0x1b218 range shared by its neighbours.
        /// </summary>
        internal static object LoadText035() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b3e2, 0x24);

        /// <summary>
        /// Spans 0x1b218 to 0x1b24f and encloses all 28 bytes that LoadText034 decodes.
        /// </summary>
        internal static object LoadText036() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b218, 0x38);

        /// <summary>
        /// Shares 0x1ad66 with LoadText038 and reads 30 of that entry's 0x30 (48) bytes.
        /// </summary>
        internal static object LoadText037() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ad66, 30);

        /// <summary>
        /// Encloses LoadText037's 30 bytes and adds 18 more, ending at 0x1ad95.
        /// </summary>
        internal static object LoadText038() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ad66, 0x30);

        internal static object LoadText039() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a998, 0x1c);

        /// <summary>
        /// The tail of LoadText081's range. 0x1612a is 12 bytes past 0x1611e, and 12 plus 0x1a (26)
        /// is 0x26 (38), so both ranges end at 0x16144.
        /// </summary>
        internal static object LoadText040() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1612a, 0x1a);

        internal static object LoadText041() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a7e8, 0x2e);

        /// <summary>
        /// 0x12 bytes from 0x1a446. LoadText043 reads twice as many bytes from the same start.
        /// </summary>
        internal static object LoadText042() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a446, 0x12);

        /// <summary>
        /// 0x24 (36) bytes from 0x1a446. The first half of these bytes is LoadText042's whole
        /// input.
        /// </summary>
        internal static object LoadText043() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a446, 0x24);

        /// <summary>
        /// A third instance of the pattern: 0x1c and 0x38 bytes from 0x1a01a in LoadText044 and
        /// LoadText046, with LoadText045 reading 0x24 bytes apart from them.
        /// </summary>
        internal static object LoadText044() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a01a, 0x1c);

        /// <summary>
        /// Its range, 0x1a1b0 to 0x1a1d3, stays clear of the 0x1a01a range read by LoadText044 and
        /// LoadText046.
        /// </summary>
        internal static object LoadText045() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a1b0, 0x24);

        /// <summary>
        /// Spans 0x1a01a to 0x1a051 and contains LoadText044's 28 bytes as its first part.
        /// </summary>
        internal static object LoadText046() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a01a, 0x38);

        internal static object LoadText047() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19d40, 0x1c);

        /// <summary>
        /// Shares 0x149a8 with LoadText049, reading 0x1a (26) of that entry's 0x2e (46) bytes.
        /// </summary>
        internal static object LoadText048() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x149a8, 0x1a);

        /// <summary>
        /// Ends at 0x149d5. Bytes 26 through 45 of this range are decoded only here.
        /// </summary>
        internal static object LoadText049() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x149a8, 0x2e);

        internal static object LoadText050() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1473e, 30);

        internal static object LoadText051() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19724, 12);

        internal static object LoadText052() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x196e8, 0x1c);

        internal static object LoadText053() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19584, 0x18);

        internal static object LoadText054() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19412, 0x24);

        internal static object LoadText055() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19100, 0x1c);

        /// <summary>
        /// Shares 0xdd40 with LoadText059 and covers the first 0x18 (24) of its 0x40 (64) bytes.
        /// </summary>
        internal static object LoadText056() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xdd40, 0x18);

        /// <summary>
        /// Reads 50 bytes at 0x18ecc, a range apart from LoadText058 even though both use the same
        /// count.
        /// </summary>
        internal static object LoadText057() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18ecc, 50);

        /// <summary>
        /// Begins at 0x18c2c, the first byte after LoadText018's range, and runs through 0x18c5d.
        /// </summary>
        internal static object LoadText058() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18c2c, 50);

        /// <summary>
        /// At 0x40 (64) bytes, this is among the longest reads in the table, and it encloses
        /// LoadText056's range.
        /// </summary>
        internal static object LoadText059() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xdd40, 0x40);

        internal static object LoadText060() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18648, 0x22);

        internal static object LoadText061() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x184e8, 0x22);

        internal static object LoadText062() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18148, 0x1c);

        internal static object LoadText063() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x17f80, 0x18);

        internal static object LoadText064() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12b22, 20);

        internal static object LoadText065() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x17dbe, 0x26);

        /// <summary>
        /// Reads 0x12 bytes from 0x1785c. LoadText067 reads twice that from the same start.
        /// </summary>
        internal static object LoadText066() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1785c, 0x12);

        internal static object LoadText067() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1785c, 0x24);

        /// <summary>
        /// LoadText068 and LoadText069 share 0x124cc and read 14 and 0x20 (32) bytes, so this
        /// entry's input is the first 14 bytes of the other's.
        /// </summary>
        internal static object LoadText068() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x124cc, 14);

        internal static object LoadText069() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x124cc, 0x20);

        /// <summary>
        /// One of the lowest indices in the table, 0xccc, reading 10 bytes. The whole range ends at
        /// 0xcd6, 8 bytes after LoadText246's range ends at 0xcc4.
        /// </summary>
        internal static object LoadText070() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xccc, 10);

        internal static object LoadText071() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x172d0, 0x2c);

        internal static object LoadText072() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11d86, 30);

        internal static object LoadText073() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3db6, 10);

        internal static object LoadText074() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5d4, 8);

        internal static object LoadText075() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x16d22, 0x24);

        internal static object LoadText076() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x16b5c, 0x26);

        internal static object LoadText077() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x117a8, 0x2a);

        internal static object LoadText078() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x16760, 40);

        internal static object LoadText079() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11284, 0x26);

        /// <summary>
        /// Begins directly after LoadText126's range, since 0x11004 plus 0x40 is 0x11044, and its
        /// last 26 bytes are LoadText032's input.
        /// </summary>
        internal static object LoadText080() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11044, 0x26);

        /// <summary>
        /// Runs from 0x1611e to 0x16143. Its final 0x1a bytes are the ones LoadText040 decodes.
        /// </summary>
        internal static object LoadText081() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1611e, 0x26);

        internal static object LoadText082() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15e52, 0x26);

        internal static object LoadText083() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15d28, 0x2a);

        internal static object LoadText084() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15ad2, 0x26);

        internal static object LoadText085() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x157f8, 0x30);

        internal static object LoadText086() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1554a, 0x24);

        /// <summary>
        /// Covers 0x1531e to 0x1534d. LoadText253 starts 12 bytes in and reads the remaining 0x24
        /// (36) bytes to the same end.
        /// </summary>
        internal static object LoadText087() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1531e, 0x30);

        /// <summary>
        /// Covers 0xf690 to 0xf6b7. LoadText280 reads its last 0x1c (28) bytes, starting 12 bytes
        /// in.
        /// </summary>
        internal static object LoadText088() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf690, 40);

        /// <summary>
        /// Covers 0x14d4a to 0x14d6d. LoadText288 reads its last 0x18 (24) bytes from 0x14d56.
        /// </summary>
        internal static object LoadText089() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x14d4a, 0x24);

        internal static object LoadText090() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x14b12, 0x2e);

        internal static object LoadText091() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x148b6, 0x2c);

        internal static object LoadText092() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x145ce, 40);

        internal static object LoadText093() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x143ec, 0x12);

        internal static object LoadText094() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x142c8, 0x18);

        internal static object LoadText095() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x14108, 0x16);

        /// <summary>
        /// Reads only 8 bytes, at the low index 0x338.
        /// </summary>
        internal static object LoadText096() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x338, 8);

        internal static object LoadText097() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13ed8, 14);

        /// <summary>
        /// Shares 0x13ed8 with LoadText097; the two counts, 14 and 0x16 (22), differ by 8 bytes.
        /// </summary>
        internal static object LoadText098() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13ed8, 0x16);

        internal static object LoadText099() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13d50, 0x24);

        internal static object LoadText100() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13ad0, 0x10);

        internal static object LoadText101() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8f8, 0x10);

        internal static object LoadText102() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13956, 0x18);

        internal static object LoadText103() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13754, 0x18);

        internal static object LoadText104() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xdaac, 0x2a);

        internal static object LoadText105() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1347c, 30);

        /// <summary>
        /// Reads 0x10 bytes from 0x12fb0, the start also used by LoadText108 with 0x1a bytes.
        /// </summary>
        internal static object LoadText106() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12fb0, 0x10);

        internal static object LoadText107() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x131d2, 0x24);

        internal static object LoadText108() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12fb0, 0x1a);

        /// <summary>
        /// The first of three entries at 0xc128. The counts 12, 0x1c (28) and 0x30 (48) nest, so
        /// LoadText118's range contains both of the others.
        /// </summary>
        internal static object LoadText109() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc128, 12);

        internal static object LoadText110() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12c3c, 0x10);

        /// <summary>
        /// Shares 0x12c3c with LoadText111, which reads 0x22 (34) bytes against this entry's 0x10.
        /// </summary>
        internal static object LoadText111() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12c3c, 0x22);

        internal static object LoadText112() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12abe, 0x26);

        internal static object LoadText113() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xcbcc, 0x3a);

        internal static object LoadText114() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1261e, 0x30);

        internal static object LoadText115() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x123e6, 0x18);

        internal static object LoadText116() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x121d4, 0x1e);

        /// <summary>
        /// The middle of the three 0xc128 ranges, ending at 0xc143.
        /// </summary>
        internal static object LoadText117() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc128, 0x1c);

        /// <summary>
        /// The widest of the 0xc128 ranges, ending at 0xc157.
        /// </summary>
        internal static object LoadText118() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc128, 0x30);

        /// <summary>
        /// LoadText119 and LoadText120 share 0x119f0 and differ by only four bytes, 0x1e against
        /// 0x22.
        /// </summary>
        internal static object LoadText119() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x119f0, 0x1e);

        internal static object LoadText120() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x119f0, 0x22);

        /// <summary>
        /// Its index, 0x27574, is far above all its neighbours, which lie near 0xb57c and 0x1152e.
        /// </summary>
        internal static object LoadText121() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x27574, 20);

        internal static object LoadText122() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xb57c, 0x18);

        internal static object LoadText123() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1152e, 0x16);

        internal static object LoadText124() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11468, 0x1a);

        internal static object LoadText125() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x111d6, 0x10);

        /// <summary>
        /// Ends at 0x11044, the first byte of LoadText080's range, so the two ranges sit back to
        /// back.
        /// </summary>
        internal static object LoadText126() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x11004, 0x40);

        internal static object LoadText127() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x109d2, 0x1c);

        /// <summary>
        /// Shares 0x104a4 with LoadText130, reading 14 of that entry's 0x18 (24) bytes.
        /// </summary>
        internal static object LoadText128() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x104a4, 14);

        internal static object LoadText129() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x10702, 0x22);

        internal static object LoadText130() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x104a4, 0x18);

        internal static object LoadText131() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x102fc, 0x1a);

        internal static object LoadText132() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x100e6, 0x2a);

        internal static object LoadText133() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xfcae, 40);

        internal static object LoadText134() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x9a22, 0x18);

        internal static object LoadText135() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf98c, 0x16);

        /// <summary>
        /// Shares 0xf578 with LoadText137, which reads 0x2a (42) bytes against this entry's 0x18.
        /// </summary>
        internal static object LoadText136() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf578, 0x18);

        internal static object LoadText137() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf578, 0x2a);

        /// <summary>
        /// Shares 0xefaa with LoadText139, reading 0x18 (24) of its 0x2c (44) bytes.
        /// </summary>
        internal static object LoadText138() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xefaa, 0x18);

        internal static object LoadText139() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xefaa, 0x2c);

        internal static object LoadText140() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xee1a, 0x20);

        internal static object LoadText141() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xec54, 0x18);

        internal static object LoadText142() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8d2a, 0x12);

        internal static object LoadText143() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xe95a, 0x20);

        internal static object LoadText144() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8ab0, 0x2a);

        internal static object LoadText145() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xe356, 0x22);

        internal static object LoadText146() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xe1c6, 0x1a);

        internal static object LoadText147() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xe102, 0x24);

        internal static object LoadText148() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xdea0, 0x26);

        internal static object LoadText149() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xdce0, 0x3a);

        internal static object LoadText150() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xda0a, 0x24);

        /// <summary>
        /// Shares 0x77f8 with LoadText152, reading 0x1c (28) of its 0x30 (48) bytes.
        /// </summary>
        internal static object LoadText151() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x77f8, 0x1c);

        internal static object LoadText152() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x77f8, 0x30);

        internal static object LoadText153() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xd292, 0x24);

        internal static object LoadText154() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xd0ae, 0x2a);

        /// <summary>
        /// Reads 8 bytes from 0x2fa. LoadText157 reads 0x20 (32) from the same start, so this is
        /// its first quarter.
        /// </summary>
        internal static object LoadText155() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2fa, 8);

        internal static object LoadText156() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xcde6, 0x16);

        internal static object LoadText157() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2fa, 0x20);

        internal static object LoadText158() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3378, 10);

        internal static object LoadText159() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x68f2, 0x12);

        internal static object LoadText160() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc9c8, 0x20);

        internal static object LoadText161() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc82c, 0x1a);

        internal static object LoadText162() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc64a, 0x16);

        /// <summary>
        /// The first of three entries at 0x5e1a, with counts 20, 40 and 0x3a (58). Each longer
        /// range contains every shorter one.
        /// </summary>
        internal static object LoadText163() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5e1a, 20);

        internal static object LoadText164() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5e1a, 40);

        /// <summary>
        /// The longest 0x5e1a range, ending at 0x5e53.
        /// </summary>
        internal static object LoadText165() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5e1a, 0x3a);

        internal static object LoadText166() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xbe9c, 0x18);

        internal static object LoadText167() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x59ec, 0x16);

        internal static object LoadText168() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xb8d8, 0x2a);

        internal static object LoadText169() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xb5d2, 30);

        /// <summary>
        /// At 6 bytes, this is the shortest count in the table. Every count, from this 6 up to 0x42
        /// (66), is even.
        /// </summary>
        internal static object LoadText170() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2ce2, 6);

        /// <summary>
        /// At 0x3b494, this index jumps far above its neighbours near 0xad10 and 0xb5d2.
        /// </summary>
        internal static object LoadText171() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b494, 0x22);

        internal static object LoadText172() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xad10, 40);

        internal static object LoadText173() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xaa82, 0x20);

        internal static object LoadText174() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa8c2, 0x20);

        /// <summary>
        /// Shares 0xf84 with LoadText195 (0x1a bytes), although the two sit far apart in method
        /// order.
        /// </summary>
        internal static object LoadText175() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf84, 10);

        /// <summary>
        /// The first of three entries at 0x3be6, with counts 14, 0x22 (34) and 0x34 (52), which
        /// nest the same way as the 0x5e1a group.
        /// </summary>
        internal static object LoadText176() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3be6, 14);

        internal static object LoadText177() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa1ca, 0x20);

        internal static object LoadText178() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa410, 40);

        /// <summary>
        /// LoadText177 and LoadText179 share 0xa1ca, with 0x20 and 60 bytes, while LoadText178
        /// between them reads 40 bytes at 0xa410.
        /// </summary>
        internal static object LoadText179() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa1ca, 60);

        internal static object LoadText180() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3be6, 0x22);

        /// <summary>
        /// The widest 0x3be6 range, spanning 0x3be6 to 0x3c19.
        /// </summary>
        internal static object LoadText181() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3be6, 0x34);

        internal static object LoadText182() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x983a, 0x20);

        internal static object LoadText183() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x9506, 0x1e);

        /// <summary>
        /// Shares 0x9506 with LoadText183 and extends its 30 bytes to 50.
        /// </summary>
        internal static object LoadText184() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x9506, 50);

        /// <summary>
        /// Begins at 0x3196, exactly where LoadText232's range ends, because 0x317c plus 0x1a (26)
        /// is 0x3196.
        /// </summary>
        internal static object LoadText185() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3196, 14);

        internal static object LoadText186() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x90e2, 0x20);

        /// <summary>
        /// Shares 0x1c3a with LoadText190, which reads 0x2e (46) bytes against this entry's 0x1c.
        /// </summary>
        internal static object LoadText187() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c3a, 0x1c);

        internal static object LoadText188() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2aae, 0x24);

        internal static object LoadText189() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8c9a, 0x38);

        internal static object LoadText190() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c3a, 0x2e);

        /// <summary>
        /// Shares 0x84b2 with LoadText192, reading 30 of its 0x30 (48) bytes.
        /// </summary>
        internal static object LoadText191() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x84b2, 30);

        internal static object LoadText192() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x84b2, 0x30);

        internal static object LoadText193() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8164, 0x1c);

        internal static object LoadText194() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7f8e, 0x26);

        internal static object LoadText195() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf84, 0x1a);

        internal static object LoadText196() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7c78, 0x2e);

        /// <summary>
        /// Shares 0x785a with LoadText198; the counts, 20 and 0x1c (28), differ by 8 bytes.
        /// </summary>
        internal static object LoadText197() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x785a, 20);

        internal static object LoadText198() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x785a, 0x1c);

        internal static object LoadText199() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7656, 0x22);

        internal static object LoadText200() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x776, 14);

        internal static object LoadText201() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7374, 0x10);

        /// <summary>
        /// One of the high indices, 0x37e68, appearing among entries below 0x8000.
        /// </summary>
        internal static object LoadText202() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x37e68, 30);

        internal static object LoadText203() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6f18, 0x34);

        internal static object LoadText204() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6b7a, 10);

        internal static object LoadText205() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6a96, 0x24);

        /// <summary>
        /// Shares 0x6650 with LoadText207, which reads 50 bytes against this entry's 30.
        /// </summary>
        internal static object LoadText206() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6650, 30);

        internal static object LoadText207() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6650, 50);

        internal static object LoadText208() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2874, 0x16);

        internal static object LoadText209() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x36ef6, 0x20);

        internal static object LoadText210() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5ecc, 0x18);

        internal static object LoadText211() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3bd8c, 0x2a);

        internal static object LoadText212() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5be6, 0x2c);

        /// <summary>
        /// Shares 0x43ac with LoadText220 (40 bytes), even though the two are seven methods apart.
        /// </summary>
        internal static object LoadText213() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x43ac, 20);

        internal static object LoadText214() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x536c, 0x26);

        internal static object LoadText215() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b45c, 0x2e);

        /// <summary>
        /// At 0x42 (66) bytes, this is tied for the longest count in the table, and it encloses
        /// LoadText214's 0x26 bytes from the same start.
        /// </summary>
        internal static object LoadText216() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x536c, 0x42);

        internal static object LoadText217() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4dc2, 0x26);

        /// <summary>
        /// Shares 0x4954 with LoadText219, reading 0x24 (36) of its 0x38 (56) bytes.
        /// </summary>
        internal static object LoadText218() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4954, 0x24);

        internal static object LoadText219() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4954, 0x38);

        internal static object LoadText220() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x43ac, 40);

        internal static object LoadText221() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x41b4, 0x26);

        internal static object LoadText222() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3f7a, 0x16);

        internal static object LoadText223() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3a40e, 0x12);

        /// <summary>
        /// The first of three entries at 0x2c90, with counts 8, 0x18 (24) and 0x2c (44).
        /// LoadText234 contains the other two.
        /// </summary>
        internal static object LoadText224() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c90, 8);

        internal static object LoadText225() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3ce6, 12);

        /// <summary>
        /// Shares 0x3ce6 with LoadText226, reading 12 of its 30 bytes.
        /// </summary>
        internal static object LoadText226() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3ce6, 30);

        internal static object LoadText227() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3bc4, 0x12);

        internal static object LoadText228() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39f52, 0x22);

        /// <summary>
        /// Shares 0x3442 with LoadText231, reading 0x1a (26) of its 0x36 (54) bytes.
        /// </summary>
        internal static object LoadText229() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3442, 0x1a);

        internal static object LoadText230() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x36b4, 0x22);

        internal static object LoadText231() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3442, 0x36);

        /// <summary>
        /// Ends at 0x3196, the start of LoadText185, so any longer count here would overlap that
        /// entry's bytes.
        /// </summary>
        internal static object LoadText232() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x317c, 0x1a);

        internal static object LoadText233() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c90, 0x18);

        internal static object LoadText234() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c90, 0x2c);

        /// <summary>
        /// Ends at 0x39026 (0x3900a plus 0x1c), exactly where LoadText285 begins.
        /// </summary>
        internal static object LoadText235() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3900a, 0x1c);

        /// <summary>
        /// Begins at 0x38e14, the byte right after LoadText286's range (0x38dde plus 0x36).
        /// </summary>
        internal static object LoadText236() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38e14, 0x20);

        internal static object LoadText237() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1d4c, 0x1a);

        internal static object LoadText238() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b68, 0x24);

        internal static object LoadText239() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a14, 0x1c);

        internal static object LoadText240() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2dafc, 0x2e);

        internal static object LoadText241() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1374, 0x18);

        internal static object LoadText242() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x123a, 20);

        internal static object LoadText243() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x115e, 0x24);

        internal static object LoadText244() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf56, 0x16);

        internal static object LoadText245() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x326ac, 0x20);

        internal static object LoadText246() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xcae, 0x16);

        internal static object LoadText247() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x946, 30);

        internal static object LoadText248() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x946, 0x22);

        /// <summary>
        /// Index 0 is the array's first byte. LoadText249, LoadText250 and LoadText252 read 20,
        /// 0x26 (38) and 0x42 (66) bytes from it, so each range contains the shorter ones.
        /// </summary>
        internal static object LoadText249() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0, 20);

        internal static object LoadText250() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0, 0x26);

        /// <summary>
        /// Reads 0x2e bytes at 0x406, past the end of LoadText252's 66-byte range at the array's
        /// start.
        /// </summary>
        internal static object LoadText251() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x406, 0x2e);

        internal static object LoadText252() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0, 0x42);

        /// <summary>
        /// The tail of LoadText087's range: it starts 12 bytes after 0x1531e and ends with it at
        /// 0x1534e.
        /// </summary>
        internal static object LoadText253() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1532a, 0x24);

        /// <summary>
        /// Has the highest end in the table. 0x3c74e plus 0x38 is 0x3c786, which is 247,686, so
        /// EncodedData must be at least 247,686 bytes long for every method in this table to
        /// succeed.
        /// </summary>
        internal static object LoadText254() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c74e, 0x38);

        internal static object LoadText255() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x30fd4, 0x1a);

        internal static object LoadText256() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c030, 0x16);

        /// <summary>
        /// Shares 0x3c030 with LoadText256, extending its 0x16 (22) bytes to 40.
        /// </summary>
        internal static object LoadText257() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c030, 40);

        internal static object LoadText258() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3bd30, 30);

        internal static object LoadText259() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3ba7c, 30);

        internal static object LoadText260() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b8a0, 0x1a);

        internal static object LoadText261() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b6c4, 0x38);

        internal static object LoadText262() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x35f8e, 0x1c);

        internal static object LoadText263() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b072, 0x1c);

        /// <summary>
        /// Shares 0x3b072 with LoadText263; the counts, 0x20 and 0x1c, differ by four bytes.
        /// </summary>
        internal static object LoadText264() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3b072, 0x20);

        internal static object LoadText265() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4232, 0x12);

        internal static object LoadText266() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3ae10, 0x2c);

        internal static object LoadText267() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x261f2, 0x18);

        internal static object LoadText268() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3abba, 14);

        internal static object LoadText269() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x23bce, 0x1c);

        /// <summary>
        /// From LoadText253 on, most indices fall from 0x3c74e downward, but this entry, at
        /// 0x1a5ca, reaches back into the lower part of the array.
        /// </summary>
        internal static object LoadText270() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1a5ca, 0x10);

        internal static object LoadText271() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x207aa, 0x12);

        internal static object LoadText272() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3a7a2, 0x2e);

        internal static object LoadText273() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c74a, 12);

        internal static object LoadText274() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3a486, 20);

        internal static object LoadText275() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x28552, 10);

        internal static object LoadText276() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x348a6, 30);

        internal static object LoadText277() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3a0e4, 0x26);

        internal static object LoadText278() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39cba, 0x3a);

        internal static object LoadText279() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39b0c, 30);

        /// <summary>
        /// Covers the last 28 bytes of LoadText088's range, since 0xf69c is 12 bytes past 0xf690,
        /// so both ranges end at 0xf6b8.
        /// </summary>
        internal static object LoadText280() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf69c, 0x1c);

        internal static object LoadText281() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39856, 0x30);

        internal static object LoadText282() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x33ab6, 12);

        internal static object LoadText283() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3949a, 30);

        internal static object LoadText284() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38dde, 0x1a);

        /// <summary>
        /// Starts at 0x39026, directly after LoadText235's range.
        /// </summary>
        internal static object LoadText285() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39026, 0x22);

        /// <summary>
        /// Shares 0x38dde with LoadText284 and ends at 0x38e14, where LoadText236 begins.
        /// </summary>
        internal static object LoadText286() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38dde, 0x36);

        internal static object LoadText287() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2598e, 0x1a);

        /// <summary>
        /// Covers the last 24 bytes of LoadText089's range: 0x14d56 is 12 bytes past 0x14d4a, and
        /// both ranges end at 0x14d6e.
        /// </summary>
        internal static object LoadText288() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x14d56, 0x18);

        internal static object LoadText289() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x32cc0, 0x2c);

        internal static object LoadText290() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3897e, 0x1a);

        internal static object LoadText291() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38810, 40);

        internal static object LoadText292() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38656, 12);

        internal static object LoadText293() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38620, 30);

        internal static object LoadText294() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38544, 0x22);

        /// <summary>
        /// Reads just 8 bytes, at 0x2059c, well below the neighbouring indices near 0x38000.
        /// </summary>
        internal static object LoadText295() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2059c, 8);

        internal static object LoadText296() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x38370, 0x20);

        internal static object LoadText297() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x381e0, 20);

        internal static object LoadText298() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x32064, 0x24);

        internal static object LoadText299() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c370, 0x26);

        internal static object LoadText300() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x37d4a, 0x2a);

        internal static object LoadText301() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x37b64, 40);

        internal static object LoadText302() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x378ca, 0x26);

        internal static object LoadText303() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x37770, 0x26);

        /// <summary>
        /// Uses the same 0x26 (38) count as LoadText302 and LoadText303, but at an independent
        /// index, so editing the bytes at 0x372e0 changes only this entry's text.
        /// </summary>
        internal static object LoadText304() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x372e0, 0x26);
    }
}
