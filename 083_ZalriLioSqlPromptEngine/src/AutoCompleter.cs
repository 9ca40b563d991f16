/*
 * Adds typing aids on top of a PromptEngineEmulator. It copies a line's indentation after Enter
 * and inserts the closing half of brackets, quotes and block comments. It also removes that half
 * when the opening one is backspaced, steps over a closing character already present and corrects
 * the casing of a just-finished word. A typed character or indented newline sets a flag in
 * processScriptChange; the next filter change runs FinishAutocompleteOnEnter with the previous
 * suggestions, then stores fresh ones. Edits go back through the emulator's
 * ApplyCompletionFragment, and _pendingPair tracks the one pair whose closing half may still be
 * removed.
 */
using System;
using System.Text;
using ZalriLio.SqlPrompt.Engine.NewEngine;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Format.Layout;
using log4net;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Engine
{
    public class AutoCompleter
    {
        private static readonly ILog _logger = LogService.GetLogger(typeof (AutoCompleter).FullName);
        private readonly PromptEngineEmulator _emulator;

        /// <summary>
        /// Each entry gives the typed text, the text it becomes, the caret offset in that text, the
        /// option enabling it and the closing character; "(" becomes "()" with the caret between.
        /// The block-comment entry's closing character is '\0', so it never takes part in stepping
        /// over a typed closer.
        /// </summary>
        private static readonly AutoCloserInfo[] autoClosers =
                new AutoCloserInfo[]
                    {
                        new AutoCloserInfo("(", "()", 1, options => options.AutoInsertClosingParenthesis, ')'),
                        new AutoCloserInfo("'", "''", 1, options => options.AutoInsertClosingSingleQuote, '\''),
                        new AutoCloserInfo("[", "[]", 1, options => options.AutoInsertClosingSquareBrace, ']'),
                        new AutoCloserInfo("\"", "\"\"", 1, options => options.AutoInsertClosingDoubleQuote, '"'),
                        new AutoCloserInfo("/*", "/**/", 2, options => options.AutoTerminateMultilineComments, '\0'),
                    };

        /// <summary>
        /// Set by a script change that looks like typing and cleared when the next filter change
        /// acts on it.
        /// </summary>
        private bool _autocompleteOnIndent = false;
        private Suggestions _suggestions;
        /// <summary>
        /// Set when a pair is inserted or an applied fragment leaves the caret inside an opening
        /// form; the next deletion or text insertion clears it.
        /// </summary>
        private AutoCloserInfoWithCursorPosition _pendingPair;
        private readonly EngineOptions _options;

        public AutoCompleter(PromptEngineEmulator emulator)
        {
            _emulator = emulator;
            _emulator.FilterChanged += filterChanged;
	        _emulator.ApplyingCompletionFragment += ApplyingCompletionFragment;
            _emulator.Prompt4Engine.ScriptChanged += scriptChanged;
            _options = _emulator.Prompt4Engine.Options;
        }

        private void filterChanged(object sender, EventArgs e)
        {
            // Runs before _suggestions is replaced, so finishing sees the suggestions from the
            // previous filter change.
            FinishAutocompletingOnEnter();

            _suggestions = _emulator.GetSuggestions;
        }

        private void scriptChanged(object sender, ScriptChangeEventArgs e)
        {
            processScriptChange(e);
        }

        private void FinishAutocompletingOnEnter()
        {
            if (_autocompleteOnIndent)
            {
                _autocompleteOnIndent = false;
                FinishAutocompleteOnEnter();
            }
        }

        private void processScriptChange(ScriptChangeEventArgs e)
        {
            // Automated edits neither set the flag, clear the pending pair nor copy indentation.
            if (e.IsAutomatedEdit)
                return;

            // Counts as typing when one character is inserted over nothing or one character;
            // TrimStart with an empty array strips leading whitespace, so "  x" counts. A CRLF
            // followed only by whitespace also counts, since GetIndentationText then returns it
            // whole.
            if (
                  // Single character insertion
                  ((e.InsertedText.Length == 1 || e.InsertedText.TrimStart(new char[] { }).Length == 1)
                    && (e.OldEndIndex == e.StartIndex || e.OldEndIndex == e.StartIndex + 1))
                  // When you enter a new line to a line with only indentation then the indentation matches the inserted characters instead of old.
                  || (e.InsertedText.StartsWith("\r\n") && e.InsertedText == GetIndentationText(e.InsertedText))
                )
            {
                _autocompleteOnIndent = true;
            }

            // if we're automatically deleting the 'other end' of a pair of autoclosed 
            if (_pendingPair != null)
            {
                // Any deletion; only a single-position backspace over the opening half, one
                // before the closing half, removes the closing half too.
                if (e.IsDeletion && e.StartIndex == e.NewEndIndex)
                {
                    // Example: "(" typed at 10 became "()", so the closing half is at 11;
                    // backspacing index 10 gives StartIndex 10, OldEndIndex 11 and 11 - 1 == 10,
                    // so the removal edit runs.
                    if (_pendingPair.ClosingTerminatorPosition != e.StartIndex && e.OldEndIndex == e.StartIndex + 1)
                    {
                        // if we're deleting the first character of a pair then automatically
                        // delete the second (so long as it's still there)... 
                        if (_pendingPair.ClosingTerminatorPosition - 1 == e.StartIndex)
                            QueueEdit(_pendingPair.GetRemovalCompletion());
                        // ... otherwise do nothing.
                    }

                    _pendingPair = null;
                }
                else if (e.StartIndex != e.NewEndIndex)
                {
                    // Any change that inserts text also ends tracking.
                    _pendingPair = null;
                }
            }

            _logger.Info(string.Format("Inserted text : {0}", e.InsertedText));

            // get the indentation of the line from the start of the line through the point at which ...
            // ... the cursor was left.
            if (e.InsertedText == "\r\n")
            {
                // Only a bare CRLF copies indentation: the line's leading whitespace up to the
                // break is inserted after it, so Enter after "    SELECT" adds four spaces.
                string indentation = GetIndentationForIndex(e.StartIndex);

                if (indentation.Length > 0)
                {
                    QueueEdit(new Replacement(e.NewEndIndex, e.NewEndIndex, indentation));
                }
            }
        }

        private string GetIndentationForIndex(int startIndex)
        {
            string currentLineText = _emulator.Prompt4Engine.ScriptProvider.GetLineTextToPosition(startIndex);

            return GetIndentationText(currentLineText);
        }

        /// <summary>
        /// Returns the leading run of whitespace up to the first other character; CR and LF count
        /// as whitespace, which the newline test in processScriptChange relies on.
        /// </summary>
        private string GetIndentationText(string currentLineText)
        {
            StringBuilder indentationBuilder = new StringBuilder();
            foreach (char ch in currentLineText)
            {
                if (!Char.IsWhiteSpace(ch))
                    break;

                indentationBuilder.Append(ch);
            }
            return indentationBuilder.ToString();
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failed edit does not escape the event
        /// handler that queued it.
        /// </summary>
        private void QueueEdit(ICandidate completion)
        {
            try
            {
                _emulator.ApplyCompletionFragment(completion, null);
		    }
            catch (Exception ex)
            {
                _logger.Error("Something went wrong in the auto completion code", ex);
            }
        }

		private void ApplyingCompletionFragment(object sender, CompletionFragmentEventArgs e)
        {
	        if (_pendingPair != null)
				return; //We have a pending pair that we are already autoclosing

	        IndexedCompletionFragment fragment = e.Fragment;
	        _pendingPair = GetMatchingPair(fragment);
        }

        /// <summary>
        /// Finds an auto-closer whose opening form surrounds the fragment's caret. Example:
        /// fragment "COUNT()" at 100 with caret 106 gives offset 6 and start 6 - (2 - 1) = 5; "()"
        /// matches, and the cursor is 105, the "(" itself. A negative caret or one at the
        /// fragment's end yields null, and if several entries match, the last in the table wins.
        /// </summary>
        private static AutoCloserInfoWithCursorPosition GetMatchingPair(IndexedCompletionFragment fragment)
        {
            AutoCloserInfoWithCursorPosition pendingPair = null;
            if (fragment.CaretPosition >= 0)
            {
                int caretPositionInText = fragment.CaretPosition - fragment.StartPosition;
                if (caretPositionInText < fragment.Fragment.Length)
                {
                    foreach (AutoCloserInfo autoCloser in autoClosers)
                    {
                        int fragmentStartIndex = caretPositionInText - (autoCloser.OpenForm.Length - autoCloser.CaretOffset);
                        if (fragmentStartIndex >= 0)
                        {
                            string substringFragmentCandidate = fragment.Fragment.Substring(fragmentStartIndex);
                            if (substringFragmentCandidate.StartsWith(autoCloser.OpenForm))
                            {
                                int cursorPosition = fragment.StartPosition + caretPositionInText - autoCloser.CaretOffset;
                                AutoCloserInfoWithCursorPosition foundAutoCloser = new AutoCloserInfoWithCursorPosition(autoCloser, cursorPosition);
                                pendingPair = foundAutoCloser;
                            }
                        }
                    }
                }
            }
            return pendingPair;
        }

        /// <summary>
        /// Acts only when the character before the caret is not a letter, digit or underscore,
        /// meaning a word has just ended. It then corrects the filter word's casing and handles
        /// each auto-closer.
        /// </summary>
        private void FinishAutocompleteOnEnter()
        {
            int index = _emulator.Index;
            IScriptProviderIndexed scriptProvider = _emulator.Prompt4Engine.ScriptProvider;

            // The token must start before the character just typed, so typing an opening quote
            // does not itself count as being inside a string.
            bool caretInComment = _suggestions != null && _suggestions.Token != null &&
                                  _suggestions.Token.Start < _emulator.Index - 1 &&
                                  Tokens.IsCommentOrString(_suggestions.Token);

            string lineTextToPosition = scriptProvider.GetLineTextToPosition(index);
            int lineLength = scriptProvider.GetLineLength(scriptProvider.PositionFromIndex(index).Line);
            // Stays '\0' at the end of the line; otherwise it becomes the character just after the
            // caret.
            char endCharacter = '\0';

            if (lineLength > lineTextToPosition.Length)
            {
                //not end of line but only one ahead
                endCharacter = scriptProvider.GetText(index, index + 1)[0];
            }

            char lastCharacter = lineTextToPosition.Length > 0 ? lineTextToPosition[lineTextToPosition.Length - 1] : '\0';
            if (!Char.IsLetterOrDigit(lastCharacter) && lastCharacter != '_')
            {
                AutoCasingBehaviour behaviour = CurrentCandidateCasingBehaviour();
                if (behaviour != AutoCasingBehaviour.Off)
                {
                    //Correct the casing
                    int end = _suggestions.FilterStartIndex + _suggestions.Filter.Length;
                    
                    // The corrected text replaces the span ending where the filter ends, and the
                    // caret stays at the current index.
                    string corrected = LayoutOptions.ApplyAutoCasingBehaviour(_suggestions.Filter, behaviour, _suggestions.Filter);
                    int start = end - corrected.Length;
                    ICandidate completion = new Replacement(start, end, corrected, _emulator.Index);
                    QueueEdit(completion);
                }

                foreach (AutoCloserInfo autoCloser in autoClosers)
                {
                    //If the auto-completed closing char is being typed
                    if (autoCloser.ClosingCharacter != '\0' && lastCharacter == autoCloser.ClosingCharacter && endCharacter == autoCloser.ClosingCharacter)
                    {
                        //Remove the closing char and insert a new one
                        ICandidate completion = new Replacement(index - 1, index, "", index);
                        // Example: with the caret before ")" in "(a)", typing ")" gives "(a))";
                        // the typed one is removed and the caret ends after the original, as if
                        // stepped over.
                        QueueEdit(completion);
                    }
                    else if (!caretInComment && lineTextToPosition.EndsWith(autoCloser.ClosedForm) && 
                              IsCharacterAutoInsertableClosingTerminator(endCharacter) && autoCloser.Options(_options) )
                    {
                        //Check rule is enabled by options

                        AutoCloserInfoWithCursorPosition autoCloserWithCursorPosition = new AutoCloserInfoWithCursorPosition(autoCloser, index - autoCloser.ClosedForm.Length);
                        // Recorded before the edit is queued, starting where the typed ClosedForm
                        // began, so a later backspace can find it.
                        _pendingPair = autoCloserWithCursorPosition;
                        QueueEdit(autoCloserWithCursorPosition);
                    }
                }
            }
	    }

        /// <summary>
        /// True at end of line, before whitespace or a comma, or before ')' or ']', whose closers
        /// differ from their opening text. Before a quote it is false, so "(" typed just before "'"
        /// is not doubled.
        /// </summary>
        private static bool IsCharacterAutoInsertableClosingTerminator(char ch)
        {
            if (ch == 0 || Char.IsWhiteSpace(ch))
                return true;

            if (ch == ',')
                return true;

            foreach (AutoCloserInfo info in autoClosers)
            {
                if (info.ClosingCharacter == ch && info.ClosedForm[info.ClosedForm.Length - 1] != ch)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Off unless suggestions exist with casing correction on. With candidates, the top one
        /// sets the behaviour only when the raw filter equals its completion text ignoring case,
        /// such as "select" against "SELECT", otherwise Off. With no candidates, a keyword token is
        /// cased as a keyword candidate built from the filter.
        /// </summary>
        private AutoCasingBehaviour CurrentCandidateCasingBehaviour()
        {
            if (_suggestions == null)
                return AutoCasingBehaviour.Off;

            if (!_suggestions.AutoCorrectCasing)
                return AutoCasingBehaviour.Off;

            if (_suggestions.CandidateList.Count > 0)
            {
                //Identify whether the filter provided is the same as the
                //the top candidate to be completed, if so use the casing rule according
                //to the options
                ICandidate candidate = _suggestions.CandidateList[0];
                string completionText = candidate.CompletionText;
                if (_suggestions.RawFilter.Equals(
                    completionText,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return _emulator.Prompt4Engine.LayoutOptions.GetCasingBehavior(candidate);
                }
            }
            else if (_suggestions.Token != null && Tokens.IsKeyword(_suggestions.Token.TokenID))
            {
                //For cases where the word is a null candidate apply the word
                //casing behaviour rule (typically for commands)
                KeywordCandidate candidate = new KeywordCandidate(_suggestions.Filter);
                return _emulator.Prompt4Engine.LayoutOptions.GetCasingBehavior(candidate);
            }
            return AutoCasingBehaviour.Off;
        }

        public SqlTokens Tokens
        {
            // Reads through _suggestions, so it needs suggestions with a grammar present.
            get { return _suggestions.Grammar.Tokens; }
        }
    }

    /// <summary>
    /// Immutable description of one pair; the constructor stores oldText as ClosedForm, newText as
    /// OpenForm and indexWithinNewText as CaretOffset.
    /// </summary>
    internal class AutoCloserInfo
    {
        private readonly string closedForm;
        private readonly string openForm;
        private readonly int caretOffset;
        private readonly Converter<EngineOptions, bool> options;
        private readonly char closingCharacter;

        public AutoCloserInfo(string oldText, string newText, int indexWithinNewText, Converter<EngineOptions, bool> optionProjection, char closingCharacter)
        {
            this.caretOffset = indexWithinNewText;
            this.options = optionProjection;
            this.closingCharacter = closingCharacter;

            this.closedForm = oldText;
            this.openForm = newText;
        }
        public char ClosingCharacter { get { return closingCharacter; } }
        public string ClosedForm { get { return closedForm; } }
        public string OpenForm { get { return openForm; } }
        public int CaretOffset { get { return caretOffset; } }
        public Converter<EngineOptions, bool> Options { get { return options; } }
    }

    /// <summary>
    /// Candidate that turns the typed ClosedForm into OpenForm; CursorPosition is where OpenForm
    /// starts and ClosingTerminatorPosition where its closing half begins, 10 and 11 for "()" typed
    /// at 10.
    /// </summary>
    class AutoCloserInfoWithCursorPosition : CandidateBase
    {
        private readonly AutoCloserInfo pair;
        private readonly int cursorPosition;
        public int CursorPosition
        {
            get { return cursorPosition; }
        }

        public int ClosingTerminatorPosition
        {
            get { return CursorPosition + pair.CaretOffset; }
        }

        public AutoCloserInfoWithCursorPosition(AutoCloserInfo pair, int startIndex)
            : base(pair.OpenForm)
        {
            this.pair = pair;
            this.cursorPosition = startIndex;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.PairedTerminator; }
        }

        /// <summary>
        /// Replaces the ClosedForm.Length characters ending at endIndex with OpenForm, caret
        /// CaretOffset into it. With endIndex 11 after "(" at 10, "()" covers 10 to 11 and the
        /// caret goes to 11; the other parameters are unused.
        /// </summary>
        public override IndexedCompletionFragment GetCompletionFragment(Metadata.Options.IEngineOptions engineOptions, ZalriLio.SqlPrompt.Format.Layout.LayoutOptions layoutOptions, IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
        {
            int fragmentStartIndex = endIndex - pair.ClosedForm.Length;
            int caretOffset = pair.CaretOffset;
            int caretPosition = caretOffset < 0 ? -1 : fragmentStartIndex + caretOffset;
            IndexedCompletionFragment completionFragment = new IndexedCompletionFragment(pair.OpenForm, fragmentStartIndex, endIndex, caretPosition);
            return completionFragment;
        }

        /// <summary>
        /// Used after the opening half is gone: for "()" at 10 it replaces 10 to 11, now the ")",
        /// with ClosedForm minus its last character, which is empty.
        /// </summary>
        public ICandidate GetRemovalCompletion()
        {
            string characterToDelete = pair.ClosedForm.Substring(0, pair.ClosedForm.Length - 1); 
            int deletionStartPosition = cursorPosition + pair.OpenForm.Length - 1;
            return new Replacement(cursorPosition, deletionStartPosition, characterToDelete);
        }
    }


    /// <summary>
    /// Plain edit candidate replacing start to end with fixed text; a caret of -1 means none,
    /// matching the CaretPosition &gt;= 0 test in GetMatchingPair.
    /// </summary>
    class Replacement : CandidateBase
    {
        private readonly int start;
        private readonly int end;
        private readonly string replacement;
        private readonly int caretPosition;

        public Replacement(int start, int end, string replacement) : this(start,end,replacement,-1)
        {
        }
        public Replacement(int start, int end, string replacement, int caretPosition) : base("DELETION")
        {
            this.start = start;
            this.caretPosition = caretPosition;
            this.end = end;
            this.replacement = replacement;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.PairedTerminator; }
        }

        public override IndexedCompletionFragment GetCompletionFragment(Metadata.Options.IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, int startIndex, int endIndex, IDatabaseCandidate defaultDatabase, string filter)
        {
            return new IndexedCompletionFragment(replacement, start, end, caretPosition);
        }
    }
}
