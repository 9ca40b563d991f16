/*
 * Builds the raw long arrays behind the parser's lookahead token sets numbered 107 to 144, in the
 * layout that antlr's BitSet reads: each long holds 64 membership flags, and word k covers token
 * types 64k through 64k+63. Each method allocates an array whose length comes from a named
 * constant. It then clears or fills ranges of words with loops, writes single words at indices
 * named by other constants, and returns the array. The methods are static, take no input and share
 * no state, so each call yields a fresh array and none depends on another having run first.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using Hashtable				= System.Collections.Hashtable;
	using IList				    = System.Collections.IList;
	using ArrayList             = System.Collections.ArrayList;
	using ZalriLio.DalbeBex.Logging;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser {
		/// <summary>
		/// Set 107, sized by ForOptions. Words 0 through VariableList stay empty, the named words
		/// from Keyword on get explicit masks, and the AliasTable..ForWhat tail is cleared. Any
		/// word that no statement touches keeps the zero that new long[] starts with.
		/// </summary>
		private static long[] mk_tokenSet_107_() {
			// ForOptions fixes the word count, so every index written below, ForWhat included,
			// must be below it; otherwise C# throws IndexOutOfRangeException when the method runs.
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			// Each value is a 64-bit mask read bit by bit. Token type t is a member when bit t%64
			// of word t/64 is set, so type 130 would be looked up as bit 2 of word 2.
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			// This loop runs after the explicit writes, and the last write to a word wins. If
			// AliasTable were ever at or below AliasExpression, this loop would wipe the mask
			// written just above.
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Uses the same words as set 107, with different masks in Statement, SelectUnion,
		/// SelectAll, SelectDistinct, Everything and Assignment; the other words match.
		/// </summary>
		private static long[] mk_tokenSet_108_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -79165642506259L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Identical to set 108 except for the Statement word. The arrays are built separately, so
		/// an edit meant for both sets has to be made in each.
		/// </summary>
		private static long[] mk_tokenSet_109_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Carries the same masks as set 109 from Keyword through CompoundAssignment, but is sized
		/// by ComputeExpressions, and its closing loop leaves AliasExpression empty instead of
		/// holding a mask.
		/// </summary>
		private static long[] mk_tokenSet_110_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			// Clears AliasExpression through ComputeFunctions. ComputeFunctions must stay below
			// ComputeExpressions, or the loop runs past the end of the array.
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 110 only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_111_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A sparse set: only Keyword, GoBlock, SelectAll, Assignment and CompoundAssignment get
		/// nonzero words, and the loops between them keep the word ranges in between empty.
		/// </summary>
		private static long[] mk_tokenSet_112_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			// long.MinValue has only bit 63 set, so within this word only the highest of its 64
			// token types is a member.
			data[Keyword] = long.MinValue;
			data[GoBlock] = 140737488355328L;
			// Each loop here only clears words that a later statement is not meant to set. A loop
			// that ran over an index already written would reset it to zero, since the last write
			// wins.
			for(int i = Statement; i <= UnionAll; i++) data[i] = 0L;
			data[SelectAll] = 34359738368L;
			for(int i = SelectDistinct; i <= Everything; i++) data[i] = 0L;
			data[Assignment] = 3746994889972252672L;
			data[CompoundAssignment] = 5073912165679206L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Unlike the sets above, word 0 starts as 2L, which sets only bit 1. Among types 0 to 63,
		/// only type 1 is therefore a member; the rest of the shape matches the ForOptions-sized
		/// sets.
		/// </summary>
		private static long[] mk_tokenSet_113_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			// The loop starts at 1 rather than 0 so the write to word 0 just above survives.
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8079660422975699975L;
			data[Statement] = -19L;
			data[SelectStatement] = -20424545177496673L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A denser set than its neighbours. UnionAll and CompoundAssignment are -1L, which marks
		/// all 64 types in each of those words, while word 0 again carries only bit 1.
		/// </summary>
		private static long[] mk_tokenSet_114_() {
			long[] data = new long[ForOptions];
			// The same 2L-then-loop-from-1 order as set 113; swapping these two statements would
			// leave word 0 at 2L only if the loop still began at 1.
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -9077567998918656L;
			data[GoBlock] = -9007578286003201L;
			data[Statement] = -3L;
			data[SelectStatement] = -2251816993562721L;
			data[SelectUnion] = -67108865L;
			// -1L has every bit set, so every token type covered by the UnionAll word is a member.
			data[UnionAll] = -1L;
			data[SelectAll] = -36867999268865L;
			data[SelectDistinct] = -1073741825L;
			data[Everything] = -279169300827242497L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -1L;
			data[AliasExpression] = 4194201L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 113 only in the Statement word.
		/// </summary>
		private static long[] mk_tokenSet_115_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8079660422975699975L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177496673L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 115 only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_116_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8080223372929121287L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177496673L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 109 only in the UnionAll word; word 0 stays empty as it does in that
		/// set.
		/// </summary>
		private static long[] mk_tokenSet_117_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = -442390020101L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 110 only in the SelectAll word. That word is odd here and even there,
		/// so its bit 0 is set in this set and clear in set 110.
		/// </summary>
		private static long[] mk_tokenSet_118_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475313L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442066914017281L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Has the same shape as sets 113 to 116, but word 0 is left empty because the first loop
		/// starts at 0. No type from 0 to 63 is a member.
		/// </summary>
		private static long[] mk_tokenSet_119_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330813689887981568L;
			data[GoBlock] = -8080223372927024136L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 119 only in the Keyword word.
		/// </summary>
		private static long[] mk_tokenSet_120_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330672952399626240L;
			data[GoBlock] = -8080223372927024136L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sized by ComputeExpressions like set 110, so it has no AliasExpression mask; its closing
		/// loop clears that word along with the rest of the tail.
		/// </summary>
		private static long[] mk_tokenSet_121_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sized by ForOptions and keeps a nonzero AliasExpression word. The AliasTable..ForWhat
		/// loop therefore has to start above AliasExpression, or this mask is lost.
		/// </summary>
		private static long[] mk_tokenSet_122_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -3468537354543676464L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224507442L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 1920L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Here the AliasExpression word is 1L, which sets only bit 0. Of the types covered by that
		/// word, only the lowest is a member.
		/// </summary>
		private static long[] mk_tokenSet_123_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 3424706041638551552L;
			data[GoBlock] = -8080223372971050026L;
			data[Statement] = -96757828550659L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755711L;
			data[SelectAll] = -70088346612770L;
			data[SelectDistinct] = -3458766716069288993L;
			data[Everything] = -279204620356845569L;
			data[Assignment] = -66095878145L;
			data[CompoundAssignment] = 36028797018963967L;
			data[AliasExpression] = 1L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A ComputeExpressions-sized set whose explicit words run from Keyword to
		/// CompoundAssignment. Everything after that is cleared by the closing loop.
		/// </summary>
		private static long[] mk_tokenSet_124_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757828550675L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Another ComputeExpressions-sized set with the same layout as set 124. Its Keyword,
		/// GoBlock, SelectAll and Everything words carry different masks.
		/// </summary>
		private static long[] mk_tokenSet_125_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2415055300177428480L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -96757828550675L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519714L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -279204620356845569L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 124 only in the GoBlock and Statement words.
		/// </summary>
		private static long[] mk_tokenSet_126_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064364L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Word 0 is again 2L, marking only type 1 in that word. The first loop therefore starts at
		/// 1 to keep it.
		/// </summary>
		private static long[] mk_tokenSet_127_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8080223372929121288L;
			data[Statement] = -134217747L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232529L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A ComputeExpressions-sized set. Its masks mostly match set 121, but UnionAll,
		/// SelectDistinct and Assignment differ.
		/// </summary>
		private static long[] mk_tokenSet_128_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -1165607505921L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Built the other way round from most sets: ranges are filled with -1L, so every type in
		/// them is a member, and then single words are trimmed. Word 0 is -16L, which clears bits 0
		/// to 3 and keeps bits 4 to 63, so types 0 to 3 are excluded.
		/// </summary>
		private static long[] mk_tokenSet_129_() {
			// Sized by WithCheckOption. The closing loop runs up to ForOptionParameter, which must
			// be below that length.
			long[] data = new long[WithCheckOption];
			data[0] = -16L;
			for(int i = 1; i <= VariableList; i++) data[i] = -1L;
			data[Keyword] = 9221120237041090559L;
			// The single write to Keyword comes before this fill, so it survives only while
			// Keyword lies outside GoBlock..CompoundAssignment; otherwise it would become -1L.
			for(int i = GoBlock; i <= CompoundAssignment; i++) data[i] = -1L;
			data[AliasExpression] = 549755813887L;
			// Clears the tail after the filled and trimmed words. Any word that needs to stay a
			// member must be below AliasTable.
			for(int i = AliasTable; i <= ForOptionParameter; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 127 only in the GoBlock and SelectAll words.
		/// </summary>
		private static long[] mk_tokenSet_130_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8080223372929121284L;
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
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Word 0 holds 2L as in set 113. Statement is -19L, the same as there, while GoBlock,
		/// SelectStatement and SelectUnion carry other masks.
		/// </summary>
		private static long[] mk_tokenSet_131_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1330602583655448576L;
			data[GoBlock] = -8080223372929121288L;
			data[Statement] = -19L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464133718017L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Dense set with word 0 at 2L. The loop marks every type in SelectUnion through UnionAll,
		/// and the other named words are mostly set.
		/// </summary>
		private static long[] mk_tokenSet_132_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -13581167626289152L;
			data[GoBlock] = -9570528239423490L;
			data[Statement] = -3L;
			data[SelectStatement] = -20283807689187425L;
			// This fill must come before any write meant for words in this range, since a later
			// write would replace the all-ones value.
			for(int i = SelectUnion; i <= UnionAll; i++) data[i] = -1L;
			data[SelectAll] = -37142877175809L;
			data[SelectDistinct] = -2305845209310691329L;
			data[Everything] = -279169301766766593L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 4194200L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sized by ComputeBy, with a closing loop up to OptionPart. Each nonzero word here is a
		/// single power of two, so each one adds exactly one token type.
		/// </summary>
		private static long[] mk_tokenSet_133_() {
			long[] data = new long[ComputeBy];
			for(int i = 0; i <= Keyword; i++) data[i] = 0L;
			data[GoBlock] = 576460752303423488L;
			for(int i = Statement; i <= SelectStatement; i++) data[i] = 0L;
			data[SelectUnion] = 67108864L;
			data[UnionAll] = 16777216L;
			for(int i = SelectAll; i <= Everything; i++) data[i] = 0L;
			data[Assignment] = 4398046511104L;
			for(int i = CompoundAssignment; i <= OptionPart; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Word 0 holds 2L, and the first loop starts at 1 to keep it. Its Keyword and GoBlock
		/// masks are shared with set 141.
		/// </summary>
		private static long[] mk_tokenSet_134_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1186487395579592704L;
			data[GoBlock] = -8080223372929120264L;
			data[Statement] = -19L;
			data[SelectStatement] = -20424545177562209L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223372036846387179L;
			data[SelectAll] = -54735063232530L;
			data[SelectDistinct] = -2305845211458242561L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630499329L;
			data[CompoundAssignment] = -9214364837600034817L;
			data[AliasExpression] = 63512L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 132 only in the Keyword and GoBlock words.
		/// </summary>
		private static long[] mk_tokenSet_135_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -157696355702145024L;
			data[GoBlock] = -9570528239424514L;
			data[Statement] = -3L;
			data[SelectStatement] = -20283807689187425L;
			for(int i = SelectUnion; i <= UnionAll; i++) data[i] = -1L;
			data[SelectAll] = -37142877175809L;
			data[SelectDistinct] = -2305845209310691329L;
			data[Everything] = -279169301766766593L;
			data[Assignment] = -1576961L;
			data[CompoundAssignment] = -9187343239835811841L;
			data[AliasExpression] = 4194200L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 126 only in the GoBlock and SelectUnion words.
		/// </summary>
		private static long[] mk_tokenSet_136_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757962768403L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464133718017L;
			data[UnionAll] = 9223371594464755691L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A sparse ComputeExpressions-sized set. GoBlock is 4L (bit 2 only) and SelectAll is 16L
		/// (bit 4 only), so each of those words contributes one type.
		/// </summary>
		private static long[] mk_tokenSet_137_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 1125899906842624L;
			data[GoBlock] = 4L;
			for(int i = Statement; i <= UnionAll; i++) data[i] = 0L;
			data[SelectAll] = 16L;
			// Covers SelectDistinct through Assignment in one loop, which is why Everything gets
			// no separate write here.
			for(int i = SelectDistinct; i <= Assignment; i++) data[i] = 0L;
			data[CompoundAssignment] = 27021597764222976L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 109 only in the GoBlock and Everything words.
		/// </summary>
		private static long[] mk_tokenSet_138_() {
			long[] data = new long[ForOptions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372970015792L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442187173363713L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			data[AliasExpression] = 2031616L;
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// ComputeExpressions-sized counterpart of set 138. AliasExpression is dropped, and GoBlock
		/// carries a different mask.
		/// </summary>
		private static long[] mk_tokenSet_139_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2413929400270585856L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -79165776723987L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -17867131060225L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -2305845211462450209L;
			data[Everything] = -576442187173363713L;
			data[Assignment] = -1165607440385L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sparse set. GoBlock is 8192L (bit 13), Statement is 16L (bit 4) and UnionAll is 4L (bit
		/// 2), each a single type.
		/// </summary>
		private static long[] mk_tokenSet_140_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 1125899906842624L;
			data[GoBlock] = 8192L;
			data[Statement] = 16L;
			// Clears only the words between Statement and UnionAll. The explicit writes on either
			// side must fall outside this range to survive.
			for(int i = SelectStatement; i <= SelectUnion; i++) data[i] = 0L;
			data[UnionAll] = 4L;
			for(int i = SelectAll; i <= Everything; i++) data[i] = 0L;
			data[Assignment] = 1099511627776L;
			data[CompoundAssignment] = 27021597764222976L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 134 only in the Statement word.
		/// </summary>
		private static long[] mk_tokenSet_141_() {
			long[] data = new long[ForOptions];
			data[0] = 2L;
			for(int i = 1; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -1186487395579592704L;
			data[GoBlock] = -8080223372929120264L;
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
			for(int i = AliasTable; i <= ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 140 only in the Keyword and GoBlock words. GoBlock is 8196L, which is
		/// 8192 + 4, so it holds bits 2 and 13 where set 140 holds only bit 13.
		/// </summary>
		private static long[] mk_tokenSet_142_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 3377699720527872L;
			data[GoBlock] = 8196L;
			data[Statement] = 16L;
			for(int i = SelectStatement; i <= SelectUnion; i++) data[i] = 0L;
			data[UnionAll] = 4L;
			for(int i = SelectAll; i <= Everything; i++) data[i] = 0L;
			data[Assignment] = 1099511627776L;
			data[CompoundAssignment] = 27021597764222976L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A ComputeExpressions-sized set. Its CompoundAssignment mask matches set 123's, and the
		/// AliasExpression-onward words are left clear.
		/// </summary>
		private static long[] mk_tokenSet_143_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = 2415055300177428480L;
			data[GoBlock] = -8080223372971056172L;
			data[Statement] = -96757962768387L;
			data[SelectStatement] = -308654921329278049L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755695L;
			data[SelectAll] = -70363224519730L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -2265119133697L;
			data[CompoundAssignment] = 36028797018963967L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Its Keyword word is negative, so bit 63 of that word is set. The highest type in the
		/// Keyword word is therefore a member, which set 126 and its relatives do not include.
		/// </summary>
		private static long[] mk_tokenSet_144_() {
			long[] data = new long[ComputeExpressions];
			for(int i = 0; i <= VariableList; i++) data[i] = 0L;
			data[Keyword] = -6809442636584189952L;
			data[GoBlock] = -8080223372971064368L;
			data[Statement] = -96757828550675L;
			data[SelectStatement] = -308637329143233601L;
			data[SelectUnion] = -24464200826881L;
			data[UnionAll] = 9223371594464755707L;
			data[SelectAll] = -52771038475314L;
			data[SelectDistinct] = -3458766716069297185L;
			data[Everything] = -576442195763298305L;
			data[Assignment] = -3364630761473L;
			data[CompoundAssignment] = 9007199254740991L;
			for (int i = AliasExpression; i <= ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
	}
}
