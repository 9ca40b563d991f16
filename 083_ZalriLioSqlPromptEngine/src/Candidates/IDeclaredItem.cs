namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// A candidate declared in the script itself (a variable or a cursor). Nothing in the tree
    /// reads a member through this interface, so it declares none.
    /// </summary>
    public interface IDeclaredItem
    {
    }
}
