/*
 * Gives a logon trigger's action a place in the text: when any action in a trigger body is LOGON,
 * the first action in the list takes its token position from the first LOGON identifier among the
 * body's tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class TriggerStatementBodyFixUp : IFragmentFixUp<TriggerStatementBody>
    {
        public void FixUp(TriggerStatementBody fragment)
        {
            if (IsLogonTrigger(fragment.TriggerActions))
            {
                var logonToken = fragment.GetTokens().FirstIdentifierToken("LOGON");
                fragment.TriggerActions.First().PopulateTokenInformationFromToken(logonToken);
            }
        }

        private static bool IsLogonTrigger(IEnumerable<TriggerAction> triggerActions)
        {
            return triggerActions.Any(action => action.TriggerActionType == TriggerActionType.LogOn);
        }
    }
}
