/*
 * Holds text as slices of one shared byte array and hands each slice back as a string. Every
 * static accessor decodes a fixed range of EncodedData with the Encoding stored in TextEncoding
 * and returns the result typed as object, so callers must cast it back to string. Both fields are
 * cast again on each call, and nothing is cached, so every call decodes afresh. Each method name
 * gives the slice's start and byte count in decimal, while most bodies write them in hex. Many
 * slices abut or overlap, and every offset and length here is even.
 */
namespace LicensingForms
{
    using System.Text;

    internal sealed partial class StringTable
    {
        /// <summary>
        /// Reads bytes 20612 to 20667 (0x5084 is 20612, 0x38 is 56). Encoding.GetString(bytes,
        /// index, count) throws ArgumentOutOfRangeException when index plus count passes the
        /// array's end, so EncodedData must hold at least 20668 bytes. A cast throws
        /// InvalidCastException if either field has the wrong type. This slice starts exactly where
        /// ReadTextAt20590Len22 ends.
        /// </summary>
        internal static object ReadTextAt20612Len56() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5084, 0x38);

        /// <summary>
        /// 0x2914 is 10516, and the count is written in decimal. The slice ends at byte 10556,
        /// which is exactly where ReadTextAt10556Len36 begins.
        /// </summary>
        internal static object ReadTextAt10516Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2914, 40);

        /// <summary>
        /// 0x7bf6 is 31734, so this covers 31734 to 31777. It continues a run of adjacent slices:
        /// 31680 plus 38 gives 31718, and 31718 plus 16 gives 31734.
        /// </summary>
        internal static object ReadTextAt31734Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7bf6, 0x2c);

        /// <summary>
        /// 0x22b2 works out as 8192 + 512 + 176 + 2 = 8882. With 0x3a = 58 bytes, the slice ends
        /// just before 8940.
        /// </summary>
        internal static object ReadTextAt8882Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x22b2, 0x3a);

        /// <summary>
        /// 0x1f44 is 8004 and 0x24 is 36, so this reads bytes 8004 to 8039.
        /// </summary>
        internal static object ReadTextAt8004Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1f44, 0x24);

        internal static object ReadTextAt7530Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1d6a, 0x2a);

        /// <summary>
        /// Covers bytes 6830 to 6865. It opens a chain of three back-to-back slices: this one ends
        /// at 6866, the 6866-length-38 slice ends at 6904, and the 6904-length-44 slice ends at
        /// 6948.
        /// </summary>
        internal static object ReadTextAt6830Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1aae, 0x24);

        /// <summary>
        /// Starts at 6494, where ReadTextAt6440Len54 stops (6440 + 54). It ends at 6536.
        /// </summary>
        internal static object ReadTextAt6494Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x195e, 0x2a);

        internal static object ReadTextAt25318Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x62e6, 0x2c);

        internal static object ReadTextAt4852Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12f4, 0x2e);

        /// <summary>
        /// 0x105c is 4188, and 4188 + 46 = 4234, which is where ReadTextAt4234Len6 starts.
        /// </summary>
        internal static object ReadTextAt4188Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x105c, 0x2e);

        /// <summary>
        /// Uses the first 26 of the 44 bytes that ReadTextAt394Len44 reads (394 to 419). It still
        /// decodes them as a separate string on its own call.
        /// </summary>
        internal static object ReadTextAt394Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18a, 0x1a);

        internal static object ReadTextAt3244Len52() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xcac, 0x34);

        /// <summary>
        /// 0x4e82 is 20098 and the count of 50 is in decimal. The slice ends at 20148, the start of
        /// ReadTextAt20148Len38.
        /// </summary>
        internal static object ReadTextAt20098Len50() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4e82, 50);

        /// <summary>
        /// 0x762 is 1890, and 1890 + 48 = 1938, where ReadTextAt1938Len32 begins.
        /// </summary>
        internal static object ReadTextAt1890Len48() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x762, 0x30);

        /// <summary>
        /// Starts at 1068, where ReadTextAt1040Len28 ends (1040 + 28), and runs to 1103.
        /// </summary>
        internal static object ReadTextAt1068Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x42c, 0x24);

        /// <summary>
        /// Reads 394 to 437. Its end, 438, is the shared start of the two 438 slices. Its start,
        /// 394, is the end of ReadTextAt376Len18.
        /// </summary>
        internal static object ReadTextAt394Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x18a, 0x2c);

        /// <summary>
        /// Shares its start with ReadTextAt15440Len46, so these 36 bytes are the first part of that
        /// 46-byte range.
        /// </summary>
        internal static object ReadTextAt15440Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c50, 0x24);

        /// <summary>
        /// Ends at 15486, which is where ReadTextAt15486Len58 starts. It begins where
        /// ReadTextAt15376Len64 ends (15376 + 64 = 15440).
        /// </summary>
        internal static object ReadTextAt15440Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c50, 0x2e);

        internal static object ReadTextAt33080Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8138, 0x2a);

        /// <summary>
        /// Covers 32622 to 32665. It ends where ReadTextAt32666Len34 starts.
        /// </summary>
        internal static object ReadTextAt32622Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7f6e, 0x2c);

        /// <summary>
        /// Starts at 16760 (0x4178). The 12-byte slice with the same start reads only its first 12
        /// bytes.
        /// </summary>
        internal static object ReadTextAt16760Len56() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4178, 0x38);

        internal static object ReadTextAt28080Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6db0, 0x2a);

        internal static object ReadTextAt27500Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6b6c, 0x1a);

        /// <summary>
        /// 0x6a58 is 27224, and 27224 + 30 = 27254, which is where ReadTextAt27254Len8 begins.
        /// </summary>
        internal static object ReadTextAt27224Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6a58, 30);

        /// <summary>
        /// Ends at 26834 (26812 + 22), the start of ReadTextAt26834Len40.
        /// </summary>
        internal static object ReadTextAt26812Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x68bc, 0x16);

        internal static object ReadTextAt26166Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6636, 0x1c);

        /// <summary>
        /// 25920 + 22 = 25942, where ReadTextAt25942Len36 begins.
        /// </summary>
        internal static object ReadTextAt25920Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6540, 0x16);

        /// <summary>
        /// Reads the first 24 bytes of the range that ReadTextAt24778Len34 reads in full, 24778 to
        /// 24811.
        /// </summary>
        internal static object ReadTextAt24778Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x60ca, 0x18);

        internal static object ReadTextAt25150Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x623e, 0x22);

        /// <summary>
        /// Same start as the 24-byte slice at 24778, plus ten more bytes, ending at 24812.
        /// </summary>
        internal static object ReadTextAt24778Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x60ca, 0x22);

        internal static object ReadTextAt22236Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x56dc, 0x1c);

        /// <summary>
        /// Picks up at 21918, where ReadTextAt21896Len22 ends (21896 + 22), and ends at 21948.
        /// </summary>
        internal static object ReadTextAt21918Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x559e, 30);

        /// <summary>
        /// Only the first 12 bytes, 16760 to 16771, of the 56-byte slice that starts at the same
        /// offset.
        /// </summary>
        internal static object ReadTextAt16760Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4178, 12);

        /// <summary>
        /// 21164 + 36 = 21200, so ReadTextAt21200Len22 continues directly after this slice.
        /// </summary>
        internal static object ReadTextAt21164Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x52ac, 0x24);

        /// <summary>
        /// Ends at 20612, exactly where ReadTextAt20612Len56 starts.
        /// </summary>
        internal static object ReadTextAt20590Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x506e, 0x16);

        internal static object ReadTextAt20244Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4f14, 30);

        /// <summary>
        /// Uses the first 22 of the 32 bytes that start at 19490 (0x4c22).
        /// </summary>
        internal static object ReadTextAt19490Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4c22, 0x16);

        /// <summary>
        /// The longer of the two slices that start at 19490. It ends at 19522.
        /// </summary>
        internal static object ReadTextAt19490Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4c22, 0x20);

        /// <summary>
        /// Starts where ReadTextAt18306Len62 ends (18306 + 62 = 18368) and stops before 18396.
        /// </summary>
        internal static object ReadTextAt18368Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x47c0, 0x1c);

        internal static object ReadTextAt17736Len66() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4548, 0x42);

        internal static object ReadTextAt16682Len52() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x412a, 0x34);

        /// <summary>
        /// Part of an unbroken run of slices: 2128 + 22 = 2150, 2150 + 36 = 2186, 2186 + 20 = 2206,
        /// 2206 + 22 = 2228, and 2228 + 14 = 2242.
        /// </summary>
        internal static object ReadTextAt2150Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x866, 0x24);

        /// <summary>
        /// Begins at 14778, which is where ReadTextAt14674Len104 ends. With 0x36 = 54 bytes it ends
        /// at 14832.
        /// </summary>
        internal static object ReadTextAt14778Len54() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x39ba, 0x36);

        /// <summary>
        /// 13772 + 32 = 13804, the start of ReadTextAt13804Len22.
        /// </summary>
        internal static object ReadTextAt13772Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x35cc, 0x20);

        /// <summary>
        /// Follows directly after ReadTextAt13252Len26 (13252 + 26 = 13278) and ends at 13316.
        /// </summary>
        internal static object ReadTextAt13278Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x33de, 0x26);

        internal static object ReadTextAt12794Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x31fa, 0x20);

        /// <summary>
        /// Ends at 14414, which is where ReadTextAt14414Len34 begins. The two together span 14380
        /// to 14447.
        /// </summary>
        internal static object ReadTextAt14380Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x382c, 0x22);

        internal static object ReadTextAt11744Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2de0, 0x26);

        internal static object ReadTextAt10968Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2ad8, 40);

        /// <summary>
        /// Only the first 22 bytes of the 2150 range that ReadTextAt2150Len36 reads in full.
        /// </summary>
        internal static object ReadTextAt2150Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x866, 0x16);

        /// <summary>
        /// 9676 + 46 = 9722, which is where the 486-byte ReadTextAt9722Len486 begins.
        /// </summary>
        internal static object ReadTextAt9676Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x25cc, 0x2e);

        /// <summary>
        /// Shares its start, 8310 (0x2076), with ReadTextAt8310Len40 and reads its first 32 bytes.
        /// </summary>
        internal static object ReadTextAt8310Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2076, 0x20);

        internal static object ReadTextAt8310Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2076, 40);

        /// <summary>
        /// Begins where ReadTextAt26812Len22 ends and runs to 26873.
        /// </summary>
        internal static object ReadTextAt26834Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x68d2, 40);

        internal static object ReadTextAt7250Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1c52, 0x20);

        internal static object ReadTextAt6866Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1ad2, 0x26);

        /// <summary>
        /// 0x1928 is 6440 and 0x36 is 54, so the slice ends at 6494, where ReadTextAt6494Len42
        /// begins.
        /// </summary>
        internal static object ReadTextAt6440Len54() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1928, 0x36);

        /// <summary>
        /// Starts at 5630, right after ReadTextAt5622Len8 (5622 + 8), and ends at 5669.
        /// </summary>
        internal static object ReadTextAt5630Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15fe, 40);

        /// <summary>
        /// Last link in a chain of adjacent slices: 4428 + 216 = 4644, 4644 + 14 = 4658, 4658 + 80
        /// = 4738. This one ends at 4784.
        /// </summary>
        internal static object ReadTextAt4738Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1282, 0x2e);

        /// <summary>
        /// Shares its start with ReadTextAt3198Len46 and covers that slice's first 32 bytes. The
        /// 3198 start is the end of ReadTextAt3162Len36.
        /// </summary>
        internal static object ReadTextAt3198Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc7e, 0x20);

        internal static object ReadTextAt6904Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1af8, 0x2c);

        /// <summary>
        /// The full 46-byte range from 3198 (0xc7e) to 3243.
        /// </summary>
        internal static object ReadTextAt3198Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc7e, 0x2e);

        /// <summary>
        /// Follows ReadTextAt3810Len24 (3810 + 24 = 3834) and ends at 3876, the start of
        /// ReadTextAt3876Len4.
        /// </summary>
        internal static object ReadTextAt3834Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xefa, 0x2a);

        internal static object ReadTextAt1938Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x792, 0x20);

        /// <summary>
        /// Sits in a chain: 16936 + 42 = 16978, 16978 + 26 = 17004, 17004 + 70 = 17074, and 17074 +
        /// 12 = 17086.
        /// </summary>
        internal static object ReadTextAt16978Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4252, 0x1a);

        /// <summary>
        /// Starts at 904, where ReadTextAt890Len14 ends, and runs to 923.
        /// </summary>
        internal static object ReadTextAt904Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x388, 20);

        internal static object ReadTextAt16272Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3f90, 20);

        internal static object ReadTextAt150Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x96, 0x1a);

        /// <summary>
        /// Opens a run of three adjacent slices: 34398 + 28 = 34426, 34426 + 34 = 34460, and 34460
        /// + 52 = 34512. EncodedData must therefore be at least 34512 bytes long for the last of
        /// them.
        /// </summary>
        internal static object ReadTextAt34398Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x865e, 0x1c);

        internal static object ReadTextAt14414Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x384e, 0x22);

        internal static object ReadTextAt33424Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8290, 0x22);

        internal static object ReadTextAt13252Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x33c4, 0x1a);

        internal static object ReadTextAt32666Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7f9a, 0x22);

        /// <summary>
        /// 31680 + 38 = 31718, which is where ReadTextAt31718Len16 starts.
        /// </summary>
        internal static object ReadTextAt31680Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7bc0, 0x26);

        internal static object ReadTextAt30780Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x783c, 20);

        internal static object ReadTextAt34426Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x867a, 0x22);

        /// <summary>
        /// 0x1fc is 508, and 508 + 40 = 548, the shared start of the 548-length-8 and 548-length-4
        /// slices.
        /// </summary>
        internal static object ReadTextAt508Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1fc, 40);

        internal static object ReadTextAt1152Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x480, 0x22);

        /// <summary>
        /// Starts at 1830, where ReadTextAt1806Len24 ends, and stops before 1850.
        /// </summary>
        internal static object ReadTextAt1830Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x726, 20);

        /// <summary>
        /// Begins at 1534, the end of ReadTextAt1450Len84, and runs to 1553.
        /// </summary>
        internal static object ReadTextAt1534Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5fe, 20);

        internal static object ReadTextAt2186Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x88a, 20);

        internal static object ReadTextAt22352Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5750, 0x16);

        /// <summary>
        /// Middle of the run 3118, 3162, 3198: the 44-byte slice ends here, and this 36-byte slice
        /// ends at 3198.
        /// </summary>
        internal static object ReadTextAt3162Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc5a, 0x24);

        /// <summary>
        /// 2774 + 8 = 2782, so ReadTextAt2782Len2 reads the two bytes directly after this one.
        /// </summary>
        internal static object ReadTextAt2774Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xad6, 8);

        internal static object ReadTextAt3876Len4() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf24, 4);

        /// <summary>
        /// 0xee2 is 3810. This 24-byte slice ends at 3834.
        /// </summary>
        internal static object ReadTextAt3810Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xee2, 0x18);

        internal static object ReadTextAt3484Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xd9c, 0x1c);

        /// <summary>
        /// Part of the run 4094 + 14 = 4108, 4108 + 20 = 4128, 4128 + 8 = 4136, 4136 + 4 = 4140.
        /// </summary>
        internal static object ReadTextAt4108Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x100c, 20);

        internal static object ReadTextAt4382Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x111e, 14);

        internal static object ReadTextAt4234Len6() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x108a, 6);

        /// <summary>
        /// Offset and count are written in decimal here. Two bytes is the smallest count used in
        /// this table.
        /// </summary>
        internal static object ReadTextAt70Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 70, 2);

        /// <summary>
        /// Starts at 5584, where ReadTextAt5572Len12 ends (5572 + 12), and ends at 5606.
        /// </summary>
        internal static object ReadTextAt5584Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15d0, 0x16);

        internal static object ReadTextAt4934Len48() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1346, 0x30);

        internal static object ReadTextAt14222Len4() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x378e, 4);

        internal static object ReadTextAt13804Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x35ec, 0x16);

        internal static object ReadTextAt13534Len74() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x34de, 0x4a);

        internal static object ReadTextAt4268Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x10ac, 8);

        /// <summary>
        /// Reads the first 62 of the 88 bytes that start at 5996 (0x176c).
        /// </summary>
        internal static object ReadTextAt5996Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x176c, 0x3e);

        /// <summary>
        /// 0x2ce2 is 11490 and 0x84 is 132, so the slice ends at 11622. It sits in the run 11302,
        /// 11316, 11352, 11490, 11622, where each slice starts where the previous one ends, up to
        /// 11690.
        /// </summary>
        internal static object ReadTextAt11490Len132() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2ce2, 0x84);

        internal static object ReadTextAt9080Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2378, 0x24);

        /// <summary>
        /// 0x20de is 8414 and 0x9c is 156, so the slice ends at 8570, where ReadTextAt8570Len26
        /// starts.
        /// </summary>
        internal static object ReadTextAt8414Len156() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x20de, 0x9c);

        /// <summary>
        /// Bytes 630 and 631, which also lie inside the 90-byte range that starts at 622 (622 to
        /// 711).
        /// </summary>
        internal static object ReadTextAt630Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 630, 2);

        /// <summary>
        /// The longer slice at 5996, ending at 6084. The 62-byte slice with the same start is its
        /// leading part.
        /// </summary>
        internal static object ReadTextAt5996Len88() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x176c, 0x58);

        /// <summary>
        /// 0x432e is 17198. With 90 bytes it ends at 17288, where ReadTextAt17288Len26 begins.
        /// </summary>
        internal static object ReadTextAt17198Len90() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x432e, 90);

        internal static object ReadTextAt21346Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5362, 0x24);

        internal static object ReadTextAt18466Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4822, 0x20);

        internal static object ReadTextAt17912Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x45f8, 0x24);

        /// <summary>
        /// Starts at 19696, right after ReadTextAt19656Len40, and ends at 19722.
        /// </summary>
        internal static object ReadTextAt19696Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4cf0, 0x1a);

        internal static object ReadTextAt34460Len52() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x869c, 0x34);

        /// <summary>
        /// 0x3c10 is 15376, and 15376 + 64 = 15440, the shared start of the two 15440 slices.
        /// </summary>
        internal static object ReadTextAt15376Len64() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c10, 0x40);

        internal static object ReadTextAt26598Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x67e6, 12);

        /// <summary>
        /// 26240 + 30 = 26270, 26270 + 74 = 26344, and 26344 + 62 = 26406: three slices laid end to
        /// end.
        /// </summary>
        internal static object ReadTextAt26240Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6680, 0x1e);

        internal static object ReadTextAt25942Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6556, 0x24);

        /// <summary>
        /// Starts at 25426, where ReadTextAt25368Len58 ends (25368 + 58).
        /// </summary>
        internal static object ReadTextAt25426Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6352, 12);

        internal static object ReadTextAt12538Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x30fa, 0x22);

        /// <summary>
        /// Starts where ReadTextAt11922Len22 ends (11922 + 22 = 11944) and runs to 11983.
        /// </summary>
        internal static object ReadTextAt11944Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2ea8, 40);

        internal static object ReadTextAt22130Len64() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5672, 0x40);

        internal static object ReadTextAt21270Len52() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5316, 0x34);

        /// <summary>
        /// Uses the first 60 of the 70 bytes that start at 438 (0x1b6).
        /// </summary>
        internal static object ReadTextAt438Len60() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b6, 60);

        /// <summary>
        /// 0x178 is 376, and 376 + 18 = 394, the shared start of the two 394 slices.
        /// </summary>
        internal static object ReadTextAt376Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x178, 0x12);

        /// <summary>
        /// Starts at 78, which is where ReadTextAt60Len18 ends (60 + 18), and runs to 85.
        /// </summary>
        internal static object ReadTextAt78Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4e, 8);

        internal static object ReadTextAt438Len70() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b6, 70);

        /// <summary>
        /// Bytes 548 to 555. The 4-byte slice with the same start, and the 2-byte slice at 550,
        /// both lie inside this range.
        /// </summary>
        internal static object ReadTextAt548Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x224, 8);

        internal static object ReadTextAt1040Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x410, 0x1c);

        internal static object ReadTextAt3622Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xe26, 0x2a);

        internal static object ReadTextAt3118Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xc2e, 0x2c);

        internal static object ReadTextAt2668Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa6c, 14);

        internal static object ReadTextAt2228Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8b4, 14);

        internal static object ReadTextAt2128Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x850, 0x16);

        internal static object ReadTextAt1626Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x65a, 0x24);

        internal static object ReadTextAt9540Len16() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2544, 0x10);

        internal static object ReadTextAt9156Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x23c4, 0x2c);

        internal static object ReadTextAt8570Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x217a, 0x1a);

        internal static object ReadTextAt8248Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2038, 0x20);

        /// <summary>
        /// Starts at 32, where ReadTextAt18Len14 ends, and ends at 60. ReadTextAt34Len24 (34 to 57)
        /// falls inside it.
        /// </summary>
        internal static object ReadTextAt32Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x20, 0x1c);

        /// <summary>
        /// 25556 + 34 = 25590, where ReadTextAt25590Len18 starts. That slice ends at 25608, as the
        /// 52-byte slice at 25556 does, so the 52-byte range covers both.
        /// </summary>
        internal static object ReadTextAt25556Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x63d4, 0x22);

        /// <summary>
        /// Bytes 25590 to 25607. This is the tail of ReadTextAt25556Len52.
        /// </summary>
        internal static object ReadTextAt25590Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x63f6, 0x12);

        internal static object ReadTextAt6590Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x19be, 0x18);

        internal static object ReadTextAt33010Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x80f2, 0x18);

        internal static object ReadTextAt32726Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7fd6, 30);

        /// <summary>
        /// 0x15c4 is 5572. The 2-byte slice at the same offset reads only this slice's first two
        /// bytes.
        /// </summary>
        internal static object ReadTextAt5572Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15c4, 12);

        /// <summary>
        /// 31576 + 26 = 31602, which is where ReadTextAt31602Len58 begins.
        /// </summary>
        internal static object ReadTextAt31576Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7b58, 0x1a);

        internal static object ReadTextAt4644Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1224, 14);

        /// <summary>
        /// The largest slice in this table. 0x70e4 is 28900 and 0x726 is 1830, so EncodedData must
        /// be at least 30730 bytes long or GetString throws. It follows the run 28798 + 24 = 28822,
        /// 28822 + 36 = 28858, 28858 + 42 = 28900.
        /// </summary>
        internal static object ReadTextAt28900Len1830() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x70e4, 0x726);

        internal static object ReadTextAt31414Len46() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7ab6, 0x2e);

        internal static object ReadTextAt5120Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1400, 30);

        /// <summary>
        /// Covers 4658 to 4737. ReadTextAt4666Len18 (4666 to 4683) lies inside this range.
        /// </summary>
        internal static object ReadTextAt4658Len80() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1232, 80);

        internal static object ReadTextAt11108Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2b64, 0x2a);

        internal static object ReadTextAt10556Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x293c, 0x24);

        internal static object ReadTextAt11302Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c26, 14);

        /// <summary>
        /// The first two bytes of the 12-byte range that starts at 5572.
        /// </summary>
        internal static object ReadTextAt5572Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15c4, 2);

        /// <summary>
        /// Ends at 13664, as ReadTextAt13626Len38 does; the two start two bytes apart.
        /// </summary>
        internal static object ReadTextAt13628Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x353c, 0x24);

        internal static object ReadTextAt17288Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4388, 0x1a);

        internal static object ReadTextAt25368Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6318, 0x3a);

        /// <summary>
        /// 12078 + 38 = 12116, 12116 + 18 = 12134, and 12134 + 24 = 12158: three contiguous slices.
        /// </summary>
        internal static object ReadTextAt12078Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2f2e, 0x26);

        /// <summary>
        /// 0x27c is 636. These six bytes, 636 to 641, also fall within the 622 to 711 range read by
        /// ReadTextAt622Len90.
        /// </summary>
        internal static object ReadTextAt636Len6() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x27c, 6);

        internal static object ReadTextAt21792Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5520, 0x22);

        internal static object ReadTextAt14674Len104() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3952, 0x68);

        /// <summary>
        /// 13000 + 62 = 13062, where ReadTextAt13062Len38 starts; that slice ends at 13100.
        /// </summary>
        internal static object ReadTextAt13000Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x32c8, 0x3e);

        internal static object ReadTextAt17074Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x42b2, 12);

        internal static object ReadTextAt2316Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x90c, 0x20);

        internal static object ReadTextAt16498Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4072, 0x26);

        internal static object ReadTextAt15614Len44() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3cfe, 0x2c);

        internal static object ReadTextAt9244Len48() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x241c, 0x30);

        internal static object ReadTextAt17470Len54() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x443e, 0x36);

        internal static object ReadTextAt20440Len94() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4fd8, 0x5e);

        internal static object ReadTextAt1128Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x468, 2);

        internal static object ReadTextAt20810Len32() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x514a, 0x20);

        /// <summary>
        /// Ends at 13166, the same end as ReadTextAt13108Len58, which starts two bytes earlier.
        /// </summary>
        internal static object ReadTextAt13110Len56() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3336, 0x38);

        internal static object ReadTextAt890Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 890, 14);

        internal static object ReadTextAt14942Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3a5e, 20);

        internal static object ReadTextAt25722Len92() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x647a, 0x5c);

        internal static object ReadTextAt27032Len90() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6998, 0x5a);

        internal static object ReadTextAt27986Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6d52, 0x18);

        internal static object ReadTextAt27602Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6bd2, 8);

        internal static object ReadTextAt17602Len16() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x44c2, 0x10);

        internal static object ReadTextAt2290Len6() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8f2, 6);

        internal static object ReadTextAt27254Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6a76, 8);

        internal static object ReadTextAt120Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 120, 2);

        internal static object ReadTextAt31140Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x79a4, 40);

        internal static object ReadTextAt28858Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x70ba, 0x2a);

        /// <summary>
        /// 0x26e is 622 and 0x5a is 90, so this spans 622 to 711. It contains the 630-length-2 and
        /// 636-length-6 slices.
        /// </summary>
        internal static object ReadTextAt622Len90() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x26e, 0x5a);

        internal static object ReadTextAt33356Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x824c, 0x2a);

        /// <summary>
        /// Starts at 32822, where ReadTextAt32792Len30 ends, and runs 50 bytes to 32871.
        /// </summary>
        internal static object ReadTextAt32822Len50() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8036, 50);

        /// <summary>
        /// Bytes 550 and 551, inside both 548 slices' ranges.
        /// </summary>
        internal static object ReadTextAt550Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 550, 2);

        /// <summary>
        /// The first four bytes of the 548 to 555 range read by ReadTextAt548Len8.
        /// </summary>
        internal static object ReadTextAt548Len4() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x224, 4);

        /// <summary>
        /// Starts at 1662, right after ReadTextAt1626Len36, and ends at 1728.
        /// </summary>
        internal static object ReadTextAt1662Len66() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x67e, 0x42);

        internal static object ReadTextAt7004Len174() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1b5c, 0xae);

        /// <summary>
        /// 0x114c is 4428 and 0xd8 is 216, so this ends at 4644, the start of ReadTextAt4644Len14.
        /// </summary>
        internal static object ReadTextAt4428Len216() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x114c, 0xd8);

        internal static object ReadTextAt8162Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1fe2, 0x3e);

        internal static object ReadTextAt8980Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2314, 0x3e);

        /// <summary>
        /// 0x2c58 is 11352 and 0x8a is 138. Its end, 11490, is the start of the 132-byte slice
        /// there.
        /// </summary>
        internal static object ReadTextAt11352Len138() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c58, 0x8a);

        internal static object ReadTextAt21896Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5588, 0x16);

        internal static object ReadTextAt14184Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3768, 8);

        internal static object ReadTextAt21600Len16() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5460, 0x10);

        internal static object ReadTextAt21200Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x52d0, 0x16);

        internal static object ReadTextAt20766Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x511e, 0x18);

        internal static object ReadTextAt12134Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2f66, 0x18);

        internal static object ReadTextAt144Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x90, 2);

        internal static object ReadTextAt12116Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2f54, 0x12);

        internal static object ReadTextAt1372Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x55c, 14);

        internal static object ReadTextAt11922Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2e92, 0x16);

        /// <summary>
        /// Two bytes longer than ReadTextAt13628Len36 at the front, with the same end, 13664.
        /// </summary>
        internal static object ReadTextAt13626Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x353a, 0x26);

        /// <summary>
        /// Covers 13108 to 13165. ReadTextAt13110Len56 reads the same range minus its first two
        /// bytes.
        /// </summary>
        internal static object ReadTextAt13108Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3334, 0x3a);

        internal static object ReadTextAt2694Len10() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xa86, 10);

        internal static object ReadTextAt16936Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4228, 0x2a);

        internal static object ReadTextAt14618Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x391a, 0x1e);

        internal static object ReadTextAt18306Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4782, 0x3e);

        internal static object ReadTextAt17004Len70() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x426c, 70);

        internal static object ReadTextAt20148Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4eb4, 0x26);

        internal static object ReadTextAt19656Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x4cc8, 40);

        internal static object ReadTextAt22374Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5766, 0x26);

        internal static object ReadTextAt22002Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x55f2, 12);

        internal static object ReadTextAt26270Len74() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x669e, 0x4a);

        /// <summary>
        /// 14122 + 20 = 14142, the same end as ReadTextAt14018Len124 (14018 + 124), so this is that
        /// slice's last 20 bytes.
        /// </summary>
        internal static object ReadTextAt14122Len20() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x372a, 20);

        internal static object ReadTextAt32792Len30() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8018, 0x1e);

        internal static object ReadTextAt31876Len42() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7c84, 0x2a);

        internal static object ReadTextAt30874Len26() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x789a, 0x1a);

        internal static object ReadTextAt28822Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7096, 0x24);

        internal static object ReadTextAt27666Len34() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6c12, 0x22);

        internal static object ReadTextAt27274Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6a8a, 0x24);

        internal static object ReadTextAt33926Len78() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x8486, 0x4e);

        internal static object ReadTextAt4128Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1020, 8);

        internal static object ReadTextAt4666Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x123a, 0x12);

        /// <summary>
        /// 0x25fa is 9722 and 0x1e6 is 486, so this reads 9722 to 10207. It follows
        /// ReadTextAt9676Len46 directly.
        /// </summary>
        internal static object ReadTextAt9722Len486() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x25fa, 0x1e6);

        internal static object ReadTextAt28798Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x707e, 0x18);

        /// <summary>
        /// Lies wholly inside the 32 to 59 range read by ReadTextAt32Len28.
        /// </summary>
        internal static object ReadTextAt34Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x22, 0x18);

        internal static object ReadTextAt2206Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x89e, 0x16);

        internal static object ReadTextAt1806Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x70e, 0x18);

        internal static object ReadTextAt1398Len24() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x576, 0x18);

        internal static object ReadTextAt996Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3e4, 14);

        internal static object ReadTextAt848Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x350, 0x16);

        internal static object ReadTextAt296Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x128, 0x12);

        internal static object ReadTextAt18Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x12, 14);

        /// <summary>
        /// The first 14 of the 22 bytes that start at 2206 (0x89e).
        /// </summary>
        internal static object ReadTextAt2206Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x89e, 14);

        internal static object ReadTextAt34294Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x85f6, 0x16);

        internal static object ReadTextAt16844Len66() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x41cc, 0x42);

        internal static object ReadTextAt15486Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3c7e, 0x3a);

        internal static object ReadTextAt14254Len78() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x37ae, 0x4e);

        internal static object ReadTextAt13062Len38() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3306, 0x26);

        internal static object ReadTextAt12424Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3088, 0x3a);

        internal static object ReadTextAt11622Len68() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2d66, 0x44);

        /// <summary>
        /// 0x36c2 is 14018 and 0x7c is 124, so this ends at 14142.
        /// </summary>
        internal static object ReadTextAt14018Len124() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x36c2, 0x7c);

        internal static object ReadTextAt12006Len28() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2ee6, 0x1c);

        internal static object ReadTextAt11316Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x2c34, 0x24);

        internal static object ReadTextAt33520Len112() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x82f0, 0x70);

        internal static object ReadTextAt31602Len58() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7b72, 0x3a);

        internal static object ReadTextAt28224Len60() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6e40, 0x3c);

        internal static object ReadTextAt27340Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x6acc, 0x3e);

        internal static object ReadTextAt26344Len62() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x66e8, 0x3e);

        /// <summary>
        /// 0x34 is 52, so this reads 25556 to 25607, exactly the 34-byte slice at 25556 followed by
        /// the 18-byte slice at 25590.
        /// </summary>
        internal static object ReadTextAt25556Len52() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x63d4, 0x34);

        internal static object ReadTextAt16292Len40() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3fa4, 40);

        /// <summary>
        /// 15310 + 66 = 15376, where the 64-byte slice begins, which in turn ends at 15440.
        /// </summary>
        internal static object ReadTextAt15310Len66() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x3bce, 0x42);

        internal static object ReadTextAt26012Len54() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x659c, 0x36);

        /// <summary>
        /// Offset written in decimal. 60 + 18 = 78, the start of ReadTextAt78Len8.
        /// </summary>
        internal static object ReadTextAt60Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 60, 0x12);

        /// <summary>
        /// 0x5aa is 1450 and 0x54 is 84, so this ends at 1534, where ReadTextAt1534Len20 starts.
        /// </summary>
        internal static object ReadTextAt1450Len84() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x5aa, 0x54);

        internal static object ReadTextAt1314Len10() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x522, 10);

        internal static object ReadTextAt3374Len10() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xd2e, 10);

        internal static object ReadTextAt2882Len12() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xb42, 12);

        /// <summary>
        /// First link of the 4094, 4108, 4128, 4136 run; 4094 + 14 = 4108.
        /// </summary>
        internal static object ReadTextAt4094Len14() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xffe, 14);

        internal static object ReadTextAt3768Len22() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xeb8, 0x16);

        internal static object ReadTextAt182Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xb6, 2);

        /// <summary>
        /// 31718 + 16 = 31734, so ReadTextAt31734Len44 follows directly.
        /// </summary>
        internal static object ReadTextAt31718Len16() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x7be6, 0x10);

        internal static object ReadTextAt3912Len18() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xf48, 0x12);

        /// <summary>
        /// 0xade is 2782, the byte right after the 8-byte slice that starts at 2774.
        /// </summary>
        internal static object ReadTextAt2782Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xade, 2);

        internal static object ReadTextAt2720Len2() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0xaa0, 2);

        /// <summary>
        /// Last of the 4094 run: bytes 4136 to 4139.
        /// </summary>
        internal static object ReadTextAt4136Len4() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x1028, 4);

        internal static object ReadTextAt5068Len36() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x13cc, 0x24);

        /// <summary>
        /// 0x15f6 is 5622, and 5622 + 8 = 5630, the start of ReadTextAt5630Len40.
        /// </summary>
        internal static object ReadTextAt5622Len8() => 
            ((Encoding) TextEncoding).GetString((byte[]) EncodedData, 0x15f6, 8);
    }
}
