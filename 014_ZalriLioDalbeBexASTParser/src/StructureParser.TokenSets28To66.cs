/*
 * Builds fixed lookahead token sets for StructureParser, whose base class is the antlr LLkParser.
 * Each mk_tokenSet_N_ method allocates a new long array, zeroes ranges of words with loops, writes
 * fixed 64-bit masks into chosen words, and returns the array. No method reads or changes shared
 * state, so they can be called in any order and each caller owns the array it gets. The words are
 * read as antlr bit set words: token type t is a member when bit t & 63 of word t >> 6 is set, so
 * token type 130 lands on bit 2 of word 2. The constants Keyword, GoBlock, ForOptions and the rest
 * act here only as word indices, loop bounds and array lengths, so changing their values moves
 * every mask to a different word.
 */
using antlr;

namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {
		/// <summary>
		/// The array length is ForOptions, so every index and loop bound used below must stay under
		/// ForOptions, or the call throws IndexOutOfRangeException before returning anything.
		/// </summary>
		private static long[] mk_tokenSet_28_() {
			long[] data = new long[ForOptions];
			// A word left at zero means none of its 64 token types is a member; new C# arrays
			// already hold zeros, so this loop keeps that state for words 0 up to VariableList -
			// 1.
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			// -9223372036854775808L is long.MinValue, whose only set bit is bit 63, so this word
			// admits just one token type, the highest of its 64 positions.
			data[Keyword]=-9223372036854775808L;
			data[GoBlock]=149533715628032L;
			data[Statement]=0L;
			data[SelectStatement]=32832L;
			// The range stops before CompoundAssignment, so the word at that index is not written
			// by this loop and keeps its default zero.
			for (int i = SelectUnion; i < CompoundAssignment; i++) data[i] = 0L;
			data[AliasExpression]=32L;
			// This loop runs after AliasExpression is written and begins at AliasTable, so the 32L
			// mask survives; a range that included AliasExpression would erase it.
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Unlike set 28, this set also puts a mask in word 0, and it fills nearly every word from
		/// Keyword to CompoundAssignment with wide masks.
		/// </summary>
		private static long[] mk_tokenSet_29_() {
			long[] data = new long[ForOptions];
			// Word 0 is written before the zeroing loop, which is why that loop starts at 1;
			// starting it at 0 would wipe this mask.
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			// A negative long has bit 63 set in two's complement, so each negative mask here
			// includes the highest token position of its word.
			data[Keyword]=-1167347097163268096L;
			data[GoBlock]=-8080170527649895427L;
			data[Statement]=-134217731L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-67108865L;
			// 9223372036846387199L is positive, so bit 63 of this word is clear even though most
			// lower bits are set.
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-37142877188098L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-279204491507564545L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Shares its Keyword mask with set 59, but this array is ForOptions long and carries an
		/// AliasExpression mask, while set 59 is ComputeExpressions long and has none.
		/// </summary>
		private static long[] mk_tokenSet_30_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-6809442636584189952L;
			data[GoBlock]=-8080073839255436336L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329245217L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			// 9007199254740991L is 2^53 - 1: bits 0 through 52 are set and bits 53 through 63 are
			// clear.
			data[CompoundAssignment]=9007199254740991L;
			data[AliasExpression]=32L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// This set is ComputeExpressions long, and its closing loop ends at ComputeFunctions, so
		/// ComputeFunctions must not exceed ComputeExpressions.
		/// </summary>
		private static long[] mk_tokenSet_31_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			// Clearing starts at AliasExpression itself, so sets of this length contain no members
			// in that word, unlike the ForOptions-length sets.
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Matches set 31 in every word except GoBlock, SelectDistinct and Assignment.
		/// </summary>
		private static long[] mk_tokenSet_32_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372970933296L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3363020148737L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 34 only in the GoBlock word; set 36 differs from set 34 only in that
		/// word as well.
		/// </summary>
		private static long[] mk_tokenSet_33_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2582814386296979456L;
			data[GoBlock]=-8080223372970530863L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_34_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2582814386296979456L;
			data[GoBlock]=-8080223372971063343L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// CompoundAssignment here is 36028797018963967L, which is 2^55 - 1, so bits 0 through 54
		/// are set, two more than in the 2^53 - 1 masks of sets 31 to 34.
		/// </summary>
		private static long[] mk_tokenSet_35_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2415055300177428480L;
			data[GoBlock]=-8080223372969974828L;
			data[Statement]=-96757962768387L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755695L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-2265119133697L;
			data[CompoundAssignment]=36028797018963967L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_36_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2582814386296979456L;
			data[GoBlock]=-8080223372971064367L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Only two words carry masks in this set; the array length is TopPart and the closing loop
		/// ends at OpenDataSourceParameters, which must not exceed TopPart.
		/// </summary>
		private static long[] mk_tokenSet_37_() {
			long[] data = new long[TopPart];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=168884986026393600L;
			// 1L sets only bit 0, so this word admits exactly one token type.
			data[GoBlock]=1L;
			for (int i = Statement; i < OpenDataSourceParameters; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Identical to set 31 except for the Assignment word.
		/// </summary>
		private static long[] mk_tokenSet_38_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-1165607505921L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// A ForOptions-length set like set 28, but with a different AliasExpression mask,
		/// 2031616L.
		/// </summary>
		private static long[] mk_tokenSet_39_() {
			long[] data = new long[ForOptions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372970015788L;
			data[Statement]=-79165776723987L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-17867131060225L;
			data[UnionAll]=9223371594464755707L;
			data[SelectAll]=-52771038475314L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442187173363713L;
			data[Assignment]=-1165607440385L;
			data[CompoundAssignment]=36028797018963967L;
			data[AliasExpression]=2031616L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sets 40 and 41 are identical except for the Everything word.
		/// </summary>
		private static long[] mk_tokenSet_40_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-6808316736677347328L;
			data[GoBlock]=-8080223372969974828L;
			data[Statement]=-79165776723971L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223371594464755711L;
			data[SelectAll]=-52771038475298L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-279204491507564545L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=36028797018963967L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_41_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-6808316736677347328L;
			data[GoBlock]=-8080223372969974828L;
			data[Statement]=-79165776723971L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=9223371594464755711L;
			data[SelectAll]=-52771038475298L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-279204487212597249L;
			data[Assignment]=-1839105L;
			data[CompoundAssignment]=36028797018963967L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 57 only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_42_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8079660422975699975L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 48 only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_43_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372929121287L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sets 44 and 45 differ only in the UnionAll word.
		/// </summary>
		private static long[] mk_tokenSet_44_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1329476683748605952L;
			data[GoBlock]=-8080223372928031747L;
			data[Statement]=-134217731L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387199L;
			data[SelectAll]=-54735063232514L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-279204620356845569L;
			data[Assignment]=-2265118871553L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_45_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1329476683748605952L;
			data[GoBlock]=-8080223372928031747L;
			data[Statement]=-134217731L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387183L;
			data[SelectAll]=-54735063232514L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-279204620356845569L;
			data[Assignment]=-2265118871553L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sets 46 and 47 differ only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_46_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-9077567998918656L;
			data[GoBlock]=-9007578286002177L;
			data[Statement]=-3L;
			data[SelectStatement]=-2251816993562721L;
			data[SelectUnion]=-67108865L;
			// -1L has all 64 bits set, so every token type in this word is a member.
			data[UnionAll]=-1L;
			data[SelectAll]=-36867999268865L;
			data[SelectDistinct]=-2305843010287435777L;
			data[Everything]=-279169300827242497L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-4035225266123964417L;
			data[AliasExpression]=4194201L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_47_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-9077567998918656L;
			data[GoBlock]=-9007578286003201L;
			data[Statement]=-3L;
			data[SelectStatement]=-2251816993562721L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-36867999268865L;
			data[SelectDistinct]=-2305843010287435777L;
			data[Everything]=-279169300827242497L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-4035225266123964417L;
			data[AliasExpression]=4194201L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Set 62 differs from this set only in the CompoundAssignment word, while sets 50 and 54
		/// differ from it only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_48_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372929119240L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 60 only in the GoBlock word.
		/// </summary>
		private static long[] mk_tokenSet_49_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971031600L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_50_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372928597000L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 58 in the Keyword and GoBlock words; set 58 in turn differs from set 65
		/// only in GoBlock.
		/// </summary>
		private static long[] mk_tokenSet_51_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-153192756074774528L;
			data[GoBlock]=-9570528239424514L;
			data[Statement]=-3L;
			data[SelectStatement]=-20283807689187425L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-37142877175809L;
			data[SelectDistinct]=-2305845209310691329L;
			data[Everything]=-279169301766766593L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=4194200L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sized IntoPart, with masks only in the Keyword and Statement words; the closing loop
		/// ends at ListPart, which must not exceed IntoPart.
		/// </summary>
		private static long[] mk_tokenSet_52_() {
			long[] data = new long[IntoPart];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=18014398509481984L;
			// Writing 0L here keeps the GoBlock word empty between the two masked words.
			data[GoBlock]=0L;
			data[Statement]=8866478946254848L;
			for (int i = SelectStatement; i < ListPart; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Close to set 48 but with different Keyword, GoBlock, UnionAll, SelectAll and Assignment
		/// words, so the two sets cannot be swapped.
		/// </summary>
		private static long[] mk_tokenSet_53_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1311462285239123968L;
			data[GoBlock]=-8080223098051214344L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387195L;
			data[SelectAll]=-54735063232514L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3363019886593L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_54_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-5774380363715427336L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sets 55 and 56 differ in the Keyword, SelectDistinct and Everything words.
		/// </summary>
		private static long[] mk_tokenSet_55_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2418432999897956352L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_56_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971064368L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-2305845211462450209L;
			data[Everything]=-576442178583166977L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_57_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8079660422975697928L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_58_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-157696355702145024L;
			data[GoBlock]=-563328984683522L;
			data[Statement]=-3L;
			data[SelectStatement]=-20283807689187425L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-37142877175809L;
			data[SelectDistinct]=-2305845209310691329L;
			data[Everything]=-279169301766766593L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=4194200L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Uses the same Keyword mask as set 30, but a different GoBlock mask.
		/// </summary>
		private static long[] mk_tokenSet_59_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-6809442636584189952L;
			data[GoBlock]=-8071216173716323376L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_60_() {
			long[] data = new long[ComputeExpressions];
			for (int i = 0; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=2413929400270585856L;
			data[GoBlock]=-8080223372971056176L;
			data[Statement]=-96757962768403L;
			data[SelectStatement]=-308654921329278049L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223371594464755691L;
			data[SelectAll]=-70363224519730L;
			data[SelectDistinct]=-3458766716069297185L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630761473L;
			data[CompoundAssignment]=9007199254740991L;
			for (int i = AliasExpression; i < ComputeFunctions; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// The opening loop stops before Keyword, and no statement writes the Keyword word, so that
		/// word relies on the array's default zero.
		/// </summary>
		private static long[] mk_tokenSet_61_() {
			long[] data = new long[IntoPart];
			for (int i = 0; i < Keyword; i++) data[i] = 0L;
			// long.MinValue again: only bit 63 of the GoBlock word is set.
			data[GoBlock]=-9223372036854775808L;
			data[Statement]=105L;
			for (int i = SelectStatement; i < ListPart; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Same as set 48 except for the CompoundAssignment word, which matches the one used in
		/// sets 44 and 51.
		/// </summary>
		private static long[] mk_tokenSet_62_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372929119240L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Sets 63 and 64 differ in the Keyword and Statement words.
		/// </summary>
		private static long[] mk_tokenSet_63_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1186487395579592704L;
			data[GoBlock]=-8080223372929121288L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_64_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1330602583655448576L;
			data[GoBlock]=-8080223372929121288L;
			// -19L in two's complement has every bit set except bits 1 and 4, so only those two
			// token positions of this word are excluded.
			data[Statement]=-19L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			data[UnionAll]=9223372036846387179L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		private static long[] mk_tokenSet_65_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-157696355702145024L;
			data[GoBlock]=-9570253361517570L;
			data[Statement]=-3L;
			data[SelectStatement]=-20283807689187425L;
			data[SelectUnion]=-67108865L;
			data[UnionAll]=-1L;
			data[SelectAll]=-37142877175809L;
			data[SelectDistinct]=-2305845209310691329L;
			data[Everything]=-279169301766766593L;
			data[Assignment]=-1576961L;
			data[CompoundAssignment]=-9187343239835811841L;
			data[AliasExpression]=4194200L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
		/// <summary>
		/// Differs from set 54 in the Keyword and UnionAll words.
		/// </summary>
		private static long[] mk_tokenSet_66_() {
			long[] data = new long[ForOptions];
			data[0]=2L;
			for (int i = 1; i < VariableList; i++) data[i] = 0L;
			data[Keyword]=-1312588185145966592L;
			data[GoBlock]=-5774380363715427336L;
			data[Statement]=-134217747L;
			data[SelectStatement]=-20424545177562209L;
			data[SelectUnion]=-24464200826881L;
			// 9223372036854775787L is long.MaxValue minus 20, so bits 2, 4 and 63 are clear and
			// all other bits of this word are set.
			data[UnionAll]=9223372036854775787L;
			data[SelectAll]=-54735063232530L;
			data[SelectDistinct]=-2305845211458242561L;
			data[Everything]=-576442195763298305L;
			data[Assignment]=-3364630499329L;
			data[CompoundAssignment]=-9214364837600034817L;
			data[AliasExpression]=63512L;
			for (int i = AliasTable; i < ForWhat; i++) data[i] = 0L;
			return data;
		}
    }
}
