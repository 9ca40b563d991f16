namespace ZalriLio.SqlPrompt.Metadata.Engine.Snippets
{
    /// <summary>
    /// The placeholders of a snippet just inserted, handed to IEditor.SnippetInserted.
    /// </summary>
    public interface ISnippetPlaceholdersContainer
    {
    }

}
