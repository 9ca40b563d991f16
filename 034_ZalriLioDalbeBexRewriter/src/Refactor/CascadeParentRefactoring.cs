namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <summary>
    /// Walks a subtree chosen by its parent refactoring with the parent's own rules: entering,
    /// rewriting and leaving each node are passed up to the parent, and so are its problems. The
    /// parent's own walk state is left as it is.
    /// </summary>
    internal sealed class CascadeParentRefactoring : Refactoring
    {
        public CascadeParentRefactoring(Refactoring parent) : base(parent)
        {
        }

        protected internal override bool EnterNode(ASTParser.Syntax.Element astNode)
        {
            return m_Parent.EnterNode(astNode);
        }

        protected internal override string RefactorNode(ASTParser.Syntax.Element astNode)
        {
            return m_Parent.RefactorNode(astNode);
        }

        protected internal override void ExitNode(ASTParser.Syntax.Element astNode)
        {
            m_Parent.ExitNode(astNode);
        }
    }
}
