namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using System.Linq;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

    /// <summary>
    /// Leaf class for CREATE EXTERNAL FILE FORMAT
    /// </summary>
    public class ExternalFileFormat : CreateOrAlterStatement
    {
        #region Structure checking

        /// <summary>
        /// Checks for valid ast structure.
        /// </summary>
        /// <returns>null if valid AST, this object instance if the structure is not valid</returns>
        public override AST CheckStructure()
        {
            // This check has the same shape as for external data sources: an ID followed by WITH.
            // Here FORMAT_TYPE is the required option.
            var invalidAst = base.CheckStructure();
            if (invalidAst == null)
            {
                var name = getFirstChild();
                if (name?.Type != ElementTypes.ID)
                {
                    return this;
                }

                if (name.getNextSibling()?.Type != ElementTypes.WITH)
                {
                    return this;
                }
                // FormatType dereferences this value without a null check, so it is only safe to
                // read after this check has passed.
                if (GetValueFromWithClause(ElementTypes.FORMAT_TYPE) == null)
                {
                    return this;
                }
            }

            return invalidAst;
        }

        #endregion Structure checking

        #region Leaf base class implementations

        /// <inheritdoc />
        public override Name NewObjectNode => GetChildren().OfType<Name>().First();

        /// <inheritdoc />
        public override SqlObjectType NewObjectType => SqlObjectType.ExternalFileFormat;

        /// <inheritdoc />
        public override bool IsAlter => false;

        #endregion Leaf base class implementations

        #region Properties

        /// <summary>
        /// Gets value if WITH clause contains FORMAT_TYPE otherwise default .
        /// </summary>
        public string FormatType => GetValueFromWithClause(ElementTypes.FORMAT_TYPE).getText().ToUpperInvariant();

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains FIELD_TERMINATOR, otherwise default .
        /// </summary>
        public string FieldTerminator => (GetValueFromFormatOptionsClause(ElementTypes.FIELD_TERMINATOR) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains DATE_FORMAT, otherwise default .
        /// </summary>
        public string DateFormat => (GetValueFromFormatOptionsClause(ElementTypes.DATE_FORMAT) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains USE_TYPE_DEFAULT, otherwise default .
        /// </summary>
        public bool? UseTypeDefault => GetValueFromFormatOptionsClause(ElementTypes.USE_TYPE_DEFAULT)?.Type switch
        {
            ElementTypes.TRUE => true,
            ElementTypes.FALSE => false,
            _ => null
        };

        /// <summary>
        /// Gets value if WITH clause contains DATA_COMPRESSION, otherwise default .
        /// </summary>
        public string DataCompression => (GetValueFromWithClause(ElementTypes.DATA_COMPRESSION) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains SERDE_METHOD, otherwise default .
        /// </summary>
        public string SerDeMethod => (GetValueFromWithClause(ElementTypes.SERDE_METHOD) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains STRING_DELIMITER, otherwise default .
        /// </summary>
        public string StringDelimiter => (GetValueFromFormatOptionsClause(ElementTypes.STRING_DELIMITER) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains FIRST_ROW, otherwise default .
        /// </summary>
        public int? FirstRow => (GetValueFromFormatOptionsClause(ElementTypes.FIRST_ROW) as Constant)?.IntValue;

        /// <summary>
        /// Gets value if FORMAT_OPTIONS clause contains Encoding, otherwise default .
        /// </summary>
        public string Encoding => (GetValueFromFormatOptionsClause(ElementTypes.ENCODING) as Constant)?.StringValue;

        #endregion Properties

        /// <summary>
        /// Gets element if FORMAT_OPTIONS clause contains option element of type FORMAT_OPTIONS ZalriLio.DalbeBex.ASTParser.ElementTypes
        /// </summary>
        /// <param name="optionKey">format options option ElementTypes value</param>
        /// <returns>Element with value if found, or null if there is no node for supplied key in FORMAT_OPTIONS clause</returns>
        private Element GetValueFromFormatOptionsClause(int optionKey) =>
            this.ChildElementNamed(ElementTypes.WITH, ElementTypes.FORMAT_OPTIONS, optionKey)?.FirstChild;

        /// <summary>
        /// Gets element if WITH clause contains option element of type WITH ZalriLio.DalbeBex.ASTParser.ElementTypes
        /// </summary>
        /// <param name="withKey">with option ElementTypes value</param>
        /// <returns>Element with value if found, or null if there is no node for supplied key in WITH clause</returns>
        private Element GetValueFromWithClause(int withKey) =>
            this.ChildElementNamed(ElementTypes.WITH, withKey)?.FirstChild;
    }
}
