/*
 * Decodes fixed slices of one shared byte array into text. Each static accessor casts TextEncoding
 * to Encoding and EncodedData to byte[], then calls GetString with a hard-coded start offset and
 * byte count. The digits in each accessor's name match the offset and count it passes. The two
 * fields are the only state, and both must hold their values before any accessor runs, because
 * every call reads them again. Nothing is cached, so each call decodes again and returns the text
 * typed as object. Several slices share a start or an end, so one stretch of bytes can back more
 * than one accessor.
 */
using System.Text;

namespace App.Resources
{
	internal sealed partial class StringTable2
	{
		/// <summary>
		/// Every accessor reads this as byte[]; any other runtime type makes the cast throw
		/// InvalidCastException. For every accessor to succeed, the array needs at least 247220
		/// bytes, the end of TextAt247200Len20 (247200 + 20). A shorter array makes GetString throw
		/// ArgumentOutOfRangeException for each slice that runs past its end. If the field is null,
		/// GetString throws ArgumentNullException. As a static readonly field it can be assigned
		/// only while the type initializes, so after that every accessor sees the same array.
		/// </summary>
		internal static readonly object EncodedData;
		/// <summary>
		/// Every call casts this to Encoding, so it decides how the byte counts in the names become
		/// characters; replacing it changes every result at once. If it is null, invoking GetString
		/// throws NullReferenceException. If it holds a non-Encoding object, the cast throws
		/// InvalidCastException. Like EncodedData, it is fixed once type initialization is done.
		/// </summary>
		internal static readonly object TextEncoding;

		/// <summary>
		/// Decodes bytes 13964 through 14003, 40 in all. GetString takes 40 as a byte count, so the
		/// char length of the result depends on TextEncoding, not directly on the 40.
		/// </summary>
		internal static object TextAt13964Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13964, 40);
		}

		/// <summary>
		/// Reads 14356 through 14387 (32 bytes). The result comes back as object, so callers cast
		/// it to string before using string members.
		/// </summary>
		internal static object TextAt14356Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14356, 32);
		}

		/// <summary>
		/// Reads 14690 through 14709 (20 bytes). This slice lies above TextAt14540Len130, which
		/// ends at 14669, so the two do not overlap.
		/// </summary>
		internal static object TextAt14690Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14690, 20);
		}

		/// <summary>
		/// Reads 14952 through 14965 (14 bytes).
		/// </summary>
		internal static object TextAt14952Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14952, 14);
		}

		/// <summary>
		/// Shares start 15730 with TextAt15730Len32. This one reads 54 bytes, up to 15783; the
		/// other stops after 32, at 15761.
		/// </summary>
		internal static object TextAt15730Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15730, 54);
		}

		/// <summary>
		/// Reads only the first 32 of the bytes that TextAt15730Len54 decodes. Changing any byte
		/// from 15730 to 15761 alters both results.
		/// </summary>
		internal static object TextAt15730Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15730, 32);
		}

		/// <summary>
		/// Reads 16536 through 16575 (40 bytes).
		/// </summary>
		internal static object TextAt16536Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16536, 40);
		}

		/// <summary>
		/// Jumps to 143254 (24 bytes, ending at 143277). The order of declaration says nothing
		/// about where a slice sits in the array.
		/// </summary>
		internal static object TextAt143254Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 143254, 24);
		}

		/// <summary>
		/// Reads 80638 through 80739 (102 bytes).
		/// </summary>
		internal static object TextAt80638Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80638, 102);
		}

		/// <summary>
		/// Reads 21638 through 21725 (88 bytes).
		/// </summary>
		internal static object TextAt21638Len88()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21638, 88);
		}

		/// <summary>
		/// Uses the same 88-byte count as TextAt21638Len88 but starts at 19994, ending at 20081.
		/// Equal counts do not mean equal text.
		/// </summary>
		internal static object TextAt19994Len88()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19994, 88);
		}

		internal static object TextAt18410Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18410, 86);
		}

		internal static object TextAt34952Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34952, 14);
		}

		internal static object TextAt104388Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104388, 40);
		}

		internal static object TextAt23236Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 23236, 42);
		}

		internal static object TextAt22730Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22730, 60);
		}

		internal static object TextAt98716Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 98716, 26);
		}

		internal static object TextAt104300Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104300, 26);
		}

		internal static object TextAt1958Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1958, 46);
		}

		/// <summary>
		/// Reads 234862 through 234975 (114 bytes).
		/// </summary>
		internal static object TextAt234862Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 234862, 114);
		}

		/// <summary>
		/// Reads 233012 through 233177 (166 bytes). It ends below 234862, so it does not touch
		/// TextAt234862Len114.
		/// </summary>
		internal static object TextAt233012Len166()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 233012, 166);
		}

		internal static object TextAt231578Len104()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231578, 104);
		}

		internal static object TextAt236614Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236614, 22);
		}

		internal static object TextAt236498Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236498, 26);
		}

		internal static object TextAt236274Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236274, 26);
		}

		internal static object TextAt65088Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 65088, 16);
		}

		internal static object TextAt197034Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 197034, 42);
		}

		internal static object TextAt235042Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235042, 18);
		}

		/// <summary>
		/// Reads 238948 through 239107 (160 bytes).
		/// </summary>
		internal static object TextAt238948Len160()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 238948, 160);
		}

		internal static object TextAt16690Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16690, 10);
		}

		internal static object TextAt201338Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201338, 8);
		}

		/// <summary>
		/// This is the largest count in the class, 504 bytes from 246108 through 246611. A
		/// mis-sized array fails here before the smaller nearby slices.
		/// </summary>
		internal static object TextAt246108Len504()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 246108, 504);
		}

		/// <summary>
		/// Starts at 246942, above the end of the 504-byte slice (246611), and reads 16 bytes
		/// through 246957.
		/// </summary>
		internal static object TextAt246942Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 246942, 16);
		}

		internal static object TextAt236628Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236628, 8);
		}

		/// <summary>
		/// Reads 247200 through 247219. No other accessor ends higher, so 247200 + 20 = 247220 sets
		/// the least array length for the whole class.
		/// </summary>
		internal static object TextAt247200Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 247200, 20);
		}

		internal static object TextAt111080Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111080, 48);
		}

		/// <summary>
		/// Reads 344 through 363 (20 bytes).
		/// </summary>
		internal static object TextAt344Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 344, 20);
		}

		internal static object TextAt794Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 794, 16);
		}

		internal static object TextAt23768Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 23768, 40);
		}

		internal static object TextAt24192Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24192, 12);
		}

		internal static object TextAt24068Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24068, 22);
		}

		internal static object TextAt24568Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24568, 30);
		}

		internal static object TextAt25760Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25760, 28);
		}

		internal static object TextAt25158Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25158, 28);
		}

		/// <summary>
		/// Covers 2666 through 2775 (110 bytes). TextAt2666Len2, TextAt2668Len12, TextAt2680Len2,
		/// TextAt2692Len8 and TextAt2744Len4 all fall inside this range (2744 + 4 = 2748 ≤ 2776),
		/// so six accessors read overlapping bytes.
		/// </summary>
		internal static object TextAt2666Len110()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2666, 110);
		}

		internal static object TextAt4334Len112()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4334, 112);
		}

		internal static object TextAt6394Len118()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6394, 118);
		}

		internal static object TextAt32190Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32190, 28);
		}

		internal static object TextAt242826Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 242826, 10);
		}

		internal static object TextAt31606Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31606, 32);
		}

		internal static object TextAt129872Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 129872, 18);
		}

		internal static object TextAt31002Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31002, 38);
		}

		internal static object TextAt30328Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30328, 26);
		}

		/// <summary>
		/// Reads 86548 through 86559. TextAt86560Len28 begins at the next byte.
		/// </summary>
		internal static object TextAt86548Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 86548, 12);
		}

		/// <summary>
		/// Starts at 30032, where TextAt29932Len100 ends (29932 + 100). The two slices touch but
		/// share no byte.
		/// </summary>
		internal static object TextAt30032Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30032, 44);
		}

		/// <summary>
		/// Reads 29260 through 29399 (140 bytes).
		/// </summary>
		internal static object TextAt29260Len140()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 29260, 140);
		}

		internal static object TextAt232858Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232858, 22);
		}

		/// <summary>
		/// Starts at 26166, right after TextAt26152Len14 ends (26152 + 14). The two ranges are
		/// adjacent, not overlapping.
		/// </summary>
		internal static object TextAt26166Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26166, 26);
		}

		internal static object TextAt22570Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22570, 20);
		}

		internal static object TextAt22162Len78()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22162, 78);
		}

		internal static object TextAt20998Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20998, 20);
		}

		internal static object TextAt20598Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20598, 24);
		}

		internal static object TextAt19794Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19794, 68);
		}

		internal static object TextAt18850Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18850, 32);
		}

		internal static object TextAt17742Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17742, 16);
		}

		internal static object TextAt17458Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17458, 22);
		}

		internal static object TextAt17210Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17210, 38);
		}

		internal static object TextAt16650Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16650, 26);
		}

		internal static object TextAt16160Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16160, 90);
		}

		internal static object TextAt223824Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223824, 36);
		}

		/// <summary>
		/// Reads 14540 through 14669 (130 bytes). That lies between TextAt14356Len32 (ends 14387)
		/// and TextAt14690Len20.
		/// </summary>
		internal static object TextAt14540Len130()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14540, 130);
		}

		internal static object TextAt12740Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12740, 30);
		}

		internal static object TextAt12248Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12248, 72);
		}

		internal static object TextAt10788Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10788, 42);
		}

		internal static object TextAt10230Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10230, 30);
		}

		internal static object TextAt243488Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 243488, 20);
		}

		internal static object TextAt7482Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7482, 18);
		}

		internal static object TextAt7052Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7052, 44);
		}

		/// <summary>
		/// Reads 37294 through 37469 (176 bytes).
		/// </summary>
		internal static object TextAt37294Len176()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37294, 176);
		}

		internal static object TextAt35286Len118()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35286, 118);
		}

		internal static object TextAt33222Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33222, 102);
		}

		internal static object TextAt58890Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 58890, 102);
		}

		internal static object TextAt48820Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48820, 76);
		}

		internal static object TextAt6868Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6868, 20);
		}

		internal static object TextAt51156Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 51156, 10);
		}

		/// <summary>
		/// Reads only four bytes, 28634 through 28637.
		/// </summary>
		internal static object TextAt28634Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28634, 4);
		}

		internal static object TextAt6378Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6378, 16);
		}

		internal static object TextAt52816Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52816, 114);
		}

		internal static object TextAt54352Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54352, 114);
		}

		internal static object TextAt54876Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54876, 34);
		}

		/// <summary>
		/// Two bytes, 3636 and 3637, the smallest count used here; a few other accessors also read
		/// two bytes.
		/// </summary>
		internal static object TextAt3636Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3636, 2);
		}

		internal static object TextAt63694Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 63694, 82);
		}

		internal static object TextAt61852Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 61852, 92);
		}

		internal static object TextAt60646Len106()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 60646, 106);
		}

		internal static object TextAt57366Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 57366, 114);
		}

		internal static object TextAt68282Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 68282, 76);
		}

		internal static object TextAt67074Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 67074, 76);
		}

		internal static object TextAt65596Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 65596, 114);
		}

		internal static object TextAt26884Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26884, 70);
		}

		/// <summary>
		/// Reads 26152 through 26165. TextAt26166Len26 continues from the following byte.
		/// </summary>
		internal static object TextAt26152Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26152, 14);
		}

		internal static object TextAt27756Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27756, 66);
		}

		/// <summary>
		/// Reads 29932 through 30031. Byte 30032 onward belongs to TextAt30032Len44.
		/// </summary>
		internal static object TextAt29932Len100()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 29932, 100);
		}

		/// <summary>
		/// Reads 31300 through 31391 (92 bytes). Its last 36 bytes, 31356 to 31391, are the whole
		/// of TextAt31356Len36, so both slices share an end.
		/// </summary>
		internal static object TextAt31300Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31300, 92);
		}

		internal static object TextAt46040Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46040, 38);
		}

		internal static object TextAt45838Len190()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 45838, 190);
		}

		internal static object TextAt41940Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 41940, 44);
		}

		/// <summary>
		/// Reads 40994 through 41203 (210 bytes).
		/// </summary>
		internal static object TextAt40994Len210()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 40994, 210);
		}

		internal static object TextAt131186Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 131186, 30);
		}

		internal static object TextAt12868Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12868, 12);
		}

		internal static object TextAt37968Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37968, 22);
		}

		/// <summary>
		/// Shares start 32236 with TextAt32236Len42. This one reads 20 bytes, through 32255, inside
		/// the longer slice's range.
		/// </summary>
		internal static object TextAt32236Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32236, 20);
		}

		internal static object TextAt20940Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20940, 12);
		}

		/// <summary>
		/// Reads 161788 through 161999 (212 bytes), the third largest count here.
		/// </summary>
		internal static object TextAt161788Len212()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 161788, 212);
		}

		/// <summary>
		/// Shares start 34710 with TextAt34710Len42. This one reads 54 bytes, through 34763.
		/// </summary>
		internal static object TextAt34710Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34710, 54);
		}

		/// <summary>
		/// Reads 34710 through 34751, the first 42 of the bytes that TextAt34710Len54 decodes.
		/// </summary>
		internal static object TextAt34710Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34710, 42);
		}

		internal static object TextAt170524Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 170524, 28);
		}

		internal static object TextAt157304Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 157304, 38);
		}

		/// <summary>
		/// Reads 31356 through 31391, the tail of TextAt31300Len92 (31300 + 92 = 31392). Editing
		/// these bytes changes both results.
		/// </summary>
		internal static object TextAt31356Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31356, 36);
		}

		/// <summary>
		/// Reads 42 bytes from 32236 through 32277. The first 20 of these are what TextAt32236Len20
		/// decodes.
		/// </summary>
		internal static object TextAt32236Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32236, 42);
		}

		/// <summary>
		/// Starts at 46966, where TextAt46928Len38 ends (46928 + 38).
		/// </summary>
		internal static object TextAt46966Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46966, 22);
		}

		/// <summary>
		/// Reads 46928 through 46965. TextAt46928Len12 decodes its first 12 bytes, and
		/// TextAt46966Len22 starts right after it.
		/// </summary>
		internal static object TextAt46928Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46928, 38);
		}

		internal static object TextAt171586Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 171586, 36);
		}

		internal static object TextAt48750Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48750, 28);
		}

		internal static object TextAt172492Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 172492, 42);
		}

		internal static object TextAt49722Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 49722, 38);
		}

		internal static object TextAt50260Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50260, 26);
		}

		/// <summary>
		/// Shares start 50878 with TextAt50878Len36. This one reads 52 bytes, through 50929.
		/// </summary>
		internal static object TextAt50878Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50878, 52);
		}

		/// <summary>
		/// Reads the first 36 of the bytes behind TextAt50878Len52, through 50913.
		/// </summary>
		internal static object TextAt50878Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50878, 36);
		}

		internal static object TextAt52732Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52732, 44);
		}

		internal static object TextAt176094Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 176094, 32);
		}

		internal static object TextAt53326Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53326, 70);
		}

		internal static object TextAt53842Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53842, 38);
		}

		/// <summary>
		/// Shares start 55332 with TextAt55332Len70. This one reads 90 bytes, through 55421.
		/// </summary>
		internal static object TextAt55332Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55332, 90);
		}

		/// <summary>
		/// Reads 55332 through 55401, the first 70 of the 90 bytes TextAt55332Len90 decodes.
		/// </summary>
		internal static object TextAt55332Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55332, 70);
		}

		internal static object TextAt180928Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 180928, 66);
		}

		internal static object TextAt57900Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 57900, 64);
		}

		internal static object TextAt58992Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 58992, 54);
		}

		/// <summary>
		/// Six accessors in a row each read 42 bytes, from 61076, 60412, 185480, 63538, 186414 and
		/// 63160. None of these ranges overlap.
		/// </summary>
		internal static object TextAt61076Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 61076, 42);
		}

		internal static object TextAt60412Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 60412, 42);
		}

		internal static object TextAt185480Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 185480, 42);
		}

		internal static object TextAt63538Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 63538, 42);
		}

		internal static object TextAt186414Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 186414, 42);
		}

		internal static object TextAt63160Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 63160, 42);
		}

		internal static object TextAt64376Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 64376, 62);
		}

		internal static object TextAt65270Len58()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 65270, 58);
		}

		internal static object TextAt66078Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 66078, 34);
		}

		internal static object TextAt67242Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 67242, 62);
		}

		internal static object TextAt68078Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 68078, 56);
		}

		internal static object TextAt190832Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 190832, 60);
		}

		internal static object TextAt70336Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 70336, 54);
		}

		internal static object TextAt71294Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71294, 52);
		}

		internal static object TextAt71968Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71968, 56);
		}

		internal static object TextAt72782Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 72782, 62);
		}

		internal static object TextAt73444Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 73444, 50);
		}

		internal static object TextAt74662Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 74662, 64);
		}

		internal static object TextAt195724Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195724, 40);
		}

		internal static object TextAt75694Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 75694, 36);
		}

		internal static object TextAt76036Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 76036, 30);
		}

		internal static object TextAt76206Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 76206, 18);
		}

		internal static object TextAt76616Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 76616, 34);
		}

		internal static object TextAt197182Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 197182, 26);
		}

		internal static object TextAt77182Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77182, 20);
		}

		internal static object TextAt227710Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227710, 22);
		}

		/// <summary>
		/// Reads four bytes, 46336 through 46339.
		/// </summary>
		internal static object TextAt46336Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46336, 4);
		}

		internal static object TextAt81810Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 81810, 28);
		}

		internal static object TextAt81268Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 81268, 44);
		}

		/// <summary>
		/// Reads 80540 through 80591. TextAt80544Len48 ends on the same byte (80544 + 48 = 80592),
		/// so its bytes are this slice's last 48.
		/// </summary>
		internal static object TextAt80540Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80540, 52);
		}

		/// <summary>
		/// Reads 79746 through 79775. TextAt79750Len26 ends on the same byte, and TextAt79776Len40
		/// begins right after.
		/// </summary>
		internal static object TextAt79746Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79746, 30);
		}

		/// <summary>
		/// Reads 79390 through 79437. TextAt79394Len44 covers its last 44 bytes and ends on the
		/// same byte.
		/// </summary>
		internal static object TextAt79390Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79390, 48);
		}

		/// <summary>
		/// Reads 78774 through 78825. TextAt78778Len48 covers its last 48 bytes (78778 + 48 =
		/// 78826).
		/// </summary>
		internal static object TextAt78774Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 78774, 52);
		}

		internal static object TextAt78098Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 78098, 54);
		}

		internal static object TextAt1562Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1562, 28);
		}

		internal static object TextAt138480Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 138480, 82);
		}

		/// <summary>
		/// Shares start 93278 with TextAt93278Len30. This one reads 48 bytes, through 93325.
		/// </summary>
		internal static object TextAt93278Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93278, 48);
		}

		internal static object TextAt213478Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213478, 48);
		}

		internal static object TextAt212738Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212738, 24);
		}

		internal static object TextAt91682Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 91682, 68);
		}

		internal static object TextAt90710Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 90710, 56);
		}

		internal static object TextAt89720Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 89720, 42);
		}

		internal static object TextAt209862Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209862, 30);
		}

		internal static object TextAt209312Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209312, 46);
		}

		internal static object TextAt88200Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 88200, 60);
		}

		internal static object TextAt87252Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 87252, 48);
		}

		/// <summary>
		/// Starts at 86560, right after TextAt86548Len12 ends (86548 + 12).
		/// </summary>
		internal static object TextAt86560Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 86560, 28);
		}

		internal static object TextAt86122Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 86122, 68);
		}

		internal static object TextAt86676Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 86676, 16);
		}

		internal static object TextAt84920Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 84920, 30);
		}

		internal static object TextAt147536Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 147536, 16);
		}

		internal static object TextAt84438Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 84438, 50);
		}

		internal static object TextAt83656Len118()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 83656, 118);
		}

		/// <summary>
		/// Reads 79750 through 79775, the last 26 of the 30 bytes that TextAt79746Len30 decodes.
		/// </summary>
		internal static object TextAt79750Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79750, 26);
		}

		internal static object TextAt93912Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93912, 28);
		}

		internal static object TextAt93608Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93608, 30);
		}

		/// <summary>
		/// Reads 99162 through 99499 (338 bytes), the third largest count in the class after 504
		/// and 346.
		/// </summary>
		internal static object TextAt99162Len338()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 99162, 338);
		}

		internal static object TextAt100544Len78()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 100544, 78);
		}

		/// <summary>
		/// Reads six bytes, 640 through 645.
		/// </summary>
		internal static object TextAt640Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 640, 6);
		}

		internal static object TextAt10894Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10894, 32);
		}

		/// <summary>
		/// Reads 102852 through 103057 (206 bytes).
		/// </summary>
		internal static object TextAt102852Len206()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 102852, 206);
		}

		internal static object TextAt104056Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104056, 82);
		}

		internal static object TextAt106750Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106750, 26);
		}

		internal static object TextAt106504Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106504, 18);
		}

		internal static object TextAt106048Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106048, 64);
		}

		internal static object TextAt227900Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227900, 86);
		}

		/// <summary>
		/// Reads the first 30 bytes that TextAt93278Len48 also decodes, ending at 93307.
		/// </summary>
		internal static object TextAt93278Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93278, 30);
		}

		internal static object TextAt109886Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 109886, 40);
		}

		internal static object TextAt113338Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 113338, 80);
		}

		internal static object TextAt124720Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 124720, 30);
		}

		/// <summary>
		/// Shares start 124230 with TextAt124230Len60. This one reads 112 bytes, through 124341.
		/// </summary>
		internal static object TextAt124230Len112()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 124230, 112);
		}

		internal static object TextAt195568Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195568, 52);
		}

		/// <summary>
		/// Starts at 79776, one past the shared end of TextAt79746Len30 and TextAt79750Len26. It
		/// reads 40 bytes through 79815.
		/// </summary>
		internal static object TextAt79776Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79776, 40);
		}

		/// <summary>
		/// Reads 107626 through 107665. TextAt107626Len50 decodes these 40 bytes plus 10 more.
		/// </summary>
		internal static object TextAt107626Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 107626, 40);
		}

		/// <summary>
		/// Reads 107626 through 107675. Its first 40 bytes are the whole of TextAt107626Len40.
		/// </summary>
		internal static object TextAt107626Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 107626, 50);
		}

		/// <summary>
		/// Reads 80544 through 80591, the tail of TextAt80540Len52.
		/// </summary>
		internal static object TextAt80544Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80544, 48);
		}

		internal static object TextAt139814Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 139814, 24);
		}

		internal static object TextAt140510Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 140510, 28);
		}

		internal static object TextAt142410Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 142410, 36);
		}

		/// <summary>
		/// Starts at 142928, right after TextAt142860Len68 ends (142860 + 68).
		/// </summary>
		internal static object TextAt142928Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 142928, 36);
		}

		internal static object TextAt110072Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110072, 26);
		}

		/// <summary>
		/// Starts at 151112, right after TextAt151004Len108 ends (151004 + 108).
		/// </summary>
		internal static object TextAt151112Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151112, 36);
		}

		internal static object TextAt150432Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 150432, 24);
		}

		internal static object TextAt149702Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 149702, 28);
		}

		internal static object TextAt149288Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 149288, 32);
		}

		internal static object TextAt148806Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148806, 28);
		}

		internal static object TextAt148426Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148426, 34);
		}

		internal static object TextAt148070Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148070, 28);
		}

		internal static object TextAt147302Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 147302, 20);
		}

		internal static object TextAt146956Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 146956, 46);
		}

		internal static object TextAt146202Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 146202, 24);
		}

		internal static object TextAt145832Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145832, 24);
		}

		internal static object TextAt145694Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145694, 34);
		}

		internal static object TextAt56076Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 56076, 22);
		}

		internal static object TextAt144890Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 144890, 40);
		}

		internal static object TextAt151586Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151586, 44);
		}

		internal static object TextAt154024Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 154024, 36);
		}

		internal static object TextAt153554Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153554, 30);
		}

		internal static object TextAt153236Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153236, 12);
		}

		internal static object TextAt153184Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153184, 10);
		}

		internal static object TextAt153070Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153070, 10);
		}

		/// <summary>
		/// Reads four bytes, 110934 through 110937.
		/// </summary>
		internal static object TextAt110934Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110934, 4);
		}

		internal static object TextAt446Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 446, 2);
		}

		internal static object TextAt152592Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152592, 8);
		}

		internal static object TextAt152526Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152526, 24);
		}

		internal static object TextAt110972Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110972, 8);
		}

		internal static object TextAt152316Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152316, 14);
		}

		/// <summary>
		/// Starts at 152182, right after TextAt152106Len76 ends (152106 + 76).
		/// </summary>
		internal static object TextAt152182Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152182, 10);
		}

		internal static object TextAt151994Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151994, 22);
		}

		/// <summary>
		/// Offset 80 is the lowest used by any accessor in this class. No accessor here reads bytes
		/// 0 through 79.
		/// </summary>
		internal static object TextAt80Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80, 2);
		}

		internal static object TextAt111428Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111428, 102);
		}

		/// <summary>
		/// Starts at 5670, right after TextAt5666Len4 ends.
		/// </summary>
		internal static object TextAt5670Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5670, 8);
		}

		internal static object TextAt480Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 480, 2);
		}

		/// <summary>
		/// Reads 5666 through 5669. TextAt5670Len8 continues from the following byte.
		/// </summary>
		internal static object TextAt5666Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5666, 4);
		}

		internal static object TextAt112280Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 112280, 68);
		}

		internal static object TextAt125634Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125634, 32);
		}

		/// <summary>
		/// Reads 124230 through 124289, the first 60 of the bytes behind TextAt124230Len112.
		/// </summary>
		internal static object TextAt124230Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 124230, 60);
		}

		internal static object TextAt121018Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 121018, 42);
		}

		internal static object TextAt120206Len138()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 120206, 138);
		}

		internal static object TextAt118102Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 118102, 46);
		}

		/// <summary>
		/// Reads 117204 through 117549 (346 bytes), the second largest count after the 504-byte
		/// slice.
		/// </summary>
		internal static object TextAt117204Len346()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 117204, 346);
		}

		/// <summary>
		/// Reads 78778 through 78825, ending on the same byte as TextAt78774Len52.
		/// </summary>
		internal static object TextAt78778Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 78778, 48);
		}

		internal static object TextAt126808Len100()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 126808, 100);
		}

		internal static object TextAt41760Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 41760, 38);
		}

		internal static object TextAt129394Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 129394, 70);
		}

		/// <summary>
		/// Reads 1300 through 1435 (136 bytes).
		/// </summary>
		internal static object TextAt1300Len136()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1300, 136);
		}

		internal static object TextAt130954Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 130954, 80);
		}

		/// <summary>
		/// Reads 79394 through 79437, the last 44 bytes of TextAt79390Len48.
		/// </summary>
		internal static object TextAt79394Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79394, 44);
		}

		internal static object TextAt137202Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137202, 90);
		}

		internal static object TextAt136390Len112()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 136390, 112);
		}

		internal static object TextAt135056Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 135056, 92);
		}

		internal static object TextAt133562Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 133562, 92);
		}

		internal static object TextAt132584Len106()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 132584, 106);
		}

		/// <summary>
		/// Reads 143166 through 143195. TextAt143196Len12 continues from the following byte.
		/// </summary>
		internal static object TextAt143166Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 143166, 30);
		}

		/// <summary>
		/// Reads 142860 through 142927. TextAt142928Len36 starts at the following byte.
		/// </summary>
		internal static object TextAt142860Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 142860, 68);
		}

		internal static object TextAt3592Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3592, 16);
		}

		internal static object TextAt140596Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 140596, 52);
		}

		/// <summary>
		/// Reads the first 12 bytes of the range behind TextAt46928Len38, through 46939.
		/// </summary>
		internal static object TextAt46928Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46928, 12);
		}

		internal static object TextAt139354Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 139354, 52);
		}

		internal static object TextAt138882Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 138882, 24);
		}

		/// <summary>
		/// Starts at 143196, right after TextAt143166Len30 ends (143166 + 30).
		/// </summary>
		internal static object TextAt143196Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 143196, 12);
		}

		internal static object TextAt144714Len126()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 144714, 126);
		}

		internal static object TextAt145922Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145922, 102);
		}

		internal static object TextAt199946Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 199946, 46);
		}

		internal static object TextAt146114Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 146114, 14);
		}

		internal static object TextAt147694Len96()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 147694, 96);
		}

		internal static object TextAt1476Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1476, 40);
		}

		internal static object TextAt33574Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33574, 24);
		}

		internal static object TextAt5128Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5128, 12);
		}

		internal static object TextAt74494Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 74494, 18);
		}

		/// <summary>
		/// Reads two bytes, 92 and 93.
		/// </summary>
		internal static object TextAt92Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 92, 2);
		}

		/// <summary>
		/// Reads 2668 through 2679. The range lies inside TextAt2666Len110 and ends where
		/// TextAt2680Len2 begins.
		/// </summary>
		internal static object TextAt2668Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2668, 12);
		}

		internal static object TextAt75032Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 75032, 10);
		}

		internal static object TextAt566Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 566, 6);
		}

		/// <summary>
		/// Reads 2666 and 2667, the first two bytes of TextAt2666Len110. TextAt2668Len12 starts
		/// right after them.
		/// </summary>
		internal static object TextAt2666Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2666, 2);
		}

		internal static object TextAt2692Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2692, 8);
		}

		internal static object TextAt2744Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2744, 4);
		}

		/// <summary>
		/// Reads 2680 and 2681, inside the 2666 to 2775 range of TextAt2666Len110.
		/// </summary>
		internal static object TextAt2680Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2680, 2);
		}

		internal static object TextAt241484Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 241484, 44);
		}

		internal static object TextAt77526Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77526, 48);
		}

		internal static object TextAt36282Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36282, 36);
		}

		internal static object TextAt76446Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 76446, 32);
		}

		internal static object TextAt77870Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77870, 16);
		}

		/// <summary>
		/// Reads 149008 through 149111 (104 bytes).
		/// </summary>
		internal static object TextAt149008Len104()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 149008, 104);
		}

		/// <summary>
		/// Reads 152106 through 152181. TextAt152182Len10 begins at the next byte.
		/// </summary>
		internal static object TextAt152106Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152106, 76);
		}

		/// <summary>
		/// Reads 151004 through 151111. TextAt151112Len36 begins at the next byte.
		/// </summary>
		internal static object TextAt151004Len108()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151004, 108);
		}

		internal static object TextAt152656Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152656, 60);
		}

		/// <summary>
		/// Reads 153598 through 153669 (72 bytes).
		/// </summary>
		internal static object TextAt153598Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153598, 72);
		}

		/// <summary>
		/// Uses the same 72-byte count as TextAt153598Len72 but starts at 203816, ending at 203887.
		/// </summary>
		internal static object TextAt203816Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 203816, 72);
		}

		internal static object TextAt202434Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 202434, 76);
		}

		/// <summary>
		/// Reads 35150 through 35167 (18 bytes). Like every accessor here, it decodes again on each
		/// call and returns a new result.
		/// </summary>
		internal static object TextAt35150Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35150, 18);
		}
	}
}
