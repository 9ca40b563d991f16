using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope
{
    /// <summary>
    /// Parses the script with the T-SQL parser and gives the range of the fragment the caret is in.
    /// A script with parse errors has no scope; its errors are kept for GetErrors.
    /// </summary>
    public abstract class ScriptCursorScopeProvider : IScriptCursorScopeProvider
    {
        private IScriptError[] _errors = new IScriptError[0];

        /// <summary>
        /// The fragments a scope can be, in script order.
        /// </summary>
        protected abstract IEnumerable<TSqlFragment> GetScopes(TSqlScript script);

        public bool TryGetScope(string script, int cursorIndex, out int startIndex, out int endIndex)
        {
            startIndex = endIndex = -1;
            var fragment = new TSql160Parser(true).Parse(new StringReader(script), out var parseErrors);
            _errors = parseErrors.Select(error => (IScriptError)new ScriptError(error, fragment)).ToArray();
            if (_errors.Length > 0 || !(fragment is TSqlScript tsqlScript))
                return false;

            // A caret just after the last character of a fragment still belongs to it.
            var scope = GetScopes(tsqlScript).FirstOrDefault(f => f.StartOffset <= cursorIndex && cursorIndex <= f.StartOffset + f.FragmentLength);
            if (scope == null)
                return false;

            startIndex = scope.StartOffset;
            endIndex = scope.StartOffset + scope.FragmentLength;
            return true;
        }

        public IScriptError[] GetErrors() => _errors;

        private sealed class ScriptError : IScriptError
        {
            public ScriptError(ParseError error, TSqlFragment fragment)
            {
                StartOffset = error.Offset;
                // The error covers the token it was found at; at the end of the script it is empty.
                var token = fragment?.ScriptTokenStream?.FirstOrDefault(t => t.Offset == error.Offset && t.TokenType != TSqlTokenType.EndOfFile);
                EndOffset = error.Offset + (token?.Text.Length ?? 0);
                Details = error.Message;
            }

            public int StartOffset { get; }

            public int EndOffset { get; }

            public string Details { get; }
        }
    }
}
