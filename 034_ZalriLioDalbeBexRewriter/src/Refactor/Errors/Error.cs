/*
 * Base for problems reported as errors rather than warnings; adds no members.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor.Errors
{
    public abstract class Error : Problem
    {
        protected Error()
        {

        }
    }
}
