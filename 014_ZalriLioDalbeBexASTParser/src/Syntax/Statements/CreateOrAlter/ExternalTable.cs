namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using System.Collections.Generic;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

    /// <summary>
    /// Leaf class for CREATE EXTERNAL TABLE
    /// </summary>
    public sealed class ExternalTable : CreateOrAlterStatement
    {
        #region Structure checking

        /// <summary>
        /// Checks for valid ast structure.
        /// </summary>
        /// <returns>null if valid AST, this object instance if the structure is not valid</returns>
        public override AST CheckStructure()
        {
            // The statement must have exactly four children: the new-table node with a Name, a
            // table spec, a table definition, and the options. The WITH clause must contain
            // DATA_SOURCE.
            var invalidAst = base.CheckStructure();
            if (invalidAst == null)
            {
                var name = getFirstChild();
                if (name == null)
                {
                    return this;
                }

                var newTableSpec = name.getNextSibling();
                if (newTableSpec == null)
                {
                    return this;
                }

                var tableDefinition = newTableSpec.getNextSibling();
                if (tableDefinition == null)
                {
                    return this;
                }

                var tableOptions = tableDefinition.getNextSibling();
                if (tableOptions == null)
                {
                    return this;
                }

                // A fifth child is rejected, so the fixed sibling positions used by the getters
                // stay valid.
                if (tableOptions.getNextSibling() != null)
                {
                    return this;
                }

                if (name.Type != ElementTypes.NEW_TABLE)
                {
                    return this;
                }

                if (!(name.getFirstChild() is Name))
                {
                    return this;
                }

                // DATA_SOURCE is required. Location, file format and the other WITH options are
                // not checked.
                if (GetValueFromWithClause(StructureParserTokenTypes.DATA_SOURCE) == null)
                {
                    return this;
                }
            }

            return invalidAst;
        }

        #endregion Structure checking

        #region Leaf base class implementations

        /// <inheritdoc />
        public override Name NewObjectNode => (Name)getFirstChild().getFirstChild();

        /// <inheritdoc />
        public override SqlObjectType NewObjectType => SqlObjectType.ExternalTable;

        /// <inheritdoc />
        public override bool IsAlter => false;

        #endregion Leaf base class implementations

        /// <summary>
        /// Container for table definitions
        /// </summary>
        private TablePropertyList TableProperties => (TablePropertyList)getFirstChild().getNextSibling();

        /// <summary>
        /// Child element containing the column definitions.
        /// </summary>
        /// <remarks>null if no columns list</remarks>
        public ICollection<ColumnDefinition> ColumnDefinitions => TableProperties.ColumnDefinitions;

        /// <summary>
        /// Gets value if WITH clause contains LOCATION, otherwise default(string) -> null.
        /// </summary>
        public string Location => (GetValueFromWithClause(StructureParserTokenTypes.LOCATION) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains OBJECT_NAME, otherwise default(string) -> null.
        /// </summary>
        public string ObjectName => (GetValueFromWithClause(StructureParserTokenTypes.OBJECT_NAME) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains SCHEMA_NAME, otherwise default(string) -> null.
        /// </summary>
        public string SchemaName => (GetValueFromWithClause(StructureParserTokenTypes.SCHEMA_NAME) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains DISTRIBUTION, otherwise default.
        /// </summary>
        public string Distribution => GetValueFromWithClause(StructureParserTokenTypes.DISTRIBUTION)?.Type switch
        {
            ElementTypes.ROUND_ROBIN => "ROUND_ROBIN",
            ElementTypes.REPLICATED => "REPLICATED",
            ElementTypes.SHARDED => "SHARDED",
            _ => null
        };

        /// <summary>
        /// Gets value if WITH clause contains SHARDED option for DISTRIBUTION, otherwise default .
        /// </summary>
        public string ShardedColumnName => this.ChildElementNamed(ElementTypes.WITH,
            ElementTypes.DISTRIBUTION, ElementTypes.SHARDED)?.FirstChild?.getText();

        /// <summary>
        /// Gets value if WITH clause contains DATA_SOURCE option , otherwise default .
        /// </summary>
        public string DataSource => GetValueFromWithClause(StructureParserTokenTypes.DATA_SOURCE)?.getText();

        /// <summary>
        /// Gets value if WITH clause contains FILE_FORMAT, otherwise default .
        /// </summary>
        public string FileFormat => GetValueFromWithClause(StructureParserTokenTypes.FILE_FORMAT)?.getText();

        /// <summary>
        /// Gets value if WITH clause contains REJECT_TYPE, otherwise default .
        /// </summary>
        public string RejectType => GetValueFromWithClause(StructureParserTokenTypes.REJECT_TYPE)?.getText().ToUpperInvariant();

        /// <summary>
        /// Gets value if WITH clause contains REJECT_VALUE, otherwise default .
        /// </summary>
        public double? RejectValue => (GetValueFromWithClause(StructureParserTokenTypes.REJECT_VALUE) as Constant)?.DoubleValue;

        /// <summary>
        /// Gets value if WITH clause contains REJECT_SAMPLE_VALUE, otherwise default .
        /// </summary>
        public int? RejectSampleValue => (GetValueFromWithClause(StructureParserTokenTypes.REJECT_SAMPLE_VALUE) as Constant)?.IntValue;

        /// <summary>
        /// Gets element if WITH clause contains option element of type WITH ZalriLio.DalbeBex.ASTParser.ElementTypes
        /// </summary>
        /// <param name="withKey">with option ElementTypes value</param>
        /// <returns>Element with value if found, or null if there is no node for supplied key in WITH clause</returns>
        private Element GetValueFromWithClause(int withKey) =>
            this.ChildElementNamed(ElementTypes.WITH, withKey)?.FirstChild;
    }
}
