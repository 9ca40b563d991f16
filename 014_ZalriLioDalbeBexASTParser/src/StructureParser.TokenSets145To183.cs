/*
 * Builds the raw word arrays for one range of parser token sets. Each static method allocates a
 * new long array, writes every index in ascending order and returns it. The methods share no state
 * and need no call order. Each long holds 64 bits, so element i covers bit positions 64i to
 * 64i+63, the layout that antlr.collections.impl.BitSet uses. Nonzero words appear only at index 0
 * and at indices 11 through 22. Array lengths run from 30 to 46, so the trailing zero words make
 * an array longer without setting any bit. Many methods share most of their words and differ in
 * one or a few, as noted on each.
 */
using antlr;
using antlr.collections.impl;

namespace ZalriLio.DalbeBex.ASTParser
{
	#pragma warning disable 168
	#pragma warning disable 219

	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Returns 36 words in which only indices 11, 13, 14 and 17 are nonzero. long.MinValue at
		/// index 11 sets just bit 63 of that word, the highest position one word can hold.
		/// </summary>
		private static long[] mk_tokenSet_145_()
		{
			long[] array = new long[36];
			// The loops and the single assignments together write each index from 0 to 35 exactly
			// once. Any change to the array length must move these bounds with it.
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = long.MinValue;
			array[12] = 0L;
			array[13] = 134217728L;
			array[14] = 32L;
			for (int i = 15; i <= 16; i++)
			{
				array[i] = 0L;
			}
			array[17] = 17592186044416L;
			// This bound must stay at the array length minus one. A larger bound makes the write
			// throw IndexOutOfRangeException, and a smaller one leaves the top words at their
			// allocation default.
			for (int i = 18; i <= 35; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds the shortest array here, 30 words. Words 13 and 14 repeat those of
		/// mk_tokenSet_145_, while words 11 and 12 differ.
		/// </summary>
		private static long[] mk_tokenSet_146_()
		{
			long[] array = new long[30];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			// The value is negative because bit 63 of word 11 is set, as C# longs are two's
			// complement.
			array[11] = -9079256848778919936L;
			array[12] = 2048L;
			array[13] = 134217728L;
			array[14] = 32L;
			for (int i = 15; i <= 29; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds 38 words, nonzero at 12 through 16 and at 18. Word 17 is zeroed explicitly
		/// between them, so the set has a gap of one word there.
		/// </summary>
		private static long[] mk_tokenSet_147_()
		{
			long[] array = new long[38];
			for (int i = 0; i <= 11; i++)
			{
				array[i] = 0L;
			}
			array[12] = 1152922606869938176L;
			array[13] = 16777216L;
			array[14] = 1103101952L;
			array[15] = 576742296284823552L;
			array[16] = 320L;
			array[17] = 0L;
			array[18] = 1099511627776L;
			for (int i = 19; i <= 37; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds 36 words, nonzero at 12, 13, 14, 16 and 17. Word 17 equals word 17 of
		/// mk_tokenSet_145_.
		/// </summary>
		private static long[] mk_tokenSet_148_()
		{
			long[] array = new long[36];
			for (int i = 0; i <= 11; i++)
			{
				array[i] = 0L;
			}
			array[12] = 1152921573326323712L;
			array[13] = 33554432L;
			array[14] = 20971520L;
			// Word 15 lies between nonzero words and outside both loops, so it is written singly
			// to keep every index assigned.
			array[15] = 0L;
			array[16] = 4194304L;
			array[17] = 17592186044416L;
			for (int i = 18; i <= 35; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a dense 44-word set over words 11 to 21. It differs from mk_tokenSet_150_ in
		/// words 11, 14, 16 and 18.
		/// </summary>
		private static long[] mk_tokenSet_149_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			// Most of the 44-word sets here have a positive word 11, but this one is negative, so
			// bit 63 of word 11 belongs to this set.
			array[11] = -6809442636584189952L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278017L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755707L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			// 9007199254740991 is 2^53 − 1, so the low 53 bits of word 21 are set and the set ends
			// inside this word. Words 22 to 43 stay zero.
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_152_ only in words 17 and 18, and from mk_tokenSet_155_ only in
		/// words 12 and 18.
		/// </summary>
		private static long[] mk_tokenSet_150_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278049L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -1152923706855603233L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Shares word 11 and words 15 through 21 with mk_tokenSet_161_, while words 12, 13 and 14
		/// differ.
		/// </summary>
		private static long[] mk_tokenSet_151_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223371897322544L;
			array[13] = -96757694332947L;
			array[14] = -20424545177566305L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Matches mk_tokenSet_150_ except in words 17 and 18. Every method builds its own
		/// literals, so changing one set never carries over to a near twin.
		/// </summary>
		private static long[] mk_tokenSet_152_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278049L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70362687648818L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// The first 46-word set in this range, reaching up to word 22. mk_tokenSet_159_ and
		/// mk_tokenSet_160_ differ from it only in word 12.
		/// </summary>
		private static long[] mk_tokenSet_153_()
		{
			long[] array = new long[46];
			// The value 2 sets bit 1 of the first word. Every 46-word set here writes this value,
			// while every shorter set leaves word 0 zero.
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1330602583655448576L;
			array[12] = -8080223372929120264L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_153_ only in words 11 and 12, and from mk_tokenSet_162_ only in
		/// words 11 and 18.
		/// </summary>
		private static long[] mk_tokenSet_154_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121288L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_150_ in words 12 and 18, and from mk_tokenSet_165_ in words 11
		/// and 12.
		/// </summary>
		private static long[] mk_tokenSet_155_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971058224L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278049L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a sparse 44-word set in which only words 19 and 21 are nonzero. Indices 0 to 18
		/// go through one loop, and index 20 is zeroed alone between the two values.
		/// </summary>
		private static long[] mk_tokenSet_156_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 18; i++)
			{
				array[i] = 0L;
			}
			array[19] = 448L;
			array[20] = 0L;
			array[21] = 27021597764222976L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a dense set: word 16 is -1, so all 64 bits of that word are members. It shares
		/// words 13, 15, 16, 17 and 19 to 22 with mk_tokenSet_164_.
		/// </summary>
		private static long[] mk_tokenSet_157_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -13581167626289152L;
			array[12] = -9570528239420418L;
			// -3 is all ones except bit 1, so word 13 keeps 63 of its 64 bits.
			array[13] = -3L;
			array[14] = -20283807689187425L;
			array[15] = -67108865L;
			array[16] = -1L;
			array[17] = -37142877175809L;
			array[18] = -2305843010287435777L;
			array[19] = -279169301766766593L;
			array[20] = -1576961L;
			array[21] = -9187343239835811841L;
			array[22] = 4194200L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_153_ in words 11, 12 and 18.
		/// </summary>
		private static long[] mk_tokenSet_158_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1185361495672750080L;
			array[12] = -8080223372929117192L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305843012434987009L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_153_ and from mk_tokenSet_160_ only in word 12.
		/// </summary>
		private static long[] mk_tokenSet_159_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1330602583655448576L;
			array[12] = -8080223371854846984L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Shares every word except word 12 with mk_tokenSet_153_.
		/// </summary>
		private static long[] mk_tokenSet_160_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1330602583655448576L;
			array[12] = -8080223372928588808L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_163_ only in word 14.
		/// </summary>
		private static long[] mk_tokenSet_161_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329273889L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_154_ only in words 11 and 18.
		/// </summary>
		private static long[] mk_tokenSet_162_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1186487395579592704L;
			array[12] = -8080223372929121288L;
			array[13] = -134217747L;
			array[14] = -20424545177562209L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845209310758913L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Identical to mk_tokenSet_161_ except for the value of word 14.
		/// </summary>
		private static long[] mk_tokenSet_163_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329273953L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Dense like mk_tokenSet_157_; it differs from it in words 11, 12, 14 and 18.
		/// </summary>
		private static long[] mk_tokenSet_164_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -157696355702145024L;
			array[12] = -9570528239424514L;
			array[13] = -3L;
			array[14] = -20283807689187361L;
			array[15] = -67108865L;
			array[16] = -1L;
			array[17] = -37142877175809L;
			array[18] = -2305845209310691329L;
			array[19] = -279169301766766593L;
			array[20] = -1576961L;
			array[21] = -9187343239835811841L;
			array[22] = 4194200L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Same as mk_tokenSet_155_ apart from words 11 and 12.
		/// </summary>
		private static long[] mk_tokenSet_165_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2558044588346441728L;
			// This value is odd, so bit 0 of word 12 is set, unlike the even word 12 of
			// mk_tokenSet_155_.
			array[12] = -8080223372971058223L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278049L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_167_ only in word 17, and from mk_tokenSet_174_ only in word
		/// 19.
		/// </summary>
		private static long[] mk_tokenSet_166_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			// 63513 is one more than the 63512 used by mk_tokenSet_153_, so bit 0 of word 22 is
			// the only addition at this index.
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Same as mk_tokenSet_166_ except in word 17, which here takes the value used by
		/// mk_tokenSet_153_.
		/// </summary>
		private static long[] mk_tokenSet_167_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a 44-word set with a negative word 11. It shares words 14 and 21 with
		/// mk_tokenSet_179_ and differs from it in the remaining nonzero words.
		/// </summary>
		private static long[] mk_tokenSet_168_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -6806064936863662080L;
			array[12] = -8080223372969974828L;
			array[13] = -79165776723971L;
			array[14] = -308654921329278049L;
			array[15] = -67108865L;
			array[16] = 9223371594464755711L;
			array[17] = -52771038475298L;
			array[18] = -2305845211462450209L;
			array[19] = -279204487212597249L;
			array[20] = -1839105L;
			array[21] = 36028797018963967L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_170_ only in word 12.
		/// </summary>
		private static long[] mk_tokenSet_169_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8079660422975697927L;
			// -19 is all ones except bits 1 and 4, since 19 − 1 = 18 = 10010 in binary.
			array[13] = -19L;
			array[14] = -20406952991452257L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -4602678819172646913L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_171_ only in word 13, where -19 replaces -134217747.
		/// </summary>
		private static long[] mk_tokenSet_170_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8079660422975699975L;
			array[13] = -19L;
			array[14] = -20406952991452257L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -4602678819172646913L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_172_ only in word 12.
		/// </summary>
		private static long[] mk_tokenSet_171_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8079660422975699975L;
			array[13] = -134217747L;
			array[14] = -20406952991452257L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -4602678819172646913L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_173_ only in word 14.
		/// </summary>
		private static long[] mk_tokenSet_172_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20406952991452257L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -4602678819172646913L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_174_ only in word 21.
		/// </summary>
		private static long[] mk_tokenSet_173_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -4602678819172646913L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_176_ only in word 11.
		/// </summary>
		private static long[] mk_tokenSet_174_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1326098984028078080L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// One of the densest sets here: words 13 and 16 are -1, so every bit in them is set. It
		/// differs from mk_tokenSet_178_ only in words 12 and 22.
		/// </summary>
		private static long[] mk_tokenSet_175_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -9077567998918656L;
			array[12] = -9007302334353409L;
			array[13] = -1L;
			array[14] = -17179869185L;
			array[15] = -67108865L;
			array[16] = -1L;
			array[17] = -35184372088833L;
			array[18] = -2305843010287435777L;
			array[19] = -422212465098753L;
			// -4097 is all ones except bit 12, because 4096 is 2^12.
			array[20] = -4097L;
			array[21] = -4035225266123964417L;
			array[22] = 4194299L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_177_ in words 17, 19 and 22.
		/// </summary>
		private static long[] mk_tokenSet_176_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1181983795952222208L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325586L;
			array[18] = -2305845211458242561L;
			array[19] = -576442194823774209L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Shares words 11 through 16, 18, 20 and 21 with mk_tokenSet_176_; word 22 is 63512, not
		/// 63513.
		/// </summary>
		private static long[] mk_tokenSet_177_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1181983795952222208L;
			array[12] = -8080223372929121287L;
			array[13] = -134217747L;
			array[14] = -20424545177496673L;
			array[15] = -24464200826881L;
			array[16] = 9223372036846387179L;
			array[17] = -54735063232530L;
			array[18] = -2305845211458242561L;
			array[19] = -576442195763298305L;
			array[20] = -3364630499329L;
			array[21] = -9214364837600034817L;
			array[22] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_175_ only in words 12 and 22.
		/// </summary>
		private static long[] mk_tokenSet_178_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -9077567998918656L;
			array[12] = -9007577212260353L;
			array[13] = -1L;
			array[14] = -17179869185L;
			array[15] = -67108865L;
			array[16] = -1L;
			array[17] = -35184372088833L;
			array[18] = -2305843010287435777L;
			array[19] = -422212465098753L;
			array[20] = -4097L;
			array[21] = -4035225266123964417L;
			array[22] = 4194235L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Differs from mk_tokenSet_182_ in words 11 and 14.
		/// </summary>
		private static long[] mk_tokenSet_179_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2413929400270585856L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308654921329278049L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			// 36028797018963967 is 2^55 − 1, so the low 55 bits of word 21 are set, where most
			// 44-word sets here use 2^53 − 1.
			array[21] = 36028797018963967L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a sparse 40-word set whose only nonzero words are 13, 17 and 19. Indices 14 to 16
		/// share one zero loop, and index 18 is zeroed alone.
		/// </summary>
		private static long[] mk_tokenSet_180_()
		{
			long[] array = new long[40];
			for (int i = 0; i <= 12; i++)
			{
				array[i] = 0L;
			}
			array[13] = 2L;
			for (int i = 14; i <= 16; i++)
			{
				array[i] = 0L;
			}
			array[17] = 16L;
			array[18] = 0L;
			array[19] = 281474976710656000L;
			for (int i = 20; i <= 39; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Builds a dense set that shares the 63513 in word 22 with mk_tokenSet_166_. Word 13 is
		/// -1, so every bit of that word is present.
		/// </summary>
		private static long[] mk_tokenSet_181_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1162843497535897600L;
			array[12] = -8079660421900080131L;
			array[13] = -1L;
			array[14] = -20266215503096929L;
			array[15] = -67108865L;
			array[16] = 9223372036846387199L;
			array[17] = -36867999281153L;
			array[18] = -2305845209310758913L;
			array[19] = -8953324258754561L;
			array[20] = -1048577L;
			array[21] = -4575657221408423937L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Matches mk_tokenSet_179_ except in words 11 and 14, including the 2^55 − 1 in word 21.
		/// </summary>
		private static long[] mk_tokenSet_182_()
		{
			long[] array = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = 2431943798780067840L;
			array[12] = -8080223372971064368L;
			array[13] = -96757962768403L;
			array[14] = -308514183840922721L;
			array[15] = -24464200826881L;
			array[16] = 9223371594464755691L;
			array[17] = -70363224519730L;
			array[18] = -3458766716069297185L;
			array[19] = -576442195763298305L;
			array[20] = -3364630761473L;
			array[21] = 36028797018963967L;
			for (int i = 22; i <= 43; i++)
			{
				array[i] = 0L;
			}
			return array;
		}

		/// <summary>
		/// Shares words 11, 16, 20 and 22 with mk_tokenSet_176_ and differs from it in every other
		/// word from 12 to 21.
		/// </summary>
		private static long[] mk_tokenSet_183_()
		{
			long[] array = new long[46];
			array[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				array[i] = 0L;
			}
			array[11] = -1181983795952222208L;
			array[12] = -8079660422975665159L;
			array[13] = -19L;
			array[14] = -17179929697L;
			array[15] = -17867131060225L;
			array[16] = 9223372036846387179L;
			array[17] = -54460185325585L;
			array[18] = -2305843012434987009L;
			array[19] = -576442186233839617L;
			array[20] = -3364630499329L;
			array[21] = -4035225266123964417L;
			array[22] = 63513L;
			for (int i = 23; i <= 45; i++)
			{
				array[i] = 0L;
			}
			// Returns the newly allocated array, so each call yields its own copy, and a caller
			// that alters it does not change what later calls return.
			return array;
		}
	}

	#pragma warning restore 168
	#pragma warning restore 219
}
