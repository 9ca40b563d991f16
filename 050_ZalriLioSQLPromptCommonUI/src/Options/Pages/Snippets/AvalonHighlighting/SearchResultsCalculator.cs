/*
 * Keeps the user-defined placeholder matches of an AvalonEdit document. The collection is rebuilt
 * in full on each RecalculateResults call and read by the renderer and by position lookups. Regex
 * matches pass through BuiltInPlaceholderReplacer, so names it recognises as built-in never enter
 * the collection.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit.Document;
using ZalriLio.Honeycomb.Wpf.Editors.TSQL;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Engine.Snippets;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting
{
    class SearchResultsCalculator
    {
        private readonly TextSegmentCollection<SearchResult> _currentResults = new TextSegmentCollection<SearchResult>();

        public TextSegmentCollection<SearchResult> Results => _currentResults;

        public void RecalculateResults(TextDocument document)
        {
            // Clearing first drops matches from earlier text, so the collection holds only this
            // document's current matches.
            _currentResults.Clear();

            // The whole document is searched, and only results of type SearchResult are kept.
            var matchedSegments =
                new RegexSearchStrategy(
                        new Regex(SnippetPlaceholdersContainerFactory.UserDefinedSnippetPlaceholderRegex,
                            RegexOptions.IgnoreCase | RegexOptions.Multiline), false)
                    .FindAll(document, 0, document.TextLength)
                    .OfType<SearchResult>()
                    .ToList();

            var replacer = new BuiltInPlaceholderReplacer(null, new StandardDateTimeProvider());

            foreach (var result in matchedSegments)
            {
                // Group 1 is the placeholder name; matches whose name the replacer recognises as
                // built-in are dropped.
                if (!replacer.IsBuiltInPlaceholder(result.Data.Groups[1].Value))
                {
                    _currentResults.Add(result);
                }
            }
        }

        public string GetPlaceholderNameAtPosition(int position)
        {
            var placeholderResult =
                _currentResults.FirstOrDefault(result => result.StartOffset <= position && position <= result.StartOffset + result.Length);

            return placeholderResult?.Data.Groups[1].Value;
        }
    }
}
