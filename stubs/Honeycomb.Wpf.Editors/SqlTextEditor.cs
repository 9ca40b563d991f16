// Stands in for ZalriLio.Honeycomb.Wpf.Editors (in no file): the T-SQL editor control and the
// regex search over its document, as the snippet editor and the invalid-objects script pane call them.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;

namespace ZalriLio.Honeycomb.Wpf.Editors.TSQL
{
    public class SqlTextEditor : TextEditor
    {
        /// <summary>The script shown: the document's whole text.</summary>
        public string ScriptText
        {
            get { return Document.Text; }
            set { Document.Text = value ?? string.Empty; }
        }

        /// <summary>Marks the 1-based line (the invalid-objects pane's error line): the caret goes to its start.</summary>
        public void HighlightLine(int lineNumber)
        {
            var offset = 0;
            for (var line = 1; line < lineNumber && offset >= 0; line++)
            {
                offset = Document.Text.IndexOf('\n', offset);
                offset = offset < 0 ? -1 : offset + 1;
            }
            CaretOffset = offset < 0 ? Document.TextLength : offset;
        }
    }

    /// <summary>
    /// A match in the document; Data is the regex match.
    /// </summary>
    public class SearchResult : TextSegment
    {
        public Match Data { get; set; }
    }

    public class RegexSearchStrategy
    {
        private readonly Regex _regex;
        private readonly bool _matchWholeWords;

        public RegexSearchStrategy(Regex regex, bool matchWholeWords)
        {
            _regex = regex;
            _matchWholeWords = matchWholeWords;
        }

        /// <summary>
        /// The matches within [offset, offset + length) of the document, at document offsets.
        /// </summary>
        public IEnumerable<SearchResult> FindAll(TextDocument document, int offset, int length)
        {
            return _regex.Matches(document.Text.Substring(offset, length)).Cast<Match>()
                .Where(match => !_matchWholeWords || IsWholeWord(document.Text, offset + match.Index, match.Length))
                .Select(match => new SearchResult { StartOffset = offset + match.Index, Length = match.Length, Data = match })
                .ToList();
        }

        private static bool IsWholeWord(string text, int start, int length)
        {
            var end = start + length;
            return (start == 0 || !char.IsLetterOrDigit(text[start - 1])) && (end == text.Length || !char.IsLetterOrDigit(text[end]));
        }
    }
}
