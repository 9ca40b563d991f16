/*
 * Holds five long indexes into an execution block that bound its deployment sections. The setters
 * are internal, so only this assembly can change them.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    internal struct ExecutionBlockIndexes
    {
        public long StartOfTopNonTransactionalStatements { get; internal set; }

        public long StartOfTransactionalStatements { get; internal set; }

        public long EndOfTransactionalStatements { get; internal set; }

        public long EndOfDeploymentBeforeErrorHandling { get; internal set; }

        public long StaticDataInsertPosition { get; internal set; }
    }
}
