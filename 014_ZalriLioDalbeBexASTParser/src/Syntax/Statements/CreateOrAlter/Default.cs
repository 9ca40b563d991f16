namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using System;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;

    /// <summary>
    /// Leaf class for CREATE DEFAULT
    /// </summary>
    [Serializable]
    public sealed class Default : CreateOrAlterStatement
    {
        /// <inheritdoc />
        public override Name NewObjectNode => getFirstChild().getFirstChild() as Name;

        /// <inheritdoc />
        public override SqlObjectType NewObjectType => SqlObjectType.Default;

        /// <inheritdoc />
        public override bool IsAlter => false;
    }
}
