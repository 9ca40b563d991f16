namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using System.Linq;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

    /// <summary>
    /// Leaf class for CREATE EXTERNAL DATA SOURCE
    /// </summary>
    public sealed class ExternalDataSource : CreateOrAlterStatement
    {
        #region Structure checking

        /// <summary>
        /// Checks for valid ast structure.
        /// </summary>
        /// <returns>null if valid AST, this object instance if the structure is not valid</returns>
        public override AST CheckStructure()
        {
            // The first child must be an ID and the second a WITH clause. Only then are option
            // lookups meaningful.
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
                // LOCATION is required, so a statement without it is invalid.
                if (GetValueFromWithClause(StructureParserTokenTypes.LOCATION) == null)
                {
                    return this;
                }

                // CREDENTIAL is optional. When present, its text must not be empty.
                var typeOption = GetValueFromWithClause(StructureParserTokenTypes.CREDENTIAL);
                if (typeOption != null && string.IsNullOrEmpty(typeOption.getText()))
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
        public override SqlObjectType NewObjectType => SqlObjectType.ExternalDataSource;

        /// <inheritdoc />
        public override bool IsAlter => false;

        #endregion Leaf base class implementations

        #region Properties

        /// <summary>
        /// Gets value if WITH clause contains LOCATION otherwise null. Mandatory.
        /// </summary>
        public string Location => (GetValueFromWithClause(StructureParserTokenTypes.LOCATION) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains CONNECTION_OPTIONS otherwise null.
        /// </summary>
        public string ConnectionOptions => (GetValueFromWithClause(StructureParserTokenTypes.CONNECTION_OPTIONS) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains CREDENTIAL otherwise null.
        /// </summary>
        public string Credential => Name.RemoveQuotesFromIdentifier(GetValueFromWithClause(StructureParserTokenTypes.CREDENTIAL)?.getText());

        /// <summary>
        /// Gets value if WITH clause contains PUSHDOWN otherwise ON.
        /// </summary>
        public string Pushdown =>  GetValueFromWithClause(StructureParserTokenTypes.PUSHDOWN)?.Type switch
        {
            ElementTypes.ON => "ON",
            ElementTypes.OFF => "OFF",
            _ => "ON"
        };

        /// <summary>
        /// Gets value if WITH clause contains TYPE otherwise null.
        /// </summary>
        public string TypeOption => GetValueFromWithClause(StructureParserTokenTypes.TYPE)?.Type switch
        {
            ElementTypes.HADOOP => "HADOOP",
            ElementTypes.BLOB_STORAGE => "BLOB_STORAGE",
            ElementTypes.RDBMS => "RDBMS",
            ElementTypes.SHARD_MAP_MANAGER => "SHARD_MAP_MANAGER",
            _ => null
        };

        /// <summary>
        /// Gets value if WITH clause contains RESOURCE_MANAGER_LOCATION otherwise null.
        /// </summary>
        public string ResourceManagerLocation => (GetValueFromWithClause(StructureParserTokenTypes.RESOURCE_MANAGER_LOCATION) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains SHARD_MAP_NAME otherwise null.
        /// </summary>
        public string ShardMapName => (GetValueFromWithClause(StructureParserTokenTypes.SHARD_MAP_NAME) as Constant)?.StringValue;

        /// <summary>
        /// Gets value if WITH clause contains DATABASE_NAME otherwise null.
        /// </summary>
        public string DatabaseName => (GetValueFromWithClause(StructureParserTokenTypes.DATABASE_NAME) as Constant)?.StringValue;

        #endregion Properties

        /// <summary>
        /// Gets element if WITH clause contains option element of type WITH ZalriLio.DalbeBex.ASTParser.ElementTypes
        /// </summary>
        /// <param name="withKey">with option ElementTypes value</param>
        /// <returns>Element with value if found, or null if there is no node for supplied key in WITH clause</returns>
        private Element GetValueFromWithClause(int withKey) =>
            this.ChildElementNamed(ElementTypes.WITH, withKey)?.FirstChild;
    }
}
