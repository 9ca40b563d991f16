/*
 * A named placeholder in a snippet, with a default value to fill in.
 */
namespace ZalriLio.SqlPrompt.Metadata.Engine.Snippets
{
    public interface ISnippetPlaceholder
    {
        string Name { get; }
        string DefaultValue { get; }
    }

}
