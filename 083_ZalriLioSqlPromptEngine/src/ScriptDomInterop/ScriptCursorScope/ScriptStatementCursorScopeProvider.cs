using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope
{
    /// <summary>
    /// The scope is the outermost statement the caret is in, so a caret inside a BEGIN...END block
    /// or an IF gives the whole block.
    /// </summary>
    public class ScriptStatementCursorScopeProvider : ScriptCursorScopeProvider
    {
        protected override IEnumerable<TSqlFragment> GetScopes(TSqlScript script) => script.Batches.SelectMany(batch => batch.Statements);
    }
}
