/*
 * Turns fixed slices of one shared byte array into text. Each method passes a hard-coded start
 * offset and byte count to the Encoding held in StringTable2.TextEncoding. That Encoding decodes
 * the slice from the array held in StringTable2.EncodedData, and the method returns the resulting
 * string typed as object. The methods keep no state of their own, take no arguments and read only
 * those two static members, so they can be called in any order. Nothing is cached, so every call
 * decodes again. The methods appear in no offset order, so find a slice by the arguments in its
 * call, not by where it sits in the file. Several slices overlap or sit end to end. The furthest
 * one ends at byte 247837, so the array must hold at least 247838 bytes for every method here to
 * stay in range.
 */
using System.Text;
namespace App.Resources
{
	internal sealed partial class StringTable2
	{
		/// <summary>
		/// Decodes bytes 187178 through 187289, since start 187178 plus count 112 is 187290. The
		/// text comes back typed as object, so a caller needs a cast to string to use it. If the
		/// array holds fewer than 187290 bytes, Encoding.GetString throws
		/// ArgumentOutOfRangeException rather than returning shorter text.
		/// </summary>
		internal static object DecodeSpan187178x112()
		{
			// Every method here fails in the same ways. A TextEncoding value that is not an
			// Encoding, or an EncodedData value that is neither null nor a byte array, fails its
			// cast with InvalidCastException. A null TextEncoding makes the GetString call throw
			// NullReferenceException. A null EncodedData makes GetString throw
			// ArgumentNullException.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 187178, 112);
		}

		/// <summary>
		/// Reads 108 bytes, 188592 to 188699. Bytes that TextEncoding cannot map are handled by
		/// that encoding's decoder fallback, which substitutes characters or throws depending on
		/// how the Encoding was configured.
		/// </summary>
		internal static object DecodeSpan188592x108()
		{
			// The cast hands GetString the stored array itself, and GetString only reads from it,
			// so decoding leaves EncodedData unchanged for the other methods.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 188592, 108);
		}

		/// <summary>
		/// The two arguments in the call alone decide the slice, here 94 bytes from 17520 to 17613.
		/// The name only repeats them, so a change to either argument should be copied into the
		/// name to keep it a reliable guide.
		/// </summary>
		internal static object DecodeSpan17520x94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 17520, 94);
		}

		/// <summary>
		/// Reads 190604 to 190693. Repeated calls decode the same 90 bytes every time, so a caller
		/// that needs this text often can keep the returned value instead of calling again.
		/// </summary>
		internal static object DecodeSpan190604x90()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190604, 90);
		}

		/// <summary>
		/// Six bytes, 33520 to 33525. The count given to GetString is in bytes, not characters, so
		/// the string can hold fewer than six characters whenever TextEncoding spends more than one
		/// byte per character.
		/// </summary>
		internal static object DecodeSpan33520x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 33520, 6);
		}

		/// <summary>
		/// Ten bytes ending at 167445, because 167436 plus 10 is 167446.
		/// </summary>
		internal static object DecodeSpan167436x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 167436, 10);
		}

		internal static object DecodeSpan29236x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 29236, 10);
		}

		/// <summary>
		/// 176968 plus 14 is 176982, so this reads 176968 through 176981.
		/// </summary>
		internal static object DecodeSpan176968x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 176968, 14);
		}

		internal static object DecodeSpan19630x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 19630, 8);
		}

		internal static object DecodeSpan190920x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 190920, 12);
		}

		internal static object DecodeSpan20122x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20122, 16);
		}

		/// <summary>
		/// Two bytes, 78474 and 78475, the smallest count used in this file, shared with a few
		/// other two-byte slices. The slice read by DecodeSpan78500x112 begins 24 bytes after this
		/// one ends.
		/// </summary>
		internal static object DecodeSpan78474x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 78474, 2);
		}

		internal static object DecodeSpan20816x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20816, 14);
		}

		internal static object DecodeSpan21018x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21018, 14);
		}

		internal static object DecodeSpan21318x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21318, 16);
		}

		/// <summary>
		/// Bytes 23572 to 23579 lie inside the 12-byte slice 23570 to 23581 that DecodeSpan23570x12
		/// reads. Changing those bytes in EncodedData therefore alters both results.
		/// </summary>
		internal static object DecodeSpan23572x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23572, 8);
		}

		internal static object DecodeSpan21544x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21544, 16);
		}

		internal static object DecodeSpan60818x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60818, 8);
		}

		/// <summary>
		/// Spans 1870 to 1875. DecodeSpan1872x4 reads the last four of these bytes, 1872 to 1875,
		/// and decodes them separately. Any edit to that region of the array shows up in both
		/// results.
		/// </summary>
		internal static object DecodeSpan1870x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1870, 6);
		}

		internal static object DecodeSpan147152x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 147152, 8);
		}

		/// <summary>
		/// Reads 56 bytes, 119890 through 119945.
		/// </summary>
		internal static object DecodeSpan119890x56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 119890, 56);
		}

		/// <summary>
		/// 22890 plus 88 is 22978, so the slice runs from 22890 to 22977.
		/// </summary>
		internal static object DecodeSpan22890x88()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22890, 88);
		}

		internal static object DecodeSpan23068x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23068, 18);
		}

		/// <summary>
		/// Covers 50810 through 50877, 68 bytes in all.
		/// </summary>
		internal static object DecodeSpan50810x68()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50810, 68);
		}

		internal static object DecodeSpan21170x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 21170, 6);
		}

		internal static object DecodeSpan193848x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 193848, 10);
		}

		/// <summary>
		/// Bytes 1002 and 1003 lie inside the six-byte slice 1000 to 1005 that DecodeSpan1000x6
		/// reads. Changing either byte changes both results.
		/// </summary>
		internal static object DecodeSpan1002x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1002, 2);
		}

		internal static object DecodeSpan82310x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 82310, 2);
		}

		internal static object DecodeSpan140820x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 140820, 4);
		}

		internal static object DecodeSpan84692x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 84692, 8);
		}

		/// <summary>
		/// Covers 1000 to 1005 and contains the two bytes that DecodeSpan1002x2 reads.
		/// </summary>
		internal static object DecodeSpan1000x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1000, 6);
		}

		internal static object DecodeSpan23452x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23452, 8);
		}

		internal static object DecodeSpan24058x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 24058, 10);
		}

		internal static object DecodeSpan3192x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 3192, 8);
		}

		internal static object DecodeSpan3072x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 3072, 8);
		}

		internal static object DecodeSpan23808x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23808, 16);
		}

		/// <summary>
		/// Covers 23570 to 23581. DecodeSpan23572x8 reads eight bytes from inside it, 23572 to
		/// 23579, leaving two bytes unshared at each end.
		/// </summary>
		internal static object DecodeSpan23570x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23570, 12);
		}

		internal static object DecodeSpan796x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 796, 2);
		}

		internal static object DecodeSpan438x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 438, 4);
		}

		/// <summary>
		/// One of the longer slices, 110 bytes from 29822 to 29931.
		/// </summary>
		internal static object DecodeSpan29822x110()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 29822, 110);
		}

		/// <summary>
		/// Reads 27624 through 27715. 27624 plus 92 is 27716, the first byte past the end.
		/// </summary>
		internal static object DecodeSpan27624x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 27624, 92);
		}

		/// <summary>
		/// 90 bytes, 26242 to 26331.
		/// </summary>
		internal static object DecodeSpan26242x90()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 26242, 90);
		}

		internal static object DecodeSpan24626x48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 24626, 48);
		}

		internal static object DecodeSpan141676x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 141676, 24);
		}

		/// <summary>
		/// Reads 30270 to 30293, since 30270 plus 24 is 30294. DecodeSpan30282x12 ends at the same
		/// byte, so its 12 bytes are exactly the second half of this slice.
		/// </summary>
		internal static object DecodeSpan30270x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30270, 24);
		}

		internal static object DecodeSpan30760x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30760, 12);
		}

		internal static object DecodeSpan18700x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 18700, 8);
		}

		internal static object DecodeSpan142798x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142798, 10);
		}

		internal static object DecodeSpan30986x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30986, 16);
		}

		internal static object DecodeSpan4596x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 4596, 10);
		}

		internal static object DecodeSpan200350x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 200350, 10);
		}

		internal static object DecodeSpan1268x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1268, 4);
		}

		internal static object DecodeSpan141566x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 141566, 18);
		}

		internal static object DecodeSpan32222x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32222, 14);
		}

		internal static object DecodeSpan32380x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32380, 16);
		}

		internal static object DecodeSpan5556x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5556, 4);
		}

		/// <summary>
		/// Covers 153248 through 153283.
		/// </summary>
		internal static object DecodeSpan153248x36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 153248, 36);
		}

		/// <summary>
		/// Starts at 90594, the byte just after the slice DecodeSpan90570x24 reads. Together the
		/// two cover 90570 to 90641 with no gap and no overlap.
		/// </summary>
		internal static object DecodeSpan90594x48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90594, 48);
		}

		/// <summary>
		/// 52 bytes from 110522, ending at 110573.
		/// </summary>
		internal static object DecodeSpan110522x52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 110522, 52);
		}

		internal static object DecodeSpan105262x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 105262, 4);
		}

		internal static object DecodeSpan161654x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 161654, 4);
		}

		internal static object DecodeSpan161438x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 161438, 4);
		}

		/// <summary>
		/// Bytes 104 and 105, near the front of the array, where several short slices sit close
		/// together.
		/// </summary>
		internal static object DecodeSpan104x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 104, 2);
		}

		/// <summary>
		/// Bytes 78 and 79. The four-byte slice at 84 starts four bytes later, so bytes 80 to 83
		/// are not read by any method in this file.
		/// </summary>
		internal static object DecodeSpan78x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 78, 2);
		}

		internal static object DecodeSpan146110x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 146110, 4);
		}

		internal static object DecodeSpan25034x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 25034, 4);
		}

		internal static object DecodeSpan28834x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 28834, 4);
		}

		internal static object DecodeSpan28890x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 28890, 4);
		}

		internal static object DecodeSpan1352x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1352, 4);
		}

		internal static object DecodeSpan376x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 376, 10);
		}

		internal static object DecodeSpan141792x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 141792, 4);
		}

		internal static object DecodeSpan32490x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32490, 16);
		}

		internal static object DecodeSpan32618x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 32618, 12);
		}

		/// <summary>
		/// Reads 104 bytes, 34282 to 34385.
		/// </summary>
		internal static object DecodeSpan34282x104()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 34282, 104);
		}

		internal static object DecodeSpan203254x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 203254, 8);
		}

		internal static object DecodeSpan20392x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20392, 8);
		}

		internal static object DecodeSpan34966x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 34966, 10);
		}

		internal static object DecodeSpan34700x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 34700, 10);
		}

		/// <summary>
		/// Reads 35136 to 35145. DecodeSpan35146x4 starts on the next byte, so the two cover 35136
		/// to 35149 end to end.
		/// </summary>
		internal static object DecodeSpan35136x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35136, 10);
		}

		internal static object DecodeSpan23946x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23946, 6);
		}

		/// <summary>
		/// Follows the 10-byte slice at 35136 directly, covering 35146 to 35149.
		/// </summary>
		internal static object DecodeSpan35146x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35146, 4);
		}

		internal static object DecodeSpan12996x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 12996, 4);
		}

		/// <summary>
		/// Begins at 944, right after DecodeSpan936x8 ends at 943. The pair reads 936 to 951 as two
		/// separate pieces.
		/// </summary>
		internal static object DecodeSpan944x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 944, 8);
		}

		/// <summary>
		/// 30282 plus 12 is 30294, so this slice ends at 30293, the same last byte as the 24-byte
		/// slice starting at 30270.
		/// </summary>
		internal static object DecodeSpan30282x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30282, 12);
		}

		internal static object DecodeSpan204936x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 204936, 44);
		}

		internal static object DecodeSpan1872x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 1872, 4);
		}

		/// <summary>
		/// Covers 206020 through 206103.
		/// </summary>
		internal static object DecodeSpan206020x84()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 206020, 84);
		}

		internal static object DecodeSpan37606x48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 37606, 48);
		}

		/// <summary>
		/// 68 bytes, 214502 to 214569.
		/// </summary>
		internal static object DecodeSpan214502x68()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 214502, 68);
		}

		internal static object DecodeSpan38664x68()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38664, 68);
		}

		internal static object DecodeSpan171070x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 171070, 18);
		}

		internal static object DecodeSpan84x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 84, 4);
		}

		internal static object DecodeSpan38806x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38806, 4);
		}

		internal static object DecodeSpan26050x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 26050, 4);
		}

		internal static object DecodeSpan38948x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 38948, 4);
		}

		internal static object DecodeSpan39786x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 39786, 62);
		}

		/// <summary>
		/// Reads 41204 through 41289.
		/// </summary>
		internal static object DecodeSpan41204x86()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 41204, 86);
		}

		/// <summary>
		/// 100 bytes from 43276, ending at 43375.
		/// </summary>
		internal static object DecodeSpan43276x100()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 43276, 100);
		}

		internal static object DecodeSpan211220x58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 211220, 58);
		}

		internal static object DecodeSpan50286x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 50286, 4);
		}

		internal static object DecodeSpan44366x52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 44366, 52);
		}

		internal static object DecodeSpan46088x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 46088, 14);
		}

		internal static object DecodeSpan45114x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 45114, 26);
		}

		internal static object DecodeSpan44716x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 44716, 16);
		}

		internal static object DecodeSpan198182x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 198182, 8);
		}

		internal static object DecodeSpan47248x72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 47248, 72);
		}

		internal static object DecodeSpan49144x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 49144, 54);
		}

		/// <summary>
		/// Covers 217980 to 218053.
		/// </summary>
		internal static object DecodeSpan217980x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 217980, 74);
		}

		internal static object DecodeSpan109042x28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 109042, 28);
		}

		internal static object DecodeSpan52488x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 52488, 18);
		}

		internal static object DecodeSpan52230x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 52230, 24);
		}

		internal static object DecodeSpan51952x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 51952, 6);
		}

		/// <summary>
		/// 126 bytes, 51814 to 51939. This ties with the slice at 98902 for the largest count in
		/// this file.
		/// </summary>
		internal static object DecodeSpan51814x126()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 51814, 126);
		}

		internal static object DecodeSpan53646x32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 53646, 32);
		}

		internal static object DecodeSpan53062x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 53062, 16);
		}

		/// <summary>
		/// Reads 223892 through 223961.
		/// </summary>
		internal static object DecodeSpan223892x70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 223892, 70);
		}

		/// <summary>
		/// Covers 54542 to 54615. DecodeSpan54616x62 starts on the very next byte, so the two read
		/// 54542 to 54677 back to back.
		/// </summary>
		internal static object DecodeSpan54542x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54542, 74);
		}

		internal static object DecodeSpan56908x84()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 56908, 84);
		}

		/// <summary>
		/// 90 bytes from 227050, ending at 227139.
		/// </summary>
		internal static object DecodeSpan227050x90()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 227050, 90);
		}

		internal static object DecodeSpan59222x52()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 59222, 52);
		}

		internal static object DecodeSpan60524x82()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60524, 82);
		}

		internal static object DecodeSpan61208x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 61208, 62);
		}

		internal static object DecodeSpan62176x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 62176, 74);
		}

		internal static object DecodeSpan67304x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 67304, 26);
		}

		internal static object DecodeSpan138242x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138242, 20);
		}

		internal static object DecodeSpan67012x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 67012, 34);
		}

		internal static object DecodeSpan69738x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 69738, 54);
		}

		internal static object DecodeSpan66198x28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 66198, 28);
		}

		internal static object DecodeSpan65534x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 65534, 62);
		}

		internal static object DecodeSpan64438x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 64438, 44);
		}

		/// <summary>
		/// 230910 plus 34 is 230944, so the last byte read is 230943.
		/// </summary>
		internal static object DecodeSpan230910x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 230910, 34);
		}

		internal static object DecodeSpan16312x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 16312, 34);
		}

		internal static object DecodeSpan82498x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 82498, 14);
		}

		/// <summary>
		/// Starts at 64772, the byte after DecodeSpan64736x36 ends. It closes a run of three
		/// adjoining slices that reaches 64785.
		/// </summary>
		internal static object DecodeSpan64772x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 64772, 14);
		}

		internal static object DecodeSpan68490x72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 68490, 72);
		}

		internal static object DecodeSpan70028x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 70028, 74);
		}

		internal static object DecodeSpan70866x50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 70866, 50);
		}

		internal static object DecodeSpan84488x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 84488, 22);
		}

		/// <summary>
		/// Bytes 10830 to 10849. These are the first 20 of the 26 bytes that DecodeSpan10830x26
		/// reads from the same start.
		/// </summary>
		internal static object DecodeSpan10830x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10830, 20);
		}

		internal static object DecodeSpan83910x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 83910, 92);
		}

		/// <summary>
		/// Ends at 247837, the highest byte any method in this file reads. EncodedData needs at
		/// least 247838 bytes, 247734 plus 104, for this call to stay in range.
		/// </summary>
		internal static object DecodeSpan247734x104()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 247734, 104);
		}

		internal static object DecodeSpan81058x96()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 81058, 96);
		}

		internal static object DecodeSpan79572x88()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 79572, 88);
		}

		/// <summary>
		/// Covers 78500 to 78611. The 16 bytes from 78576 to 78591 that DecodeSpan78576x16 reads
		/// lie inside it, so edits there affect both results.
		/// </summary>
		internal static object DecodeSpan78500x112()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 78500, 112);
		}

		internal static object DecodeSpan76934x98()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 76934, 98);
		}

		internal static object DecodeSpan75842x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 75842, 92);
		}

		internal static object DecodeSpan67600x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 67600, 54);
		}

		internal static object DecodeSpan33616x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 33616, 10);
		}

		internal static object DecodeSpan65474x46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 65474, 46);
		}

		internal static object DecodeSpan54158x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54158, 18);
		}

		internal static object DecodeSpan138344x58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138344, 58);
		}

		/// <summary>
		/// Reads 90570 to 90593, ending just before DecodeSpan90594x48 begins.
		/// </summary>
		internal static object DecodeSpan90570x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90570, 24);
		}

		internal static object DecodeSpan64536x50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 64536, 50);
		}

		internal static object DecodeSpan136522x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 136522, 74);
		}

		/// <summary>
		/// 25552 to 25581. DecodeSpan25552x48 reads these same 30 bytes and 18 more, up to 25599.
		/// </summary>
		internal static object DecodeSpan25552x30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 25552, 30);
		}

		internal static object DecodeSpan73858x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 73858, 26);
		}

		internal static object DecodeSpan23674x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 23674, 18);
		}

		internal static object DecodeSpan135814x60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 135814, 60);
		}

		internal static object DecodeSpan2044x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 2044, 8);
		}

		/// <summary>
		/// 64726 plus 10 is 64736, where DecodeSpan64736x36 begins. 64736 plus 36 is 64772, where
		/// DecodeSpan64772x14 begins. The three together read 64726 to 64785 without gap or
		/// overlap.
		/// </summary>
		internal static object DecodeSpan64726x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 64726, 10);
		}

		internal static object DecodeSpan134938x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 134938, 54);
		}

		/// <summary>
		/// Covers 237702 through 237795.
		/// </summary>
		internal static object DecodeSpan237702x94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 237702, 94);
		}

		/// <summary>
		/// Bytes 78576 to 78591, a 16-byte piece from the middle of the 112-byte slice starting at
		/// 78500.
		/// </summary>
		internal static object DecodeSpan78576x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 78576, 16);
		}

		internal static object DecodeSpan133938x56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 133938, 56);
		}

		internal static object DecodeSpan71396x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 71396, 26);
		}

		internal static object DecodeSpan235758x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 235758, 8);
		}

		internal static object DecodeSpan5286x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 5286, 12);
		}

		internal static object DecodeSpan89278x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89278, 12);
		}

		internal static object DecodeSpan89104x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 89104, 8);
		}

		internal static object DecodeSpan88850x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 88850, 20);
		}

		/// <summary>
		/// Bytes 86254 to 86273. DecodeSpan86254x32 starts at the same offset and runs 12 bytes
		/// further, to 86285.
		/// </summary>
		internal static object DecodeSpan86254x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86254, 20);
		}

		/// <summary>
		/// Reads 85638 to 85671. The slice of DecodeSpan85638x46 shares this start and reaches
		/// 85683.
		/// </summary>
		internal static object DecodeSpan85638x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 85638, 34);
		}

		internal static object DecodeSpan3766x28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 3766, 28);
		}

		internal static object DecodeSpan87064x30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 87064, 30);
		}

		internal static object DecodeSpan86650x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86650, 26);
		}

		/// <summary>
		/// Same start as DecodeSpan86254x20 but 12 bytes longer. Only the count tells the two
		/// apart.
		/// </summary>
		internal static object DecodeSpan86254x32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 86254, 32);
		}

		/// <summary>
		/// 85638 plus 46 is 85684, so this runs to 85683 and contains all 34 bytes of
		/// DecodeSpan85638x34.
		/// </summary>
		internal static object DecodeSpan85638x46()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 85638, 46);
		}

		internal static object DecodeSpan84896x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 84896, 24);
		}

		/// <summary>
		/// Same start as DecodeSpan10830x20 and six bytes longer, ending at 10855.
		/// </summary>
		internal static object DecodeSpan10830x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 10830, 26);
		}

		internal static object DecodeSpan91472x58()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 91472, 58);
		}

		internal static object DecodeSpan22486x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 22486, 6);
		}

		internal static object DecodeSpan90008x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 90008, 62);
		}

		internal static object DecodeSpan35520x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35520, 8);
		}

		/// <summary>
		/// Bytes 117016 to 117019, right after the 44-byte slice that ends at 117015.
		/// </summary>
		internal static object DecodeSpan117016x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 117016, 4);
		}

		/// <summary>
		/// Covers 116968 to 116971. It is followed directly by DecodeSpan116972x44 and then
		/// DecodeSpan117016x4, so the three read 116968 to 117019 end to end.
		/// </summary>
		internal static object DecodeSpan116968x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116968, 4);
		}

		internal static object DecodeSpan241396x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 241396, 4);
		}

		internal static object DecodeSpan116550x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116550, 4);
		}

		internal static object DecodeSpan116522x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116522, 4);
		}

		internal static object DecodeSpan58726x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 58726, 4);
		}

		internal static object DecodeSpan116488x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116488, 4);
		}

		/// <summary>
		/// Four bytes, 116446 to 116449. The four-byte slices at 116488, 116522 and 116550 each
		/// leave a gap before the next one, so none of them shares a byte with another.
		/// </summary>
		internal static object DecodeSpan116446x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116446, 4);
		}

		internal static object DecodeSpan57754x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 57754, 4);
		}

		internal static object DecodeSpan57652x4()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 57652, 4);
		}

		internal static object DecodeSpan115858x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115858, 16);
		}

		/// <summary>
		/// Reads 113016 to 113023. This is the tail of the ten bytes that DecodeSpan113014x10
		/// reads, which end at the same byte.
		/// </summary>
		internal static object DecodeSpan113016x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113016, 8);
		}

		/// <summary>
		/// Same start as DecodeSpan111792x16 but six bytes shorter, ending at 111801.
		/// </summary>
		internal static object DecodeSpan111792x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111792, 10);
		}

		internal static object DecodeSpan115704x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115704, 12);
		}

		internal static object DecodeSpan115604x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115604, 12);
		}

		internal static object DecodeSpan115160x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 115160, 18);
		}

		internal static object DecodeSpan114848x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114848, 16);
		}

		/// <summary>
		/// Starts at 114786, the byte after DecodeSpan114716x70 ends.
		/// </summary>
		internal static object DecodeSpan114786x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114786, 18);
		}

		/// <summary>
		/// Bytes 20682 to 20693. These are the first 12 of the 42 bytes that DecodeSpan20682x42
		/// reads.
		/// </summary>
		internal static object DecodeSpan20682x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20682, 12);
		}

		internal static object DecodeSpan81744x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 81744, 18);
		}

		/// <summary>
		/// Covers 74226 to 74243. DecodeSpan74226x32 starts at the same offset and continues to
		/// 74257.
		/// </summary>
		internal static object DecodeSpan74226x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 74226, 18);
		}

		/// <summary>
		/// Starts at 114232, right where the 64-byte slice from 114168 stops.
		/// </summary>
		internal static object DecodeSpan114232x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114232, 20);
		}

		internal static object DecodeSpan113998x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113998, 12);
		}

		internal static object DecodeSpan54466x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54466, 14);
		}

		internal static object DecodeSpan113628x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113628, 20);
		}

		internal static object DecodeSpan113168x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113168, 16);
		}

		/// <summary>
		/// 113014 plus 10 is 113024, so this covers 113014 to 113023 and includes the eight bytes
		/// read from 113016.
		/// </summary>
		internal static object DecodeSpan113014x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113014, 10);
		}

		internal static object DecodeSpan112886x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 112886, 22);
		}

		/// <summary>
		/// Reads 112348 to 112369. DecodeSpan112370x92 begins on the next byte.
		/// </summary>
		internal static object DecodeSpan112348x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 112348, 22);
		}

		internal static object DecodeSpan52930x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 52930, 10);
		}

		internal static object DecodeSpan111938x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111938, 14);
		}

		/// <summary>
		/// Runs from 111792 to 111807, taking in all ten bytes that DecodeSpan111792x10 reads.
		/// </summary>
		internal static object DecodeSpan111792x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111792, 16);
		}

		internal static object DecodeSpan111622x30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 111622, 30);
		}

		internal static object DecodeSpan73054x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 73054, 22);
		}

		internal static object DecodeSpan73600x28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 73600, 28);
		}

		internal static object DecodeSpan92274x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 92274, 26);
		}

		/// <summary>
		/// 74234 plus 24 is 74258, so this ends at 74257, the same last byte as DecodeSpan74226x32.
		/// It is that slice minus its first eight bytes.
		/// </summary>
		internal static object DecodeSpan74234x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 74234, 24);
		}

		internal static object DecodeSpan75778x28()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 75778, 28);
		}

		internal static object DecodeSpan75458x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 75458, 18);
		}

		internal static object DecodeSpan92574x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 92574, 34);
		}

		/// <summary>
		/// Covers 74226 to 74257 and contains both the 18 bytes read from 74226 and the 24 bytes
		/// read from 74234.
		/// </summary>
		internal static object DecodeSpan74226x32()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 74226, 32);
		}

		internal static object DecodeSpan60752x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60752, 8);
		}

		internal static object DecodeSpan60632x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60632, 14);
		}

		/// <summary>
		/// Reads 116 bytes, 93980 through 94095, one of the longest slices here.
		/// </summary>
		internal static object DecodeSpan93980x116()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 93980, 116);
		}

		internal static object DecodeSpan13212x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 13212, 8);
		}

		internal static object DecodeSpan16024x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 16024, 12);
		}

		internal static object DecodeSpan15808x10()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 15808, 10);
		}

		internal static object DecodeSpan80842x14()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 80842, 14);
		}

		internal static object DecodeSpan15530x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 15530, 16);
		}

		internal static object DecodeSpan15386x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 15386, 16);
		}

		internal static object DecodeSpan81676x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 81676, 20);
		}

		internal static object DecodeSpan17008x24()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 17008, 24);
		}

		internal static object DecodeSpan83144x26()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 83144, 26);
		}

		internal static object DecodeSpan95364x94()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 95364, 94);
		}

		/// <summary>
		/// 100 bytes, 97360 to 97459.
		/// </summary>
		internal static object DecodeSpan97360x100()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 97360, 100);
		}

		internal static object DecodeSpan150558x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 150558, 16);
		}

		internal static object DecodeSpan138562x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 138562, 20);
		}

		/// <summary>
		/// Bytes 936 to 943, ending just before the slice DecodeSpan944x8 reads.
		/// </summary>
		internal static object DecodeSpan936x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 936, 8);
		}

		internal static object DecodeSpan30490x8()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 30490, 8);
		}

		/// <summary>
		/// 126 bytes from 98902 to 99027, tied for the largest count in this file.
		/// </summary>
		internal static object DecodeSpan98902x126()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 98902, 126);
		}

		internal static object DecodeSpan104692x86()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 104692, 86);
		}

		internal static object DecodeSpan103836x100()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 103836, 100);
		}

		internal static object DecodeSpan102294x80()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 102294, 80);
		}

		internal static object DecodeSpan108342x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 108342, 62);
		}

		internal static object DecodeSpan101240x100()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 101240, 100);
		}

		internal static object DecodeSpan100168x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 100168, 74);
		}

		internal static object DecodeSpan105600x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 105600, 74);
		}

		internal static object DecodeSpan33024x100()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 33024, 100);
		}

		internal static object DecodeSpan107502x88()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 107502, 88);
		}

		internal static object DecodeSpan29418x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 29418, 92);
		}

		internal static object DecodeSpan109996x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 109996, 22);
		}

		internal static object DecodeSpan33948x22()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 33948, 22);
		}

		internal static object DecodeSpan35210x76()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 35210, 76);
		}

		internal static object DecodeSpan113258x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 113258, 54);
		}

		/// <summary>
		/// Covers 112370 to 112461, immediately after the 22 bytes that end at 112369.
		/// </summary>
		internal static object DecodeSpan112370x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 112370, 92);
		}

		internal static object DecodeSpan40200x80()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40200, 80);
		}

		/// <summary>
		/// Reads 114716 to 114785. The 18-byte slice at 114786 follows directly.
		/// </summary>
		internal static object DecodeSpan114716x70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114716, 70);
		}

		/// <summary>
		/// 114168 plus 64 is 114232, the first byte of DecodeSpan114232x20.
		/// </summary>
		internal static object DecodeSpan114168x64()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 114168, 64);
		}

		internal static object DecodeSpan116150x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116150, 20);
		}

		internal static object DecodeSpan40414x16()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40414, 16);
		}

		/// <summary>
		/// Bytes 25552 to 25599, which include the 30 bytes DecodeSpan25552x30 reads.
		/// </summary>
		internal static object DecodeSpan25552x48()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 25552, 48);
		}

		internal static object DecodeSpan118014x56()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 118014, 56);
		}

		/// <summary>
		/// Covers 116972 to 117015. It is the middle of three adjoining slices that run from 116968
		/// to 117019.
		/// </summary>
		internal static object DecodeSpan116972x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 116972, 44);
		}

		internal static object DecodeSpan119122x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 119122, 62);
		}

		internal static object DecodeSpan71144x40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 71144, 40);
		}

		internal static object DecodeSpan151272x34()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 151272, 34);
		}

		internal static object DecodeSpan139440x36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 139440, 36);
		}

		internal static object DecodeSpan91158x40()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 91158, 40);
		}

		internal static object DecodeSpan43160x42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 43160, 42);
		}

		internal static object DecodeSpan142692x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 142692, 44);
		}

		/// <summary>
		/// Reads 64736 to 64771, between the ten-byte slice ending at 64735 and the 14-byte slice
		/// starting at 64772.
		/// </summary>
		internal static object DecodeSpan64736x36()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 64736, 36);
		}

		/// <summary>
		/// Runs from 20682 to 20723 and contains the 12-byte slice read from the same start.
		/// </summary>
		internal static object DecodeSpan20682x42()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20682, 42);
		}

		internal static object DecodeSpan93402x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 93402, 44);
		}

		internal static object DecodeSpan189882x60()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 189882, 60);
		}

		/// <summary>
		/// 92 bytes, 124424 to 124515.
		/// </summary>
		internal static object DecodeSpan124424x92()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 124424, 92);
		}

		internal static object DecodeSpan46576x104()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 46576, 104);
		}

		internal static object DecodeSpan51602x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 51602, 54);
		}

		internal static object DecodeSpan125106x68()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 125106, 68);
		}

		internal static object DecodeSpan60144x20()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 60144, 20);
		}

		/// <summary>
		/// Starts at byte 40, the lowest offset used in this file. No method here reads bytes 0
		/// through 39.
		/// </summary>
		internal static object DecodeSpan40x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 40, 2);
		}

		internal static object DecodeSpan232532x12()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 232532, 12);
		}

		internal static object DecodeSpan170x6()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 170, 6);
		}

		internal static object DecodeSpan128612x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 128612, 74);
		}

		internal static object DecodeSpan144590x54()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 144590, 54);
		}

		internal static object DecodeSpan143994x18()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 143994, 18);
		}

		internal static object DecodeSpan143788x72()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 143788, 72);
		}

		/// <summary>
		/// Covers 54616 to 54677, continuing straight on from the slice that ends at 54615.
		/// </summary>
		internal static object DecodeSpan54616x62()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 54616, 62);
		}

		internal static object DecodeSpan129976x66()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 129976, 66);
		}

		internal static object DecodeSpan131690x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 131690, 74);
		}

		internal static object DecodeSpan130772x44()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 130772, 44);
		}

		internal static object DecodeSpan20936x2()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 20936, 2);
		}

		internal static object DecodeSpan59546x30()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 59546, 30);
		}

		internal static object DecodeSpan133108x76()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 133108, 76);
		}

		internal static object DecodeSpan149772x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 149772, 74);
		}

		internal static object DecodeSpan148726x80()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 148726, 80);
		}

		internal static object DecodeSpan147624x70()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 147624, 70);
		}

		internal static object DecodeSpan146410x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 146410, 74);
		}

		internal static object DecodeSpan145620x74()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 145620, 74);
		}

		internal static object DecodeSpan152890x88()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 152890, 88);
		}

		internal static object DecodeSpan151766x50()
		{
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 151766, 50);
		}

		internal static object DecodeSpan155648x36()
		{
			// 155648 plus 36 is 155684, so this reads 155648 through 155683.
			return ((Encoding)StringTable2.TextEncoding).GetString((byte[])StringTable2.EncodedData, 155648, 36);
		}
	}
}
