/*
 * Defines the number scheme an ANTLR 2 LL(k) parser for SQL text works with: one integer per token
 * or tree-node type, a table of printable names indexed by those integers, two case-insensitive
 * word sets for function and data-type names, a few per-instance fields, and precomputed BitSet
 * lookahead sets. The numbered parts are coupled, because constant K, tokenNames_[K] and bit K of
 * each tokenSet_N_ must all describe the same type. Inserting, removing or reordering one constant
 * without rebuilding the name table and every BitSet shifts the meaning of everything after it.
 * The static tables are shared by every parser object, while the m_ fields belong to each
 * instance.
 */
using System;
using System.Collections.Generic;
using antlr;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// 1 is the end-of-input type that ANTLR 2 fixes for every parser, so it cannot be
		/// renumbered. No constant takes 0 or 2. tokenNames_ keeps the placeholder strings
		/// "&lt;0&gt;" and "&lt;2&gt;" in those slots, so the array can still be indexed directly
		/// by type number without subtracting an offset.
		/// </summary>
		public const int EOF = 1;
		/// <summary>
		/// 3 is the value ANTLR 2 reserves for lookahead on a null tree node, so it has to stay 3
		/// for the runtime to agree with it. As a const, the number is copied into each place that
		/// reads it when that code is compiled, so code built against an older value keeps the old
		/// number until it is rebuilt.
		/// </summary>
		public const int NULL_TREE_LOOKAHEAD = 3;
		/// <summary>
		/// From here each constant is exactly one above the one before it, ending at ML_COMMENT =
		/// 1446, so the values from 4 up form one unbroken run with no repeats. That is what lets
		/// tokenNames_ be a plain array. LexerError is tokenNames_[4], and a constant with value K
		/// is entry K.
		/// </summary>
		public const int LexerError = 4;
		/// <summary>
		/// Something through Statement (5 to 13) carry general names rather than the name of one
		/// construct. Every value is unique, so all of them can serve as case labels in one switch.
		/// If two constants shared a value, a switch naming both would fail to compile with a
		/// duplicate case label.
		/// </summary>
		public const int Something = 5;
		public const int Options = 6;
		public const int Generic = 7;
		public const int IdentifierList = 8;
		public const int ExpressionList = 9;
		public const int VariableList = 10;
		public const int Keyword = 11;
		public const int GoBlock = 12;
		public const int Statement = 13;
		/// <summary>
		/// SelectStatement = 14 opens the query-related names. Values simply follow declaration
		/// order, so adding a name anywhere above would move this to 15. Every set bit and name
		/// entry keyed to 14 would then refer to the wrong constant.
		/// </summary>
		public const int SelectStatement = 14;
		public const int SelectUnion = 15;
		public const int UnionAll = 16;
		/// <summary>
		/// SelectAll 17 and SelectDistinct 18 are adjacent CamelCase names. The upper-case ALL =
		/// 907 and DISTINCT = 1246 are unrelated numbers, and no single offset maps one form to the
		/// other (907 − 17 = 890, but 1246 − 18 = 1228).
		/// </summary>
		public const int SelectAll = 17;
		public const int SelectDistinct = 18;
		public const int Everything = 19;
		/// <summary>
		/// Assignment 20 and CompoundAssignment 21 sit together. UpdateSet 567 and
		/// UpdateSetCompound 568, much further down, repeat the same plain-then-compound order at a
		/// constant distance of 547 (567 − 20 and 568 − 21).
		/// </summary>
		public const int Assignment = 20;
		public const int CompoundAssignment = 21;
		public const int AliasExpression = 22;
		public const int AliasTable = 23;
		public const int AliasValues = 24;
		public const int OpenDataSourceParameters = 25;
		/// <summary>
		/// The clause-named constants from TopPart = 26 to OptionPart = 41 fill sixteen consecutive
		/// values, so a range test 26 &lt;= t &amp;&amp; t &lt;= 41 would catch exactly them.
		/// Inserting another name inside that stretch would push OptionPart to 42, the value
		/// ComputeBy holds now.
		/// </summary>
		public const int TopPart = 26;
		public const int ListPart = 27;
		public const int IntoPart = 28;
		public const int FromPart = 29;
		public const int WherePart = 30;
		public const int GroupPart = 31;
		public const int HavingPart = 32;
		/// <summary>
		/// TopWith = 33 sits between HavingPart 32 and WindowPart 34 even though its name begins
		/// with Top, seven above TopPart at 26. Position fixes the number, not the name, so
		/// grouping constants by name prefix does not give contiguous ranges.
		/// </summary>
		public const int TopWith = 33;
		public const int WindowPart = 34;
		public const int WindowDefinitionList = 35;
		public const int SingleWindowDefinition = 36;
		/// <summary>
		/// OrderPart 37, OrderBy 89 and ORDER 1126 are three distinct values. OrderPart and OrderBy
		/// are 52 apart, and a check against one never matches the others.
		/// </summary>
		public const int OrderPart = 37;
		public const int OffsetPart = 38;
		public const int ComputePart = 39;
		public const int ForPart = 40;
		public const int OptionPart = 41;
		public const int ComputeBy = 42;
		public const int ComputeFunctions = 43;
		public const int ComputeExpressions = 44;
		/// <summary>
		/// ForWhat 45, ForOptions 46 and ForOptionParameter 47 share a prefix with ForPart 40, but
		/// four other values (OptionPart 41 and the three Compute names 42 to 44) separate them
		/// from it.
		/// </summary>
		public const int ForWhat = 45;
		public const int ForOptions = 46;
		public const int ForOptionParameter = 47;
		/// <summary>
		/// WithCheckOption 48 is unrelated by number to WithCheck 289 and WithNoCheck 290. The
		/// three share a prefix but not a block, so a range around 289 does not include 48.
		/// </summary>
		public const int WithCheckOption = 48;
		/// <summary>
		/// Table-source names run from TableSample = 49 to TableValues = 67, nineteen values. Every
		/// tokenSet_N_ field tests membership by number, so moving a name within this run without
		/// rebuilding those sets would make them match a different constant than before.
		/// </summary>
		public const int TableSample = 49;
		public const int TableSampleSystem = 50;
		public const int Sampling = 51;
		/// <summary>
		/// TableHints 52, TableHintList 53 and TableHintOrParameterList 54 are separate from the
		/// singular TableHint = 93, which is 41 above TableHints. The plural and singular forms are
		/// not neighbours.
		/// </summary>
		public const int TableHints = 52;
		public const int TableHintList = 53;
		public const int TableHintOrParameterList = 54;
		public const int SubqueryTable = 55;
		public const int IndexHint = 56;
		public const int IndexList = 57;
		public const int TableObject = 58;
		public const int TableFunction = 59;
		public const int TableObjectOrFunction = 60;
		/// <summary>
		/// TableVariable 61 and Variable 770 are distinct numbers, so a node tested against one is
		/// never mistaken for the other, even though one name contains the other.
		/// </summary>
		public const int TableVariable = 61;
		public const int TableVarDot = 62;
		public const int TableContainsOrFree = 63;
		/// <summary>
		/// TableOpenXML 64 and TableOpenJSON 65 are adjacent, while the upper-case OPENXML 1403 and
		/// OPENJSON 1363 are 40 apart and in the opposite order.
		/// </summary>
		public const int TableOpenXML = 64;
		public const int TableOpenJSON = 65;
		public const int TableSubquery = 66;
		public const int TableValues = 67;
		/// <summary>
		/// Nine join and apply names take 68 to 76 in a row. A new join name added inside this run
		/// would move UnpivotJoin from 76 to 77, the value RowsetOpenQuery holds now, and every
		/// later constant, name entry and set bit would shift with it.
		/// </summary>
		public const int CrossJoin = 68;
		/// <summary>
		/// CrossApply 69 and OuterApply 70 have numbers of their own, while the words CROSS, OUTER
		/// and APPLY are the separate constants 1399, 1400 and 1324.
		/// </summary>
		public const int CrossApply = 69;
		public const int OuterApply = 70;
		public const int InnerJoin = 71;
		/// <summary>
		/// LeftOuterJoin 72 and RightOuterJoin 73 differ from LOJ 1267 and ROJ 1268 and from LEFT
		/// 1001 and RIGHT 1002. Each of these is compared by its own value, and none is derived
		/// from another.
		/// </summary>
		public const int LeftOuterJoin = 72;
		public const int RightOuterJoin = 73;
		public const int FullOuterJoin = 74;
		/// <summary>
		/// PivotJoin 75 and UnpivotJoin 76 are one apart, while PIVOT 1249 and UNPIVOT 1402 are 153
		/// apart, so the two pairs do not share an offset.
		/// </summary>
		public const int PivotJoin = 75;
		public const int UnpivotJoin = 76;
		/// <summary>
		/// RowsetOpenQuery 77 and RowsetOpenRowset 78 are not the OPENQUERY 1424 and OPENROWSET
		/// 1425 constants. Those two are also adjacent, exactly 1347 higher, so both pairs keep the
		/// same relative order.
		/// </summary>
		public const int RowsetOpenQuery = 77;
		public const int RowsetOpenRowset = 78;
		public const int RowsetParameters = 79;
		public const int RowsetProvider = 80;
		public const int RowsetOption = 81;
		/// <summary>
		/// SemanticSearchFunction = 82 is one value, beside the three upper-case constants
		/// SEMANTICKEYPHRASETABLE 1426, SEMANTICSIMILARITYTABLE 1427 and
		/// SEMANTICSIMILARITYDETAILSTABLE 1428. All three of those words also appear as strings in
		/// s_FunctionNames.
		/// </summary>
		public const int SemanticSearchFunction = 82;
		/// <summary>
		/// PivotIn 83 is followed by PivotInToken 84 and PivotForToken 85. IN is 1047 and FOR is
		/// 756 among the upper-case constants, so these names share words with those keywords but
		/// not numbers.
		/// </summary>
		public const int PivotIn = 83;
		public const int PivotInToken = 84;
		public const int PivotForToken = 85;
		/// <summary>
		/// GroupBy 86, GroupByWith 87 and GrandTotal 88 are distinct from GroupPart 31, GROUP 940
		/// and BY 806. Code comparing against one of these values matches only that one.
		/// </summary>
		public const int GroupBy = 86;
		public const int GroupByWith = 87;
		public const int GrandTotal = 88;
		public const int OrderBy = 89;
		public const int OptimizeFor = 90;
		public const int OptimizeForWhat = 91;
		public const int UsePlan = 92;
		public const int TableHint = 93;
		/// <summary>
		/// LexerOptions 94 is followed by two on/off pairs, LexQuotedIdentifiers 95 with
		/// LexNoQuotedIdentifiers 96 and LexAnsiNulls 97 with LexNoAnsiNulls 98. Each negated form
		/// is one above its positive form.
		/// </summary>
		public const int LexerOptions = 94;
		public const int LexQuotedIdentifiers = 95;
		public const int LexNoQuotedIdentifiers = 96;
		public const int LexAnsiNulls = 97;
		public const int LexNoAnsiNulls = 98;
		/// <summary>
		/// Expression 99 and ErrorExpression 607 are 508 apart, and SearchCondition 100 and
		/// ErrorSearchCondition 608 are also 508 apart. The offset holds only for these two pairs,
		/// since Statement 13 and ErrorStatement 606 are 593 apart, so no rule derives an Error
		/// value from its plain one.
		/// </summary>
		public const int Expression = 99;
		public const int SearchCondition = 100;
		/// <summary>
		/// Subquery 101 is separate from SubqueryTable 55 and TableSubquery 66. Those two use the
		/// same words in opposite order yet are 11 apart, so word order in a name carries no
		/// numeric link.
		/// </summary>
		public const int Subquery = 101;
		public const int BetweenValues = 102;
		/// <summary>
		/// IsNull 103 / IsNotNull 104 and IsDistinctFrom 105 / IsNotDistinctFrom 106 each put the
		/// negated form right after the positive one. NotLike, NotBetween and NotIn (107 to 109)
		/// have no CamelCase partner named Like, Between or In. Those words exist only as LIKE
		/// 1257, BETWEEN 1258 and IN 1047.
		/// </summary>
		public const int IsNull = 103;
		public const int IsNotNull = 104;
		public const int IsDistinctFrom = 105;
		public const int IsNotDistinctFrom = 106;
		public const int NotLike = 107;
		public const int NotBetween = 108;
		public const int NotIn = 109;
		/// <summary>
		/// SomeSet 110, AllSet 111 and AnySet 112 are consecutive, while SOME 1264, ALL 907 and ANY
		/// 930 are spread across three unrelated values.
		/// </summary>
		public const int SomeSet = 110;
		public const int AllSet = 111;
		public const int AnySet = 112;
		/// <summary>
		/// No CamelCase LessThan, GreaterThan or Equals exists. Those words are the upper-case
		/// LESSTHAN 1262, GREATERTHAN 1266 and EQUALS 778. Only the two-word forms LessThanOrEqual
		/// 113 and GreaterThanOrEqual 114, along with NotEquals 115 and EqualsPercentPercent 116,
		/// have CamelCase values.
		/// </summary>
		public const int LessThanOrEqual = 113;
		public const int GreaterThanOrEqual = 114;
		public const int NotEquals = 115;
		public const int EqualsPercentPercent = 116;
		/// <summary>
		/// Match = 117 and MATCH = 1255 can coexist because C# names are case-sensitive. Their
		/// tokenNames_ strings also differ only in letter case, so a case-insensitive lookup by
		/// name could not tell them apart, while the numbers can.
		/// </summary>
		public const int Match = 117;
		public const int MatchAnd = 118;
		public const int MatchComponent = 119;
		public const int MatchLink = 120;
		public const int MatchLinkLeft = 121;
		public const int MatchLinkRight = 122;
		/// <summary>
		/// The six Set comparison names run from 123 to 128 in an order of their own, so no single
		/// offset turns a plain comparison into its Set form. LessThanOrEqual 113 becomes 124 (+11)
		/// and GreaterThanOrEqual 114 becomes 125 (+11), but NotEquals 115 becomes 127 (+12), so
		/// the mapping needs an explicit table.
		/// </summary>
		public const int LessThanSet = 123;
		public const int LessThanOrEqualSet = 124;
		public const int GreaterThanOrEqualSet = 125;
		public const int GreaterThanSet = 126;
		public const int NotEqualsSet = 127;
		public const int EqualsSet = 128;
		/// <summary>
		/// UnaryPlus 129 and UnaryMinus 130 have numbers apart from PLUS 1269 and MINUS 1092. A
		/// check against PLUS never matches a UnaryPlus value, and a check against MINUS never
		/// matches a UnaryMinus value.
		/// </summary>
		public const int UnaryPlus = 129;
		public const int UnaryMinus = 130;
		/// <summary>
		/// IdentityFunction 131, IdentityColumn 240, IdentityParameters 241, IDENTITY 1004,
		/// IDENTITY_CACHE 1216, IDENTITYCOL 1250 and IDENTITY_INSERT 1416 are all different values.
		/// The string "IDENTITY" is also listed in s_FunctionNames.
		/// </summary>
		public const int IdentityFunction = 131;
		/// <summary>
		/// AtTimeZone = 132 is a single value, while AT, TIME and ZONE are three adjacent
		/// upper-case constants, 1275, 1276 and 1277, in that order.
		/// </summary>
		public const int AtTimeZone = 132;
		/// <summary>
		/// Function = 133 and FUNCTION = 764 differ only in case. The thirteen constants from
		/// CastFunction 135 to LagOrLeadFunction 147 each have a value of their own, so a
		/// comparison with 133 matches none of them.
		/// </summary>
		public const int Function = 133;
		/// <summary>
		/// Parameters 134 and PARAMETERS 1367 are another pair that differs only in letter case.
		/// The compiler keeps them apart because C# identifiers are case-sensitive.
		/// </summary>
		public const int Parameters = 134;
		public const int CastFunction = 135;
		public const int ConvertFunction = 136;
		public const int NextValueForFunction = 137;
		public const int ParseFunction = 138;
		public const int IifFunction = 139;
		public const int PercentileFunction = 140;
		public const int ApproxPercentileFunction = 141;
		public const int StringAggFunction = 142;
		/// <summary>
		/// The three Trim variants occupy 143 to 145, but there is only one TRIM keyword, 1281.
		/// LEADING 1306, TRAILING 1307 and BOTH 1308 sit together far from the Trim names.
		/// </summary>
		public const int TrimFunctionSimple = 143;
		public const int TrimFunctionExtended = 144;
		public const int TrimFunctionWithDirection = 145;
		public const int FirstOrLastValueFunction = 146;
		public const int LagOrLeadFunction = 147;
		/// <summary>
		/// The CASE-related names take 148 to 156: CaseFunctionSimple 148 and CaseFunctionSearched
		/// 149, then seven part names ending at CaseEnd. The CASE, ELSE, WHEN and THEN keywords are
		/// 1297, 1298, 1299 and 1300, so a part constant and the keyword with a similar name never
		/// share a number.
		/// </summary>
		public const int CaseFunctionSimple = 148;
		public const int CaseFunctionSearched = 149;
		public const int CaseInputExpression = 150;
		public const int CaseWhens = 151;
		public const int CaseWhenPartSearch = 152;
		public const int CaseWhenPartSimple = 153;
		public const int CaseElsePart = 154;
		public const int CaseThen = 155;
		public const int CaseEnd = 156;
		/// <summary>
		/// Modulo = 157 sits among the expression names, not with operator constants such as PLUS
		/// 1269 and DIVIDE 1270. No upper-case MODULO constant exists.
		/// </summary>
		public const int Modulo = 157;
		/// <summary>
		/// Column 158, ColumnName 169, ColumnDefinition 210 and COLUMN 943 are distinct values.
		/// Column and COLUMN differ only by case.
		/// </summary>
		public const int Column = 158;
		public const int Constant = 159;
		public const int ColumnList = 160;
		/// <summary>
		/// OverClause 161, PartitionBy 163 and WithinGroup 164 share words with OVER 1292,
		/// PARTITION 796, BY 806, WITHIN 1316 and GROUP 940, but none of these numbers is computed
		/// from another.
		/// </summary>
		public const int OverClause = 161;
		/// <summary>
		/// ClrFunctionOrderClause 162 and ClrFunctionOrder 165 are three apart, with PartitionBy
		/// and WithinGroup between them, so the shorter name is not the longer one plus or minus
		/// one.
		/// </summary>
		public const int ClrFunctionOrderClause = 162;
		public const int PartitionBy = 163;
		public const int WithinGroup = 164;
		public const int ClrFunctionOrder = 165;
		/// <summary>
		/// The Name constants from 166 to 170 include stored and NoStore forms. NoStoreObjectName
		/// 167 sits just below ObjectName 168, but NoStoreColumnName 170 sits just above ColumnName
		/// 169, so no fixed offset links a NoStore name to its partner.
		/// </summary>
		public const int RemoteObjectName = 166;
		public const int NoStoreObjectName = 167;
		public const int ObjectName = 168;
		public const int ColumnName = 169;
		public const int NoStoreColumnName = 170;
		public const int ProviderName = 171;
		public const int InitString = 172;
		public const int ClrMethod = 173;
		/// <summary>
		/// DataType 174 through DataTypeNamedParameter 177 are general names. Most type words, such
		/// as int or varchar, have no constant and exist only as strings in s_BuiltInDatatypes. A
		/// few, such as XML 794 and TIME 1276, also exist as upper-case constants.
		/// </summary>
		public const int DataType = 174;
		public const int DataTypeName = 175;
		public const int DataTypeParameters = 176;
		public const int DataTypeNamedParameter = 177;
		public const int ColumnSet = 178;
		/// <summary>
		/// CursorVarying 179 is a single value, while CURSOR 785 and VARYING 786 are adjacent
		/// upper-case constants.
		/// </summary>
		public const int CursorVarying = 179;
		/// <summary>
		/// CollateAs 180 is distinct from COLLATE 798 and from FILETABLE_COLLATE_FILENAME 887,
		/// although all three contain the same word.
		/// </summary>
		public const int CollateAs = 180;
		/// <summary>
		/// For procedures, Alter comes first: AlterProcedureStatement is 181 and
		/// CreateProcedureStatement is 182.
		/// </summary>
		public const int AlterProcedureStatement = 181;
		public const int CreateProcedureStatement = 182;
		/// <summary>
		/// ProcedureName 183 and ExecuteProcedureName 265 are separate values, 82 apart, so a test
		/// for one does not accept the other.
		/// </summary>
		public const int ProcedureName = 183;
		public const int ProcedureGroup = 184;
		public const int ProcedureParameterList = 185;
		public const int ProcedureExternalName = 186;
		public const int ProcedureStatements = 187;
		/// <summary>
		/// ForReplication 188 and NotForReplication 189 again place the negated form one above the
		/// positive one. The words FOR 756, REPLICATION 757 and NOT 787 are separate values.
		/// </summary>
		public const int ForReplication = 188;
		public const int NotForReplication = 189;
		/// <summary>
		/// ExternalName 190 differs from ProcedureExternalName 186, TriggerExternalName 325,
		/// TypeExternalName 388 and AggregateExternalName 482. Checking for 190 alone covers none
		/// of those four.
		/// </summary>
		public const int ExternalName = 190;
		/// <summary>
		/// ProcedureParameter 191 comes just before its three parts, ProcParamName 192,
		/// ProcParamDataType 193 and ProcParamDefaultValue 194. The shortened ProcParam prefix is
		/// used only for these three.
		/// </summary>
		public const int ProcedureParameter = 191;
		public const int ProcParamName = 192;
		public const int ProcParamDataType = 193;
		public const int ProcParamDefaultValue = 194;
		/// <summary>
		/// Functions use Create-then-Alter order (195, 196), the reverse of procedures at 181 and
		/// 182. Code that pairs a Create constant with its Alter twin cannot assume Alter = Create
		/// + 1 across statement kinds.
		/// </summary>
		public const int CreateFunctionStatement = 195;
		public const int AlterFunctionStatement = 196;
		public const int FunctionName = 197;
		public const int FunctionReturns = 198;
		public const int FunctionReturnsTable = 199;
		public const int FunctionTableVariable = 200;
		public const int FunctionTableProperties = 201;
		public const int FunctionOrderClause = 202;
		public const int FunctionReturnSelect = 203;
		/// <summary>
		/// CalledOnNull 204 and ReturnsNullOnNull 205 are adjacent. The words CALLED 782, RETURNS
		/// 765, NULL 781 and ON 779 are separate upper-case values.
		/// </summary>
		public const int CalledOnNull = 204;
		public const int ReturnsNullOnNull = 205;
		/// <summary>
		/// CreateTableStatement 206 and AlterTableStatement 207 follow Create-then-Alter order. The
		/// longer family of AlterTable sub-names is not adjacent to them; it resumes at
		/// AlterTableAdd 274, after the declare, set, if, while and execute names, so a range test
		/// around 206 does not include it.
		/// </summary>
		public const int CreateTableStatement = 206;
		public const int AlterTableStatement = 207;
		/// <summary>
		/// TableName 208, TableObject 58 and TABLE 769 are three separate values for names that
		/// share the word Table.
		/// </summary>
		public const int TableName = 208;
		public const int TablePropertyList = 209;
		public const int ColumnDefinition = 210;
		public const int ColumnExpression = 211;
		public const int ColumnArguments = 212;
		public const int WithValues = 213;
		/// <summary>
		/// TableConstraint 214 and ColumnConstraint 215 are one apart, and EdgeConstraint 216
		/// follows them. CheckConstraint sits at 226, ten further on, after the placement names and
		/// ConstraintName.
		/// </summary>
		public const int TableConstraint = 214;
		public const int ColumnConstraint = 215;
		public const int EdgeConstraint = 216;
		public const int ConstraintWith = 217;
		public const int InlineIndex = 218;
		/// <summary>
		/// OnPartition 219, OnFilegroup 220, OnDefault 221 and OnNothing 222 form a block of four.
		/// OnNothing is a real value, 222, and not 0, so a zero type never means OnNothing.
		/// </summary>
		public const int OnPartition = 219;
		public const int OnFilegroup = 220;
		public const int OnDefault = 221;
		public const int OnNothing = 222;
		public const int ConstraintName = 223;
		/// <summary>
		/// PrimaryKey 224 and ForeignKey 225 are adjacent, while PRIMARY 795, KEY 804 and FOREIGN
		/// 1413 are scattered upper-case constants.
		/// </summary>
		public const int PrimaryKey = 224;
		public const int ForeignKey = 225;
		public const int CheckConstraint = 226;
		public const int Persisted = 227;
		public const int OrderedColumn = 228;
		public const int OrderedColumnList = 229;
		public const int EdgeConstraintConnectionList = 230;
		/// <summary>
		/// NotNull = 231 is one constant, distinct from the pair NOT 787 and NULL 781 and from
		/// IsNull 103 and IsNotNull 104.
		/// </summary>
		public const int NotNull = 231;
		/// <summary>
		/// OnDelete 232 and OnUpdate 233 are followed by four action names, ending with
		/// UnknownDeleteUpdateAction 237. A new action added after that would take 238 and push
		/// PartitionScheme and everything after it up by one.
		/// </summary>
		public const int OnDelete = 232;
		public const int OnUpdate = 233;
		public const int NoAction = 234;
		public const int SetNull = 235;
		public const int SetDefault = 236;
		public const int UnknownDeleteUpdateAction = 237;
		/// <summary>
		/// PartitionScheme 238 is unrelated by number to PartitionSchemeName 415 and
		/// PartitionSchemeFilegroups 416, so the longer names are not found by adding a small
		/// offset to 238.
		/// </summary>
		public const int PartitionScheme = 238;
		public const int PartitionColumn = 239;
		public const int IdentityColumn = 240;
		public const int IdentityParameters = 241;
		/// <summary>
		/// The five DataMasking names take 242 to 246. The words MASK 1143, MASKED 1233 and UNMASK
		/// 1173 are separate upper-case values.
		/// </summary>
		public const int DataMaskingFunction = 242;
		public const int DataMaskingFunctionCall = 243;
		public const int DataMaskingAdd = 244;
		public const int DataMaskingDrop = 245;
		public const int DataMaskingAlter = 246;
		/// <summary>
		/// DeclareStatement 247 and DeclareCursorStatement 248 differ by one. The Declare sub-names
		/// continue to DeclareCursorFor 254, and FetchInto 255 closes the group even though its
		/// name has no Declare prefix.
		/// </summary>
		public const int DeclareStatement = 247;
		public const int DeclareCursorStatement = 248;
		public const int DeclareVariable = 249;
		public const int DeclareVariableName = 250;
		public const int DeclareAsType = 251;
		public const int DeclareAsTable = 252;
		public const int DeclareAsCursor = 253;
		public const int DeclareCursorFor = 254;
		public const int FetchInto = 255;
		/// <summary>
		/// The Set prefix here, SetVariableStatement 256 to SetClrFunction 258, is shared with
		/// SetNull 235, SetDefault 236 and SetEventOption 525, so a name prefix does not tell which
		/// block a value belongs to.
		/// </summary>
		public const int SetVariableStatement = 256;
		public const int SetSessionStatement = 257;
		public const int SetClrFunction = 258;
		/// <summary>
		/// IfStatement 259, IfSucceedsPart 260 and IfElsePart 261 come just before WhileStatement
		/// 262. The upper-case IF is 908 and WHILE is 1422.
		/// </summary>
		public const int IfStatement = 259;
		public const int IfSucceedsPart = 260;
		public const int IfElsePart = 261;
		public const int WhileStatement = 262;
		/// <summary>
		/// Eleven Execute names occupy 263 to 273. EXEC 762 and EXECUTE 763 are two distinct
		/// numbers, so code that accepts either spelling must test both values.
		/// </summary>
		public const int ExecuteProcedureStatement = 263;
		public const int ExecuteAssignTo = 264;
		public const int ExecuteProcedureName = 265;
		public const int ExecuteProcedureGroup = 266;
		public const int ExecuteProcedureVariable = 267;
		public const int ExecuteProcedureParameterList = 268;
		public const int ExecuteProcedureParameter = 269;
		public const int ExecuteParamName = 270;
		public const int ExecuteParamValue = 271;
		public const int ExecuteString = 272;
		public const int ExecuteStringString = 273;
		/// <summary>
		/// AlterTableAdd 274 starts the alter-table sub-names, which run to AlterTableDropColumn
		/// 292 and the PartitionSource/PartitionTarget pair at 293 and 294. Add comes one below
		/// Drop here: 274 and 275.
		/// </summary>
		public const int AlterTableAdd = 274;
		public const int AlterTableDrop = 275;
		public const int AlterTableAlterColumn = 276;
		public const int AlterTableConstraint = 277;
		public const int AlterTableSwitch = 278;
		public const int AlterTableTrigger = 279;
		public const int AlterTableFiletableNamespace = 280;
		public const int AlterTableSet = 281;
		/// <summary>
		/// AlterTableOrIndexRebuild 282 and AlterTableOrIndexRebuildPartition 283 have both Table
		/// and Index in their names. The AlterIndex names that follow start at 295, twelve values
		/// later.
		/// </summary>
		public const int AlterTableOrIndexRebuild = 282;
		public const int AlterTableOrIndexRebuildPartition = 283;
		public const int AlterColumnCollation = 284;
		public const int AlterColumnNull = 285;
		public const int AlterColumnAdd = 286;
		public const int AlterColumnDrop = 287;
		public const int AlterTableRemoteDataArchive = 288;
		/// <summary>
		/// WithCheck 289 and WithNoCheck 290 sit inside the alter-table run, one apart. NOCHECK
		/// 1231 and CHECK 911 are the upper-case forms.
		/// </summary>
		public const int WithCheck = 289;
		public const int WithNoCheck = 290;
		public const int AlterTableDropConstraint = 291;
		public const int AlterTableDropColumn = 292;
		public const int PartitionSource = 293;
		public const int PartitionTarget = 294;
		/// <summary>
		/// The six AlterIndex names take 295 to 300. AlterIndexStatement itself is at 377, next to
		/// CreateIndexStatement 376, so it is not covered by a 295..300 range.
		/// </summary>
		public const int AlterIndexDisable = 295;
		public const int AlterIndexReorganize = 296;
		public const int AlterIndexSet = 297;
		public const int AlterIndexAbort = 298;
		public const int AlterIndexPause = 299;
		public const int AlterIndexResume = 300;
		/// <summary>
		/// CreateExternalTableStatement 301 has no Alter twin. The next constant, SchemaStatement
		/// 302, differs from SchemaStatements 367 only by its final s, and the two are 65 apart.
		/// </summary>
		public const int CreateExternalTableStatement = 301;
		public const int SchemaStatement = 302;
		/// <summary>
		/// CreateSequenceStatement 303 and AlterSequenceStatement 304 keep Create-then-Alter order.
		/// Their option names run from AsType 305 to NoCache 315.
		/// </summary>
		public const int CreateSequenceStatement = 303;
		public const int AlterSequenceStatement = 304;
		public const int AsType = 305;
		public const int StartWith = 306;
		public const int IncrementBy = 307;
		/// <summary>
		/// Each sequence setting is followed directly by its No form: MinValue 308/NoMinValue 309,
		/// MaxValue 310/NoMaxValue 311, Cycle 312/NoCycle 313, Cache 314/NoCache 315. The
		/// upper-case MINVALUE 880, MAXVALUE 882, CYCLE 883 and CACHE 884 are separate constants.
		/// </summary>
		public const int MinValue = 308;
		public const int NoMinValue = 309;
		public const int MaxValue = 310;
		public const int NoMaxValue = 311;
		public const int Cycle = 312;
		public const int NoCycle = 313;
		public const int Cache = 314;
		public const int NoCache = 315;
		/// <summary>
		/// CreateMiscStatement 316 and AlterMiscStatement 317 are one apart, like most Create/Alter
		/// pairs that list Create first.
		/// </summary>
		public const int CreateMiscStatement = 316;
		public const int AlterMiscStatement = 317;
		/// <summary>
		/// CreateTriggerStatement 318 through OnDatabase 327 form one block of ten values for
		/// trigger-named constants.
		/// </summary>
		public const int CreateTriggerStatement = 318;
		public const int AlterTriggerStatement = 319;
		public const int TriggerName = 320;
		public const int TriggerOnWhat = 321;
		public const int TriggerWhen = 322;
		public const int TriggerEvents = 323;
		public const int TriggerStatements = 324;
		public const int TriggerExternalName = 325;
		/// <summary>
		/// OnAllServer 326 and OnDatabase 327 are unrelated by number to EventOnServer 425 and
		/// EventOnDatabase 426, although the names share words.
		/// </summary>
		public const int OnAllServer = 326;
		public const int OnDatabase = 327;
		/// <summary>
		/// CreateViewStatement 328 and AlterViewStatement 329 are followed by four View parts
		/// ending at ViewSelect 333. VIEW 910 and VIEWS 1395 are separate upper-case constants.
		/// </summary>
		public const int CreateViewStatement = 328;
		public const int AlterViewStatement = 329;
		public const int ViewName = 330;
		public const int ViewColumns = 331;
		public const int ViewAttributes = 332;
		public const int ViewSelect = 333;
		/// <summary>
		/// CreateRuleStatement 334 and CreateDefaultStatement 337 have no Alter counterpart. Their
		/// parts follow each one directly.
		/// </summary>
		public const int CreateRuleStatement = 334;
		public const int RuleName = 335;
		public const int RuleCondition = 336;
		/// <summary>
		/// DefaultName 338 and DefaultExpression 339 are unrelated to OnDefault 221, SetDefault 236
		/// and DEFAULT 783.
		/// </summary>
		public const int CreateDefaultStatement = 337;
		public const int DefaultName = 338;
		public const int DefaultExpression = 339;
		/// <summary>
		/// CreateUserStatement 340 and AlterUserStatement 341 are followed by the user-name, from
		/// and default-schema parts at 342 to 344.
		/// </summary>
		public const int CreateUserStatement = 340;
		public const int AlterUserStatement = 341;
		public const int CreateUserName = 342;
		public const int CreateUserFrom = 343;
		public const int CreateUserDefaultSchema = 344;
		/// <summary>
		/// Four From names, 345 to 348, are followed by WithoutLogin 349. LoginFrom 453 uses the
		/// same two words in reverse order and is a different value.
		/// </summary>
		public const int FromLogin = 345;
		public const int FromCertificate = 346;
		public const int FromAsymmetricKey = 347;
		public const int FromExternalProvider = 348;
		public const int WithoutLogin = 349;
		/// <summary>
		/// AlterAuthorizationStatement 350 has no Create counterpart. Its parts, AuthEntityType 351
		/// to SearchPropertyList 356, follow directly.
		/// </summary>
		public const int AlterAuthorizationStatement = 350;
		public const int AuthEntityType = 351;
		public const int AuthEntityName = 352;
		public const int AuthPrincipal = 353;
		public const int SchemaOwner = 354;
		public const int XmlSchemaCollection = 355;
		public const int SearchPropertyList = 356;
		/// <summary>
		/// Four role statements take 357 to 360, including a separate CreateServerRoleStatement
		/// 360. RoleName 361 and RoleAuthorization 362 follow them, and ServerRole 640 is another
		/// unrelated value.
		/// </summary>
		public const int CreateRoleStatement = 357;
		public const int AlterRoleStatement = 358;
		public const int AlterRoleAddMemberStatement = 359;
		public const int CreateServerRoleStatement = 360;
		public const int RoleName = 361;
		public const int RoleAuthorization = 362;
		/// <summary>
		/// SchemaAuthorization 366, RoleAuthorization 362 and AssemblyAuthorization 371 each give
		/// an authorization part its own number, so code must name the one for the statement it
		/// handles.
		/// </summary>
		public const int CreateSchemaStatement = 363;
		public const int AlterSchemaStatement = 364;
		public const int SchemaName = 365;
		public const int SchemaAuthorization = 366;
		public const int SchemaStatements = 367;
		/// <summary>
		/// AssemblyDropFile 373 comes before AssemblyAddFile 374, the reverse of the AlterTableAdd
		/// 274 / AlterTableDrop 275 order, so Add and Drop do not keep a fixed relative position.
		/// </summary>
		public const int CreateAssemblyStatement = 368;
		public const int AlterAssemblyStatement = 369;
		public const int AssemblyName = 370;
		public const int AssemblyAuthorization = 371;
		public const int AssemblyFrom = 372;
		public const int AssemblyDropFile = 373;
		public const int AssemblyAddFile = 374;
		public const int AssemblyFile = 375;
		/// <summary>
		/// CreateIndexStatement 376 and AlterIndexStatement 377 are followed by five Index parts
		/// ending at IndexWhere 382. CreateSpatialIndexStatement 383 comes right after them.
		/// </summary>
		public const int CreateIndexStatement = 376;
		public const int AlterIndexStatement = 377;
		public const int IndexType = 378;
		public const int IndexName = 379;
		public const int IndexOn = 380;
		public const int IndexIncluding = 381;
		public const int IndexWhere = 382;
		public const int CreateSpatialIndexStatement = 383;
		public const int SpatialIndexUsing = 384;
		/// <summary>
		/// CreateTypeStatement 385 to TypeTable 389 form one block. TypeColumn 498 appears much
		/// later among the full-text names and is not part of it.
		/// </summary>
		public const int CreateTypeStatement = 385;
		public const int TypeName = 386;
		public const int TypeFrom = 387;
		public const int TypeExternalName = 388;
		public const int TypeTable = 389;
		/// <summary>
		/// CreateExternalDataSourceStatement 390 is followed directly by the XML schema collection
		/// statements at 391 and 392.
		/// </summary>
		public const int CreateExternalDataSourceStatement = 390;
		public const int CreateXmlSchemaCollectionStatement = 391;
		public const int AlterXmlSchemaCollectionStatement = 392;
		public const int XmlSchemaName = 393;
		public const int XmlSchema = 394;
		/// <summary>
		/// CreateExternalFileFormatStatement 395 and ExternalFileFormatType 396 are a pair. The
		/// many format words, such as PARQUET 1066 and DELIMITEDTEXT 1069, are upper-case constants
		/// elsewhere.
		/// </summary>
		public const int CreateExternalFileFormatStatement = 395;
		public const int ExternalFileFormatType = 396;
		/// <summary>
		/// CreateStatisticsStatement 397 and its parts up to StatisticsWhere 401 are far from
		/// UpdateStatisticsStatement 578, 181 higher.
		/// </summary>
		public const int CreateStatisticsStatement = 397;
		public const int StatisticsName = 398;
		public const int StatisticsTable = 399;
		public const int StatisticsColumns = 400;
		public const int StatisticsWhere = 401;
		/// <summary>
		/// CreatePartitionFunctionStatement 402 and AlterPartitionFunctionStatement 403 are
		/// followed by nine partition parts ending at 412.
		/// </summary>
		public const int CreatePartitionFunctionStatement = 402;
		public const int AlterPartitionFunctionStatement = 403;
		public const int PartitionName = 404;
		public const int PartitionDataType = 405;
		public const int PartitionRange = 406;
		public const int PartitionValues = 407;
		public const int PartitionAlterType = 408;
		public const int PartitionAlterBoundary = 409;
		public const int PartitionMerge = 410;
		public const int PartitionSplit = 411;
		public const int PartitionSomething = 412;
		/// <summary>
		/// CreatePartitionSchemeStatement 413 and AlterPartitionSchemeStatement 414 precede
		/// PartitionSchemeName 415 and PartitionSchemeFilegroups 416.
		/// </summary>
		public const int CreatePartitionSchemeStatement = 413;
		public const int AlterPartitionSchemeStatement = 414;
		public const int PartitionSchemeName = 415;
		public const int PartitionSchemeFilegroups = 416;
		/// <summary>
		/// CreateSynonymStatement 417, SynonymName 418 and SynonymObject 419 form a block of three
		/// with no Alter form.
		/// </summary>
		public const int CreateSynonymStatement = 417;
		public const int SynonymName = 418;
		public const int SynonymObject = 419;
		/// <summary>
		/// CreateEventNotificationStatement 420 starts a nine-value block ending at WithFanIn 428.
		/// EventNotification 628 and DatabaseEventNotification 627 are separate values further
		/// down.
		/// </summary>
		public const int CreateEventNotificationStatement = 420;
		public const int EventNotName = 421;
		public const int EventOnWhat = 422;
		public const int EventTypes = 423;
		public const int EventBroker = 424;
		public const int EventOnServer = 425;
		public const int EventOnDatabase = 426;
		public const int EventOnQueue = 427;
		public const int WithFanIn = 428;
		/// <summary>
		/// CreateMessageTypeStatement 429 to WithSchemaCollection 433 form one block. MessageType
		/// 629 and PermissionMessageType 735 are other, unrelated values.
		/// </summary>
		public const int CreateMessageTypeStatement = 429;
		public const int MessageTypeName = 430;
		public const int MessageTypeAuth = 431;
		public const int MessageTypeValidation = 432;
		public const int WithSchemaCollection = 433;
		/// <summary>
		/// CreateContractStatement 434 to ContractSentBy 438 form one block of five.
		/// </summary>
		public const int CreateContractStatement = 434;
		public const int ContractName = 435;
		public const int ContractAuth = 436;
		public const int ContractMessages = 437;
		public const int ContractSentBy = 438;
		/// <summary>
		/// CreateQueueStatement 439 to QueueActivation 442 are followed by CreateRouteStatement 443
		/// and its two parts.
		/// </summary>
		public const int CreateQueueStatement = 439;
		public const int QueueName = 440;
		public const int QueueFilegroup = 441;
		public const int QueueActivation = 442;
		public const int CreateRouteStatement = 443;
		public const int RouteName = 444;
		public const int RouteAuth = 445;
		/// <summary>
		/// CreateRemoteServiceBindingStatement 446 to ServiceBindingService 449 form a block of
		/// four. RemoteServiceBinding 630 and PermissionRemoteServiceBinding 732 are separate
		/// values.
		/// </summary>
		public const int CreateRemoteServiceBindingStatement = 446;
		public const int ServiceBindingName = 447;
		public const int ServiceBindingAuth = 448;
		public const int ServiceBindingService = 449;
		/// <summary>
		/// CreateLoginStatement 450, LoginName 451, LoginWith 452 and LoginFrom 453 form a block of
		/// four. LOGIN is 1006.
		/// </summary>
		public const int CreateLoginStatement = 450;
		public const int LoginName = 451;
		public const int LoginWith = 452;
		public const int LoginFrom = 453;
		/// <summary>
		/// The three XML index statements take 454 to 456, and their parts continue to 470.
		/// </summary>
		public const int CreateXmlIndexStatement = 454;
		public const int CreatePrimaryXmlIndexStatement = 455;
		public const int CreateSelectiveXmlIndexStatement = 456;
		public const int XmlIndexName = 457;
		public const int XmlIndexObject = 458;
		public const int XmlIndexUsing = 459;
		/// <summary>
		/// The Selective names fill 460 to 470, eleven values, so the selective XML index parts are
		/// contiguous and can be range-tested.
		/// </summary>
		public const int SelectiveXmlIndexNamespace = 460;
		public const int SelectiveXmlIndexNamespaceList = 461;
		public const int SelectiveXmlIndexPath = 462;
		public const int SelectiveXmlIndexPathList = 463;
		public const int SelectiveXmlIndexPathIsSingleton = 464;
		public const int SelectiveXmlIndexPathIsXquery = 465;
		public const int SelectiveXmlIndexPathIsSql = 466;
		public const int SelectiveXmlIndexPathSqlType = 467;
		public const int SelectiveXmlIndexPathXqueryTypeDescription = 468;
		public const int SelectiveXmlIndexPathXqueryMaxLength = 469;
		public const int SelectiveXmlIndexPathXqueryIsNode = 470;
		/// <summary>
		/// CreateSymmetricKeyStatement 471 and CreateAsymmetricKeyStatement 472 share the Key parts
		/// 473 to 476 that follow. SymmetricKey 632 and AsymmetricKey 633 are separate values
		/// further down.
		/// </summary>
		public const int CreateSymmetricKeyStatement = 471;
		public const int CreateAsymmetricKeyStatement = 472;
		public const int KeyName = 473;
		public const int KeyAuth = 474;
		public const int KeyFrom = 475;
		public const int KeyEncryption = 476;
		public const int ExecutableFile = 477;
		/// <summary>
		/// CreateApplicationRoleStatement 478 is a single value. CreateAggregateStatement 479 and
		/// its three parts follow it.
		/// </summary>
		public const int CreateApplicationRoleStatement = 478;
		public const int CreateAggregateStatement = 479;
		public const int AggregateName = 480;
		public const int AggregateReturnType = 481;
		public const int AggregateExternalName = 482;
		/// <summary>
		/// CreateFulltextCatalogStatement 483 to AsDefault 488 form one block of six.
		/// FulltextCatalog 634 is a separate value.
		/// </summary>
		public const int CreateFulltextCatalogStatement = 483;
		public const int FulltextCatalogName = 484;
		public const int FulltextCatalogFilegroup = 485;
		public const int FulltextCatalogPath = 486;
		public const int FulltextCatalogAuth = 487;
		public const int AsDefault = 488;
		/// <summary>
		/// CreateFulltextIndexStatement 489 and AlterFulltextIndexStatement 490 head a run ending
		/// at WithNoPopulation 502, with TypeColumn 498 inside it.
		/// </summary>
		public const int CreateFulltextIndexStatement = 489;
		public const int AlterFulltextIndexStatement = 490;
		public const int FulltextIndexTable = 491;
		public const int FulltextIndexColumns = 492;
		public const int FulltextIndexKeyIndex = 493;
		public const int FulltextIndexCatalog = 494;
		public const int FulltextIndexSearchPropertyList = 495;
		public const int FulltextIndexColumn = 496;
		public const int FulltextIndexAlterColumn = 497;
		public const int TypeColumn = 498;
		public const int FulltextIndexSetChangeTracking = 499;
		public const int FulltextIndexSetStoplist = 500;
		public const int FulltextIndexSetSearchPropertyList = 501;
		public const int WithNoPopulation = 502;
		/// <summary>
		/// CreateFulltextStoplistStatement 503 to FulltextStoplistAuth 507 form one block. STOPLIST
		/// is 1049.
		/// </summary>
		public const int CreateFulltextStoplistStatement = 503;
		public const int AlterFulltextStoplistStatement = 504;
		public const int FulltextStoplistFrom = 505;
		public const int FulltextStoplistFromSys = 506;
		public const int FulltextStoplistAuth = 507;
		/// <summary>
		/// CreateSearchPropertyListStatement 508 and AlterSearchPropertyListStatement 509 differ
		/// from SearchPropertyList 356, FulltextIndexSearchPropertyList 495 and
		/// FulltextIndexSetSearchPropertyList 501.
		/// </summary>
		public const int CreateSearchPropertyListStatement = 508;
		public const int AlterSearchPropertyListStatement = 509;
		/// <summary>
		/// CreateServiceStatement 510 to ServiceContracts 514 form one block. SERVICE is 918.
		/// </summary>
		public const int CreateServiceStatement = 510;
		public const int ServiceName = 511;
		public const int ServiceAuth = 512;
		public const int ServiceQueue = 513;
		public const int ServiceContracts = 514;
		/// <summary>
		/// The eleven event-session names run from AddDropEventSession 515 to SetEventOption 525,
		/// and none of them has a Create prefix.
		/// </summary>
		public const int AddDropEventSession = 515;
		public const int AddDropEventTarget = 516;
		public const int EventSessionOptions = 517;
		public const int EventPredicate = 518;
		public const int EventSessionAction = 519;
		public const int EventSessionActionList = 520;
		public const int EventSpecifier = 521;
		public const int EventSessionOptionsList = 522;
		public const int EventSessionOption = 523;
		public const int SetEventOptionsList = 524;
		public const int SetEventOption = 525;
		/// <summary>
		/// CreateSecurityPolicyStatement 526 to WithStateClause 530 form one block of five.
		/// </summary>
		public const int CreateSecurityPolicyStatement = 526;
		public const int AlterSecurityPolicyStatement = 527;
		public const int AddFilterPredicateClause = 528;
		public const int AddBlockPredicateClause = 529;
		public const int WithStateClause = 530;
		/// <summary>
		/// CreateCertificateStatement 531 to CertificateActive 536 are followed by the two password
		/// names.
		/// </summary>
		public const int CreateCertificateStatement = 531;
		public const int CertificateName = 532;
		public const int CertificateAuth = 533;
		public const int CertificateFrom = 534;
		public const int CertificateGenerate = 535;
		public const int CertificateActive = 536;
		/// <summary>
		/// DecryptionByPassword 537 is one below EncryptionByPassword 538. DECRYPTION 992,
		/// ENCRYPTION 774 and PASSWORD 989 are separate upper-case values.
		/// </summary>
		public const int DecryptionByPassword = 537;
		public const int EncryptionByPassword = 538;
		/// <summary>
		/// DataCompression 539 to DataCompressionOption 543 form one block. DATA_COMPRESSION 818 is
		/// the upper-case form.
		/// </summary>
		public const int DataCompression = 539;
		public const int CompressionOnPartitions = 540;
		public const int CompressionPartitionList = 541;
		public const int CompressionPartitionRange = 542;
		public const int DataCompressionOption = 543;
		public const int FileTableOption = 544;
		/// <summary>
		/// SystemVersioningOption 545, SystemVersioning 744 and SYSTEM_VERSIONING 885 are three
		/// distinct values for names built on the same words.
		/// </summary>
		public const int SystemVersioningOption = 545;
		/// <summary>
		/// CreateResourcePoolStatement 546 to WorkloadGroupUsing 550 form one block. The words
		/// RESOURCE 993, POOL 994 and WORKLOAD 995 are adjacent upper-case values.
		/// </summary>
		public const int CreateResourcePoolStatement = 546;
		public const int AlterResourcePoolStatement = 547;
		public const int CreateWorkloadGroupStatement = 548;
		public const int AlterWorkloadGroupStatement = 549;
		public const int WorkloadGroupUsing = 550;
		/// <summary>
		/// WithXmlNamespaces 551 sits just before the CTE names 552 to 556. XMLNAMESPACES is 1014.
		/// </summary>
		public const int WithXmlNamespaces = 551;
		public const int WithCteStatement = 552;
		public const int WithCteList = 553;
		public const int WithCte = 554;
		public const int WithQuery = 555;
		public const int WithAlias = 556;
		/// <summary>
		/// The nine Insert names take 557 to 565. INSERT is 875, so an upper-case keyword and a
		/// node name never share a number.
		/// </summary>
		public const int InsertStatement = 557;
		public const int InsertTop = 558;
		public const int InsertInto = 559;
		public const int InsertColumns = 560;
		public const int InsertDefaultValues = 561;
		public const int InsertValues = 562;
		public const int InsertValueList = 563;
		public const int InsertExec = 564;
		public const int InsertSelect = 565;
		/// <summary>
		/// UpdateStatement 566 to UpdateTable 571 precede the UpdateText names 572 to 577. The two
		/// blocks are adjacent but distinct.
		/// </summary>
		public const int UpdateStatement = 566;
		public const int UpdateSet = 567;
		public const int UpdateSetCompound = 568;
		public const int UpdateSetList = 569;
		public const int UpdateCurrentOf = 570;
		public const int UpdateTable = 571;
		public const int UpdateTextStatement = 572;
		public const int UpdateTextColumnInfo = 573;
		public const int UpdateTextArguments = 574;
		public const int UpdateTextInsertDeleteOffset = 575;
		public const int UpdateTextInsertData = 576;
		public const int UpdateTextTableSource = 577;
		/// <summary>
		/// UpdateStatisticsStatement 578, UpdateStatList 579 and UpdateOption 580 close the
		/// Update-prefixed run that began at 566.
		/// </summary>
		public const int UpdateStatisticsStatement = 578;
		public const int UpdateStatList = 579;
		public const int UpdateOption = 580;
		/// <summary>
		/// DeleteStatement 581, DeleteCurrentOf 582 and DeleteTable 583 parallel UpdateCurrentOf
		/// 570 and UpdateTable 571, but the offsets differ (12 and 12, against DeleteStatement −
		/// UpdateStatement = 15).
		/// </summary>
		public const int DeleteStatement = 581;
		public const int DeleteCurrentOf = 582;
		public const int DeleteTable = 583;
		/// <summary>
		/// MergeStatement 584 to MergeOption 593 form a block of ten, with the three When names at
		/// 590 to 592 inside it.
		/// </summary>
		public const int MergeStatement = 584;
		public const int MergeTables = 585;
		public const int MergeTarget = 586;
		public const int MergeSource = 587;
		public const int MergeAction = 588;
		public const int MergeActionList = 589;
		public const int WhenMatched = 590;
		public const int WhenNotMatchedByTarget = 591;
		public const int WhenNotMatchedBySource = 592;
		public const int MergeOption = 593;
		/// <summary>
		/// OutputClause 594 to OutputInto 596 form one block. OUT is 1364 and OUTPUT is 1365.
		/// </summary>
		public const int OutputClause = 594;
		public const int OutputClauseList = 595;
		public const int OutputInto = 596;
		/// <summary>
		/// AlterTableChangeTracking 597 sits outside the alter-table run that ends at 294.
		/// ChangeTracking 638 and CHANGE_TRACKING 1051 are separate values.
		/// </summary>
		public const int AlterTableChangeTracking = 597;
		/// <summary>
		/// ChangeTableChanges 598 to ChangeTableValueList 601 are followed by
		/// WithChangeTrackingContextStatement 602, the last statement name before the error names.
		/// </summary>
		public const int ChangeTableChanges = 598;
		public const int ChangeTableVersion = 599;
		public const int ChangeTableColumnList = 600;
		public const int ChangeTableValueList = 601;
		public const int WithChangeTrackingContextStatement = 602;
		/// <summary>
		/// Error 603 and ERROR 1095, like Partial 604 and PARTIAL 802, differ only in case.
		/// ErrorStatement 606, ErrorExpression 607 and ErrorSearchCondition 608 follow Skipped 605.
		/// </summary>
		public const int Error = 603;
		public const int Partial = 604;
		public const int Skipped = 605;
		public const int ErrorStatement = 606;
		public const int ErrorExpression = 607;
		public const int ErrorSearchCondition = 608;
		/// <summary>
		/// LabelStatement 609 and LABEL 1351 are distinct values.
		/// </summary>
		public const int LabelStatement = 609;
		/// <summary>
		/// TryCatchStatement 610 to EndCatch 614 form a block of five. TRY is 1389 and CATCH is
		/// 1326.
		/// </summary>
		public const int TryCatchStatement = 610;
		public const int TryBlock = 611;
		public const int EndTry = 612;
		public const int CatchBlock = 613;
		public const int EndCatch = 614;
		/// <summary>
		/// GrantStatement 615, RevokeStatement 616 and DenyStatement 617 are consecutive. The same
		/// words also appear as GRANT 1131, REVOKE 1164, DENY 1157 and as PerGrant 704, PerRevoke
		/// 713, PerDeny 698, so each word has three unrelated numbers.
		/// </summary>
		public const int GrantStatement = 615;
		public const int RevokeStatement = 616;
		public const int DenyStatement = 617;
		public const int GrantPermissions = 618;
		public const int GrantOnWhat = 619;
		public const int GrantTo = 620;
		public const int GrantAs = 621;
		/// <summary>
		/// Permission 622, PermissionList 623 and PermissionGroup 624 differ from the later
		/// Permission-prefixed names 732 to 742.
		/// </summary>
		public const int Permission = 622;
		public const int PermissionList = 623;
		public const int PermissionGroup = 624;
		/// <summary>
		/// DatabaseAudit 625 to ColumnMasterKeyDefinition 642 are eighteen consecutive names for
		/// kinds of objects.
		/// </summary>
		public const int DatabaseAudit = 625;
		public const int DatabaseDdlTrigger = 626;
		public const int DatabaseEventNotification = 627;
		public const int EventNotification = 628;
		public const int MessageType = 629;
		public const int RemoteServiceBinding = 630;
		public const int ApplicationRole = 631;
		public const int SymmetricKey = 632;
		public const int AsymmetricKey = 633;
		public const int FulltextCatalog = 634;
		public const int LinkedServer = 635;
		public const int ServerState = 636;
		public const int DatabaseState = 637;
		public const int ChangeTracking = 638;
		public const int AvailabilityGroup = 639;
		public const int ServerRole = 640;
		public const int ColumnEncryptionKeyDefinition = 641;
		public const int ColumnMasterKeyDefinition = 642;
		/// <summary>
		/// AllPrivileges 643, WithGrantOption 644 and GrantOptionFor 645 sit between the
		/// object-kind names and the Per run.
		/// </summary>
		public const int AllPrivileges = 643;
		public const int WithGrantOption = 644;
		public const int GrantOptionFor = 645;
		/// <summary>
		/// The 86 Per-prefixed constants run without a break from 646 to 731, so 646 &lt;= t
		/// &amp;&amp; t &lt;= 731 covers exactly them. Adding one inside would shift every value
		/// from there to ML_COMMENT.
		/// </summary>
		public const int PerAdministerBulkOperations = 646;
		public const int PerAlter = 647;
		public const int PerAlterAny = 648;
		public const int PerAuthenticate = 649;
		public const int PerAuthenticateServer = 650;
		public const int PerBackup = 651;
		public const int PerBackupDatabase = 652;
		public const int PerBackupLog = 653;
		public const int PerBeginTransaction = 654;
		public const int PerCheckpoint = 655;
		public const int PerCommitTransaction = 656;
		public const int PerConnect = 657;
		public const int PerConnectReplication = 658;
		public const int PerConnectSql = 659;
		public const int PerControl = 660;
		public const int PerControlServer = 661;
		/// <summary>
		/// The PerCreate names are 34 consecutive values, 662 to 695, inside the larger Per run.
		/// </summary>
		public const int PerCreateDatabase = 662;
		public const int PerCreateDatabaseDdlEventNotification = 663;
		public const int PerCreateDefault = 664;
		public const int PerCreateFunction = 665;
		public const int PerCreateIndex = 666;
		public const int PerCreateProcedure = 667;
		public const int PerCreateRule = 668;
		public const int PerCreateSchema = 669;
		public const int PerCreateTable = 670;
		public const int PerCreateTrigger = 671;
		public const int PerCreateView = 672;
		public const int PerCreateSynonym = 673;
		public const int PerCreateDdlEventNotification = 674;
		public const int PerCreateTraceEventNotification = 675;
		public const int PerCreateMessageType = 676;
		public const int PerCreateContract = 677;
		public const int PerCreateQueue = 678;
		public const int PerCreateService = 679;
		public const int PerCreateRoute = 680;
		public const int PerCreateCertificate = 681;
		public const int PerCreateRemoteServiceBinding = 682;
		public const int PerCreateAssembly = 683;
		public const int PerCreateXmlSchemaCollection = 684;
		public const int PerCreateEndpoint = 685;
		public const int PerCreateAsymmetricKey = 686;
		public const int PerCreateSymmetricKey = 687;
		public const int PerCreateRole = 688;
		public const int PerCreateServerRole = 689;
		public const int PerCreateType = 690;
		public const int PerCreateAggregate = 691;
		public const int PerCreateFulltextCatalog = 692;
		public const int PerCreateSequence = 693;
		public const int PerCreateAnyDatabase = 694;
		public const int PerCreateAvailabilityGroup = 695;
		public const int PerDbcc = 696;
		public const int PerDelete = 697;
		public const int PerDeny = 698;
		public const int PerDrop = 699;
		public const int PerDumpDatabase = 700;
		public const int PerDumpTransaction = 701;
		public const int PerExecute = 702;
		public const int PerExternalAccessAssembly = 703;
		public const int PerGrant = 704;
		public const int PerImpersonate = 705;
		public const int PerInsert = 706;
		public const int PerPrint = 707;
		public const int PerRaiserror = 708;
		public const int PerReadtext = 709;
		public const int PerReceive = 710;
		public const int PerReferences = 711;
		public const int PerRestore = 712;
		public const int PerRevoke = 713;
		public const int PerRollbackTransaction = 714;
		public const int PerSaveTransaction = 715;
		public const int PerSelect = 716;
		public const int PerSend = 717;
		public const int PerSet = 718;
		public const int PerShowplan = 719;
		public const int PerShutdown = 720;
		public const int PerSubscribeQueryNotifications = 721;
		public const int PerTakeOwnership = 722;
		public const int PerTruncateTable = 723;
		public const int PerUnmask = 724;
		public const int PerUnsafeAssembly = 725;
		public const int PerUpdate = 726;
		public const int PerUpdateStatistics = 727;
		public const int PerUpdateText = 728;
		public const int PerView = 729;
		public const int PerViewAny = 730;
		public const int PerWriteText = 731;
		/// <summary>
		/// The eleven Permission names run from 732 to 742. No fixed offset maps an object kind to
		/// its Permission form: RemoteServiceBinding 630 becomes 732 (+102), FulltextCatalog 634
		/// becomes PermissionFullTextCatalog 734 (+100), and MessageType 629 becomes 735 (+106).
		/// </summary>
		public const int PermissionRemoteServiceBinding = 732;
		public const int PermissionApplicationRole = 733;
		public const int PermissionFullTextCatalog = 734;
		public const int PermissionMessageType = 735;
		public const int PermissionDatabase = 736;
		public const int PermissionSchema = 737;
		public const int PermissionXmlSchemaCollection = 738;
		public const int PermissionAsymmetricKey = 739;
		public const int PermissionSymmetricKey = 740;
		public const int PermissionUser = 741;
		public const int PermissionDatabaseScopedCredential = 742;
		/// <summary>
		/// TemporalTableColumnBounds 743 to AddSensitivityClassification 746 are four unrelated
		/// names placed after the permission names.
		/// </summary>
		public const int TemporalTableColumnBounds = 743;
		public const int SystemVersioning = 744;
		public const int GenerateAlwaysAsRow = 745;
		public const int AddSensitivityClassification = 746;
		/// <summary>
		/// JsonObjectFunction 747 to JsonNullClause 749 are the last values below GO. JSON_OBJECT
		/// is 1253, and "JSON_OBJECT" is also a string in s_FunctionNames.
		/// </summary>
		public const int JsonObjectFunction = 747;
		public const int JsonParameterExpressionList = 748;
		public const int JsonNullClause = 749;
		/// <summary>
		/// GO = 750 begins the second half of the numbering, where names are mostly upper-case
		/// words or punctuation names. From here to ML_COMMENT = 1446 there are 697 values.
		/// </summary>
		public const int GO = 750;
		public const int SEMICOLON = 751;
		/// <summary>
		/// PROCEDURE 752 and PROC 753 are two numbers for two spellings, so code accepting either
		/// has to test both.
		/// </summary>
		public const int PROCEDURE = 752;
		public const int PROC = 753;
		/// <summary>
		/// Integer = 754 is mixed-case among upper-case neighbours. The same is true of Variable
		/// 770, HexLiteral 836, Real 1026, Money 1320, Identifier 1322 and the literal names at
		/// 1397 and 1398, and their tokenNames_ entries keep that exact casing.
		/// </summary>
		public const int Integer = 754;
		public const int WITH = 755;
		public const int FOR = 756;
		public const int REPLICATION = 757;
		public const int AS = 758;
		public const int EXTERNAL = 759;
		public const int NAME = 760;
		/// <summary>
		/// Punctuation names are scattered rather than grouped: COMMA 761, LPAREN 767, RPAREN 768,
		/// EQUALS 778, COLON 789, DOT 1028, MINUS 1092, COLCOL 1132 and STAR 1248. No single range
		/// test covers them.
		/// </summary>
		public const int COMMA = 761;
		public const int EXEC = 762;
		public const int EXECUTE = 763;
		public const int FUNCTION = 764;
		public const int RETURNS = 765;
		public const int RETURN = 766;
		/// <summary>
		/// LPAREN 767 and RPAREN 768 are adjacent, so the closing value is the opening value plus
		/// one.
		/// </summary>
		public const int LPAREN = 767;
		public const int RPAREN = 768;
		public const int TABLE = 769;
		public const int Variable = 770;
		public const int BEGIN = 771;
		public const int ATOMIC = 772;
		public const int END = 773;
		public const int ENCRYPTION = 774;
		public const int SCHEMABINDING = 775;
		public const int NATIVE_COMPILATION = 776;
		public const int INLINE = 777;
		public const int EQUALS = 778;
		/// <summary>
		/// ON 779 and OFF 780 are adjacent, with ON first, and NULL follows at 781.
		/// </summary>
		public const int ON = 779;
		public const int OFF = 780;
		public const int NULL = 781;
		public const int CALLED = 782;
		public const int DEFAULT = 783;
		public const int RULE = 784;
		public const int CURSOR = 785;
		public const int VARYING = 786;
		public const int NOT = 787;
		/// <summary>
		/// ODBCFunction 788 and ODBCStringLiteral 1444 share a prefix but are 656 apart.
		/// </summary>
		public const int ODBCFunction = 788;
		public const int COLON = 789;
		public const int RECEIVE = 790;
		/// <summary>
		/// CREATE 791, OR 792 and ALTER 793 are consecutive.
		/// </summary>
		public const int CREATE = 791;
		public const int OR = 792;
		public const int ALTER = 793;
		public const int XML = 794;
		public const int PRIMARY = 795;
		public const int PARTITION = 796;
		public const int FULLTEXT = 797;
		public const int COLLATE = 798;
		public const int DATABASE = 799;
		public const int CONTAINMENT = 800;
		public const int NONE = 801;
		public const int PARTIAL = 802;
		public const int OF = 803;
		public const int KEY = 804;
		public const int ALGORITHM = 805;
		public const int BY = 806;
		public const int SERVER = 807;
		public const int CERTIFICATE = 808;
		public const int FILESTREAM = 809;
		public const int MEMORY_OPTIMIZED_DATA = 810;
		public const int UNIQUE = 811;
		public const int CLUSTERED = 812;
		public const int NONCLUSTERED = 813;
		public const int COLUMNSTORE = 814;
		public const int INDEX = 815;
		public const int INCLUDE = 816;
		public const int WHERE = 817;
		public const int DATA_COMPRESSION = 818;
		public const int ONLINE = 819;
		public const int WAIT_AT_LOW_PRIORITY = 820;
		public const int FILLFACTOR = 821;
		public const int MAX_DURATION = 822;
		public const int ABORT_AFTER_WAIT = 823;
		public const int SPATIAL = 824;
		public const int USING = 825;
		public const int ROW = 826;
		public const int PAGE = 827;
		public const int SCHEMA = 828;
		public const int AUTHORIZATION = 829;
		public const int STATISTICS = 830;
		public const int FULLSCAN = 831;
		public const int SAMPLE = 832;
		public const int PERCENT = 833;
		public const int ROWS = 834;
		public const int STATS_STREAM = 835;
		/// <summary>
		/// HexLiteral 836 sits between STATS_STREAM 835 and NORECOMPUTE 837 rather than near the
		/// other literal names, so literal kinds cannot be found by one range.
		/// </summary>
		public const int HexLiteral = 836;
		public const int NORECOMPUTE = 837;
		public const int INCREMENTAL = 838;
		public const int LOCATION = 839;
		public const int DATA_SOURCE = 840;
		public const int FILE_FORMAT = 841;
		public const int SCHEMA_NAME = 842;
		public const int OBJECT_NAME = 843;
		public const int DISTRIBUTION = 844;
		public const int REJECT_TYPE = 845;
		public const int PERCENTAGE = 846;
		public const int VALUE = 847;
		public const int REJECT_VALUE = 848;
		public const int REJECT_SAMPLE_VALUE = 849;
		public const int REPLICATED = 850;
		public const int ROUND_ROBIN = 851;
		public const int SHARDED = 852;
		public const int FILETABLE = 853;
		public const int EDGE = 854;
		public const int NODE = 855;
		public const int SEARCH = 856;
		public const int PROPERTY = 857;
		public const int LIST = 858;
		public const int FROM = 859;
		public const int ADD = 860;
		public const int DROP = 861;
		public const int PROPERTY_SET_GUID = 862;
		public const int PROPERTY_INT_ID = 863;
		public const int PROPERTY_DESCRIPTION = 864;
		public const int SEQUENCE = 865;
		public const int START = 866;
		public const int RESTART = 867;
		public const int SECURITY = 868;
		public const int POLICY = 869;
		public const int STATE = 870;
		public const int FILTER = 871;
		public const int PREDICATE = 872;
		public const int BLOCK = 873;
		public const int AFTER = 874;
		public const int INSERT = 875;
		public const int UPDATE = 876;
		public const int BEFORE = 877;
		public const int DELETE = 878;
		public const int INCREMENT = 879;
		public const int MINVALUE = 880;
		public const int NO = 881;
		public const int MAXVALUE = 882;
		public const int CYCLE = 883;
		public const int CACHE = 884;
		public const int SYSTEM_VERSIONING = 885;
		public const int FILETABLE_DIRECTORY = 886;
		public const int FILETABLE_COLLATE_FILENAME = 887;
		public const int FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME = 888;
		public const int FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME = 889;
		public const int FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME = 890;
		public const int COLUMNSTORE_ARCHIVE = 891;
		public const int PARTITIONS = 892;
		public const int MEMORY_OPTIMIZED = 893;
		public const int DURABILITY = 894;
		public const int SCHEMA_ONLY = 895;
		public const int SCHEMA_AND_DATA = 896;
		public const int REMOTE_DATA_ARCHIVE = 897;
		public const int MIGRATION_STATE = 898;
		public const int OUTBOUND = 899;
		public const int PAUSED = 900;
		public const int TO = 901;
		public const int CONSTRAINT = 902;
		public const int CONNECTION = 903;
		public const int PERIOD = 904;
		public const int SYSTEM_TIME = 905;
		public const int TRIGGER = 906;
		public const int ALL = 907;
		public const int IF = 908;
		public const int AND = 909;
		public const int VIEW = 910;
		public const int CHECK = 911;
		public const int OPTION = 912;
		public const int SYNONYM = 913;
		public const int EVENT = 914;
		public const int NOTIFICATION = 915;
		public const int QUEUE = 916;
		public const int FAN_IN = 917;
		public const int SERVICE = 918;
		public const int MESSAGE = 919;
		public const int TYPE = 920;
		public const int VALIDATION = 921;
		public const int EMPTY = 922;
		public const int WELL_FORMED_XML = 923;
		public const int VALID_XML = 924;
		public const int COLLECTION = 925;
		public const int CONTRACT = 926;
		public const int SENT = 927;
		public const int INITIATOR = 928;
		public const int TARGET = 929;
		public const int ANY = 930;
		public const int STATUS = 931;
		public const int RETENTION = 932;
		public const int ACTIVATION = 933;
		public const int POISON_MESSAGE_HANDLING = 934;
		public const int PROCEDURE_NAME = 935;
		public const int MAX_QUEUE_READERS = 936;
		public const int SELF = 937;
		public const int OWNER = 938;
		public const int AVAILABILITY = 939;
		public const int GROUP = 940;
		public const int REPLICA = 941;
		public const int LISTENER = 942;
		public const int COLUMN = 943;
		public const int MASTER = 944;
		public const int KEY_STORE_PROVIDER_NAME = 945;
		public const int KEY_PATH = 946;
		public const int VALUES = 947;
		public const int COLUMN_MASTER_KEY = 948;
		public const int ENCRYPTED_VALUE = 949;
		public const int JOIN = 950;
		public const int FAILOVER = 951;
		public const int OFFLINE = 952;
		public const int REMOVE = 953;
		public const int SET = 954;
		public const int FORCE_FAILOVER_ALLOW_DATA_LOSS = 955;
		public const int MODIFY = 956;
		public const int DHCP = 957;
		public const int IP = 958;
		public const int PORT = 959;
		public const int AUTOMATED_BACKUP_PREFERENCE = 960;
		public const int SECONDARY_ONLY = 961;
		public const int SECONDARY = 962;
		public const int FAILURE_CONDITION_LEVEL = 963;
		public const int HEALTH_CHECK_TIMEOUT = 964;
		public const int DB_FAILOVER = 965;
		public const int DTC_SUPPORT = 966;
		public const int PER_DB = 967;
		public const int ENDPOINT_URL = 968;
		public const int AVAILABILITY_MODE = 969;
		public const int FAILOVER_MODE = 970;
		public const int BACKUP_PRIORITY = 971;
		public const int PRIMARY_ROLE = 972;
		public const int SECONDARY_ROLE = 973;
		public const int SESSION_TIMEOUT = 974;
		public const int ALLOW_CONNECTIONS = 975;
		public const int READ_ONLY = 976;
		public const int READ_ONLY_ROUTING_URL = 977;
		public const int READ_WRITE = 978;
		public const int READ_ONLY_ROUTING_LIST = 979;
		public const int SYNCHRONOUS_COMMIT = 980;
		public const int ASYNCHRONOUS_COMMIT = 981;
		public const int AUTOMATIC = 982;
		public const int MANUAL = 983;
		public const int ROUTE = 984;
		public const int EXECUTABLE = 985;
		public const int FILE = 986;
		public const int PRIVATE = 987;
		public const int ASSEMBLY = 988;
		public const int PASSWORD = 989;
		public const int ACTIVE = 990;
		public const int BEGIN_DIALOG = 991;
		public const int DECRYPTION = 992;
		public const int RESOURCE = 993;
		public const int POOL = 994;
		public const int WORKLOAD = 995;
		public const int REMOTE = 996;
		public const int BINDING = 997;
		public const int USER = 998;
		public const int ANONYMOUS = 999;
		/// <summary>
		/// RANGE 1000, LEFT 1001 and RIGHT 1002 are consecutive. "LEFT" and "RIGHT" are also
		/// strings in s_FunctionNames, so these words are both token numbers and listed function
		/// names.
		/// </summary>
		public const int RANGE = 1000;
		public const int LEFT = 1001;
		public const int RIGHT = 1002;
		public const int CREDENTIAL = 1003;
		public const int IDENTITY = 1004;
		public const int SECRET = 1005;
		public const int LOGIN = 1006;
		public const int WINDOWS = 1007;
		public const int ASYMMETRIC = 1008;
		public const int PROVIDER = 1009;
		public const int WITHOUT = 1010;
		public const int DEFAULT_SCHEMA = 1011;
		public const int ALLOW_ENCRYPTED_VALUE_MODIFICATIONS = 1012;
		public const int SELECTIVE = 1013;
		public const int XMLNAMESPACES = 1014;
		public const int XQUERY = 1015;
		public const int MAXLENGTH = 1016;
		public const int SQL = 1017;
		public const int SINGLETON = 1018;
		public const int ENDPOINT = 1019;
		public const int HTTP = 1020;
		public const int TCP = 1021;
		public const int SOAP = 1022;
		public const int TSQL = 1023;
		public const int SERVICE_BROKER = 1024;
		public const int DATABASE_MIRRORING = 1025;
		/// <summary>
		/// Real 1026 sits between DATABASE_MIRRORING 1025 and WEBMETHOD 1027, away from Integer 754
		/// and Money 1320.
		/// </summary>
		public const int Real = 1026;
		public const int WEBMETHOD = 1027;
		/// <summary>
		/// DOT = 1028 and COLCOL = 1132 are separate values, 104 apart.
		/// </summary>
		public const int DOT = 1028;
		public const int APPLICATION = 1029;
		public const int ROLE = 1030;
		public const int SESSION = 1031;
		public const int SYMMETRIC = 1032;
		public const int SCHEME = 1033;
		public const int DATA = 1034;
		public const int SOURCE = 1035;
		public const int CONNECTION_OPTIONS = 1036;
		public const int PUSHDOWN = 1037;
		public const int HADOOP = 1038;
		public const int BLOB_STORAGE = 1039;
		public const int RDBMS = 1040;
		public const int SHARD_MAP_MANAGER = 1041;
		public const int RESOURCE_MANAGER_LOCATION = 1042;
		public const int SHARD_MAP_NAME = 1043;
		public const int DATABASE_NAME = 1044;
		public const int AGGREGATE = 1045;
		public const int CATALOG = 1046;
		public const int IN = 1047;
		public const int FILEGROUP = 1048;
		public const int STOPLIST = 1049;
		public const int SYSTEM = 1050;
		public const int CHANGE_TRACKING = 1051;
		public const int AUTO = 1052;
		public const int POPULATION = 1053;
		public const int LANGUAGE = 1054;
		public const int STATISTICAL_SEMANTICS = 1055;
		public const int CONTINUE = 1056;
		public const int BREAK = 1057;
		public const int LINENO = 1058;
		public const int ENABLE = 1059;
		public const int DISABLE = 1060;
		public const int CHECKPOINT = 1061;
		public const int REVERT = 1062;
		public const int CHANGE_TRACKING_CONTEXT = 1063;
		public const int FORMAT = 1064;
		public const int FORMAT_TYPE = 1065;
		public const int PARQUET = 1066;
		public const int ORC = 1067;
		public const int RCFILE = 1068;
		public const int DELIMITEDTEXT = 1069;
		public const int JSON = 1070;
		public const int DELTA = 1071;
		public const int SERDE_METHOD = 1072;
		public const int FORMAT_OPTIONS = 1073;
		public const int FIELD_TERMINATOR = 1074;
		public const int STRING_DELIMITER = 1075;
		public const int FIRST_ROW = 1076;
		public const int DATE_FORMAT = 1077;
		public const int USE_TYPE_DEFAULT = 1078;
		public const int TRUE = 1079;
		public const int FALSE = 1080;
		public const int ENCODING = 1081;
		public const int AFFINITY = 1082;
		public const int CPU = 1083;
		public const int NUMANODE = 1084;
		public const int COUNTER = 1085;
		public const int SIGNATURE = 1086;
		public const int TOP = 1087;
		public const int INTO = 1088;
		public const int GET = 1089;
		public const int CONVERSATION = 1090;
		public const int SEND = 1091;
		/// <summary>
		/// MINUS 1092 is far from PLUS 1269 and DIVIDE 1270, so the arithmetic operator names do
		/// not form one contiguous range.
		/// </summary>
		public const int MINUS = 1092;
		public const int KILL = 1093;
		public const int QUERY = 1094;
		public const int ERROR = 1095;
		public const int DESCRIPTION = 1096;
		public const int CLEANUP = 1097;
		public const int RESTORE = 1098;
		public const int LOG = 1099;
		/// <summary>
		/// TRAN 1100 and TRANSACTION 1101 are adjacent values for two spellings, so code accepting
		/// either must test both.
		/// </summary>
		public const int TRAN = 1100;
		public const int TRANSACTION = 1101;
		public const int FORCE = 1102;
		public const int BACKUP = 1103;
		public const int MIRROR = 1104;
		/// <summary>
		/// AES_128 1105 to NO_ENCRYPTION 1109 are five consecutive values.
		/// </summary>
		public const int AES_128 = 1105;
		public const int AES_192 = 1106;
		public const int AES_256 = 1107;
		public const int TRIPLE_DES_3KEY = 1108;
		public const int NO_ENCRYPTION = 1109;
		public const int LOAD = 1110;
		public const int DUMP = 1111;
		public const int RECONFIGURE = 1112;
		public const int SETUSER = 1113;
		public const int WAITFOR = 1114;
		public const int TIMEOUT = 1115;
		public const int SAVE = 1116;
		public const int ROLLBACK = 1117;
		public const int WORK = 1118;
		public const int COMMIT = 1119;
		public const int DELAYED_DURABILITY = 1120;
		public const int DBCC = 1121;
		public const int READTEXT = 1122;
		public const int HOLDLOCK = 1123;
		public const int WRITETEXT = 1124;
		public const int BULK = 1125;
		public const int ORDER = 1126;
		public const int ASC = 1127;
		public const int DESC = 1128;
		public const int TRUNCATE = 1129;
		public const int RAISERROR = 1130;
		public const int GRANT = 1131;
		/// <summary>
		/// COLCOL 1132 sits between GRANT 1131 and PUBLIC 1133, not beside the other punctuation
		/// names.
		/// </summary>
		public const int COLCOL = 1132;
		public const int PUBLIC = 1133;
		public const int ADMINISTER = 1134;
		public const int OPERATIONS = 1135;
		public const int PRIVILEGES = 1136;
		public const int DDL = 1137;
		public const int AUDIT = 1138;
		public const int SCOPED = 1139;
		public const int CONFIGURATION = 1140;
		public const int LINKED = 1141;
		public const int DATASPACE = 1142;
		public const int MASK = 1143;
		public const int JOB = 1144;
		public const int LIBRARY = 1145;
		public const int STREAM = 1146;
		public const int SCRIPT = 1147;
		public const int SENSITIVITY = 1148;
		public const int CLASSIFICATION = 1149;
		public const int LEDGER = 1150;
		public const int RESOURCES = 1151;
		public const int SETTINGS = 1152;
		public const int TRACE = 1153;
		public const int AUTHENTICATE = 1154;
		public const int CONNECT = 1155;
		public const int CONTROL = 1156;
		public const int DENY = 1157;
		public const int ACCESS = 1158;
		public const int IMPERSONATE = 1159;
		public const int OWNERSHIP = 1160;
		public const int CHAINING = 1161;
		public const int PRINT = 1162;
		public const int REFERENCES = 1163;
		public const int REVOKE = 1164;
		/// <summary>
		/// SELECT 1165 is far from SelectStatement 14. The upper-case keyword and the CamelCase
		/// statement name are independent numbers.
		/// </summary>
		public const int SELECT = 1165;
		public const int SECURABLES = 1166;
		public const int SHOWPLAN = 1167;
		public const int SHUTDOWN = 1168;
		public const int SUBSCRIBE = 1169;
		public const int NOTIFICATIONS = 1170;
		public const int TAKE = 1171;
		public const int UNSAFE = 1172;
		public const int UNMASK = 1173;
		public const int UPDATETEXT = 1174;
		public const int DEFINITION = 1175;
		public const int CRYPTOGRAPHICALLY = 1176;
		public const int SECURED = 1177;
		public const int PERFORMANCE = 1178;
		public const int CHANGE = 1179;
		public const int TRACKING = 1180;
		public const int CONTENT = 1181;
		public const int CASCADE = 1182;
		public const int EXISTS = 1183;
		public const int MEMBER = 1184;
		public const int REBUILD = 1185;
		public const int PAUSE = 1186;
		public const int ABORT = 1187;
		public const int RESUME = 1188;
		public const int REORGANIZE = 1189;
		public const int MINUTES = 1190;
		public const int BLOCKERS = 1191;
		public const int OBJECT = 1192;
		public const int FULL = 1193;
		public const int STOP = 1194;
		public const int PROCESS = 1195;
		public const int DIAGNOSTICS = 1196;
		public const int CLUSTER = 1197;
		public const int HADR = 1198;
		public const int CONTEXT = 1199;
		public const int LOCAL = 1200;
		public const int BUFFER = 1201;
		public const int EXTENSION = 1202;
		public const int FILENAME = 1203;
		public const int SIZE = 1204;
		public const int PATH = 1205;
		public const int MAX_SIZE = 1206;
		public const int MB = 1207;
		public const int MAX_FILES = 1208;
		public const int KB = 1209;
		public const int GB = 1210;
		public const int REGENERATE = 1211;
		public const int MERGE = 1212;
		public const int CURRENT = 1213;
		public const int CLEAR = 1214;
		public const int PROCEDURE_CACHE = 1215;
		public const int IDENTITY_CACHE = 1216;
		public const int MAXDOP = 1217;
		public const int PARAMETER_SNIFFING = 1218;
		public const int LEGACY_CARDINALITY_ESTIMATION = 1219;
		public const int QUERY_OPTIMIZER_HOTFIXES = 1220;
		public const int SECONDS = 1221;
		public const int DISABLED = 1222;
		public const int ALLOWED = 1223;
		public const int FORCED = 1224;
		public const int NON_TRANSACTED_ACCESS = 1225;
		public const int DIRECTORY_NAME = 1226;
		public const int GOVERNOR = 1227;
		public const int RESET = 1228;
		public const int SWITCH = 1229;
		public const int FILETABLE_NAMESPACE = 1230;
		public const int NOCHECK = 1231;
		public const int SPARSE = 1232;
		public const int MASKED = 1233;
		public const int ROWGUIDCOL = 1234;
		public const int HIDDEN = 1235;
		public const int OFF_WITHOUT_DATA_RECOVERY = 1236;
		public const int HISTORY_RETENTION_PERIOD = 1237;
		public const int INFINITE = 1238;
		public const int HISTORY_TABLE = 1239;
		public const int DATA_CONSISTENCY_CHECK = 1240;
		public const int FILTER_PREDICATE = 1241;
		public const int ACTION = 1242;
		public const int UNION = 1243;
		public const int EXCEPT = 1244;
		public const int INTERSECT = 1245;
		public const int DISTINCT = 1246;
		public const int WINDOW = 1247;
		/// <summary>
		/// STAR 1248 and Everything 19 are separate values.
		/// </summary>
		public const int STAR = 1248;
		public const int PIVOT = 1249;
		public const int IDENTITYCOL = 1250;
		public const int LOCKRES = 1251;
		public const int PHYSLOC = 1252;
		public const int JSON_OBJECT = 1253;
		public const int ABSENT = 1254;
		public const int MATCH = 1255;
		public const int IS = 1256;
		public const int LIKE = 1257;
		public const int BETWEEN = 1258;
		public const int ESCAPE = 1259;
		public const int CONTAINS = 1260;
		public const int FREETEXT = 1261;
		/// <summary>
		/// LESSTHAN 1262 to TILDE 1274 are thirteen consecutive values, mixing operator names with
		/// SOME, LOJ and ROJ, so this range also includes names that are not operators.
		/// </summary>
		public const int LESSTHAN = 1262;
		public const int RIGHTARROW = 1263;
		public const int SOME = 1264;
		public const int BANG = 1265;
		public const int GREATERTHAN = 1266;
		public const int LOJ = 1267;
		public const int ROJ = 1268;
		public const int PLUS = 1269;
		public const int DIVIDE = 1270;
		public const int AMPERSAND = 1271;
		public const int VERTICALLINE = 1272;
		public const int CIRCUMFLEX = 1273;
		public const int TILDE = 1274;
		public const int AT = 1275;
		public const int TIME = 1276;
		public const int ZONE = 1277;
		public const int PARSE = 1278;
		public const int TRYPARSE = 1279;
		public const int NEXT = 1280;
		public const int TRIM = 1281;
		/// <summary>
		/// FIRST_VALUE 1282 to STRING_AGG 1291 are ten consecutive values. FIRST_VALUE, LAST_VALUE,
		/// LAG, LEAD, IIF, PERCENTILE_DISC, PERCENTILE_CONT and STRING_AGG also appear as strings
		/// in s_FunctionNames, but the two APPROX_PERCENTILE words do not.
		/// </summary>
		public const int FIRST_VALUE = 1282;
		public const int LAST_VALUE = 1283;
		public const int LAG = 1284;
		public const int LEAD = 1285;
		public const int IIF = 1286;
		public const int PERCENTILE_DISC = 1287;
		public const int PERCENTILE_CONT = 1288;
		public const int APPROX_PERCENTILE_DISC = 1289;
		public const int APPROX_PERCENTILE_CONT = 1290;
		public const int STRING_AGG = 1291;
		public const int OVER = 1292;
		public const int UNBOUNDED = 1293;
		public const int PRECEDING = 1294;
		public const int FOLLOWING = 1295;
		public const int NULLIF = 1296;
		public const int CASE = 1297;
		public const int ELSE = 1298;
		public const int WHEN = 1299;
		public const int THEN = 1300;
		/// <summary>
		/// CAST 1301 to TRYCONVERT 1305 are five consecutive values. Of these, only "CONVERT" is
		/// also listed in s_FunctionNames.
		/// </summary>
		public const int CAST = 1301;
		public const int TRYCAST = 1302;
		public const int COALESCE = 1303;
		public const int CONVERT = 1304;
		public const int TRYCONVERT = 1305;
		public const int LEADING = 1306;
		public const int TRAILING = 1307;
		public const int BOTH = 1308;
		public const int NATIONAL = 1309;
		public const int DOUBLE = 1310;
		public const int PRECISION = 1311;
		/// <summary>
		/// CURRENT_TIMESTAMP 1312 to SYSTEM_USER 1315 are adjacent. CURRENT_DATE 1430, CURRENT_TIME
		/// 1431 and CURRENT 1213 are separate values.
		/// </summary>
		public const int CURRENT_TIMESTAMP = 1312;
		public const int CURRENT_USER = 1313;
		public const int SESSION_USER = 1314;
		public const int SYSTEM_USER = 1315;
		public const int WITHIN = 1316;
		public const int IGNORE = 1317;
		public const int NULLS = 1318;
		public const int RESPECT = 1319;
		/// <summary>
		/// Money 1320 sits after the NULLS and RESPECT pair rather than near Integer or Real.
		/// </summary>
		public const int Money = 1320;
		/// <summary>
		/// OPENDATASOURCE 1321 is also a string in s_FunctionNames, and OpenDataSourceParameters 25
		/// is a separate CamelCase value.
		/// </summary>
		public const int OPENDATASOURCE = 1321;
		/// <summary>
		/// Identifier 1322 and EscapedIdentifier 1443 are two distinct values, so a check for one
		/// does not accept the other.
		/// </summary>
		public const int Identifier = 1322;
		public const int ALWAYS = 1323;
		public const int APPLY = 1324;
		public const int CALLER = 1325;
		public const int CATCH = 1326;
		public const int CHANGES = 1327;
		public const int COLUMN_ENCRYPTION_KEY = 1328;
		public const int COLUMN_SET = 1329;
		public const int CONTAINED = 1330;
		public const int DATEFIRST = 1331;
		public const int DATEFORMAT = 1332;
		public const int DETERMINISTIC = 1333;
		public const int DIALOG = 1334;
		public const int DISK = 1335;
		public const int ENCRYPTED = 1336;
		public const int ENCRYPTION_TYPE = 1337;
		public const int FASTFIRSTROW = 1338;
		public const int FIRST = 1339;
		public const int FORCESEEK = 1340;
		public const int FORCESCAN = 1341;
		public const int GENERATED = 1342;
		public const int HASH = 1343;
		public const int HINT = 1344;
		public const int IGNORE_CONSTRAINTS = 1345;
		public const int IGNORE_TRIGGERS = 1346;
		public const int INFORMATION_TYPE = 1347;
		public const int INFORMATION_TYPE_ID = 1348;
		public const int KEEPDEFAULTS = 1349;
		public const int KEEPIDENTITY = 1350;
		public const int LABEL = 1351;
		public const int LABEL_ID = 1352;
		public const int LIFETIME = 1353;
		/// <summary>
		/// MAX 1354 is also the string "MAX" in s_FunctionNames. MAX_SIZE 1206, MAXVALUE 882 and
		/// MAXDOP 1217 are other values.
		/// </summary>
		public const int MAX = 1354;
		public const int MAX_GRANT_PERCENT = 1355;
		public const int MIN_GRANT_PERCENT = 1356;
		public const int MODEL = 1357;
		public const int NOLOCK = 1358;
		public const int NOEXPAND = 1359;
		public const int NOWAIT = 1360;
		public const int OFFSET = 1361;
		public const int ONLY = 1362;
		public const int OPENJSON = 1363;
		public const int OUT = 1364;
		public const int OUTPUT = 1365;
		public const int PAGLOCK = 1366;
		public const int PARAMETERS = 1367;
		public const int PREDICT = 1368;
		public const int RANDOMIZED = 1369;
		public const int READCOMMITTED = 1370;
		public const int READCOMMITTEDLOCK = 1371;
		public const int READPAST = 1372;
		public const int READUNCOMMITTED = 1373;
		public const int RECOMPILE = 1374;
		public const int RELATED_CONVERSATION = 1375;
		public const int RELATED_CONVERSATION_GROUP = 1376;
		public const int REPEATABLEREAD = 1377;
		public const int RESAMPLE = 1378;
		public const int RESULT = 1379;
		public const int ROWLOCK = 1380;
		public const int SERIALIZABLE = 1381;
		public const int SETS = 1382;
		public const int SNAPSHOT = 1383;
		public const int TABLESAMPLE = 1384;
		public const int TABLOCK = 1385;
		public const int TABLOCKX = 1386;
		public const int THROW = 1387;
		public const int TIMER = 1388;
		public const int TRY = 1389;
		public const int TSEQUAL = 1390;
		public const int UNDEFINED = 1391;
		public const int UNKNOWN = 1392;
		public const int UPDLOCK = 1393;
		public const int VERSION = 1394;
		public const int VIEWS = 1395;
		public const int XLOCK = 1396;
		/// <summary>
		/// ASCIIStringLiteral 1397 and UnicodeStringLiteral 1398 are adjacent. ODBCStringLiteral
		/// 1444 is 46 above them.
		/// </summary>
		public const int ASCIIStringLiteral = 1397;
		public const int UnicodeStringLiteral = 1398;
		public const int CROSS = 1399;
		public const int OUTER = 1400;
		public const int INNER = 1401;
		public const int UNPIVOT = 1402;
		public const int OPENXML = 1403;
		public const int CONTAINSTABLE = 1404;
		public const int FREETEXTTABLE = 1405;
		public const int HAVING = 1406;
		public const int FETCH = 1407;
		public const int COMPUTE = 1408;
		public const int BROWSE = 1409;
		public const int PLAN = 1410;
		public const int USE = 1411;
		public const int DECLARE = 1412;
		public const int FOREIGN = 1413;
		public const int READ = 1414;
		public const int OFFSETS = 1415;
		public const int IDENTITY_INSERT = 1416;
		public const int ROWCOUNT = 1417;
		public const int TEXTSIZE = 1418;
		public const int OPEN = 1419;
		public const int CLOSE = 1420;
		public const int DEALLOCATE = 1421;
		public const int WHILE = 1422;
		public const int GOTO = 1423;
		public const int OPENQUERY = 1424;
		public const int OPENROWSET = 1425;
		public const int SEMANTICKEYPHRASETABLE = 1426;
		public const int SEMANTICSIMILARITYTABLE = 1427;
		public const int SEMANTICSIMILARITYDETAILSTABLE = 1428;
		public const int DISTRIBUTED = 1429;
		/// <summary>
		/// CURRENT_DATE 1430 and CURRENT_TIME 1431 are adjacent, far from CURRENT_TIMESTAMP 1312.
		/// </summary>
		public const int CURRENT_DATE = 1430;
		public const int CURRENT_TIME = 1431;
		public const int ERRLVL = 1432;
		public const int EXIT = 1433;
		public const int RESTRICT = 1434;
		/// <summary>
		/// The last twelve values, Digit 1435 to ML_COMMENT 1446, include the literal, whitespace
		/// and comment names.
		/// </summary>
		public const int Digit = 1435;
		public const int FirstLetter = 1436;
		public const int Letter = 1437;
		public const int MoneySign = 1438;
		public const int NEWLINE = 1439;
		public const int WS = 1440;
		public const int Number = 1441;
		public const int Exponent = 1442;
		public const int EscapedIdentifier = 1443;
		public const int ODBCStringLiteral = 1444;
		public const int SL_COMMENT = 1445;
		/// <summary>
		/// ML_COMMENT = 1446 is the highest constant, so tokenNames_ must hold 1447 entries for
		/// every value from 0 to 1446 to have a name.
		/// </summary>
		public const int ML_COMMENT = 1446;

		/// <summary>
		/// Case-insensitive membership set of function names. Because it is built with
		/// StringComparer.InvariantCultureIgnoreCase, both "getdate" and "GetDate" find "GETDATE",
		/// whatever the current culture. Entries written twice, such as "ERROR_STATE" and "PARSE",
		/// are stored once, since a HashSet keeps only one copy. The field is readonly, but the set
		/// can still be changed through Add, and such a change would be seen by every parser
		/// instance.
		/// </summary>
		static readonly System.Collections.Generic.ICollection<string> s_FunctionNames = new HashSet<string>(new string[] {
"APP_NAME",
"APPLOCK_MODE", "APPLOCK_TEST", "ABS", "ACOS",
"APPROX_COUNT_DISTINCT",
"ASCII", "ASIN", "ATAN", "ATN2", "AVG", "BINARY_CHECKSUM",
"CEILING", "CERT_ID", "CHAR", "CHARINDEX", "CHECKSUM", "CHECKSUM_AGG", "COL_LENGTH", "COL_NAME",
"COLUMNS_UPDATED", "COLUMN_PROPERTY", "CONCAT", "CONCAT_WS", "CONTAINSTABLE", "CONVERT",
"COS", "COT", "COUNT", "COUNT_BIG", "CUME_DIST",
"CURRENT_REQUEST_ID", "CURRENT_TRANSACTION_ID", "CURRENT_USER", "DATABASE_PRINCIPAL_ID",
"DATABASE_ID", "DATALENGTH", "DATE_BUCKET", "DATEADD", "DATEDIFF", "DATEDIFF_BIG", "DATEFROMPARTS", "DATENAME",
"DATEPART", "DATETIME2FROMPARTS", "DATETIMEFROMPARTS", "DATETIMEOFFSETFROMPARTS",
"TODATETIMEOFFSET", "DAY", "DB_ID", "DB_NAME", "DECOMPRESS", "DEGREES", "DENSE_RANK", "DIFFERENCE", "EOMONTH",
"ERROR_LINE", "ERROR_MESSAGE", "ERROR_NUMBER", "ERROR_PROCEDURE", "ERROR_SEVERITY",
"ERROR_STATE", "ERROR_STATE", "EXIST", "EXP", "EXTERNAL_DATA_SOURCE_ID", "EXTERNAL_TABLE_ID", "FILE_ID", "FILE_IDEX",
"FILE_NAME", "FILEGROUP_ID", "FILEGROUP_NAME", "FILEGROUPPROPERTY", "FILEPROPERTY", "FILEPROPERTYEX",
"FIRST_VALUE", "FLOOR", "FORMAT", "FORMAT_MESSAGE", "PARSE", "FORMATMESSAGE", "FREETEXTTABLE",
"FROMDATETIMEOFFSET", "FULLTEXTCATALOGPROPERTY", "FULLTEXTSERVICEPROPERTY",
"GET_BATCH_CHOICES", "GET_COLUMN_CHOICES", "GET_FILESTREAM_TRANSACTION_CONTEXT", "GET_TABLE_CHOICES",
"GETANSINULL", "GETDATE", "GETUTCDATE", "GROUPING", "GROUPING_ID", "HAS_PERMS_BY_NAME", "HOST_ID",
"HOST_NAME", "IDENT_CURRENT", "IDENT_INCR", "IDENT_SEED", "IDENTITY", "IIF", "INDEX_COL",
"INDEXKEY_PROPERTY", "INDEXPROPERTY", "OBJECT_ID", "OBJECT_NAME", "OBJECT_SCHEMA_NAME",
"OBJECTPROPERTY", "OBJECTPROPERTYEX", "ISDATE", "ISJSON", "ISNULL", "ISNUMERIC", "JSON_VALUE",
"JSON_QUERY", "JSON_MODIFY", "JSON_PATH_EXISTS", "ISDESCENDANTOF", "ISDETERMINISTIC", "ISNODE", "ISROOT", "JSON_ARRAY",
"JSON_ARRAYAGG", "JSON_OBJECT", "JSON_OBJECTAGG", "JUSTIFY_DATE", "JUSTIFY_DATETIME", "JUSTIFY_DATETIME2", "JUSTIFY_TIME",
"LAG", "LAST_VALUE", "LEAD", "LEFT", "LEN", "LINEAGE", "LOCKRES", "LOG", "LOG10", "LOGIN_ID", "LOGIN_NAME",
"LOWER", "LTRIM", "MAX", "MIN", "MODIFY", "MONTH", "MONTHS_BETWEEN", "NCHAR", "NEW_ID", "NEWSEQUENTIALID",
"NTILE", "NULLIF", "NVARCHAR", "OBJECT_DEFINITION", "ODBCDATETIMEOFPART", "OPENDATASOURCE",
"ORIGINAL_DB_NAME", "PARSE", "PARSENAME", "PATHNAME", "PERCENT_RANK", "PERCENTILE_CONT",
"PERCENTILE_DISC", "PERMISSIONS", "PI", "POWER", "PREDICT", "FULLTEXTPROPERTY", "TEXTPTR_VALID",
"TEXTVALID",  "QUOTENAME", "RADIANS", "RAND", "READTEXT", "RANK", "RANKCLASSIFICATION",
"REGEXP_INSTR", "REGEXP_LIKE", "REGEXP_REPLACE", "REGEXP_SUBSTR", "REPLICATE", "REVERSE",
"RANGE_N", "RIGHT", "ROUND", "ROWCOUNT_BIG", "DECODE", "DBARCH", "DB_NODE_ID", "DB_NODE_NAME",
"SCHEMA_ID", "SCHEMA_NAME", "SCOPE_IDENTITY", "SECOND", "SEMANTICKEYPHRASETABLE",
"SEMANTICSIMILARITYDETAILSTABLE", "SEMANTICSIMILARITYTABLE",  "SENSITIVITY_CLASSIFICATION", "SERVERPROPERTY",
"SERVICE_BROKER_GUID", "SETDATE", "SIGN", "SIN", "SNAPSHOT_NAME", "SOUNDEX",
"SPACE", "SQL_VARIANT_PROPERTY", "PROPERTY", "SQRT", "SQUARE", "SOMESTATSFUNCION", "STATS_DATE", "STDEV",
"STDEVP", "STR", "STRING_AGG", "STRING_ESCAPE", "STRING_SPLIT", "STRING_TO_ARRAY", "STUFF", "SUBSTR", "SUSER_ID",
"SUSER_NAME", "SUSER_SID", "SUSER_SNAME",
"SWITCHOFFSET", "SYSDATETIME", "SYSDATETIMEOFFSET", "SYSUTCDATETIME", "TAN", "TEXTPTR",
"TRIM", "TYPE_ID", "TYPE_NAME", "TYPEPROPERTY", "UNICODE", "UPPER", "USER_ID",
"USER_NAME", "VALUE",
"VAR", "VARP", "VECTOR_SEARCH", "XACT_STATE"
	    }, StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Case-insensitive set of type names, compared as whole strings. "INT" or "Int" matches
        /// "int", but "varchar(50)" does not, because Contains tests the entire text. The
        /// invariant-culture comparer matches the same way on any machine. "nvarchar", "nchar" and
        /// "char" are also in s_FunctionNames, so membership in one set says nothing about the
        /// other.
        /// </summary>
        static readonly System.Collections.Generic.ICollection<string> s_BuiltInDatatypes = new HashSet<string>(new string[] {
                   "bit","tinyint","smallint","int","bigint","decimal","numeric","money","smallmoney",
                   "float","real","datetime","smalldatetime","datetime2",
                   "date","time","datetimeoffset",
                   "timestamp","rowversion","vector",
                   "uniqueidentifier","char","varchar","nchar","nvarchar",
                   "binary","varbinary","image","text","ntext","xml","geometry","geography",
                   "hierarchyid"

        }, StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Starts false on every new parser object. As an instance field it is not shared, so
        /// setting it on one parser leaves every other parser unchanged.
        /// </summary>
        bool m_ObjectsOnly = false;
        /// <summary>
        /// Starts null, so any member access through it before it has been assigned throws
        /// NullReferenceException. A reader either checks for null or must run only after
        /// assignment.
        /// </summary>
        ZalriLio.DalbeBex.ASTParser.Factory.ISqlObjectReceiver m_ObjectReceiver = null;
        /// <summary>
        /// Held separately from m_ObjectReceiver, so one receiver can be set while the other stays
        /// null. Nothing in these declarations ties the two together.
        /// </summary>
        ZalriLio.DalbeBex.ASTParser.Factory.ISqlColumnReceiver m_ColumnReceiver = null;
        /// <summary>
        /// Has no initializer, so it is null until assigned, and reading its Length before then
        /// throws.
        /// </summary>
        string[] m_LastObjectName;
        /// <summary>
        /// Starts at 0, like any int field without an initializer. It is stored apart from
        /// m_LastObjectName.Length, so the two can disagree unless they are updated together.
        /// </summary>
        int m_LastObjectCount;
        /// <summary>
        /// Null until assigned, because reference-type fields default to null.
        /// </summary>
        string m_LastIdentifier;
        /// <summary>
        /// An antlr AST reference that is null by default. Like the other m_ fields it is
        /// per-instance state, so two parsers working at the same time keep separate values.
        /// </summary>
        antlr.collections.AST m_ErrorSkipped;

		/// <summary>
		/// Maps a type number to its printable name by array index, so tokenNames_[EOF] is entry 1
		/// and tokenNames_[COMMA] is entry 761. Each entry is a verbatim string in which doubled
		/// quotes stand for one quote, so @"""EOF""" holds five characters, quote marks included. A
		/// constant added without a matching entry here would shift every later name by one.
		/// </summary>
		public static readonly string[] tokenNames_ = new string[] {
			@"""<0>""",
			@"""EOF""",
			@"""<2>""",
			@"""NULL_TREE_LOOKAHEAD""",
			@"""LexerError""",
			@"""Something""",
			@"""Options""",
			@"""Generic""",
			@"""IdentifierList""",
			@"""ExpressionList""",
			@"""VariableList""",
			@"""Keyword""",
			@"""GoBlock""",
			@"""Statement""",
			@"""SelectStatement""",
			@"""SelectUnion""",
			@"""UnionAll""",
			@"""SelectAll""",
			@"""SelectDistinct""",
			@"""Everything""",
			@"""Assignment""",
			@"""CompoundAssignment""",
			@"""AliasExpression""",
			@"""AliasTable""",
			@"""AliasValues""",
			@"""OpenDataSourceParameters""",
			@"""TopPart""",
			@"""ListPart""",
			@"""IntoPart""",
			@"""FromPart""",
			@"""WherePart""",
			@"""GroupPart""",
			@"""HavingPart""",
			@"""TopWith""",
			@"""WindowPart""",
			@"""WindowDefinitionList""",
			@"""SingleWindowDefinition""",
			@"""OrderPart""",
			@"""OffsetPart""",
			@"""ComputePart""",
			@"""ForPart""",
			@"""OptionPart""",
			@"""ComputeBy""",
			@"""ComputeFunctions""",
			@"""ComputeExpressions""",
			@"""ForWhat""",
			@"""ForOptions""",
			@"""ForOptionParameter""",
			@"""WithCheckOption""",
			@"""TableSample""",
			@"""TableSampleSystem""",
			@"""Sampling""",
			@"""TableHints""",
			@"""TableHintList""",
			@"""TableHintOrParameterList""",
			@"""SubqueryTable""",
			@"""IndexHint""",
			@"""IndexList""",
			@"""TableObject""",
			@"""TableFunction""",
			@"""TableObjectOrFunction""",
			@"""TableVariable""",
			@"""TableVarDot""",
			@"""TableContainsOrFree""",
			@"""TableOpenXML""",
			@"""TableOpenJSON""",
			@"""TableSubquery""",
			@"""TableValues""",
			@"""CrossJoin""",
			@"""CrossApply""",
			@"""OuterApply""",
			@"""InnerJoin""",
			@"""LeftOuterJoin""",
			@"""RightOuterJoin""",
			@"""FullOuterJoin""",
			@"""PivotJoin""",
			@"""UnpivotJoin""",
			@"""RowsetOpenQuery""",
			@"""RowsetOpenRowset""",
			@"""RowsetParameters""",
			@"""RowsetProvider""",
			@"""RowsetOption""",
			@"""SemanticSearchFunction""",
			@"""PivotIn""",
			@"""PivotInToken""",
			@"""PivotForToken""",
			@"""GroupBy""",
			@"""GroupByWith""",
			@"""GrandTotal""",
			@"""OrderBy""",
			@"""OptimizeFor""",
			@"""OptimizeForWhat""",
			@"""UsePlan""",
			@"""TableHint""",
			@"""LexerOptions""",
			@"""LexQuotedIdentifiers""",
			@"""LexNoQuotedIdentifiers""",
			@"""LexAnsiNulls""",
			@"""LexNoAnsiNulls""",
			@"""Expression""",
			@"""SearchCondition""",
			@"""Subquery""",
			@"""BetweenValues""",
			@"""IsNull""",
			@"""IsNotNull""",
			@"""IsDistinctFrom""",
			@"""IsNotDistinctFrom""",
			@"""NotLike""",
			@"""NotBetween""",
			@"""NotIn""",
			@"""SomeSet""",
			@"""AllSet""",
			@"""AnySet""",
			@"""LessThanOrEqual""",
			@"""GreaterThanOrEqual""",
			@"""NotEquals""",
			@"""EqualsPercentPercent""",
			@"""Match""",
			@"""MatchAnd""",
			@"""MatchComponent""",
			@"""MatchLink""",
			@"""MatchLinkLeft""",
			@"""MatchLinkRight""",
			@"""LessThanSet""",
			@"""LessThanOrEqualSet""",
			@"""GreaterThanOrEqualSet""",
			@"""GreaterThanSet""",
			@"""NotEqualsSet""",
			@"""EqualsSet""",
			@"""UnaryPlus""",
			@"""UnaryMinus""",
			@"""IdentityFunction""",
			@"""AtTimeZone""",
			@"""Function""",
			@"""Parameters""",
			@"""CastFunction""",
			@"""ConvertFunction""",
			@"""NextValueForFunction""",
			@"""ParseFunction""",
			@"""IifFunction""",
			@"""PercentileFunction""",
			@"""ApproxPercentileFunction""",
			@"""StringAggFunction""",
			@"""TrimFunctionSimple""",
			@"""TrimFunctionExtended""",
			@"""TrimFunctionWithDirection""",
			@"""FirstOrLastValueFunction""",
			@"""LagOrLeadFunction""",
			@"""CaseFunctionSimple""",
			@"""CaseFunctionSearched""",
			@"""CaseInputExpression""",
			@"""CaseWhens""",
			@"""CaseWhenPartSearch""",
			@"""CaseWhenPartSimple""",
			@"""CaseElsePart""",
			@"""CaseThen""",
			@"""CaseEnd""",
			@"""Modulo""",
			@"""Column""",
			@"""Constant""",
			@"""ColumnList""",
			@"""OverClause""",
			@"""ClrFunctionOrderClause""",
			@"""PartitionBy""",
			@"""WithinGroup""",
			@"""ClrFunctionOrder""",
			@"""RemoteObjectName""",
			@"""NoStoreObjectName""",
			@"""ObjectName""",
			@"""ColumnName""",
			@"""NoStoreColumnName""",
			@"""ProviderName""",
			@"""InitString""",
			@"""ClrMethod""",
			@"""DataType""",
			@"""DataTypeName""",
			@"""DataTypeParameters""",
			@"""DataTypeNamedParameter""",
			@"""ColumnSet""",
			@"""CursorVarying""",
			@"""CollateAs""",
			@"""AlterProcedureStatement""",
			@"""CreateProcedureStatement""",
			@"""ProcedureName""",
			@"""ProcedureGroup""",
			@"""ProcedureParameterList""",
			@"""ProcedureExternalName""",
			@"""ProcedureStatements""",
			@"""ForReplication""",
			@"""NotForReplication""",
			@"""ExternalName""",
			@"""ProcedureParameter""",
			@"""ProcParamName""",
			@"""ProcParamDataType""",
			@"""ProcParamDefaultValue""",
			@"""CreateFunctionStatement""",
			@"""AlterFunctionStatement""",
			@"""FunctionName""",
			@"""FunctionReturns""",
			@"""FunctionReturnsTable""",
			@"""FunctionTableVariable""",
			@"""FunctionTableProperties""",
			@"""FunctionOrderClause""",
			@"""FunctionReturnSelect""",
			@"""CalledOnNull""",
			@"""ReturnsNullOnNull""",
			@"""CreateTableStatement""",
			@"""AlterTableStatement""",
			@"""TableName""",
			@"""TablePropertyList""",
			@"""ColumnDefinition""",
			@"""ColumnExpression""",
			@"""ColumnArguments""",
			@"""WithValues""",
			@"""TableConstraint""",
			@"""ColumnConstraint""",
			@"""EdgeConstraint""",
			@"""ConstraintWith""",
			@"""InlineIndex""",
			@"""OnPartition""",
			@"""OnFilegroup""",
			@"""OnDefault""",
			@"""OnNothing""",
			@"""ConstraintName""",
			@"""PrimaryKey""",
			@"""ForeignKey""",
			@"""CheckConstraint""",
			@"""Persisted""",
			@"""OrderedColumn""",
			@"""OrderedColumnList""",
			@"""EdgeConstraintConnectionList""",
			@"""NotNull""",
			@"""OnDelete""",
			@"""OnUpdate""",
			@"""NoAction""",
			@"""SetNull""",
			@"""SetDefault""",
			@"""UnknownDeleteUpdateAction""",
			@"""PartitionScheme""",
			@"""PartitionColumn""",
			@"""IdentityColumn""",
			@"""IdentityParameters""",
			@"""DataMaskingFunction""",
			@"""DataMaskingFunctionCall""",
			@"""DataMaskingAdd""",
			@"""DataMaskingDrop""",
			@"""DataMaskingAlter""",
			@"""DeclareStatement""",
			@"""DeclareCursorStatement""",
			@"""DeclareVariable""",
			@"""DeclareVariableName""",
			@"""DeclareAsType""",
			@"""DeclareAsTable""",
			@"""DeclareAsCursor""",
			@"""DeclareCursorFor""",
			@"""FetchInto""",
			@"""SetVariableStatement""",
			@"""SetSessionStatement""",
			@"""SetClrFunction""",
			@"""IfStatement""",
			@"""IfSucceedsPart""",
			@"""IfElsePart""",
			@"""WhileStatement""",
			@"""ExecuteProcedureStatement""",
			@"""ExecuteAssignTo""",
			@"""ExecuteProcedureName""",
			@"""ExecuteProcedureGroup""",
			@"""ExecuteProcedureVariable""",
			@"""ExecuteProcedureParameterList""",
			@"""ExecuteProcedureParameter""",
			@"""ExecuteParamName""",
			@"""ExecuteParamValue""",
			@"""ExecuteString""",
			@"""ExecuteStringString""",
			@"""AlterTableAdd""",
			@"""AlterTableDrop""",
			@"""AlterTableAlterColumn""",
			@"""AlterTableConstraint""",
			@"""AlterTableSwitch""",
			@"""AlterTableTrigger""",
			@"""AlterTableFiletableNamespace""",
			@"""AlterTableSet""",
			@"""AlterTableOrIndexRebuild""",
			@"""AlterTableOrIndexRebuildPartition""",
			@"""AlterColumnCollation""",
			@"""AlterColumnNull""",
			@"""AlterColumnAdd""",
			@"""AlterColumnDrop""",
			@"""AlterTableRemoteDataArchive""",
			@"""WithCheck""",
			@"""WithNoCheck""",
			@"""AlterTableDropConstraint""",
			@"""AlterTableDropColumn""",
			@"""PartitionSource""",
			@"""PartitionTarget""",
			@"""AlterIndexDisable""",
			@"""AlterIndexReorganize""",
			@"""AlterIndexSet""",
			@"""AlterIndexAbort""",
			@"""AlterIndexPause""",
			@"""AlterIndexResume""",
			@"""CreateExternalTableStatement""",
			@"""SchemaStatement""",
			@"""CreateSequenceStatement""",
			@"""AlterSequenceStatement""",
			@"""AsType""",
			@"""StartWith""",
			@"""IncrementBy""",
			@"""MinValue""",
			@"""NoMinValue""",
			@"""MaxValue""",
			@"""NoMaxValue""",
			@"""Cycle""",
			@"""NoCycle""",
			@"""Cache""",
			@"""NoCache""",
			@"""CreateMiscStatement""",
			@"""AlterMiscStatement""",
			@"""CreateTriggerStatement""",
			@"""AlterTriggerStatement""",
			@"""TriggerName""",
			@"""TriggerOnWhat""",
			@"""TriggerWhen""",
			@"""TriggerEvents""",
			@"""TriggerStatements""",
			@"""TriggerExternalName""",
			@"""OnAllServer""",
			@"""OnDatabase""",
			@"""CreateViewStatement""",
			@"""AlterViewStatement""",
			@"""ViewName""",
			@"""ViewColumns""",
			@"""ViewAttributes""",
			@"""ViewSelect""",
			@"""CreateRuleStatement""",
			@"""RuleName""",
			@"""RuleCondition""",
			@"""CreateDefaultStatement""",
			@"""DefaultName""",
			@"""DefaultExpression""",
			@"""CreateUserStatement""",
			@"""AlterUserStatement""",
			@"""CreateUserName""",
			@"""CreateUserFrom""",
			@"""CreateUserDefaultSchema""",
			@"""FromLogin""",
			@"""FromCertificate""",
			@"""FromAsymmetricKey""",
			@"""FromExternalProvider""",
			@"""WithoutLogin""",
			@"""AlterAuthorizationStatement""",
			@"""AuthEntityType""",
			@"""AuthEntityName""",
			@"""AuthPrincipal""",
			@"""SchemaOwner""",
			@"""XmlSchemaCollection""",
			@"""SearchPropertyList""",
			@"""CreateRoleStatement""",
			@"""AlterRoleStatement""",
			@"""AlterRoleAddMemberStatement""",
			@"""CreateServerRoleStatement""",
			@"""RoleName""",
			@"""RoleAuthorization""",
			@"""CreateSchemaStatement""",
			@"""AlterSchemaStatement""",
			@"""SchemaName""",
			@"""SchemaAuthorization""",
			@"""SchemaStatements""",
			@"""CreateAssemblyStatement""",
			@"""AlterAssemblyStatement""",
			@"""AssemblyName""",
			@"""AssemblyAuthorization""",
			@"""AssemblyFrom""",
			@"""AssemblyDropFile""",
			@"""AssemblyAddFile""",
			@"""AssemblyFile""",
			@"""CreateIndexStatement""",
			@"""AlterIndexStatement""",
			@"""IndexType""",
			@"""IndexName""",
			@"""IndexOn""",
			@"""IndexIncluding""",
			@"""IndexWhere""",
			@"""CreateSpatialIndexStatement""",
			@"""SpatialIndexUsing""",
			@"""CreateTypeStatement""",
			@"""TypeName""",
			@"""TypeFrom""",
			@"""TypeExternalName""",
			@"""TypeTable""",
			@"""CreateExternalDataSourceStatement""",
			@"""CreateXmlSchemaCollectionStatement""",
			@"""AlterXmlSchemaCollectionStatement""",
			@"""XmlSchemaName""",
			@"""XmlSchema""",
			@"""CreateExternalFileFormatStatement""",
			@"""ExternalFileFormatType""",
			@"""CreateStatisticsStatement""",
			@"""StatisticsName""",
			@"""StatisticsTable""",
			@"""StatisticsColumns""",
			@"""StatisticsWhere""",
			@"""CreatePartitionFunctionStatement""",
			@"""AlterPartitionFunctionStatement""",
			@"""PartitionName""",
			@"""PartitionDataType""",
			@"""PartitionRange""",
			@"""PartitionValues""",
			@"""PartitionAlterType""",
			@"""PartitionAlterBoundary""",
			@"""PartitionMerge""",
			@"""PartitionSplit""",
			@"""PartitionSomething""",
			@"""CreatePartitionSchemeStatement""",
			@"""AlterPartitionSchemeStatement""",
			@"""PartitionSchemeName""",
			@"""PartitionSchemeFilegroups""",
			@"""CreateSynonymStatement""",
			@"""SynonymName""",
			@"""SynonymObject""",
			@"""CreateEventNotificationStatement""",
			@"""EventNotName""",
			@"""EventOnWhat""",
			@"""EventTypes""",
			@"""EventBroker""",
			@"""EventOnServer""",
			@"""EventOnDatabase""",
			@"""EventOnQueue""",
			@"""WithFanIn""",
			@"""CreateMessageTypeStatement""",
			@"""MessageTypeName""",
			@"""MessageTypeAuth""",
			@"""MessageTypeValidation""",
			@"""WithSchemaCollection""",
			@"""CreateContractStatement""",
			@"""ContractName""",
			@"""ContractAuth""",
			@"""ContractMessages""",
			@"""ContractSentBy""",
			@"""CreateQueueStatement""",
			@"""QueueName""",
			@"""QueueFilegroup""",
			@"""QueueActivation""",
			@"""CreateRouteStatement""",
			@"""RouteName""",
			@"""RouteAuth""",
			@"""CreateRemoteServiceBindingStatement""",
			@"""ServiceBindingName""",
			@"""ServiceBindingAuth""",
			@"""ServiceBindingService""",
			@"""CreateLoginStatement""",
			@"""LoginName""",
			@"""LoginWith""",
			@"""LoginFrom""",
			@"""CreateXmlIndexStatement""",
			@"""CreatePrimaryXmlIndexStatement""",
			@"""CreateSelectiveXmlIndexStatement""",
			@"""XmlIndexName""",
			@"""XmlIndexObject""",
			@"""XmlIndexUsing""",
			@"""SelectiveXmlIndexNamespace""",
			@"""SelectiveXmlIndexNamespaceList""",
			@"""SelectiveXmlIndexPath""",
			@"""SelectiveXmlIndexPathList""",
			@"""SelectiveXmlIndexPathIsSingleton""",
			@"""SelectiveXmlIndexPathIsXquery""",
			@"""SelectiveXmlIndexPathIsSql""",
			@"""SelectiveXmlIndexPathSqlType""",
			@"""SelectiveXmlIndexPathXqueryTypeDescription""",
			@"""SelectiveXmlIndexPathXqueryMaxLength""",
			@"""SelectiveXmlIndexPathXqueryIsNode""",
			@"""CreateSymmetricKeyStatement""",
			@"""CreateAsymmetricKeyStatement""",
			@"""KeyName""",
			@"""KeyAuth""",
			@"""KeyFrom""",
			@"""KeyEncryption""",
			@"""ExecutableFile""",
			@"""CreateApplicationRoleStatement""",
			@"""CreateAggregateStatement""",
			@"""AggregateName""",
			@"""AggregateReturnType""",
			@"""AggregateExternalName""",
			@"""CreateFulltextCatalogStatement""",
			@"""FulltextCatalogName""",
			@"""FulltextCatalogFilegroup""",
			@"""FulltextCatalogPath""",
			@"""FulltextCatalogAuth""",
			@"""AsDefault""",
			@"""CreateFulltextIndexStatement""",
			@"""AlterFulltextIndexStatement""",
			@"""FulltextIndexTable""",
			@"""FulltextIndexColumns""",
			@"""FulltextIndexKeyIndex""",
			@"""FulltextIndexCatalog""",
			@"""FulltextIndexSearchPropertyList""",
			@"""FulltextIndexColumn""",
			@"""FulltextIndexAlterColumn""",
			@"""TypeColumn""",
			@"""FulltextIndexSetChangeTracking""",
			@"""FulltextIndexSetStoplist""",
			@"""FulltextIndexSetSearchPropertyList""",
			@"""WithNoPopulation""",
			@"""CreateFulltextStoplistStatement""",
			@"""AlterFulltextStoplistStatement""",
			@"""FulltextStoplistFrom""",
			@"""FulltextStoplistFromSys""",
			@"""FulltextStoplistAuth""",
			@"""CreateSearchPropertyListStatement""",
			@"""AlterSearchPropertyListStatement""",
			@"""CreateServiceStatement""",
			@"""ServiceName""",
			@"""ServiceAuth""",
			@"""ServiceQueue""",
			@"""ServiceContracts""",
			@"""AddDropEventSession""",
			@"""AddDropEventTarget""",
			@"""EventSessionOptions""",
			@"""EventPredicate""",
			@"""EventSessionAction""",
			@"""EventSessionActionList""",
			@"""EventSpecifier""",
			@"""EventSessionOptionsList""",
			@"""EventSessionOption""",
			@"""SetEventOptionsList""",
			@"""SetEventOption""",
			@"""CreateSecurityPolicyStatement""",
			@"""AlterSecurityPolicyStatement""",
			@"""AddFilterPredicateClause""",
			@"""AddBlockPredicateClause""",
			@"""WithStateClause""",
			@"""CreateCertificateStatement""",
			@"""CertificateName""",
			@"""CertificateAuth""",
			@"""CertificateFrom""",
			@"""CertificateGenerate""",
			@"""CertificateActive""",
			@"""DecryptionByPassword""",
			@"""EncryptionByPassword""",
			@"""DataCompression""",
			@"""CompressionOnPartitions""",
			@"""CompressionPartitionList""",
			@"""CompressionPartitionRange""",
			@"""DataCompressionOption""",
			@"""FileTableOption""",
			@"""SystemVersioningOption""",
			@"""CreateResourcePoolStatement""",
			@"""AlterResourcePoolStatement""",
			@"""CreateWorkloadGroupStatement""",
			@"""AlterWorkloadGroupStatement""",
			@"""WorkloadGroupUsing""",
			@"""WithXmlNamespaces""",
			@"""WithCteStatement""",
			@"""WithCteList""",
			@"""WithCte""",
			@"""WithQuery""",
			@"""WithAlias""",
			@"""InsertStatement""",
			@"""InsertTop""",
			@"""InsertInto""",
			@"""InsertColumns""",
			@"""InsertDefaultValues""",
			@"""InsertValues""",
			@"""InsertValueList""",
			@"""InsertExec""",
			@"""InsertSelect""",
			@"""UpdateStatement""",
			@"""UpdateSet""",
			@"""UpdateSetCompound""",
			@"""UpdateSetList""",
			@"""UpdateCurrentOf""",
			@"""UpdateTable""",
			@"""UpdateTextStatement""",
			@"""UpdateTextColumnInfo""",
			@"""UpdateTextArguments""",
			@"""UpdateTextInsertDeleteOffset""",
			@"""UpdateTextInsertData""",
			@"""UpdateTextTableSource""",
			@"""UpdateStatisticsStatement""",
			@"""UpdateStatList""",
			@"""UpdateOption""",
			@"""DeleteStatement""",
			@"""DeleteCurrentOf""",
			@"""DeleteTable""",
			@"""MergeStatement""",
			@"""MergeTables""",
			@"""MergeTarget""",
			@"""MergeSource""",
			@"""MergeAction""",
			@"""MergeActionList""",
			@"""WhenMatched""",
			@"""WhenNotMatchedByTarget""",
			@"""WhenNotMatchedBySource""",
			@"""MergeOption""",
			@"""OutputClause""",
			@"""OutputClauseList""",
			@"""OutputInto""",
			@"""AlterTableChangeTracking""",
			@"""ChangeTableChanges""",
			@"""ChangeTableVersion""",
			@"""ChangeTableColumnList""",
			@"""ChangeTableValueList""",
			@"""WithChangeTrackingContextStatement""",
			@"""Error""",
			@"""Partial""",
			@"""Skipped""",
			@"""ErrorStatement""",
			@"""ErrorExpression""",
			@"""ErrorSearchCondition""",
			@"""LabelStatement""",
			@"""TryCatchStatement""",
			@"""TryBlock""",
			@"""EndTry""",
			@"""CatchBlock""",
			@"""EndCatch""",
			@"""GrantStatement""",
			@"""RevokeStatement""",
			@"""DenyStatement""",
			@"""GrantPermissions""",
			@"""GrantOnWhat""",
			@"""GrantTo""",
			@"""GrantAs""",
			@"""Permission""",
			@"""PermissionList""",
			@"""PermissionGroup""",
			@"""DatabaseAudit""",
			@"""DatabaseDdlTrigger""",
			@"""DatabaseEventNotification""",
			@"""EventNotification""",
			@"""MessageType""",
			@"""RemoteServiceBinding""",
			@"""ApplicationRole""",
			@"""SymmetricKey""",
			@"""AsymmetricKey""",
			@"""FulltextCatalog""",
			@"""LinkedServer""",
			@"""ServerState""",
			@"""DatabaseState""",
			@"""ChangeTracking""",
			@"""AvailabilityGroup""",
			@"""ServerRole""",
			@"""ColumnEncryptionKeyDefinition""",
			@"""ColumnMasterKeyDefinition""",
			@"""AllPrivileges""",
			@"""WithGrantOption""",
			@"""GrantOptionFor""",
			@"""PerAdministerBulkOperations""",
			@"""PerAlter""",
			@"""PerAlterAny""",
			@"""PerAuthenticate""",
			@"""PerAuthenticateServer""",
			@"""PerBackup""",
			@"""PerBackupDatabase""",
			@"""PerBackupLog""",
			@"""PerBeginTransaction""",
			@"""PerCheckpoint""",
			@"""PerCommitTransaction""",
			@"""PerConnect""",
			@"""PerConnectReplication""",
			@"""PerConnectSql""",
			@"""PerControl""",
			@"""PerControlServer""",
			@"""PerCreateDatabase""",
			@"""PerCreateDatabaseDdlEventNotification""",
			@"""PerCreateDefault""",
			@"""PerCreateFunction""",
			@"""PerCreateIndex""",
			@"""PerCreateProcedure""",
			@"""PerCreateRule""",
			@"""PerCreateSchema""",
			@"""PerCreateTable""",
			@"""PerCreateTrigger""",
			@"""PerCreateView""",
			@"""PerCreateSynonym""",
			@"""PerCreateDdlEventNotification""",
			@"""PerCreateTraceEventNotification""",
			@"""PerCreateMessageType""",
			@"""PerCreateContract""",
			@"""PerCreateQueue""",
			@"""PerCreateService""",
			@"""PerCreateRoute""",
			@"""PerCreateCertificate""",
			@"""PerCreateRemoteServiceBinding""",
			@"""PerCreateAssembly""",
			@"""PerCreateXmlSchemaCollection""",
			@"""PerCreateEndpoint""",
			@"""PerCreateAsymmetricKey""",
			@"""PerCreateSymmetricKey""",
			@"""PerCreateRole""",
			@"""PerCreateServerRole""",
			@"""PerCreateType""",
			@"""PerCreateAggregate""",
			@"""PerCreateFulltextCatalog""",
			@"""PerCreateSequence""",
			@"""PerCreateAnyDatabase""",
			@"""PerCreateAvailabilityGroup""",
			@"""PerDbcc""",
			@"""PerDelete""",
			@"""PerDeny""",
			@"""PerDrop""",
			@"""PerDumpDatabase""",
			@"""PerDumpTransaction""",
			@"""PerExecute""",
			@"""PerExternalAccessAssembly""",
			@"""PerGrant""",
			@"""PerImpersonate""",
			@"""PerInsert""",
			@"""PerPrint""",
			@"""PerRaiserror""",
			@"""PerReadtext""",
			@"""PerReceive""",
			@"""PerReferences""",
			@"""PerRestore""",
			@"""PerRevoke""",
			@"""PerRollbackTransaction""",
			@"""PerSaveTransaction""",
			@"""PerSelect""",
			@"""PerSend""",
			@"""PerSet""",
			@"""PerShowplan""",
			@"""PerShutdown""",
			@"""PerSubscribeQueryNotifications""",
			@"""PerTakeOwnership""",
			@"""PerTruncateTable""",
			@"""PerUnmask""",
			@"""PerUnsafeAssembly""",
			@"""PerUpdate""",
			@"""PerUpdateStatistics""",
			@"""PerUpdateText""",
			@"""PerView""",
			@"""PerViewAny""",
			@"""PerWriteText""",
			@"""PermissionRemoteServiceBinding""",
			@"""PermissionApplicationRole""",
			@"""PermissionFullTextCatalog""",
			@"""PermissionMessageType""",
			@"""PermissionDatabase""",
			@"""PermissionSchema""",
			@"""PermissionXmlSchemaCollection""",
			@"""PermissionAsymmetricKey""",
			@"""PermissionSymmetricKey""",
			@"""PermissionUser""",
			@"""PermissionDatabaseScopedCredential""",
			@"""TemporalTableColumnBounds""",
			@"""SystemVersioning""",
			@"""GenerateAlwaysAsRow""",
			@"""AddSensitivityClassification""",
			@"""JsonObjectFunction""",
			@"""JsonParameterExpressionList""",
			@"""JsonNullClause""",
			@"""GO""",
			@"""SEMICOLON""",
			@"""PROCEDURE""",
			@"""PROC""",
			@"""Integer""",
			@"""WITH""",
			@"""FOR""",
			@"""REPLICATION""",
			@"""AS""",
			@"""EXTERNAL""",
			@"""NAME""",
			@"""COMMA""",
			@"""EXEC""",
			@"""EXECUTE""",
			@"""FUNCTION""",
			@"""RETURNS""",
			@"""RETURN""",
			@"""LPAREN""",
			@"""RPAREN""",
			@"""TABLE""",
			@"""Variable""",
			@"""BEGIN""",
			@"""ATOMIC""",
			@"""END""",
			@"""ENCRYPTION""",
			@"""SCHEMABINDING""",
			@"""NATIVE_COMPILATION""",
			@"""INLINE""",
			@"""EQUALS""",
			@"""ON""",
			@"""OFF""",
			@"""NULL""",
			@"""CALLED""",
			@"""DEFAULT""",
			@"""RULE""",
			@"""CURSOR""",
			@"""VARYING""",
			@"""NOT""",
			@"""ODBCFunction""",
			@"""COLON""",
			@"""RECEIVE""",
			@"""CREATE""",
			@"""OR""",
			@"""ALTER""",
			@"""XML""",
			@"""PRIMARY""",
			@"""PARTITION""",
			@"""FULLTEXT""",
			@"""COLLATE""",
			@"""DATABASE""",
			@"""CONTAINMENT""",
			@"""NONE""",
			@"""PARTIAL""",
			@"""OF""",
			@"""KEY""",
			@"""ALGORITHM""",
			@"""BY""",
			@"""SERVER""",
			@"""CERTIFICATE""",
			@"""FILESTREAM""",
			@"""MEMORY_OPTIMIZED_DATA""",
			@"""UNIQUE""",
			@"""CLUSTERED""",
			@"""NONCLUSTERED""",
			@"""COLUMNSTORE""",
			@"""INDEX""",
			@"""INCLUDE""",
			@"""WHERE""",
			@"""DATA_COMPRESSION""",
			@"""ONLINE""",
			@"""WAIT_AT_LOW_PRIORITY""",
			@"""FILLFACTOR""",
			@"""MAX_DURATION""",
			@"""ABORT_AFTER_WAIT""",
			@"""SPATIAL""",
			@"""USING""",
			@"""ROW""",
			@"""PAGE""",
			@"""SCHEMA""",
			@"""AUTHORIZATION""",
			@"""STATISTICS""",
			@"""FULLSCAN""",
			@"""SAMPLE""",
			@"""PERCENT""",
			@"""ROWS""",
			@"""STATS_STREAM""",
			@"""HexLiteral""",
			@"""NORECOMPUTE""",
			@"""INCREMENTAL""",
			@"""LOCATION""",
			@"""DATA_SOURCE""",
			@"""FILE_FORMAT""",
			@"""SCHEMA_NAME""",
			@"""OBJECT_NAME""",
			@"""DISTRIBUTION""",
			@"""REJECT_TYPE""",
			@"""PERCENTAGE""",
			@"""VALUE""",
			@"""REJECT_VALUE""",
			@"""REJECT_SAMPLE_VALUE""",
			@"""REPLICATED""",
			@"""ROUND_ROBIN""",
			@"""SHARDED""",
			@"""FILETABLE""",
			@"""EDGE""",
			@"""NODE""",
			@"""SEARCH""",
			@"""PROPERTY""",
			@"""LIST""",
			@"""FROM""",
			@"""ADD""",
			@"""DROP""",
			@"""PROPERTY_SET_GUID""",
			@"""PROPERTY_INT_ID""",
			@"""PROPERTY_DESCRIPTION""",
			@"""SEQUENCE""",
			@"""START""",
			@"""RESTART""",
			@"""SECURITY""",
			@"""POLICY""",
			@"""STATE""",
			@"""FILTER""",
			@"""PREDICATE""",
			@"""BLOCK""",
			@"""AFTER""",
			@"""INSERT""",
			@"""UPDATE""",
			@"""BEFORE""",
			@"""DELETE""",
			@"""INCREMENT""",
			@"""MINVALUE""",
			@"""NO""",
			@"""MAXVALUE""",
			@"""CYCLE""",
			@"""CACHE""",
			@"""SYSTEM_VERSIONING""",
			@"""FILETABLE_DIRECTORY""",
			@"""FILETABLE_COLLATE_FILENAME""",
			@"""FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME""",
			@"""FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME""",
			@"""FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME""",
			@"""COLUMNSTORE_ARCHIVE""",
			@"""PARTITIONS""",
			@"""MEMORY_OPTIMIZED""",
			@"""DURABILITY""",
			@"""SCHEMA_ONLY""",
			@"""SCHEMA_AND_DATA""",
			@"""REMOTE_DATA_ARCHIVE""",
			@"""MIGRATION_STATE""",
			@"""OUTBOUND""",
			@"""PAUSED""",
			@"""TO""",
			@"""CONSTRAINT""",
			@"""CONNECTION""",
			@"""PERIOD""",
			@"""SYSTEM_TIME""",
			@"""TRIGGER""",
			@"""ALL""",
			@"""IF""",
			@"""AND""",
			@"""VIEW""",
			@"""CHECK""",
			@"""OPTION""",
			@"""SYNONYM""",
			@"""EVENT""",
			@"""NOTIFICATION""",
			@"""QUEUE""",
			@"""FAN_IN""",
			@"""SERVICE""",
			@"""MESSAGE""",
			@"""TYPE""",
			@"""VALIDATION""",
			@"""EMPTY""",
			@"""WELL_FORMED_XML""",
			@"""VALID_XML""",
			@"""COLLECTION""",
			@"""CONTRACT""",
			@"""SENT""",
			@"""INITIATOR""",
			@"""TARGET""",
			@"""ANY""",
			@"""STATUS""",
			@"""RETENTION""",
			@"""ACTIVATION""",
			@"""POISON_MESSAGE_HANDLING""",
			@"""PROCEDURE_NAME""",
			@"""MAX_QUEUE_READERS""",
			@"""SELF""",
			@"""OWNER""",
			@"""AVAILABILITY""",
			@"""GROUP""",
			@"""REPLICA""",
			@"""LISTENER""",
			@"""COLUMN""",
			@"""MASTER""",
			@"""KEY_STORE_PROVIDER_NAME""",
			@"""KEY_PATH""",
			@"""VALUES""",
			@"""COLUMN_MASTER_KEY""",
			@"""ENCRYPTED_VALUE""",
			@"""JOIN""",
			@"""FAILOVER""",
			@"""OFFLINE""",
			@"""REMOVE""",
			@"""SET""",
			@"""FORCE_FAILOVER_ALLOW_DATA_LOSS""",
			@"""MODIFY""",
			@"""DHCP""",
			@"""IP""",
			@"""PORT""",
			@"""AUTOMATED_BACKUP_PREFERENCE""",
			@"""SECONDARY_ONLY""",
			@"""SECONDARY""",
			@"""FAILURE_CONDITION_LEVEL""",
			@"""HEALTH_CHECK_TIMEOUT""",
			@"""DB_FAILOVER""",
			@"""DTC_SUPPORT""",
			@"""PER_DB""",
			@"""ENDPOINT_URL""",
			@"""AVAILABILITY_MODE""",
			@"""FAILOVER_MODE""",
			@"""BACKUP_PRIORITY""",
			@"""PRIMARY_ROLE""",
			@"""SECONDARY_ROLE""",
			@"""SESSION_TIMEOUT""",
			@"""ALLOW_CONNECTIONS""",
			@"""READ_ONLY""",
			@"""READ_ONLY_ROUTING_URL""",
			@"""READ_WRITE""",
			@"""READ_ONLY_ROUTING_LIST""",
			@"""SYNCHRONOUS_COMMIT""",
			@"""ASYNCHRONOUS_COMMIT""",
			@"""AUTOMATIC""",
			@"""MANUAL""",
			@"""ROUTE""",
			@"""EXECUTABLE""",
			@"""FILE""",
			@"""PRIVATE""",
			@"""ASSEMBLY""",
			@"""PASSWORD""",
			@"""ACTIVE""",
			@"""BEGIN_DIALOG""",
			@"""DECRYPTION""",
			@"""RESOURCE""",
			@"""POOL""",
			@"""WORKLOAD""",
			@"""REMOTE""",
			@"""BINDING""",
			@"""USER""",
			@"""ANONYMOUS""",
			@"""RANGE""",
			@"""LEFT""",
			@"""RIGHT""",
			@"""CREDENTIAL""",
			@"""IDENTITY""",
			@"""SECRET""",
			@"""LOGIN""",
			@"""WINDOWS""",
			@"""ASYMMETRIC""",
			@"""PROVIDER""",
			@"""WITHOUT""",
			@"""DEFAULT_SCHEMA""",
			@"""ALLOW_ENCRYPTED_VALUE_MODIFICATIONS""",
			@"""SELECTIVE""",
			@"""XMLNAMESPACES""",
			@"""XQUERY""",
			@"""MAXLENGTH""",
			@"""SQL""",
			@"""SINGLETON""",
			@"""ENDPOINT""",
			@"""HTTP""",
			@"""TCP""",
			@"""SOAP""",
			@"""TSQL""",
			@"""SERVICE_BROKER""",
			@"""DATABASE_MIRRORING""",
			@"""Real""",
			@"""WEBMETHOD""",
			@"""DOT""",
			@"""APPLICATION""",
			@"""ROLE""",
			@"""SESSION""",
			@"""SYMMETRIC""",
			@"""SCHEME""",
			@"""DATA""",
			@"""SOURCE""",
			@"""CONNECTION_OPTIONS""",
			@"""PUSHDOWN""",
			@"""HADOOP""",
			@"""BLOB_STORAGE""",
			@"""RDBMS""",
			@"""SHARD_MAP_MANAGER""",
			@"""RESOURCE_MANAGER_LOCATION""",
			@"""SHARD_MAP_NAME""",
			@"""DATABASE_NAME""",
			@"""AGGREGATE""",
			@"""CATALOG""",
			@"""IN""",
			@"""FILEGROUP""",
			@"""STOPLIST""",
			@"""SYSTEM""",
			@"""CHANGE_TRACKING""",
			@"""AUTO""",
			@"""POPULATION""",
			@"""LANGUAGE""",
			@"""STATISTICAL_SEMANTICS""",
			@"""CONTINUE""",
			@"""BREAK""",
			@"""LINENO""",
			@"""ENABLE""",
			@"""DISABLE""",
			@"""CHECKPOINT""",
			@"""REVERT""",
			@"""CHANGE_TRACKING_CONTEXT""",
			@"""FORMAT""",
			@"""FORMAT_TYPE""",
			@"""PARQUET""",
			@"""ORC""",
			@"""RCFILE""",
			@"""DELIMITEDTEXT""",
			@"""JSON""",
			@"""DELTA""",
			@"""SERDE_METHOD""",
			@"""FORMAT_OPTIONS""",
			@"""FIELD_TERMINATOR""",
			@"""STRING_DELIMITER""",
			@"""FIRST_ROW""",
			@"""DATE_FORMAT""",
			@"""USE_TYPE_DEFAULT""",
			@"""TRUE""",
			@"""FALSE""",
			@"""ENCODING""",
			@"""AFFINITY""",
			@"""CPU""",
			@"""NUMANODE""",
			@"""COUNTER""",
			@"""SIGNATURE""",
			@"""TOP""",
			@"""INTO""",
			@"""GET""",
			@"""CONVERSATION""",
			@"""SEND""",
			@"""MINUS""",
			@"""KILL""",
			@"""QUERY""",
			@"""ERROR""",
			@"""DESCRIPTION""",
			@"""CLEANUP""",
			@"""RESTORE""",
			@"""LOG""",
			@"""TRAN""",
			@"""TRANSACTION""",
			@"""FORCE""",
			@"""BACKUP""",
			@"""MIRROR""",
			@"""AES_128""",
			@"""AES_192""",
			@"""AES_256""",
			@"""TRIPLE_DES_3KEY""",
			@"""NO_ENCRYPTION""",
			@"""LOAD""",
			@"""DUMP""",
			@"""RECONFIGURE""",
			@"""SETUSER""",
			@"""WAITFOR""",
			@"""TIMEOUT""",
			@"""SAVE""",
			@"""ROLLBACK""",
			@"""WORK""",
			@"""COMMIT""",
			@"""DELAYED_DURABILITY""",
			@"""DBCC""",
			@"""READTEXT""",
			@"""HOLDLOCK""",
			@"""WRITETEXT""",
			@"""BULK""",
			@"""ORDER""",
			@"""ASC""",
			@"""DESC""",
			@"""TRUNCATE""",
			@"""RAISERROR""",
			@"""GRANT""",
			@"""COLCOL""",
			@"""PUBLIC""",
			@"""ADMINISTER""",
			@"""OPERATIONS""",
			@"""PRIVILEGES""",
			@"""DDL""",
			@"""AUDIT""",
			@"""SCOPED""",
			@"""CONFIGURATION""",
			@"""LINKED""",
			@"""DATASPACE""",
			@"""MASK""",
			@"""JOB""",
			@"""LIBRARY""",
			@"""STREAM""",
			@"""SCRIPT""",
			@"""SENSITIVITY""",
			@"""CLASSIFICATION""",
			@"""LEDGER""",
			@"""RESOURCES""",
			@"""SETTINGS""",
			@"""TRACE""",
			@"""AUTHENTICATE""",
			@"""CONNECT""",
			@"""CONTROL""",
			@"""DENY""",
			@"""ACCESS""",
			@"""IMPERSONATE""",
			@"""OWNERSHIP""",
			@"""CHAINING""",
			@"""PRINT""",
			@"""REFERENCES""",
			@"""REVOKE""",
			@"""SELECT""",
			@"""SECURABLES""",
			@"""SHOWPLAN""",
			@"""SHUTDOWN""",
			@"""SUBSCRIBE""",
			@"""NOTIFICATIONS""",
			@"""TAKE""",
			@"""UNSAFE""",
			@"""UNMASK""",
			@"""UPDATETEXT""",
			@"""DEFINITION""",
			@"""CRYPTOGRAPHICALLY""",
			@"""SECURED""",
			@"""PERFORMANCE""",
			@"""CHANGE""",
			@"""TRACKING""",
			@"""CONTENT""",
			@"""CASCADE""",
			@"""EXISTS""",
			@"""MEMBER""",
			@"""REBUILD""",
			@"""PAUSE""",
			@"""ABORT""",
			@"""RESUME""",
			@"""REORGANIZE""",
			@"""MINUTES""",
			@"""BLOCKERS""",
			@"""OBJECT""",
			@"""FULL""",
			@"""STOP""",
			@"""PROCESS""",
			@"""DIAGNOSTICS""",
			@"""CLUSTER""",
			@"""HADR""",
			@"""CONTEXT""",
			@"""LOCAL""",
			@"""BUFFER""",
			@"""EXTENSION""",
			@"""FILENAME""",
			@"""SIZE""",
			@"""PATH""",
			@"""MAX_SIZE""",
			@"""MB""",
			@"""MAX_FILES""",
			@"""KB""",
			@"""GB""",
			@"""REGENERATE""",
			@"""MERGE""",
			@"""CURRENT""",
			@"""CLEAR""",
			@"""PROCEDURE_CACHE""",
			@"""IDENTITY_CACHE""",
			@"""MAXDOP""",
			@"""PARAMETER_SNIFFING""",
			@"""LEGACY_CARDINALITY_ESTIMATION""",
			@"""QUERY_OPTIMIZER_HOTFIXES""",
			@"""SECONDS""",
			@"""DISABLED""",
			@"""ALLOWED""",
			@"""FORCED""",
			@"""NON_TRANSACTED_ACCESS""",
			@"""DIRECTORY_NAME""",
			@"""GOVERNOR""",
			@"""RESET""",
			@"""SWITCH""",
			@"""FILETABLE_NAMESPACE""",
			@"""NOCHECK""",
			@"""SPARSE""",
			@"""MASKED""",
			@"""ROWGUIDCOL""",
			@"""HIDDEN""",
			@"""OFF_WITHOUT_DATA_RECOVERY""",
			@"""HISTORY_RETENTION_PERIOD""",
			@"""INFINITE""",
			@"""HISTORY_TABLE""",
			@"""DATA_CONSISTENCY_CHECK""",
			@"""FILTER_PREDICATE""",
			@"""ACTION""",
			@"""UNION""",
			@"""EXCEPT""",
			@"""INTERSECT""",
			@"""DISTINCT""",
			@"""WINDOW""",
			@"""STAR""",
			@"""PIVOT""",
			@"""IDENTITYCOL""",
			@"""LOCKRES""",
			@"""PHYSLOC""",
			@"""JSON_OBJECT""",
			@"""ABSENT""",
			@"""MATCH""",
			@"""IS""",
			@"""LIKE""",
			@"""BETWEEN""",
			@"""ESCAPE""",
			@"""CONTAINS""",
			@"""FREETEXT""",
			@"""LESSTHAN""",
			@"""RIGHTARROW""",
			@"""SOME""",
			@"""BANG""",
			@"""GREATERTHAN""",
			@"""LOJ""",
			@"""ROJ""",
			@"""PLUS""",
			@"""DIVIDE""",
			@"""AMPERSAND""",
			@"""VERTICALLINE""",
			@"""CIRCUMFLEX""",
			@"""TILDE""",
			@"""AT""",
			@"""TIME""",
			@"""ZONE""",
			@"""PARSE""",
			@"""TRYPARSE""",
			@"""NEXT""",
			@"""TRIM""",
			@"""FIRST_VALUE""",
			@"""LAST_VALUE""",
			@"""LAG""",
			@"""LEAD""",
			@"""IIF""",
			@"""PERCENTILE_DISC""",
			@"""PERCENTILE_CONT""",
			@"""APPROX_PERCENTILE_DISC""",
			@"""APPROX_PERCENTILE_CONT""",
			@"""STRING_AGG""",
			@"""OVER""",
			@"""UNBOUNDED""",
			@"""PRECEDING""",
			@"""FOLLOWING""",
			@"""NULLIF""",
			@"""CASE""",
			@"""ELSE""",
			@"""WHEN""",
			@"""THEN""",
			@"""CAST""",
			@"""TRYCAST""",
			@"""COALESCE""",
			@"""CONVERT""",
			@"""TRYCONVERT""",
			@"""LEADING""",
			@"""TRAILING""",
			@"""BOTH""",
			@"""NATIONAL""",
			@"""DOUBLE""",
			@"""PRECISION""",
			@"""CURRENT_TIMESTAMP""",
			@"""CURRENT_USER""",
			@"""SESSION_USER""",
			@"""SYSTEM_USER""",
			@"""WITHIN""",
			@"""IGNORE""",
			@"""NULLS""",
			@"""RESPECT""",
			@"""Money""",
			@"""OPENDATASOURCE""",
			@"""Identifier""",
			@"""ALWAYS""",
			@"""APPLY""",
			@"""CALLER""",
			@"""CATCH""",
			@"""CHANGES""",
			@"""COLUMN_ENCRYPTION_KEY""",
			@"""COLUMN_SET""",
			@"""CONTAINED""",
			@"""DATEFIRST""",
			@"""DATEFORMAT""",
			@"""DETERMINISTIC""",
			@"""DIALOG""",
			@"""DISK""",
			@"""ENCRYPTED""",
			@"""ENCRYPTION_TYPE""",
			@"""FASTFIRSTROW""",
			@"""FIRST""",
			@"""FORCESEEK""",
			@"""FORCESCAN""",
			@"""GENERATED""",
			@"""HASH""",
			@"""HINT""",
			@"""IGNORE_CONSTRAINTS""",
			@"""IGNORE_TRIGGERS""",
			@"""INFORMATION_TYPE""",
			@"""INFORMATION_TYPE_ID""",
			@"""KEEPDEFAULTS""",
			@"""KEEPIDENTITY""",
			@"""LABEL""",
			@"""LABEL_ID""",
			@"""LIFETIME""",
			@"""MAX""",
			@"""MAX_GRANT_PERCENT""",
			@"""MIN_GRANT_PERCENT""",
			@"""MODEL""",
			@"""NOLOCK""",
			@"""NOEXPAND""",
			@"""NOWAIT""",
			@"""OFFSET""",
			@"""ONLY""",
			@"""OPENJSON""",
			@"""OUT""",
			@"""OUTPUT""",
			@"""PAGLOCK""",
			@"""PARAMETERS""",
			@"""PREDICT""",
			@"""RANDOMIZED""",
			@"""READCOMMITTED""",
			@"""READCOMMITTEDLOCK""",
			@"""READPAST""",
			@"""READUNCOMMITTED""",
			@"""RECOMPILE""",
			@"""RELATED_CONVERSATION""",
			@"""RELATED_CONVERSATION_GROUP""",
			@"""REPEATABLEREAD""",
			@"""RESAMPLE""",
			@"""RESULT""",
			@"""ROWLOCK""",
			@"""SERIALIZABLE""",
			@"""SETS""",
			@"""SNAPSHOT""",
			@"""TABLESAMPLE""",
			@"""TABLOCK""",
			@"""TABLOCKX""",
			@"""THROW""",
			@"""TIMER""",
			@"""TRY""",
			@"""TSEQUAL""",
			@"""UNDEFINED""",
			@"""UNKNOWN""",
			@"""UPDLOCK""",
			@"""VERSION""",
			@"""VIEWS""",
			@"""XLOCK""",
			@"""ASCIIStringLiteral""",
			@"""UnicodeStringLiteral""",
			@"""CROSS""",
			@"""OUTER""",
			@"""INNER""",
			@"""UNPIVOT""",
			@"""OPENXML""",
			@"""CONTAINSTABLE""",
			@"""FREETEXTTABLE""",
			@"""HAVING""",
			@"""FETCH""",
			@"""COMPUTE""",
			@"""BROWSE""",
			@"""PLAN""",
			@"""USE""",
			@"""DECLARE""",
			@"""FOREIGN""",
			@"""READ""",
			@"""OFFSETS""",
			@"""IDENTITY_INSERT""",
			@"""ROWCOUNT""",
			@"""TEXTSIZE""",
			@"""OPEN""",
			@"""CLOSE""",
			@"""DEALLOCATE""",
			@"""WHILE""",
			@"""GOTO""",
			@"""OPENQUERY""",
			@"""OPENROWSET""",
			@"""SEMANTICKEYPHRASETABLE""",
			@"""SEMANTICSIMILARITYTABLE""",
			@"""SEMANTICSIMILARITYDETAILSTABLE""",
			@"""DISTRIBUTED""",
			@"""CURRENT_DATE""",
			@"""CURRENT_TIME""",
			@"""ERRLVL""",
			@"""EXIT""",
			@"""RESTRICT""",
			@"""Digit""",
			@"""FirstLetter""",
			@"""Letter""",
			@"""MoneySign""",
			@"""NEWLINE""",
			@"""WS""",
			@"""Number""",
			@"""Exponent""",
			@"""EscapedIdentifier""",
			@"""ODBCStringLiteral""",
			@"""SL_COMMENT""",
			@"""ML_COMMENT""",
		};

		/// <summary>
		/// Each tokenSet_N_ is an ANTLR BitSet built from 64-bit words, where bit b of word w
		/// stands for the value 64 × w + b. Word 0 covers 0 to 63, word 1 covers 64 to 127, and so
		/// on. The leading 0 is an int literal that converts implicitly to ulong because it is a
		/// non-negative constant.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_0_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223601004705996801UL, 9223372036855143426UL, 0UL});
		/// <summary>
		/// The last word has an L suffix, which makes it a long constant. C# converts a
		/// non-negative long constant to ulong implicitly, so the initializer still compiles as
		/// ulong[]. Seven words give room for values 0 through 447.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_1_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363620858902UL, 9223443790207215618UL, 9225325523991742190UL, 9407062133160071160UL, 9223440907641684409UL, 9439614285240070496UL, 3299852294264L});
		/// <summary>
		/// Holds exactly the same words as tokenSet_11_. The two fields are separate objects with
		/// equal membership, so changing one would not change the other.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_2_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 16384UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_3_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363620858902UL, 9223443790199349890UL, 9225325523988137198UL, 9373263815509443316UL, 73597992418050UL, 4316084262325257136UL});
		/// <summary>
		/// Has four words, while tokenSet_7_ has the same first two and only three in all. Trailing
		/// zero words add no members, so the two sets contain the same values despite their
		/// different array lengths.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_4_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223372036854775808UL, 0UL, 0UL});
		/// <summary>
		/// public static readonly fixes only the field reference, not the BitSet it points to.
		/// Because the enclosing class is internal, public still limits access to code in the same
		/// assembly.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_5_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9295565683536572416UL, 9583383678UL, 0UL});
		/// <summary>
		/// Differs from tokenSet_5_ only in word 1, so the two sets disagree only about values 64
		/// to 127.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_6_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9295565684610314240UL, 9583383678UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_7_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223372036854775808UL, 0UL});
		/// <summary>
		/// Nine words give room for values 0 through 575. The same length is used by tokenSet_12_
		/// through tokenSet_16_ and several later sets.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_8_ = new antlr.collections.impl.BitSet(new ulong[]{4109904560577746290UL, 9223725141649126672UL, 9239449576310333734UL, 9428978512630162432UL, 9511536597466124929UL, 9306449778624052847UL, 10510141321208331UL, 4315158465461081974UL, 39638498056658UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_9_ = new antlr.collections.impl.BitSet(new ulong[]{0, 72057594037927936UL, 0UL, 0UL});
		/// <summary>
		/// tokenSet_3_, this set and tokenSet_20_ share every word except word 0. Their memberships
		/// therefore differ only among values 0 to 63.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_10_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363886631694UL, 9223443790199349890UL, 9225325523988137198UL, 9373263815509443316UL, 73597992418050UL, 4316084262325257136UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_11_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 16384UL, 0UL});
		/// <summary>
		/// Matches tokenSet_15_ in every word except words 0 and 4, so the two sets disagree only
		/// within 0 to 63 and 256 to 319.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_12_ = new antlr.collections.impl.BitSet(new ulong[]{4109904560273759538UL, 9223725141379677072UL, 9239449576979929470UL, 9428978512763133824UL, 9175035584461683137UL, 8368508628698462511UL, 10510141320950283UL, 4315158465461081974UL, 39638498056658UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_13_ = new antlr.collections.impl.BitSet(new ulong[]{4109904560559009842UL, 9223725141379677072UL, 9239449576979929470UL, 9428978512763133824UL, 9511536597735035649UL, 8368508628698462511UL, 10510141321128539UL, 4315158465461081974UL, 39638498056658UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_14_ = new antlr.collections.impl.BitSet(new ulong[]{4109904560273759538UL, 9223725141380201360UL, 9239449576979929470UL, 9428978512763133824UL, 9511536597466124929UL, 8368509177454270959UL, 10510141320950283UL, 4315158465461081974UL, 39641189622098UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_15_ = new antlr.collections.impl.BitSet(new ulong[]{4109904560273628466UL, 9223725141379677072UL, 9239449576979929470UL, 9428978512763133824UL, 9511536597466058241UL, 8368508628698462511UL, 10510141320950283UL, 4315158465461081974UL, 39638498056658UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_16_ = new antlr.collections.impl.BitSet(new ulong[]{4681394196488132978UL, 9223725141649126672UL, 9239449653838375846UL, 9428978512763133824UL, 9511536597484977921UL, 9241872723029413303UL, 10510141321226359UL, 4315158465461081974UL, 144481830954094UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_17_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223372036854775808UL, 9583383678UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_18_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3476778912330022912UL, 24576UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_19_ = new antlr.collections.impl.BitSet(new ulong[]{4114257845131000818UL, 9223443790199349890UL, 9225325523988137198UL, 9373263815509698748UL, 73600193051202UL, 4316084262325257136UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_20_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363620858774UL, 9223443790199349890UL, 9225325523988137198UL, 9373263815509443316UL, 73597992418050UL, 4316084262325257136UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_21_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3370395285374099456UL, 256UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_22_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3477336862283575296UL, 357839360UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_23_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3476992107092963328UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_24_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400534045705473856UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_25_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533120948629760UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_26_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533052229152512UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_27_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533051155410432UL, 0UL, 0UL});
		/// <summary>
		/// Differs from tokenSet_27_ only in word 1. Both sets have zero in words 0, 2 and 3, so
		/// neither has members outside 64 to 127.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_28_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533051155541504UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_29_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400534902847156992UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_30_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533051156066304UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_31_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400496992685875200UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_32_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400497355584864256UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_33_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400497355584867328UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_34_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400497466118332416UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_35_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400455636000620544UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_36_ = new antlr.collections.impl.BitSet(new ulong[]{1152959527003034760UL, 3887874387536459906UL, 9225325508734395698UL, 9376555840138057344UL, 73596893226169088UL, 4316084262325257072UL, 1163374011109404673UL, 9154249084422303352UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_37_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3470053459720015872UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_38_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3470017751117770752UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_39_ = new antlr.collections.impl.BitSet(new ulong[]{0, 2161740127828107264UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_40_ = new antlr.collections.impl.BitSet(new ulong[]{0, 6949422143346090496UL, 549824520192UL, 17179869184UL, 8213169147779339308UL, 4319451054960830464UL, 387886132099362937UL, 9153856165104201744UL, 2414675319337580582UL});
		/// <summary>
		/// Only two words long, so it has no members at or above 128. Any value from 128 up tests
		/// as absent.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_41_ = new antlr.collections.impl.BitSet(new ulong[]{1152968362514129482UL, 9223372036854775808UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_42_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3470017751315419328UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_43_ = new antlr.collections.impl.BitSet(new ulong[]{1152968362514129484UL, 9223372036854775712UL, 256UL, 3221225472UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_44_ = new antlr.collections.impl.BitSet(new ulong[]{8276231410965908608UL, 9127918815094804462UL, 12348031420221603896UL, 4323679568362019748UL, 2310522415074421282UL, 8275986166785549859UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_45_ = new antlr.collections.impl.BitSet(new ulong[]{1152968362514129484UL, 9223372036854775712UL, 36028803828736192UL, 3221225472UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_46_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3470080402165071872UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_47_ = new antlr.collections.impl.BitSet(new ulong[]{2305879020301658112UL, 9223443790199349762UL, 9376555823645384704UL, 4320725468044986368UL, 140737488486472UL, 9011521191182629520UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_48_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3470080413902188544UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_49_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4044495249170342016UL, 9592889410UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_50_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3476992107093487616UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_51_ = new antlr.collections.impl.BitSet(new ulong[]{1157272411771025426UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991481056UL, 14585UL});
		/// <summary>
		/// Shares all words except word 0 with tokenSet_51_. tokenSet_82_ is in the same position
		/// relative to tokenSet_51_.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_52_ = new antlr.collections.impl.BitSet(new ulong[]{1153539929612513418UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991481056UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_53_ = new antlr.collections.impl.BitSet(new ulong[]{2385909591920459322UL, 9296880486373579394UL, 289360560800296994UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991481056UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_54_ = new antlr.collections.impl.BitSet(new ulong[]{4656473536663343114UL, 9296880486373579394UL, 289360561337166866UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991481056UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_55_ = new antlr.collections.impl.BitSet(new ulong[]{112831977079314442UL, 9295565684610047554UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_56_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3476780107182870528UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_57_ = new antlr.collections.impl.BitSet(new ulong[]{1153279576285223434UL, 9223372036854775808UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_58_ = new antlr.collections.impl.BitSet(new ulong[]{2379843492433761738UL, 9223372036854775808UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_59_ = new antlr.collections.impl.BitSet(new ulong[]{3472604925107981322UL, 4611686019492741120UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_60_ = new antlr.collections.impl.BitSet(new ulong[]{1153609817631143946UL, 9223443790199349890UL, 289228907803906448UL, 9373263815389315120UL, 181832206951997079UL, 4316084262325257056UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_61_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 8323074UL, 281474976710656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_62_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 4611686019492741120UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_63_ = new antlr.collections.impl.BitSet(new ulong[]{0, 13302604317066866688UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_64_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9604409237109175872UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_65_ = new antlr.collections.impl.BitSet(new ulong[]{0, 6948883353639583360UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_66_ = new antlr.collections.impl.BitSet(new ulong[]{0, 3400533120934600800UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_67_ = new antlr.collections.impl.BitSet(new ulong[]{0, 7531620466239983682UL, 97352496255487UL, 211106232532992UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_68_ = new antlr.collections.impl.BitSet(new ulong[]{0, 35184372088832UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_69_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363486640726UL, 9223443790199349880UL, 9225325523956412494UL, 9373263815512063092UL, 73597992418050UL, 4316084262059015024UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_70_ = new antlr.collections.impl.BitSet(new ulong[]{8276200228591955702UL, 9223443790199349880UL, 9225325524024860236UL, 13493992312434971332UL, 789535883758030900UL, 5398874536017964672UL, 8650328547278UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_71_ = new antlr.collections.impl.BitSet(new ulong[]{8283208914548408566UL, 9223726240627032204UL, 9257938209801353450UL, 60162144192255872UL, 140737488486400UL, 4575657221408433232UL});
		/// <summary>
		/// The U suffix on a number larger than uint.MaxValue (4294967295) gives the literal the
		/// type ulong, so it fits this ulong[] without a cast.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_72_ = new antlr.collections.impl.BitSet(new ulong[]{0, 16249824016U, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_73_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363486640134UL, 9223443790199349874UL, 9225325523956412494UL, 9373263815512063092UL, 73597992418050UL, 4316084262059015024UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_74_ = new antlr.collections.impl.BitSet(new ulong[]{1146951058010766086UL, 9223372036854776896UL, 262144UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_75_ = new antlr.collections.impl.BitSet(new ulong[]{0, 69384372732754944UL});
		/// <summary>
		/// Differs from tokenSet_73_ only in word 0. tokenSet_69_ differs from both of them in
		/// words 0 and 1.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_76_ = new antlr.collections.impl.BitSet(new ulong[]{1152968363486640642UL, 9223443790199349874UL, 9225325523956412494UL, 9373263815512063092UL, 73597992418050UL, 4316084262059015024UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_77_ = new antlr.collections.impl.BitSet(new ulong[]{1152968362787014794UL, 9223372036854775808UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_78_ = new antlr.collections.impl.BitSet(new ulong[]{0, 362492816470016UL, 0UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_79_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 8388608UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_80_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223443800937226577UL, 297856UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_81_ = new antlr.collections.impl.BitSet(new ulong[]{2305946370747060496UL, 9296880486351294274UL, 289228907803642192UL, 9380850945744572548UL, 9365593646132727864UL, 4470553809470150761UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_82_ = new antlr.collections.impl.BitSet(new ulong[]{4656541244098662202UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991481056UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_83_ = new antlr.collections.impl.BitSet(new ulong[]{1157272411771025434UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991202272UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_84_ = new antlr.collections.impl.BitSet(new ulong[]{4656541244098662202UL, 9296880486373579394UL, 289360560800297042UL, 6291456UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_85_ = new antlr.collections.impl.BitSet(new ulong[]{4656541244098643722UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991211488UL, 14585UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_86_ = new antlr.collections.impl.BitSet(new ulong[]{1157272411770994746UL, 9296880486373579394UL, 289360560800297042UL, 9380850945744900228UL, 181832206951997079UL, 9224006279991211488UL, 14585UL});
		/// <summary>
		/// Shares words 1 and 2 with tokenSet_74_, tokenSet_88_ and tokenSet_89_. These four sets
		/// differ only in word 0, which covers 0 to 63.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_87_ = new antlr.collections.impl.BitSet(new ulong[]{8328565823471264378UL, 9223372036854776896UL, 262144UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_88_ = new antlr.collections.impl.BitSet(new ulong[]{8328565823478673466UL, 9223372036854776896UL, 262144UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_89_ = new antlr.collections.impl.BitSet(new ulong[]{8391201790075973754UL, 9223372036854776896UL, 262144UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_90_ = new antlr.collections.impl.BitSet(new ulong[]{0, 2251799813685248UL, 9592885248UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_91_ = new antlr.collections.impl.BitSet(new ulong[]{993344489378689150UL, 9223635468732416000UL, 9225183812091950232UL, 9375667487241645056UL, 5220422380226166UL, 4563996419731890176UL, 8650328547278UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_92_ = new antlr.collections.impl.BitSet(new ulong[]{3510911972215888972UL, 9223372036854777920UL, 262144UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_93_ = new antlr.collections.impl.BitSet(new ulong[]{514727540658398855UL, 9223635468732138112UL, 9225183812023103992UL, 9374949812420150368UL, 1956158392831566348UL, 1266593740533137525UL, 8650328547278UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_94_ = new antlr.collections.impl.BitSet(new ulong[]{1579165287624364151UL, 9223728316468371136UL, 9240631674897932352UL, 2024644657478126720UL, 1063922400360623304UL, 4683563623658659973UL, 0UL, 0UL, 39638498081234UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_95_ = new antlr.collections.impl.BitSet(new ulong[]{3499140262912837751UL, 9223728316468371136UL, 9240631674897932352UL, 2024644657478126720UL, 1063922400360580504UL, 4683563623658659973UL, 0UL, 0UL, 39638498081234UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_96_ = new antlr.collections.impl.BitSet(new ulong[]{2066373018418256503UL, 9295565626610130064UL, 6922329624560807UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_97_ = new antlr.collections.impl.BitSet(new ulong[]{1158272607972881550UL, 9295603263472381890UL, 55299581792128085UL, 9516139452510124227UL, 5402346691133005193UL, 4683563623792158325UL, 1653591902266885UL, 0UL, 39638498081234UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_98_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 8060934UL, 29360128UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_99_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 9007199254740992UL, 9007199283605504UL, 9007199254351933UL, 9007199254370319UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_100_ = new antlr.collections.impl.BitSet(new ulong[]{33554432UL, 4322275508231409728UL, 16796688UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_101_ = new antlr.collections.impl.BitSet(new ulong[]{2251799813685248UL, 4322275509305151488UL, 16796688UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_102_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4401414232268759040UL, 16796688UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_103_ = new antlr.collections.impl.BitSet(new ulong[]{1151821433697705984UL, 4322275508768280576UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_104_ = new antlr.collections.impl.BitSet(new ulong[]{1151821433700852224UL, 4322275509305151488UL, 19656UL});
		/// <summary>
		/// tokenSet_104_, this set and tokenSet_106_ share their last two words and differ only in
		/// word 0.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_105_ = new antlr.collections.impl.BitSet(new ulong[]{1151821433702949888UL, 4322275509305151488UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_106_ = new antlr.collections.impl.BitSet(new ulong[]{1151821433968144896UL, 4322275509305151488UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_107_ = new antlr.collections.impl.BitSet(new ulong[]{9007199254740992UL, 4465990598761213952UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_108_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4322275508499715072UL, 16796688UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_109_ = new antlr.collections.impl.BitSet(new ulong[]{1143617378235805696UL, 4465990599298084864UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_110_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4465990599565471744UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_111_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4465990598431854592UL, 19656UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_112_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 2199024304192UL, 27UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_113_ = new antlr.collections.impl.BitSet(new ulong[]{2306321046379521024UL, 9223441591174618624UL, 122136678765225984UL, 17660161048354312216UL, 2311049907401068741UL, 8278069543063529248UL, 4656323394357535506UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_114_ = new antlr.collections.impl.BitSet(new ulong[]{163648464042216112UL, 9296604473131122690UL, 9225600000417955878UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 4484178034514169393UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_115_ = new antlr.collections.impl.BitSet(new ulong[]{164210460535238832UL, 9223420744010388098UL, 192177115260545154UL, 11821845463794802176UL, 6514384738630414917UL, 170232225874715811UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_116_ = new antlr.collections.impl.BitSet(new ulong[]{163648464308463056UL, 9295487777147323394UL, 9225600000417955878UL, 11823129968631742464UL, 64091104932200841UL, 8278062761332169056UL, 4770247074367434929UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_117_ = new antlr.collections.impl.BitSet(new ulong[]{164210460401083632UL, 9296604473131122690UL, 9225600000417955878UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 5076792106259827633UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_118_ = new antlr.collections.impl.BitSet(new ulong[]{158828668576118768UL, 9223420744010388098UL, 9225600000417955878UL, 11821845463794802176UL, 6514384469946453637UL, 170232225874715811UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_119_ = new antlr.collections.impl.BitSet(new ulong[]{158828593142931056UL, 9225462121936800898UL, 9226740210008003174UL, 17660180531508799488UL, 287880933180297277UL, 8450463223716058720UL, 5401241474359694449UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_120_ = new antlr.collections.impl.BitSet(new ulong[]{164210498279108080UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 4656323394391089873UL});
		/// <summary>
		/// A single word, so its members can only be values 0 to 63.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_121_ = new antlr.collections.impl.BitSet(new ulong[]{12493896512UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_122_ = new antlr.collections.impl.BitSet(new ulong[]{49828441591504896UL, 9656798546295334914UL, 9217381103665527526UL, 13040645414523207680UL, 64105942204115968UL, 8278069543063529232UL, 170232225874957999UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_123_ = new antlr.collections.impl.BitSet(new ulong[]{158828596361931056UL, 9225462121936800898UL, 9226740210008003174UL, 17660180531508799488UL, 287880933180297277UL, 8450463223716058720UL, 5401241474359694449UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_124_ = new antlr.collections.impl.BitSet(new ulong[]{2306276043500752896UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 9549056UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_125_ = new antlr.collections.impl.BitSet(new ulong[]{158828593142931054UL, 9225462121936800898UL, 9226740210008003174UL, 17660180531508799488UL, 287880933180297277UL, 8450463223716058720UL, 5401241474359432305UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_126_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 9223372036854776832UL, 3736045252219291648UL, 164381054284788226UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_127_ = new antlr.collections.impl.BitSet(new ulong[]{160303517962848342UL, 9296604542288516610UL, 9225600000417690590UL, 12749738616858521600UL, 2311051089498942985UL, 8278069543063529248UL, 4578684779872088593UL});
		/// <summary>
		/// Identical to tokenSet_127_ except for word 3, so the two sets disagree only about values
		/// 192 to 255.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_128_ = new antlr.collections.impl.BitSet(new ulong[]{160303517962848342UL, 9296604542288516610UL, 9225600000417690590UL, 13040627621684445184UL, 2311051089498942985UL, 8278069543063529248UL, 4578684779872088593UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_129_ = new antlr.collections.impl.BitSet(new ulong[]{0, 514908081229783040UL, 256UL, 3324830576881543168UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_130_ = new antlr.collections.impl.BitSet(new ulong[]{2854980305946137608UL, 9223439512590182440UL, 122131177664822382UL, 9224014240860532745UL, 6079996845336820741UL, 130134824481080938UL, 4629986995670353971UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_131_ = new antlr.collections.impl.BitSet(new ulong[]{3099121610144961608UL, 9223444520373601296UL, 64655127357576UL, 9223442345690334217UL, 6079996845336820741UL, 130134824481081578UL, 4629708121054159417UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_132_ = new antlr.collections.impl.BitSet(new ulong[]{2854966098294090824UL, 9223447743096151232UL, 64773697315371UL, 9223444440871985225UL, 6079996845336820741UL, 130134824481080938UL, 4638846476181024881UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_133_ = new antlr.collections.impl.BitSet(new ulong[]{2854980305951412168UL, 9223443345666704488UL, 122131177664822382UL, 9223732115799310345UL, 6079996845336820741UL, 130134824481080938UL, 4638846476181024881UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_134_ = new antlr.collections.impl.BitSet(new ulong[]{3775090610991724552UL, 9223439512322696168UL, 122131177667182742UL, 17659155338427273216UL, 2311049089477053545UL, 8278069543063529248UL, 130579451561881938UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_135_ = new antlr.collections.impl.BitSet(new ulong[]{4609547541824749640UL, 9223372045455436064UL, 2310347549611599894UL, 130139760406596356UL, 0UL, 130416379325632686UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_136_ = new antlr.collections.impl.BitSet(new ulong[]{8275013719975776392UL, 9223919643188469824UL, 549914116146UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_137_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 6917544632993406976UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_138_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 13835058055334309888UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_139_ = new antlr.collections.impl.BitSet(new ulong[]{2305914151163172872UL, 9223442281266509320UL, 297730596074730852UL, 9373179097345230192UL, 4504717282678309192UL, 9368602328320843120UL, 4645783472861363801UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_140_ = new antlr.collections.impl.BitSet(new ulong[]{2369213224050025866UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 4656323394391089873UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_141_ = new antlr.collections.impl.BitSet(new ulong[]{3327907210340748UL, 9296880486090457088UL, 13840052173994828800UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_142_ = new antlr.collections.impl.BitSet(new ulong[]{13835021723203051528UL, 9225462121936800898UL, 9226740210008003174UL, 17660180531508799488UL, 4422068889680534909UL, 9370990251087167648UL, 5697419320265284497UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_143_ = new antlr.collections.impl.BitSet(new ulong[]{70587480661445500UL, 9225466095816536066UL, 9226918699066577086UL, 12966096289387401216UL, 348199976550323213UL, 9011743741178601536UL, 5475713215122783233UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_144_ = new antlr.collections.impl.BitSet(new ulong[]{8276168838293954560UL, 9223441591174618628UL, 9225600000417688542UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 4656323394391089873UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_145_ = new antlr.collections.impl.BitSet(new ulong[]{8356597651808330242UL, 9223341722732505092UL, 9225600000349530142UL, 11823129903599038976UL, 64091071305624585UL, 8274714544506972128UL, 4182289436276312081UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_146_ = new antlr.collections.impl.BitSet(new ulong[]{70369281396735962UL, 9223441591174618634UL, 9225600000417688542UL, 11823129968631742528UL, 64091104932217225UL, 8278069543063529248UL, 4656323394391089873UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_147_ = new antlr.collections.impl.BitSet(new ulong[]{11421290146338598972UL, 9296880486090457089UL, 13840052173994828800UL, 281474976710656UL, 2097162UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_148_ = new antlr.collections.impl.BitSet(new ulong[]{4495195993030875194UL, 9296880486351294274UL, 289228907803642192UL, 9380850945744572548UL, 9365593646132727864UL, 4506151099860366937UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_149_ = new antlr.collections.impl.BitSet(new ulong[]{7971900092225634810UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 64091105204987777UL, 8278069543063529248UL, 4656323394391089873UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_150_ = new antlr.collections.impl.BitSet(new ulong[]{6046140336498604060UL, 9223432805579603968UL, 4616189748950577154UL, 11831452688218439680UL, 64091071302410247UL, 8274714544506972128UL, 4474053014930751505UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_151_ = new antlr.collections.impl.BitSet(new ulong[]{11421409764578487868UL, 9295487777147323394UL, 9225600000417955878UL, 11823129968631742464UL, 64091104932200841UL, 8278062761332169056UL, 4770252248648308785UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_152_ = new antlr.collections.impl.BitSet(new ulong[]{4495195993030875194UL, 9296880486351294274UL, 289228907803642192UL, 9380850945744572548UL, 9365593646132727864UL, 4506151192035367345UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_153_ = new antlr.collections.impl.BitSet(new ulong[]{434837360485719354UL, 9220893384747142912UL, 9225183812091695688UL, 17659181731286540992UL, 287880933179509093UL, 0UL, 396528151211033713UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_154_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1152921504606846976UL, 12297829382473034240UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_155_ = new antlr.collections.impl.BitSet(new ulong[]{13835021723203051528UL, 9225462121936800898UL, 9226740210008003174UL, 17660180531508799488UL, 5255940067057521475UL, 9370990251087167648UL, 5981831308135948305UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_156_ = new antlr.collections.impl.BitSet(new ulong[]{11420784003571834874UL, 9296604473131122690UL, 9225600000417955878UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 5110076282405799537UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_157_ = new antlr.collections.impl.BitSet(new ulong[]{434837360485719354UL, 9220893384747142912UL, 9225183812091695688UL, 17659181731286540992UL, 287880933179509093UL, 9011743741178601536UL, 4712014614789436337UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_158_ = new antlr.collections.impl.BitSet(new ulong[]{11420784003571834874UL, 9296604473131122690UL, 9225600000417955878UL, 17662332007287660544UL, 318346348866531333UL, 8278069543063529248UL, 5148249055072567281UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_159_ = new antlr.collections.impl.BitSet(new ulong[]{13834802017408495654UL, 9223703490941606404UL, 18302350882195968UL, 17660178229608128512UL, 2311050109245414415UL, 8278069543063529248UL, 5401241474359694449UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_160_ = new antlr.collections.impl.BitSet(new ulong[]{11420769101247814652UL, 9296604542288516610UL, 9225600000417690590UL, 11823129968631742464UL, 2311049089585085255UL, 8278069543063529248UL, 4578684779872088593UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_161_ = new antlr.collections.impl.BitSet(new ulong[]{1730713099247271936UL, 9296604540141040642UL, 9225600000417690590UL, 11823129968631742464UL, 2311049089585085255UL, 8277694944456011232UL, 4573957999357521905UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_162_ = new antlr.collections.impl.BitSet(new ulong[]{2305914151163172872UL, 9223442281266509314UL, 297730596074730852UL, 9373179097345230192UL, 4504717282678309192UL, 9366311170886004528UL, 4645783472861363801UL});
		/// <summary>
		/// Differs from tokenSet_139_ only in word 1. tokenSet_162_ differs from tokenSet_139_ in
		/// words 1 and 5.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_163_ = new antlr.collections.impl.BitSet(new ulong[]{2305914151163172872UL, 9223442281266509316UL, 297730596074730852UL, 9373179097345230192UL, 4504717282678309192UL, 9368602328320843120UL, 4645783472861363801UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_164_ = new antlr.collections.impl.BitSet(new ulong[]{9223372010161414152UL, 17796851850425077760UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_165_ = new antlr.collections.impl.BitSet(new ulong[]{11531144790290124556UL, 9292289026179178498UL, 9225183813042465958UL, 9229180257316294656UL, 5764607668398584579UL, 9226736729396827808UL, 5981831308135948305UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_166_ = new antlr.collections.impl.BitSet(new ulong[]{13835021723203051530UL, 9225462121936800898UL, 9226740210008003174UL, 12830784294658109120UL, 5255940067057521475UL, 9370990251087167648UL, 5084311876820537969UL});
		/// <summary>
		/// Differs from tokenSet_148_ only in word 3, as tokenSet_168_ does too. tokenSet_152_
		/// differs from tokenSet_148_ only in word 5.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_167_ = new antlr.collections.impl.BitSet(new ulong[]{4495195993030875194UL, 9296880486351294274UL, 289228907803642192UL, 9382735161348209308UL, 9365593646132727864UL, 4506151099860366937UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_168_ = new antlr.collections.impl.BitSet(new ulong[]{4495195993030875194UL, 9296880486351294274UL, 289228907803642192UL, 9382735298787164284UL, 9365593646132727864UL, 4506151099860366937UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_169_ = new antlr.collections.impl.BitSet(new ulong[]{11421099140583514556UL, 9296880486090457089UL, 13840052173994828800UL, 7339414086063766144UL, 12584586328622098565UL, 12214868015603948369UL, 4782063047942988886UL, 160092698969182UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_170_ = new antlr.collections.impl.BitSet(new ulong[]{7862704087566685692UL, 9223371135879036048UL, 8358680909575262512UL, 7386015831022530560UL, 137434353714UL, 9367217986559350804UL, 197812762748931UL, 10376293542711857152UL, 2382962951953314UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_171_ = new antlr.collections.impl.BitSet(new ulong[]{5713124705562476UL, 12236407416654607874UL, 4617287380635008768UL, 9223389208508283712UL, 2382964026218002068UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_172_ = new antlr.collections.impl.BitSet(new ulong[]{8275013719983345420UL, 9223432746432171072UL, 9225762337132969598UL, 11823129968632527904UL, 64091104932201033UL, 8278069543063529232UL, 4656323394357542097UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_173_ = new antlr.collections.impl.BitSet(new ulong[]{41134732740662252UL, 9096517334396445698UL, 9225600000417688578UL, 11823129968616030272UL, 64091087735432449UL, 8278069543063529248UL, 4485359197081644145UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_174_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 604766197968997720UL, 1011777175835307520UL, 1802395365217040384UL, 2810488483153481728UL, 5370520823902639280UL, 15750260UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_175_ = new antlr.collections.impl.BitSet(new ulong[]{11531151382526042044UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 2311049089585085255UL, 8278069543063529248UL, 4485009504230127953UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_176_ = new antlr.collections.impl.BitSet(new ulong[]{121735025904850820UL, 17730238060144705538UL, 11172999290826608126UL, 9805129152010142352UL, 2882343476485959745UL, 2005623238511405169UL, 65011362UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_177_ = new antlr.collections.impl.BitSet(new ulong[]{9223372037327085576UL, 9223372038926536704UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_178_ = new antlr.collections.impl.BitSet(new ulong[]{14902844646462257994UL, 9223432746432370176UL, 9225762374323863612UL, 11823129968632555328UL, 64091104932200841UL, 8278069543063529248UL, 4656323394391089873UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_179_ = new antlr.collections.impl.BitSet(new ulong[]{73987419408UL, 9223312538592559104UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_180_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_181_ = new antlr.collections.impl.BitSet(new ulong[]{11530415699681439754UL, 9347378878725200384UL, 10948809428102188038UL, 9890148938181449792UL, 2882342373018186243UL, 542610168226338865UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_182_ = new antlr.collections.impl.BitSet(new ulong[]{10729669091732126730UL, 9296880486351294274UL, 289228907803642188UL, 9382735298787164284UL, 9365593646132727881UL, 4506151180154502513UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_183_ = new antlr.collections.impl.BitSet(new ulong[]{7971900092225634810UL, 9223441591174618626UL, 9225600000417688542UL, 11823129968631742464UL, 64091104932200841UL, 8278069543063529248UL, 4670294969624864753UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_184_ = new antlr.collections.impl.BitSet(new ulong[]{13930803190411968512UL, 9293814800487316482UL, 9225183812091822080UL, 11823129972927495168UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_185_ = new antlr.collections.impl.BitSet(new ulong[]{158828596478043122UL, 9296880486373579266UL, 19008724400300034UL, 5126396042727920896UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_186_ = new antlr.collections.impl.BitSet(new ulong[]{158758227731748882UL, 9296875994064852736UL, 9360796064351837506UL, 1669256474501154048UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_187_ = new antlr.collections.impl.BitSet(new ulong[]{158758227598669042UL, 9296875994064852736UL, 9360378185678577922UL, 1669537949478133504UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_188_ = new antlr.collections.impl.BitSet(new ulong[]{1099564727312081186UL, 9296736180536111106UL, 289228907803638080UL, 5072221689871726848UL});
		/// <summary>
		/// Differs from tokenSet_187_ only in word 2, which covers 128 to 191.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_189_ = new antlr.collections.impl.BitSet(new ulong[]{158758227598669042UL, 9296875994064852736UL, 9360378620785442818UL, 1669537949478133504UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_190_ = new antlr.collections.impl.BitSet(new ulong[]{158618491067330612UL, 9296736180536111104UL, 9225183812091822084UL, 11823129968631742464UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_191_ = new antlr.collections.impl.BitSet(new ulong[]{12099971653090484224UL, 9296736180536111106UL, 289228907803642452UL, 5072221758591203072UL, 9007198992324481UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_192_ = new antlr.collections.impl.BitSet(new ulong[]{158758258010417714UL, 9296875994064852738UL, 9360800581803790914UL, 1950707023081893248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_193_ = new antlr.collections.impl.BitSet(new ulong[]{12099971653090484224UL, 9296736180536111106UL, 289228907803642450UL, 5072221758591203072UL, 297135167157921886UL, 4101775347534807488UL, 5395095369983211537UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_194_ = new antlr.collections.impl.BitSet(new ulong[]{158618491067330612UL, 9296736180536111104UL, 9360378620785442818UL, 1950707303819890688UL});
		/// <summary>
		/// Differs from tokenSet_192_ only in word 2.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_195_ = new antlr.collections.impl.BitSet(new ulong[]{158758258010417714UL, 9296875994064852738UL, 9360800721151950338UL, 1950707023081893248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_196_ = new antlr.collections.impl.BitSet(new ulong[]{65248475786UL, 9296875992697287168UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_197_ = new antlr.collections.impl.BitSet(new ulong[]{4972514432557933056UL, 9296875994059329540UL, 9360800721013804034UL, 1950707023081893248UL, 16816844048486411UL, 4106642947028398080UL, 5395095369716523857UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_198_ = new antlr.collections.impl.BitSet(new ulong[]{4972514432557933056UL, 9296875994059197444UL, 9360800582703304706UL, 1950707023081893248UL, 297135030025634238UL, 4106642947028398080UL, 5395095369716523857UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_199_ = new antlr.collections.impl.BitSet(new ulong[]{4972514432557933056UL, 9296875994058935300UL, 9360800721009606658UL, 1950707023081893248UL, 16816844048486411UL, 4106642947028398080UL, 5395095369716523857UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_200_ = new antlr.collections.impl.BitSet(new ulong[]{4972514432557933056UL, 9296875229030216136UL, 289228907803642194UL, 4106642130673211392UL, 12016488167972626801UL, 13887819332342970513UL, 4639775248523606086UL, 160326580592622UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_201_ = new antlr.collections.impl.BitSet(new ulong[]{4972513113147060160UL, 9296875994058952774UL, 3170540987438264388UL, 1950706804038849024UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_202_ = new antlr.collections.impl.BitSet(new ulong[]{0, 9360796064351838530UL, 0UL, 52776558133248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_203_ = new antlr.collections.impl.BitSet(new ulong[]{4972500624982436736UL, 9296876299619618946UL, 289228907785740866UL, 152638929818152UL, 9007198992324481UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_204_ = new antlr.collections.impl.BitSet(new ulong[]{4972500600737787520UL, 9296875994059329538UL, 9360800582715887680UL, 137136348368902080UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_205_ = new antlr.collections.impl.BitSet(new ulong[]{12315863872049549440UL, 9296736180536111106UL, 65010886UL, 5072221689867534336UL});
		/// <summary>
		/// Differs from tokenSet_205_ only in word 2. tokenSet_204_ and tokenSet_207_ differ from
		/// each other in words 1 and 3.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_206_ = new antlr.collections.impl.BitSet(new ulong[]{12315863872049549440UL, 9296736180536111106UL, 289228907803158194UL, 5072221689867534336UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_207_ = new antlr.collections.impl.BitSet(new ulong[]{4972500600737787520UL, 9296875994059329536UL, 9360800582715887680UL, 137136348368901632UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_208_ = new antlr.collections.impl.BitSet(new ulong[]{4972514432681545860UL, 9296875994072072834UL, 9360800581728473218UL, 1950707175844724384UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_209_ = new antlr.collections.impl.BitSet(new ulong[]{4972537981986677764UL, 9217805765974753282UL, 9225183812091310200UL, 9854197239602180976UL, 9007198992324481UL});
		/// <summary>
		/// Starts with 0UL rather than a bare 0. The value is identical either way, because the int
		/// constant 0 is converted to the same ulong.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_210_ = new antlr.collections.impl.BitSet(new ulong[]{0UL, 9296875994059329536UL, 70644616123526162UL, 151338896597198UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_211_ = new antlr.collections.impl.BitSet(new ulong[]{4972537812066601156UL, 9296875364447657986UL, 150273781315906UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_212_ = new antlr.collections.impl.BitSet(new ulong[]{3474447233112766144UL, 4107289773458241666UL, 9376555840751223040UL, 4320725468159349888UL, 262146UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_213_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 9223372036854775936UL, 29360128UL, 137846208570UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_214_ = new antlr.collections.impl.BitSet(new ulong[]{0, 35186184704000UL, 9225183813007892480UL, 2305849325598519312UL, 134217728UL, 2251799813685256UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_215_ = new antlr.collections.impl.BitSet(new ulong[]{0, 327681UL, 0UL, 131072UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_216_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459313095810UL, 4612550941791707136UL, 4899916394579099648UL, 4899916394578952198UL});
		/// <summary>
		/// Differs from tokenSet_216_ only in word 1. tokenSet_220_ and tokenSet_221_ likewise
		/// differ from each other only in word 1.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_217_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459310473346UL, 4612550941791707136UL, 4899916394579099648UL, 4899916394578952198UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_218_ = new antlr.collections.impl.BitSet(new ulong[]{3026558291603144320UL, 2305984459698605034UL, 2305843157539136512UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_219_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 2305984693131632250UL, 2305843157532796416UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_220_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459311124090UL, 4612550941791707138UL, 4612825819821715520UL, 4612825819821568002UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_221_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459311779458UL, 4612550941791707138UL, 4612825819821715520UL, 4612825819821568002UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_222_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459313095682UL, 4612550941791707136UL, 4612825819821715520UL, 4612825819821568002UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_223_ = new antlr.collections.impl.BitSet(new ulong[]{0, 72061992092523520UL, 8388608UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_224_ = new antlr.collections.impl.BitSet(new ulong[]{1153202011562962944UL, 9007199320033280UL, 2129923UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_225_ = new antlr.collections.impl.BitSet(new ulong[]{1225069870086013440UL, 2305246643847470210UL, 2305844830743516162UL, 4612550938153676930UL, 4612550938153529218UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_226_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 2305984691466735114UL, 2305843157532796416UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_227_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459311516666UL, 4612550942329512962UL, 4612825819821715520UL, 4612825819821568002UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_228_ = new antlr.collections.impl.BitSet(new ulong[]{3025843039174783874UL, 2305984691466735042UL, 2305843157532796416UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_229_ = new antlr.collections.impl.BitSet(new ulong[]{3025843039174520130UL, 2305984691466735042UL, 2305843020465692288UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_230_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 4611777459313095682UL, 4612550941791707138UL, 4899916394579099648UL, 4899916394578952192UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_231_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 2305984693128879104UL, 2305843157532796416UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_232_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830528UL, 2305984693128716288UL, 2305843020465692288UL});
		/// <summary>
		/// Differs from tokenSet_232_ only in word 0.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_233_ = new antlr.collections.impl.BitSet(new ulong[]{3115668025031830530UL, 2305984693128716288UL, 2305843020465692288UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_234_ = new antlr.collections.impl.BitSet(new ulong[]{3025843039174783874UL, 2305984693128716160UL, 2305843020467789440UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_235_ = new antlr.collections.impl.BitSet(new ulong[]{0, 8768UL, 0UL, 134217728UL, 2251799813819456UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_236_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2147483648UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_237_ = new antlr.collections.impl.BitSet(new ulong[]{0, 4612550936006193152UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_238_ = new antlr.collections.impl.BitSet(new ulong[]{1175423341140054016UL, 9007199320033280UL, 2117634UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_239_ = new antlr.collections.impl.BitSet(new ulong[]{2305881219153241600UL, 4612550936006193154UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_240_ = new antlr.collections.impl.BitSet(new ulong[]{1151821434444804096UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_241_ = new antlr.collections.impl.BitSet(new ulong[]{8469770936300032UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_242_ = new antlr.collections.impl.BitSet(new ulong[]{0, 8800UL, 0UL, 134217728UL, 2251799813688320UL});
		/// <summary>
		/// 554896U is a uint literal, widened implicitly to ulong. With a single word, this set
		/// holds only values below 64.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_243_ = new antlr.collections.impl.BitSet(new ulong[]{554896U});
		/// <summary>
		/// Matches tokenSet_242_ except for word 1.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_244_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 134217728UL, 2251799813688320UL});
		/// <summary>
		/// The second element, 690U, is a uint literal that widens to ulong. With two words, the
		/// set has no members from 128 up.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_245_ = new antlr.collections.impl.BitSet(new ulong[]{0, 690U});
		public static readonly antlr.collections.impl.BitSet tokenSet_246_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 0UL, 2251799813685248UL});
		/// <summary>
		/// tokenSet_247_, tokenSet_249_ through tokenSet_254_, tokenSet_260_ and tokenSet_262_ all
		/// end with the same two words. Their memberships differ only among values 0 to 63.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_247_ = new antlr.collections.impl.BitSet(new ulong[]{834339195916771328UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_248_ = new antlr.collections.impl.BitSet(new ulong[]{1760277605683265536UL, 3026069678211026946UL, 0UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_249_ = new antlr.collections.impl.BitSet(new ulong[]{7716360713092055044UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_250_ = new antlr.collections.impl.BitSet(new ulong[]{7961085078171393156UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_251_ = new antlr.collections.impl.BitSet(new ulong[]{8178670688369749124UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_252_ = new antlr.collections.impl.BitSet(new ulong[]{8243220754283525250UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_253_ = new antlr.collections.impl.BitSet(new ulong[]{8304546679012005956UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_254_ = new antlr.collections.impl.BitSet(new ulong[]{8329541669400333444UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_255_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2305843010287402496UL, 9007204419212420UL, 72057663928156736UL, 4098UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_256_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 845280833367818240UL, 2048UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_257_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 206158430208UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_258_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 67028897386176512UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_259_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 4450588865536UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_260_ = new antlr.collections.impl.BitSet(new ulong[]{535452177681207296UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_261_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 3298534883328UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_262_ = new antlr.collections.impl.BitSet(new ulong[]{1125899906842624UL, 9007199320033280UL, 2117380UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_263_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2251799813685248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_264_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1152921504606846976UL, 0UL, 256UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_265_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 471520791715291648UL, 2069176614439981040UL, 114409825UL, 427039002135104000UL, 1267376270823183UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_266_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 109051904UL, 2251799813685248UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_267_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 424UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_268_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 427039002135010816UL, 1267376270823183UL});
		/// <summary>
		/// Differs from tokenSet_268_ only in word 2, which is zero in tokenSet_268_.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_269_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 109051904UL, 427039002135010816UL, 1267376270823183UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_270_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 471520791715291648UL, 2069176614439981040UL, 114306561UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_271_ = new antlr.collections.impl.BitSet(new ulong[]{34951788949504UL, 9223444107931651584UL, 7809103843291238400UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_272_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1473209451538984960UL, 576461305211344896UL, 1476720130688495616UL, 62791669UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_273_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1473209451538984960UL, 576461304136450048UL, 1476719054946749440UL, 62791669UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_274_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1473209451538984960UL, 576461304137236480UL, 1538941422464157696UL, 108999UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_275_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1473209451538984960UL, 576461280197013504UL, 6148914690265169920UL, 12309504UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_276_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 1739733620161863168UL, 576461277449142272UL, 6070835720213428224UL, 12309509UL});
		/// <summary>
		/// tokenSet_277_, tokenSet_281_, tokenSet_286_ and tokenSet_292_ share words 0 and 1 and
		/// differ only in word 2, so they disagree only about values 128 to 191.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_277_ = new antlr.collections.impl.BitSet(new ulong[]{8082203035669678080UL, 9007199320033280UL, 3810194432UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_278_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377900603255808UL, 576460887604949090UL, 576472866713480194UL});
		/// <summary>
		/// Differs from tokenSet_278_ only in word 4 and from tokenSet_280_ only in word 2.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_279_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377900603255808UL, 576460887604949090UL, 576470637690156066UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_280_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377900603122688UL, 576460887604949090UL, 576470637690156066UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_281_ = new antlr.collections.impl.BitSet(new ulong[]{8082203035669678080UL, 9007199320033280UL, 3809279040UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_282_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 38821267436955981UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_283_ = new antlr.collections.impl.BitSet(new ulong[]{25073392443392UL, 4593671619917905920UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_284_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377898505887555072UL, 576460887604945410UL, 576470637690155946UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_285_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377898505887555072UL, 576460887604945346UL, 576474359649415834UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_286_ = new antlr.collections.impl.BitSet(new ulong[]{8082203035669678080UL, 9007199320033280UL, 3174343750UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_287_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 0UL, 536870912UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_288_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377898505887258112UL, 576470637690155898UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_289_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2377898505887553024UL, 576460887604945346UL, 540487954322736130UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_290_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 0UL, 256UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_291_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 17592186044416UL, 576460887604949090UL, 6070835581774475266UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_292_ = new antlr.collections.impl.BitSet(new ulong[]{8082203035669678080UL, 9007199320033280UL, 7984125952UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_293_ = new antlr.collections.impl.BitSet(new ulong[]{0UL, 9007199254740992UL, 8070873177715912704UL, 2472385142010015528UL, 1UL, 3459172437866754UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_294_ = new antlr.collections.impl.BitSet(new ulong[]{3459172437868826UL, 576604387745411072UL, 576460887604949090UL, 576470637690156066UL});
		public static readonly antlr.collections.impl.BitSet tokenSet_295_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 134217728UL});
		/// <summary>
		/// The final word has an L suffix; as a non-negative long constant it converts to ulong
		/// implicitly.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_296_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 2161468206442655744UL, 17629091221505201699UL, 30064771072UL, 847299090896935L});
		/// <summary>
		/// The last of 298 sets, numbered tokenSet_0_ to tokenSet_297_. The number in a field name
		/// is only a sequence number and says nothing about the set's members.
		/// </summary>
		public static readonly antlr.collections.impl.BitSet tokenSet_297_ = new antlr.collections.impl.BitSet(new ulong[]{0, 0UL, 0UL, 1081344UL});
	}
}
