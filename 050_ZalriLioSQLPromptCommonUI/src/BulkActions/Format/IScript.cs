namespace ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts
{
    /// <summary>
    /// A script the bulk formatter works on (an open tab or a file), as the error rows see it.
    /// </summary>
    public interface IScript
    {
        string Name();

        void Open(int line, int column);
    }
}
