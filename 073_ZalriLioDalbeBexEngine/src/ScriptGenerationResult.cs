/*
 * Result of a script-folder synchronization run: it takes a snapshot of the work result's messages
 * for the base result and carries the synchronization actions that were produced.
 */
using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    public class ScriptGenerationResult : DeploymentResult
    {
        internal ScriptGenerationResult(WorkResult workResult, ReadFromFolder.ScriptSynchronizationActions scriptSynchronizationActions, bool canRollBackOnFailure)
            : base(workResult.GetAllMessagesSnapshot(), canRollBackOnFailure)
        {
            ScriptSynchronizationActions = scriptSynchronizationActions;
        }

        public ReadFromFolder.ScriptSynchronizationActions ScriptSynchronizationActions { get; set; }
    }
}
