/*
 * Declares one integer code for each symbol kind the structure parser names, as public constants
 * of a single class in the ZalriLio.DalbeBex.ASTParser namespace, so code can name a kind by its
 * constant instead of a raw number. The class has no state and no methods. EOF is 1, and from 3
 * upward every constant is exactly one above the one before it, up to 1446, so each name maps to
 * its own number. Mixed-case names for statements, clauses and expressions fill 5 to 749, and
 * all-capital names, punctuation names and literal classes such as Identifier fill 750 to 1446. C#
 * copies const values into referencing code at build time, so renumbering any entry means
 * rebuilding everything that uses it.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	/// <summary>
	/// Holds only const fields, so members are reached through the type name, as in
	/// StructureParserTokenTypes.Identifier, and an instance adds nothing. No two constants share a
	/// value, so a switch can list any of them without duplicate case labels; adding an entry must
	/// keep that true. C# names are case-sensitive, and several pairs differ only in casing or
	/// underscores, such as Cycle at 312 and CYCLE at 883, so the exact spelling decides which
	/// number is used.
	/// </summary>
	public class StructureParserTokenTypes
	{
		/// <summary>
		/// EOF takes 1, the lowest value here. No constant in the class has 0 or 2, so either
		/// number matches no name.
		/// </summary>
		public const int EOF = 1;

		/// <summary>
		/// From here each following constant is one above the previous one, so the count between
		/// two entries is the difference of their values plus one; from this entry through
		/// ML_COMMENT that is 1446 − 3 + 1 = 1444 constants, or 1445 with EOF.
		/// </summary>
		public const int NULL_TREE_LOOKAHEAD = 3;

		/// <summary>
		/// LexerError at 4 is separate from Error at 603, ErrorStatement at 606 and ERROR at 1095,
		/// so a test for any one of these four does not match the other three.
		/// </summary>
		public const int LexerError = 4;

		/// <summary>
		/// Something opens the mixed-case run, which goes on without a gap through JsonNullClause
		/// at 749, or 749 − 5 + 1 = 745 constants. PartitionSomething at 412 has its own number and
		/// is not tied to this one.
		/// </summary>
		public const int Something = 5;

		/// <summary>
		/// Options is 6, which is separate from OptionPart at 41, LexerOptions at 94 and OPTION at
		/// 912. Names that share a root here can still be hundreds apart.
		/// </summary>
		public const int Options = 6;

		public const int Generic = 7;

		/// <summary>
		/// IdentifierList at 8 and VariableList at 10 are far from Identifier at 1322 and Variable
		/// at 770, so a list kind cannot be derived from its element kind by an offset.
		/// </summary>
		public const int IdentifierList = 8;

		public const int ExpressionList = 9;

		public const int VariableList = 10;

		public const int Keyword = 11;

		/// <summary>
		/// GoBlock at 12 and GO at 750 are 738 apart, and Statement at 13 sits right after it.
		/// </summary>
		public const int GoBlock = 12;

		public const int Statement = 13;

		/// <summary>
		/// SelectStatement through SelectDistinct take 14 to 18. UnionAll at 16 is a literal of its
		/// own and cannot be computed from UNION at 1243 or ALL at 907.
		/// </summary>
		public const int SelectStatement = 14;

		public const int SelectUnion = 15;

		public const int UnionAll = 16;

		public const int SelectAll = 17;

		public const int SelectDistinct = 18;

		/// <summary>
		/// Everything at 19 and STAR at 1248 are separate numbers, so a test for one does not match
		/// the other.
		/// </summary>
		public const int Everything = 19;

		/// <summary>
		/// Assignment at 20 and CompoundAssignment at 21 put the plain form one below the compound
		/// form, the same order as UpdateSet at 567 and UpdateSetCompound at 568.
		/// </summary>
		public const int Assignment = 20;

		public const int CompoundAssignment = 21;

		/// <summary>
		/// AliasExpression, AliasTable and AliasValues take 22, 23 and 24, grouped by their shared
		/// prefix.
		/// </summary>
		public const int AliasExpression = 22;

		public const int AliasTable = 23;

		public const int AliasValues = 24;

		/// <summary>
		/// OpenDataSourceParameters at 25 is separate from OPENDATASOURCE at 1321. The two names
		/// differ by a suffix and by casing and are 1296 apart.
		/// </summary>
		public const int OpenDataSourceParameters = 25;

		/// <summary>
		/// TopPart through OptionPart fill 26 to 41, which is 16 constants. TopWith at 33 and the
		/// window entries at 34 to 36 lie between HavingPart and OrderPart, so a range test over
		/// the parts includes them.
		/// </summary>
		public const int TopPart = 26;

		public const int ListPart = 27;

		public const int IntoPart = 28;

		public const int FromPart = 29;

		public const int WherePart = 30;

		public const int GroupPart = 31;

		public const int HavingPart = 32;

		public const int TopWith = 33;

		public const int WindowPart = 34;

		public const int WindowDefinitionList = 35;

		public const int SingleWindowDefinition = 36;

		public const int OrderPart = 37;

		public const int OffsetPart = 38;

		public const int ComputePart = 39;

		public const int ForPart = 40;

		public const int OptionPart = 41;

		/// <summary>
		/// ComputeBy through ForOptionParameter take 42 to 47, six constants, right after the
		/// clause parts they follow.
		/// </summary>
		public const int ComputeBy = 42;

		public const int ComputeFunctions = 43;

		public const int ComputeExpressions = 44;

		public const int ForWhat = 45;

		public const int ForOptions = 46;

		public const int ForOptionParameter = 47;

		/// <summary>
		/// WithCheckOption at 48 is separate from WithCheck at 289 and WithNoCheck at 290, and
		/// CHECK and OPTION at 911 and 912 are separate again.
		/// </summary>
		public const int WithCheckOption = 48;

		/// <summary>
		/// TableSample, TableSampleSystem and Sampling take 49 to 51, while TABLESAMPLE is 1384, so
		/// the mixed-case and all-capital spellings do not share a value.
		/// </summary>
		public const int TableSample = 49;

		public const int TableSampleSystem = 50;

		public const int Sampling = 51;

		/// <summary>
		/// TableHints, TableHintList and TableHintOrParameterList take 52 to 54, while the singular
		/// TableHint is 93, so one trailing letter moves the value by 41.
		/// </summary>
		public const int TableHints = 52;

		public const int TableHintList = 53;

		public const int TableHintOrParameterList = 54;

		/// <summary>
		/// SubqueryTable at 55, TableSubquery at 66 and Subquery at 101 are three separate values.
		/// Only the word order tells the first two apart.
		/// </summary>
		public const int SubqueryTable = 55;

		/// <summary>
		/// IndexHint at 56 and IndexList at 57 belong to the table-hint entries. IndexName at 379
		/// and INDEX at 815 are separate from both.
		/// </summary>
		public const int IndexHint = 56;

		public const int IndexList = 57;

		/// <summary>
		/// TableObject through TableValues take 58 to 67, ten constants. A test that needs one of
		/// them can use a single range check from 58 to 67.
		/// </summary>
		public const int TableObject = 58;

		public const int TableFunction = 59;

		public const int TableObjectOrFunction = 60;

		public const int TableVariable = 61;

		public const int TableVarDot = 62;

		public const int TableContainsOrFree = 63;

		public const int TableOpenXML = 64;

		public const int TableOpenJSON = 65;

		public const int TableSubquery = 66;

		public const int TableValues = 67;

		/// <summary>
		/// CrossJoin through UnpivotJoin take 68 to 76, nine constants. The all-capital CROSS at
		/// 1399, JOIN at 950, PIVOT at 1249 and UNPIVOT at 1402 are separate.
		/// </summary>
		public const int CrossJoin = 68;

		public const int CrossApply = 69;

		public const int OuterApply = 70;

		public const int InnerJoin = 71;

		public const int LeftOuterJoin = 72;

		public const int RightOuterJoin = 73;

		public const int FullOuterJoin = 74;

		public const int PivotJoin = 75;

		public const int UnpivotJoin = 76;

		/// <summary>
		/// RowsetOpenQuery through RowsetOption take 77 to 81, five constants. OPENQUERY at 1424
		/// and OPENROWSET at 1425 are not these values.
		/// </summary>
		public const int RowsetOpenQuery = 77;

		public const int RowsetOpenRowset = 78;

		public const int RowsetParameters = 79;

		public const int RowsetProvider = 80;

		public const int RowsetOption = 81;

		/// <summary>
		/// SemanticSearchFunction at 82 is separate from the all-capital SEMANTICKEYPHRASETABLE,
		/// SEMANTICSIMILARITYTABLE and SEMANTICSIMILARITYDETAILSTABLE at 1426 to 1428.
		/// </summary>
		public const int SemanticSearchFunction = 82;

		/// <summary>
		/// PivotIn, PivotInToken and PivotForToken take 83 to 85. PivotJoin at 75 sits eight below
		/// PivotIn, outside this run.
		/// </summary>
		public const int PivotIn = 83;

		public const int PivotInToken = 84;

		public const int PivotForToken = 85;

		/// <summary>
		/// GroupBy, GroupByWith and GrandTotal take 86 to 88, separate from GroupPart at 31 and
		/// from GROUP and BY at 940 and 806.
		/// </summary>
		public const int GroupBy = 86;

		public const int GroupByWith = 87;

		public const int GrandTotal = 88;

		/// <summary>
		/// OrderBy at 89 is separate from OrderPart at 37, ClrFunctionOrder at 165 and ORDER at
		/// 1126.
		/// </summary>
		public const int OrderBy = 89;

		/// <summary>
		/// OptimizeFor, OptimizeForWhat and UsePlan take 90 to 92. The singular TableHint follows
		/// at 93.
		/// </summary>
		public const int OptimizeFor = 90;

		public const int OptimizeForWhat = 91;

		public const int UsePlan = 92;

		public const int TableHint = 93;

		/// <summary>
		/// LexerOptions at 94 is followed by two pairs whose No form is one above its plain form:
		/// LexQuotedIdentifiers 95 with LexNoQuotedIdentifiers 96, and LexAnsiNulls 97 with
		/// LexNoAnsiNulls 98.
		/// </summary>
		public const int LexerOptions = 94;

		public const int LexQuotedIdentifiers = 95;

		public const int LexNoQuotedIdentifiers = 96;

		public const int LexAnsiNulls = 97;

		public const int LexNoAnsiNulls = 98;

		/// <summary>
		/// Expression at 99 is separate from ExpressionList at 9, ColumnExpression at 211 and
		/// ErrorExpression at 607.
		/// </summary>
		public const int Expression = 99;

		/// <summary>
		/// SearchCondition at 100 and ErrorSearchCondition at 608 differ by 508.
		/// </summary>
		public const int SearchCondition = 100;

		public const int Subquery = 101;

		public const int BetweenValues = 102;

		/// <summary>
		/// IsNull through IsNotDistinctFrom take 103 to 106. Each negated form is one above its
		/// plain form, 103 to 104 and 105 to 106.
		/// </summary>
		public const int IsNull = 103;

		public const int IsNotNull = 104;

		public const int IsDistinctFrom = 105;

		public const int IsNotDistinctFrom = 106;

		/// <summary>
		/// NotLike, NotBetween and NotIn take 107 to 109, but there are no mixed-case plain forms.
		/// The plain words are LIKE at 1257, BETWEEN at 1258 and IN at 1047, so a negated value
		/// minus one does not give its plain form.
		/// </summary>
		public const int NotLike = 107;

		public const int NotBetween = 108;

		public const int NotIn = 109;

		/// <summary>
		/// SomeSet, AllSet and AnySet take 110 to 112, separate from SOME at 1264, ALL at 907 and
		/// ANY at 930.
		/// </summary>
		public const int SomeSet = 110;

		public const int AllSet = 111;

		public const int AnySet = 112;

		/// <summary>
		/// LessThanOrEqual through EqualsPercentPercent take 113 to 116. The single-character kinds
		/// LESSTHAN at 1262, GREATERTHAN at 1266 and EQUALS at 778 are far from them.
		/// </summary>
		public const int LessThanOrEqual = 113;

		public const int GreaterThanOrEqual = 114;

		public const int NotEquals = 115;

		public const int EqualsPercentPercent = 116;

		/// <summary>
		/// Match through MatchLinkRight take 117 to 122, six constants. Match at 117 and MATCH at
		/// 1255 differ only in casing.
		/// </summary>
		public const int Match = 117;

		public const int MatchAnd = 118;

		public const int MatchComponent = 119;

		public const int MatchLink = 120;

		public const int MatchLinkLeft = 121;

		public const int MatchLinkRight = 122;

		/// <summary>
		/// The six set comparisons take 123 to 128 in the order less, less-or-equal,
		/// greater-or-equal, greater, not-equal and equal. This order does not match the plain
		/// comparisons at 113 to 115, so no fixed offset maps one set onto the other.
		/// </summary>
		public const int LessThanSet = 123;

		public const int LessThanOrEqualSet = 124;

		public const int GreaterThanOrEqualSet = 125;

		public const int GreaterThanSet = 126;

		public const int NotEqualsSet = 127;

		public const int EqualsSet = 128;

		/// <summary>
		/// UnaryPlus at 129 and UnaryMinus at 130 are separate from PLUS at 1269 and MINUS at 1092.
		/// </summary>
		public const int UnaryPlus = 129;

		public const int UnaryMinus = 130;

		/// <summary>
		/// IdentityFunction at 131, IdentityColumn at 240, IDENTITY at 1004 and IDENTITYCOL at 1250
		/// are four separate values.
		/// </summary>
		public const int IdentityFunction = 131;

		public const int AtTimeZone = 132;

		/// <summary>
		/// Function at 133 and FUNCTION at 764 differ only in casing. Using the wrong one still
		/// compiles but yields a number 631 away.
		/// </summary>
		public const int Function = 133;

		/// <summary>
		/// Parameters at 134 and PARAMETERS at 1367 are another casing pair, 1233 apart.
		/// </summary>
		public const int Parameters = 134;

		/// <summary>
		/// CastFunction through LagOrLeadFunction take 135 to 147, thirteen constants. The three
		/// trim forms take 143, 144 and 145 in the order Simple, Extended and WithDirection.
		/// </summary>
		public const int CastFunction = 135;

		public const int ConvertFunction = 136;

		public const int NextValueForFunction = 137;

		public const int ParseFunction = 138;

		public const int IifFunction = 139;

		public const int PercentileFunction = 140;

		public const int ApproxPercentileFunction = 141;

		public const int StringAggFunction = 142;

		public const int TrimFunctionSimple = 143;

		public const int TrimFunctionExtended = 144;

		public const int TrimFunctionWithDirection = 145;

		public const int FirstOrLastValueFunction = 146;

		public const int LagOrLeadFunction = 147;

		/// <summary>
		/// CaseFunctionSimple through CaseEnd take 148 to 156, nine constants. CASE, ELSE, WHEN and
		/// THEN at 1297 to 1300 are separate values.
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
		/// Modulo at 157 has no all-capital counterpart here, unlike PLUS, MINUS and DIVIDE.
		/// </summary>
		public const int Modulo = 157;

		/// <summary>
		/// Column at 158 and COLUMN at 943 differ only in casing. ColumnList at 160 and ColumnName
		/// at 169 are separate again.
		/// </summary>
		public const int Column = 158;

		public const int Constant = 159;

		public const int ColumnList = 160;

		/// <summary>
		/// OverClause through ClrFunctionOrder take 161 to 165. OVER at 1292 and WITHIN at 1316 are
		/// separate from OverClause and WithinGroup.
		/// </summary>
		public const int OverClause = 161;

		public const int ClrFunctionOrderClause = 162;

		public const int PartitionBy = 163;

		public const int WithinGroup = 164;

		public const int ClrFunctionOrder = 165;

		/// <summary>
		/// RemoteObjectName through ClrMethod take 166 to 173, eight constants. Store and NoStore
		/// forms sit next to each other only for object names, at 167 and 168; for column names
		/// NoStoreColumnName at 170 comes after ColumnName at 169.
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
		/// DataType through DataTypeNamedParameter take 174 to 177, ahead of ColumnSet,
		/// CursorVarying and CollateAs at 178 to 180.
		/// </summary>
		public const int DataType = 174;

		public const int DataTypeName = 175;

		public const int DataTypeParameters = 176;

		public const int DataTypeNamedParameter = 177;

		/// <summary>
		/// ColumnSet at 178 and COLUMN_SET at 1329 differ in casing and by an underscore, so both
		/// spellings must be matched exactly.
		/// </summary>
		public const int ColumnSet = 178;

		public const int CursorVarying = 179;

		public const int CollateAs = 180;

		/// <summary>
		/// For procedures AlterProcedureStatement at 181 comes before CreateProcedureStatement at
		/// 182. For functions, tables, sequences and triggers the create form comes first, so an
		/// alter value is not always create plus one.
		/// </summary>
		public const int AlterProcedureStatement = 181;

		public const int CreateProcedureStatement = 182;

		/// <summary>
		/// ProcedureName through ProcParamDefaultValue take 183 to 194, twelve constants. They
		/// include ForReplication and NotForReplication at 188 and 189 and ExternalName at 190.
		/// </summary>
		public const int ProcedureName = 183;

		public const int ProcedureGroup = 184;

		public const int ProcedureParameterList = 185;

		public const int ProcedureExternalName = 186;

		public const int ProcedureStatements = 187;

		public const int ForReplication = 188;

		public const int NotForReplication = 189;

		public const int ExternalName = 190;

		public const int ProcedureParameter = 191;

		public const int ProcParamName = 192;

		public const int ProcParamDataType = 193;

		public const int ProcParamDefaultValue = 194;

		/// <summary>
		/// CreateFunctionStatement through ReturnsNullOnNull take 195 to 205, eleven constants.
		/// CalledOnNull and ReturnsNullOnNull close the run at 204 and 205.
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

		public const int CalledOnNull = 204;

		public const int ReturnsNullOnNull = 205;

		/// <summary>
		/// CreateTableStatement at 206 and AlterTableStatement at 207 open the table run. The
		/// constraint, partition, identity and masking entries that follow go up to
		/// DataMaskingAlter at 246.
		/// </summary>
		public const int CreateTableStatement = 206;

		public const int AlterTableStatement = 207;

		public const int TableName = 208;

		public const int TablePropertyList = 209;

		public const int ColumnDefinition = 210;

		public const int ColumnExpression = 211;

		public const int ColumnArguments = 212;

		public const int WithValues = 213;

		public const int TableConstraint = 214;

		public const int ColumnConstraint = 215;

		public const int EdgeConstraint = 216;

		public const int ConstraintWith = 217;

		/// <summary>
		/// InlineIndex at 218 is followed by four placement kinds, OnPartition, OnFilegroup,
		/// OnDefault and OnNothing, at 219 to 222.
		/// </summary>
		public const int InlineIndex = 218;

		public const int OnPartition = 219;

		public const int OnFilegroup = 220;

		public const int OnDefault = 221;

		public const int OnNothing = 222;

		/// <summary>
		/// ConstraintName through UnknownDeleteUpdateAction take 223 to 237, fifteen constants.
		/// NotNull at 231 is separate from NOT at 787 and NULL at 781.
		/// </summary>
		public const int ConstraintName = 223;

		public const int PrimaryKey = 224;

		public const int ForeignKey = 225;

		public const int CheckConstraint = 226;

		public const int Persisted = 227;

		public const int OrderedColumn = 228;

		public const int OrderedColumnList = 229;

		public const int EdgeConstraintConnectionList = 230;

		public const int NotNull = 231;

		public const int OnDelete = 232;

		public const int OnUpdate = 233;

		/// <summary>
		/// NoAction, SetNull, SetDefault and UnknownDeleteUpdateAction take 234 to 237. SetNull and
		/// SetDefault are not SET at 954, and SetDefault is not DEFAULT at 783.
		/// </summary>
		public const int NoAction = 234;

		public const int SetNull = 235;

		public const int SetDefault = 236;

		public const int UnknownDeleteUpdateAction = 237;

		/// <summary>
		/// PartitionScheme at 238 and PartitionColumn at 239 are separate from PartitionSchemeName
		/// at 415 and PARTITION at 796.
		/// </summary>
		public const int PartitionScheme = 238;

		public const int PartitionColumn = 239;

		public const int IdentityColumn = 240;

		public const int IdentityParameters = 241;

		/// <summary>
		/// DataMaskingFunction through DataMaskingAlter take 242 to 246. The Add, Drop and Alter
		/// forms are consecutive at 244 to 246.
		/// </summary>
		public const int DataMaskingFunction = 242;

		public const int DataMaskingFunctionCall = 243;

		public const int DataMaskingAdd = 244;

		public const int DataMaskingDrop = 245;

		public const int DataMaskingAlter = 246;

		/// <summary>
		/// DeclareStatement through FetchInto take 247 to 255, nine constants. FetchInto closes the
		/// run, while FETCH is 1407.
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
		/// SetVariableStatement, SetSessionStatement and SetClrFunction take 256 to 258, apart from
		/// the SetNull and SetDefault entries at 235 and 236.
		/// </summary>
		public const int SetVariableStatement = 256;

		public const int SetSessionStatement = 257;

		public const int SetClrFunction = 258;

		/// <summary>
		/// IfStatement, IfSucceedsPart, IfElsePart and WhileStatement take 259 to 262. IF at 908
		/// and WHILE at 1422 are separate.
		/// </summary>
		public const int IfStatement = 259;

		public const int IfSucceedsPart = 260;

		public const int IfElsePart = 261;

		public const int WhileStatement = 262;

		/// <summary>
		/// ExecuteProcedureStatement through ExecuteStringString take 263 to 273, eleven constants,
		/// separate from EXEC at 762 and EXECUTE at 763.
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
		/// AlterTableAdd through AlterIndexResume take 274 to 300, 27 constants. Alter-table,
		/// alter-column, partition and alter-index entries are mixed in this one run.
		/// </summary>
		public const int AlterTableAdd = 274;

		public const int AlterTableDrop = 275;

		public const int AlterTableAlterColumn = 276;

		public const int AlterTableConstraint = 277;

		public const int AlterTableSwitch = 278;

		public const int AlterTableTrigger = 279;

		public const int AlterTableFiletableNamespace = 280;

		public const int AlterTableSet = 281;

		public const int AlterTableOrIndexRebuild = 282;

		public const int AlterTableOrIndexRebuildPartition = 283;

		public const int AlterColumnCollation = 284;

		public const int AlterColumnNull = 285;

		public const int AlterColumnAdd = 286;

		public const int AlterColumnDrop = 287;

		public const int AlterTableRemoteDataArchive = 288;

		public const int WithCheck = 289;

		public const int WithNoCheck = 290;

		public const int AlterTableDropConstraint = 291;

		public const int AlterTableDropColumn = 292;

		public const int PartitionSource = 293;

		public const int PartitionTarget = 294;

		/// <summary>
		/// The six alter-index entries take 295 to 300, while AlterIndexStatement is 377. A range
		/// test from 295 to 300 does not include the statement kind.
		/// </summary>
		public const int AlterIndexDisable = 295;

		public const int AlterIndexReorganize = 296;

		public const int AlterIndexSet = 297;

		public const int AlterIndexAbort = 298;

		public const int AlterIndexPause = 299;

		public const int AlterIndexResume = 300;

		/// <summary>
		/// CreateExternalTableStatement at 301 is separate from CreateExternalDataSourceStatement
		/// at 390 and CreateExternalFileFormatStatement at 395.
		/// </summary>
		public const int CreateExternalTableStatement = 301;

		/// <summary>
		/// SchemaStatement at 302, CreateSchemaStatement at 363 and the plural SchemaStatements at
		/// 367 are three values.
		/// </summary>
		public const int SchemaStatement = 302;

		/// <summary>
		/// CreateSequenceStatement through NoCache take 303 to 315, thirteen constants.
		/// </summary>
		public const int CreateSequenceStatement = 303;

		public const int AlterSequenceStatement = 304;

		public const int AsType = 305;

		public const int StartWith = 306;

		public const int IncrementBy = 307;

		/// <summary>
		/// Each No form is one above its plain form: MinValue 308 and NoMinValue 309, MaxValue 310
		/// and NoMaxValue 311, Cycle 312 and NoCycle 313, Cache 314 and NoCache 315. MINVALUE,
		/// MAXVALUE, CYCLE and CACHE are the separate 880, 882, 883 and 884.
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
		/// CreateMiscStatement at 316 and AlterMiscStatement at 317 keep create before alter.
		/// </summary>
		public const int CreateMiscStatement = 316;

		public const int AlterMiscStatement = 317;

		/// <summary>
		/// CreateTriggerStatement through OnDatabase take 318 to 327, ten constants. OnDatabase at
		/// 327 is separate from EventOnDatabase at 426.
		/// </summary>
		public const int CreateTriggerStatement = 318;

		public const int AlterTriggerStatement = 319;

		public const int TriggerName = 320;

		public const int TriggerOnWhat = 321;

		public const int TriggerWhen = 322;

		public const int TriggerEvents = 323;

		public const int TriggerStatements = 324;

		public const int TriggerExternalName = 325;

		public const int OnAllServer = 326;

		public const int OnDatabase = 327;

		/// <summary>
		/// CreateViewStatement through ViewSelect take 328 to 333. VIEW at 910 and VIEWS at 1395
		/// are separate.
		/// </summary>
		public const int CreateViewStatement = 328;

		public const int AlterViewStatement = 329;

		public const int ViewName = 330;

		public const int ViewColumns = 331;

		public const int ViewAttributes = 332;

		public const int ViewSelect = 333;

		/// <summary>
		/// CreateRuleStatement, RuleName and RuleCondition take 334 to 336, and the default entries
		/// follow at 337 to 339. No alter forms are numbered for either.
		/// </summary>
		public const int CreateRuleStatement = 334;

		public const int RuleName = 335;

		public const int RuleCondition = 336;

		public const int CreateDefaultStatement = 337;

		/// <summary>
		/// DefaultName at 338 and DefaultExpression at 339 are separate from OnDefault at 221,
		/// AsDefault at 488 and DEFAULT at 783.
		/// </summary>
		public const int DefaultName = 338;

		public const int DefaultExpression = 339;

		/// <summary>
		/// CreateUserStatement through WithoutLogin take 340 to 349, ten constants. FromLogin at
		/// 345 is separate from LoginFrom at 453.
		/// </summary>
		public const int CreateUserStatement = 340;

		public const int AlterUserStatement = 341;

		public const int CreateUserName = 342;

		public const int CreateUserFrom = 343;

		public const int CreateUserDefaultSchema = 344;

		public const int FromLogin = 345;

		public const int FromCertificate = 346;

		public const int FromAsymmetricKey = 347;

		public const int FromExternalProvider = 348;

		public const int WithoutLogin = 349;

		/// <summary>
		/// AlterAuthorizationStatement through SearchPropertyList take 350 to 356, seven constants.
		/// XmlSchemaCollection at 355 and SearchPropertyList at 356 share names with parts of other
		/// statements that carry different values.
		/// </summary>
		public const int AlterAuthorizationStatement = 350;

		public const int AuthEntityType = 351;

		public const int AuthEntityName = 352;

		public const int AuthPrincipal = 353;

		public const int SchemaOwner = 354;

		public const int XmlSchemaCollection = 355;

		public const int SearchPropertyList = 356;

		/// <summary>
		/// CreateRoleStatement through RoleAuthorization take 357 to 362. The server-role statement
		/// at 360 is inside this run, while ServerRole is 640.
		/// </summary>
		public const int CreateRoleStatement = 357;

		public const int AlterRoleStatement = 358;

		public const int AlterRoleAddMemberStatement = 359;

		public const int CreateServerRoleStatement = 360;

		public const int RoleName = 361;

		public const int RoleAuthorization = 362;

		/// <summary>
		/// CreateSchemaStatement through SchemaStatements take 363 to 367, with alter at 364 one
		/// above create.
		/// </summary>
		public const int CreateSchemaStatement = 363;

		public const int AlterSchemaStatement = 364;

		public const int SchemaName = 365;

		public const int SchemaAuthorization = 366;

		public const int SchemaStatements = 367;

		/// <summary>
		/// CreateAssemblyStatement through AssemblyFile take 368 to 375, eight constants.
		/// AssemblyDropFile at 373 comes before AssemblyAddFile at 374.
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
		/// CreateIndexStatement through SpatialIndexUsing take 376 to 384, nine constants. The
		/// spatial statement at 383 falls inside this run.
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
		/// CreateTypeStatement through TypeTable take 385 to 389. TypeColumn at 498 is far away.
		/// </summary>
		public const int CreateTypeStatement = 385;

		public const int TypeName = 386;

		public const int TypeFrom = 387;

		public const int TypeExternalName = 388;

		public const int TypeTable = 389;

		/// <summary>
		/// CreateExternalDataSourceStatement at 390 sits alone between the type run and the XML
		/// schema collection run.
		/// </summary>
		public const int CreateExternalDataSourceStatement = 390;

		/// <summary>
		/// CreateXmlSchemaCollectionStatement through XmlSchema take 391 to 394, while the plain
		/// XmlSchemaCollection is 355.
		/// </summary>
		public const int CreateXmlSchemaCollectionStatement = 391;

		public const int AlterXmlSchemaCollectionStatement = 392;

		public const int XmlSchemaName = 393;

		public const int XmlSchema = 394;

		/// <summary>
		/// CreateExternalFileFormatStatement at 395 and ExternalFileFormatType at 396 are separate
		/// from FORMAT_TYPE at 1065.
		/// </summary>
		public const int CreateExternalFileFormatStatement = 395;

		public const int ExternalFileFormatType = 396;

		/// <summary>
		/// CreateStatisticsStatement through StatisticsWhere take 397 to 401.
		/// UpdateStatisticsStatement is 578.
		/// </summary>
		public const int CreateStatisticsStatement = 397;

		public const int StatisticsName = 398;

		public const int StatisticsTable = 399;

		public const int StatisticsColumns = 400;

		public const int StatisticsWhere = 401;

		/// <summary>
		/// CreatePartitionFunctionStatement through PartitionSomething take 402 to 412, eleven
		/// constants. PartitionMerge and PartitionSplit are at 410 and 411.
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
		/// CreatePartitionSchemeStatement through PartitionSchemeFilegroups take 413 to 416.
		/// </summary>
		public const int CreatePartitionSchemeStatement = 413;

		public const int AlterPartitionSchemeStatement = 414;

		public const int PartitionSchemeName = 415;

		public const int PartitionSchemeFilegroups = 416;

		/// <summary>
		/// CreateSynonymStatement, SynonymName and SynonymObject take 417 to 419.
		/// </summary>
		public const int CreateSynonymStatement = 417;

		public const int SynonymName = 418;

		public const int SynonymObject = 419;

		/// <summary>
		/// CreateEventNotificationStatement through WithFanIn take 420 to 428, nine constants.
		/// EventNotification at 628 and DatabaseEventNotification at 627 are separate.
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
		/// CreateMessageTypeStatement through WithSchemaCollection take 429 to 433. The plain
		/// MessageType is 629 and PermissionMessageType is 735.
		/// </summary>
		public const int CreateMessageTypeStatement = 429;

		public const int MessageTypeName = 430;

		public const int MessageTypeAuth = 431;

		public const int MessageTypeValidation = 432;

		public const int WithSchemaCollection = 433;

		/// <summary>
		/// CreateContractStatement through ContractSentBy take 434 to 438.
		/// </summary>
		public const int CreateContractStatement = 434;

		public const int ContractName = 435;

		public const int ContractAuth = 436;

		public const int ContractMessages = 437;

		public const int ContractSentBy = 438;

		/// <summary>
		/// CreateQueueStatement through QueueActivation take 439 to 442.
		/// </summary>
		public const int CreateQueueStatement = 439;

		public const int QueueName = 440;

		public const int QueueFilegroup = 441;

		public const int QueueActivation = 442;

		/// <summary>
		/// CreateRouteStatement, RouteName and RouteAuth take 443 to 445.
		/// </summary>
		public const int CreateRouteStatement = 443;

		public const int RouteName = 444;

		public const int RouteAuth = 445;

		/// <summary>
		/// CreateRemoteServiceBindingStatement through ServiceBindingService take 446 to 449. The
		/// plain RemoteServiceBinding is 630 and PermissionRemoteServiceBinding is 732.
		/// </summary>
		public const int CreateRemoteServiceBindingStatement = 446;

		public const int ServiceBindingName = 447;

		public const int ServiceBindingAuth = 448;

		public const int ServiceBindingService = 449;

		/// <summary>
		/// CreateLoginStatement through LoginFrom take 450 to 453.
		/// </summary>
		public const int CreateLoginStatement = 450;

		public const int LoginName = 451;

		public const int LoginWith = 452;

		public const int LoginFrom = 453;

		/// <summary>
		/// CreateXmlIndexStatement through SelectiveXmlIndexPathXqueryIsNode take 454 to 470,
		/// seventeen constants. The primary and selective statement kinds follow the plain one at
		/// 455 and 456.
		/// </summary>
		public const int CreateXmlIndexStatement = 454;

		public const int CreatePrimaryXmlIndexStatement = 455;

		public const int CreateSelectiveXmlIndexStatement = 456;

		public const int XmlIndexName = 457;

		public const int XmlIndexObject = 458;

		public const int XmlIndexUsing = 459;

		public const int SelectiveXmlIndexNamespace = 460;

		public const int SelectiveXmlIndexNamespaceList = 461;

		public const int SelectiveXmlIndexPath = 462;

		public const int SelectiveXmlIndexPathList = 463;

		/// <summary>
		/// SelectiveXmlIndexPathIsSingleton, IsXquery and IsSql take 464 to 466, separate from
		/// SINGLETON at 1018, XQUERY at 1015 and SQL at 1017.
		/// </summary>
		public const int SelectiveXmlIndexPathIsSingleton = 464;

		public const int SelectiveXmlIndexPathIsXquery = 465;

		public const int SelectiveXmlIndexPathIsSql = 466;

		public const int SelectiveXmlIndexPathSqlType = 467;

		public const int SelectiveXmlIndexPathXqueryTypeDescription = 468;

		public const int SelectiveXmlIndexPathXqueryMaxLength = 469;

		public const int SelectiveXmlIndexPathXqueryIsNode = 470;

		/// <summary>
		/// CreateSymmetricKeyStatement at 471 precedes CreateAsymmetricKeyStatement at 472, and
		/// SymmetricKey at 632 precedes AsymmetricKey at 633. The permission forms are reversed,
		/// with PermissionAsymmetricKey at 739 before PermissionSymmetricKey at 740, so no single
		/// offset links the three pairs.
		/// </summary>
		public const int CreateSymmetricKeyStatement = 471;

		public const int CreateAsymmetricKeyStatement = 472;

		public const int KeyName = 473;

		public const int KeyAuth = 474;

		public const int KeyFrom = 475;

		public const int KeyEncryption = 476;

		public const int ExecutableFile = 477;

		/// <summary>
		/// CreateApplicationRoleStatement at 478 stands alone, and the aggregate entries follow at
		/// 479 to 482.
		/// </summary>
		public const int CreateApplicationRoleStatement = 478;

		public const int CreateAggregateStatement = 479;

		public const int AggregateName = 480;

		public const int AggregateReturnType = 481;

		public const int AggregateExternalName = 482;

		/// <summary>
		/// CreateFulltextCatalogStatement through AsDefault take 483 to 488. FulltextCatalog at 634
		/// and PermissionFullTextCatalog at 734 differ in casing as well as in value.
		/// </summary>
		public const int CreateFulltextCatalogStatement = 483;

		public const int FulltextCatalogName = 484;

		public const int FulltextCatalogFilegroup = 485;

		public const int FulltextCatalogPath = 486;

		public const int FulltextCatalogAuth = 487;

		public const int AsDefault = 488;

		/// <summary>
		/// CreateFulltextIndexStatement through WithNoPopulation take 489 to 502, fourteen
		/// constants. TypeColumn at 498 sits inside this run.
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
		/// CreateFulltextStoplistStatement through FulltextStoplistAuth take 503 to 507.
		/// </summary>
		public const int CreateFulltextStoplistStatement = 503;

		public const int AlterFulltextStoplistStatement = 504;

		public const int FulltextStoplistFrom = 505;

		public const int FulltextStoplistFromSys = 506;

		public const int FulltextStoplistAuth = 507;

		/// <summary>
		/// CreateSearchPropertyListStatement at 508 and the alter form at 509 are separate from
		/// SearchPropertyList at 356 and both full-text search-property entries at 495 and 501.
		/// </summary>
		public const int CreateSearchPropertyListStatement = 508;

		public const int AlterSearchPropertyListStatement = 509;

		/// <summary>
		/// CreateServiceStatement through ServiceContracts take 510 to 514.
		/// </summary>
		public const int CreateServiceStatement = 510;

		public const int ServiceName = 511;

		public const int ServiceAuth = 512;

		public const int ServiceQueue = 513;

		public const int ServiceContracts = 514;

		/// <summary>
		/// AddDropEventSession through SetEventOption take 515 to 525, eleven constants. The list
		/// form and the single form are not ordered the same way in each pair.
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
		/// CreateSecurityPolicyStatement through WithStateClause take 526 to 530.
		/// </summary>
		public const int CreateSecurityPolicyStatement = 526;

		public const int AlterSecurityPolicyStatement = 527;

		public const int AddFilterPredicateClause = 528;

		public const int AddBlockPredicateClause = 529;

		public const int WithStateClause = 530;

		/// <summary>
		/// CreateCertificateStatement through EncryptionByPassword take 531 to 538.
		/// DecryptionByPassword at 537 comes before EncryptionByPassword at 538.
		/// </summary>
		public const int CreateCertificateStatement = 531;

		public const int CertificateName = 532;

		public const int CertificateAuth = 533;

		public const int CertificateFrom = 534;

		public const int CertificateGenerate = 535;

		public const int CertificateActive = 536;

		public const int DecryptionByPassword = 537;

		public const int EncryptionByPassword = 538;

		/// <summary>
		/// DataCompression through SystemVersioningOption take 539 to 545. DataCompression is
		/// separate from DATA_COMPRESSION at 818, and SystemVersioningOption is separate from
		/// SystemVersioning at 744.
		/// </summary>
		public const int DataCompression = 539;

		public const int CompressionOnPartitions = 540;

		public const int CompressionPartitionList = 541;

		public const int CompressionPartitionRange = 542;

		public const int DataCompressionOption = 543;

		public const int FileTableOption = 544;

		public const int SystemVersioningOption = 545;

		/// <summary>
		/// The resource-pool and workload-group entries take 546 to 550, with create before alter
		/// in each pair.
		/// </summary>
		public const int CreateResourcePoolStatement = 546;

		public const int AlterResourcePoolStatement = 547;

		public const int CreateWorkloadGroupStatement = 548;

		public const int AlterWorkloadGroupStatement = 549;

		public const int WorkloadGroupUsing = 550;

		/// <summary>
		/// WithXmlNamespaces at 551 and XMLNAMESPACES at 1014 differ in casing and value.
		/// </summary>
		public const int WithXmlNamespaces = 551;

		/// <summary>
		/// WithCteStatement through WithAlias take 552 to 556.
		/// </summary>
		public const int WithCteStatement = 552;

		public const int WithCteList = 553;

		public const int WithCte = 554;

		public const int WithQuery = 555;

		public const int WithAlias = 556;

		/// <summary>
		/// InsertStatement through InsertSelect take 557 to 565, nine constants. INSERT is 875.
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
		/// UpdateStatement through UpdateOption take 566 to 580, fifteen constants, including the
		/// text and statistics sub-runs.
		/// </summary>
		public const int UpdateStatement = 566;

		public const int UpdateSet = 567;

		public const int UpdateSetCompound = 568;

		public const int UpdateSetList = 569;

		public const int UpdateCurrentOf = 570;

		public const int UpdateTable = 571;

		/// <summary>
		/// UpdateTextStatement through UpdateTextTableSource take 572 to 577, six constants.
		/// UPDATETEXT is 1174 and PerUpdateText is 728.
		/// </summary>
		public const int UpdateTextStatement = 572;

		public const int UpdateTextColumnInfo = 573;

		public const int UpdateTextArguments = 574;

		public const int UpdateTextInsertDeleteOffset = 575;

		public const int UpdateTextInsertData = 576;

		public const int UpdateTextTableSource = 577;

		/// <summary>
		/// UpdateStatisticsStatement, UpdateStatList and UpdateOption take 578 to 580.
		/// </summary>
		public const int UpdateStatisticsStatement = 578;

		public const int UpdateStatList = 579;

		public const int UpdateOption = 580;

		/// <summary>
		/// DeleteStatement, DeleteCurrentOf and DeleteTable take 581 to 583, matching the order of
		/// UpdateCurrentOf and UpdateTable at 570 and 571.
		/// </summary>
		public const int DeleteStatement = 581;

		public const int DeleteCurrentOf = 582;

		public const int DeleteTable = 583;

		/// <summary>
		/// MergeStatement through MergeOption take 584 to 593, ten constants.
		/// </summary>
		public const int MergeStatement = 584;

		public const int MergeTables = 585;

		public const int MergeTarget = 586;

		public const int MergeSource = 587;

		public const int MergeAction = 588;

		public const int MergeActionList = 589;

		/// <summary>
		/// WhenMatched, WhenNotMatchedByTarget and WhenNotMatchedBySource take 590 to 592.
		/// </summary>
		public const int WhenMatched = 590;

		public const int WhenNotMatchedByTarget = 591;

		public const int WhenNotMatchedBySource = 592;

		public const int MergeOption = 593;

		/// <summary>
		/// OutputClause, OutputClauseList and OutputInto take 594 to 596. OUTPUT is 1365.
		/// </summary>
		public const int OutputClause = 594;

		public const int OutputClauseList = 595;

		public const int OutputInto = 596;

		/// <summary>
		/// AlterTableChangeTracking through WithChangeTrackingContextStatement take 597 to 602.
		/// ChangeTracking is 638 and CHANGE_TRACKING is 1051.
		/// </summary>
		public const int AlterTableChangeTracking = 597;

		public const int ChangeTableChanges = 598;

		public const int ChangeTableVersion = 599;

		public const int ChangeTableColumnList = 600;

		public const int ChangeTableValueList = 601;

		public const int WithChangeTrackingContextStatement = 602;

		/// <summary>
		/// Error through ErrorSearchCondition take 603 to 608, six constants. Error at 603 and
		/// ERROR at 1095 differ only in casing.
		/// </summary>
		public const int Error = 603;

		public const int Partial = 604;

		public const int Skipped = 605;

		public const int ErrorStatement = 606;

		public const int ErrorExpression = 607;

		public const int ErrorSearchCondition = 608;

		/// <summary>
		/// LabelStatement at 609 is followed by the try-catch entries at 610 to 614. TRY at 1389
		/// and CATCH at 1326 are separate.
		/// </summary>
		public const int LabelStatement = 609;

		public const int TryCatchStatement = 610;

		public const int TryBlock = 611;

		public const int EndTry = 612;

		public const int CatchBlock = 613;

		public const int EndCatch = 614;

		/// <summary>
		/// GrantStatement through GrantOptionFor take 615 to 645, 31 constants. The three statement
		/// kinds come first at 615 to 617.
		/// </summary>
		public const int GrantStatement = 615;

		public const int RevokeStatement = 616;

		public const int DenyStatement = 617;

		public const int GrantPermissions = 618;

		public const int GrantOnWhat = 619;

		public const int GrantTo = 620;

		public const int GrantAs = 621;

		public const int Permission = 622;

		public const int PermissionList = 623;

		public const int PermissionGroup = 624;

		/// <summary>
		/// DatabaseAudit through ColumnMasterKeyDefinition take 625 to 642, eighteen constants.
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
		/// AllPrivileges, WithGrantOption and GrantOptionFor take 643 to 645, right before the Per
		/// run.
		/// </summary>
		public const int AllPrivileges = 643;

		public const int WithGrantOption = 644;

		public const int GrantOptionFor = 645;

		/// <summary>
		/// The constants prefixed Per run from 646 through PerWriteText at 731, or 731 − 646 + 1 =
		/// 86 constants. A single range test covers them all.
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
		/// The constants prefixed Permission run from 732 to 742, eleven constants, directly after
		/// the Per run.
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
		/// TemporalTableColumnBounds, SystemVersioning and GenerateAlwaysAsRow take 743 to 745.
		/// </summary>
		public const int TemporalTableColumnBounds = 743;

		public const int SystemVersioning = 744;

		public const int GenerateAlwaysAsRow = 745;

		public const int AddSensitivityClassification = 746;

		/// <summary>
		/// JsonObjectFunction through JsonNullClause take 747 to 749 and close the mixed-case run.
		/// JSON at 1070, JSON_OBJECT at 1253 and OPENJSON at 1363 are separate.
		/// </summary>
		public const int JsonObjectFunction = 747;

		public const int JsonParameterExpressionList = 748;

		public const int JsonNullClause = 749;

		/// <summary>
		/// GO at 750 opens the run that lasts through 1446, or 697 constants. Testing for a value
		/// of 750 or more is a reliable way to tell this run from the mixed-case one, but casing is
		/// not, as the next entries show.
		/// </summary>
		public const int GO = 750;

		/// <summary>
		/// SEMICOLON is one of several punctuation names spread through this run, together with
		/// COMMA at 761, LPAREN at 767, RPAREN at 768, EQUALS at 778, COLON at 789, DOT at 1028 and
		/// COLCOL at 1132, so punctuation does not form a block.
		/// </summary>
		public const int SEMICOLON = 751;

		/// <summary>
		/// PROCEDURE at 752 and PROC at 753 have separate values. Code that treats both the same
		/// has to test for each.
		/// </summary>
		public const int PROCEDURE = 752;

		public const int PROC = 753;

		/// <summary>
		/// Integer at 754 is mixed-case inside the all-capital run, as are Variable at 770,
		/// ODBCFunction at 788, HexLiteral at 836, Real at 1026, Money at 1320, Identifier at 1322
		/// and the string literal names.
		/// </summary>
		public const int Integer = 754;

		public const int WITH = 755;

		public const int FOR = 756;

		public const int REPLICATION = 757;

		public const int AS = 758;

		public const int EXTERNAL = 759;

		public const int NAME = 760;

		public const int COMMA = 761;

		/// <summary>
		/// EXEC at 762 and EXECUTE at 763 are two values, in the same way as TRAN at 1100 and
		/// TRANSACTION at 1101.
		/// </summary>
		public const int EXEC = 762;

		public const int EXECUTE = 763;

		public const int FUNCTION = 764;

		public const int RETURNS = 765;

		public const int RETURN = 766;

		public const int LPAREN = 767;

		public const int RPAREN = 768;

		public const int TABLE = 769;

		/// <summary>
		/// Variable at 770 and VariableList at 10 are 760 apart.
		/// </summary>
		public const int Variable = 770;

		public const int BEGIN = 771;

		public const int ATOMIC = 772;

		public const int END = 773;

		public const int ENCRYPTION = 774;

		public const int SCHEMABINDING = 775;

		public const int NATIVE_COMPILATION = 776;

		public const int INLINE = 777;

		public const int EQUALS = 778;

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
		/// ODBCFunction at 788 and ODBCStringLiteral at 1444 share a prefix but are far apart.
		/// </summary>
		public const int ODBCFunction = 788;

		public const int COLON = 789;

		public const int RECEIVE = 790;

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
		/// HexLiteral at 836 is one of the literal names, along with Integer, Real, Money, Number
		/// and the string literals at other values.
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

		/// <summary>
		/// NO at 881 stands apart from the mixed-case No forms at 309, 311, 313 and 315.
		/// </summary>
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
		/// Real at 1026 is one of three numeric names, with Integer at 754 and Number at 1441.
		/// </summary>
		public const int Real = 1026;

		public const int WEBMETHOD = 1027;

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

		/// <summary>
		/// TRUE at 1079 and FALSE at 1080 are consecutive.
		/// </summary>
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

		public const int MINUS = 1092;

		public const int KILL = 1093;

		public const int QUERY = 1094;

		public const int ERROR = 1095;

		public const int DESCRIPTION = 1096;

		public const int CLEANUP = 1097;

		public const int RESTORE = 1098;

		public const int LOG = 1099;

		public const int TRAN = 1100;

		public const int TRANSACTION = 1101;

		public const int FORCE = 1102;

		public const int BACKUP = 1103;

		public const int MIRROR = 1104;

		/// <summary>
		/// AES_128 through NO_ENCRYPTION take 1105 to 1109. Their numeric parts play no role in the
		/// constants' values.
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
		/// COLCOL at 1132 lies far from COLON at 789.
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
		/// STAR at 1248 has no fixed link to Everything at 19.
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
		/// LESSTHAN through AT take 1262 to 1275, fourteen constants. SOME at 1264, LOJ at 1267 and
		/// ROJ at 1268 sit among the operator names, so this range holds more than operators.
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
		/// FIRST_VALUE at 1282 and LAST_VALUE at 1283 correspond to FirstOrLastValueFunction at
		/// 146, and LAG at 1284 and LEAD at 1285 correspond to LagOrLeadFunction at 147. Each pair
		/// maps to one mixed-case value.
		/// </summary>
		public const int FIRST_VALUE = 1282;

		public const int LAST_VALUE = 1283;

		public const int LAG = 1284;

		public const int LEAD = 1285;

		public const int IIF = 1286;

		/// <summary>
		/// PERCENTILE_DISC through APPROX_PERCENTILE_CONT take 1287 to 1290, while
		/// PercentileFunction is 140 and ApproxPercentileFunction is 141.
		/// </summary>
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
		/// CAST, TRYCAST, COALESCE, CONVERT and TRYCONVERT take 1301 to 1305. Each try form sits
		/// one above its plain form only for CAST and CONVERT, since COALESCE lies between them.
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

		public const int CURRENT_TIMESTAMP = 1312;

		public const int CURRENT_USER = 1313;

		public const int SESSION_USER = 1314;

		public const int SYSTEM_USER = 1315;

		public const int WITHIN = 1316;

		public const int IGNORE = 1317;

		public const int NULLS = 1318;

		public const int RESPECT = 1319;

		/// <summary>
		/// Money at 1320 is a mixed-case literal name, and MoneySign at 1438 is separate.
		/// </summary>
		public const int Money = 1320;

		public const int OPENDATASOURCE = 1321;

		/// <summary>
		/// Identifier at 1322 is separate from IdentifierList at 8 and EscapedIdentifier at 1443.
		/// </summary>
		public const int Identifier = 1322;

		/// <summary>
		/// From ALWAYS at 1323 to XLOCK at 1396 the names run mostly alphabetically, but FORCESEEK
		/// at 1340 comes before FORCESCAN at 1341 and NOLOCK at 1358 before NOEXPAND at 1359, so
		/// the values cannot be looked up by name order.
		/// </summary>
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
		/// ASCIIStringLiteral at 1397 and UnicodeStringLiteral at 1398 are consecutive, while
		/// ODBCStringLiteral is 1444.
		/// </summary>
		public const int ASCIIStringLiteral = 1397;

		public const int UnicodeStringLiteral = 1398;

		/// <summary>
		/// CROSS, OUTER, INNER and UNPIVOT take 1399 to 1402, separate from the join kinds at 68 to
		/// 76.
		/// </summary>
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

		public const int CURRENT_DATE = 1430;

		public const int CURRENT_TIME = 1431;

		public const int ERRLVL = 1432;

		public const int EXIT = 1433;

		public const int RESTRICT = 1434;

		/// <summary>
		/// Digit through ML_COMMENT take 1435 to 1446, the last twelve constants.
		/// </summary>
		public const int Digit = 1435;

		public const int FirstLetter = 1436;

		public const int Letter = 1437;

		public const int MoneySign = 1438;

		public const int NEWLINE = 1439;

		public const int WS = 1440;

		/// <summary>
		/// Number at 1441 sits between WS at 1440 and Exponent at 1442, apart from Integer and
		/// Real.
		/// </summary>
		public const int Number = 1441;

		public const int Exponent = 1442;

		public const int EscapedIdentifier = 1443;

		public const int ODBCStringLiteral = 1444;

		public const int SL_COMMENT = 1445;

		/// <summary>
		/// ML_COMMENT at 1446 is the highest value, so an array indexed by these values needs 1447
		/// slots. Appending a new entry at 1447 leaves every existing number unchanged, while
		/// inserting one mid-run and renumbering moves every later value.
		/// </summary>
		public const int ML_COMMENT = 1446;
	}
}
