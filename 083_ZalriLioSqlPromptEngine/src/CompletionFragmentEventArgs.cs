/*
 * Event data holding the IndexedCompletionFragment it was created with and exposing it read-only
 * through Fragment. AutoCompleter's ApplyingCompletionFragment handler reads that fragment to
 * decide whether to track an auto-closed pair.
 */
using System;

using log4net;

using ZalriLio.Shared.SQL;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.SqlPrompt.Cache;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Format.Layout;

namespace ZalriLio.SqlPrompt.Engine
{
    public class CompletionFragmentEventArgs : EventArgs
    {
        private readonly IndexedCompletionFragment _completionFragment;
        public CompletionFragmentEventArgs(IndexedCompletionFragment fragment)
        {
            _completionFragment = fragment;
        }

        public IndexedCompletionFragment Fragment
        {
            get { return _completionFragment; }
        }
    }
}
