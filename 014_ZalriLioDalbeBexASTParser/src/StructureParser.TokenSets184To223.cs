/*
 * Builds the word arrays behind token sets 184 through 223 of the LL(k) parser. Each static method
 * returns a fresh long[] and shares no state with the others. Each long holds 64 membership bits
 * in the layout of antlr's BitSet: bit j of word i stands for token type 64*i + j, so bit 5 of
 * word 2 means type 133. A method sizes the array with a named constant, zeroes the words that
 * hold no members, then writes the words that do. The word indices are the class's named
 * constants, so changing any of their values moves words in every array here.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using TokenBuffer = antlr.TokenBuffer;
	using TokenStreamException = antlr.TokenStreamException;
	using TokenStreamIOException = antlr.TokenStreamIOException;
	using ANTLRException = antlr.ANTLRException;
	using LLkParser = antlr.LLkParser;
	using Token = antlr.Token;
	using TokenStream = antlr.TokenStream;
	using RecognitionException = antlr.RecognitionException;
	using NoViableAltException = antlr.NoViableAltException;
	using MismatchedTokenException = antlr.MismatchedTokenException;
	using SemanticException = antlr.SemanticException;
	using ParserSharedInputState = antlr.ParserSharedInputState;
	using BitSet = antlr.collections.impl.BitSet;
	using AST = antlr.collections.AST;
	using ASTPair = antlr.ASTPair;
	using ASTFactory = antlr.ASTFactory;
	using ASTArray = antlr.collections.impl.ASTArray;
	internal	partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Spans ComputeExpressions words, and only the words from Keyword through
		/// CompoundAssignment carry bits. The ranges below and above them stay empty. A value of
		/// -1L in any word would mean all 64 of its token types.
		/// </summary>
		private static long[] mk_tokenSet_184_()
		{
			// The length must exceed every index written below, including ComputeFunctions in the
			// last loop, or the method throws IndexOutOfRangeException before any set exists.
			long[] data = new long[ComputeExpressions];
			// New C# arrays start at zero, so any index that appears in no loop and no assignment
			// also reads as empty.
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308514183840922721L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			// 36028797018963967L is 2^55 - 1, so this word holds its bits 0 through 54 and nothing
			// above.
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Sized by ForOptions rather than ComputeExpressions. Unlike the ComputeExpressions sets,
		/// it writes members into the AliasExpression word, and it zeroes only AliasTable through
		/// ForWhat.
		/// </summary>
		private static long[] mk_tokenSet_185_()
		{
			long[] data = new long[ForOptions];
			// 2L sets only bit 1 of word 0, so token type 1 is a member. That is why the zeroing
			// loop that follows starts at 1 instead of 0.
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1181983795952222208L;
			data[GoBlock] = -8079660422975665159L;
			// -19L is the complement of 18, so every bit of this word is set except bits 1 and 4.
			data[Statement] = -19L;
			data[SelectStatement] = -140754668285025L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54460185325585L;
			data[SelectDistinct] = -2305843012434987009L;
			data[Everything] = -576442186233839617L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -4062246863888187393L;
			data[AliasExpression] = 63513L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Matches mk_tokenSet_209_ in every word except GoBlock, so the two methods must be edited
		/// separately even though they look alike.
		/// </summary>
		private static long[] mk_tokenSet_186_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -9007302334353409L;
			// -1L sets all 64 bits, so every token type in the Statement word belongs to the set.
			// UnionAll and CompoundAssignment below do the same.
			data[Statement] = -1L;
			data[SelectStatement] = -17179869185L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -35184372088833L;
			data[SelectDistinct] = -1073741825L;
			data[Everything] = -422212465098753L;
			// -4097L is the complement of 4096, so this word holds every type except its bit 12.
			data[Assignment] = -4097L;
			data[CompoundAssignment] = -1L;
			data[AliasExpression] = 4194299L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares every word with mk_tokenSet_188_ except Everything, where the two values differ
		/// by 2^32. Editing one does not update the other.
		/// </summary>
		private static long[] mk_tokenSet_187_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -3364630761473L;
			// 9007199254740991L is 2^53 - 1, so this word keeps its bits 0 through 52, two fewer
			// than the 2^55 - 1 that mk_tokenSet_184_ uses here.
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Same words as mk_tokenSet_187_ apart from Everything, which here is the larger of the
		/// two values.
		/// </summary>
		private static long[] mk_tokenSet_188_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442062619049985L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Matches mk_tokenSet_191_ in every word except SelectAll, where -52771038475314L replaces
		/// -70363224519730L.
		/// </summary>
		private static long[] mk_tokenSet_189_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Follows the ForOptions pattern of mk_tokenSet_185_: bit 1 of word 0, empty words 1
		/// through VariableList, members from Keyword through AliasExpression, and nothing from
		/// AliasTable through ForWhat.
		/// </summary>
		private static long[] mk_tokenSet_190_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888165871619L;
			// -17L is the complement of 16, so only bit 4 of the Statement word is left out.
			data[Statement] = -17L;
			data[SelectStatement] = -17179888641L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036854775803L;
			data[SelectAll] = -35184372101121L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -288687774062641153L;
			data[Assignment] = -1165605666817L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Matches mk_tokenSet_192_ in every word except Assignment.
		/// </summary>
		private static long[] mk_tokenSet_191_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its Assignment word -3364630761473L is the one mk_tokenSet_191_ replaces with
		/// -1165607505921L. All other words are the same.
		/// </summary>
		private static long[] mk_tokenSet_192_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Equal to mk_tokenSet_197_ except bit 0 of the GoBlock word. -8080223372969974827L is
		/// odd, so bit 0 is set here, while the even -8080223372969974828L there leaves it clear.
		/// </summary>
		private static long[] mk_tokenSet_193_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974827L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329276001L;
			// -67108865L is the complement of 2^26, so every type in this word is in the set
			// except bit 26.
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -279204486138855425L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// ForOptions set like mk_tokenSet_190_, with different UnionAll, Everything and Assignment
		/// words and everything else the same.
		/// </summary>
		private static long[] mk_tokenSet_194_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888165871619L;
			data[Statement] = -17L;
			data[SelectStatement] = -17179888641L;
			data[SelectUnion] = -274945015809L;
			// 9223372036854775787L is long.MaxValue - 20, so bit 63 and bits 2 and 4 are clear and
			// all other bits are set.
			data[UnionAll] = 9223372036854775787L;
			data[SelectAll] = -35184372101121L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -288687894321725441L;
			data[Assignment] = -3364628922369L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Fills whole runs with -1L, and shares its Keyword, GoBlock, SelectAll, SelectDistinct
		/// and AliasExpression words with mk_tokenSet_209_.
		/// </summary>
		private static long[] mk_tokenSet_195_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -34360135681L;
			// Which words this run fills depends on the order of the constants from Statement
			// through UnionAll, so reordering them changes the set.
			for (int i = Statement; i <= UnionAll; i++)
			{
				data[i] = -1L;
			}
			data[SelectAll] = -35184372088833L;
			data[SelectDistinct] = -1073741825L;
			data[Everything] = -140737488388097L;
			for (int i = Assignment; i <= CompoundAssignment; i++)
			{
				data[i] = -1L;
			}
			// 4194299L is 2^22 - 5, leaving bits 0, 1 and 3 through 21 set and bit 2 clear.
			data[AliasExpression] = 4194299L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse set sized by ComputeBy. It holds bit 44 of Statement, bits 41 and 42 of
		/// SelectUnion and bit 16 of Assignment, and nothing else.
		/// </summary>
		private static long[] mk_tokenSet_196_()
		{
			long[] data = new long[ComputeBy];
			for (var i = 0; i <= GoBlock; i++)
			{
				data[i] = 0L;
			}
			data[Statement] = 17592186044416L;
			// No loop covers this index, so it is written explicitly; zero adds no members.
			data[SelectStatement] = 0L;
			data[SelectUnion] = 6597069766656L;
			for (int i = UnionAll; i <= Everything; i++)
			{
				data[i] = 0L;
			}
			data[Assignment] = 65536L;
			for (int i = CompoundAssignment; i <= OptionPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_198_ only in the UnionAll word, and from mk_tokenSet_193_ only
		/// in bit 0 of GoBlock.
		/// </summary>
		private static long[] mk_tokenSet_197_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329276001L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -279204486138855425L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		private static long[] mk_tokenSet_198_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329276001L;
			data[SelectUnion] = -67108865L;
			// This value is negative, so it sets bit 63 of UnionAll. The positive
			// 9223371594464755711L in mk_tokenSet_197_ leaves that bit clear.
			data[UnionAll] = -442390020097L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -279204486138855425L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Statement here is -79165776723969L, which is 2 above the -79165776723971L of
		/// mk_tokenSet_197_. That value has bit 1 clear, so adding 2 sets bit 1 without a carry.
		/// </summary>
		private static long[] mk_tokenSet_199_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6664201548601491456L;
			data[GoBlock] = -8080223371895446571L;
			data[Statement] = -79165776723969L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845209314958369L;
			data[Everything] = -8953325198278657L;
			// -1310721L is the complement of 1310720, which is 2^20 + 2^18. Bits 18 and 20 are
			// therefore the only clear bits in this word.
			data[Assignment] = -1310721L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Sized by RowsetProvider and covers nearly every token type: word 0 is -16L, which leaves
		/// out types 0 through 3 and keeps 4 through 63, and words 1 through SelectDistinct are
		/// filled whole.
		/// </summary>
		private static long[] mk_tokenSet_200_()
		{
			long[] data = new long[RowsetProvider];
			data[0] = -16L;
			for (int i = 1; i <= SelectDistinct; i++)
			{
				data[i] = -1L;
			}
			// -939524097L is the complement of 7 * 2^27, so bits 27, 28 and 29 are the only types
			// of this word left out.
			data[Everything] = -939524097L;
			for (int i = Assignment; i <= CompoundAssignment; i++)
			{
				data[i] = -1L;
			}
			// 549755813887L is 2^39 - 1, keeping bits 0 through 38 of the AliasExpression word.
			data[AliasExpression] = 549755813887L;
			// RowsetParameters must stay below RowsetProvider, the array length, for this last run
			// to stay in bounds.
			for (int i = AliasTable; i <= RowsetParameters; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Same as mk_tokenSet_203_ except the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_201_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888185795587L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -2392554481937441L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54460185325586L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -576442186233577473L;
			data[Assignment] = -3364628926465L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares its Statement, SelectUnion, SelectAll, SelectDistinct, Assignment and
		/// CompoundAssignment words with mk_tokenSet_199_, and differs in the rest.
		/// </summary>
		private static long[] mk_tokenSet_202_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223371878668331L;
			data[Statement] = -79165776723969L;
			data[SelectStatement] = -308654921329269857L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594473144319L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845209314958369L;
			data[Everything] = -431010571386881L;
			data[Assignment] = -1310721L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_201_ only in GoBlock, and from mk_tokenSet_208_ only in
		/// SelectStatement.
		/// </summary>
		private static long[] mk_tokenSet_203_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888169018371L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -2392554481937441L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54460185325586L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -576442186233577473L;
			data[Assignment] = -3364628926465L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its Assignment word -1839105L also appears in mk_tokenSet_193_, mk_tokenSet_197_ and
		/// others. Each method keeps its own literal, so a change meant for all of them must be
		/// made in each.
		/// </summary>
		private static long[] mk_tokenSet_204_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845209314966561L;
			data[Everything] = -279169307135475713L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// ForOptions set with UnionAll at long.MaxValue, which is bits 0 through 62, and
		/// Assignment at -1L, which is every bit. mk_tokenSet_222_ uses the same two values.
		/// </summary>
		private static long[] mk_tokenSet_205_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1162843497535897600L;
			data[GoBlock] = -8079510888167706627L;
			data[Statement] = -134217729L;
			data[SelectStatement] = -2392554481929249L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = long.MaxValue;
			data[SelectAll] = -36867999281154L;
			data[SelectDistinct] = -2305843010287501313L;
			data[Everything] = -431009631862785L;
			data[Assignment] = -1L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse set sized by ForPart. It holds bit 19 of GoBlock, bit 23 of UnionAll and bits
		/// 41 and 42 of Everything.
		/// </summary>
		private static long[] mk_tokenSet_206_()
		{
			long[] data = new long[ForPart];
			for (var i = 0; i <= Keyword; i++)
			{
				data[i] = 0L;
			}
			data[GoBlock] = 524288L;
			for (int i = Statement; i <= SelectUnion; i++)
			{
				data[i] = 0L;
			}
			data[UnionAll] = 8388608L;
			for (int i = SelectAll; i <= SelectDistinct; i++)
			{
				data[i] = 0L;
			}
			data[Everything] = 6597069766656L;
			// This run must end at ComputePart, below the ForPart length, or the write goes past
			// the array's end.
			for (int i = Assignment; i <= ComputePart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Matches mk_tokenSet_204_ in Keyword, GoBlock, Statement, SelectStatement, SelectUnion,
		/// SelectAll, Assignment and CompoundAssignment. It differs in UnionAll, SelectDistinct and
		/// Everything.
		/// </summary>
		private static long[] mk_tokenSet_207_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594473144319L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -279197894437797889L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Same as mk_tokenSet_203_ except SelectStatement, whose value here is 8192 higher.
		/// </summary>
		private static long[] mk_tokenSet_208_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888169018371L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -2392554481929249L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54460185325586L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -576442186233577473L;
			data[Assignment] = -3364628926465L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Same as mk_tokenSet_186_ except the GoBlock word, which here is -34360135681L.
		/// </summary>
		private static long[] mk_tokenSet_209_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -34360135681L;
			data[Statement] = -1L;
			data[SelectStatement] = -17179869185L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = -1L;
			data[SelectAll] = -35184372088833L;
			data[SelectDistinct] = -1073741825L;
			data[Everything] = -422212465098753L;
			data[Assignment] = -4097L;
			data[CompoundAssignment] = -1L;
			data[AliasExpression] = 4194299L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its Keyword word is negative, so unlike the positive Keyword value of mk_tokenSet_184_,
		/// it includes bit 63 of that word.
		/// </summary>
		private static long[] mk_tokenSet_210_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6809442636584189952L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442174288199681L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Shares its Statement, SelectStatement, SelectUnion, UnionAll, SelectAll, SelectDistinct
		/// and CompoundAssignment words with mk_tokenSet_210_. It differs in Keyword, GoBlock,
		/// Everything and Assignment.
		/// </summary>
		private static long[] mk_tokenSet_211_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6665327448508334080L;
			data[GoBlock] = -8080223371897322544L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442178583166977L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse set sized by ForPart. It holds bit 10 of GoBlock and bits 46 and 49 through 52
		/// of Everything.
		/// </summary>
		private static long[] mk_tokenSet_212_()
		{
			long[] data = new long[ForPart];
			for (var i = 0; i <= Keyword; i++)
			{
				data[i] = 0L;
			}
			data[GoBlock] = 1024L;
			for (int i = Statement; i <= SelectDistinct; i++)
			{
				data[i] = 0L;
			}
			data[Everything] = 8514618045497344L;
			for (int i = Assignment; i <= ComputePart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Same as mk_tokenSet_208_ except the UnionAll and Everything words.
		/// </summary>
		private static long[] mk_tokenSet_213_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888169018371L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -2392554481929249L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036854775787L;
			data[SelectAll] = -54460185325586L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -576434489652183041L;
			data[Assignment] = -3364628926465L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its SelectDistinct, Everything and Assignment words equal those of mk_tokenSet_184_.
		/// Keyword and SelectStatement differ.
		/// </summary>
		private static long[] mk_tokenSet_214_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6809442636584189952L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// A sparse set sized by WindowPart. It holds bit 57 of Keyword, bits 0 and 30 of GoBlock
		/// and bit 4 of UnionAll.
		/// </summary>
		private static long[] mk_tokenSet_215_()
		{
			long[] data = new long[WindowPart];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 144115188075855872L;
			// 1073741825L is 2^30 + 1, so both bit 0 and bit 30 are set.
			data[GoBlock] = 1073741825L;
			for (int i = Statement; i <= SelectUnion; i++)
			{
				data[i] = 0L;
			}
			data[UnionAll] = 16L;
			for (int i = SelectAll; i <= TopWith; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_197_ in SelectStatement and Everything only.
		/// </summary>
		private static long[] mk_tokenSet_216_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654904149406817L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -278923016530853889L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_221_ in Keyword and Assignment only.
		/// </summary>
		private static long[] mk_tokenSet_217_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_194_ only in SelectAll and Assignment.
		/// </summary>
		private static long[] mk_tokenSet_218_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1163969397442740224L;
			data[GoBlock] = -8079510888165871619L;
			data[Statement] = -17L;
			data[SelectStatement] = -17179888641L;
			data[SelectUnion] = -274945015809L;
			data[UnionAll] = 9223372036854775787L;
			data[SelectAll] = -52776558145537L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -288687894321725441L;
			data[Assignment] = -3364628926465L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Sized by ComputeBy and nearly empty apart from two words.
		/// </summary>
		private static long[] mk_tokenSet_219_()
		{
			long[] data = new long[ComputeBy];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			// long.MinValue sets only bit 63, the highest type of the Keyword word.
			data[Keyword] = long.MinValue;
			for (int i = GoBlock; i <= Everything; i++)
			{
				data[i] = 0L;
			}
			// 14680064L is 7 * 2^21, which sets bits 21, 22 and 23.
			data[Assignment] = 14680064L;
			for (int i = CompoundAssignment; i <= OptionPart; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_204_ only in GoBlock and SelectDistinct.
		/// </summary>
		private static long[] mk_tokenSet_220_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6808316736677347328L;
			data[GoBlock] = -8080223372969450540L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475298L;
			data[SelectDistinct] = -2305845209314958369L;
			data[Everything] = -279169307135475713L;
			data[Assignment] = -1839105L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Its Keyword word is positive, so bit 63 of that word stays out of this set, while
		/// mk_tokenSet_217_ includes it.
		/// </summary>
		private static long[] mk_tokenSet_221_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = 2415055300177428480L;
			data[GoBlock] = -8080223372969974828L;
			data[Statement] = -79165776723971L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -10227713L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Statement and Assignment are -1L and fill their words whole, while data[0] = 2L still
		/// adds token type 1.
		/// </summary>
		private static long[] mk_tokenSet_222_()
		{
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for (var i = 1; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -1162843497535897600L;
			data[GoBlock] = -8079510888165609475L;
			data[Statement] = -1L;
			data[SelectStatement] = -17179888641L;
			data[SelectUnion] = -67108865L;
			data[UnionAll] = long.MaxValue;
			data[SelectAll] = -35184372101121L;
			data[SelectDistinct] = -2305843012434984961L;
			data[Everything] = -457397910929409L;
			data[Assignment] = -1L;
			data[CompoundAssignment] = -4035225266123964417L;
			data[AliasExpression] = 63545L;
			for (int i = AliasTable; i <= ForWhat; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
		/// <summary>
		/// Differs from mk_tokenSet_214_ in GoBlock, SelectAll and SelectDistinct. All other words
		/// are the same.
		/// </summary>
		private static long[] mk_tokenSet_223_()
		{
			long[] data = new long[ComputeExpressions];
			for (var i = 0; i <= VariableList; i++)
			{
				data[i] = 0L;
			}
			data[Keyword] = -6809442636584189952L;
			data[GoBlock] = -8080223372970802224L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++)
			{
				data[i] = 0L;
			}
			return data;
		}
	}
}
