using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Core.DateAndTime;

namespace ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders
{
    /// <summary>
    /// A placeholder the add-in fills in itself when a snippet is inserted.
    /// </summary>
    public interface IBuiltInSnippetPlaceholder
    {
        string Name { get; }

        string Description { get; }
    }

    /// <summary>
    /// The built-in placeholders; only the ones the tree names or implies are listed: the selected
    /// text (ActionsListSnippetSource), and the current date and time (from the clock it is given).
    /// </summary>
    public sealed class BuiltInPlaceholderReplacer
    {
        private readonly object _context;
        private readonly IDateTimeProvider _dateTimeProvider;

        private static readonly IBuiltInSnippetPlaceholder[] s_BuiltInPlaceholders =
        {
            new BuiltInSnippetPlaceholder("SELECTEDTEXT", "The text selected in the editor"),
            new BuiltInSnippetPlaceholder("DATE", "The current date"),
            new BuiltInSnippetPlaceholder("TIME", "The current time"),
        };

        public BuiltInPlaceholderReplacer(object context, IDateTimeProvider dateTimeProvider)
        {
            _context = context;
            _dateTimeProvider = dateTimeProvider;
        }

        public IEnumerable<IBuiltInSnippetPlaceholder> GetBuiltInPlaceholders()
        {
            return s_BuiltInPlaceholders;
        }

        /// <summary>
        /// Names are matched ignoring case.
        /// </summary>
        public bool IsBuiltInPlaceholder(string name)
        {
            return s_BuiltInPlaceholders.Any(placeholder => string.Equals(placeholder.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class BuiltInSnippetPlaceholder : IBuiltInSnippetPlaceholder
        {
            public BuiltInSnippetPlaceholder(string name, string description)
            {
                Name = name;
                Description = description;
            }

            public string Name { get; }

            public string Description { get; }
        }
    }
}
