using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// Finds the user-defined placeholders ($name$) in a snippet's code.
    /// </summary>
    public sealed class SnippetPlaceholdersContainerFactory
    {
        /// <summary>
        /// A placeholder in the code: group 1 is its name.
        /// </summary>
        public const string UserDefinedSnippetPlaceholderRegex = @"\$([A-Za-z_][A-Za-z0-9_]*)\$";

        private readonly IList<ISnippetPlaceholder> _knownPlaceholders;

        /// <summary>
        /// knownPlaceholders (may be null) give the default values of the names they hold.
        /// </summary>
        public SnippetPlaceholdersContainerFactory(IList<ISnippetPlaceholder> knownPlaceholders)
        {
            _knownPlaceholders = knownPlaceholders ?? new List<ISnippetPlaceholder>();
        }

        /// <summary>
        /// Each name once, in order of first use; built-in placeholders are left out.
        /// </summary>
        public SnippetPlaceholdersContainer GetPlaceholders(string code, BuiltInPlaceholderReplacer builtInPlaceholderReplacer)
        {
            var placeholders = Regex.Matches(code ?? string.Empty, UserDefinedSnippetPlaceholderRegex)
                .Cast<Match>()
                .Select(match => match.Groups[1].Value)
                .Where(name => !builtInPlaceholderReplacer.IsBuiltInPlaceholder(name))
                .Distinct()
                .Select(name => (ISnippetPlaceholder)new SnippetPlaceholder(name,
                    _knownPlaceholders.FirstOrDefault(known => known.Name == name)?.DefaultValue))
                .ToList();

            return new SnippetPlaceholdersContainer(placeholders);
        }
    }

    public sealed class SnippetPlaceholdersContainer : ISnippetPlaceholdersContainer
    {
        public SnippetPlaceholdersContainer(IList<ISnippetPlaceholder> placeholders)
        {
            Placeholders = placeholders;
        }

        public IList<ISnippetPlaceholder> Placeholders { get; }
    }
}
