/*
 * Decodes fixed slices of one shared byte array into text. Each accessor passes a byte offset and
 * a byte count, both fixed in its code and spelled out in its name, to TextEncoding.GetString over
 * EncodedData, and returns the string typed as object. Because TextEncoding is UTF-16, every two
 * bytes become one character, so a count of 18 yields 9 characters. Many slices overlap, nest or
 * sit end to end, so several accessors read the same bytes and an edit to the array can change
 * more than one result. Nothing is cached, and each call decodes its slice again.
 */
using System.Text;

namespace LicensingForms
{
	internal sealed partial class StringTable
	{
		/// <summary>
		/// Holds the source bytes for every accessor, typed as object, so each accessor casts it to
		/// byte[] and the cast throws InvalidCastException if it holds anything else. GetString
		/// throws ArgumentNullException while it is null. Being static readonly, it can only be
		/// assigned by an initializer or a static constructor of this type. For all accessors to
		/// succeed it must be at least 34398 bytes long, which is where the highest slice ends
		/// (34348 plus 50).
		/// </summary>
		internal static readonly object EncodedData;

		/// <summary>
		/// Encoding.Unicode is UTF-16 little-endian, so each character takes two bytes and every
		/// offset and count below is measured in bytes, not characters. It is held as object, so
		/// each accessor casts it back to Encoding. Putting another encoding here would change how
		/// every slice decodes, because the slice boundaries assume two bytes per character.
		/// </summary>
		internal static readonly object TextEncoding = Encoding.Unicode;

		/// <summary>
		/// The result is a string returned as object, so callers must cast it. Bytes 9372 through
		/// 9389 decode to 9 characters.
		/// </summary>
		internal static object GetStringAt9372Len18()
		{
			// GetString throws ArgumentOutOfRangeException if offset plus count runs past the end
			// of the array. Every accessor in this type shares that failure, along with the null
			// and cast failures described at the fields.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9372, 18);
		}

		/// <summary>
		/// 10470 plus 34 is 10504, where GetStringAt10504Len12 starts, so these 17 characters are
		/// directly followed in the array by that accessor's 6.
		/// </summary>
		internal static object GetStringAt10470Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10470, 34);
		}

		/// <summary>
		/// Starts at 10806, exactly where GetStringAt10774Len32 ends (10774 plus 32), so these 15
		/// characters continue straight on from that slice's 16.
		/// </summary>
		internal static object GetStringAt10806Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10806, 30);
		}

		/// <summary>
		/// 13316 plus 54 is 13370, the start of GetStringAt13370Len28, so changing bytes at that
		/// boundary affects the end of this result or the start of that one.
		/// </summary>
		internal static object GetStringAt13316Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13316, 54);
		}

		internal static object GetStringAt12482Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12482, 56);
		}

		/// <summary>
		/// Covers bytes 11690 to 11744, giving 27 characters.
		/// </summary>
		internal static object GetStringAt11690Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11690, 54);
		}

		internal static object GetStringAt3036Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3036, 10);
		}

		internal static object GetStringAt6558Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6558, 16);
		}

		internal static object GetStringAt6196Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6196, 14);
		}

		/// <summary>
		/// 100 bytes decode to 50 characters, ending at byte 16202.
		/// </summary>
		internal static object GetStringAt16102Len100()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16102, 100);
		}

		internal static object GetStringAt14142Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14142, 42);
		}

		/// <summary>
		/// 17074 plus 40 is 17114, and 17114 plus 22 is 17136, so this slice, GetStringAt17114Len22
		/// and GetStringAt17136Len32 lie back to back from 17074 to 17168.
		/// </summary>
		internal static object GetStringAt17074Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17074, 40);
		}

		internal static object GetStringAt16478Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16478, 20);
		}

		/// <summary>
		/// Shares its start with GetStringAt18250Len56, so these 16 characters are the first 16 of
		/// that accessor's 28.
		/// </summary>
		internal static object GetStringAt18250Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18250, 32);
		}

		/// <summary>
		/// Ends at 18306, the same byte where GetStringAt18266Len40 ends, so that accessor's 20
		/// characters are the last 20 of these 28.
		/// </summary>
		internal static object GetStringAt18250Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18250, 56);
		}

		internal static object GetStringAt20186Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20186, 56);
		}

		/// <summary>
		/// Two bytes longer than GetStringAt20186Len56, so its first 28 characters equal that
		/// result and one more character follows.
		/// </summary>
		internal static object GetStringAt20186Len58()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20186, 58);
		}

		/// <summary>
		/// 18266 is 16 bytes past 18250, and 18266 plus 16 is 18282, which is 18250 plus 32. These
		/// 8 characters are therefore the last 8 of GetStringAt18250Len32 and characters 8 through
		/// 15 of GetStringAt18250Len56.
		/// </summary>
		internal static object GetStringAt18266Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18266, 16);
		}

		internal static object GetStringAt18266Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18266, 40);
		}

		/// <summary>
		/// Two bytes give one UTF-16 code unit. 5152 is 2 bytes past 5150, so this is the character
		/// at index 1 of GetStringAt5150Len362.
		/// </summary>
		internal static object GetStringAt5152Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5152, 2);
		}

		/// <summary>
		/// Four bytes give two code units. If they are the two halves of a surrogate pair, the
		/// string holds one code point stored in two chars.
		/// </summary>
		internal static object GetStringAt9862Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9862, 4);
		}

		internal static object GetStringAt3724Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3724, 44);
		}

		internal static object GetStringAt4034Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4034, 30);
		}

		internal static object GetStringAt8224Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8224, 24);
		}

		internal static object GetStringAt7794Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7794, 26);
		}

		/// <summary>
		/// Ends at 6440, as GetStringAt6408Len32 does (6408 plus 32). 6414 is 6 bytes, or 3
		/// characters, past 6408, so this result is that accessor's text from index 3 onward.
		/// </summary>
		internal static object GetStringAt6414Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6414, 26);
		}

		internal static object GetStringAt6408Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6408, 32);
		}

		internal static object GetStringAt6614Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6614, 20);
		}

		internal static object GetStringAt3790Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3790, 20);
		}

		/// <summary>
		/// 36 bytes from 32756 give 18 characters, ending at 32792.
		/// </summary>
		internal static object GetStringAt32756Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32756, 36);
		}

		/// <summary>
		/// This accessor and most that follow up to GetStringAt25844Len12 each read 12 bytes,
		/// exactly 6 characters. Their offsets are scattered, so the order of methods in this file
		/// does not follow the byte layout.
		/// </summary>
		internal static object GetStringAt8298Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8298, 12);
		}

		internal static object GetStringAt31564Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31564, 12);
		}

		/// <summary>
		/// Shares its start with GetStringAt2682Len10, so that result is the first 5 of these 6
		/// characters.
		/// </summary>
		internal static object GetStringAt2682Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2682, 12);
		}

		internal static object GetStringAt30834Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30834, 12);
		}

		/// <summary>
		/// 30730 to 30742, 6 characters, with no other slice in this type touching it.
		/// </summary>
		internal static object GetStringAt30730Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30730, 12);
		}

		internal static object GetStringAt7572Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7572, 12);
		}

		internal static object GetStringAt27832Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27832, 12);
		}

		internal static object GetStringAt27736Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27736, 12);
		}

		/// <summary>
		/// Reads 27590 to 27602, a 6-character slice.
		/// </summary>
		internal static object GetStringAt27590Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27590, 12);
		}

		internal static object GetStringAt6634Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6634, 12);
		}

		internal static object GetStringAt27262Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27262, 12);
		}

		internal static object GetStringAt27180Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27180, 12);
		}

		/// <summary>
		/// 18396 plus 12 is 18408, and 18408 plus 26 is 18434, so this slice, GetStringAt18408Len26
		/// and GetStringAt18434Len32 run back to back from 18396 to 18466.
		/// </summary>
		internal static object GetStringAt18396Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18396, 12);
		}

		internal static object GetStringAt5984Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5984, 12);
		}

		/// <summary>
		/// 5868 is where GetStringAt5834Len34 ends, so this slice continues straight on from that
		/// one's 17 characters.
		/// </summary>
		internal static object GetStringAt5868Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5868, 12);
		}

		internal static object GetStringAt26066Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26066, 12);
		}

		internal static object GetStringAt25978Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25978, 12);
		}

		/// <summary>
		/// 25814 plus 30 is 25844, this slice ends at 25856, and 25856 plus 26 is 25882, where
		/// GetStringAt25882Len38 begins. Those four accessors cover 25814 to 25920 with no gaps.
		/// </summary>
		internal static object GetStringAt25844Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25844, 12);
		}

		/// <summary>
		/// Begins at 25678, where GetStringAt25608Len70 ends, and gives 22 characters.
		/// </summary>
		internal static object GetStringAt25678Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25678, 44);
		}

		internal static object GetStringAt2682Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2682, 10);
		}

		/// <summary>
		/// The first 5 of the 6 characters returned by GetStringAt5984Len12.
		/// </summary>
		internal static object GetStringAt5984Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5984, 10);
		}

		internal static object GetStringAt5290Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5290, 12);
		}

		internal static object GetStringAt33662Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33662, 18);
		}

		internal static object GetStringAt33398Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33398, 26);
		}

		/// <summary>
		/// A single character from bytes 1138 and 1139.
		/// </summary>
		internal static object GetStringAt1138Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1138, 2);
		}

		/// <summary>
		/// 2784 plus 62 is 2846, the start of GetStringAt2846Len30, so these 31 characters sit
		/// directly before that accessor's 15.
		/// </summary>
		internal static object GetStringAt2784Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2784, 62);
		}

		/// <summary>
		/// 10248 plus 28 is 10276, and 10276 plus 124 is 10400. GetStringAt10248Len28,
		/// GetStringAt10276Len124 and this slice therefore form one unbroken run from 10248 to
		/// 10434.
		/// </summary>
		internal static object GetStringAt10400Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10400, 34);
		}

		internal static object GetStringAt9200Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9200, 44);
		}

		internal static object GetStringAt33122Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33122, 12);
		}

		internal static object GetStringAt8596Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8596, 54);
		}

		/// <summary>
		/// 234 bytes decode to 117 characters, ending at byte 33926.
		/// </summary>
		internal static object GetStringAt33692Len234()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33692, 234);
		}

		internal static object GetStringAt7820Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7820, 34);
		}

		internal static object GetStringAt7318Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7318, 40);
		}

		internal static object GetStringAt6738Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6738, 40);
		}

		internal static object GetStringAt6342Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6342, 28);
		}

		internal static object GetStringAt5934Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5934, 32);
		}

		/// <summary>
		/// 362 bytes give 181 characters, ending at 5512, where GetStringAt5512Len50 begins.
		/// GetStringAt5152Len2 reads bytes inside this slice.
		/// </summary>
		internal static object GetStringAt5150Len362()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5150, 362);
		}

		/// <summary>
		/// The only slice that starts at the first byte of the array, giving 9 characters.
		/// </summary>
		internal static object GetStringAt0Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 0, 18);
		}

		internal static object GetStringAt4140Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4140, 38);
		}

		internal static object GetStringAt16536Len90()
		{
			// 90 bytes from 16536 give 45 characters, ending at 16626.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16536, 90);
		}

		internal static object GetStringAt870Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 870, 34);
		}

		internal static object GetStringAt14658Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14658, 16);
		}

		internal static object GetStringAt14332Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14332, 12);
		}

		internal static object GetStringAt31660Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31660, 20);
		}

		internal static object GetStringAt13678Len94()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13678, 94);
		}

		internal static object GetStringAt12212Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12212, 42);
		}

		internal static object GetStringAt11782Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11782, 22);
		}

		/// <summary>
		/// Ends at 11242, where GetStringAt11242Len48 starts, so together they cover 11170 to
		/// 11290.
		/// </summary>
		internal static object GetStringAt11170Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11170, 72);
		}

		/// <summary>
		/// 17802 plus 70 is 17872, the start of GetStringAt17872Len40, so these 35 characters are
		/// followed directly by that slice's 20.
		/// </summary>
		internal static object GetStringAt17802Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17802, 70);
		}

		internal static object GetStringAt1554Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1554, 72);
		}

		internal static object GetStringAt20668Len74()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20668, 74);
		}

		internal static object GetStringAt21826Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21826, 70);
		}

		/// <summary>
		/// Runs from 22440 to 22500. GetStringAt22412Len28 ends at its start, and
		/// GetStringAt22500Len2156 begins at its end.
		/// </summary>
		internal static object GetStringAt22440Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22440, 60);
		}

		internal static object GetStringAt25492Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25492, 64);
		}

		internal static object GetStringAt26490Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26490, 68);
		}

		internal static object GetStringAt27434Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27434, 66);
		}

		internal static object GetStringAt28122Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28122, 48);
		}

		internal static object GetStringAt30974Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30974, 46);
		}

		internal static object GetStringAt31954Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31954, 38);
		}

		internal static object GetStringAt33206Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33206, 68);
		}

		/// <summary>
		/// Covers 108 to 150, 21 characters. GetStringAt146Len2 starts 38 bytes in, so it returns
		/// the character at index 19 of this result.
		/// </summary>
		internal static object GetStringAt108Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108, 42);
		}

		internal static object GetStringAt34280Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34280, 14);
		}

		internal static object GetStringAt34004Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34004, 40);
		}

		internal static object GetStringAt1970Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1970, 72);
		}

		internal static object GetStringAt2704Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2704, 16);
		}

		internal static object GetStringAt2290Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2290, 26);
		}

		internal static object GetStringAt17314Len110()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17314, 110);
		}

		/// <summary>
		/// 920 bytes decode to 460 characters.
		/// </summary>
		internal static object GetStringAt18570Len920()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18570, 920);
		}

		/// <summary>
		/// The longest slice, 2156 bytes or 1078 characters, ending at 24656.
		/// </summary>
		internal static object GetStringAt22500Len2156()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22500, 2156);
		}

		internal static object GetStringAt25608Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25608, 70);
		}

		internal static object GetStringAt33274Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33274, 82);
		}

		internal static object GetStringAt31306Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31306, 16);
		}

		/// <summary>
		/// Covers 31180 to 31414, 117 characters. GetStringAt31306Len16 starts 126 bytes in, so its
		/// 8 characters are indices 63 through 70 of this result.
		/// </summary>
		internal static object GetStringAt31180Len234()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31180, 234);
		}

		/// <summary>
		/// Covers 2348 to 2588, 120 characters. GetStringAt2436Len22 starts 88 bytes in, so its 11
		/// characters are indices 44 through 54 here.
		/// </summary>
		internal static object GetStringAt2348Len240()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2348, 240);
		}

		internal static object GetStringAt2436Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2436, 22);
		}

		internal static object GetStringAt3068Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3068, 50);
		}

		internal static object GetStringAt3442Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3442, 42);
		}

		/// <summary>
		/// 65 characters, whose first 31 are exactly what GetStringAt5670Len62 returns.
		/// </summary>
		internal static object GetStringAt5670Len130()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5670, 130);
		}

		internal static object GetStringAt5670Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5670, 62);
		}

		/// <summary>
		/// 5934 plus 32 is 5966, and 5966 plus 18 is 5984, where GetStringAt5984Len12 starts. The
		/// three slices form one run from 5934 to 5996.
		/// </summary>
		internal static object GetStringAt5966Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5966, 18);
		}

		internal static object GetStringAt25438Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25438, 28);
		}

		internal static object GetStringAt8040Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8040, 38);
		}

		/// <summary>
		/// 7772, 7794, 7820 and 7854 each start where the previous slice ends, so this accessor and
		/// the next three in the array cover 7772 to 7880 without gaps.
		/// </summary>
		internal static object GetStringAt7772Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7772, 22);
		}

		internal static object GetStringAt32700Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32700, 26);
		}

		internal static object GetStringAt10276Len124()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10276, 124);
		}

		internal static object GetStringAt10504Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10504, 12);
		}

		internal static object GetStringAt11104Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11104, 4);
		}

		/// <summary>
		/// Two characters, like GetStringAt11104Len4 and GetStringAt9862Len4.
		/// </summary>
		internal static object GetStringAt11008Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11008, 4);
		}

		internal static object GetStringAt10956Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10956, 12);
		}

		internal static object GetStringAt160Len2()
		{
			// A single character, 2 bytes at offset 160.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 160, 2);
		}

		internal static object GetStringAt17248Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17248, 18);
		}

		internal static object GetStringAt31512Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31512, 14);
		}

		/// <summary>
		/// 476 bytes give 238 characters.
		/// </summary>
		internal static object GetStringAt28284Len476()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28284, 476);
		}

		internal static object GetStringAt19522Len134()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19522, 134);
		}

		/// <summary>
		/// 18040 plus 136 is 18176, then plus 44 is 18220, then plus 30 is 18250. This slice,
		/// GetStringAt18176Len44, GetStringAt18220Len30 and the slices at 18250 form an unbroken
		/// run up to 18306.
		/// </summary>
		internal static object GetStringAt18040Len136()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18040, 136);
		}

		/// <summary>
		/// 13826 plus 18 is 13844, this slice ends at 13984, and GetStringAt13984Len34 continues to
		/// 14018.
		/// </summary>
		internal static object GetStringAt13844Len140()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13844, 140);
		}

		internal static object GetStringAt146Len2()
		{
			// Character index 19 of GetStringAt108Len42, because 146 is 38 bytes past 108.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 146, 2);
		}

		internal static object GetStringAt34140Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34140, 66);
		}

		internal static object GetStringAt17684Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17684, 52);
		}

		/// <summary>
		/// 31918, 31954, 31992 and 32032 each begin where the previous slice ends, so four
		/// accessors cover 31918 to 32054 in sequence.
		/// </summary>
		internal static object GetStringAt31918Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31918, 36);
		}

		internal static object GetStringAt30934Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30934, 40);
		}

		internal static object GetStringAt28170Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28170, 54);
		}

		internal static object GetStringAt27402Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27402, 32);
		}

		internal static object GetStringAt26994Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26994, 38);
		}

		internal static object GetStringAt26208Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26208, 32);
		}

		internal static object GetStringAt25882Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25882, 38);
		}

		/// <summary>
		/// Its first 11 characters equal GetStringAt11846Len22.
		/// </summary>
		internal static object GetStringAt11846Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11846, 40);
		}

		internal static object GetStringAt24818Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24818, 42);
		}

		internal static object GetStringAt22194Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22194, 42);
		}

		internal static object GetStringAt11846Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11846, 22);
		}

		internal static object GetStringAt21222Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21222, 48);
		}

		internal static object GetStringAt20394Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20394, 46);
		}

		internal static object GetStringAt19790Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19790, 44);
		}

		internal static object GetStringAt18434Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18434, 32);
		}

		internal static object GetStringAt17872Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17872, 40);
		}

		internal static object GetStringAt16640Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16640, 32);
		}

		/// <summary>
		/// Five characters longer than GetStringAt16640Len32, which returns its first 16.
		/// </summary>
		internal static object GetStringAt16640Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16640, 42);
		}

		internal static object GetStringAt15658Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15658, 38);
		}

		internal static object GetStringAt14832Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14832, 40);
		}

		internal static object GetStringAt3512Len74()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3512, 74);
		}

		internal static object GetStringAt12898Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12898, 60);
		}

		internal static object GetStringAt12034Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12034, 44);
		}

		internal static object GetStringAt11242Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11242, 48);
		}

		/// <summary>
		/// 31 characters from 10636, with no other slice touching that range.
		/// </summary>
		internal static object GetStringAt10636Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10636, 62);
		}

		internal static object GetStringAt9116Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9116, 40);
		}

		/// <summary>
		/// Starts at 8650, where GetStringAt8596Len54 ends.
		/// </summary>
		internal static object GetStringAt8650Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8650, 46);
		}

		internal static object GetStringAt31992Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31992, 40);
		}

		internal static object GetStringAt7484Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7484, 46);
		}

		internal static object GetStringAt6690Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6690, 48);
		}

		internal static object GetStringAt6114Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6114, 50);
		}

		internal static object GetStringAt5512Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5512, 50);
		}

		/// <summary>
		/// The first 15 of the 20 characters returned by GetStringAt314Len40.
		/// </summary>
		internal static object GetStringAt314Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 314, 30);
		}

		internal static object GetStringAt3978Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3978, 56);
		}

		internal static object GetStringAt3296Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3296, 54);
		}

		internal static object GetStringAt2722Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2722, 52);
		}

		internal static object GetStringAt1850Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1850, 40);
		}

		internal static object GetStringAt1252Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1252, 48);
		}

		/// <summary>
		/// Ends at 354, where GetStringAt354Len12 and GetStringAt354Len22 begin.
		/// </summary>
		internal static object GetStringAt314Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 314, 40);
		}

		/// <summary>
		/// Ends at 34398, the highest end of any slice here, which sets the minimum array length.
		/// </summary>
		internal static object GetStringAt34348Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34348, 50);
		}

		internal static object GetStringAt17424Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17424, 46);
		}

		internal static object GetStringAt32938Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32938, 48);
		}

		internal static object GetStringAt15544Len48()
		{
			// 15544 plus 48 is 15592, the start of GetStringAt15592Len22.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15544, 48);
		}

		internal static object GetStringAt30800Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30800, 34);
		}

		internal static object GetStringAt13826Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13826, 18);
		}

		internal static object GetStringAt27700Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27700, 36);
		}

		/// <summary>
		/// 2074 is where GetStringAt2042Len32 ends. GetStringAt2074Len4 returns the first 2 of
		/// these 7 characters.
		/// </summary>
		internal static object GetStringAt2074Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2074, 14);
		}

		internal static object GetStringAt27160Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27160, 20);
		}

		internal static object GetStringAt20310Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20310, 24);
		}

		internal static object GetStringAt26194Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26194, 14);
		}

		internal static object GetStringAt25466Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25466, 16);
		}

		internal static object GetStringAt25856Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25856, 26);
		}

		/// <summary>
		/// Begins where GetStringAt25438Len28 ends and ends at 25492, where GetStringAt25492Len64
		/// starts. GetStringAt25466Len16 returns its first 8 characters.
		/// </summary>
		internal static object GetStringAt25466Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25466, 26);
		}

		internal static object GetStringAt25010Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25010, 20);
		}

		internal static object GetStringAt24860Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24860, 22);
		}

		internal static object GetStringAt2074Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2074, 4);
		}

		internal static object GetStringAt22324Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22324, 28);
		}

		internal static object GetStringAt22062Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22062, 14);
		}

		internal static object GetStringAt21948Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21948, 22);
		}

		internal static object GetStringAt21322Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21322, 14);
		}

		/// <summary>
		/// GetStringAt21322Len14 returns the first 7 of these 12 characters.
		/// </summary>
		internal static object GetStringAt21322Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21322, 24);
		}

		internal static object GetStringAt20790Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20790, 20);
		}

		internal static object GetStringAt20534Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20534, 56);
		}

		internal static object GetStringAt19748Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19748, 42);
		}

		internal static object GetStringAt18408Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18408, 26);
		}

		internal static object GetStringAt18176Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18176, 44);
		}

		internal static object GetStringAt17114Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17114, 22);
		}

		internal static object GetStringAt16816Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16816, 28);
		}

		internal static object GetStringAt16332Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16332, 32);
		}

		internal static object GetStringAt15592Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15592, 22);
		}

		internal static object GetStringAt3350Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3350, 24);
		}

		internal static object GetStringAt14584Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14584, 34);
		}

		internal static object GetStringAt13984Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13984, 34);
		}

		internal static object GetStringAt13370Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13370, 28);
		}

		internal static object GetStringAt12858Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12858, 30);
		}

		internal static object GetStringAt354Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 354, 12);
		}

		internal static object GetStringAt12388Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12388, 36);
		}

		/// <summary>
		/// GetStringAt354Len12 returns the first 6 of these 11 characters.
		/// </summary>
		internal static object GetStringAt354Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 354, 22);
		}

		internal static object GetStringAt18220Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18220, 30);
		}

		internal static object GetStringAt10774Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10774, 22);
		}

		/// <summary>
		/// Extends GetStringAt10774Len22 by 5 characters and ends where GetStringAt10806Len30
		/// begins.
		/// </summary>
		internal static object GetStringAt10774Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10774, 32);
		}

		internal static object GetStringAt10248Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10248, 28);
		}

		internal static object GetStringAt9292Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9292, 56);
		}

		internal static object GetStringAt8350Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 8350, 42);
		}

		internal static object GetStringAt7854Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7854, 26);
		}

		internal static object GetStringAt27844Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27844, 30);
		}

		internal static object GetStringAt6964Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6964, 22);
		}

		internal static object GetStringAt6662Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6662, 28);
		}

		internal static object GetStringAt6536Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6536, 22);
		}

		internal static object GetStringAt4982Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4982, 24);
		}

		internal static object GetStringAt5834Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5834, 34);
		}

		internal static object GetStringAt4982Len34()
		{
			// The first 12 of these 17 characters are what GetStringAt4982Len24 returns.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4982, 34);
		}

		internal static object GetStringAt24982Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24982, 28);
		}

		internal static object GetStringAt4064Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4064, 30);
		}

		internal static object GetStringAt1422Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1422, 12);
		}

		internal static object GetStringAt3586Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3586, 36);
		}

		internal static object GetStringAt3046Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3046, 22);
		}

		internal static object GetStringAt2846Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2846, 30);
		}

		internal static object GetStringAt2042Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2042, 22);
		}

		internal static object GetStringAt2042Len32()
		{
			// Starts where GetStringAt1970Len72 ends. GetStringAt2042Len22 returns its first 11
			// characters.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2042, 32);
		}

		internal static object GetStringAt1422Len28()
		{
			// GetStringAt1422Len12 returns the first 6 of these 14 characters.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1422, 28);
		}

		internal static object GetStringAt940Len56()
		{
			// GetStringAt940Len12 returns the first 6 of these 28 characters.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 940, 56);
		}

		internal static object GetStringAt17618Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17618, 42);
		}

		internal static object GetStringAt16910Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16910, 26);
		}

		internal static object GetStringAt33490Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33490, 30);
		}

		internal static object GetStringAt33058Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33058, 22);
		}

		internal static object GetStringAt32872Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32872, 28);
		}

		internal static object GetStringAt32032Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32032, 22);
		}

		internal static object GetStringAt1300Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1300, 24);
		}

		internal static object GetStringAt30900Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30900, 34);
		}

		internal static object GetStringAt1300Len34()
		{
			// Starts where GetStringAt1252Len48 ends. GetStringAt1300Len24 returns its first 12
			// characters.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1300, 34);
		}

		internal static object GetStringAt27638Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27638, 28);
		}

		internal static object GetStringAt27310Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27310, 30);
		}

		internal static object GetStringAt940Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 940, 12);
		}

		internal static object GetStringAt26776Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26776, 36);
		}

		internal static object GetStringAt25990Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25990, 22);
		}

		internal static object GetStringAt25814Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25814, 30);
		}

		internal static object GetStringAt24950Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24950, 22);
		}

		internal static object GetStringAt24950Len32()
		{
			// 24950 plus 32 is 24982, and 24982 plus 28 is 25010, so this slice,
			// GetStringAt24982Len28 and GetStringAt25010Len20 run back to back up to 25030.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24950, 32);
		}

		internal static object GetStringAt22412Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22412, 28);
		}

		internal static object GetStringAt22076Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22076, 54);
		}

		internal static object GetStringAt21382Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21382, 40);
		}

		internal static object GetStringAt20742Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20742, 24);
		}

		internal static object GetStringAt20334Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20334, 28);
		}

		internal static object GetStringAt19942Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19942, 20);
		}

		internal static object GetStringAt19722Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19722, 26);
		}

		internal static object GetStringAt18498Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18498, 20);
		}

		internal static object GetStringAt4396Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4396, 22);
		}

		internal static object GetStringAt4396Len32()
		{
			// GetStringAt4396Len22 returns the first 11 of these 16 characters.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4396, 32);
		}

		internal static object GetStringAt17136Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17136, 32);
		}

		internal static object GetStringAt16734Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16734, 26);
		}

		internal static object GetStringAt16244Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16244, 28);
		}

		internal static object GetStringAt1010Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1010, 10);
		}

		internal static object GetStringAt15276Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15276, 34);
		}

		internal static object GetStringAt14564Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14564, 20);
		}

		internal static object GetStringAt14226Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14226, 28);
		}

		internal static object GetStringAt1010Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1010, 20);
		}

		internal static object GetStringAt1010Len30()
		{
			// The three accessors at 1010 return nested prefixes of 5, 10 and 15 characters, so
			// this result starts with both shorter ones.
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1010, 30);
		}

		internal static object GetStringAt12832Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12832, 26);
		}

		/// <summary>
		/// 12318 plus 70 is 12388, where GetStringAt12388Len36 begins, so these 35 characters are
		/// followed directly by that slice's 18.
		/// </summary>
		internal static object GetStringAt12318Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12318, 70);
		}
	}
}
