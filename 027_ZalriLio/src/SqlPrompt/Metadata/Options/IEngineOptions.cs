using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    /// <summary>
    /// Clone gives a separate copy, so changes to it do not touch the live options.
    /// </summary>
    public interface IEngineOptions : IMetadataCacheOptions, INotifiableOptions
    {
        IEngineOptions Clone();

        #region IntelliSense

        /// <summary>
        /// Gets or sets a value indicating whether to qualify object names in a <c>FROM</c> clause with the owner name.
        /// Qualification of column names within query tables is controlled by <see cref="QualifyColumnNames"/>.
        /// </summary>
        bool QualifyObjectNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to qualify column names in a query with the object destination/alias.
        /// </summary>
        bool QualifyColumnNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to qualify column names with table aliases instead of table names.
        /// </summary>
        bool QualifyColumnNamesWithAliases { get; set; }

        /// <summary>
        /// Controls whether completed identifiers are wrapped in square brackets.
        /// </summary>
        bool EncloseIdentifiersInSquareBrackets { get; set; }

        /// <summary>
        /// These switch parts of what is generated for procedure and function calls.
        /// </summary>
        bool InsertInvocationSignatureForFunctionsAndSPs { get; set; }
        bool AutoGenerateAlterProcStatement { get; set; }
        bool DeclareVariablesForOutputParameters { get; set; }
        bool AddDefaultValuesForParameters { get; set; }
        bool InsertTypeHintsForParameters { get; set; }

        /// <summary>
        /// These switch the parts of a generated INSERT statement.
        /// </summary>
        bool GenerateFullInsertStatement { get; set; }
        bool IncludeColumnNameHints { get; set; }
        bool IncludeTypeHintsForInsertedValues { get; set; }
        bool AddDefaultValuesForInsert { get; set; }
        bool IncludeValuesClauseForInsert { get; set; }
        bool InsertOutputColumnList { get; set; }

        /// <summary>
        /// Gets the user-defined prefixes to ignore for names in the database.
        /// </summary>
        IEnumerable<string> IgnoredPrefixes { get; }

        /// <summary>
        /// These control the aliases generated for tables and views.
        /// </summary>
        bool CapitaliseGeneratedAliases { get; set; }

        /// <summary>
        /// Gets all user-defined aliases.
        /// </summary>
        IUserDefinedAliases UserDefinedAliases { get; }

        bool IncludeAsInAliasDefinition { get; set; }
        bool AliasTableViewNames { get; set; }

        /// <summary>
        /// Defaults to true when no value is stored.
        /// </summary>
        [Option(DefaultValue = true)]
        bool AutoInsertParenthesesForBuiltInFunctionsAndTypes { get; set; }

        [Option(DefaultValue = true)]
        bool InsertParenthesesForFunctionInvocation { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the lines to look ahead for SQL statement.
        /// </summary>
        /// <value>Number of lines to look ahead for SQL statement.</value>
        int ParserLookAheadDistance { get; set; }

        /// <summary>
        /// Gets or sets the lines to look back from the current line, for which an analysis is always performed to get a complete SQL statement to parse.
        /// </summary>
        int ParserUncachedLines { get; set; }

        /// <summary>
        /// Gets or sets the maximum size of a file (in KB) that will be cached.
        /// </summary>
        int MaxFileSizeToCacheInKB { get; set; }
        /// <summary>
        /// Controls whether an all columns entry is shown in the list.
        /// </summary>
        bool EnableAllColumnsDisplay { get; set; }

        /// <summary>
        /// Join condition suggestions from matching names, types, or partial foreign keys.
        /// </summary>
        bool AlwaysIncludeNameMatchedJoinConditions { get; set; }
        bool AlwaysIncludeTypeMatchedJoinConditions { get; set; }

        bool FlipColumnsOnJoinCondition { get; set; }

        /// <summary>
        /// Gets or sets whether to show system objects.
        /// </summary>
        bool ShowSystemObjects { get; set; }

        /// <summary>
        /// Gets or sets whether new comments should have closing '*/' added by default.
        /// </summary>
        bool AutoTerminateMultilineComments { get; set; }

        /// <summary>
        /// Gets or sets whether to insert a ')' if not already there when a function is selected.
        /// </summary>
        bool AutoInsertClosingParenthesis { get; set; }

        /// <summary>
        /// Gets or sets whether to insert a ']' if not already there when a bracketed indentifier is selected.
        /// </summary>
        bool AutoInsertClosingSquareBrace { get; set; }

        /// <summary>
        /// Gets or sets whether to insert a single quote if not already there when a string is selected.
        /// </summary>
        bool AutoInsertClosingSingleQuote { get; set; }

        /// <summary>
        /// Gets or sets whether to insert a double quote if not already there when a string is selected.
        /// </summary>
        bool AutoInsertClosingDoubleQuote { get; set; }

        /// <summary>
        /// Controls whether the candidate list opens without being asked for.
        /// </summary>
        bool AutoPopupEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether to indent all multi-line insertions.
        /// </summary>
        bool IndentAllInsertions { get; set; }

        bool IncludePartialFKJoinConditions { get; set; }


        /// <summary>
        /// log files will be deleted after this many days
        /// </summary>
        int LogFileMaxAgeDays { get; }

        /// <summary>
        /// Controls whether a new line keeps the previous line's indentation.
        /// </summary>
        bool MatchIndentationOnNewline { get; set; }

        bool OrderColumnsAlphabetically { get; set; }

        /// <summary>
        /// Controls refreshing of the cached metadata and of the host's own IntelliSense.
        /// </summary>
        bool IsAutoRefreshEnabled { get; set; }
        bool RefreshSsmsIntellisense { get; set; }
        bool OvertypeClosingChars { get; set; }

        /// <summary>
        /// Settings for generating a full UPDATE statement.
        /// </summary>
        bool TestGenerateFullUpdateStatement { get; set; }
        bool TestAddDefaultValuesForUpdate { get; set; }
        bool TestIncludeTypeHintsForUpdatedValues { get; set; }
    }
}
