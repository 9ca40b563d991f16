/*
 * Turns fixed slices of the shared byte array EncodedData into text by passing each slice to the
 * Encoding held in TextEncoding. Every method is a parameterless static accessor that calls
 * Encoding.GetString(bytes, index, count) with a hard-coded start offset and byte count, and the
 * two numbers in each method's name match those two arguments. The accessors keep no state of
 * their own and write nothing, so they can be called in any order and any number of times, and
 * each call decodes its slice again rather than reusing an earlier result. Results are typed as
 * object, so callers must cast them to string. Several slices overlap or touch end to end, so one
 * region of EncodedData can feed more than one accessor.
 */
using System.Text;

namespace App.Resources
{
	internal sealed partial class StringTable2
	{
		/// <summary>
		/// Reads the 42 bytes starting at 56502, so the exclusive end is 56502 + 42 = 56544.
		/// GetString throws ArgumentOutOfRangeException unless EncodedData holds at least 56544
		/// bytes, so the array has to be that long before this is called.
		/// </summary>
		internal static object DecodeAt56502Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 56502, 42);
		}

		/// <summary>
		/// Both casts are checked at run time. If TextEncoding is not an Encoding, or EncodedData
		/// is not a byte[], an InvalidCastException is thrown before any decoding. If TextEncoding
		/// is null, the cast succeeds and the GetString call then throws NullReferenceException.
		/// </summary>
		internal static object DecodeAt55904Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55904, 50);
		}

		/// <summary>
		/// A null EncodedData passes the byte[] cast, and GetString then throws
		/// ArgumentNullException. Both members therefore have to be assigned before the first
		/// accessor in this class runs.
		/// </summary>
		internal static object DecodeAt54934Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54934, 46);
		}

		/// <summary>
		/// The 24 is a byte count, not a character count. How many characters come back depends on
		/// the Encoding that TextEncoding holds, so changing that member changes the length and
		/// content of every string returned here.
		/// </summary>
		internal static object DecodeAt54302Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54302, 24);
		}

		/// <summary>
		/// Covers bytes 53942 to 54031. Offsets in the names are byte positions, so lengthening
		/// this slice would move its end past 54032 without touching the name, and the name and the
		/// second argument would then disagree.
		/// </summary>
		internal static object DecodeAt53942Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53942, 90);
		}

		/// <summary>
		/// Starts at the same byte, 44418, as DecodeAt44418Len56 but reads only the first 38 of
		/// those 56 bytes. The two accessors decode overlapping bytes, so editing bytes 44418 to
		/// 44455 changes both results.
		/// </summary>
		internal static object DecodeAt44418Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44418, 38);
		}

		internal static object DecodeAt52270Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52270, 38);
		}

		/// <summary>
		/// Covers 51728 to 51813. That range contains neither 52270, where DecodeAt52270Len38
		/// starts, nor DecodeAt51688Len28, which ends at 51716, so these nearby slices stay
		/// independent.
		/// </summary>
		internal static object DecodeAt51728Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 51728, 86);
		}

		internal static object DecodeAt50602Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50602, 86);
		}

		internal static object DecodeAt49408Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 49408, 40);
		}

		internal static object DecodeAt48896Len48()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48896, 48);
		}

		/// <summary>
		/// Like every accessor here, this returns whatever GetString produces for the slice.
		/// Nothing checks the text or trims it, so any padding or control bytes in those 36 bytes
		/// appear in the result as decoded.
		/// </summary>
		internal static object DecodeAt47408Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 47408, 36);
		}

		internal static object DecodeAt46720Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46720, 42);
		}

		internal static object DecodeAt46102Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46102, 60);
		}

		/// <summary>
		/// Ends at 44474 exclusive, so it holds the 38 bytes read by DecodeAt44418Len38 plus 18
		/// bytes after them.
		/// </summary>
		internal static object DecodeAt44418Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44418, 56);
		}

		/// <summary>
		/// Accessors are not ordered by offset: the start jumps here from 44418 to 72980. Where an
		/// accessor sits in the file says nothing about where its bytes lie in EncodedData.
		/// </summary>
		internal static object DecodeAt72980Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 72980, 60);
		}

		internal static object DecodeAt72238Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 72238, 36);
		}

		/// <summary>
		/// Reads a 100-byte slice ending at 105064. It does not reach DecodeAt105846Len74 or
		/// DecodeAt106394Len40, so those slices do not overlap with it.
		/// </summary>
		internal static object DecodeAt104964Len100()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104964, 100);
		}

		internal static object DecodeAt108282Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108282, 60);
		}

		/// <summary>
		/// One of the longer slices, 120 bytes, covering 22008 to 22127. The same byte count gives
		/// a different number of characters depending on how many bytes the encoding spends per
		/// character.
		/// </summary>
		internal static object DecodeAt22008Len120()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 22008, 120);
		}

		internal static object DecodeAt106394Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106394, 40);
		}

		internal static object DecodeAt105846Len74()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 105846, 74);
		}

		internal static object DecodeAt108648Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108648, 32);
		}

		/// <summary>
		/// Covers 108404 to 108413. It lies between DecodeAt108282Len60, which ends at 108342, and
		/// DecodeAt108626Len22, so it shares bytes with neither.
		/// </summary>
		internal static object DecodeAt108404Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108404, 10);
		}

		/// <summary>
		/// Two bytes is the smallest count any accessor here passes. No accessor asks for zero
		/// bytes.
		/// </summary>
		internal static object DecodeAt1378Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1378, 2);
		}

		internal static object DecodeAt266Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 266, 16);
		}

		internal static object DecodeAt14646Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14646, 8);
		}

		internal static object DecodeAt91948Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 91948, 10);
		}

		/// <summary>
		/// Covers bytes 210 to 219, which include the four bytes 214 to 217 read by
		/// DecodeAt214Len4. The shorter result is decoded from the middle of this slice.
		/// </summary>
		internal static object DecodeAt210Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 210, 10);
		}

		/// <summary>
		/// Covers 222 to 233. DecodeAt236Len18 starts two bytes after this slice ends, so the two
		/// do not share any byte.
		/// </summary>
		internal static object DecodeAt222Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 222, 12);
		}

		internal static object DecodeAt1772Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1772, 6);
		}

		internal static object DecodeAt16522Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16522, 14);
		}

		internal static object DecodeAt40910Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 40910, 16);
		}

		internal static object DecodeAt106Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106, 16);
		}

		internal static object DecodeAt236Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236, 18);
		}

		internal static object DecodeAt1284Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1284, 12);
		}

		internal static object DecodeAt684Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 684, 4);
		}

		/// <summary>
		/// Shares all four of its bytes with DecodeAt210Len10. An edit to EncodedData at 214 to 217
		/// changes both strings.
		/// </summary>
		internal static object DecodeAt214Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214, 4);
		}

		internal static object DecodeAt53646Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53646, 10);
		}

		internal static object DecodeAt2344Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2344, 4);
		}

		internal static object DecodeAt109974Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 109974, 22);
		}

		internal static object DecodeAt109764Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 109764, 24);
		}

		internal static object DecodeAt189770Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 189770, 12);
		}

		internal static object DecodeAt108866Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108866, 14);
		}

		/// <summary>
		/// Offset 10 is the lowest start in this file. No accessor here reads bytes 0 to 9 of
		/// EncodedData.
		/// </summary>
		internal static object DecodeAt10Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 10, 2);
		}

		internal static object DecodeAt624Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 624, 2);
		}

		internal static object DecodeAt600Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 600, 2);
		}

		/// <summary>
		/// Like the other two-byte accessors at 14, 600 and 624, this passes the offset and count
		/// straight through without checking them. A start past the array's end throws
		/// ArgumentOutOfRangeException from GetString.
		/// </summary>
		internal static object DecodeAt26Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26, 2);
		}

		internal static object DecodeAt14Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14, 2);
		}

		internal static object DecodeAt110256Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110256, 8);
		}

		internal static object DecodeAt770Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 770, 8);
		}

		/// <summary>
		/// Covers 190758 to 190781. That range ends before DecodeAt191376Len60 begins, so the two
		/// slices stay separate.
		/// </summary>
		internal static object DecodeAt190758Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 190758, 24);
		}

		internal static object DecodeAt150792Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 150792, 22);
		}

		internal static object DecodeAt33616Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33616, 28);
		}

		internal static object DecodeAt26406Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26406, 16);
		}

		internal static object DecodeAt112110Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 112110, 32);
		}

		/// <summary>
		/// Ends at 192886, exactly where DecodeAt192886Len68 begins. The two slices abut without
		/// overlapping, so changing either count would make them share or skip bytes.
		/// </summary>
		internal static object DecodeAt192880Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 192880, 6);
		}

		/// <summary>
		/// Ends at 111652 + 32 = 111684, the start of DecodeAt111684Len74. Together the two read
		/// one unbroken run from 111652 to 111757.
		/// </summary>
		internal static object DecodeAt111652Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111652, 32);
		}

		internal static object DecodeAt110574Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110574, 16);
		}

		internal static object DecodeAt110300Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110300, 14);
		}

		internal static object DecodeAt80106Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80106, 52);
		}

		internal static object DecodeAt113862Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 113862, 80);
		}

		internal static object DecodeAt112598Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 112598, 32);
		}

		internal static object DecodeAt29094Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 29094, 16);
		}

		internal static object DecodeAt115018Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 115018, 76);
		}

		internal static object DecodeAt97202Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 97202, 18);
		}

		internal static object DecodeAt114378Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 114378, 26);
		}

		/// <summary>
		/// Covers 116108 to 116149. DecodeAt116128Len22 reads the last 22 of these bytes, since
		/// 116128 + 22 = 116150 matches this slice's exclusive end.
		/// </summary>
		internal static object DecodeAt116108Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 116108, 42);
		}

		internal static object DecodeAt116774Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 116774, 20);
		}

		internal static object DecodeAt35504Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35504, 16);
		}

		internal static object DecodeAt117566Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 117566, 16);
		}

		internal static object DecodeAt118236Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 118236, 18);
		}

		internal static object DecodeAt4462Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4462, 20);
		}

		internal static object DecodeAt81968Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 81968, 60);
		}

		internal static object DecodeAt118942Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 118942, 16);
		}

		/// <summary>
		/// Ends at 119248. DecodeAt119262Len4 begins 14 bytes later, so the two slices do not
		/// touch.
		/// </summary>
		internal static object DecodeAt119226Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 119226, 22);
		}

		/// <summary>
		/// With an offset above 200000, this accessor needs EncodedData to be at least 200618 bytes
		/// long. A shorter array makes only the accessors whose end passes its length throw, while
		/// the rest still succeed.
		/// </summary>
		internal static object DecodeAt200586Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 200586, 32);
		}

		internal static object DecodeAt119546Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 119546, 14);
		}

		internal static object DecodeAt80856Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 80856, 10);
		}

		internal static object DecodeAt27506Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27506, 8);
		}

		internal static object DecodeAt148460Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148460, 16);
		}

		internal static object DecodeAt120344Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 120344, 22);
		}

		internal static object DecodeAt120998Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 120998, 10);
		}

		internal static object DecodeAt121140Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 121140, 16);
		}

		/// <summary>
		/// Covers 124040 to 124123. No other accessor here starts inside that range, so changes to
		/// these 84 bytes affect this result alone.
		/// </summary>
		internal static object DecodeAt124040Len84()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 124040, 84);
		}

		internal static object DecodeAt72880Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 72880, 14);
		}

		internal static object DecodeAt125020Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125020, 34);
		}

		internal static object DecodeAt40004Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 40004, 12);
		}

		internal static object DecodeAt124584Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 124584, 32);
		}

		internal static object DecodeAt194724Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 194724, 10);
		}

		/// <summary>
		/// Ends at 125546 + 8 = 125554, the same exclusive end as DecodeAt125536Len18. This slice
		/// is the last 8 bytes of that 18-byte one.
		/// </summary>
		internal static object DecodeAt125546Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125546, 8);
		}

		/// <summary>
		/// Contains the whole slice of DecodeAt125546Len8. Its first 10 bytes, 125536 to 125545,
		/// are read by no other accessor in this file.
		/// </summary>
		internal static object DecodeAt125536Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125536, 18);
		}

		internal static object DecodeAt125418Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125418, 14);
		}

		internal static object DecodeAt4706Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4706, 12);
		}

		internal static object DecodeAt125666Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 125666, 20);
		}

		internal static object DecodeAt126302Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 126302, 30);
		}

		internal static object DecodeAt132360Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 132360, 20);
		}

		internal static object DecodeAt127048Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 127048, 92);
		}

		internal static object DecodeAt127436Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 127436, 38);
		}

		internal static object DecodeAt19478Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19478, 16);
		}

		internal static object DecodeAt11026Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11026, 16);
		}

		internal static object DecodeAt5050Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5050, 18);
		}

		internal static object DecodeAt131824Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 131824, 90);
		}

		/// <summary>
		/// Reads the first 8 of the 14 bytes that DecodeAt302Len14 reads from the same start. The
		/// two strings come from a shared prefix of bytes.
		/// </summary>
		internal static object DecodeAt302Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 302, 8);
		}

		internal static object DecodeAt130558Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 130558, 20);
		}

		/// <summary>
		/// Extends the 302 slice to 14 bytes, ending at 316. Its extra 6 bytes, 310 to 315, are
		/// read only by this accessor.
		/// </summary>
		internal static object DecodeAt302Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 302, 14);
		}

		internal static object DecodeAt130082Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 130082, 26);
		}

		internal static object DecodeAt7284Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7284, 10);
		}

		internal static object DecodeAt15394Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15394, 8);
		}

		internal static object DecodeAt129850Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 129850, 22);
		}

		internal static object DecodeAt234114Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 234114, 36);
		}

		internal static object DecodeAt129558Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 129558, 34);
		}

		internal static object DecodeAt6372Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6372, 6);
		}

		/// <summary>
		/// Covers 104822 to 104831 and ends at 104832, the same exclusive end as
		/// DecodeAt104802Len30. This slice is therefore the tail of that one.
		/// </summary>
		internal static object DecodeAt104822Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104822, 10);
		}

		internal static object DecodeAt122974Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 122974, 4);
		}

		/// <summary>
		/// Shares its start with DecodeAt1564Len2, which reads the first two of these four bytes.
		/// Both slices also lie inside the 106-byte range read by DecodeAt1562Len106.
		/// </summary>
		internal static object DecodeAt1564Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1564, 4);
		}

		internal static object DecodeAt214746Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214746, 16);
		}

		internal static object DecodeAt119262Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 119262, 4);
		}

		internal static object DecodeAt212210Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212210, 22);
		}

		internal static object DecodeAt213860Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213860, 36);
		}

		internal static object DecodeAt128790Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 128790, 4);
		}

		internal static object DecodeAt17658Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17658, 4);
		}

		/// <summary>
		/// Covers 104802 to 104831. DecodeAt104802Len16 reads its first 16 bytes and
		/// DecodeAt104822Len10 its last 10, so three accessors decode parts of this one run.
		/// </summary>
		internal static object DecodeAt104802Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104802, 30);
		}

		internal static object DecodeAt45096Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 45096, 4);
		}

		/// <summary>
		/// A 16-byte prefix of the slice read by DecodeAt104802Len30. It ends at 104818, before
		/// DecodeAt104822Len10 starts, so those two share no byte.
		/// </summary>
		internal static object DecodeAt104802Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104802, 16);
		}

		internal static object DecodeAt193360Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 193360, 12);
		}

		internal static object DecodeAt193186Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 193186, 14);
		}

		internal static object DecodeAt20864Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20864, 4);
		}

		internal static object DecodeAt84978Len6()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 84978, 6);
		}

		internal static object DecodeAt116128Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 116128, 22);
		}

		internal static object DecodeAt167518Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 167518, 12);
		}

		internal static object DecodeAt223490Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223490, 16);
		}

		/// <summary>
		/// Reads the first 16 of the 30 bytes that DecodeAt135588Len30 reads from the same offset.
		/// </summary>
		internal static object DecodeAt135588Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 135588, 16);
		}

		internal static object DecodeAt128360Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 128360, 12);
		}

		internal static object DecodeAt44296Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44296, 8);
		}

		internal static object DecodeAt4912Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4912, 14);
		}

		internal static object DecodeAt3592Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3592, 4);
		}

		internal static object DecodeAt4846Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4846, 4);
		}

		internal static object DecodeAt128010Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 128010, 24);
		}

		internal static object DecodeAt47238Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 47238, 10);
		}

		internal static object DecodeAt127816Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 127816, 10);
		}

		internal static object DecodeAt51688Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 51688, 28);
		}

		internal static object DecodeAt132898Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 132898, 30);
		}

		/// <summary>
		/// Starts at 137582, exactly where DecodeAt137564Len18 ends, so the two read adjacent
		/// bytes.
		/// </summary>
		internal static object DecodeAt137582Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137582, 24);
		}

		internal static object DecodeAt133654Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 133654, 34);
		}

		internal static object DecodeAt874Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 874, 8);
		}

		internal static object DecodeAt138440Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 138440, 18);
		}

		internal static object DecodeAt134992Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 134992, 36);
		}

		internal static object DecodeAt15654Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15654, 12);
		}

		internal static object DecodeAt134104Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 134104, 36);
		}

		internal static object DecodeAt136198Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 136198, 28);
		}

		internal static object DecodeAt54262Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54262, 12);
		}

		internal static object DecodeAt135774Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 135774, 20);
		}

		/// <summary>
		/// Covers 135588 to 135617, which takes in the 16-byte slice of DecodeAt135588Len16. It
		/// ends well before DecodeAt135774Len20 starts.
		/// </summary>
		internal static object DecodeAt135588Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 135588, 30);
		}

		internal static object DecodeAt138218Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 138218, 24);
		}

		internal static object DecodeAt137926Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137926, 18);
		}

		/// <summary>
		/// 137564 + 18 = 137582, the start of DecodeAt137582Len24. Together the two cover 137564 to
		/// 137605 with no gap.
		/// </summary>
		internal static object DecodeAt137564Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137564, 18);
		}

		internal static object DecodeAt137172Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137172, 16);
		}

		/// <summary>
		/// Ends at 137044. DecodeAt137058Len36 starts 14 bytes later and reaches 137093, so the two
		/// do not overlap.
		/// </summary>
		internal static object DecodeAt137028Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137028, 16);
		}

		internal static object DecodeAt136772Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 136772, 28);
		}

		internal static object DecodeAt55302Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55302, 30);
		}

		/// <summary>
		/// A group of long slices between 139548 and 219078 starts here. Each has its own distinct
		/// range, so none of them feeds another accessor's result.
		/// </summary>
		internal static object DecodeAt219006Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 219006, 72);
		}

		internal static object DecodeAt218152Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 218152, 64);
		}

		internal static object DecodeAt217154Len74()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 217154, 74);
		}

		internal static object DecodeAt139548Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 139548, 92);
		}

		internal static object DecodeAt211278Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 211278, 70);
		}

		internal static object DecodeAt209708Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209708, 76);
		}

		internal static object DecodeAt208528Len88()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 208528, 88);
		}

		internal static object DecodeAt207642Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 207642, 66);
		}

		internal static object DecodeAt206736Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 206736, 72);
		}

		internal static object DecodeAt205698Len84()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 205698, 84);
		}

		internal static object DecodeAt204658Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 204658, 50);
		}

		internal static object DecodeAt204078Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 204078, 36);
		}

		/// <summary>
		/// 108 bytes from 203572 to 203679. This is longer than most of its neighbours, but it
		/// still ends before DecodeAt204078Len36.
		/// </summary>
		internal static object DecodeAt203572Len108()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 203572, 108);
		}

		internal static object DecodeAt201672Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201672, 64);
		}

		internal static object DecodeAt201074Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201074, 50);
		}

		internal static object DecodeAt200360Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 200360, 82);
		}

		internal static object DecodeAt199500Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 199500, 54);
		}

		internal static object DecodeAt199082Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 199082, 76);
		}

		internal static object DecodeAt38046Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 38046, 90);
		}

		internal static object DecodeAt195938Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195938, 68);
		}

		internal static object DecodeAt116348Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 116348, 70);
		}

		internal static object DecodeAt115480Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 115480, 66);
		}

		internal static object DecodeAt193858Len94()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 193858, 94);
		}

		internal static object DecodeAt192886Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 192886, 68);
		}

		internal static object DecodeAt191376Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 191376, 60);
		}

		internal static object DecodeAt111684Len74()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111684, 74);
		}

		internal static object DecodeAt189816Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 189816, 66);
		}

		internal static object DecodeAt189210Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 189210, 64);
		}

		internal static object DecodeAt188502Len90()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 188502, 90);
		}

		internal static object DecodeAt187398Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 187398, 68);
		}

		internal static object DecodeAt186574Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 186574, 68);
		}

		internal static object DecodeAt106196Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106196, 70);
		}

		internal static object DecodeAt185160Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 185160, 66);
		}

		internal static object DecodeAt184360Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 184360, 86);
		}

		internal static object DecodeAt181494Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 181494, 76);
		}

		internal static object DecodeAt180846Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 180846, 82);
		}

		internal static object DecodeAt179682Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 179682, 72);
		}

		internal static object DecodeAt178526Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 178526, 64);
		}

		internal static object DecodeAt99594Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 99594, 60);
		}

		internal static object DecodeAt98434Len86()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 98434, 86);
		}

		internal static object DecodeAt175902Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 175902, 72);
		}

		internal static object DecodeAt174556Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 174556, 68);
		}

		internal static object DecodeAt173708Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 173708, 70);
		}

		/// <summary>
		/// Covers 5030 to 5105. That range contains the 18 bytes, 5050 to 5067, read by
		/// DecodeAt5050Len18.
		/// </summary>
		internal static object DecodeAt5030Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5030, 76);
		}

		internal static object DecodeAt171712Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 171712, 70);
		}

		internal static object DecodeAt170834Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 170834, 80);
		}

		internal static object DecodeAt169320Len64()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 169320, 64);
		}

		internal static object DecodeAt168188Len78()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 168188, 78);
		}

		internal static object DecodeAt167086Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 167086, 70);
		}

		internal static object DecodeAt87526Len78()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 87526, 78);
		}

		internal static object DecodeAt86390Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 86390, 76);
		}

		/// <summary>
		/// 102 bytes ending at 164244. Longer counts cost nothing extra in checks, since GetString
		/// validates only that offset plus count stays within the array.
		/// </summary>
		internal static object DecodeAt164142Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 164142, 102);
		}

		internal static object DecodeAt162398Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 162398, 82);
		}

		internal static object DecodeAt161442Len94()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 161442, 94);
		}

		internal static object DecodeAt160010Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 160010, 102);
		}

		internal static object DecodeAt158700Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158700, 56);
		}

		internal static object DecodeAt157688Len58()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 157688, 58);
		}

		internal static object DecodeAt156624Len84()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 156624, 84);
		}

		internal static object DecodeAt155808Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 155808, 56);
		}

		internal static object DecodeAt154650Len60()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 154650, 60);
		}

		internal static object DecodeAt153830Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153830, 82);
		}

		internal static object DecodeAt152814Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152814, 76);
		}

		internal static object DecodeAt151888Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151888, 68);
		}

		/// <summary>
		/// Sits among the slices above 150000 in the file but reads from 232066 to 232099. This is
		/// another sign that file order and offset order differ.
		/// </summary>
		internal static object DecodeAt232066Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232066, 34);
		}

		internal static object DecodeAt149960Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 149960, 70);
		}

		internal static object DecodeAt148896Len68()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148896, 68);
		}

		internal static object DecodeAt148172Len56()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148172, 56);
		}

		internal static object DecodeAt147322Len58()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 147322, 58);
		}

		internal static object DecodeAt146226Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 146226, 66);
		}

		internal static object DecodeAt65392Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 65392, 82);
		}

		internal static object DecodeAt144418Len66()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 144418, 66);
		}

		internal static object DecodeAt143682Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 143682, 76);
		}

		internal static object DecodeAt142972Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 142972, 76);
		}

		internal static object DecodeAt140652Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 140652, 62);
		}

		internal static object DecodeAt215650Len82()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 215650, 82);
		}

		internal static object DecodeAt214190Len72()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214190, 72);
		}

		internal static object DecodeAt213220Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213220, 80);
		}

		internal static object DecodeAt212316Len94()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212316, 94);
		}

		internal static object DecodeAt219592Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 219592, 52);
		}

		internal static object DecodeAt221584Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 221584, 32);
		}

		internal static object DecodeAt144162Len50()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 144162, 50);
		}

		internal static object DecodeAt220164Len52()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 220164, 52);
		}

		/// <summary>
		/// The two-byte prefix of DecodeAt1564Len4. Both slices fall inside DecodeAt1562Len106.
		/// </summary>
		internal static object DecodeAt1564Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1564, 2);
		}

		internal static object DecodeAt224038Len40()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 224038, 40);
		}

		internal static object DecodeAt223428Len62()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223428, 62);
		}

		internal static object DecodeAt222750Len26()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 222750, 26);
		}

		internal static object DecodeAt231224Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231224, 22);
		}

		internal static object DecodeAt71688Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71688, 22);
		}

		internal static object DecodeAt227272Len76()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227272, 76);
		}

		internal static object DecodeAt225238Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 225238, 20);
		}

		/// <summary>
		/// Covers 71634 to 71711. DecodeAt71688Len22 and DecodeAt71690Len20 both end at 71710, so
		/// both lie entirely inside this slice.
		/// </summary>
		internal static object DecodeAt71634Len78()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71634, 78);
		}

		internal static object DecodeAt298Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 298, 2);
		}

		internal static object DecodeAt842Len8()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 842, 8);
		}

		internal static object DecodeAt151816Len34()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151816, 34);
		}

		internal static object DecodeAt44962Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44962, 16);
		}

		internal static object DecodeAt151630Len80()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151630, 80);
		}

		internal static object DecodeAt235776Len24()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235776, 24);
		}

		internal static object DecodeAt75070Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 75070, 22);
		}

		internal static object DecodeAt234710Len46()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 234710, 46);
		}

		internal static object DecodeAt241878Len28()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 241878, 28);
		}

		internal static object DecodeAt119800Len54()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 119800, 54);
		}

		internal static object DecodeAt158198Len120()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158198, 120);
		}

		internal static object DecodeAt240434Len42()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240434, 42);
		}

		/// <summary>
		/// Starts two bytes after DecodeAt71688Len22 and ends at the same byte, 71710. Its bytes
		/// are a suffix of that slice.
		/// </summary>
		internal static object DecodeAt71690Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71690, 20);
		}

		internal static object DecodeAt240852Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240852, 18);
		}

		internal static object DecodeAt231420Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231420, 20);
		}

		/// <summary>
		/// Ends at 108648, the first byte of DecodeAt108648Len32, so the two read one contiguous
		/// run of 54 bytes.
		/// </summary>
		internal static object DecodeAt108626Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108626, 22);
		}

		/// <summary>
		/// 231114 + 110 = 231224, the start of DecodeAt231224Len22. This slice and that one abut
		/// exactly.
		/// </summary>
		internal static object DecodeAt231114Len110()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231114, 110);
		}

		internal static object DecodeAt230142Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230142, 114);
		}

		internal static object DecodeAt240006Len58()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240006, 58);
		}

		internal static object DecodeAt460Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 460, 18);
		}

		internal static object DecodeAt159090Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 159090, 16);
		}

		internal static object DecodeAt160304Len18()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 160304, 18);
		}

		internal static object DecodeAt161754Len10()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 161754, 10);
		}

		internal static object DecodeAt158528Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158528, 36);
		}

		internal static object DecodeAt158908Len44()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158908, 44);
		}

		internal static object DecodeAt71842Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 71842, 22);
		}

		internal static object DecodeAt137058Len36()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137058, 36);
		}

		internal static object DecodeAt87120Len106()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 87120, 106);
		}

		internal static object DecodeAt44100Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44100, 16);
		}

		internal static object DecodeAt239232Len70()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 239232, 70);
		}

		internal static object DecodeAt245848Len108()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 245848, 108);
		}

		internal static object DecodeAt243834Len38()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 243834, 38);
		}

		/// <summary>
		/// 148 bytes, from 243112 to 243259. The range lies just before DecodeAt243834Len38 and
		/// does not reach it.
		/// </summary>
		internal static object DecodeAt243112Len148()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 243112, 148);
		}

		/// <summary>
		/// 204 bytes is the largest count in this file. The read runs from 91268 to 91471.
		/// </summary>
		internal static object DecodeAt91268Len204()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 91268, 204);
		}

		/// <summary>
		/// Covers 1644 to 1663 and ends at 1664, the same end as DecodeAt1648Len16, which is
		/// therefore its last 16 bytes.
		/// </summary>
		internal static object DecodeAt1644Len20()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1644, 20);
		}

		/// <summary>
		/// Covers 1562 to 1667. This one range holds the slices of DecodeAt1564Len4,
		/// DecodeAt1564Len2, DecodeAt1644Len20 and DecodeAt1648Len16.
		/// </summary>
		internal static object DecodeAt1562Len106()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1562, 106);
		}

		internal static object DecodeAt1648Len16()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1648, 16);
		}

		/// <summary>
		/// 248504 is the highest start here. Its exclusive end, 248534, is the largest in the file,
		/// so EncodedData needs at least 248534 bytes for every accessor shown to succeed.
		/// </summary>
		internal static object DecodeAt248504Len30()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 248504, 30);
		}

		internal static object DecodeAt247982Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 247982, 102);
		}

		internal static object DecodeAt246840Len32()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 246840, 32);
		}

		internal static object DecodeAt2136Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2136, 14);
		}

		internal static object DecodeAt176924Len12()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 176924, 12);
		}

		internal static object DecodeAt2510Len22()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2510, 22);
		}

		internal static object DecodeAt2580Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2580, 14);
		}

		/// <summary>
		/// Every offset and count passed in this file is even, this one included: 151002 and 2.
		/// </summary>
		internal static object DecodeAt151002Len2()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 151002, 2);
		}

		/// <summary>
		/// Ends at 2510, where DecodeAt2510Len22 begins, so those bytes run on from 2506 to 2531.
		/// </summary>
		internal static object DecodeAt2506Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2506, 4);
		}

		internal static object DecodeAt27976Len4()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27976, 4);
		}

		internal static object DecodeAt4126Len114()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4126, 114);
		}

		internal static object DecodeAt179468Len14()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 179468, 14);
		}

		internal static object DecodeAt6248Len104()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6248, 104);
		}

		internal static object DecodeAt9968Len92()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 9968, 92);
		}

		internal static object DecodeAt11510Len102()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11510, 102);
		}

		/// <summary>
		/// The last accessor reads 94 bytes from 13284 to 13377. Like the others, it returns a
		/// freshly decoded value on each call, and nothing in the class stores it.
		/// </summary>
		internal static object DecodeAt13284Len94()
		{
			return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13284, 94);
		}
	}
}
