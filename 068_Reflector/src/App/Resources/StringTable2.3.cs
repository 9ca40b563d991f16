/*
 * Returns fixed slices of one shared byte array as text. Each method casts TextEncoding to
 * System.Text.Encoding and EncodedData to byte[], then passes a hard-coded byte offset and byte
 * count to Encoding.GetString and returns the result typed as object. The methods take no
 * arguments and keep no state of their own. Those two static members are all they share, and both
 * must be set before the first call. No method writes anything, so call order does not matter.
 * Slices may overlap, share a start or sit end to end, and each method's name repeats its body's
 * offset and byte count.
 */
#pragma warning disable 1591
using System.Runtime.CompilerServices;
namespace App.Resources
{
    internal sealed partial class StringTable2
    {
        /// <summary>
        /// GetString reads count bytes upward from index, and the end is exclusive, so this reads
        /// bytes 80444 through 80457 (80444 + 14 = 80458). ReadSegment80452x6 reads [80452, 80458),
        /// the last six bytes of this same range, so both slices end on the same byte. If
        /// EncodedData is shorter than 80458 bytes, GetString throws ArgumentOutOfRangeException
        /// rather than returning a shorter string. Every offset and count in this class is a
        /// non-negative literal, so that exception can only come from an array that is too short.
        /// </summary>
        internal static object ReadSegment80444x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)80444, (int)14); }
        /// <summary>
        /// Both casts run on every call, because nothing is stored between calls. A null
        /// EncodedData reaches GetString as a null array, which throws ArgumentNullException. A
        /// null TextEncoding makes the instance call throw NullReferenceException. A value of
        /// another type fails its cast with InvalidCastException. The (int) casts on the literals
        /// change nothing, since the literals are already int. This call covers [195328, 195370).
        /// </summary>
        internal static object ReadSegment195328x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)195328, (int)42); }
        /// <summary>
        /// The number of characters returned depends on TextEncoding, not on the 106 in the name.
        /// An encoding with one byte per character would give 106 characters; one with two bytes
        /// per character would give 53. The range [196318, 196424) ends well before
        /// ReadSegment196904x46 begins at 196904, so those two slices share no bytes.
        /// </summary>
        internal static object ReadSegment196318x106() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)196318, (int)106); }
        /// <summary>
        /// Reads [199018, 199082). ReadSegment199322x20 covers [199322, 199342) and
        /// ReadSegment199434x14 covers [199434, 199448). None of these three nearby slices overlaps
        /// another, so each result depends only on its own bytes.
        /// </summary>
        internal static object ReadSegment199018x64() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)199018, (int)64); }
        /// <summary>
        /// The declared return type is object, but GetString returns string, so a successful call
        /// always yields a string. Callers need a cast or ToString before using string members, and
        /// an `as string` test on a successful result is never null. Nothing caches the value, so
        /// each call decodes the 46 bytes at 196904 again.
        /// </summary>
        internal static object ReadSegment196904x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)196904, (int)46); }
        /// <summary>
        /// Because the method is static and reads TextEncoding and EncodedData at call time,
        /// reassigning either member changes what the next call returns. Nothing is captured when
        /// the class loads. This call covers [199434, 199448).
        /// </summary>
        internal static object ReadSegment199434x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)199434, (int)14); }
        internal static object ReadSegment199322x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)199322, (int)20); }
        internal static object ReadSegment17590x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)17590, (int)22); }
        internal static object ReadSegment100998x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)100998, (int)4); }
        internal static object ReadSegment5390x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)5390, (int)4); }
        internal static object ReadSegment2502x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)2502, (int)8); }
        internal static object ReadSegment200064x52() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)200064, (int)52); }
        internal static object ReadSegment16272x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)16272, (int)40); }
        internal static object ReadSegment15906x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15906, (int)40); }
        internal static object ReadSegment15496x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15496, (int)34); }
        internal static object ReadSegment14862x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)14862, (int)46); }
        /// <summary>
        /// Reads [14134, 14184). ReadSegment14088x38 ends at 14126, eight bytes before this range
        /// starts, so the two do not overlap even though their offsets are only 46 apart.
        /// </summary>
        internal static object ReadSegment14134x50() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)14134, (int)50); }
        /// <summary>
        /// Covers [884, 918). ReadSegment842x20 ends at 862, which leaves 22 bytes between them.
        /// The method order in this class follows neither offset nor length, so neighbouring
        /// methods say nothing about neighbouring bytes.
        /// </summary>
        internal static object ReadSegment884x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)884, (int)34); }
        internal static object ReadSegment6736x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)6736, (int)24); }
        internal static object ReadSegment56384x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)56384, (int)4); }
        /// <summary>
        /// At two bytes this is one of the three shortest slices, along with ReadSegment1230x2 and
        /// ReadSegment574x2. A count of zero would give an empty string without reading the array.
        /// No method here uses zero, so every call touches at least the two bytes at its offset.
        /// </summary>
        internal static object ReadSegment5668x2() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)5668, (int)2); }
        internal static object ReadSegment26670x110() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)26670, (int)110); }
        internal static object ReadSegment202962x106() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)202962, (int)106); }
        internal static object ReadSegment16448x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)16448, (int)4); }
        internal static object ReadSegment1230x2() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1230, (int)2); }
        internal static object ReadSegment10714x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)10714, (int)6); }
        internal static object ReadSegment166120x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)166120, (int)6); }
        internal static object ReadSegment2354x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)2354, (int)8); }
        internal static object ReadSegment244342x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)244342, (int)6); }
        /// <summary>
        /// Reads [204980, 205110), 130 bytes. The next slices above it are ReadSegment205586x56 at
        /// [205586, 205642) and ReadSegment206104x28 at [206104, 206132), and none of the three
        /// overlaps another.
        /// </summary>
        internal static object ReadSegment204980x130() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)204980, (int)130); }
        internal static object ReadSegment574x2() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)574, (int)2); }
        internal static object ReadSegment205586x56() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)205586, (int)56); }
        internal static object ReadSegment206104x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206104, (int)28); }
        internal static object ReadSegment402x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)402, (int)6); }
        internal static object ReadSegment208522x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)208522, (int)6); }
        internal static object ReadSegment208434x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)208434, (int)6); }
        internal static object ReadSegment25474x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)25474, (int)6); }
        /// <summary>
        /// This method and the seventeen after it, down to ReadSegment206210x8, each read exactly
        /// eight bytes. Sixteen of them start between 206210 and 208286. ReadSegment123216x8 and
        /// ReadSegment121060x8 lie far below that band. Sorted by offset, no two of the eighteen
        /// ranges overlap. The closest pair is ReadSegment207874x8, ending at 207882, and
        /// ReadSegment207902x8, which starts 20 bytes later.
        /// </summary>
        internal static object ReadSegment208286x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)208286, (int)8); }
        internal static object ReadSegment208050x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)208050, (int)8); }
        internal static object ReadSegment207902x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207902, (int)8); }
        internal static object ReadSegment207874x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207874, (int)8); }
        internal static object ReadSegment207844x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207844, (int)8); }
        internal static object ReadSegment207708x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207708, (int)8); }
        internal static object ReadSegment207542x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207542, (int)8); }
        internal static object ReadSegment207398x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207398, (int)8); }
        /// <summary>
        /// Covers [207190, 207198). ReadSegment207148x8 ends at 207156, so 34 bytes separate the
        /// two.
        /// </summary>
        internal static object ReadSegment207190x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207190, (int)8); }
        internal static object ReadSegment207148x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207148, (int)8); }
        internal static object ReadSegment207056x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)207056, (int)8); }
        internal static object ReadSegment206982x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206982, (int)8); }
        /// <summary>
        /// Although it sits among the eight-byte reads near 207000, this offset is 123216, so the
        /// slice is [123216, 123224). That is more than 80000 bytes away from its neighbours in the
        /// class.
        /// </summary>
        internal static object ReadSegment123216x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)123216, (int)8); }
        internal static object ReadSegment206728x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206728, (int)8); }
        internal static object ReadSegment206568x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206568, (int)8); }
        internal static object ReadSegment121060x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)121060, (int)8); }
        internal static object ReadSegment206344x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206344, (int)8); }
        internal static object ReadSegment206210x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)206210, (int)8); }
        /// <summary>
        /// Reads [42364, 42370). ReadSegment42166x108 ends at 42274, 90 bytes earlier, so the two
        /// do not overlap despite both starting in the 42000 range.
        /// </summary>
        internal static object ReadSegment42364x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)42364, (int)6); }
        internal static object ReadSegment1016x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1016, (int)6); }
        /// <summary>
        /// ReadSegment213840x12 starts on the same byte and reads only the first 12 of these 20
        /// bytes: [213840, 213852) against [213840, 213860). Whether its text equals the start of
        /// this one depends on TextEncoding. With a fixed-width encoding it would. With a
        /// variable-width encoding, the 12-byte cut could land inside a character and decode
        /// differently.
        /// </summary>
        internal static object ReadSegment213840x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)213840, (int)20); }
        internal static object ReadSegment213526x82() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)213526, (int)82); }
        internal static object ReadSegment212296x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)212296, (int)20); }
        internal static object ReadSegment211886x86() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)211886, (int)86); }
        /// <summary>
        /// At 128 bytes this range is [210888, 211016). The next slice upward,
        /// ReadSegment211886x86, starts 870 bytes later and ends at 211972.
        /// </summary>
        internal static object ReadSegment210888x128() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)210888, (int)128); }
        internal static object ReadSegment214392x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)214392, (int)48); }
        internal static object ReadSegment217814x90() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)217814, (int)90); }
        internal static object ReadSegment215996x92() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)215996, (int)92); }
        /// <summary>
        /// Covers [219242, 219376). ReadSegment219392x28 begins 16 bytes past this end, at 219392,
        /// and ReadSegment219862x24 starts further on, so none of the three overlaps.
        /// </summary>
        internal static object ReadSegment219242x134() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)219242, (int)134); }
        internal static object ReadSegment223592x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)223592, (int)20); }
        internal static object ReadSegment223256x70() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)223256, (int)70); }
        internal static object ReadSegment222228x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)222228, (int)42); }
        internal static object ReadSegment221468x68() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)221468, (int)68); }
        internal static object ReadSegment220554x82() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)220554, (int)82); }
        internal static object ReadSegment17248x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)17248, (int)12); }
        /// <summary>
        /// Reads [223744, 223754). ReadSegment223796x28 begins 42 bytes later. ReadSegment223592x20
        /// ends at 223612, before this one starts.
        /// </summary>
        internal static object ReadSegment223744x10() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)223744, (int)10); }
        internal static object ReadSegment161424x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)161424, (int)14); }
        internal static object ReadSegment224636x72() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)224636, (int)72); }
        internal static object ReadSegment225582x72() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)225582, (int)72); }
        internal static object ReadSegment27594x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)27594, (int)18); }
        /// <summary>
        /// ReadSegment60864x18 lies wholly inside this range. It starts 74 bytes in (60864 − 60790)
        /// and ends at 60882, 32 bytes before this slice ends at 60914. Under a multi-byte
        /// TextEncoding, byte 60864 need not fall on a character boundary, so that shorter text is
        /// not guaranteed to appear as a substring of this one.
        /// </summary>
        internal static object ReadSegment60790x124() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)60790, (int)124); }
        internal static object ReadSegment226894x44() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)226894, (int)44); }
        internal static object ReadSegment30986x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)30986, (int)6); }
        internal static object ReadSegment22494x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)22494, (int)6); }
        internal static object ReadSegment229556x138() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)229556, (int)138); }
        internal static object ReadSegment228060x74() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)228060, (int)74); }
        internal static object ReadSegment213840x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)213840, (int)12); }
        internal static object ReadSegment242458x70() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)242458, (int)70); }
        internal static object ReadSegment241680x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)241680, (int)30); }
        internal static object ReadSegment241330x66() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)241330, (int)66); }
        internal static object ReadSegment240616x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)240616, (int)20); }
        internal static object ReadSegment240414x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)240414, (int)20); }
        internal static object ReadSegment74306x188() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)74306, (int)188); }
        internal static object ReadSegment154894x268() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)154894, (int)268); }
        /// <summary>
        /// At 274 bytes, [234162, 234436), this is the longest slice in the class. The next longest
        /// are ReadSegment154894x268 at [154894, 155162) and ReadSegment74306x188 at [74306,
        /// 74494).
        /// </summary>
        internal static object ReadSegment234162x274() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)234162, (int)274); }
        internal static object ReadSegment60864x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)60864, (int)18); }
        internal static object ReadSegment243988x60() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)243988, (int)60); }
        internal static object ReadSegment245420x64() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)245420, (int)64); }
        /// <summary>
        /// Ends at 244342 (244328 + 14), exactly where ReadSegment244342x6 begins. Together the two
        /// slices cover [244328, 244348) with no gap and no shared byte, so each decodes its own
        /// half independently.
        /// </summary>
        internal static object ReadSegment244328x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)244328, (int)14); }
        internal static object ReadSegment1862x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1862, (int)4); }
        internal static object ReadSegment247136x64() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)247136, (int)64); }
        internal static object ReadSegment245706x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)245706, (int)14); }
        internal static object ReadSegment247516x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)247516, (int)12); }
        internal static object ReadSegment247314x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)247314, (int)12); }
        /// <summary>
        /// Reads [247890, 247920). ReadSegment247686x48 ends at 247734 and ReadSegment247516x12
        /// ends at 247528, so these nearby slices stay apart.
        /// </summary>
        internal static object ReadSegment247890x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)247890, (int)30); }
        internal static object ReadSegment127756x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)127756, (int)12); }
        internal static object ReadSegment7550x10() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)7550, (int)10); }
        internal static object ReadSegment1146x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1146, (int)6); }
        internal static object ReadSegment80452x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)80452, (int)6); }
        internal static object ReadSegment126988x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)126988, (int)14); }
        internal static object ReadSegment126800x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)126800, (int)8); }
        internal static object ReadSegment592x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)592, (int)4); }
        internal static object ReadSegment1318x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1318, (int)8); }
        internal static object ReadSegment2210x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)2210, (int)6); }
        internal static object ReadSegment258x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)258, (int)6); }
        internal static object ReadSegment34714x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)34714, (int)12); }
        internal static object ReadSegment83202x80() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)83202, (int)80); }
        internal static object ReadSegment4866x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)4866, (int)4); }
        internal static object ReadSegment28898x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)28898, (int)6); }
        internal static object ReadSegment508x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)508, (int)14); }
        internal static object ReadSegment66x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)66, (int)12); }
        internal static object ReadSegment1994x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1994, (int)6); }
        internal static object ReadSegment120860x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)120860, (int)26); }
        internal static object ReadSegment57492x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)57492, (int)36); }
        internal static object ReadSegment227310x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)227310, (int)22); }
        /// <summary>
        /// Same start as ReadSegment57492x36, but this reads 16 more bytes: [57492, 57544) against
        /// [57492, 57528). Only the extra bytes 57528 through 57543 belong to this slice alone.
        /// </summary>
        internal static object ReadSegment57492x52() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)57492, (int)52); }
        internal static object ReadSegment120352x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)120352, (int)14); }
        internal static object ReadSegment842x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)842, (int)20); }
        internal static object ReadSegment1516x32() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1516, (int)32); }
        internal static object ReadSegment133910x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)133910, (int)28); }
        internal static object ReadSegment15620x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15620, (int)14); }
        internal static object ReadSegment133370x10() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)133370, (int)10); }
        internal static object ReadSegment67304x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)67304, (int)18); }
        internal static object ReadSegment136226x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)136226, (int)24); }
        internal static object ReadSegment91158x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)91158, (int)22); }
        internal static object ReadSegment135794x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)135794, (int)20); }
        internal static object ReadSegment71496x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)71496, (int)14); }
        internal static object ReadSegment78476x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)78476, (int)24); }
        internal static object ReadSegment134838x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)134838, (int)20); }
        internal static object ReadSegment80902x62() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)80902, (int)62); }
        internal static object ReadSegment136800x38() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)136800, (int)38); }
        internal static object ReadSegment33598x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)33598, (int)18); }
        internal static object ReadSegment33354x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)33354, (int)28); }
        internal static object ReadSegment168912x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)168912, (int)24); }
        internal static object ReadSegment34558x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)34558, (int)34); }
        internal static object ReadSegment1668x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)1668, (int)6); }
        /// <summary>
        /// Covers [3642, 3766), 124 bytes. ReadSegment3884x14 starts 118 bytes after this ends.
        /// Near the low end of the array, slices are sparse, so a shift of either offset would not
        /// run into the other.
        /// </summary>
        internal static object ReadSegment3642x124() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)3642, (int)124); }
        internal static object ReadSegment99124x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)99124, (int)12); }
        internal static object ReadSegment10850x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)10850, (int)6); }
        internal static object ReadSegment171408x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)171408, (int)8); }
        internal static object ReadSegment3884x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)3884, (int)14); }
        internal static object ReadSegment38066x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)38066, (int)14); }
        internal static object ReadSegment20898x6() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)20898, (int)6); }
        internal static object ReadSegment215806x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)215806, (int)22); }
        internal static object ReadSegment215236x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)215236, (int)26); }
        internal static object ReadSegment225290x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)225290, (int)22); }
        internal static object ReadSegment223796x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)223796, (int)28); }
        internal static object ReadSegment222776x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)222776, (int)22); }
        internal static object ReadSegment221828x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)221828, (int)22); }
        /// <summary>
        /// ReadSegment104796x36 has the same start and reads 14 bytes further: [104796, 104818)
        /// here against [104796, 104832) there.
        /// </summary>
        internal static object ReadSegment104796x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)104796, (int)22); }
        internal static object ReadSegment212486x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)212486, (int)28); }
        internal static object ReadSegment214296x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)214296, (int)42); }
        internal static object ReadSegment104796x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)104796, (int)36); }
        internal static object ReadSegment219862x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)219862, (int)24); }
        internal static object ReadSegment220752x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)220752, (int)26); }
        internal static object ReadSegment219392x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)219392, (int)28); }
        internal static object ReadSegment115772x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)115772, (int)26); }
        internal static object ReadSegment115680x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)115680, (int)24); }
        internal static object ReadSegment209578x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)209578, (int)22); }
        internal static object ReadSegment156234x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)156234, (int)22); }
        internal static object ReadSegment162372x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)162372, (int)26); }
        internal static object ReadSegment163298x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)163298, (int)24); }
        internal static object ReadSegment167208x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)167208, (int)20); }
        internal static object ReadSegment224448x32() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)224448, (int)32); }
        internal static object ReadSegment218274x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)218274, (int)34); }
        internal static object ReadSegment6352x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)6352, (int)26); }
        internal static object ReadSegment5436x122() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)5436, (int)122); }
        /// <summary>
        /// Like ReadSegment5436x122, this reads 122 bytes, here [10508, 10630). ReadSegment10714x6
        /// at [10714, 10720) and ReadSegment10850x6 start after it, so none of them overlaps this
        /// range.
        /// </summary>
        internal static object ReadSegment10508x122() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)10508, (int)122); }
        internal static object ReadSegment19624x4() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)19624, (int)4); }
        internal static object ReadSegment236524x62() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)236524, (int)62); }
        internal static object ReadSegment316x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)316, (int)20); }
        internal static object ReadSegment132464x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)132464, (int)12); }
        internal static object ReadSegment10962x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)10962, (int)34); }
        /// <summary>
        /// Reads [13530, 13670), 140 bytes. ReadSegment14088x38 is the next slice up and starts 418
        /// bytes past this end.
        /// </summary>
        internal static object ReadSegment13530x140() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)13530, (int)140); }
        internal static object ReadSegment28878x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)28878, (int)12); }
        internal static object ReadSegment29572x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)29572, (int)28); }
        internal static object ReadSegment14088x38() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)14088, (int)38); }
        internal static object ReadSegment10284x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)10284, (int)8); }
        internal static object ReadSegment34386x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)34386, (int)34); }
        internal static object ReadSegment159476x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)159476, (int)34); }
        internal static object ReadSegment156104x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)156104, (int)18); }
        internal static object ReadSegment21448x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)21448, (int)36); }
        internal static object ReadSegment231942x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)231942, (int)20); }
        /// <summary>
        /// Shares its first six bytes with ReadSegment20898x6: [20898, 20904) against [20898,
        /// 20936) here. The six-byte call decodes only that prefix and this call decodes all 38
        /// bytes, so the two results share their opening bytes but not their full length.
        /// </summary>
        internal static object ReadSegment20898x38() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)20898, (int)38); }
        internal static object ReadSegment19764x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)19764, (int)30); }
        /// <summary>
        /// Covers [100408, 100544). ReadSegment100722x36 and ReadSegment100722x42 both begin 178
        /// bytes after this end, so this slice overlaps neither.
        /// </summary>
        internal static object ReadSegment100408x136() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)100408, (int)136); }
        internal static object ReadSegment16738x82() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)16738, (int)82); }
        internal static object ReadSegment15634x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15634, (int)20); }
        /// <summary>
        /// Covers exactly the bytes of ReadSegment15620x14 followed by those of
        /// ReadSegment15634x20, because 15620 + 14 = 15634 and 14 + 20 = 34, and all three end at
        /// 15654. The returned text equals the two shorter results joined only if TextEncoding
        /// places no character across byte 15634.
        /// </summary>
        internal static object ReadSegment15620x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15620, (int)34); }
        internal static object ReadSegment15126x68() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)15126, (int)68); }
        internal static object ReadSegment22790x88() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)22790, (int)88); }
        internal static object ReadSegment187486x68() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)187486, (int)68); }
        internal static object ReadSegment27822x152() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)27822, (int)152); }
        internal static object ReadSegment25422x130() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)25422, (int)130); }
        internal static object ReadSegment29074x44() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)29074, (int)44); }
        internal static object ReadSegment193448x110() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)193448, (int)110); }
        internal static object ReadSegment32800x116() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)32800, (int)116); }
        internal static object ReadSegment158620x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)158620, (int)22); }
        internal static object ReadSegment120640x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)120640, (int)14); }
        /// <summary>
        /// This slice ends at 248542 (248534 + 8), the highest end of any slice in the class. For
        /// every method here to succeed, EncodedData must therefore hold at least 248542 bytes. A
        /// shorter array makes only the methods whose end passes its length throw.
        /// </summary>
        internal static object ReadSegment248534x8() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)248534, (int)8); }
        internal static object ReadSegment36390x152() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)36390, (int)152); }
        internal static object ReadSegment43474x110() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)43474, (int)110); }
        internal static object ReadSegment42166x108() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)42166, (int)108); }
        internal static object ReadSegment40332x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)40332, (int)40); }
        internal static object ReadSegment39566x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)39566, (int)14); }
        internal static object ReadSegment39268x108() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)39268, (int)108); }
        internal static object ReadSegment37772x118() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)37772, (int)118); }
        /// <summary>
        /// Ends at 29074 (29016 + 58), exactly where ReadSegment29074x44 starts. The two slices are
        /// adjacent, covering [29016, 29118) between them without sharing a byte.
        /// </summary>
        internal static object ReadSegment29016x58() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)29016, (int)58); }
        internal static object ReadSegment103936x10() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)103936, (int)10); }
        internal static object ReadSegment103668x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)103668, (int)26); }
        internal static object ReadSegment103374x68() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)103374, (int)68); }
        internal static object ReadSegment102226x56() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)102226, (int)56); }
        internal static object ReadSegment101340x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)101340, (int)14); }
        /// <summary>
        /// Extends ReadSegment101340x14 by 12 bytes: [101340, 101366) against [101340, 101354).
        /// Likewise, ReadSegment100722x42 reads six bytes past ReadSegment100722x36.
        /// </summary>
        internal static object ReadSegment101340x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)101340, (int)26); }
        internal static object ReadSegment100722x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)100722, (int)36); }
        internal static object ReadSegment100722x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)100722, (int)42); }
        internal static object ReadSegment99946x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)99946, (int)42); }
        internal static object ReadSegment99506x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)99506, (int)46); }
        internal static object ReadSegment98660x56() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)98660, (int)56); }
        internal static object ReadSegment98032x52() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)98032, (int)52); }
        internal static object ReadSegment97280x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)97280, (int)40); }
        internal static object ReadSegment96166x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)96166, (int)28); }
        internal static object ReadSegment95848x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)95848, (int)28); }
        internal static object ReadSegment95340x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)95340, (int)24); }
        internal static object ReadSegment94972x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)94972, (int)30); }
        internal static object ReadSegment94440x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)94440, (int)20); }
        internal static object ReadSegment94104x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)94104, (int)24); }
        internal static object ReadSegment93726x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)93726, (int)24); }
        internal static object ReadSegment93446x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)93446, (int)28); }
        internal static object ReadSegment93202x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)93202, (int)40); }
        internal static object ReadSegment92678x38() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)92678, (int)38); }
        internal static object ReadSegment92234x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)92234, (int)40); }
        internal static object ReadSegment91658x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)91658, (int)24); }
        internal static object ReadSegment91228x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)91228, (int)20); }
        internal static object ReadSegment90882x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)90882, (int)26); }
        internal static object ReadSegment90550x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)90550, (int)20); }
        /// <summary>
        /// Although it appears among offsets near 90000, this reads [247686, 247734) near the top
        /// of the array. Its position in the method list has no bearing on where its bytes lie.
        /// </summary>
        internal static object ReadSegment247686x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)247686, (int)48); }
        internal static object ReadSegment89534x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)89534, (int)22); }
        internal static object ReadSegment88104x28() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)88104, (int)28); }
        internal static object ReadSegment89030x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)89030, (int)46); }
        /// <summary>
        /// Same start as ReadSegment88104x28 but 22 bytes longer: [88104, 88154) against [88104,
        /// 88132). ReadSegment89030x46, between them in the list, reads an unrelated range.
        /// </summary>
        internal static object ReadSegment88104x50() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)88104, (int)50); }
        internal static object ReadSegment87300x70() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)87300, (int)70); }
        internal static object ReadSegment86316x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)86316, (int)46); }
        internal static object ReadSegment85528x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)85528, (int)34); }
        internal static object ReadSegment84950x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)84950, (int)42); }
        internal static object ReadSegment84292x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)84292, (int)12); }
        internal static object ReadSegment84194x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)84194, (int)48); }
        internal static object ReadSegment83310x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)83310, (int)46); }
        internal static object ReadSegment82832x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)82832, (int)36); }
        internal static object ReadSegment82140x44() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)82140, (int)44); }
        internal static object ReadSegment81696x38() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)81696, (int)38); }
        /// <summary>
        /// Reads [80990, 81030). ReadSegment80902x62 ends at 80964, 26 bytes earlier, so the two
        /// slices do not touch.
        /// </summary>
        internal static object ReadSegment80990x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)80990, (int)40); }
        /// <summary>
        /// Covers [80346, 80386). ReadSegment80444x14 starts 58 bytes after this end.
        /// </summary>
        internal static object ReadSegment80346x40() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)80346, (int)40); }
        internal static object ReadSegment237600x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)237600, (int)46); }
        internal static object ReadSegment79100x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)79100, (int)48); }
        internal static object ReadSegment78612x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)78612, (int)48); }
        internal static object ReadSegment77934x36() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)77934, (int)36); }
        internal static object ReadSegment77384x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)77384, (int)46); }
        internal static object ReadSegment76702x44() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)76702, (int)44); }
        internal static object ReadSegment76160x46() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)76160, (int)46); }
        internal static object ReadSegment75398x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)75398, (int)22); }
        /// <summary>
        /// Same start as ReadSegment75398x22 but 10 bytes longer: [75398, 75430) against [75398,
        /// 75420). Four more same-start pairs further down have the same shape, the longer one
        /// reading 10 bytes past the shorter: 73884 (14 and 24), 71562 (20 and 30), 70390 (22 and
        /// 32) and 69254 (22 and 32).
        /// </summary>
        internal static object ReadSegment75398x32() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)75398, (int)32); }
        internal static object ReadSegment75010x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)75010, (int)22); }
        internal static object ReadSegment74640x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)74640, (int)22); }
        internal static object ReadSegment73884x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)73884, (int)14); }
        internal static object ReadSegment73884x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)73884, (int)24); }
        internal static object ReadSegment73426x18() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)73426, (int)18); }
        internal static object ReadSegment73040x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)73040, (int)14); }
        internal static object ReadSegment72916x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)72916, (int)26); }
        internal static object ReadSegment72652x14() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)72652, (int)14); }
        internal static object ReadSegment72274x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)72274, (int)24); }
        internal static object ReadSegment72108x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)72108, (int)22); }
        internal static object ReadSegment71562x20() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)71562, (int)20); }
        internal static object ReadSegment71562x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)71562, (int)30); }
        /// <summary>
        /// Reads [70980, 70996). The longer ReadSegment70390x32 ends at 70422, so the 70390 pair
        /// and this slice stay apart.
        /// </summary>
        internal static object ReadSegment70980x16() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)70980, (int)16); }
        internal static object ReadSegment70390x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)70390, (int)22); }
        internal static object ReadSegment70390x32() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)70390, (int)32); }
        internal static object ReadSegment69844x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)69844, (int)22); }
        internal static object ReadSegment69254x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)69254, (int)22); }
        internal static object ReadSegment69254x32() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)69254, (int)32); }
        internal static object ReadSegment68150x16() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)68150, (int)16); }
        internal static object ReadSegment67764x48() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)67764, (int)48); }
        internal static object ReadSegment67174x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)67174, (int)22); }
        internal static object ReadSegment66632x26() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)66632, (int)26); }
        internal static object ReadSegment66226x12() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)66226, (int)12); }
        internal static object ReadSegment66000x42() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)66000, (int)42); }
        internal static object ReadSegment65166x22() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)65166, (int)22); }
        internal static object ReadSegment64586x30() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)64586, (int)30); }
        /// <summary>
        /// Reads [54934, 54958), well below the offsets of the methods around it. The offsets below
        /// this point fall back into the 57000 to 64000 range.
        /// </summary>
        internal static object ReadSegment54934x24() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)54934, (int)24); }
        internal static object ReadSegment63832x52() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)63832, (int)52); }
        internal static object ReadSegment62142x34() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)62142, (int)34); }
        /// <summary>
        /// Covers [61788, 61852). ReadSegment62142x34 starts 290 bytes later and
        /// ReadSegment60986x52 ends at 61038, so neither overlaps this range.
        /// </summary>
        internal static object ReadSegment61788x64() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)61788, (int)64); }
        internal static object ReadSegment60986x52() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)60986, (int)52); }
        /// <summary>
        /// Reads [60272, 60342). ReadSegment60790x124 starts 448 bytes after this end, and the
        /// nested ReadSegment60864x18 starts inside that later slice, not this one.
        /// </summary>
        internal static object ReadSegment60272x70() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)60272, (int)70); }
        internal static object ReadSegment59070x62() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)59070, (int)62); }
        internal static object ReadSegment57838x62() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)57838, (int)62); }
        /// <summary>
        /// Covers [57108, 57164), 56 bytes. The 57492 pair and ReadSegment57838x62 all start after
        /// this slice ends, so these nearby slices near 57000 share no bytes with it.
        /// </summary>
        internal static object ReadSegment57108x56() { return ((global::System.Text.Encoding)TextEncoding).GetString((byte[])EncodedData, (int)57108, (int)56); }
    }
}
