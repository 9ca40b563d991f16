/*
 * Builds the word arrays behind the parser's ANTLR token sets, one static method per set. Each
 * long is a 64-bit word of ANTLR's bit-set layout, so token type t is a member when bit t % 64 of
 * word t / 64 is set. Each method takes no arguments and allocates a new array on every call, so
 * callers get independent copies and call order does not matter. Words are placed either at
 * literal positions or at positions named by constants. Loops fill the positions in between, with
 * zero everywhere except set 75, which fills most of its words with -1L.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using antlr;
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Builds a 46-word set, covering token types 0 to 2943 (46 × 64 = 2944 positions). Sets
		/// 70, 71, 72, 73, 89 and 103 share every word with it except possibly the Keyword and
		/// GoBlock words.
		/// </summary>
		private static long[] mk_tokenSet_67_()
		{
			long[] data = new long[46];
			// Value 2 is bit 1 alone, so of types 0–63 only type 1 is a member. Sets that leave
			// word 0 at zero contain no type below 64.
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			// Each named constant is used here as a word position, not as a value. Changing such a
			// constant moves the word and changes which 64 types it describes, and a value at or
			// past the array length makes this assignment throw IndexOutOfRangeException when the
			// set is built.
			data[Keyword] = -1312588185145966592L;
			// A negative literal has bit 63 set in two's complement, so the highest type this word
			// covers is a member.
			data[GoBlock] = -5774380363715427336L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			// New C# arrays already start zeroed, so this loop leaves words 23–45 at zero and
			// nothing from type 1472 (23 × 64) upward belongs to the set.
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Builds a 34-word set covering types 0–2175. Only the Keyword, Statement and UnionAll
		/// words carry bits; the GoBlock word is assigned 0 explicitly and adds no members.
		/// </summary>
		private static long[] mk_tokenSet_68_()
		{
			long[] data = new long[34];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			// long.MinValue has only bit 63 set, so this word adds exactly one type: the highest
			// one the word covers.
			data[Keyword] = long.MinValue;
			data[GoBlock] = 0L;
			data[Statement] = 16777216L;
			// The loops step around the positions assigned by name. Any position reached by
			// neither a loop nor an assignment keeps the zero a new array starts with.
			for (int i = 14; i <= 15; i++)
			{
				data[i] = 0L;
			}
			data[UnionAll] = 167772160L;
			for (int i = 17; i <= 33; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Builds a 44-word set covering types 0–2815, with words 0–10 left at zero so no type
		/// below 704 (11 × 64) is a member. It differs from set 74 only in the Keyword, GoBlock and
		/// UnionAll words.
		/// </summary>
		private static long[] mk_tokenSet_69_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6809301899095834624L;
			data[GoBlock] = -5774380363757370416L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 67 except for the Keyword and GoBlock words.
		/// </summary>
		private static long[] mk_tokenSet_70_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1308084585518596096L;
			data[GoBlock] = -8080223371855377416L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 70 except for the GoBlock word, so the two sets differ only among the
		/// 64 types that word covers.
		/// </summary>
		private static long[] mk_tokenSet_71_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1308084585518596096L;
			data[GoBlock] = -8080223371855379464L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 71 except for the GoBlock word, and it shares that GoBlock word with
		/// set 73.
		/// </summary>
		private static long[] mk_tokenSet_72_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1308084585518596096L;
			data[GoBlock] = -8080223372929121288L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Pairs set 67's Keyword word with set 72's GoBlock word. All other words match both, so
		/// sets 72 and 73 differ only in the Keyword word.
		/// </summary>
		private static long[] mk_tokenSet_73_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1312588185145966592L;
			data[GoBlock] = -8080223372929121288L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 44-word set whose Keyword word is also used by sets 76, 90, 96–99, 102 and 106. Being
		/// positive, that word leaves bit 63 clear, unlike set 69's negative one.
		/// </summary>
		private static long[] mk_tokenSet_74_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -6927301866216733744L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Builds the largest array here: 52 words covering types 0–3327, most of them filled with
		/// all-ones words.
		/// </summary>
		private static long[] mk_tokenSet_75_()
		{
			long[] data = new long[52];
			data[0] = -16L;
			for (int i = 1; i <= 11; i++)
			{
				data[i] = -1L;
			}
			data[GoBlock] = -2L;
			// Words 13–21 are likewise all-ones, so types 832 through 1407 are members.
			for (int i = 13; i <= 21; i++)
			{
				data[i] = -1L;
			}
			data[AliasExpression] = 549755813887L;
			// Words 23–51 are zero, so no type from 1472 upward is a member, even though the array
			// reaches type 3327.
			for (int i = 23; i <= 51; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 74 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_76_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8071216173716323376L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares only its Statement, UnionAll, SelectAll and Assignment words with set 67; the
		/// others, AliasExpression included, are different values. Set 78 matches it in every word
		/// except GoBlock.
		/// </summary>
		private static long[] mk_tokenSet_77_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1168472997070110720L;
			data[GoBlock] = -8080073838139218947L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177529377L;
			data[SelectUnion] = -6872014782465L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458240513L;
			data[Everything] = -576442195763036161L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63544L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 77 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_78_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1168472997070110720L;
			data[GoBlock] = -8080073838139216899L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177529377L;
			data[SelectUnion] = -6872014782465L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458240513L;
			data[Everything] = -576442195763036161L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63544L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A broad set whose UnionAll word is -1L, making all 64 types of that word members. Sets
		/// 93 and 94 are identical to it except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_79_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -309238043649L;
			data[Statement] = -3L;
			data[SelectStatement] = -2251816993562657L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -36867999268865L;
			data[SelectDistinct] = -2305843010287435777L;
			data[Everything] = -279169300827242497L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 4194233L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// No other set here matches it word for word. It shares the Keyword word with set 91 and
		/// the CompoundAssignment word with sets 77, 78, 91, 92, 95, 100, 101 and 105.
		/// </summary>
		private static long[] mk_tokenSet_80_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1162843497535897600L;
			data[GoBlock] = -8080223372929112067L;
			data[Statement] = -134217729L;
			data[SelectStatement] = -20424545177496673L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036854775791L;
			data[SelectAll] = -53085795790850L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -294967219052642305L;
			data[Assignment] = -2265118871553L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 44-word set that differs from set 74 in the Keyword, GoBlock, UnionAll and SelectAll
		/// words. Its GoBlock word equals that of sets 96 and 98.
		/// </summary>
		private static long[] mk_tokenSet_81_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2415055300177428480L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755695L;
			data[SelectAll] = -70363224519714L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse 34-word set in which only the Keyword, GoBlock and UnionAll words are nonzero.
		/// The GoBlock and UnionAll values, 1 and 4, are single bits (bit 0 and bit 2), so each of
		/// those words adds exactly one type.
		/// </summary>
		private static long[] mk_tokenSet_82_()
		{
			long[] data = new long[34];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 145241087982698496L;
			data[GoBlock] = 1L;
			for (int i = 13; i <= 15; i++)
			{
				data[i] = 0L;
			}
			data[UnionAll] = 4L;
			for (int i = 17; i <= 33; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 38-word set covering types 0–2431 in which only the GoBlock, SelectAll and
		/// SelectDistinct words are assigned. No line here assigns the Keyword word, so it stays
		/// zero.
		/// </summary>
		private static long[] mk_tokenSet_83_()
		{
			long[] data = new long[38];
			for (int i = 0; i <= 11; i++)
			{
				data[i] = 0L;
			}
			data[GoBlock] = 8388608L;
			for (int i = 13; i <= 16; i++)
			{
				data[i] = 0L;
			}
			data[SelectAll] = 8796093022208L;
			data[SelectDistinct] = 4128L;
			// The bounds of this loop come from the constants Everything and OrderPart. It runs
			// without error only while both stay below the 38-word length; an OrderPart of 38 or
			// more throws IndexOutOfRangeException.
			for (int i = Everything; i <= OrderPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 85 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_84_()
		{
			long[] data = new long[38];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 900719925474099200L;
			data[GoBlock] = 46137354L;
			data[Statement] = 96757560115200L;
			data[SelectStatement] = 288230376151730176L;
			// The SelectUnion word is assigned zero explicitly, so it adds no members here or in
			// set 85.
			data[SelectUnion] = 0L;
			data[UnionAll] = 171798691840L;
			data[SelectAll] = 85859357459496L;
			data[SelectDistinct] = 8109500L;
			for (int i = Everything; i <= OrderPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its GoBlock value, 46137352, is 2 less than set 84's 46137354. 46137352 mod 4 is 0 and
		/// 46137354 mod 4 is 2, so the two sets differ in one type: bit 1 of that word.
		/// </summary>
		private static long[] mk_tokenSet_85_()
		{
			long[] data = new long[38];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 900719925474099200L;
			data[GoBlock] = 46137352L;
			data[Statement] = 96757560115200L;
			data[SelectStatement] = 288230376151730176L;
			data[SelectUnion] = 0L;
			data[UnionAll] = 171798691840L;
			data[SelectAll] = 85859357459496L;
			data[SelectDistinct] = 8109500L;
			for (int i = Everything; i <= OrderPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 38-word set sharing no word with sets 84 and 85. Its Keyword and SelectAll words are
		/// negative, so bit 63 is set in each.
		/// </summary>
		private static long[] mk_tokenSet_86_()
		{
			long[] data = new long[38];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -7881017872921657344L;
			data[GoBlock] = 5764749912541595650L;
			data[Statement] = 77443629056L;
			data[SelectStatement] = 8814377192480L;
			data[SelectUnion] = 720928127982764032L;
			data[UnionAll] = 2097472L;
			data[SelectAll] = -4610841456058288064L;
			data[SelectDistinct] = 226493251L;
			for (int i = Everything; i <= OrderPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// The sparsest set here: a 28-word array covering types 0–1791 in which only the Statement
		/// word is assigned, so every member comes from that one word.
		/// </summary>
		private static long[] mk_tokenSet_87_()
		{
			long[] data = new long[28];
			for (int i = 0; i <= 12; i++)
			{
				data[i] = 0L;
			}
			data[Statement] = 8866496126124032L;
			for (int i = 14; i <= 27; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 67 except for the Keyword, GoBlock and SelectAll words.
		/// </summary>
		private static long[] mk_tokenSet_88_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1329476683748605952L;
			data[GoBlock] = -8080223098051214344L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232514L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 67 except for the Keyword and GoBlock words. Set 103 shares its Keyword
		/// word and differs from it only in GoBlock.
		/// </summary>
		private static long[] mk_tokenSet_89_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1186487395579592704L;
			data[GoBlock] = -8080223372928597000L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Like set 106, it leaves word 0 at zero, so type 1 is not a member, whereas the other
		/// 46-word sets put 2 there. Its AliasExpression value 32 is a single bit (bit 5), so that
		/// word adds one type.
		/// </summary>
		private static long[] mk_tokenSet_90_()
		{
			long[] data = new long[46];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080073838181162032L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329245217L;
			data[SelectUnion] = -6872014782465L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069295137L;
			data[Everything] = -576442195763036161L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 32L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares its Statement, SelectUnion, UnionAll, SelectAll, Assignment and
		/// CompoundAssignment words with set 100. Its AliasExpression word matches sets 77 and 78.
		/// </summary>
		private static long[] mk_tokenSet_91_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1162843497535897600L;
			data[GoBlock] = -8080020992860558339L;
			data[Statement] = -134217731L;
			data[SelectStatement] = -20424545177529377L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223372036846387199L;
			data[SelectAll] = -37142877188098L;
			data[SelectDistinct] = -2305845211458240513L;
			data[Everything] = -279204491507564545L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63544L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 95 except for the GoBlock word. Both use the same Keyword word as sets
		/// 77 and 78.
		/// </summary>
		private static long[] mk_tokenSet_92_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1168472997070110720L;
			data[GoBlock] = -8080223372929119235L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 79 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_93_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -379031262209L;
			data[Statement] = -3L;
			data[SelectStatement] = -2251816993562657L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -36867999268865L;
			data[SelectDistinct] = -2305843010287435777L;
			data[Everything] = -279169300827242497L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 4194233L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to sets 79 and 93 except for the GoBlock word, so the three sets differ only
		/// among the 64 types that word covers.
		/// </summary>
		private static long[] mk_tokenSet_94_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -9007578286003201L;
			data[Statement] = -3L;
			data[SelectStatement] = -2251816993562657L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -36867999268865L;
			data[SelectDistinct] = -2305843010287435777L;
			data[Everything] = -279169300827242497L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 4194233L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 92 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_95_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1168472997070110720L;
			data[GoBlock] = -8080223372929121283L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 44-word set that differs from set 74 only in the GoBlock and Statement words.
		/// </summary>
		private static long[] mk_tokenSet_96_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -939524115L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 98 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_97_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8079660423017643055L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -20424545177566305L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from set 96 only in the Statement and SelectStatement words, and shares its
		/// GoBlock word with sets 81 and 96.
		/// </summary>
		private static long[] mk_tokenSet_98_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -20424545177566305L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Matches set 74 in every word except GoBlock. Set 102 is identical to it except for that
		/// same word.
		/// </summary>
		private static long[] mk_tokenSet_99_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971063344L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares its Keyword word with set 105 and its Statement, SelectUnion, UnionAll,
		/// SelectAll, Assignment and CompoundAssignment words with set 91.
		/// </summary>
		private static long[] mk_tokenSet_100_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1185361495672750080L;
			data[GoBlock] = -8080223372927507460L;
			data[Statement] = -134217731L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223372036846387199L;
			data[SelectAll] = -37142877188098L;
			data[SelectDistinct] = -2305845209310758913L;
			data[Everything] = -279169307135475713L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A broad set that shares its Statement, SelectUnion, UnionAll and Assignment words with
		/// set 79. The UnionAll word, -1L, makes all 64 types of that word members.
		/// </summary>
		private static long[] mk_tokenSet_101_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -157696355702145024L;
			data[GoBlock] = -9570528239423490L;
			data[Statement] = -3L;
			data[SelectStatement] = -20283807689187425L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -37142877175809L;
			data[SelectDistinct] = -2305845209310691329L;
			data[Everything] = -279169301766766593L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 4194200L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 99 except for the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_102_()
		{
			long[] data = new long[44];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971060272L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = 22; i <= 43; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Identical to set 89 except for the GoBlock word, which it shares with set 105.
		/// </summary>
		private static long[] mk_tokenSet_103_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1186487395579592704L;
			data[GoBlock] = -8080223372929121287L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse 34-word set in which only the Statement, SelectStatement and UnionAll words are
		/// nonzero. The opening loop clears words 0–12 before the named assignments run.
		/// </summary>
		private static long[] mk_tokenSet_104_()
		{
			long[] data = new long[34];
			for (int i = 0; i <= 12; i++)
			{
				data[i] = 0L;
			}
			data[Statement] = 805306368L;
			data[SelectStatement] = 16777216L;
			// Assigned zero explicitly, so the SelectUnion word adds no members.
			data[SelectUnion] = 0L;
			data[UnionAll] = 3221225472L;
			for (int i = 17; i <= 33; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Draws its Keyword word from set 100, GoBlock from set 103, Statement from sets 91 and
		/// 100, and SelectUnion through Assignment from set 67. Only its SelectStatement word
		/// appears in no other set here.
		/// </summary>
		private static long[] mk_tokenSet_105_()
		{
			long[] data = new long[46];
			data[0] = 2L;
			for (int i = 1; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1185361495672750080L;
			data[GoBlock] = -8080223372929121287L;
			data[Statement] = -134217731L;
			data[SelectStatement] = -20283807689206881L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 63512L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A 46-word set that, like set 90, leaves word 0 at zero. It shares set 74's Keyword,
		/// Statement and SelectStatement words, but its UnionAll, SelectAll, Assignment and
		/// AliasExpression words appear in no other set here.
		/// </summary>
		private static long[] mk_tokenSet_106_()
		{
			long[] data = new long[46];
			for (int i = 0; i <= 10; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594473144315L;
			data[SelectAll] = -70363224519729L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			for (int i = 23; i <= 45; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
	}
}
