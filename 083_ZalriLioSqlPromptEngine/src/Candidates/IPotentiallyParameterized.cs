/*
 * Exposes a single flag saying whether the item requires parentheses.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IPotentiallyParameterized
    {
        bool RequiresParentheses { get; }
    }
}
