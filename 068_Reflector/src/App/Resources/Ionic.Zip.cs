/*
 * Decodes fixed slices of one shared byte array into strings: each method casts TextEncoding to
 * Encoding and EncodedData to byte[], then calls Encoding.GetString with a hard-coded start index
 * and byte count. Those two members are the only state here, and they must hold an Encoding and a
 * byte array before any method is called. Methods only read them and write nothing. No result is
 * cached, so each call decodes again and returns the string typed as object, which callers must
 * cast back to string. Many slices overlap or sit end to end, so editing bytes in the array can
 * change more than one result.
 */
using System.Text;
namespace App.Resources
{
  internal sealed partial class StringTable2
  {
    /// <summary>
    /// Reads 18 bytes starting at index 55422, covering 55422 through 55439 and stopping before
    /// 55440. The last two GetString arguments are a start index and a byte count, not two
    /// positions, and this holds for every method below.
    /// </summary>
    internal static object LookupText001()
    {
      // If TextEncoding holds something that is not an Encoding, or EncodedData something that is
      // not a byte array, the cast throws InvalidCastException before any decoding. A null
      // EncodedData reaches GetString, which throws ArgumentNullException. A null TextEncoding
      // casts without error but throws NullReferenceException at the call.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55422, 18);
    }
    /// <summary>
    /// Decodes 14 bytes from 14482. Since 14482 + 14 = 14496, the same end as LookupText230's 30
    /// bytes from 14466, this text comes from the final 14 bytes of that slice, and editing those
    /// bytes changes both results.
    /// </summary>
    internal static object LookupText002()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14482, 14);
    }
    internal static object LookupText003()
    {
      // Reads 18 bytes from 101470, ending at 101488. LookupText005 starts at the same index with
      // 36 bytes, so these 18 bytes are the first half of its slice. Moving either start index
      // alone ends that sharing.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 101470, 18);
    }
    internal static object LookupText004()
    {
      // Covers 152556 up to 152592 (36 bytes). Method numbers do not follow byte order:
      // LookupText001 reads near 55422 while this one reads far higher, so a method's number says
      // nothing about where its text sits in the array.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152556, 36);
    }
    internal static object LookupText005()
    {
      // Same start as LookupText003 but twice the count, so the result decodes 101470 through
      // 101505, and its leading 18 bytes are exactly LookupText003's slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 101470, 36);
    }
    internal static object LookupText006()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 95008, 32);
    }
    internal static object LookupText007()
    {
      // Decodes 32 bytes, 101042 up to 101074. This range is separate from the 101470 block used
      // by LookupText003 and LookupText005.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 101042, 32);
    }
    internal static object LookupText008()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 100764, 14);
    }
    /// <summary>
    /// Every start index and every count in this class is even (100622 and 18 here), so each slice
    /// begins and ends on an even index. An odd value would break the pattern all the methods
    /// share.
    /// </summary>
    internal static object LookupText009()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 100622, 18);
    }
    internal static object LookupText010()
    {
      // Ends at 100242 + 32 = 100274, exactly where LookupText172 begins, so the two slices sit
      // back to back without sharing a byte. Growing this count would pull LookupText172's first
      // bytes into this text.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 100242, 32);
    }
    internal static object LookupText011()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 99808, 34);
    }
    internal static object LookupText012()
    {
      // 36 bytes from 43614 to 43650. LookupText272 starts 80 bytes later, at 43730.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 43614, 36);
    }
    internal static object LookupText013()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 98520, 34);
    }
    internal static object LookupText014()
    {
      // Reads 40 bytes from 98122, ending at 98162, which is well before LookupText013's slice at
      // 98520.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 98122, 40);
    }
    internal static object LookupText015()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28622, 10);
    }
    internal static object LookupText016()
    {
      // 32 bytes from 55696 to 55728. LookupText235 starts 14 bytes later, at 55742.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55696, 32);
    }
    internal static object LookupText017()
    {
      // 50 bytes from 79816, ending at 79866.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 79816, 50);
    }
    internal static object LookupText018()
    {
      // Reads 46 bytes from 77798 to 77844. LookupText019 starts at the same index with 28 bytes,
      // so its text is the first 28 bytes of this one.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77798, 46);
    }
    internal static object LookupText019()
    {
      // A prefix of LookupText018's slice: 77798 + 28 = 77826, which is still short of 77844,
      // where LookupText018 stops.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77798, 28);
    }
    internal static object LookupText020()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 77150, 32);
    }
    internal static object LookupText021()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 74512, 46);
    }
    internal static object LookupText022()
    {
      // 48 bytes from 64294 to 64342. LookupText302, at 64616, lies beyond it.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 64294, 48);
    }
    internal static object LookupText023()
    {
      // 50 bytes from 67838 to 67888. LookupText281 ends at 67432, before this slice starts.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 67838, 50);
    }
    internal static object LookupText024()
    {
      // Covers 59430 to 59478. LookupText077 ends at 59404, leaving a 26-byte gap between the two.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 59430, 48);
    }
    internal static object LookupText025()
    {
      // Ends at 61440 + 54 = 61494, where LookupText298 begins. LookupText298 ends at 61494 + 50 =
      // 61544, where LookupText047 begins. These three slices lie end to end, so changing one
      // count moves its border with a neighbour.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 61440, 54);
    }
    internal static object LookupText026()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 101930, 16);
    }
    internal static object LookupText027()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 102194, 18);
    }
    internal static object LookupText028()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93364, 18);
    }
    internal static object LookupText029()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 142768, 30);
    }
    internal static object LookupText030()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3104, 46);
    }
    internal static object LookupText031()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 102374, 18);
    }
    internal static object LookupText032()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 102744, 28);
    }
    internal static object LookupText033()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 103294, 22);
    }
    internal static object LookupText034()
    {
      // Reads 120 bytes from 104556 to 104676. LookupText040 starts at the same index with 86
      // bytes, so its text is the opening 86 bytes of this one.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104556, 120);
    }
    internal static object LookupText035()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 105450, 18);
    }
    internal static object LookupText036()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 105148, 20);
    }
    internal static object LookupText037()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104944, 20);
    }
    internal static object LookupText038()
    {
      // Only 10 bytes from 2274, ending at 2284. LookupText067 also starts at 2274 but reads 50
      // bytes, so this text is the head of that one.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2274, 10);
    }
    internal static object LookupText039()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 108414, 38);
    }
    internal static object LookupText040()
    {
      // 86 bytes from 104556, ending at 104642. This lies inside LookupText034's range, which runs
      // on for another 34 bytes to 104676.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 104556, 86);
    }
    internal static object LookupText041()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 107038, 42);
    }
    internal static object LookupText042()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 106434, 32);
    }
    internal static object LookupText043()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110314, 22);
    }
    internal static object LookupText044()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 58294, 30);
    }
    internal static object LookupText045()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110018, 24);
    }
    internal static object LookupText046()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34446, 10);
    }
    internal static object LookupText047()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 61544, 30);
    }
    internal static object LookupText048()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 42428, 8);
    }
    internal static object LookupText049()
    {
      // 148 bytes from 112676 to 112824. LookupText292 starts at 113056, past this slice's end.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 112676, 148);
    }
    internal static object LookupText050()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 62074, 34);
    }
    internal static object LookupText051()
    {
      // One of the longest slices: 378 bytes from 118320, ending at 118698.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 118320, 378);
    }
    internal static object LookupText052()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 70118, 26);
    }
    internal static object LookupText053()
    {
      // The largest count in the class: 1498 bytes from 140824 up to 142322. LookupText029 starts
      // later, at 142768, so the two share no bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 140824, 1498);
    }
    internal static object LookupText054()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 120168, 22);
    }
    internal static object LookupText055()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5670, 26);
    }
    internal static object LookupText056()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 119522, 24);
    }
    internal static object LookupText057()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 51970, 20);
    }
    internal static object LookupText058()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93698, 28);
    }
    internal static object LookupText059()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13202, 10);
    }
    internal static object LookupText060()
    {
      // 8 bytes from 1110 to 1118, one of the shortest reads. Only LookupText090 and LookupText254
      // use a smaller count, 4.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1110, 8);
    }
    internal static object LookupText061()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 56890, 18);
    }
    internal static object LookupText062()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145558, 40);
    }
    internal static object LookupText063()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145156, 6);
    }
    internal static object LookupText064()
    {
      // 88 bytes from 144930 to 145018. LookupText063 reads 6 bytes at 145156 and LookupText062
      // reads 40 bytes at 145558, so these three nearby texts occupy separate, non-touching
      // ranges.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 144930, 88);
    }
    internal static object LookupText065()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 143864, 40);
    }
    internal static object LookupText066()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 110122, 46);
    }
    internal static object LookupText067()
    {
      // Starts at 2274 like LookupText038 but reads 50 bytes, to 2324, so LookupText038's 10 bytes
      // are its first 10.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2274, 50);
    }
    internal static object LookupText068()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 147002, 68);
    }
    internal static object LookupText069()
    {
      // 38 bytes from 145884 to 145922.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 145884, 38);
    }
    internal static object LookupText070()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46340, 44);
    }
    internal static object LookupText071()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 153206, 30);
    }
    internal static object LookupText072()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 148360, 42);
    }
    internal static object LookupText073()
    {
      // 142 bytes from 150558 to 150700.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 150558, 142);
    }
    internal static object LookupText074()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 139290, 34);
    }
    internal static object LookupText075()
    {
      // 130 bytes from 152330 to 152460, leaving 96 bytes before LookupText004's slice at 152556.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 152330, 130);
    }
    internal static object LookupText076()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 82512, 34);
    }
    internal static object LookupText077()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 59358, 46);
    }
    internal static object LookupText078()
    {
      // 64 bytes from 154586 to 154650.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 154586, 64);
    }
    internal static object LookupText079()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 72510, 20);
    }
    internal static object LookupText080()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 70506, 26);
    }
    internal static object LookupText081()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 156326, 46);
    }
    internal static object LookupText082()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 156752, 38);
    }
    internal static object LookupText083()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3592, 24);
    }
    internal static object LookupText084()
    {
      // 74 bytes from 158368 to 158442. LookupText085 starts 164 bytes after that, at 158606.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158368, 74);
    }
    internal static object LookupText085()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 158606, 14);
    }
    internal static object LookupText086()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 159026, 38);
    }
    internal static object LookupText087()
    {
      // Reads 8 bytes from 1326. Since 1326 + 8 = 1334, the same end as LookupText088, this text
      // is that slice's last 8 bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1326, 8);
    }
    internal static object LookupText088()
    {
      // 22 bytes from 1312 to 1334, which fully contains LookupText087's range. LookupText210 ends
      // at 1300, 12 bytes before this one starts.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1312, 22);
    }
    internal static object LookupText089()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34592, 14);
    }
    internal static object LookupText090()
    {
      // Only 4 bytes from 5116. Together with LookupText254, this is the smallest count in the
      // class.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5116, 4);
    }
    internal static object LookupText091()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53574, 20);
    }
    internal static object LookupText092()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 159912, 16);
    }
    internal static object LookupText093()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 126908, 18);
    }
    internal static object LookupText094()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 69828, 16);
    }
    internal static object LookupText095()
    {
      // 92 bytes from 161204 to 161296.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 161204, 92);
    }
    internal static object LookupText096()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32026, 14);
    }
    internal static object LookupText097()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 164514, 46);
    }
    internal static object LookupText098()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 177736, 28);
    }
    internal static object LookupText099()
    {
      // 330 bytes from 177184 to 177514. LookupText098 begins at 177736, after this slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 177184, 330);
    }
    internal static object LookupText100()
    {
      // 166 bytes from 172534 to 172700.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 172534, 166);
    }
    internal static object LookupText101()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 170022, 82);
    }
    internal static object LookupText102()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 168848, 64);
    }
    internal static object LookupText103()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 167942, 26);
    }
    internal static object LookupText104()
    {
      // LookupText104 through LookupText107 each read exactly 16 bytes, at 167530, 167156, 166976
      // and 166758, in falling order of index. None of their ranges touch.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 167530, 16);
    }
    internal static object LookupText105()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 167156, 16);
    }
    internal static object LookupText106()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 166976, 16);
    }
    internal static object LookupText107()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 166758, 16);
    }
    internal static object LookupText108()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 177852, 10);
    }
    internal static object LookupText109()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 185678, 42);
    }
    internal static object LookupText110()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 185074, 34);
    }
    internal static object LookupText111()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 184754, 18);
    }
    internal static object LookupText112()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 184472, 14);
    }
    internal static object LookupText113()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 183910, 26);
    }
    internal static object LookupText114()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 183402, 22);
    }
    internal static object LookupText115()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 182938, 18);
    }
    internal static object LookupText116()
    {
      // 98 bytes from 182624 to 182722.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 182624, 98);
    }
    internal static object LookupText117()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 180754, 66);
    }
    internal static object LookupText118()
    {
      // 82 bytes from 82656 to 82738, starting 110 bytes past the end of LookupText076's slice at
      // 82546.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 82656, 82);
    }
    internal static object LookupText119()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 178406, 58);
    }
    internal static object LookupText120()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 186314, 38);
    }
    internal static object LookupText121()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35944, 14);
    }
    internal static object LookupText122()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 186786, 14);
    }
    internal static object LookupText123()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 136886, 12);
    }
    internal static object LookupText124()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137044, 14);
    }
    internal static object LookupText125()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 90660, 14);
    }
    internal static object LookupText126()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18036, 14);
    }
    internal static object LookupText127()
    {
      // 850 bytes from 197254 to 198104, the second largest count after LookupText053's 1498.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 197254, 850);
    }
    internal static object LookupText128()
    {
      // Ends at 105394 + 56 = 105450, where LookupText035 starts, so the two slices meet without
      // overlapping.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 105394, 56);
    }
    internal static object LookupText129()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 105546, 14);
    }
    internal static object LookupText130()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 201434, 94);
    }
    internal static object LookupText131()
    {
      // 122 bytes from 127140 to 127262. LookupText093's 18 bytes at 126908 end at 126926, before
      // this slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 127140, 122);
    }
    internal static object LookupText132()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 206872, 68);
    }
    internal static object LookupText133()
    {
      // 6 bytes at 207928. LookupText134 also reads 6 bytes, but at 113138, so equal counts here
      // say nothing about shared bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 207928, 6);
    }
    internal static object LookupText134()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 113138, 6);
    }
    internal static object LookupText135()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209224, 88);
    }
    internal static object LookupText136()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 215454, 20);
    }
    internal static object LookupText137()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 215262, 34);
    }
    internal static object LookupText138()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214484, 18);
    }
    internal static object LookupText139()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214168, 22);
    }
    internal static object LookupText140()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 214006, 22);
    }
    internal static object LookupText141()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4800, 12);
    }
    internal static object LookupText142()
    {
      // Reads 16 bytes from 165830, ending at 165846. LookupText150 ends there too, having started
      // 6 bytes earlier at 165824, so this text is its last 16 bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 165830, 16);
    }
    internal static object LookupText143()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213408, 16);
    }
    internal static object LookupText144()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 213092, 16);
    }
    internal static object LookupText145()
    {
      // 10 bytes from 211378 to 211388. LookupText153 reads 16 bytes from 211372 to the same end,
      // so these are its final 10.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 211378, 10);
    }
    internal static object LookupText146()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212722, 16);
    }
    internal static object LookupText147()
    {
      // 10 bytes from 164348 to 164358, the tail of LookupText154's 16-byte slice that starts at
      // 164342.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 164348, 10);
    }
    internal static object LookupText148()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212468, 18);
    }
    internal static object LookupText149()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 212274, 22);
    }
    internal static object LookupText150()
    {
      // 22 bytes from 165824 to 165846. Its last 16 bytes are LookupText142's slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 165824, 22);
    }
    internal static object LookupText151()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 211622, 16);
    }
    internal static object LookupText152()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 211454, 12);
    }
    internal static object LookupText153()
    {
      // 16 bytes from 211372 to 211388. LookupText145 decodes the last 10 of them.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 211372, 16);
    }
    internal static object LookupText154()
    {
      // 16 bytes from 164342 to 164358. Its last 10 bytes are LookupText147's slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 164342, 16);
    }
    internal static object LookupText155()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 210610, 12);
    }
    internal static object LookupText156()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209932, 22);
    }
    internal static object LookupText157()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 209562, 16);
    }
    internal static object LookupText158()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 215828, 12);
    }
    internal static object LookupText159()
    {
      // 694 bytes from 226054 to 226748, the third largest count in the class.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 226054, 694);
    }
    internal static object LookupText160()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46702, 18);
    }
    internal static object LookupText161()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 90770, 14);
    }
    internal static object LookupText162()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231564, 14);
    }
    internal static object LookupText163()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 137912, 14);
    }
    internal static object LookupText164()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231246, 22);
    }
    internal static object LookupText165()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231010, 22);
    }
    internal static object LookupText166()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48778, 18);
    }
    internal static object LookupText167()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230886, 24);
    }
    internal static object LookupText168()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230564, 20);
    }
    internal static object LookupText169()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230462, 26);
    }
    internal static object LookupText170()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 230098, 22);
    }
    internal static object LookupText171()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 228658, 24);
    }
    internal static object LookupText172()
    {
      // Starts at 100274, the index where LookupText010's 32 bytes from 100242 stop, and reads 18
      // bytes to 100292.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 100274, 18);
    }
    internal static object LookupText173()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 228362, 26);
    }
    internal static object LookupText174()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 228034, 26);
    }
    internal static object LookupText175()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227616, 26);
    }
    internal static object LookupText176()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 227348, 26);
    }
    internal static object LookupText177()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 180170, 20);
    }
    internal static object LookupText178()
    {
      // 146 bytes from 233892 to 234038.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 233892, 146);
    }
    internal static object LookupText179()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 232246, 40);
    }
    internal static object LookupText180()
    {
      // 38 bytes from 234494 to 234532. LookupText207 begins 148 bytes later, at 234680.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 234494, 38);
    }
    internal static object LookupText181()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54486, 24);
    }
    internal static object LookupText182()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 247382, 44);
    }
    internal static object LookupText183()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 246884, 12);
    }
    internal static object LookupText184()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 155968, 44);
    }
    internal static object LookupText185()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 245174, 36);
    }
    internal static object LookupText186()
    {
      // 64 bytes from 244404 to 244468.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 244404, 64);
    }
    internal static object LookupText187()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 243452, 36);
    }
    internal static object LookupText188()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 242932, 36);
    }
    internal static object LookupText189()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 242418, 40);
    }
    internal static object LookupText190()
    {
      // 6 bytes from 3998 to 4004. LookupText192 and LookupText195 read nearby ranges, 3948 to
      // 3958 and 3828 to 3846, without touching this one.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3998, 6);
    }
    internal static object LookupText191()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 241560, 44);
    }
    internal static object LookupText192()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3948, 10);
    }
    internal static object LookupText193()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240870, 36);
    }
    internal static object LookupText194()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240636, 46);
    }
    internal static object LookupText195()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3828, 18);
    }
    internal static object LookupText196()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 240180, 36);
    }
    internal static object LookupText197()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 239748, 40);
    }
    internal static object LookupText198()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 194288, 42);
    }
    internal static object LookupText199()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 238624, 42);
    }
    internal static object LookupText200()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 238106, 18);
    }
    internal static object LookupText201()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 237834, 44);
    }
    internal static object LookupText202()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 192716, 36);
    }
    internal static object LookupText203()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 236392, 50);
    }
    internal static object LookupText204()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 190970, 20);
    }
    internal static object LookupText205()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235654, 20);
    }
    internal static object LookupText206()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 235348, 54);
    }
    internal static object LookupText207()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 234680, 20);
    }
    internal static object LookupText208()
    {
      // Ends at 248348 + 10 = 248358, the highest end index of any slice here, so EncodedData must
      // hold at least 248358 bytes. A shorter array makes GetString throw
      // ArgumentOutOfRangeException for this method and for any other whose slice runs past the
      // end.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 248348, 10);
    }
    internal static object LookupText209()
    {
      // 28 bytes from 248164 to 248192.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 248164, 28);
    }
    internal static object LookupText210()
    {
      // 30 bytes from 1270 to 1300, 12 bytes short of LookupText088's start at 1312.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1270, 30);
    }
    internal static object LookupText211()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 3446, 24);
    }
    internal static object LookupText212()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 2362, 12);
    }
    internal static object LookupText213()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 1548, 14);
    }
    internal static object LookupText214()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5428, 8);
    }
    internal static object LookupText215()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 5334, 38);
    }
    internal static object LookupText216()
    {
      // Ends at 4770 + 30 = 4800, the start of LookupText141's 12 bytes, so the two slices are
      // back to back.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4770, 30);
    }
    internal static object LookupText217()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 4490, 30);
    }
    internal static object LookupText218()
    {
      // Ends at 46330 + 10 = 46340, where LookupText070's 44 bytes begin.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46330, 10);
    }
    internal static object LookupText219()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 166114, 6);
    }
    internal static object LookupText220()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 162136, 14);
    }
    internal static object LookupText221()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12784, 12);
    }
    internal static object LookupText222()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12714, 12);
    }
    internal static object LookupText223()
    {
      // 18 bytes from 12536 to 12554. LookupText224 reads 12 bytes from 12542 to the same end, so
      // it shares this slice's last 12 bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12536, 18);
    }
    internal static object LookupText224()
    {
      // Starts 6 bytes into LookupText223's range and ends with it at 12554.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12542, 12);
    }
    internal static object LookupText225()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 12180, 36);
    }
    internal static object LookupText226()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36792, 20);
    }
    internal static object LookupText227()
    {
      // 114 bytes from 11108 to 11222.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 11108, 114);
    }
    internal static object LookupText228()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 7184, 24);
    }
    internal static object LookupText229()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 6790, 60);
    }
    internal static object LookupText230()
    {
      // 30 bytes from 14466 to 14496. Its last 14 bytes are the slice LookupText002 decodes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14466, 30);
    }
    internal static object LookupText231()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14046, 14);
    }
    internal static object LookupText232()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13856, 18);
    }
    internal static object LookupText233()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13518, 12);
    }
    internal static object LookupText234()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 13258, 26);
    }
    internal static object LookupText235()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 55742, 20);
    }
    internal static object LookupText236()
    {
      // Ends at 217422 + 74 = 217496, the start of LookupText303, so the two slices meet without
      // sharing bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 217422, 74);
    }
    internal static object LookupText237()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15318, 16);
    }
    internal static object LookupText238()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 14908, 28);
    }
    internal static object LookupText239()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 16984, 24);
    }
    internal static object LookupText240()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19516, 20);
    }
    internal static object LookupText241()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 19442, 10);
    }
    internal static object LookupText242()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18954, 24);
    }
    internal static object LookupText243()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 18388, 22);
    }
    internal static object LookupText244()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17636, 18);
    }
    internal static object LookupText245()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 17364, 36);
    }
    internal static object LookupText246()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 218112, 40);
    }
    internal static object LookupText247()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 20138, 16);
    }
    internal static object LookupText248()
    {
      // 94 bytes from 21914 to 22008. LookupText304's 8 bytes from 21938 lie wholly inside this
      // range.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21914, 94);
    }
    internal static object LookupText249()
    {
      // 212 bytes from 24684 to 24896. LookupText296 starts 126 bytes further on, at 25022.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 24684, 212);
    }
    internal static object LookupText250()
    {
      // 140 bytes from 27106 to 27246.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 27106, 140);
    }
    internal static object LookupText251()
    {
      // Ends at 93332 + 32 = 93364, where LookupText028 starts.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93332, 32);
    }
    internal static object LookupText252()
    {
      // Ends at 93676 + 22 = 93698, where LookupText058 starts.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 93676, 22);
    }
    internal static object LookupText253()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 70786, 16);
    }
    internal static object LookupText254()
    {
      // 4 bytes from 28058 to 28062, tied with LookupText090 for the smallest count.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 28058, 4);
    }
    internal static object LookupText255()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32916, 24);
    }
    internal static object LookupText256()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 187910, 14);
    }
    internal static object LookupText257()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 32396, 18);
    }
    internal static object LookupText258()
    {
      // Starts at 231032, the end of LookupText165's 22 bytes from 231010, and reads 20 bytes to
      // 231052.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 231032, 20);
    }
    internal static object LookupText259()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 66042, 36);
    }
    internal static object LookupText260()
    {
      // 96 bytes from 30506 to 30602.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 30506, 96);
    }
    internal static object LookupText261()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 31756, 34);
    }
    internal static object LookupText262()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37162, 24);
    }
    internal static object LookupText263()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37022, 18);
    }
    internal static object LookupText264()
    {
      // 78 bytes from 42508 to 42586. LookupText048's 8 bytes at 42428 end at 42436, before it.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 42508, 78);
    }
    internal static object LookupText265()
    {
      // 30 bytes from 36552 to 36582. LookupText271 reads its last 16.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36552, 30);
    }
    internal static object LookupText266()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36072, 66);
    }
    internal static object LookupText267()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 35168, 32);
    }
    internal static object LookupText268()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 34764, 54);
    }
    internal static object LookupText269()
    {
      // 204 bytes from 40724 to 40928.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 40724, 204);
    }
    internal static object LookupText270()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 37990, 56);
    }
    internal static object LookupText271()
    {
      // 16 bytes from 36566 to 36582, sharing its end with LookupText265.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 36566, 16);
    }
    internal static object LookupText272()
    {
      // 96 bytes from 43730 to 43826.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 43730, 96);
    }
    internal static object LookupText273()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 49536, 34);
    }
    internal static object LookupText274()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 49258, 36);
    }
    internal static object LookupText275()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 48502, 30);
    }
    internal static object LookupText276()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 47176, 28);
    }
    internal static object LookupText277()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 46198, 56);
    }
    internal static object LookupText278()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 44562, 48);
    }
    internal static object LookupText279()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 50434, 46);
    }
    internal static object LookupText280()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 203952, 42);
    }
    internal static object LookupText281()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 67396, 36);
    }
    internal static object LookupText282()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52776, 40);
    }
    internal static object LookupText283()
    {
      // 102 bytes from 52308 to 52410.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52308, 102);
    }
    internal static object LookupText284()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 15666, 26);
    }
    internal static object LookupText285()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 52976, 14);
    }
    internal static object LookupText286()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53720, 32);
    }
    internal static object LookupText287()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 53396, 26);
    }
    internal static object LookupText288()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 56188, 40);
    }
    internal static object LookupText289()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 54852, 24);
    }
    internal static object LookupText290()
    {
      // 60 bytes from 111878 to 111938. LookupText291 starts at the same index with 34 bytes, so
      // its text is this one's first 34 bytes.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111878, 60);
    }
    internal static object LookupText291()
    {
      // 34 bytes from 111878 to 111912, a prefix of LookupText290's slice.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 111878, 34);
    }
    internal static object LookupText292()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 113056, 42);
    }
    internal static object LookupText293()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 113648, 32);
    }
    internal static object LookupText294()
    {
      // 118 bytes from 59912 to 60030. LookupText295's slice, 59978 to 60016, sits inside it,
      // starting 66 bytes in.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 59912, 118);
    }
    internal static object LookupText295()
    {
      // Starts 66 bytes into LookupText294's slice and stops 14 bytes before that slice ends.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 59978, 38);
    }
    internal static object LookupText296()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 25022, 10);
    }
    internal static object LookupText297()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 60464, 36);
    }
    internal static object LookupText298()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 61494, 50);
    }
    internal static object LookupText299()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 216088, 32);
    }
    internal static object LookupText300()
    {
      // Ends at 62036 + 38 = 62074, the start of LookupText050.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 62036, 38);
    }
    internal static object LookupText301()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 63580, 22);
    }
    internal static object LookupText302()
    {
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 64616, 34);
    }
    internal static object LookupText303()
    {
      // Starts at 217496, where LookupText236 ends, and reads 40 bytes to 217536.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 217496, 40);
    }
    internal static object LookupText304()
    {
      // 8 bytes from 21938 to 21946. This is 24 bytes into LookupText248's range and well before
      // that range ends at 22008.
      return ((Encoding)TextEncoding).GetString((byte[])EncodedData, 21938, 8);
    }
  }
}
