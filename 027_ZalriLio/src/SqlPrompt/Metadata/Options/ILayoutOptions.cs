/*
 * Holds layout and casing settings for SQL formatting, all get/set. It builds on IFormatActions
 * and INotifiableOptions, so a layout options object also carries the format switches and change
 * events. Several members match ISharedLayoutOptions by name and type, but neither interface
 * derives from the other. A class implementing both can satisfy each matching pair with one
 * property.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface ILayoutOptions : IFormatActions, INotifiableOptions
    {
        #region Sql capitalization

        /// <summary>
        /// Each casing property takes an AutoCasingBehaviour, whose zero value, None, is what an
        /// unset field holds.
        /// </summary>
        AutoCasingBehaviour ReservedWordsCasing { get; set; }
        AutoCasingBehaviour BuiltInFunctionCasing { get; set; }
        AutoCasingBehaviour BuiltInDataTypeCasing { get; set; }
        AutoCasingBehaviour GlobalVariableCasing { get; set; }
        bool UseObjectDefinitionCase { get; set; }

        bool DelimitIdentifiers { get; set; }

        /// <summary>
        /// The number of spaces used to indent newlines.
        /// </summary>
        int IndentationAmount { get; set; }

        /// <summary>
        /// How to indent with the tab key.
        /// </summary>
        TabIndentingBehaviour TabIndentingBehaviour { get; set; } 

        /// <summary>
        /// The size of a tab within the SQL editor.
        /// </summary>
        int TabSize { get; set; }

        bool ReformatExpressions { get; set; }
        bool FirstColumnOnNewline { get; set; }
        bool CommasAtStart { get; set; }
        /// <summary>
        /// Comma spacing is split by layout. This Multiline pair and the Singleline pair further
        /// down are independent settings, so changing one does not change the other.
        /// </summary>
        bool MultilineSpacesAfterCommas { get; set; }
        bool MultilineSpacesBeforeCommas { get; set; }
        bool MultilineAlignCommasWithStatements { get; set; }
        /// <summary>
        /// OperatorsOnNewline and OperatorsAtStartOfLine are separate flags; neither is derived
        /// from the other here.
        /// </summary>
        bool OperatorsOnNewline { get; set; }
        bool OperatorsAtStartOfLine { get; set; }
        bool IndentBeginToken { get; set; }
        bool IndentWithExpressionBrackets { get; set; }
        bool IndentWithParameterBrackets { get; set; }
        bool IndentWithQueryBrackets { get; set; }
        /// <summary>
        /// Closing and opening brackets have their own newline switches, as do parameter brackets
        /// below, so each side must be set on its own.
        /// </summary>
        bool CloseBracketsOnNewline { get; set; }
        bool OpenBracketsOnNewline { get; set; }
        bool Wrap { get; set; }
        /// <summary>
        /// WrapWidth and ShortLength are plain ints; this interface states no unit or range for
        /// them.
        /// </summary>
        int WrapWidth { get; set; }
        int ShortLength { get; set; }
        bool CreateBracketsAtStartOfLines { get; set; }
        bool ParameterBracketOnNewline { get; set; }
        bool CloseParameterBracketOnNewline { get; set; }
        bool CompactShortStatements { get; set; }
        bool SinglelineSpacesAfterCommas { get; set; }
        bool SinglelineSpacesBeforeCommas { get; set; }
        bool SpacesAroundOperators { get; set; }
        bool SpacesAroundComparisons { get; set; }
        bool FirstParameterDefinitionOnNewLine { get; set; }
        bool SpacesAfterBrackets { get; set; }
        bool LayoutSelectStatements { get; set; }
        bool LayoutCreateStatements { get; set; }
        bool QueryNewlineAfterOpenBracket { get; set; }
        bool QueryNewlineBeforeCloseBracket { get; set; }
        bool JoinConditionsOnNewline { get; set; }
        bool AlignConditionsWithJoins { get; set; }
        bool AlignJoinsWithFrom { get; set; }
        bool AlignSelectWithInsert { get; set; }
        bool IndentByKeywordWidth { get; set; }
        bool ColumnsOnSingleLine { get; set; }
        bool DoNotIndentProcedureContents { get; set; }
        bool ExecuteParametersOnSingleLine { get; set; }
        bool IndentSelectSubclauses { get; set; }

        #endregion
    }
}
