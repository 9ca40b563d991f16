/*
 * Turns fixed byte ranges of one shared buffer into text. Each static method passes a hard-coded
 * start index and byte count to Encoding.GetString over StringTable2.EncodedData, decoding with
 * the Encoding held in StringTable2.TextEncoding, and returns the resulting string typed as
 * object. The methods keep no state of their own and read only those two static values, so nothing
 * is cached and every call decodes again. Both values must be assigned before the first call.
 * Several ranges overlap or touch one another, so one buffer layout has to suit all of them at
 * once.
 */
namespace App.Resources
{
	using System.Text;

	internal sealed partial class StringTable2
	{
		/// <summary>
		/// Reads bytes 87406 through 87459, since 87406 + 54 = 87460 is the first index past the
		/// range. TextAt87408Len52 ends at that same index, so these two ranges share all but their
		/// first two bytes.
		/// </summary>
		internal static object TextAt87406Len54()
		{
			// Both casts run on every call. If TextEncoding holds an object that is not an
			// Encoding, the cast throws InvalidCastException. If it holds null, the cast yields
			// null and calling GetString on it throws NullReferenceException. The same holds for
			// each method below.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 87406, 54);
		}

		/// <summary>
		/// Covers 86598 up to 86650. TextAt86600Len50 also ends at 86650, so a change to the buffer
		/// anywhere from 86600 to 86649 alters what both methods return.
		/// </summary>
		internal static object TextAt86598Len52()
		{
			// GetString throws ArgumentNullException when EncodedData is null. It throws
			// ArgumentOutOfRangeException when the range passes the end of the array, so
			// EncodedData must hold at least 86650 bytes for this call to succeed.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86598, 52);
		}

		/// <summary>
		/// Reads 32 bytes, from 106718 up to 106750. The count is in bytes, not characters: how
		/// many characters come back depends on the encoding in TextEncoding.
		/// </summary>
		internal static object TextAt106718Len32()
		{
			// Bytes that are not valid in TextEncoding are handled by that encoding's decoder
			// fallback. Depending on how the Encoding was built, the fallback either substitutes
			// replacement characters or throws DecoderFallbackException.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 106718, 32);
		}

		/// <summary>
		/// Reads from 106122 up to 106172. This range lies some way below TextAt106718Len32 and
		/// shares no byte with it.
		/// </summary>
		internal static object TextAt106122Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 106122, 50);
		}

		/// <summary>
		/// Reads 50 bytes from 96530, ending before 96580.
		/// </summary>
		internal static object TextAt96530Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 96530, 50);
		}

		/// <summary>
		/// Starts at 95734, two bytes after TextAt95680Len52 stops at 95732. The two ranges are
		/// close but share no byte.
		/// </summary>
		internal static object TextAt95734Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 95734, 30);
		}

		/// <summary>
		/// Reads 94 bytes, from 94302 up to 94396, one of the longer entries in this stretch of
		/// offsets.
		/// </summary>
		internal static object TextAt94302Len94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 94302, 94);
		}

		/// <summary>
		/// Reads 76 bytes, from 93060 up to 93136.
		/// </summary>
		internal static object TextAt93060Len76()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 93060, 76);
		}

		internal static object TextAt92198Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 92198, 36);
		}

		/// <summary>
		/// Reads from 101978 up to 102032.
		/// </summary>
		internal static object TextAt101978Len54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 101978, 54);
		}

		internal static object TextAt90842Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90842, 40);
		}

		internal static object TextAt90168Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90168, 36);
		}

		internal static object TextAt89558Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89558, 40);
		}

		internal static object TextAt89234Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89234, 44);
		}

		/// <summary>
		/// Reads 60 bytes, from 88476 up to 88536.
		/// </summary>
		internal static object TextAt88476Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 88476, 60);
		}

		/// <summary>
		/// Starts two bytes after TextAt87406Len54 and stops at the same index, 87460. Its range is
		/// therefore the tail of that one, and changing the buffer between 87408 and 87460 changes
		/// both results.
		/// </summary>
		internal static object TextAt87408Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 87408, 52);
		}

		/// <summary>
		/// Follows the same pattern with TextAt86598Len52. It starts two bytes later, at 86600, and
		/// both ranges end at 86650.
		/// </summary>
		internal static object TextAt86600Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86600, 50);
		}

		/// <summary>
		/// The method name repeats the start index and byte count passed below. If either literal
		/// is changed, the name no longer describes the range. Here the range is 8 bytes, starting
		/// at 53532.
		/// </summary>
		internal static object TextAt53532Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 53532, 8);
		}

		/// <summary>
		/// Reads 72 bytes, from 107306 up to 107378.
		/// </summary>
		internal static object TextAt107306Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 107306, 72);
		}

		internal static object TextAt35636Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35636, 8);
		}

		internal static object TextAt108172Len70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 108172, 70);
		}

		/// <summary>
		/// Reads 112 bytes, from 111016 up to 111128, one of the larger ranges in this part of the
		/// buffer.
		/// </summary>
		internal static object TextAt111016Len112()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111016, 112);
		}

		/// <summary>
		/// Reads from 238694 up to 238726. Its start index is far above those of the methods around
		/// it in the file, which are not ordered by offset.
		/// </summary>
		internal static object TextAt238694Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 238694, 32);
		}

		internal static object TextAt108880Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 108880, 72);
		}

		internal static object TextAt40552Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40552, 8);
		}

		internal static object TextAt111808Len70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111808, 70);
		}

		/// <summary>
		/// Reads 62 bytes, from 85464 up to 85526.
		/// </summary>
		internal static object TextAt85464Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 85464, 62);
		}

		internal static object TextAt112552Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 112552, 46);
		}

		internal static object TextAt113098Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113098, 40);
		}

		internal static object TextAt113764Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113764, 36);
		}

		internal static object TextAt114136Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114136, 32);
		}

		/// <summary>
		/// Starts at 114508, exactly where TextAt114486Len22 stops (114486 + 22 = 114508). The two
		/// ranges touch without sharing a byte.
		/// </summary>
		internal static object TextAt114508Len42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114508, 42);
		}

		/// <summary>
		/// Reads from 243732 up to 243758, near the high end of the indices used here.
		/// </summary>
		internal static object TextAt243732Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 243732, 26);
		}

		internal static object TextAt115546Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115546, 58);
		}

		internal static object TextAt116046Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116046, 62);
		}

		internal static object TextAt116492Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116492, 16);
		}

		/// <summary>
		/// Reads 80 bytes, from 117860 up to 117940.
		/// </summary>
		internal static object TextAt117860Len80()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 117860, 80);
		}

		/// <summary>
		/// Starts at 119028, the first index after the range of TextAt118972Len56. The two entries
		/// are neighbours in the buffer.
		/// </summary>
		internal static object TextAt119028Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 119028, 58);
		}

		internal static object TextAt119560Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 119560, 46);
		}

		internal static object TextAt120366Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 120366, 58);
		}

		internal static object TextAt123058Len74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 123058, 74);
		}

		internal static object TextAt123980Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 123980, 60);
		}

		/// <summary>
		/// Reads 48 bytes, from 124768 up to 124816.
		/// </summary>
		internal static object TextAt124768Len48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124768, 48);
		}

		internal static object TextAt125194Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 125194, 46);
		}

		internal static object TextAt125808Len56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 125808, 56);
		}

		internal static object TextAt126546Len56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 126546, 56);
		}

		internal static object TextAt126946Len42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 126946, 42);
		}

		internal static object TextAt127354Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 127354, 36);
		}

		/// <summary>
		/// Reads 86 bytes, from 128454 up to 128540. TextAt129610Len86 reads a range of the same
		/// size, but the bytes differ, so the two results need not match.
		/// </summary>
		internal static object TextAt128454Len86()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 128454, 86);
		}

		internal static object TextAt129610Len86()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 129610, 86);
		}

		internal static object TextAt130304Len70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 130304, 70);
		}

		internal static object TextAt131132Len54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 131132, 54);
		}

		internal static object TextAt132104Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 132104, 60);
		}

		internal static object TextAt132792Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 132792, 50);
		}

		internal static object TextAt133418Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 133418, 62);
		}

		/// <summary>
		/// Reads from 134226 up to 134304. TextAt134392Len12 starts 88 bytes later, so the two do
		/// not overlap.
		/// </summary>
		internal static object TextAt134226Len78()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 134226, 78);
		}

		internal static object TextAt135658Len64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 135658, 64);
		}

		internal static object TextAt136152Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 136152, 46);
		}

		internal static object TextAt136596Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 136596, 50);
		}

		internal static object TextAt137094Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 137094, 60);
		}

		internal static object TextAt138090Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138090, 60);
		}

		internal static object TextAt138634Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138634, 46);
		}

		internal static object TextAt138982Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138982, 40);
		}

		internal static object TextAt140350Len70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 140350, 70);
		}

		internal static object TextAt142326Len54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142326, 54);
		}

		internal static object TextAt143070Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 143070, 60);
		}

		internal static object TextAt143472Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 143472, 50);
		}

		internal static object TextAt144216Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 144216, 62);
		}

		/// <summary>
		/// Reads 78 bytes, from 32026 up to 32104.
		/// </summary>
		internal static object TextAt32026Len78()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32026, 78);
		}

		internal static object TextAt146024Len64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 146024, 64);
		}

		/// <summary>
		/// Reads 86 bytes, from 34158 up to 34244.
		/// </summary>
		internal static object TextAt34158Len86()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 34158, 86);
		}

		internal static object TextAt148126Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148126, 46);
		}

		internal static object TextAt59478Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 59478, 50);
		}

		internal static object TextAt149454Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149454, 60);
		}

		internal static object TextAt150924Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 150924, 60);
		}

		internal static object TextAt151388Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 151388, 46);
		}

		internal static object TextAt38534Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38534, 40);
		}

		internal static object TextAt152600Len56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 152600, 56);
		}

		/// <summary>
		/// Starts at 176494, exactly where TextAt176412Len82 ends (176412 + 82 = 176494). Together
		/// the two cover 176412 to 176578 with no gap and no shared byte.
		/// </summary>
		internal static object TextAt176494Len84()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 176494, 84);
		}

		internal static object TextAt153968Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 153968, 22);
		}

		internal static object TextAt154402Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 154402, 26);
		}

		/// <summary>
		/// Reads 12 bytes, from 54840 up to 54852.
		/// </summary>
		internal static object TextAt54840Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54840, 12);
		}

		/// <summary>
		/// Starts at the same index as TextAt42450Len44 but reads 14 more bytes, from 42450 up to
		/// 42508. The shorter method's range is exactly the first 44 bytes of this one.
		/// </summary>
		internal static object TextAt42450Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 42450, 58);
		}

		/// <summary>
		/// Reads from 42450 up to 42494, the leading part of TextAt42450Len58's range.
		/// </summary>
		internal static object TextAt42450Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 42450, 44);
		}

		internal static object TextAt158642Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 158642, 36);
		}

		/// <summary>
		/// Reads 12 bytes, from 5474 up to 5486. This lies just beyond TextAt5140Len140, which
		/// stops at 5280.
		/// </summary>
		internal static object TextAt5474Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5474, 12);
		}

		internal static object TextAt44978Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 44978, 40);
		}

		internal static object TextAt157168Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 157168, 10);
		}

		internal static object TextAt156884Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156884, 34);
		}

		internal static object TextAt156426Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156426, 32);
		}

		internal static object TextAt160330Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 160330, 20);
		}

		internal static object TextAt48722Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 48722, 28);
		}

		internal static object TextAt159614Len74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 159614, 74);
		}

		internal static object TextAt160858Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 160858, 38);
		}

		internal static object TextAt229158Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 229158, 12);
		}

		/// <summary>
		/// Index 10752 is also the start of TextAt10752Len16 and TextAt10752Len36. This one reads
		/// 18 bytes, ending at 10770, which is between the other two ends (10768 and 10788).
		/// </summary>
		internal static object TextAt10752Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10752, 18);
		}

		/// <summary>
		/// Ends at 50318, the same index where TextAt50290Len28 ends (50290 + 28 = 50318). Its 12
		/// bytes are therefore the last 12 of that range.
		/// </summary>
		internal static object TextAt50306Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50306, 12);
		}

		/// <summary>
		/// Reads from 50290 up to 50318. The last 12 bytes are also read by TextAt50306Len12.
		/// </summary>
		internal static object TextAt50290Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50290, 28);
		}

		internal static object TextAt161120Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 161120, 20);
		}

		internal static object TextAt162656Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162656, 28);
		}

		internal static object TextAt76002Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 76002, 34);
		}

		/// <summary>
		/// Reads 6 bytes from 572, one of the shortest entries.
		/// </summary>
		internal static object TextAt572Len6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 572, 6);
		}

		/// <summary>
		/// Reads from 2098 up to 2108, which is exactly where TextAt2108Len10 begins.
		/// </summary>
		internal static object TextAt2098Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2098, 10);
		}

		/// <summary>
		/// Reads 10 bytes, from 1492 up to 1502.
		/// </summary>
		internal static object TextAt1492Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1492, 10);
		}

		internal static object TextAt115874Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115874, 14);
		}

		internal static object TextAt77430Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 77430, 26);
		}

		internal static object TextAt163338Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 163338, 28);
		}

		internal static object TextAt162820Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162820, 18);
		}

		internal static object TextAt164716Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 164716, 22);
		}

		internal static object TextAt164462Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 164462, 22);
		}

		internal static object TextAt53678Len42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 53678, 42);
		}

		internal static object TextAt4170Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 4170, 8);
		}

		internal static object TextAt30986Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30986, 14);
		}

		/// <summary>
		/// Reads 8 bytes, from 430 up to 438.
		/// </summary>
		internal static object TextAt430Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 430, 8);
		}

		internal static object TextAt5646Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5646, 18);
		}

		/// <summary>
		/// Reads 8 bytes from index 256, the lowest start index among these methods.
		/// </summary>
		internal static object TextAt256Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 256, 8);
		}

		internal static object TextAt165856Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 165856, 16);
		}

		internal static object TextAt22522Len6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22522, 6);
		}

		/// <summary>
		/// Reads 68 bytes, from 166690 up to 166758.
		/// </summary>
		internal static object TextAt166690Len68()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 166690, 68);
		}

		internal static object TextAt167002Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 167002, 34);
		}

		internal static object TextAt35386Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35386, 10);
		}

		internal static object TextAt169236Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 169236, 44);
		}

		/// <summary>
		/// Reads 94 bytes, from 168430 up to 168524.
		/// </summary>
		internal static object TextAt168430Len94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 168430, 94);
		}

		internal static object TextAt169914Len54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 169914, 54);
		}

		internal static object TextAt172922Len48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 172922, 48);
		}

		internal static object TextAt172158Len64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 172158, 64);
		}

		internal static object TextAt60134Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60134, 72);
		}

		/// <summary>
		/// Reads 96 bytes, from 174250 up to 174346.
		/// </summary>
		internal static object TextAt174250Len96()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 174250, 96);
		}

		internal static object TextAt175576Len94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 175576, 94);
		}

		/// <summary>
		/// Ends at 176494, the start index of TextAt176494Len84, so the two ranges are contiguous.
		/// </summary>
		internal static object TextAt176412Len82()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 176412, 82);
		}

		internal static object TextAt177514Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 177514, 44);
		}

		internal static object TextAt72906Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 72906, 10);
		}

		internal static object TextAt179564Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 179564, 20);
		}

		/// <summary>
		/// Reads 84 bytes, from 178928 up to 179012.
		/// </summary>
		internal static object TextAt178928Len84()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 178928, 84);
		}

		internal static object TextAt178088Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 178088, 50);
		}

		internal static object TextAt184544Len88()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184544, 88);
		}

		/// <summary>
		/// Reads 132 bytes, from 182766 up to 182898, one of the longest ranges here.
		/// </summary>
		internal static object TextAt182766Len132()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 182766, 132);
		}

		internal static object TextAt202814Len48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 202814, 48);
		}

		internal static object TextAt51520Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 51520, 44);
		}

		internal static object TextAt156614Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156614, 10);
		}

		internal static object TextAt185720Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185720, 12);
		}

		/// <summary>
		/// Reads 60 bytes, from 185522 up to 185582.
		/// </summary>
		internal static object TextAt185522Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185522, 60);
		}

		internal static object TextAt184776Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 184776, 16);
		}

		/// <summary>
		/// Shares its start with TextAt10752Len18 and TextAt10752Len36. At 16 bytes it is the
		/// shortest of the three and lies inside both.
		/// </summary>
		internal static object TextAt10752Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10752, 16);
		}

		internal static object TextAt185778Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185778, 8);
		}

		internal static object TextAt186206Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186206, 14);
		}

		internal static object TextAt186642Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186642, 38);
		}

		internal static object TextAt186004Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186004, 8);
		}

		/// <summary>
		/// Reads from 185950 up to 185972. TextAt186004Len8 begins 32 bytes later.
		/// </summary>
		internal static object TextAt185950Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 185950, 22);
		}

		internal static object TextAt186768Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 186768, 10);
		}

		internal static object TextAt77908Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 77908, 26);
		}

		internal static object TextAt187290Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187290, 18);
		}

		internal static object TextAt188134Len60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188134, 60);
		}

		internal static object TextAt188846Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188846, 58);
		}

		internal static object TextAt212762Len74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 212762, 74);
		}

		internal static object TextAt50700Len6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50700, 6);
		}

		internal static object TextAt193406Len24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 193406, 24);
		}

		internal static object TextAt193246Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 193246, 40);
		}

		internal static object TextAt216210Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 216210, 38);
		}

		internal static object TextAt83472Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 83472, 38);
		}

		internal static object TextAt191182Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 191182, 38);
		}

		internal static object TextAt190800Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190800, 32);
		}

		/// <summary>
		/// Reads 64 bytes, from 190328 up to 190392.
		/// </summary>
		internal static object TextAt190328Len64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190328, 64);
		}

		/// <summary>
		/// Reads 72 bytes, from 194116 up to 194188. TextAt194976Len72 and TextAt195652Len72 read
		/// ranges of the same size elsewhere in the buffer.
		/// </summary>
		internal static object TextAt194116Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194116, 72);
		}

		internal static object TextAt194976Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 194976, 72);
		}

		internal static object TextAt195652Len72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 195652, 72);
		}

		internal static object TextAt196180Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196180, 52);
		}

		internal static object TextAt196728Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 196728, 52);
		}

		internal static object TextAt197136Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 197136, 46);
		}

		internal static object TextAt207852Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 207852, 22);
		}

		internal static object TextAt199906Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 199906, 40);
		}

		/// <summary>
		/// Reads from 199634 up to 199682. TextAt199636Len16 lies inside this range.
		/// </summary>
		internal static object TextAt199634Len48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 199634, 48);
		}

		/// <summary>
		/// Reads from 199256 up to 199292. TextAt199258Len10 lies inside this range.
		/// </summary>
		internal static object TextAt199256Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 199256, 36);
		}

		internal static object TextAt204324Len64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 204324, 64);
		}

		internal static object TextAt198164Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 198164, 18);
		}

		internal static object TextAt200282Len24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200282, 24);
		}

		internal static object TextAt207502Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 207502, 40);
		}

		internal static object TextAt207038Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 207038, 18);
		}

		internal static object TextAt100690Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 100690, 32);
		}

		/// <summary>
		/// Reads 138 bytes, from 206352 up to 206490. TextAt206354Len28 (206354 to 206382) and
		/// TextAt206456Len16 (206456 to 206472) both lie wholly inside it, so edits to those bytes
		/// change all three results.
		/// </summary>
		internal static object TextAt206352Len138()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 206352, 138);
		}

		internal static object TextAt203796Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 203796, 20);
		}

		internal static object TextAt203202Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 203202, 52);
		}

		/// <summary>
		/// Reads from 95680 up to 95732, two bytes short of where TextAt95734Len30 begins.
		/// </summary>
		internal static object TextAt95680Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 95680, 52);
		}

		internal static object TextAt201590Len44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 201590, 44);
		}

		internal static object TextAt201192Len48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 201192, 48);
		}

		internal static object TextAt200498Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200498, 18);
		}

		internal static object TextAt212514Len46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 212514, 46);
		}

		internal static object TextAt69128Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 69128, 12);
		}

		/// <summary>
		/// Reads 14 bytes, from 1164 up to 1178.
		/// </summary>
		internal static object TextAt1164Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1164, 14);
		}

		internal static object TextAt211546Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 211546, 20);
		}

		/// <summary>
		/// Starts at 1706, the index where TextAt1696Len10 stops, so the two ranges are adjacent.
		/// </summary>
		internal static object TextAt1706Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1706, 14);
		}

		/// <summary>
		/// Starts at 2108, the first index after TextAt2098Len10's range.
		/// </summary>
		internal static object TextAt2108Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2108, 10);
		}

		/// <summary>
		/// Reads from 1696 up to 1706. TextAt1706Len14 picks up at the very next byte.
		/// </summary>
		internal static object TextAt1696Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1696, 10);
		}

		internal static object TextAt30920Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30920, 10);
		}

		/// <summary>
		/// Lies inside TextAt206352Len138: 206456 + 16 = 206472, which is below that range's end of
		/// 206490.
		/// </summary>
		internal static object TextAt206456Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 206456, 16);
		}

		internal static object TextAt210868Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 210868, 20);
		}

		internal static object TextAt210622Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 210622, 22);
		}

		internal static object TextAt209838Len24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 209838, 24);
		}

		internal static object TextAt209488Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 209488, 38);
		}

		internal static object TextAt234092Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 234092, 22);
		}

		internal static object TextAt48990Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 48990, 14);
		}

		internal static object TextAt102212Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 102212, 14);
		}

		/// <summary>
		/// Lies inside TextAt199634Len48. It starts two bytes after that range begins and ends at
		/// 199652, well before 199682.
		/// </summary>
		internal static object TextAt199636Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 199636, 16);
		}

		/// <summary>
		/// Lies inside TextAt199256Len36. It starts two bytes after that range begins and ends at
		/// 199268, before 199292.
		/// </summary>
		internal static object TextAt199258Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 199258, 10);
		}

		/// <summary>
		/// Lies inside TextAt5140Len140: 5186 + 10 = 5196, which falls between 5140 and 5280.
		/// </summary>
		internal static object TextAt5186Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5186, 10);
		}

		internal static object TextAt6176Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 6176, 36);
		}

		internal static object TextAt213038Len54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 213038, 54);
		}

		internal static object TextAt124342Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124342, 18);
		}

		internal static object TextAt213424Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 213424, 18);
		}

		/// <summary>
		/// Reads from 12506 up to 12536. TextAt12522Len12 (12522 to 12534) falls wholly inside this
		/// range.
		/// </summary>
		internal static object TextAt12506Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 12506, 30);
		}

		/// <summary>
		/// Reads 116 bytes, from 215534 up to 215650.
		/// </summary>
		internal static object TextAt215534Len116()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 215534, 116);
		}

		internal static object TextAt219704Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 219704, 22);
		}

		internal static object TextAt23086Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23086, 14);
		}

		internal static object TextAt219420Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 219420, 40);
		}

		internal static object TextAt218980Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 218980, 26);
		}

		/// <summary>
		/// Reads from 93608 up to 93622. TextAt93638Len18 starts 16 bytes later, so there is no
		/// overlap.
		/// </summary>
		internal static object TextAt93608Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 93608, 14);
		}

		internal static object TextAt114064Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114064, 18);
		}

		internal static object TextAt218254Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 218254, 20);
		}

		internal static object TextAt134392Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 134392, 12);
		}

		internal static object TextAt217904Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 217904, 16);
		}

		internal static object TextAt2164Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2164, 8);
		}

		internal static object TextAt217396Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 217396, 26);
		}

		internal static object TextAt216976Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 216976, 28);
		}

		internal static object TextAt11920Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 11920, 8);
		}

		internal static object TextAt32558Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32558, 20);
		}

		/// <summary>
		/// Reads 4 bytes, from 982 up to 986. This lies inside TextAt918Len98, which covers 918 to
		/// 1016.
		/// </summary>
		internal static object TextAt982Len4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 982, 4);
		}

		internal static object TextAt27472Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 27472, 10);
		}

		internal static object TextAt93638Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 93638, 18);
		}

		internal static object TextAt220530Len24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 220530, 24);
		}

		internal static object TextAt219918Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 219918, 22);
		}

		internal static object TextAt221098Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 221098, 26);
		}

		internal static object TextAt86680Len24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86680, 24);
		}

		internal static object TextAt221348Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 221348, 26);
		}

		internal static object TextAt228272Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 228272, 30);
		}

		internal static object TextAt222414Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 222414, 62);
		}

		internal static object TextAt27384Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 27384, 8);
		}

		internal static object TextAt223326Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 223326, 58);
		}

		internal static object TextAt224124Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 224124, 26);
		}

		/// <summary>
		/// The longest of the three entries starting at 10752. It ends at 10788 and contains the
		/// ranges of both TextAt10752Len16 and TextAt10752Len18.
		/// </summary>
		internal static object TextAt10752Len36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10752, 36);
		}

		internal static object TextAt104528Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 104528, 26);
		}

		/// <summary>
		/// Ends at 119028 (118972 + 56), exactly where TextAt119028Len58 begins.
		/// </summary>
		internal static object TextAt118972Len56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 118972, 56);
		}

		internal static object TextAt224508Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 224508, 34);
		}

		internal static object TextAt79064Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 79064, 8);
		}

		internal static object TextAt156372Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 156372, 10);
		}

		internal static object TextAt225112Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 225112, 50);
		}

		internal static object TextAt11400Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 11400, 8);
		}

		internal static object TextAt225746Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 225746, 30);
		}

		/// <summary>
		/// Lies inside TextAt12506Len30: 12522 + 12 = 12534, two bytes before that range ends at
		/// 12536.
		/// </summary>
		internal static object TextAt12522Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 12522, 12);
		}

		internal static object TextAt227498Len20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 227498, 20);
		}

		internal static object TextAt227732Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 227732, 18);
		}

		/// <summary>
		/// Shares its start with TextAt30602Len40. Its 16 bytes are the first 16 of that 40-byte
		/// range.
		/// </summary>
		internal static object TextAt30602Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30602, 16);
		}

		/// <summary>
		/// Reads from 30602 up to 30642. The leading 16 bytes also make up TextAt30602Len16's
		/// range.
		/// </summary>
		internal static object TextAt30602Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30602, 40);
		}

		internal static object TextAt239374Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 239374, 16);
		}

		internal static object TextAt239108Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 239108, 58);
		}

		/// <summary>
		/// Reads 82 bytes, from 238492 up to 238574. TextAt238694Len32 begins 120 bytes further on.
		/// </summary>
		internal static object TextAt238492Len82()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 238492, 82);
		}

		internal static object TextAt237436Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 237436, 30);
		}

		/// <summary>
		/// Lies inside TextAt206352Len138. It starts two bytes after that range begins and ends at
		/// 206382.
		/// </summary>
		internal static object TextAt206354Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 206354, 28);
		}

		internal static object TextAt236348Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 236348, 30);
		}

		internal static object TextAt235920Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 235920, 40);
		}

		internal static object TextAt235532Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 235532, 38);
		}

		internal static object TextAt234976Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 234976, 32);
		}

		/// <summary>
		/// Ends at 114508 (114486 + 22), the start of TextAt114508Len42, so the two ranges are back
		/// to back.
		/// </summary>
		internal static object TextAt114486Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114486, 22);
		}

		internal static object TextAt234436Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 234436, 28);
		}

		/// <summary>
		/// Reads 348 bytes, from 233544 up to 233892, the longest range among these methods.
		/// </summary>
		internal static object TextAt233544Len348()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 233544, 348);
		}

		/// <summary>
		/// Reads from 124200 up to 124230. The first 18 bytes of this range are also read by
		/// TextAt124200Len18.
		/// </summary>
		internal static object TextAt124200Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124200, 30);
		}

		/// <summary>
		/// Reads the leading 18 bytes of TextAt124200Len30's range, ending at 124218.
		/// </summary>
		internal static object TextAt124200Len18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124200, 18);
		}

		internal static object TextAt229534Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 229534, 22);
		}

		internal static object TextAt5886Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5886, 14);
		}

		/// <summary>
		/// Shares its start with TextAt10856Len38 and reads only that range's first 16 bytes,
		/// ending at 10872.
		/// </summary>
		internal static object TextAt10856Len16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10856, 16);
		}

		internal static object TextAt38424Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38424, 32);
		}

		internal static object TextAt120458Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 120458, 34);
		}

		internal static object TextAt25132Len8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 25132, 8);
		}

		/// <summary>
		/// Reads 84 bytes, from 241400 up to 241484.
		/// </summary>
		internal static object TextAt241400Len84()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 241400, 84);
		}

		internal static object TextAt240494Len76()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 240494, 76);
		}

		internal static object TextAt239576Len14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 239576, 14);
		}

		internal static object TextAt242184Len58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 242184, 58);
		}

		/// <summary>
		/// Reads 94 bytes, from 243260 up to 243354.
		/// </summary>
		internal static object TextAt243260Len94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 243260, 94);
		}

		internal static object TextAt3470Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 3470, 34);
		}

		/// <summary>
		/// Reads 138 bytes, from 2776 up to 2914, one of the longest ranges in the low part of the
		/// buffer.
		/// </summary>
		internal static object TextAt2776Len138()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2776, 138);
		}

		internal static object TextAt19496Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 19496, 12);
		}

		/// <summary>
		/// Reads from 918 up to 1016. TextAt982Len4 lies inside this range.
		/// </summary>
		internal static object TextAt918Len98()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 918, 98);
		}

		internal static object TextAt12656Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 12656, 12);
		}

		/// <summary>
		/// Ends at 248348 (248202 + 146), the highest end index among these methods. EncodedData
		/// must be at least that long for every method here to succeed.
		/// </summary>
		internal static object TextAt248202Len146()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 248202, 146);
		}

		internal static object TextAt247856Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 247856, 34);
		}

		internal static object TextAt246024Len62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 246024, 62);
		}

		internal static object TextAt244594Len42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 244594, 42);
		}

		internal static object TextAt244048Len50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 244048, 50);
		}

		/// <summary>
		/// Reads 140 bytes, from 5140 up to 5280. TextAt5186Len10 lies inside this range.
		/// </summary>
		internal static object TextAt5140Len140()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5140, 140);
		}

		internal static object TextAt7174Len10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7174, 10);
		}

		/// <summary>
		/// Reads 52 bytes, from 6964 up to 7016.
		/// </summary>
		internal static object TextAt6964Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 6964, 52);
		}

		internal static object TextAt10152Len12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10152, 12);
		}

		internal static object TextAt14060Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 14060, 28);
		}

		internal static object TextAt21504Len40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21504, 40);
		}

		internal static object TextAt154438Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 154438, 34);
		}

		internal static object TextAt13164Len22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 13164, 22);
		}

		internal static object TextAt165972Len26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 165972, 26);
		}

		internal static object TextAt44116Len28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 44116, 28);
		}

		internal static object TextAt153284Len32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 153284, 32);
		}

		internal static object TextAt152978Len34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 152978, 34);
		}

		/// <summary>
		/// Reads from 10856 up to 10894. It contains the whole of TextAt10856Len16's range.
		/// </summary>
		internal static object TextAt10856Len38()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10856, 38);
		}

		/// <summary>
		/// Reads 52 bytes, from 10340 up to 10392.
		/// </summary>
		internal static object TextAt10340Len52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10340, 52);
		}

		/// <summary>
		/// Reads 4 bytes, from 14510 up to 14514.
		/// </summary>
		internal static object TextAt14510Len4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 14510, 4);
		}

		internal static object TextAt8108Len4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 8108, 4);
		}

		internal static object TextAt7902Len6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7902, 6);
		}

		/// <summary>
		/// Reads only 2 bytes, starting at 7736, the shortest range among these methods.
		/// </summary>
		internal static object TextAt7736Len2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 7736, 2);
		}

		internal static object TextAt47362Len30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 47362, 30);
		}

		/// <summary>
		/// Reads 226 bytes, from 162986 up to 163212, the second-longest range here after
		/// TextAt233544Len348. TextAt163338Len28 starts 126 bytes past its end.
		/// </summary>
		internal static object TextAt162986Len226()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 162986, 226);
		}
	}
}
