/*
 * Base for problems reported as warnings rather than errors; adds no members.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public abstract class Warning : Problem
    {
        protected Warning()
        {
            
        }
    }
}
