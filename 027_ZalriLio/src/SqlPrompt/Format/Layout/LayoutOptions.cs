/*
 * Declares the formatter's layout, casing and format-action settings as abstract properties, many
 * tagged with an Option attribute that supplies a DefaultValue and, for some, a name spelled
 * differently from the property. Because the class is abstract, instances come from the static
 * Create and Load factories, which defer to inherited generic helpers. TabSize is the one concrete
 * setting, backed by a validated field. Apply and Clone give typed access to the base class's copy
 * operations.
 */
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Format.Layout
{
    public abstract class LayoutOptions : OptionsBase, ILayoutOptions, IFormatActions, INotifiableOptions
    {
        /// <summary>
        /// Plain field-backed property with no Option attribute; zero or a negative value throws
        /// ArgumentOutOfRangeException and leaves the current size, which starts at 4, unchanged.
        /// </summary>
        public int TabSize
        {
            get { return m_TabSize; }
            set
            {
                if(value <= 0)
                {
                    throw new System.ArgumentOutOfRangeException("value", value, "Tab size must be >0");
                }
                m_TabSize = value;
            }
        }
        private int m_TabSize = 4;

        /// <summary>
        /// Reserved words, built-in functions and built-in data types default to ForceUpperCase,
        /// while global variables default to None.
        /// </summary>
        [Option(DefaultValue = AutoCasingBehaviour.ForceUpperCase)]
        public abstract AutoCasingBehaviour ReservedWordsCasing { get; set; }

        [Option(DefaultValue = AutoCasingBehaviour.ForceUpperCase)]
        public abstract AutoCasingBehaviour BuiltInFunctionCasing { get; set; }

        [Option(DefaultValue = AutoCasingBehaviour.ForceUpperCase)]
        public abstract AutoCasingBehaviour BuiltInDataTypeCasing { get; set; }

        [Option(DefaultValue = AutoCasingBehaviour.None)]
        public abstract AutoCasingBehaviour GlobalVariableCasing { get; set; }

        /// <summary>
        /// No Option attribute here, so this and the other untagged properties declare no default
        /// in this class.
        /// </summary>
        public abstract bool DelimitIdentifiers { get; set; }

        [Option(DefaultValue = 4)]
        public abstract int IndentationAmount { get; set; }

        [Option(DefaultValue = TabIndentingBehaviour.UseOnlySpaces)]
        public abstract TabIndentingBehaviour TabIndentingBehaviour { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ReformatExpressions { get; set; }

        /// <summary>
        /// The name given to Option is FirstColumnOnNewLine, differing from the property only in
        /// the case of the L; renaming the property leaves that name as it is.
        /// </summary>
        [Option("FirstColumnOnNewLine")]
        public abstract bool FirstColumnOnNewline { get; set; }

        public abstract bool CommasAtStart { get; set; }

        public abstract bool MultilineSpacesAfterCommas { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool MultilineSpacesBeforeCommas { get; set; }

        /// <summary>
        /// Option's name uses the singular Statement while the property ends in Statements.
        /// </summary>
        [Option("MultilineAlignCommasWithStatement", DefaultValue = true)]
        public abstract bool MultilineAlignCommasWithStatements { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool OperatorsOnNewline { get; set; }

        /// <summary>
        /// Option's name is the shorter OperatorsAtStart, without OfLine.
        /// </summary>
        [Option("OperatorsAtStart", DefaultValue = true)]
        public abstract bool OperatorsAtStartOfLine { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool IndentBeginToken { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool IndentWithExpressionBrackets { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool IndentWithParameterBrackets { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool IndentWithQueryBrackets { get; set; }

        /// <summary>
        /// Here too the Option name spells NewLine with a capital L, unlike the property.
        /// </summary>
        [Option("CloseBracketsOnNewLine", DefaultValue = true)]
        public abstract bool CloseBracketsOnNewline { get; set; }

        [Option("OpenBracketsOnNewLine")]
        public abstract bool OpenBracketsOnNewline { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool Wrap { get; set; }

        /// <summary>
        /// Defaults to 78; Wrap, declared above, defaults to true.
        /// </summary>
        [Option(DefaultValue = 78)]
        public abstract int WrapWidth { get; set; }

        [Option(DefaultValue = 15)]
        public abstract int ShortLength { get; set; }

        public abstract bool CreateBracketsAtStartOfLines { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ParameterBracketOnNewline { get; set; }

        /// <summary>
        /// Option's name is plural, CloseParameterBracketsOnNewLine, with a capital L, while the
        /// property is singular and ends in Newline.
        /// </summary>
        [Option("CloseParameterBracketsOnNewLine", DefaultValue = true)]
        public abstract bool CloseParameterBracketOnNewline { get; set; }

        public abstract bool CompactShortStatements { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool SinglelineSpacesAfterCommas { get; set; }

        public abstract bool SinglelineSpacesBeforeCommas { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool SpacesAroundOperators { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool SpacesAroundComparisons { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool FirstParameterDefinitionOnNewLine { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool SpacesAfterBrackets { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool LayoutSelectStatements { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool LayoutCreateStatements { get; set; }

        public abstract bool QueryNewlineAfterOpenBracket { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool QueryNewlineBeforeCloseBracket { get; set; }

        public abstract bool JoinConditionsOnNewline { get; set; }

        public abstract bool AlignConditionsWithJoins { get; set; }

        public abstract bool AlignJoinsWithFrom { get; set; }

        public abstract bool AlignSelectWithInsert { get; set; }

        public abstract bool IndentByKeywordWidth { get; set; }

        public abstract bool ColumnsOnSingleLine { get; set; }

        public abstract bool DoNotIndentProcedureContents { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ExecuteParametersOnSingleLine { get; set; }

        public abstract bool IndentSelectSubclauses { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool UseObjectDefinitionCase { get; set; }

        /// <summary>
        /// The FormatAction-prefixed flags form their own group; layout, casing and semicolon
        /// insertion default to true, while the remaining actions and ColumnAliasBehaviour declare
        /// no default.
        /// </summary>
        [Option(DefaultValue = true)]
        public abstract bool FormatActionLayout { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool FormatActionApplyCasing { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool FormatActionInsertSemicolons { get; set; }

        public abstract bool FormatActionExpandWildCards { get; set; }

        public abstract bool FormatActionNUnicodeStrings { get; set; }

        public abstract bool FormatActionQualifyObjectNames { get; set; }

        public abstract bool FormatActionRemoveSquareBrackets { get; set; }

        public abstract bool FormatActionAddRemoveAsFromTableAlias { get; set; }

        public abstract bool FormatActionNormaliseColumnAlias { get; set; }

        public abstract NormaliseColumnAliasBehaviour ColumnAliasBehaviour { get; set; }

        #region Cloning and Statics

        /// <summary>
        /// LayoutOptions is abstract, so callers use this factory instead of new; the concrete
        /// instance comes from the inherited CreateInstance helper.
        /// </summary>
        public static LayoutOptions Create()
        {
            return CreateInstance<LayoutOptions>();
        }

        /// <summary>
        /// Obtains an instance through the inherited LoadOptions helper rather than CreateInstance.
        /// </summary>
        public static LayoutOptions Load()
        {
            return LoadOptions<LayoutOptions>();
        }

        public void Apply(LayoutOptions options)
        {
            // The base qualifier is required: an unqualified Apply(options) would bind to this
            // overload and recurse without end.
            base.Apply(options);
        }

        public LayoutOptions Clone()
        {
            // Goes through the ICloneable interface and casts the object result back; the cast
            // throws InvalidCastException if the copy is of another type.
            return (LayoutOptions) ((System.ICloneable) this).Clone();
        }

        #endregion
    }
}
