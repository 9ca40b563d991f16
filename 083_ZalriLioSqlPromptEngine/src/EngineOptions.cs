using System;
using log4net.Core;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// EngineOptions is a container for various flags that Engine uses to determine
	/// its behaviour.
	/// </summary>
	public abstract class EngineOptions : OptionsBase, Metadata.Options.IEngineOptions, Metadata.Options.IMetadataCacheOptions
	{
		/// <summary>
		/// Set only on the instance that GetGlobalOptions cached, so Dispose knows whether it must
		/// clear the shared slot.
		/// </summary>
		private bool isConsumerOf;
		/// <summary>
		/// The one shared options object handed out by GetGlobalOptions; it is read and written
		/// only while GlobalKey is held.
		/// </summary>
		static EngineOptions consumerOptions;
		/// <summary>
		/// Private lock object for consumerOptions, so no outside code can take the same lock and
		/// stall the global lookup.
		/// </summary>
		private static readonly object GlobalKey = new object();

		#region Engine configuration element names
		/// <summary>
		/// xml.config element name for <see cref="CompletionPopupDelayMillis"/> option.
		/// </summary>
		public const string Element_CompletionPopupDelayMillis = "CompletionPopupDelayMillis";
		/// <summary>
		/// xml.config element name for <see cref="UseCaseSensitiveCandidateFiltering"/> option.
		/// </summary>
		public const string Element_UseCaseSensitiveCandidateFiltering = "UseCaseSensitiveCandidateFiltering";
		/// <summary>
		/// xml.config element name for <see cref="ShowSystemObjects"/> option.
		/// </summary>
		public const string Element_ShowSystemObjects = "ShowSystemObjects";
		#endregion

		#region Unsupported options
		/// <summary>Whether to automatically show the completion list or not</summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoPopupEnabled { get; set; }

		/// <summary>
		/// Specifies whether case sensitive comparison should be made when filtering candidates.
		/// </summary>
		[Option(Element_UseCaseSensitiveCandidateFiltering, DefaultValue = false)]
		public abstract bool UseCaseSensitiveCandidateFiltering { get; set; }

		/// <summary>Specifies whether exact matches are preferred when selecting the default item inserted</summary>
		[Option(DefaultValue = true)]
		public abstract bool PreferExactMatches { get; set; }

		/// <summary>Specifies whether friendly object names should be prefixed with their schema. True if they should be prefixed. (Note they are always prefixed here)</summary>
		[Option(DefaultValue = true)]
		public abstract bool QualifyObjectNames { get; set; }

		/// <summary>Specifies whether aliases should be automatically added after table expansions</summary>
		[Option(DefaultValue = false)]
		public abstract bool AliasTableViewNames { get; set; }

		/// <summary>Specifies whether inserted aliases should include the AS keyword</summary>
		[Option(DefaultValue = true)]
		public abstract bool IncludeAsInAliasDefinition { get; set; }

		/// <summary>Specifies whether aliases should be capitalised or not</summary>
		[Option(DefaultValue = false)]
		public abstract bool CapitaliseGeneratedAliases { get; set; }

		/// <summary>Specifies whether column names should automatically be qualified with their aliases or not</summary>
		/// <remarks>Whether this should actually query the engine about the object to get its properties, is it that important to qualify column names if the table has no alias</remarks>
		[Option(DefaultValue = false)]
		public abstract bool QualifyColumnNames { get; set; }

		/// <summary>Specifies whether inserted objects should have their names surrounded by square brackets</summary>
		[Option(DefaultValue = false)]
		public abstract bool EncloseIdentifiersInSquareBrackets { get; set; }

		/// <summary>Specifies whether to group columns by table or not when inserting them into a text query</summary>
		/// <retarks>This is a user option that is not exposed in the UI, it provides gramatically correct but ugly text</retarks>
		[Option(DefaultValue = false)]
		public abstract bool GroupColumnsByTable { get; set; }

		/// <summary>
		/// Specifies whether to add parenthesis "()" to the end of function or stored procedure names on insertion.
		/// These are to indicate to the user that pressing Enter can carry on with the argument white hints.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool InsertInvocationSignatureForFunctionsAndSPs { get; set; }

		/// <summary>
		/// Specifies whether to add dummy default values when inserting the full stored procedure or function invocation.
		/// The defaults are indicated by type, e.g. 0 for numeric, '' for string.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AddDefaultValuesForParameters { get; set; }

		/// <summary>
		/// Specifies whether to add type hints like /* nvarchar(200) */ or /* money, output */ where parameter values
		/// would typically go.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool InsertTypeHintsForParameters { get; set; }

		/// <summary>
		/// Specifies whether to add parenthesis "()" to the end of partially entered function names.
		/// e.g. when the user types "select cur" and selects CURRENT_TIMESTAMP, add the parentheses.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool InsertParenthesesForFunctionInvocation { get; set; }

		/// <summary>
		/// Specifies whether inserting a table name in the 'select * from tab...' context when there is no
		/// table alias (defined in #InitialiseDefaults()) should generate names from the table's columns.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool GenerateFullInsertStatement { get; set; }

		/// <summary>
		/// Will the initial fill of the forms contain dummy information, e.g. 0 for numeric, '' for string
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AddDefaultValuesForInsert { get; set; }

		/// <summary>
		/// Certain datatypes are best with a type hint, such as a Uniqueidentifier, which will become 00000000-0000-0000-0000-000000000000 (no quotes
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool IncludeTypeHintsForInsertedValues { get; set; }

		/// <summary>
		/// Showing a comment after each value so users know which columns they're inserts relate to
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool IncludeColumnNameHints { get; set; }

		/// <summary>
		/// Default formatting of insert statements
		/// The above will generate what is commonly considered PoorFormatting</summary>
		[Option(DefaultValue = false)]
		public abstract bool GenerateInsertStatementOnSingleLine { get; set; }

		/// <summary>
		/// When true, join suggestions may also use foreign keys whose columns are only partly
		/// matched; false keeps this off unless the user turns it on.
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool IncludePartialFKJoinConditions { get; set; }

		/// <summary>
		/// Controls whether auto-inserted join conditions include conditions based
		/// on matched column names.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AlwaysIncludeNameMatchedJoinConditions { get; set; }

		/// <summary>
		/// Controls whether auto-inserted join conditions include conditions based
		/// on matched type names.
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool AlwaysIncludeTypeMatchedJoinConditions { get; set; }

		/// <summary>
		/// Off by default, so join conditions are suggested only for tables next to each other in
		/// the statement.
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool SuggestNonConsecutiveJoinConditions { get; set; }

		/// <summary>
		/// Whether to include the owning table in the from clause if a column is inserted.
		/// This will only happen if the column does not belong to any already referenced tables
		/// e.g. create table x (col1 int, col2 int);
		///      alter table x add col3 int;
		///      select col3 
		///      from x 
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool AddOwningTableToFromClause { get; set; }

		/// <summary>
		/// Determines whether it is appropriate to Add alter to stored procs and functions
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoGenerateAlterProcStatement { get; set; }

		/// <summary>Specifies whether to expand the contents of * during IntelliSense. e.g. select * from address gives select AddressID, AddressLine1, ...</summary>
		[Option(DefaultValue = true)]
		public abstract bool ExpandWildcards { get; set; }

		/// <summary>Specfies whether each expanded wildcard should be its own expansion row or on the same row</summary>
		[Option(DefaultValue = true)]
		public abstract bool UseSeparateLineForExpandedItems { get; set; }
		/// <summary>
		/// Specifies whether built in functions and types will be automatically completed with parens.
		/// eg. if this is set to true, typing "set @variable = RO" plus return will result in
		///	"set @variable = ROUND()"
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoInsertParenthesesForBuiltInFunctionsAndTypes { get; set; }

		/// <summary>
		/// Specifies whether the user enters after an owning schema and dot e.g. "Person." will we filter the list down to only Person.xxx
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool EnableFilteringByOwnerSchema { get; set; }

		/// <summary>
		/// Whether to enable declared type support. This allows user-defined variables to be given a type,
		/// and everything downstream of that variable will be inferred as the type with a given support score
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool EnableDeclaredTypeSupport { get; set; }

		/// <summary>
		/// Whether to enable dynamic object support. This allows user-defined variables to be detected as dynamic string
		/// concatenations to help with completion inside such statements. If a dynamic string is recognised, the variable
		/// will show as a candidate along with the source text it was generated from.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool EnableDynamicObjectSupport { get; set; }

		/// <summary>
		/// When CTRLing inside a table, this determines whether the user will see a small list of
		/// commonly accessed columns for the table, or a complete list of everything the table object
		/// has to offer per the current filter
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool EnableAllColumnsDisplay { get; set; }

		/// <summary>
		/// Determines whether to auto-close an opening multi-line comment characters (ie. /*)
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoTerminateMultilineComments { get; set; }

		/// <summary>
		/// Determines whether a closing parenthesis should be inserted automatically upon typing an opening parenthesis
		/// into the text document. <br />
		/// If closing parens are enabled, and the option is enabled, then automatically inserting closing parentheses work as follows:<br />
		/// <example>
		/// <para>Non-overtyped:</para>
		/// <para>Type ( =&gt; ()</para>
		/// <para>Type ) =&gt; ( will move caret behind ")"</para>
		/// 
		/// <para>Overtyped:</para>
		/// <para>Type ( =&gt; ()</para>
		/// <para>Type 'sometext' =&gt; '(sometext)'</para>
		/// <para>Type ) =&gt; ( will move caret behind ')'</para>
		/// 
		/// <para>Closing char deletion (with auto-closing char insertion):</para>
		/// <para>Type ( =&gt; ()</para>
		/// <para>Press Backspace =&gt; Auto-closing char will be deleted</para>
		/// </example>
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool AutoInsertClosingParenthesis { get; set; }

		/// <summary>
		/// Determines whether a closing parenthesis should be inserted automatically upon typing an opening squarebrace
		/// into the text document.
		/// If closing parens are enabled, and the option is enabled, then automatically inserting closing parentheses work as follows:<br />
		/// <example>
		/// <para>Non-overtyped:</para>
		/// <para>Type [ =&gt; []</para>
		/// <para>Type ] =&gt; [ will move caret behind "]"</para>
		/// 
		/// <para>Overtyped:</para>
		/// <para>Type [ =&gt; []</para>
		/// <para>Type 'sometext' =&gt; ['sometext']</para>
		/// <para>Type ] =&gt; [ will move caret behind ']'</para>
		/// 
		/// <para>Closing char deletion (with auto-closing char insertion):</para>
		/// <para>Type [ =&gt; []</para>
		/// <para>Press Backspace =&gt; Auto-closing char will be deleted</para>
		/// </example>
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoInsertClosingSquareBrace { get; set; }

		/// <summary>
		/// Determines whether a closing single quote should be inserted automatically upon typing an opening single quotation mark
		/// into the text document.
		/// If closing parens are enabled, and the option is enabled, then automatically inserting closing parentheses work as follows:<br />
		/// <example>
		/// <para>Non-overtyped:</para>
		/// <para>Type ' =&gt; ''</para>
		/// <para>Type ' =&gt; '…' will move caret behind final '</para>
		/// 
		/// <para>Overtyped:</para>
		/// <para>Type ' =&gt; ''</para>
		/// <para>Type 'sometext' =&gt; 'sometext'</para>
		/// <para>Type ' =&gt; will move caret behind final '</para>
		/// 
		/// <para>Closing char deletion (with auto-closing char insertion):</para>
		/// <para>Type [ =&gt; []</para>
		/// <para>Press Backspace =&gt; Auto-closing char will be deleted</para>
		/// </example>
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoInsertClosingSingleQuote { get; set; }

		/// <summary>
		/// Determines whether a closing double quote should be inserted automatically upon typing an opening double quotation
		/// mark into the text document.<br />
		/// If closing parens are enabled, and the option is enabled, then automatically inserting closing parentheses work as follows:<br />
		/// <example>
		/// <para>Non-overtyped:</para>
		/// <para>Type " =&gt; ""</para>
		/// <para>Type " =&gt; "…" and will move caret behind final "</para>
		/// 
		/// <para>Overtyped:</para>
		/// <para>Type " =&gt; ""</para>
		/// <para>Type "sometext" =&gt; &quot;sometext&quot;</para>
		/// <para>Type " =&gt; will move caret behind final ".</para>
		/// 
		/// <para>Closing char deletion (with auto-closing char insertion):</para>
		/// <para>Type ' =&gt; ''</para>
		/// <para>Press Backspace =&gt; Auto-closing char will be deleted</para>
		/// </example>
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool AutoInsertClosingDoubleQuote { get; set; }
		
		/// <summary>
		/// If true, and a closing character would be auto-inserted, backspacing between this pair would remove
		/// both. eg. (| + backspace = |
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoDeleteAdjacentClosingChar { get; set; }

		/// <summary>
		/// As with AutoDeleteAdjacentClosingChar, but also acts with regards to comments
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool AutoDeleteAdjacentClosingCommentChar { get; set; }

		/// <summary>
		/// Determines whether, when automatically inserting closing chars, the caret should be left
		/// in the middle of the chars only when the following char is whitespace or the string terminator.<br />
		/// For example, typing '(' when the next char is '|' will result in mid auto-insert.
		/// When the next char is 'a', a no-loner typed '(' will result in ')' immediately following.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AutoInsertClosingCharOnlyOnAdjacentWhitespace { get; set; }
		

		/// <summary>
		/// Determines whether auto-inserted closing chars overtype already existing chars.
		/// If true:
		/// typing "(()|)" followed by pressing ')' will result in "(())|"
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool OvertypeClosingChars { get; set; }

		/// <summary>
		/// Whether to attempt to decrypt encrypted code bodies
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool AttemptDecryption { get; set; }

		/// <summary>
		/// Whether to cache linked servers
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool CacheLinkedServers { get; set; }

		/// <summary>
		/// Specifies whether to show system tables and procedurse like sys.sysname
		/// Note that some tables such as INFORMATION_SCHEMA.TABLES are always surfaced
		/// </summary>
		[Option(Element_ShowSystemObjects, DefaultValue = false)]
		public abstract bool ShowSystemObjects { get; set; }

		/// <summary>Casing applied to inserted reserved words, such as the AND between join conditions</summary>
		public abstract AutoCasingBehaviour ReservedWordCasingBehaviour { get; set; }
		#endregion

		#region Options of the metadata cache and the newer engine (IMetadataCacheOptions, IEngineOptions)
		public abstract bool CacheSynonymDatabases { get; set; }
		public abstract bool SynonymsEnabled { get; set; }
		public abstract long MaxSupportedColumns { get; set; }
		public abstract int ConnectionTimeout { get; set; }
		public abstract int CommandTimeout { get; set; }
		public abstract bool PromptSuggestionsEnabled { get; set; }
		public abstract ServerFilterList IncludedServersAndDatabases { get; set; }
		public abstract ServerFilterList ExcludedServersAndDatabases { get; set; }
		public abstract ServerFilterType FilterServers { get; set; }
		public abstract bool QualifyColumnNamesWithAliases { get; set; }
		public abstract bool DeclareVariablesForOutputParameters { get; set; }
		public abstract bool IncludeValuesClauseForInsert { get; set; }
		public abstract bool InsertOutputColumnList { get; set; }
		public abstract int ParserUncachedLines { get; set; }
		public abstract int MaxFileSizeToCacheInKB { get; set; }
		public abstract bool FlipColumnsOnJoinCondition { get; set; }
		public abstract bool OrderColumnsAlphabetically { get; set; }
		public abstract bool IsAutoRefreshEnabled { get; set; }
		public abstract bool RefreshSsmsIntellisense { get; set; }
		public abstract bool TestGenerateFullUpdateStatement { get; set; }
		public abstract bool TestAddDefaultValuesForUpdate { get; set; }
		public abstract bool TestIncludeTypeHintsForUpdatedValues { get; set; }

		/// <summary>Decryption as the metadata cache sees it: the user option, limited as below</summary>
		public bool DecryptionEnabled { get { return ((IMetadataCacheOptions)this).AttemptDecryption; } }
		#endregion

		#region Candidate list population options

		/// <summary>
		/// When alias->objectname statements like "select * from Address a" are sighted, should the
		/// scanner provide "a" as a vanilla TABLE or as an ITABLE (an interface, or maybe a subset, of
		/// TABLE).  The former is the present and expected behaviour.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool LearnAliasesAsIType { get; set; }

		/// <summary>
		/// Should Engine look for alias->object mappings in the untokenised batches when
		/// ScanBatches is called in a non-COUNTING version of the context.
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool LearnAliasesWhenIOpenFilesOrPasteText { get; set; }

		/// <summary>
		/// Default Scanner time out period in milliseconds
		/// Only change for debugging!!
		/// setting this to -1 will run with no timeout
		/// A value of 0 milliseconds will be forced onto the scanner,
		/// lightening fast
		/// </summary>
		[Option(DefaultValue = 5000)]
		public abstract int MaximumScanTimeMilliseconds { get; set; }

		/// <summary>
		/// When a candidate is inserted that contains snippets (like full table expansions), whether those snippets should
		/// respect the indentation of the current line or should be inserted at level 0
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool InsertSnippetsAtCurrentIndentationLevel { get; set; }

		/// <summary>
		/// When a newline fills the editor's buffer, should indenting be carried over, or should the scanner be responsible (and scan the buffer and
		/// auto-indet the newline as appropriate)/
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool MatchIndentationOnNewline { get; set; }

		/// <summary>
		/// Whether to use fast snippet insertion after engine has run for some time
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool EnableFastSnippetInsertion { get; set; }

		/// <summary>
		/// Whether to use fast single match insertion
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool EnableFastSingleMatchInsertion { get; set; }

		/// <summary>
		/// When enabled, prevents fast-inserting a single match if characters already exist after the caret.
		/// Effectively this means that the single match won't be fast-inserted if there is any non-whitespace following
		/// the caret.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool DoNotFastInsertSingleMatchOnFollowingNonWhitespace { get; set; }

		/// <summary>
		/// If true, the SE will scan and populate syscomments and sql_modules rows into the cache for usage
		/// Currently presumed affected parts:
		/// 
		/// QueryReformatting.SplitTextIntoLines
		/// </summary>
		[Option(DefaultValue = false)]
		public abstract bool PopulateExtendedProperties { get; set; }

		/// <summary>
		/// When false, reindents the whole insertion block, not just the first line.
		/// </summary>
		[Option(DefaultValue = true)]
		public abstract bool IndentAllInsertions { get; set; }

		/// <summary>
		/// How long the scanner should go back to find stuff, before giving up.
		/// eg, if this value is ‚ 1000, it should go back 1000 characters, and if
		/// there are new lines within then it should stop there and not continue.
		/// A value of zero should go through all of the characters
		/// </summary>
		[Option(DefaultValue = 5000)]
		public abstract int ParserLookBackDistance { get; set; }

		/// <summary>
		/// How long the scanner should go forward to find stuff, before giving up.
		/// eg, if this value is ‚ 1000, it should go forward 1000 characters, and if
		/// there are new lines within then it should stop there and not continue.
		/// A value of zero should go through all of the characters
		/// </summary>
		[Option(DefaultValue = 3000)]
		public abstract int ParserLookAheadDistance { get; set; }

		/// <summary>Stored name of the logging level, backing <see cref="LoggingLevel"/></summary>
		// Public: the newer OptionsBase finds option properties on its generated class by public lookup only.
		[Option("LoggingLevel", DefaultValue = "Warn")]
		public abstract string LoggingLevel_internal { get; set; }

		#endregion

		#region Backing fields for dependent options properties

		/// <summary>Number of milliseconds between the end of user input and the appearance of the completion list (if any)</summary>
		[Option(Element_CompletionPopupDelayMillis)]
		public virtual int CompletionPopupDelayMillis { get { return 300; } set { if(value < 0) throw new ArgumentOutOfRangeException("value", value, @"CompletionPopupDelayMillis must be >= 0"); } }

		/// <summary>Number of spaces a tab character is equal to when expanding tab characters. Set when creating the engine</summary>
		public virtual int TabSize { get { return 4; } set { if(value < 1) throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.TabSizeMin(), value)); } }

		/// <summary>Whether to use a fast population system without scanning, or a complete populate/scan system</summary>
		public virtual CandidateListPopulationBehaviour CandidateListPopulationBehaviour {
			// The getter always returns OptimizeForPerformance; the stored value, if any, comes
			// from an override of this virtual property.
			get { return CandidateListPopulationBehaviour.OptimizeForPerformance; }
			// Only the two defined members pass; any other value, including a cast integer, falls
			// to the default branch and throws. Add a case here when adding a member.
			set { switch (value) { default: throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.CandidateListPopulation(), value)); case CandidateListPopulationBehaviour.OptimizeForPerformance: case CandidateListPopulationBehaviour.OptimizeForAccuracy: break; } }
		}

		/// <summary>Maximum number of lines in a block of text that the scanner will examine and parse</summary>
		public virtual int MaximumParseBlockSizeLines { get { return 50; } set { if(value < 10) throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.MaxParseBlockLines(), value)); } }

		/// <summary>Maximum number of Recently Used object names to keep in memory</summary>
		public virtual int MaximumRecentlyUsedVariablesCount { get { return 6; } set { if(value < 2) throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.MaxRecentlyUsedCount(), value)); } }

		/// <summary>
		/// Limits the number of not selected MRU cross-db objects cached in the MetadataMediator.
		/// </summary>
		public virtual int MruCrossDBObjectCacheSize { get { return 50; } set { if (value < 10) throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.MruCrossDBObjectCacheSize(), value)); } }

		/// <summary>Level at which Debug, Info, Warn, etc will be written for this user session (as per log4net conventions)</summary>
		public Level LoggingLevel {
			// The stored text is turned back into a log4net Level through the log service on each
			// read, so an unknown name depends on how that lookup handles it.
			get { return LogService.GetLogService()[LoggingLevel_internal]; }
			// Stores the level by its name (for example "Warn"), which is the same form as the
			// "LoggingLevel" option default.
			set { LoggingLevel_internal = value.ToString(); }
		}

		/// <summary>Maximum age in days for log-files, after which they will be purged</summary>
		public virtual int LogFileMaxAgeDays { get { return 7; } set { if(value < 0) throw new ArgumentOutOfRangeException("value", value, string.Format(EngineOptionsMessages.LogFileMaxAge(), value)); } }

		/// <summary>Aliases that the user wishes to override Engine with</summary>
		public virtual UserDefinedAliases UserDefinedAliases { get { return new UserDefinedAliases(); } protected set { } }
		/// <summary>
		/// Explicit interface form so the metadata layer sees the narrower IUserDefinedAliases
		/// while the public property keeps its concrete type.
		/// </summary>
		Metadata.Options.IUserDefinedAliases Metadata.Options.IEngineOptions.UserDefinedAliases { get { return UserDefinedAliases; } }

		/// <summary>Prefixes that should be ignored, allowing the stripped text to be used to respond to specific keywords</summary>
		public virtual IgnoredPrefixes IgnoredPrefixes { get { return new IgnoredPrefixes(); } protected set { } }
		/// <summary>
		/// Gives the metadata layer a plain sequence of strings, so it does not depend on the
		/// IgnoredPrefixes type.
		/// </summary>
		System.Collections.Generic.IEnumerable<string> Metadata.Options.IEngineOptions.IgnoredPrefixes { get { return IgnoredPrefixes; } }

		/// <summary>Wordlist for Words that trigger an autocompletion while typing</summary>
		/// <remarks>The defaults are words that are more likely than not to have a candidate after them</remarks>
		public virtual PopupTriggerWords PopupTriggerWords {
			// A new list is built on each read, filled with the defaults because true is passed;
			// changes to the returned object are not kept by this base getter.
			get {return new PopupTriggerWords(true);}
			protected set {}
		}

		/// <summary>Wordlist for Words that should not be auto-cased - highlighted by their presence in the non-null epaths arrays</summary>
		public virtual AutoCaseExcludedReservedWords AutoCaseExcludedReservedWords {
			// As with PopupTriggerWords, each read returns a new list filled with defaults.
			get {return new AutoCaseExcludedReservedWords(true);}
		    protected set {}
		}
		#endregion


		/// <summary>
		/// Gets the default options for the application, returning a commonly defined static options
		/// object for faster access.
		/// Loads the options file if it exists the first time it is requested.
		/// </summary>
		public static EngineOptions GetGlobalOptions() {
			// Lazily loads once under the lock, so callers on several threads all get the same
			// instance. After Dispose clears it, the next call loads a fresh one.
			lock (GlobalKey) return consumerOptions ?? (consumerOptions = LoadConsumerOptions());
		}

		/// <summary>Constructor</summary>
		public static EngineOptions Create() { return OptionsBase.CreateInstance<EngineOptions>(); }

		/// <summary>Loads up options file if present</summary>
		public static EngineOptions Load() { return OptionsBase.LoadOptions<EngineOptions>(); }

		/// <summary>Applies another EngineOptions' options to this object</summary>
		public void Apply(EngineOptions options) { base.Apply(options); }
		/// <summary>Clone</summary>
		public EngineOptions Clone() { return (EngineOptions)((ICloneable)this).Clone(); }
		/// <summary>Clone, as the metadata layer asks for it</summary>
		IEngineOptions IEngineOptions.Clone() { return Clone(); }

		/// <summary>
		/// Loads the options and marks the result as the global instance, so disposing it resets
		/// the cache.
		/// </summary>
		private static EngineOptions LoadConsumerOptions() {
			var r = Load();
			// Without this flag, Dispose would leave a disposed object in consumerOptions for
			// later callers.
			r.isConsumerOf = true;
			return r;
		}

		#region Events

		/// <summary>
		/// Indicates that the options have been loaded from disk and are ready for use.
		/// </summary>
		public event EventHandler<EventArgs> Loaded;

		/// <summary>
		/// Counterpart to Loaded, meant for when another object's options have been applied to this
		/// one.
		/// </summary>
		public event EventHandler<EventArgs> Applied;
		#endregion

		/// <summary>
		/// The metadata cache sees decryption as on only if the user option is on, an edition
		/// fetcher is set (this version's Edition has no Sql2005DBDeveloperEdition to exclude). A null
		/// fetcher turns decryption off.
		/// </summary>
		bool Metadata.Options.IMetadataCacheOptions.AttemptDecryption {
			get { return AttemptDecryption && OptionsBase.EditionFetcher != null; }
			set { AttemptDecryption = value; }
		}

		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Only the cached global instance clears the slot, and it does so under the same lock
			// used by GetGlobalOptions so that no caller gets the instance while it is being
			// disposed.
			if (disposing && isConsumerOf) { lock (GlobalKey) { consumerOptions = null; isConsumerOf = false; } }
			// Called after the global slot is cleared, so the base cleanup runs whether or not
			// this was the global instance.
			base.Dispose(disposing);
		}
	}

	#region Aux classes

	/// <summary>
	/// Arguments for instructing the completion list to appear
	/// In the future, this may include the requested candidate filter for pros using shortcuts to display
	/// regex-definable lists, but that is not planned for the initial version.
	/// </summary>
	public class PopupRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Internal so that only the engine can raise popup requests.
		/// </summary>
		internal PopupRequestEventArgs() { }

		/// <summary>Which keyboard shortcut is being requested</summary>
		public Shortcut RequestedShortcut { [System.Diagnostics.DebuggerStepThrough] get { return Shortcut.AllCandidates; } }
	}

    /// <summary>
    /// A list of words which should trigger a popup when selected in a fuzzy match in conjunction with the CTRL/Space shortcut.
    /// Also affects other actions, causing the insertion behaviour
    /// from the original candidate insertion to apply. eg. "Proc" + return would insert "proc()" in response to this setting.
    /// </summary>
	public sealed class PopupTriggerWords : AbstractOptionWordList
    {
        /// <summary>
        /// Empty list with no default words.
        /// </summary>
        internal PopupTriggerWords() { }

        /// <summary>
        /// Passing true fills the list with the words from Defaults.
        /// </summary>
        internal PopupTriggerWords(bool populateDefaults)
        : base(populateDefaults) { }

        /// <summary>
        /// Copies the words from an existing list.
        /// </summary>
        internal PopupTriggerWords(PopupTriggerWords source) : base(source) { }

        /// <summary>
        /// Reads the words from configuration XML, using the ListElementName and WordElementName
        /// elements.
        /// </summary>
        internal PopupTriggerWords(System.Xml.XmlReader reader) : base(reader) { }

        /// <summary> The name of the element that will contain the list of words in all
        /// configurations. The default is to pluralise the object name.
        /// </summary>
        protected override string ListElementName { get { return "PopupTriggerWords"; } }
        /// <summary>
        /// The name of the element that contains a specific word in all
        /// configurations.
        /// </summary>
        protected override string WordElementName { get { return "Word"; } }

        /// <summary>
        /// The words that Engine will use by default, in addition to any
        /// words defined in the configuration.
        /// </summary>
        protected override string[] Defaults { get { return _blacklist; } }

        /// <summary>
        /// The default popup trigger keywords, in upper case and alphabetical order; they are
        /// returned through Defaults.
        /// </summary>
        private static readonly string[] _blacklist = {
            "AGGREGATE",
            "ALTER",
            "AND",
            "BY",
            "CATALOG",
            "CLOSE",
            "COLLECTION",
            "DATABASE",
            "DEALLOCATE",
            "DENY",
            "DROP",
            "EXEC",
            "EXECUTE",
            "FETCH",
            "FIRST",
            "FROM",
            "FUNCTION",
            "GLOBAL",
            "GRANT",
            "HAVING",
            "INDEX",
            "INTO",
            "JOIN",
            "LAST",
            "NEXT",
            "NOTIFICATION",
            "ON",
            "OPEN",
            "OR",
            "PRIOR",
            "PROC",
            "PROCEDURE",
            "QUEUE",
            "REVOKE",
            "ROLE",
            "RULE",
            "SCHEMA",
            "SCHEME",
            "SET",
            "SYNONYM",
            "TRIGGER",
            "TYPE",
            "UPDATE",
            "USE",
            "USER",
            "VIEW",
            "WHERE"
        };
    }
	#endregion
}
