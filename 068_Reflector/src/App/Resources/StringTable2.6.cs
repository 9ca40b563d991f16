/*
 * Decodes fixed byte ranges of one shared buffer into text. Each method passes the static
 * EncodedData buffer, a hard-coded start index and a hard-coded byte count to GetString on the
 * static TextEncoding, then returns the result typed as object, so callers must cast it back to
 * string. Nothing is cached, so every call decodes again and produces a new string. Both statics
 * are cast on every call, so they must already hold an Encoding and a byte array before any method
 * here runs. Many ranges overlap or sit end to end in the buffer, and their order in the file does
 * not follow their order in the buffer.
 */
using System.Text;


namespace App.Resources
{
    internal sealed partial class StringTable2
    {
        /// <summary>
        /// Decodes 28 bytes starting at 39430, so indices 39430 to 39457 (end 39430 + 28 = 39458,
        /// exclusive). If the buffer is shorter than 39458 bytes, GetString throws
        /// ArgumentOutOfRangeException instead of returning partial text.
        /// </summary>
        internal static object TextAt39430Len28()
        {
            // The casts run on every call. A TextEncoding that is not an Encoding, or an
            // EncodedData that is not a byte array, raises InvalidCastException here. A null
            // buffer makes GetString throw ArgumentNullException, and a null encoding fails when
            // GetString is invoked on it.
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 39430, 28);
        }

        /// <summary>
        /// Covers 39002 to 39033 (39002 + 32 = 39034). That ends before 39430, so this range shares
        /// no bytes with TextAt39430Len28 even though the two sit next to each other in the file.
        /// </summary>
        internal static object TextAt39002Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 39002, 32);
        }

        /// <summary>
        /// The range ends at 215340 + 14 = 215354, exactly where TextAt215354Len18 starts. The two
        /// ranges are adjacent and together span 32 bytes without overlapping.
        /// </summary>
        internal static object TextAt215340Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 215340, 14);
        }

        /// <summary>
        /// Ten bytes from 38488, ending before 38498. Like every range in this file, both the start
        /// and the count are even numbers.
        /// </summary>
        internal static object TextAt38488Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38488, 10);
        }

        /// <summary>
        /// Reads 18 bytes, 38316 through 38333.
        /// </summary>
        internal static object TextAt38316Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38316, 18);
        }

        /// <summary>
        /// Eight bytes from 37890. The same start and count produce the same bytes on every call,
        /// so the decoded text is identical each time as long as the two statics are unchanged.
        /// </summary>
        internal static object TextAt37890Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37890, 8);
        }

        internal static object TextAt37740Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37740, 10);
        }

        /// <summary>
        /// Six bytes at 214052. This falls well past 200000, so the buffer must be at least 214058
        /// bytes long for this call to succeed.
        /// </summary>
        internal static object TextAt214052Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 214052, 6);
        }

        internal static object TextAt37470Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37470, 8);
        }

        /// <summary>
        /// Twelve bytes from 37268, ending before 37280.
        /// </summary>
        internal static object TextAt37268Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37268, 12);
        }

        /// <summary>
        /// Fourteen bytes starting at 213730.
        /// </summary>
        internal static object TextAt213730Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 213730, 14);
        }

        /// <summary>
        /// Thirty-six bytes from 213442, ending before 213478. This is below the 213730 range
        /// above, so the two do not touch.
        /// </summary>
        internal static object TextAt213442Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 213442, 36);
        }

        internal static object TextAt36730Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 36730, 10);
        }

        /// <summary>
        /// Starts at 212682, which equals 212648 + 34, the end of TextAt212648Len34. Those two
        /// ranges lie back to back, and this one runs 40 more bytes to 212722.
        /// </summary>
        internal static object TextAt212682Len40()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 212682, 40);
        }

        /// <summary>
        /// Twenty-six bytes from 35942, ending before 35968.
        /// </summary>
        internal static object TextAt35942Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35942, 26);
        }

        /// <summary>
        /// Reads 530 bytes starting at 17780. That start is 17758 + 22, the end of
        /// TextAt17758Len22, so the two ranges are adjacent. This one reaches 18310.
        /// </summary>
        internal static object TextAt17780Len530()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 17780, 530);
        }

        /// <summary>
        /// The largest count in this file: 2380 bytes from 7578, ending before 9958. Because
        /// nothing is cached, every call decodes all 2380 bytes again.
        /// </summary>
        internal static object TextAt7578Len2380()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7578, 2380);
        }

        /// <summary>
        /// The start of 91614 directly follows a range at 7578 in the file. The order of methods
        /// here says nothing about where their bytes sit in the buffer.
        /// </summary>
        internal static object TextAt91614Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 91614, 16);
        }

        internal static object TextAt18508Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 18508, 18);
        }

        /// <summary>
        /// Thirty-eight bytes from 51564, ending before 51602.
        /// </summary>
        internal static object TextAt51564Len38()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 51564, 38);
        }

        internal static object TextAt134052Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 134052, 30);
        }

        internal static object TextAt4572Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 4572, 12);
        }

        internal static object TextAt164484Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 164484, 30);
        }

        /// <summary>
        /// 104 bytes from 22466, ending before 22570. This is one of the longer ranges in the first
        /// part of the buffer.
        /// </summary>
        internal static object TextAt22466Len104()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22466, 104);
        }

        internal static object TextAt23118Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23118, 14);
        }

        /// <summary>
        /// Fifty-six bytes at 236674, ending before 236730. This is among the highest start indices
        /// used in this file.
        /// </summary>
        internal static object TextAt236674Len56()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 236674, 56);
        }

        internal static object TextAt238350Len40()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 238350, 40);
        }

        /// <summary>
        /// Forty-eight bytes from 238900, ending before 238948. The buffer must hold at least
        /// 238948 bytes for this call not to throw.
        /// </summary>
        internal static object TextAt238900Len48()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 238900, 48);
        }

        internal static object TextAt95914Len76()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 95914, 76);
        }

        /// <summary>
        /// 128 bytes from 142556, ending before 142684. That is short of the 142736 start of
        /// TextAt142736Len32, so there is a gap between them.
        /// </summary>
        internal static object TextAt142556Len128()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142556, 128);
        }

        internal static object TextAt32278Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32278, 24);
        }

        /// <summary>
        /// Twenty-six bytes from 892, ending before 918. TextAt892Len4 reads the first four of
        /// these bytes, and TextAt918Len4 starts right where this range ends.
        /// </summary>
        internal static object TextAt892Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 892, 26);
        }

        /// <summary>
        /// Starts at 40016, which is 40012 + 4, the end of TextAt40012Len4. That range in turn
        /// starts at 40004 + 8, so the three ranges chain from 40004 to 40034 with no gaps.
        /// </summary>
        internal static object TextAt40016Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40016, 18);
        }

        /// <summary>
        /// Twenty-two bytes from 17758. Its end, 17780, is the start of the 530-byte range in
        /// TextAt17780Len530.
        /// </summary>
        internal static object TextAt17758Len22()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 17758, 22);
        }

        /// <summary>
        /// Count 2 is the smallest used in this file. TextAt2348Len2 and TextAt0Len2 use the same
        /// count.
        /// </summary>
        internal static object TextAt1016Len2()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1016, 2);
        }

        internal static object TextAt37670Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37670, 6);
        }

        /// <summary>
        /// Twenty-four bytes from 98084, ending before 98108. That is below the 98454 to 98484
        /// chain further on.
        /// </summary>
        internal static object TextAt98084Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 98084, 24);
        }

        internal static object TextAt25788Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 25788, 28);
        }

        internal static object TextAt97252Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 97252, 28);
        }

        internal static object TextAt204196Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 204196, 32);
        }

        /// <summary>
        /// 166 bytes from 31392, ending before 31558. That stops short of 31738, where the two
        /// ranges sharing that start begin.
        /// </summary>
        internal static object TextAt31392Len166()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 31392, 166);
        }

        /// <summary>
        /// Eighteen bytes from 31738, ending before 31756. TextAt31738Len8 covers only the first
        /// eight of these same bytes.
        /// </summary>
        internal static object TextAt31738Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 31738, 18);
        }

        internal static object TextAt102796Len56()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 102796, 56);
        }

        /// <summary>
        /// Twenty-six bytes from 105064, ending before 105090.
        /// </summary>
        internal static object TextAt105064Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 105064, 26);
        }

        internal static object TextAt104512Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 104512, 14);
        }

        /// <summary>
        /// Thirty-four bytes from 212648, ending before 212682. The next range, TextAt212682Len40,
        /// begins at that end point.
        /// </summary>
        internal static object TextAt212648Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 212648, 34);
        }

        /// <summary>
        /// Eighty-six bytes from 146670, ending before 146756.
        /// </summary>
        internal static object TextAt146670Len86()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 146670, 86);
        }

        internal static object TextAt35404Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35404, 8);
        }

        internal static object TextAt85562Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 85562, 14);
        }

        internal static object TextAt6234Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 6234, 8);
        }

        /// <summary>
        /// Twenty-eight bytes from 78326.
        /// </summary>
        internal static object TextAt78326Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 78326, 28);
        }

        internal static object TextAt107950Len44()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 107950, 44);
        }

        /// <summary>
        /// 124 bytes from 107378, ending before 107502. That is below the 107950 start of
        /// TextAt107950Len44, so the two do not overlap.
        /// </summary>
        internal static object TextAt107378Len124()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 107378, 124);
        }

        /// <summary>
        /// Eighty-two bytes from 106312, ending before 106394.
        /// </summary>
        internal static object TextAt106312Len82()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 106312, 82);
        }

        internal static object TextAt105328Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 105328, 8);
        }

        internal static object TextAt105196Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 105196, 10);
        }

        /// <summary>
        /// Forty-two bytes from 12944, ending before 12986.
        /// </summary>
        internal static object TextAt12944Len42()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 12944, 42);
        }

        internal static object TextAt235970Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 235970, 16);
        }

        internal static object TextAt40598Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40598, 18);
        }

        /// <summary>
        /// Two bytes at 2348, so indices 2348 and 2349 only.
        /// </summary>
        internal static object TextAt2348Len2()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2348, 2);
        }

        internal static object TextAt13176Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 13176, 8);
        }

        /// <summary>
        /// Seventy-four bytes from 106776, ending before 106850.
        /// </summary>
        internal static object TextAt106776Len74()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 106776, 74);
        }

        internal static object TextAt133266Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 133266, 24);
        }

        /// <summary>
        /// Thirty-six bytes from 132842. Its end, 132842 + 36 = 132878, is the start of
        /// TextAt132878Len20, so those ranges abut.
        /// </summary>
        internal static object TextAt132842Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 132842, 36);
        }

        internal static object TextAt132380Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 132380, 24);
        }

        internal static object TextAt131788Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 131788, 36);
        }

        internal static object TextAt130916Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 130916, 24);
        }

        /// <summary>
        /// The methods from TextAt133266Len24 down to here use counts of 24 and 36 in turn (24, 36,
        /// 24, 36, 24, 36). Their starts fall in steps from 133266 to 130606, and no two of them
        /// overlap.
        /// </summary>
        internal static object TextAt130606Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 130606, 36);
        }

        /// <summary>
        /// Forty-two bytes from 129934, ending before 129976.
        /// </summary>
        internal static object TextAt129934Len42()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 129934, 42);
        }

        internal static object TextAt136070Len50()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 136070, 50);
        }

        internal static object TextAt227462Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 227462, 36);
        }

        /// <summary>
        /// Forty-eight bytes from 129696. The range ends before 129744, which is below the 129934
        /// start above.
        /// </summary>
        internal static object TextAt129696Len48()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 129696, 48);
        }

        /// <summary>
        /// 280 bytes from 128834, ending before 129114. After the 2380- and 530-byte ranges, this
        /// is one of the largest counts here.
        /// </summary>
        internal static object TextAt128834Len280()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 128834, 280);
        }

        internal static object TextAt125588Len46()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 125588, 46);
        }

        /// <summary>
        /// 118 bytes from 57186, ending before 57304.
        /// </summary>
        internal static object TextAt57186Len118()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 57186, 118);
        }

        internal static object TextAt123644Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 123644, 30);
        }

        /// <summary>
        /// 246 bytes from 54980, ending before 55226. This is well below the 57186 range above.
        /// </summary>
        internal static object TextAt54980Len246()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54980, 246);
        }

        internal static object TextAt226864Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 226864, 30);
        }

        /// <summary>
        /// 190 bytes from 117670, ending before 117860.
        /// </summary>
        internal static object TextAt117670Len190()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 117670, 190);
        }

        internal static object TextAt114864Len48()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114864, 48);
        }

        /// <summary>
        /// Sixty-eight bytes from 24472, ending before 24540. TextAt24472Len32 starts at the same
        /// index and so reads the first 32 of these bytes.
        /// </summary>
        internal static object TextAt24472Len68()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 24472, 68);
        }

        internal static object TextAt113942Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113942, 26);
        }

        /// <summary>
        /// Same start as TextAt24472Len68 but a count of 32, so bytes 24472 to 24503. Its decoded
        /// text matches the start of the longer one only if byte 24504 does not fall inside a
        /// multi-byte character of the encoding.
        /// </summary>
        internal static object TextAt24472Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 24472, 32);
        }

        internal static object TextAt113024Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113024, 32);
        }

        /// <summary>
        /// Ninety bytes from 112462, ending before 112552.
        /// </summary>
        internal static object TextAt112462Len90()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 112462, 90);
        }

        internal static object TextAt111396Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111396, 32);
        }

        /// <summary>
        /// Ninety-two bytes from 110430, ending before 110522.
        /// </summary>
        internal static object TextAt110430Len92()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 110430, 92);
        }

        /// <summary>
        /// 192 bytes from 118750, ending before 118942.
        /// </summary>
        internal static object TextAt118750Len192()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 118750, 192);
        }

        internal static object TextAt90204Len90()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90204, 90);
        }

        /// <summary>
        /// 168 bytes from 137744, ending before 137912. That is below the 138048 start of
        /// TextAt138048Len26.
        /// </summary>
        internal static object TextAt137744Len168()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 137744, 168);
        }

        /// <summary>
        /// Ninety-six bytes from 135238, ending before 135334. TextAt135238Len34 shares this start
        /// and covers only the first 34 bytes.
        /// </summary>
        internal static object TextAt135238Len96()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 135238, 96);
        }

        /// <summary>
        /// Prefix range of TextAt135238Len96: bytes 135238 to 135271.
        /// </summary>
        internal static object TextAt135238Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 135238, 34);
        }

        internal static object TextAt38564Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38564, 10);
        }

        internal static object TextAt142736Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142736, 32);
        }

        /// <summary>
        /// Seventy-four bytes from 77310, ending before 77384.
        /// </summary>
        internal static object TextAt77310Len74()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 77310, 74);
        }

        /// <summary>
        /// Seventy-two bytes from 139476, ending before 139548.
        /// </summary>
        internal static object TextAt139476Len72()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 139476, 72);
        }

        internal static object TextAt138716Len50()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138716, 50);
        }

        internal static object TextAt138074Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138074, 16);
        }

        internal static object TextAt153102Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 153102, 34);
        }

        /// <summary>
        /// Forty-two bytes from 151710, ending before 151752. TextAt151710Len56 starts at the same
        /// index and runs 14 bytes further, to 151766.
        /// </summary>
        internal static object TextAt151710Len42()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 151710, 42);
        }

        internal static object TextAt88260Len22()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 88260, 22);
        }

        /// <summary>
        /// Shares its start with TextAt151710Len42. The first 42 of these 56 bytes are the very
        /// same buffer bytes that method decodes.
        /// </summary>
        internal static object TextAt151710Len56()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 151710, 56);
        }

        /// <summary>
        /// Sixteen bytes from 179360. Its end, 179376, is the start of TextAt179376Len46, so the
        /// two ranges are adjacent.
        /// </summary>
        internal static object TextAt179360Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 179360, 16);
        }

        internal static object TextAt22196Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22196, 8);
        }

        internal static object TextAt50762Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50762, 16);
        }

        internal static object TextAt150990Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 150990, 10);
        }

        internal static object TextAt86782Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86782, 32);
        }

        /// <summary>
        /// Eighteen bytes from 149904. Its end, 149904 + 18 = 149922, is the start shared by
        /// TextAt149922Len38 and TextAt149922Len20.
        /// </summary>
        internal static object TextAt149904Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149904, 18);
        }

        internal static object TextAt149586Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149586, 28);
        }

        internal static object TextAt149270Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149270, 18);
        }

        internal static object TextAt148834Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148834, 16);
        }

        internal static object TextAt148648Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148648, 30);
        }

        internal static object TextAt148402Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148402, 24);
        }

        /// <summary>
        /// Four bytes at 148066.
        /// </summary>
        internal static object TextAt148066Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148066, 4);
        }

        internal static object TextAt147976Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 147976, 32);
        }

        internal static object TextAt154812Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 154812, 16);
        }

        internal static object TextAt154492Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 154492, 18);
        }

        /// <summary>
        /// 104 bytes from 154246, ending before 154350. That is below the 154492 range above, so
        /// the two do not overlap.
        /// </summary>
        internal static object TextAt154246Len104()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 154246, 104);
        }

        internal static object TextAt22350Len50()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22350, 50);
        }

        /// <summary>
        /// Forty-two bytes from 157342, ending before 157384. TextAt157342Len80 starts at the same
        /// index and covers these bytes plus 38 more.
        /// </summary>
        internal static object TextAt157342Len42()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 157342, 42);
        }

        internal static object TextAt158852Len56()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 158852, 56);
        }

        internal static object TextAt157878Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 157878, 24);
        }

        /// <summary>
        /// Eighty bytes from 157342, ending before 157422. Its first 42 bytes are exactly the range
        /// of TextAt157342Len42.
        /// </summary>
        internal static object TextAt157342Len80()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 157342, 80);
        }

        internal static object TextAt156286Len40()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156286, 40);
        }

        /// <summary>
        /// Ninety-six bytes from 160648, ending before 160744.
        /// </summary>
        internal static object TextAt160648Len96()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 160648, 96);
        }

        /// <summary>
        /// 106 bytes from 162698, ending before 162804. Three methods start at 162698, with counts
        /// 106, 40 and 122, so their ranges end at 162804, 162738 and 162820.
        /// </summary>
        internal static object TextAt162698Len106()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162698, 106);
        }

        internal static object TextAt101074Len72()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 101074, 72);
        }

        /// <summary>
        /// The shortest of the three ranges starting at 162698. Its 40 bytes are also the first 40
        /// bytes of the 106- and 122-byte ranges.
        /// </summary>
        internal static object TextAt162698Len40()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162698, 40);
        }

        /// <summary>
        /// The longest range at 162698. It contains every byte of the 106- and 40-byte ranges that
        /// share its start and runs 16 bytes past the 106-byte one.
        /// </summary>
        internal static object TextAt162698Len122()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162698, 122);
        }

        internal static object TextAt161096Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 161096, 24);
        }

        internal static object TextAt165880Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 165880, 26);
        }

        internal static object TextAt165158Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 165158, 14);
        }

        internal static object TextAt164956Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 164956, 14);
        }

        /// <summary>
        /// Sixteen bytes from 5256, ending before 5272.
        /// </summary>
        internal static object TextAt5256Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5256, 16);
        }

        internal static object TextAt164810Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 164810, 14);
        }

        internal static object TextAt11222Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 11222, 20);
        }

        internal static object TextAt21986Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21986, 8);
        }

        /// <summary>
        /// 116 bytes from 168642, ending before 168758.
        /// </summary>
        internal static object TextAt168642Len116()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 168642, 116);
        }

        internal static object TextAt173138Len64()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 173138, 64);
        }

        internal static object TextAt172034Len62()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 172034, 62);
        }

        /// <summary>
        /// 100 bytes from 171284, ending before 171384.
        /// </summary>
        internal static object TextAt171284Len100()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 171284, 100);
        }

        internal static object TextAt169514Len60()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 169514, 60);
        }

        internal static object TextAt173440Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 173440, 34);
        }

        internal static object TextAt174040Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174040, 30);
        }

        internal static object TextAt174234Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174234, 16);
        }

        internal static object TextAt174530Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174530, 26);
        }

        internal static object TextAt174670Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174670, 14);
        }

        internal static object TextAt174996Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174996, 34);
        }

        /// <summary>
        /// Fifty bytes from 178342. Its end, 178392, is the start of TextAt178392Len14, so these
        /// two ranges sit end to end.
        /// </summary>
        internal static object TextAt178342Len50()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 178342, 50);
        }

        /// <summary>
        /// Seventy-two bytes from 177888, ending before 177960.
        /// </summary>
        internal static object TextAt177888Len72()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 177888, 72);
        }

        internal static object TextAt176742Len54()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 176742, 54);
        }

        internal static object TextAt176126Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 176126, 18);
        }

        internal static object TextAt175974Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 175974, 12);
        }

        internal static object TextAt175750Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 175750, 20);
        }

        internal static object TextAt180046Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 180046, 24);
        }

        /// <summary>
        /// Eighty-eight bytes from 181164, ending before 181252.
        /// </summary>
        internal static object TextAt181164Len88()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 181164, 88);
        }

        internal static object TextAt181446Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 181446, 14);
        }

        internal static object TextAt30868Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30868, 20);
        }

        internal static object TextAt156624Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156624, 6);
        }

        /// <summary>
        /// Fifty-eight bytes from 184486, ending before 184544.
        /// </summary>
        internal static object TextAt184486Len58()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184486, 58);
        }

        /// <summary>
        /// Twenty-six bytes from 138048. Its end, 138074, is the start of TextAt138074Len16, so the
        /// two ranges together cover 138048 to 138089.
        /// </summary>
        internal static object TextAt138048Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138048, 26);
        }

        internal static object TextAt4718Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 4718, 10);
        }

        internal static object TextAt184632Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184632, 8);
        }

        internal static object TextAt70368Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 70368, 14);
        }

        /// <summary>
        /// Four bytes at 184772.
        /// </summary>
        internal static object TextAt184772Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184772, 4);
        }

        internal static object TextAt200188Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200188, 6);
        }

        internal static object TextAt89200Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89200, 4);
        }

        internal static object TextAt184826Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184826, 8);
        }

        /// <summary>
        /// The only range here that starts at index 0, the first byte of the buffer. It reads 2
        /// bytes, so a buffer of length 2 is enough for this call alone.
        /// </summary>
        internal static object TextAt0Len2()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 0, 2);
        }

        internal static object TextAt89508Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89508, 26);
        }

        internal static object TextAt42770Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 42770, 12);
        }

        internal static object TextAt142798Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142798, 8);
        }

        internal static object TextAt185808Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185808, 24);
        }

        /// <summary>
        /// Ten bytes from 185582, ending at 185592. That end is the start of TextAt185592Len8, and
        /// 185592 + 8 = 185600 is also the end of TextAt185582Len18.
        /// </summary>
        internal static object TextAt185582Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185582, 10);
        }

        /// <summary>
        /// Covers 185582 to 185599. Those are exactly the bytes of TextAt185582Len10 followed by
        /// those of TextAt185592Len8, so this range is the two shorter ranges joined.
        /// </summary>
        internal static object TextAt185582Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185582, 18);
        }

        internal static object TextAt185356Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185356, 20);
        }

        internal static object TextAt186178Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186178, 28);
        }

        internal static object TextAt186490Len22()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186490, 22);
        }

        /// <summary>
        /// Six bytes at 189564.
        /// </summary>
        internal static object TextAt189564Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 189564, 6);
        }

        internal static object TextAt186562Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186562, 12);
        }

        internal static object TextAt91046Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 91046, 10);
        }

        internal static object TextAt31002Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 31002, 16);
        }

        internal static object TextAt187076Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187076, 10);
        }

        internal static object TextAt7200Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7200, 6);
        }

        /// <summary>
        /// Same start as TextAt892Len26 but only 4 bytes, indices 892 to 895. Its text matches the
        /// start of the longer one only if index 896 does not split a multi-byte character.
        /// </summary>
        internal static object TextAt892Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 892, 4);
        }

        /// <summary>
        /// Twenty bytes from 187466, ending before 187486. TextAt187466Len8 reads the first eight
        /// of these bytes.
        /// </summary>
        internal static object TextAt187466Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187466, 20);
        }

        internal static object TextAt50180Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50180, 10);
        }

        internal static object TextAt187622Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187622, 18);
        }

        /// <summary>
        /// Ten bytes from 38, ending before 48. This range sits near the front of the buffer, close
        /// to the one at index 0.
        /// </summary>
        internal static object TextAt38Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38, 10);
        }

        /// <summary>
        /// Eighteen bytes from 188260. Its end, 188278, is where TextAt188278Len18 begins, so the
        /// two ranges span 36 bytes in a row.
        /// </summary>
        internal static object TextAt188260Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188260, 18);
        }

        internal static object TextAt188486Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188486, 16);
        }

        internal static object TextAt1410Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1410, 4);
        }

        internal static object TextAt148468Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148468, 8);
        }

        internal static object TextAt188954Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188954, 16);
        }

        /// <summary>
        /// Prefix range of TextAt187466Len20: bytes 187466 to 187473.
        /// </summary>
        internal static object TextAt187466Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187466, 8);
        }

        internal static object TextAt5880Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5880, 4);
        }

        /// <summary>
        /// Sixteen bytes from 189304, ending before 189320. TextAt189296Len24 also ends before
        /// 189320, so this range is the last 16 bytes of that one, starting 8 bytes into it.
        /// </summary>
        internal static object TextAt189304Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 189304, 16);
        }

        /// <summary>
        /// Twenty-four bytes from 189296. Since 189296 + 24 = 189304 + 16 = 189320, its final 16
        /// bytes are the same bytes TextAt189304Len16 decodes.
        /// </summary>
        internal static object TextAt189296Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 189296, 24);
        }

        internal static object TextAt142964Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142964, 8);
        }

        internal static object TextAt114678Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114678, 8);
        }

        /// <summary>
        /// Six bytes from 98454, ending at 98460. That end is the start of TextAt98460Len10, which
        /// ends at 98470, where TextAt98470Len14 begins. The three ranges cover 98454 to 98483 with
        /// no gap.
        /// </summary>
        internal static object TextAt98454Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 98454, 6);
        }

        /// <summary>
        /// The middle range of the 98454 to 98484 chain: its 10 bytes begin where the 6-byte range
        /// ends and stop where the 14-byte range starts.
        /// </summary>
        internal static object TextAt98460Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 98460, 10);
        }

        internal static object TextAt1126Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1126, 8);
        }

        internal static object TextAt190000Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190000, 10);
        }

        /// <summary>
        /// Fourteen bytes from 98470, the last range of that chain, ending before 98484.
        /// </summary>
        internal static object TextAt98470Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 98470, 14);
        }

        internal static object TextAt189672Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 189672, 14);
        }

        internal static object TextAt13020Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 13020, 4);
        }

        /// <summary>
        /// Eight bytes from 40004. Its end, 40012, starts the 4-byte range of TextAt40012Len4.
        /// </summary>
        internal static object TextAt40004Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40004, 8);
        }

        /// <summary>
        /// Eight bytes from 185592, ending before 185600. These are the last eight bytes of
        /// TextAt185582Len18, placed right after TextAt185582Len10.
        /// </summary>
        internal static object TextAt185592Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185592, 8);
        }

        internal static object TextAt190562Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190562, 12);
        }

        internal static object TextAt2206Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2206, 4);
        }

        /// <summary>
        /// Fourteen bytes from 178392, directly after the 50-byte range that starts at 178342.
        /// </summary>
        internal static object TextAt178392Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 178392, 14);
        }

        internal static object TextAt190950Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190950, 20);
        }

        internal static object TextAt178640Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 178640, 12);
        }

        /// <summary>
        /// Fifty-eight bytes from 193032, ending before 193090.
        /// </summary>
        internal static object TextAt193032Len58()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 193032, 58);
        }

        /// <summary>
        /// Fifty-six bytes from 192278, ending before 192334. That is below the 192460 start of
        /// TextAt192460Len40.
        /// </summary>
        internal static object TextAt192278Len56()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 192278, 56);
        }

        /// <summary>
        /// Forty-six bytes from 179376, directly after TextAt179360Len16, ending before 179422.
        /// </summary>
        internal static object TextAt179376Len46()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 179376, 46);
        }

        internal static object TextAt11274Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 11274, 6);
        }

        internal static object TextAt193372Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 193372, 10);
        }

        internal static object TextAt161658Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 161658, 6);
        }

        internal static object TextAt28430Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 28430, 10);
        }

        /// <summary>
        /// Four bytes from 40012, the middle range of the chain 40004 to 40016 to 40034.
        /// </summary>
        internal static object TextAt40012Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40012, 4);
        }

        internal static object TextAt194050Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194050, 16);
        }

        internal static object TextAt124596Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124596, 20);
        }

        /// <summary>
        /// Starts at 918 = 892 + 26, so these 4 bytes follow directly after TextAt892Len26 in the
        /// buffer.
        /// </summary>
        internal static object TextAt918Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 918, 4);
        }

        internal static object TextAt194104Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194104, 12);
        }

        /// <summary>
        /// Eight bytes from 194912. Its end, 194920, is the start of TextAt194920Len12, so the two
        /// ranges are adjacent.
        /// </summary>
        internal static object TextAt194912Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194912, 8);
        }

        internal static object TextAt194438Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194438, 6);
        }

        internal static object TextAt20916Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20916, 8);
        }

        internal static object TextAt23454Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23454, 4);
        }

        internal static object TextAt185054Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185054, 20);
        }

        /// <summary>
        /// Twelve bytes from 194920, directly after TextAt194912Len8, ending before 194932.
        /// </summary>
        internal static object TextAt194920Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194920, 12);
        }

        internal static object TextAt19622Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 19622, 8);
        }

        /// <summary>
        /// Eighteen bytes from 195274, ending at 195292. TextAt195292Len8 begins exactly there.
        /// </summary>
        internal static object TextAt195274Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195274, 18);
        }

        /// <summary>
        /// Six bytes from 195294, ending before 195300. TextAt195292Len8 ends at the same point, so
        /// this range is that one minus its first two bytes.
        /// </summary>
        internal static object TextAt195294Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195294, 6);
        }

        /// <summary>
        /// Eight bytes from 195292, ending before 195300. Its first two bytes are skipped by
        /// TextAt195294Len6, and it begins at the end of TextAt195274Len18.
        /// </summary>
        internal static object TextAt195292Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195292, 8);
        }

        internal static object TextAt196950Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196950, 10);
        }

        internal static object TextAt196866Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196866, 12);
        }

        internal static object TextAt196780Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196780, 10);
        }

        internal static object TextAt196630Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196630, 12);
        }

        internal static object TextAt196510Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196510, 14);
        }

        internal static object TextAt196442Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196442, 8);
        }

        internal static object TextAt196252Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196252, 8);
        }

        internal static object TextAt196076Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196076, 10);
        }

        internal static object TextAt196054Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196054, 8);
        }

        internal static object TextAt195914Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195914, 8);
        }

        internal static object TextAt195852Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195852, 8);
        }

        internal static object TextAt195764Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195764, 8);
        }

        /// <summary>
        /// The methods from TextAt196950Len10 down to here step down through the 195000 to 197000
        /// span with counts of 8 to 14. Checked pairwise, none of those ranges overlap.
        /// </summary>
        internal static object TextAt195558Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195558, 10);
        }

        /// <summary>
        /// Twenty bytes from 132878, directly after TextAt132842Len36, ending before 132898.
        /// </summary>
        internal static object TextAt132878Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 132878, 20);
        }

        internal static object TextAt197076Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 197076, 12);
        }

        internal static object TextAt197208Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 197208, 14);
        }

        /// <summary>
        /// Twenty bytes from 198410, ending before 198430. TextAt198410Len18 reads all but the last
        /// two of these bytes.
        /// </summary>
        internal static object TextAt198410Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 198410, 20);
        }

        internal static object TextAt1326Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1326, 4);
        }

        internal static object TextAt770Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 770, 16);
        }

        internal static object TextAt210720Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 210720, 24);
        }

        /// <summary>
        /// Prefix range of TextAt31738Len18: bytes 31738 to 31745. Its decoded text equals the
        /// start of the longer one only if index 31746 does not split a multi-byte character.
        /// </summary>
        internal static object TextAt31738Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 31738, 8);
        }

        /// <summary>
        /// Eighteen bytes from 198410. These are the first 18 of the 20 bytes TextAt198410Len20
        /// decodes.
        /// </summary>
        internal static object TextAt198410Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 198410, 18);
        }

        internal static object TextAt38946Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38946, 4);
        }

        internal static object TextAt147518Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 147518, 18);
        }

        internal static object TextAt2510Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2510, 20);
        }

        /// <summary>
        /// Eighteen bytes from 188278, which is 188260 + 18, so this range follows
        /// TextAt188260Len18 directly.
        /// </summary>
        internal static object TextAt188278Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188278, 18);
        }

        internal static object TextAt20898Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20898, 18);
        }

        internal static object TextAt21448Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21448, 16);
        }

        internal static object TextAt34386Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 34386, 14);
        }

        internal static object TextAt28822Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 28822, 4);
        }

        internal static object TextAt200028Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200028, 16);
        }

        internal static object TextAt1900Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1900, 4);
        }

        internal static object TextAt177736Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 177736, 10);
        }

        internal static object TextAt206548Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 206548, 20);
        }

        /// <summary>
        /// Thirty-six bytes from 200516, ending before 200552.
        /// </summary>
        internal static object TextAt200516Len36()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200516, 36);
        }

        internal static object TextAt201034Len26()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 201034, 26);
        }

        internal static object TextAt33482Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 33482, 8);
        }

        internal static object TextAt201288Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 201288, 12);
        }

        internal static object TextAt201314Len4()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 201314, 4);
        }

        internal static object TextAt87822Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 87822, 10);
        }

        /// <summary>
        /// Forty-eight bytes from 148312, ending before 148360. That stays below the 148402 start
        /// of TextAt148402Len24.
        /// </summary>
        internal static object TextAt148312Len48()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148312, 48);
        }

        internal static object TextAt212594Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 212594, 24);
        }

        internal static object TextAt76066Len14()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 76066, 14);
        }

        /// <summary>
        /// Thirty-four bytes from 203742, ending before 203776.
        /// </summary>
        internal static object TextAt203742Len34()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 203742, 34);
        }

        internal static object TextAt47176Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 47176, 12);
        }

        internal static object TextAt75934Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 75934, 18);
        }

        /// <summary>
        /// Thirty-two bytes from 217742, ending before 217774.
        /// </summary>
        internal static object TextAt217742Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 217742, 32);
        }

        internal static object TextAt23674Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23674, 12);
        }

        /// <summary>
        /// Twelve bytes from 81440. That start is 81428 + 12, the end of TextAt81428Len12, so the
        /// two ranges cover 81428 to 81451 with no gap.
        /// </summary>
        internal static object TextAt81440Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 81440, 12);
        }

        internal static object TextAt202870Len28()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 202870, 28);
        }

        internal static object TextAt202632Len24()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 202632, 24);
        }

        internal static object TextAt5106Len22()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5106, 22);
        }

        internal static object TextAt138798Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138798, 18);
        }

        internal static object TextAt7534Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7534, 10);
        }

        /// <summary>
        /// Eighteen bytes from 215354, directly after TextAt215340Len14, ending before 215372.
        /// </summary>
        internal static object TextAt215354Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 215354, 18);
        }

        internal static object TextAt203994Len8()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 203994, 8);
        }

        internal static object TextAt74576Len6()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 74576, 6);
        }

        internal static object TextAt16292Len18()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 16292, 18);
        }

        /// <summary>
        /// Thirty-eight bytes from 149922, ending before 149960. TextAt149922Len20 shares the start
        /// and covers the first 20 of these bytes.
        /// </summary>
        internal static object TextAt149922Len38()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149922, 38);
        }

        internal static object TextAt114232Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114232, 10);
        }

        internal static object TextAt113632Len10()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113632, 10);
        }

        internal static object TextAt87078Len16()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 87078, 16);
        }

        /// <summary>
        /// Prefix range of TextAt149922Len38: bytes 149922 to 149941. The range begins where
        /// TextAt149904Len18 ends.
        /// </summary>
        internal static object TextAt149922Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149922, 20);
        }

        /// <summary>
        /// Twelve bytes from 81428. Its end, 81440, is the start of TextAt81440Len12.
        /// </summary>
        internal static object TextAt81428Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 81428, 12);
        }

        internal static object TextAt205574Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 205574, 12);
        }

        internal static object TextAt29902Len30()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 29902, 30);
        }

        /// <summary>
        /// Thirty-two bytes from 205348, ending before 205380.
        /// </summary>
        internal static object TextAt205348Len32()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 205348, 32);
        }

        /// <summary>
        /// Forty bytes from 192460, ending before 192500.
        /// </summary>
        internal static object TextAt192460Len40()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 192460, 40);
        }

        internal static object TextAt146484Len12()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 146484, 12);
        }

        /// <summary>
        /// Twenty bytes from 145864, ending before 145884. Like every method here, it decodes
        /// afresh on each call and returns the string as object.
        /// </summary>
        internal static object TextAt145864Len20()
        {
            return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 145864, 20);
        }
    }
}
