using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// A user-defined placeholder of a snippet: its name and default value.
    /// </summary>
    public sealed class SnippetPlaceholder : ISnippetPlaceholder
    {
        public SnippetPlaceholder(string name, string defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public string DefaultValue { get; }
    }
}
