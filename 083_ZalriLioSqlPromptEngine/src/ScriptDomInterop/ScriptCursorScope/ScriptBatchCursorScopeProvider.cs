using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope
{
    /// <summary>
    /// The scope is the batch (between GO separators) the caret is in.
    /// </summary>
    public class ScriptBatchCursorScopeProvider : ScriptCursorScopeProvider
    {
        protected override IEnumerable<TSqlFragment> GetScopes(TSqlScript script) => script.Batches;
    }
}
