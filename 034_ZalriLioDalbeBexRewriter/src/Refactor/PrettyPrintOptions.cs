using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <summary>
    /// Holds options for use by the PrettyPrint refactoring.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class can be used to through a number of interfaces in the PrettyPrint refactoring:
    /// as an IDictionary used as an options set by Refactoring; as a GeneralOptions object;
    /// and as a way to modify the options read by the pretty printer directly.
    /// </para>
    /// <para>
    /// To avoid option proliferation, this class maintains a number of constants.  Those intended
    /// for use in call to IDictionary or GeneralOptions interfaces are labled as Key constants,
    /// whereas those to be used for manipulation of the underlying properties are labeled
    /// simply with the option name.
    /// </para>
    /// </remarks>
    /// <example>Example of interface usage:
    /// <code>
    /// PrettyPrintOptions opts = new PrettyPrintOptions();
    /// opts[PrettyPrintOptions.ReformatExpressionsKey] = true;
    /// opts.IndentationAmount = 2;
    /// </code>
    /// </example>
    [Serializable]
    public sealed class PrettyPrintOptions : GeneralOptions
    {
        ///<summary>The name of the indentation amount key.</summary>
        public const string IndentationAmountKey = "PrintIndentationAmount";
        ///<summary>The name of the use tabs key.</summary>
        public const string UseTabsKey = "PrintUseTabs";
        ///<summary>The name of the reformat expressions key.</summary>
        public const string ReformatExpressionsKey = "PrintReformatExpressions";
        ///<summary>The name of the first column on new line key.</summary>
        public const string FirstColumnOnNewLineKey = "PrintFirstColumnOnNewLine";
        ///<summary>The name of the commas at start key.</summary>
        public const string CommasAtStartKey = "PrintCommasAtStart";
        ///<summary>The name of the multiline spaces after commas key.</summary>
        public const string MultilineSpacesAfterCommasKey = "PrintMultilineSpacesAfterCommas";
        ///<summary>The name of the multiline spaces before commas key.</summary>
        public const string MultilineSpacesBeforeCommasKey = "PrintMultilineSpacesBeforeCommas";
        ///<summary>The name of the multiline align commas with statements key.</summary>
        public const string MultilineAlignCommasWithStatementsKey = "PrintMultilineAlignCommasWithStatement";
        ///<summary>The name of the operators on newline key.</summary>
        public const string OperatorsOnNewlineKey = "PrintOperatorsOnNewline";
        ///<summary>The name of the operators at start key.</summary>
        public const string OperatorsAtStartKey = "PrintOperatorsAtStart";
        ///<summary>The name of the indent begin token key.</summary>
        public const string IndentBeginTokenKey = "PrintIndentBeginToken";
        ///<summary>The name of the indent with expression brackets key.</summary>
        public const string IndentWithExpressionBracketsKey = "PrintIndentWithExpressionBrackets";
        ///<summary>The name of the indent with query brackets key.</summary>
        public const string IndentWithQueryBracketsKey = "PrintIndentWithQueryBrackets";
        ///<summary>The name of the indent with parameter brackets key.</summary>
        public const string IndentWithParameterBracketsKey = "PrintIndentWithParameterBrackets";
        ///<summary>The name of the close brackets on new line key.</summary>
        public const string CloseBracketsOnNewLineKey = "PrintCloseBracketsOnNewLine";
        ///<summary>The name of the open brackets on new line key.</summary>
        public const string OpenBracketsOnNewLineKey = "PrintOpenBracketsOnNewLine";
        ///<summary>The name of the wrap key.</summary>
        public const string WrapKey = "PrintWrap";
        ///<summary>The name of the wrap width key.</summary>
        public const string WrapWidthKey = "PrintWrapWidth";
        ///<summary>The name of the short length key.</summary>
        public const string ShortLengthKey = "PrintShortLength";
        ///<summary>The name of the create brackets at start of lines key.</summary>
        public const string CreateBracketsAtStartOfLinesKey = "PrintCreateBracketsAtStartOfLines";
        ///<summary>The name of the parameter bracket on new line key.</summary>
        public const string ParameterBracketOnNewlineKey = "PrintParameterBracketOnNewline";
        ///<summary>The name of the close parameter brackets on new line key.</summary>
        public const string CloseParameterBracketsOnNewLineKey = "PrintCloseParameterBracketsOnNewLine";
        ///<summary>The name of the compact short statements key.</summary>
        public const string CompactShortStatementsKey = "PrintCompactShortStatements";
        ///<summary>The name of the spaces after brackets key.</summary>
        public const string SpacesAfterBracketsKey = "PrintSpacesAfterBrackets";
        ///<summary>The name of the singleline spaces after commas key.</summary>
        public const string SinglelineSpacesAfterCommasKey = "PrintSinglelineSpacesAfterCommas";
        ///<summary>The name of the singleline spaces before commas key.</summary>
        public const string SinglelineSpacesBeforeCommasKey = "PrintSinglelineSpacesBeforeCommas";
        ///<summary>The name of the spaces around comparisons key.</summary>
        public const string SpacesAroundComparisonsKey = "PrintSpacesAroundComparisons";
        ///<summary>The name of the spaces around operators key.</summary>
        public const string SpacesAroundOperatorsKey = "PrintSpacesAroundOperators";
        ///<summary>The name of the first parameter definition on new line key.</summary>
        public const string FirstParameterDefinitionOnNewLineKey = "PrintFirstParameterDefinitionOnNewLine";
        ///<summary>The name of the layout create statements key.</summary>
        public const string LayoutCreateStatementsKey = "PrintLayoutCreateStatements";
        ///<summary>The name of the layout select statements key.</summary>
        public const string LayoutSelectStatementsKey = "PrintLayoutSelectStatements";
        ///<summary>The name of the query newline after open bracket key.</summary>
        public const string QueryNewlineAfterOpenBracketKey = "PrintQueryNewlineAfterOpenBracket";
        ///<summary>The name of the query newline before close bracket key.</summary>
        public const string QueryNewlineBeforeCloseBracketKey = "PrintQueryNewlineBeforeCloseBracket";
        ///<summary>The name of the join conditions on newline key.</summary>
        public const string JoinConditionsOnNewlineKey = "PrintJoinConditionsOnNewline";
        ///<summary>The name of the align conditions with joins key.</summary>
        public const string AlignConditionsWithJoinsKey = "PrintAlignConditionsWithJoins";
        ///<summary>The name of the align joins with from key.</summary>
        public const string AlignJoinsWithFromKey = "PrintAlignJoinsWithFrom";
        ///<summary>The name of the indent by keyword width key.</summary>
        public const string IndentByKeywordWidthKey = "PrintIndentByKeywordWidth";
        ///<summary>The name of the columns on single line key.</summary>
        public const string ColumnsOnSingleLineKey = "PrintColumnsOnSingleLine";
        ///<summary>The name of the do not indent procedure contents key.</summary>
        public const string DoNotIndentProcedureContentsKey = "PrintDoNotIndentProcedureContents";
        ///<summary>The name of the execute parameters on single line key.</summary>
        public const string ExecParametersOnSingleLineKey = "PrintExecParametersOnSingleLine";

        ///<summary>Initalises a new instance of the PrettyPrintOptions class with the default options.</summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public PrettyPrintOptions() : base(40) {
            // The base is given 40 as an initial size, which matches the number of option keys
            // loaded below; adding a key without raising this only costs a resize.
            LoadDefaults();
        }

        ///<summary>
        /// Initalises a new instance of the PrettyPrintOptions class from existing data.
        ///</summary>
        ///<param name="src">Source Data</param>
        ///<remarks><para>Existing values will be overwritten, and unspecified defaults added over the top.</para></remarks>
        ///<exception cref="ArgumentNullException">src is null.</exception>
        ///<exception cref="ArgumentException">A value cannot be cast to a reflected type.</exception>
        ///<example>A clone may be obtained through:
        ///<code>
        ///PrettyPrintOptions cloned = new PrettyPrintOptions(original);
        ///</code></example>
        public PrettyPrintOptions(System.Collections.Generic.IDictionary<string, object> src)
            : base(src)
        {
            // Defaults are loaded after the base has copied src, so any key src already holds
            // keeps its value only if the base Add does not overwrite it; keys src lacks are
            // filled in here, making a partial dictionary a complete option set.
            LoadDefaults();
        }

        ///<summary>
        /// Sets the options to their intended defaults.
        ///</summary>
        private void LoadDefaults()
        {
            // Every key read by a property below must be added here, since each getter casts
            // this[key] directly and a missing key fails at that cast rather than falling back to
            // a default.
            Add(IndentationAmountKey, 4);
            // Boolean options must be stored as boxed bool and integer options as boxed int; the
            // getters unbox with a direct cast, so a value stored as another type throws
            // InvalidCastException on read.
            Add(UseTabsKey, false);

            // When false, expressions keep their existing line layout even if they exceed
            // WrapWidth.
            Add(ReformatExpressionsKey, true);

            Add(FirstColumnOnNewLineKey, false);
            Add(CommasAtStartKey, false);
            // The multiline and single-line comma spacing options are independent pairs, so a
            // comma ending a wrapped line and a comma inside a single line can be spaced
            // differently.
            Add(MultilineSpacesBeforeCommasKey, false);
            Add(MultilineSpacesAfterCommasKey, true);
            Add(MultilineAlignCommasWithStatementsKey, true);
            // OperatorsAtStart only matters when this is true, since it chooses which side of the
            // split the operator lands on.
            Add(OperatorsOnNewlineKey, true);
            Add(OperatorsAtStartKey, true);
            Add(IndentBeginTokenKey, true);
            Add(IndentWithExpressionBracketsKey, true);
            Add(IndentWithQueryBracketsKey, true);
            Add(IndentWithParameterBracketsKey, true);
            Add(OpenBracketsOnNewLineKey, false);
            Add(CloseBracketsOnNewLineKey, true);

            // WrapWidth and ShortLength are read together: with the defaults, a line is only
            // wrapped past 78 characters, and a line of 15 characters or fewer is left as it is.
            Add(WrapKey, true);
            // Counted in characters; with UseTabs on, indentation tabs still count against this
            // width as the printer measures them.
            Add(WrapWidthKey, 78);
            // Lines up to this length are not shortened, so raising it above WrapWidth would stop
            // any attempt to shorten lines that are too long.
            Add(ShortLengthKey, 15);
            Add(CreateBracketsAtStartOfLinesKey, false);

            // Pairs with CloseParameterBracketsOnNewLineKey below; both default to true so
            // parameter lists open and close on their own lines.
            Add(ParameterBracketOnNewlineKey, true);
            Add(CloseParameterBracketsOnNewLineKey, true);

            Add(CompactShortStatementsKey, false);

            Add(SpacesAfterBracketsKey, true);

            Add(SinglelineSpacesBeforeCommasKey, false);
            Add(SinglelineSpacesAfterCommasKey, true);
            Add(SpacesAroundOperatorsKey, true);
            Add(SpacesAroundComparisonsKey, true);

            // Applies to stored procedure and function parameter definitions, separate from
            // FirstColumnOnNewLineKey, which covers create statement columns.
            Add(FirstParameterDefinitionOnNewLineKey, true);
            Add(LayoutCreateStatementsKey, true);
            Add(LayoutSelectStatementsKey, true);

            // The after-open and before-close settings default differently, so a query in brackets
            // starts on the bracket line and ends with the close bracket on its own line.
            Add(QueryNewlineAfterOpenBracketKey, false);
            Add(QueryNewlineBeforeCloseBracketKey, true);

            // The three join options default to false, leaving join layout to the general
            // indentation rules.
            Add(JoinConditionsOnNewlineKey, false);
            Add(AlignConditionsWithJoinsKey, false);
            Add(AlignJoinsWithFromKey, false);

            Add(IndentByKeywordWidthKey, false);

            // Keys are stored under their "Print"-prefixed names, so code using GeneralOptions or
            // the dictionary must use these constants, not the property names.
            Add(ColumnsOnSingleLineKey, false);
            Add(DoNotIndentProcedureContentsKey, false);
            // True by default, so exec arguments stay on one line even when other parameter
            // options place brackets on new lines.
            Add(ExecParametersOnSingleLineKey, true);
        }

        ///<summary>
        /// Gets or sets the amount to indent each nested block of code. This is used to guide
        /// indenting in a number of other areas also.
        ///</summary>
        ///<value>Type - Integer<br/>
        ///Default - 4<br/>
        ///</value>
        public int IndentationAmount
        {
            get
            {
                // Unboxes straight to int; a value stored through the dictionary as another
                // numeric type, such as long, throws here.
                return (int)this[IndentationAmountKey];
            }
            set
            {
                this[IndentationAmountKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether tabs should be used for spaces.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool UseTabs
        {
            get
            {
                return (bool)this[UseTabsKey];
            }
            set
            {
                this[UseTabsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether expressions are reformatted to be layed out on more then one line
        /// when required.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool ReformatExpressions
        {
            get
            {
                return (bool)this[ReformatExpressionsKey];
            }
            set
            {
                this[ReformatExpressionsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the first the first column in a create statement should be
        /// placed on the next line to the brackets.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool FirstColumnOnNewline
        {
            get
            {
                return (bool)this[FirstColumnOnNewLineKey];
            }
            set
            {
                this[FirstColumnOnNewLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether commas that start a new line should be at the start of the line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool CommasAtStart
        {
            get
            {
                return (bool)this[CommasAtStartKey];
            }
            set
            {
                this[CommasAtStartKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether commas that end a line should have a space after them.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool MultilineSpacesAfterCommas
        {
            get
            {
                return (bool)this[MultilineSpacesAfterCommasKey];
            }
            set
            {
                this[MultilineSpacesAfterCommasKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether commas that end a line should have a space before them.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool MultilineSpacesBeforeCommas
        {
            get
            {
                return (bool)this[MultilineSpacesBeforeCommasKey];
            }
            set
            {
                this[MultilineSpacesBeforeCommasKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether commas that are placed at the start of the line should be aligned
        /// at the same column.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool MultilineAlignCommasWithStatements
        {
            get
            {
                return (bool)this[MultilineAlignCommasWithStatementsKey];
            }
            set
            {
                this[MultilineAlignCommasWithStatementsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether operators should be placed on a new line when printed.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool OperatorsOnNewline
        {
            get
            {
                return (bool)this[OperatorsOnNewlineKey];
            }
            set
            {
                this[OperatorsOnNewlineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether operators should be placed at the start of the next line or the end
        /// of the previous line when a line is split.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool OperatorsAtStartOfLine
        {
            get
            {
                return (bool)this[OperatorsAtStartKey];
            }
            set
            {
                this[OperatorsAtStartKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the body of a begin token should be indented.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool IndentBeginToken
        {
            get
            {
                return (bool)this[IndentBeginTokenKey];
            }
            set
            {
                this[IndentBeginTokenKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the body of a non-query expression should be indented.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool IndentWithExpressionBrackets
        {
            get
            {
                return (bool)this[IndentWithExpressionBracketsKey];
            }
            set
            {
                this[IndentWithExpressionBracketsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the body of a parameter list should be indented.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool IndentWithParameterBrackets
        {
            get
            {
                return (bool)this[IndentWithParameterBracketsKey];
            }
            set
            {
                this[IndentWithParameterBracketsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the body of a query expression should be indented.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool IndentWithQueryBrackets
        {
            get
            {
                return (bool)this[IndentWithQueryBracketsKey];
            }
            set
            {
                this[IndentWithQueryBracketsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a closing bracket should be on a line containing only the closing bracket.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool CloseBracketsOnNewline
        {
            get
            {
                return (bool)this[CloseBracketsOnNewLineKey];
            }
            set
            {
                this[CloseBracketsOnNewLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a opening bracket should be on a line containing only the opening bracket.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool OpenBracketsOnNewline
        {
            get
            {
                return (bool)this[OpenBracketsOnNewLineKey];
            }
            set
            {
                this[OpenBracketsOnNewLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether lines are wrapped to WrapWidth in length.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool Wrap
        {
            get
            {
                return (bool)this[WrapKey];
            }
            set
            {
                this[WrapKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets the maximum width of a line when wrapping is on.
        ///</summary>
        ///<value>Type - Integer<br/>
        ///Default - 78<br/></value>
        public int WrapWidth
        {
            get
            {
                // No range check is made here, so zero or a negative width is stored as given.
                return (int)this[WrapWidthKey];
            }
            set
            {
                this[WrapWidthKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets the maximum length of a line that the pretty printer will make no effort
        /// to shorten.
        ///</summary>
        ///<value>Type - Integer<br/>
        ///Default - 15<br/></value>
        public int ShortLength
        {
            get
            {
                // Stored without checking it against WrapWidth.
                return (int)this[ShortLengthKey];
            }
            set
            {
                this[ShortLengthKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether opening brackets should be placed at the start of a line when they are
        /// on their own line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool CreateBracketsAtStartOfLines
        {
            get
            {
                return (bool)this[CreateBracketsAtStartOfLinesKey];
            }
            set
            {
                this[CreateBracketsAtStartOfLinesKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether opening parameter brackets should be on their own line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool ParameterBracketOnNewline
        {
            get
            {
                return (bool)this[ParameterBracketOnNewlineKey];
            }
            set
            {
                this[ParameterBracketOnNewlineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether closing parameter brackets should be on their own line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool CloseParameterBracketOnNewline
        {
            get
            {
                return (bool)this[CloseParameterBracketsOnNewLineKey];
            }
            set
            {
                this[CloseParameterBracketsOnNewLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the short statements such as "create table x (" should be layed
        /// out on the same line the statement.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool CompactShortStatements
        {
            get
            {
                return (bool)this[CompactShortStatementsKey];
            }
            set
            {
                this[CompactShortStatementsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a space is left after a comma on a single line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool SinglelineSpacesAfterCommas
        {
            get
            {
                return (bool)this[SinglelineSpacesAfterCommasKey];
            }
            set
            {
                this[SinglelineSpacesAfterCommasKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a space is left before a comma on a single line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool SinglelineSpacesBeforeCommas
        {
            get
            {
                return (bool)this[SinglelineSpacesBeforeCommasKey];
            }
            set
            {
                this[SinglelineSpacesBeforeCommasKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a space is placed around binary operators such as '+' etc.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool SpacesAroundOperators
        {
            get
            {
                return (bool)this[SpacesAroundOperatorsKey];
            }
            set
            {
                this[SpacesAroundOperatorsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a space is placed around binary comparisons such as '&gt;' etc.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool SpacesAroundComparisons
        {
            get
            {
                return (bool)this[SpacesAroundComparisonsKey];
            }
            set
            {
                this[SpacesAroundComparisonsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the first parameter for a stored procedure/function should be placed on
        /// the next line to the brackets.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool FirstParameterDefinitionOnNewLine
        {
            get
            {
                return (bool)this[FirstParameterDefinitionOnNewLineKey];
            }
            set
            {
                this[FirstParameterDefinitionOnNewLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether a space is placed after a opening bracket and before a closing bracket
        /// on a single line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool SpacesAfterBrackets
        {
            get { return (bool)this[SpacesAfterBracketsKey]; }
            set { this[SpacesAfterBracketsKey] = value; }
        }
        ///<summary>
        /// Gets or sets wether select statements should be laid out properly (that is, have commas
        /// in the right place etc) or instead just have a newline after each comma.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool LayoutSelectStatements
        {
            get
            {
                return (bool)this[LayoutSelectStatementsKey];
            }
            set
            {

                this[LayoutSelectStatementsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether create statements should be laid out properly.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool LayoutCreateStatements
        {
            get
            {
                return (bool)this[LayoutCreateStatementsKey];
            }
            set
            {

                this[LayoutCreateStatementsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether query statement elements should insert a newline after the
        /// opening bracket.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool QueryNewlineAfterOpenBracket
        {
            get
            {
                return (bool)this[QueryNewlineAfterOpenBracketKey];
            }
            set
            {

                this[QueryNewlineAfterOpenBracketKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether query statement elements should insert a newline before the
        /// closing bracket.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool QueryNewlineBeforeCloseBracket
        {
            get
            {
                return (bool)this[QueryNewlineBeforeCloseBracketKey];
            }
            set
            {
                this[QueryNewlineBeforeCloseBracketKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether join conditions should always be placed on a new line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool JoinConditionsOnNewline
        {
            get
            {
                return (bool)this[JoinConditionsOnNewlineKey];
            }
            set
            {
                this[JoinConditionsOnNewlineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether join conditions should be aligned under the start of the join
        /// keyword.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool AlignConditionsWithJoins
        {
            get
            {
                return (bool)this[AlignConditionsWithJoinsKey];
            }
            set
            {
                this[AlignConditionsWithJoinsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether joins should be aligned to the left under the 'From' keyword
        /// in queries.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool AlignJoinsWithFrom
        {
            get
            {
                return (bool)this[AlignJoinsWithFromKey];
            }
            set
            {
                this[AlignJoinsWithFromKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the pretty printer should attempt to indent by the width of the
        /// previous top-most keyword.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool IndentByKeywordWidth
        {
            get
            {
                return (bool)this[IndentByKeywordWidthKey];
            }
            set
            {
                this[IndentByKeywordWidthKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether column expressions should always be placed on a single line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool ColumnsOnSingleLine
        {
            get
            {
                return (bool)this[ColumnsOnSingleLineKey];
            }
            set
            {
                this[ColumnsOnSingleLineKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the pretty printer should not indent anything beneath a procedure definition.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - false<br/></value>
        public bool DoNotIndentProcedureContents
        {
            get
            {
                return (bool)this[DoNotIndentProcedureContentsKey];
            }
            set
            {
                this[DoNotIndentProcedureContentsKey] = value;
            }
        }
        ///<summary>
        /// Gets or sets wether the arguments to a exec should all be placed on a single line.
        ///</summary>
        ///<value>Type - Boolean<br/>
        ///Default - true<br/></value>
        public bool ExecuteParametersOnSingleLine
        {
            get
            {
                return (bool)this[ExecParametersOnSingleLineKey];
            }
            set
            {
                this[ExecParametersOnSingleLineKey] = value;
            }
        }
    }
}
