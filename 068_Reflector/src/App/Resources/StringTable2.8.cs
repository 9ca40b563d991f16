/*
 * Turns fixed slices of one shared byte array into strings. Each parameterless method passes the
 * class-level values TextEncoding and EncodedData, cast to Encoding and byte[], to
 * Encoding.GetString together with its own hard-coded byte offset and byte count. No method keeps
 * state or caches its result, so every call decodes again and the methods can be called in any
 * order. All of them rely on the same two values: if either holds another type the cast throws
 * InvalidCastException, and if the array is too short for a slice GetString throws
 * ArgumentOutOfRangeException. Slices may overlap, share a start or an end, or sit back to back.
 */
using System.Text;

namespace App.Resources
{
    internal sealed partial class StringTable2
    {
        /// <summary>
        /// Decodes the 30 bytes at positions 195184 through 195213 of EncodedData. The two numbers
        /// are a byte offset and a byte count, not character positions, so the length of the
        /// returned string depends on TextEncoding.
        /// </summary>
        internal static string GetString001() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195184, 30); }
        /// <summary>
        /// Offsets don't follow method order: this slice starts at 44650, far below the 195184 just
        /// above it, so a slice is found by its numbers and not by its place in the list.
        /// </summary>
        internal static string GetString002() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44650, 66); }
        /// <summary>
        /// Covers bytes 44732 to 44751. GetString007 starts at the same byte, so rewriting this
        /// region of EncodedData changes both results.
        /// </summary>
        internal static string GetString003() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44732, 20); }
        internal static string GetString004() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46404, 56); }
        internal static string GetString005() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46078, 10); }
        /// <summary>
        /// Starts at 44764, 12 bytes past the end of GetString003 (44732 + 20 = 44752), so neither
        /// of the two methods reads the bytes between them.
        /// </summary>
        internal static string GetString006() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44764, 20); }
        /// <summary>
        /// Reads just the first 6 of the 20 bytes that GetString003 reads (44732 + 6 = 44738), so
        /// the two ranges overlap fully at the front.
        /// </summary>
        internal static string GetString007() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44732, 6); }
        internal static string GetString008() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48532, 26); }
        internal static string GetString009() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 47444, 28); }
        /// <summary>
        /// GetString008 ends at 48532 + 26 = 48558, which is the first byte of this range, so the
        /// two slices sit back to back with no overlap.
        /// </summary>
        internal static string GetString010() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48558, 24); }
        internal static string GetString011() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 49214, 44); }
        internal static string GetString012() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 196580, 36); }
        internal static string GetString013() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 194330, 66); }
        internal static string GetString014() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 198104, 34); }
        internal static string GetString015() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 23704, 32); }
        internal static string GetString016() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33674, 44); }
        internal static string GetString017() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 194236, 52); }
        internal static string GetString018() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195542, 16); }
        internal static string GetString019() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1930, 8); }
        internal static string GetString020() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 91352, 14); }
        internal static string GetString021() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4686, 20); }
        internal static string GetString022() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201022, 12); }
        internal static string GetString023() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 195804, 48); }
        /// <summary>
        /// At 336 bytes this is one of the longest slices. It ends at 200686 + 336 = 201022, where
        /// GetString022 begins, so the two ranges touch without overlapping.
        /// </summary>
        internal static string GetString024() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 200686, 336); }
        internal static string GetString025() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201300, 14); }
        internal static string GetString026() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 205680, 18); }
        internal static string GetString027() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 117238, 14); }
        internal static string GetString028() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223962, 32); }
        /// <summary>
        /// Ends at 212156 + 54 = 212210. GetString077 reads the last 16 of these bytes (212194 + 16
        /// = 212210), so the two ranges share their end.
        /// </summary>
        internal static string GetString029() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212156, 54); }
        /// <summary>
        /// Ends at 208616 + 54 = 208670, which is also the end of GetString078 (208654 + 16), so
        /// that method's range lies inside this one.
        /// </summary>
        internal static string GetString030() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 208616, 54); }
        /// <summary>
        /// Ends at 210644 + 76 = 210720, the same end as GetString079 (210682 + 38), so the final
        /// 38 bytes here are that method's whole range.
        /// </summary>
        internal static string GetString031() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 210644, 76); }
        internal static string GetString032() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209086, 66); }
        internal static string GetString033() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 208108, 62); }
        internal static string GetString034() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 207254, 62); }
        internal static string GetString035() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 208858, 88); }
        /// <summary>
        /// The widest slice, 486 bytes from 58384 to 58869. Like every call here, it throws
        /// ArgumentOutOfRangeException if EncodedData is shorter than offset plus count.
        /// </summary>
        internal static string GetString036() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 58384, 486); }
        internal static string GetString037() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50480, 76); }
        internal static string GetString038() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212560, 34); }
        internal static string GetString039() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212232, 42); }
        internal static string GetString040() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 216446, 48); }
        internal static string GetString041() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 215732, 74); }
        internal static string GetString042() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230546, 6); }
        internal static string GetString043() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32592, 14); }
        /// <summary>
        /// Ends at 213000 + 38 = 213038, the same end as GetString074 (213018 + 20), so the two
        /// ranges overlap in their last 20 bytes.
        /// </summary>
        internal static string GetString044() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213000, 38); }
        internal static string GetString045() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 218308, 12); }
        /// <summary>
        /// One of three 4-byte slices in the table; the other two are GetString123 and
        /// GetString135.
        /// </summary>
        internal static string GetString046() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12652, 4); }
        internal static string GetString047() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 219200, 42); }
        internal static string GetString048() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 67774, 14); }
        /// <summary>
        /// Ends at 216428 + 18 = 216446, the first byte of GetString040, so these two are another
        /// back-to-back pair.
        /// </summary>
        internal static string GetString049() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 216428, 18); }
        internal static string GetString050() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 219808, 54); }
        internal static string GetString051() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 29918, 14); }
        internal static string GetString052() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232850, 8); }
        internal static string GetString053() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33444, 8); }
        internal static string GetString054() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 229170, 48); }
        /// <summary>
        /// Shares its start of 25600 with GetString083, which reads 22 bytes instead of 20, so this
        /// range is that one without its last two bytes.
        /// </summary>
        internal static string GetString055() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25600, 20); }
        internal static string GetString056() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26032, 12); }
        internal static string GetString057() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 26064, 16); }
        internal static string GetString058() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32258, 20); }
        internal static string GetString059() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 229712, 16); }
        internal static string GetString060() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2776, 8); }
        internal static string GetString061() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 229406, 32); }
        internal static string GetString062() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 225210, 28); }
        internal static string GetString063() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6704, 8); }
        /// <summary>
        /// GetString064 and GetString065 both start at 227222 and differ only in count, 26 against
        /// 24.
        /// </summary>
        internal static string GetString064() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227222, 26); }
        internal static string GetString065() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227222, 24); }
        internal static string GetString066() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227374, 34); }
        internal static string GetString067() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 226838, 20); }
        internal static string GetString068() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 222732, 18); }
        internal static string GetString069() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 225532, 24); }
        internal static string GetString070() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223664, 22); }
        internal static string GetString071() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 224872, 16); }
        /// <summary>
        /// Starts at 224606, just where GetString073's 22 bytes from 224584 end.
        /// </summary>
        internal static string GetString072() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 224606, 6); }
        internal static string GetString073() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 224584, 22); }
        internal static string GetString074() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213018, 20); }
        internal static string GetString075() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 221558, 26); }
        internal static string GetString076() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 223080, 32); }
        internal static string GetString077() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212194, 16); }
        internal static string GetString078() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 208654, 16); }
        internal static string GetString079() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 210682, 38); }
        internal static string GetString080() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 221314, 20); }
        /// <summary>
        /// Has the same start as GetString082. This slice reads 18 bytes and that one reads 16, so
        /// bytes 221140 and 221141 appear only here.
        /// </summary>
        internal static string GetString081() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 221124, 18); }
        internal static string GetString082() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 221124, 16); }
        internal static string GetString083() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25600, 22); }
        internal static string GetString084() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 220674, 16); }
        internal static string GetString085() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231066, 18); }
        internal static string GetString086() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 229876, 86); }
        internal static string GetString087() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230008, 12); }
        internal static string GetString088() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 112150, 12); }
        internal static string GetString089() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232398, 6); }
        /// <summary>
        /// Begins at 236230, where GetString099's 60 bytes from 236170 end.
        /// </summary>
        internal static string GetString090() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236230, 28); }
        internal static string GetString091() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232896, 30); }
        /// <summary>
        /// Reads 106 bytes from 235416. GetString093 covers the 14 bytes just before it (235402 +
        /// 14 = 235416), so the two ranges are adjacent.
        /// </summary>
        internal static string GetString092() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235416, 106); }
        internal static string GetString093() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235402, 14); }
        internal static string GetString094() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235060, 10); }
        internal static string GetString095() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 51436, 72); }
        internal static string GetString096() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 65808, 134); }
        /// <summary>
        /// At 302 bytes, from 63236 to 63537, this is one of the four slices longer than 300 bytes.
        /// </summary>
        internal static string GetString097() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 63236, 302); }
        internal static string GetString098() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 59274, 20); }
        internal static string GetString099() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236170, 60); }
        internal static string GetString100() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 238746, 18); }
        internal static string GetString101() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 66398, 12); }
        internal static string GetString102() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 68358, 20); }
        internal static string GetString103() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240906, 118); }
        internal static string GetString104() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 243566, 120); }
        internal static string GetString105() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 245238, 104); }
        internal static string GetString106() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20622, 60); }
        /// <summary>
        /// The second-longest slice: 390 bytes, from 19030 through 19419.
        /// </summary>
        internal static string GetString107() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19030, 390); }
        internal static string GetString108() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13020, 136); }
        /// <summary>
        /// Spans 7316 to 7481 and contains all of GetString122's range, which starts 46 bytes in
        /// (7362 − 7316) and ends at 7375.
        /// </summary>
        internal static string GetString109() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7316, 166); }
        internal static string GetString110() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4482, 8); }
        internal static string GetString111() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2532, 26); }
        internal static string GetString112() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2344, 10); }
        internal static string GetString113() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3846, 38); }
        internal static string GetString114() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3268, 20); }
        internal static string GetString115() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2914, 190); }
        /// <summary>
        /// Ends at 248110 + 54 = 248164, the furthest end of any slice here, so EncodedData needs
        /// at least 248164 bytes for every method to succeed.
        /// </summary>
        internal static string GetString116() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 248110, 54); }
        internal static string GetString117() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 246612, 118); }
        internal static string GetString118() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11644, 18); }
        internal static string GetString119() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 23460, 48); }
        internal static string GetString120() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27264, 22); }
        internal static string GetString121() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24176, 16); }
        internal static string GetString122() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7362, 14); }
        /// <summary>
        /// GetString124 ends at 24234 + 30 = 24264, and this 4-byte slice begins exactly there.
        /// </summary>
        internal static string GetString123() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24264, 4); }
        internal static string GetString124() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24234, 30); }
        /// <summary>
        /// GetString125 spans 27612 to 27623 and GetString126 spans 27616 to 27623, so both end on
        /// the same byte and the shorter range lies inside the longer one.
        /// </summary>
        internal static string GetString125() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27612, 12); }
        internal static string GetString126() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27616, 8); }
        internal static string GetString127() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28194, 20); }
        /// <summary>
        /// These are the lowest offsets and smallest counts in the table: 2 bytes at offset 18 here
        /// and 2 bytes at offset 70 next.
        /// </summary>
        internal static string GetString128() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18, 2); }
        internal static string GetString129() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 70, 2); }
        internal static string GetString130() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32104, 86); }
        internal static string GetString131() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30602, 110); }
        internal static string GetString132() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 33152, 42); }
        internal static string GetString133() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34018, 46); }
        internal static string GetString134() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34616, 40); }
        internal static string GetString135() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 43250, 4); }
        /// <summary>
        /// GetString136 through GetString140 each read 56 bytes, at offsets falling from 42922 to
        /// 38810, and none of the five ranges overlap.
        /// </summary>
        internal static string GetString136() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 42922, 56); }
        internal static string GetString137() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 42334, 56); }
        internal static string GetString138() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 40928, 56); }
        internal static string GetString139() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 39848, 56); }
        internal static string GetString140() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 38810, 56); }
        internal static string GetString141() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 38200, 44); }
        internal static string GetString142() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37186, 40); }
        internal static string GetString143() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36978, 44); }
        internal static string GetString144() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36216, 56); }
        /// <summary>
        /// Every offset and count in this class is even, including this last pair (35596, 54), so
        /// each slice starts and ends on a two-byte boundary.
        /// </summary>
        internal static string GetString145() { return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35596, 54); }
    }
}
