/*
 * Finds every user-defined placeholder in a document and keeps the matches as text segments, for
 * the renderer and for caret lookups. RecalculateResults rebuilds the whole set from scratch, so
 * callers run it after each text change before reading Results.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit.Document;
using ZalriLio.Honeycomb.Wpf.Editors.TSQL;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting
{
    class SearchResultsCalculator
    {
        private readonly TextSegmentCollection<SearchResult> _currentResults = new TextSegmentCollection<SearchResult>();

        public TextSegmentCollection<SearchResult> Results => _currentResults;

        public void RecalculateResults(TextDocument document)
        {
            _currentResults.Clear();
            // The whole document is searched, from offset 0 for its full length; group 1 of each
            // match is the placeholder name.
            var results = new RegexSearchStrategy(new Regex(SnippetPlaceholdersContainerFactory.UserDefinedSnippetPlaceholderRegex, RegexOptions.Multiline | RegexOptions.IgnoreCase), false).FindAll(document, 0, document.TextLength).OfType<SearchResult>().ToList();
            var replacer = new BuiltInPlaceholderReplacer(context: null, dateTimeProvider: new StandardDateTimeProvider());

            foreach (var searchResult in results)
            {
                // Built-in placeholder names are dropped, so they are neither highlighted nor
                // reported as editable placeholders.
                if (!replacer.IsBuiltInPlaceholder(searchResult.Data.Groups[1].Value))
                {
                    _currentResults.Add(searchResult);
                }
            }
        }

        public string GetPlaceholderNameAtPosition(int position)
        {
            foreach (var result in _currentResults)
            {
                // Both ends are inclusive: a match at offset 10 with length 8 counts for positions
                // 10 through 18, so a caret just past the closing character still finds it. The
                // first match in collection order wins, and null means no match.
                if (result.StartOffset <= position && position <= result.StartOffset + result.Length)
                {
                    return result.Data.Groups[1].Value;
                }
            }

            return null;
        }
    }
}
