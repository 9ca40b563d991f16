using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    /// <summary>
    /// A message about the rewrite, optionally tied to the AST element that caused it for position
    /// reporting.
    /// </summary>
    public abstract class Problem
    {
        protected Problem()
        {
            
        }

        private Element m_FailedElement;
        
        public abstract string Message { get; }

        public abstract string Details { get; }

        /// <summary>
        /// Get the AST Element which triggered this problem.  This may be null
        /// if an element cannot be associated with the problem.
        /// </summary>
        public Element FailedElement
        {
            get => m_FailedElement;
            set => m_FailedElement = value;
        }

        /// <summary>
        /// Gets the character in the overall string where the problem occurred, or -1
        /// if the problem is not tied to a specific location
        /// </summary>
        public int AbsoluteCharacter => m_FailedElement?.TreeStart ?? -1;

        /// <summary>
        /// -1 when no element is attached, as with AbsoluteCharacter.
        /// </summary>
        public int Column => m_FailedElement?.Column ?? -1;

        public int Line => m_FailedElement?.Line ?? -1;
    }
}
