namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using ZalriLio.DalbeBex.ASTParser.Resolvers;

    /// <summary>
    /// Leaf class for CREATE SEARCH PROPERTY LIST
    /// </summary>
    public class CreateSearchPropertyList : CreateOrAlterStatement
    {
        /// <summary>
        /// The <see cref="Name"/> of the source for the new search property list
        /// </summary>
        public Name SourceListName => getFirstChild().getNextSibling().getFirstChild() as Name;

        /// <summary>
        /// Reads the first child of the third child, so it is null when the statement has fewer
        /// than three children or that child's first node is not a Name.
        /// </summary>
        public Name Owner => getFirstChild().getNextSibling().getNextSibling().getFirstChild() as Name;

        /// <inheritdoc />
        public override Name NewObjectNode => getFirstChild() as Name;

        /// <inheritdoc />
        public override SqlObjectType NewObjectType => SqlObjectType.SearchPropertyList;

        /// <summary>
        /// Indicates if this is an ALTER statement.
        /// </summary>
        public override bool IsAlter => false;
    }
}
