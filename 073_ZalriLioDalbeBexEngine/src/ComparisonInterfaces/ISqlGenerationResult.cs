namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// The SQL made from a deployment plan: its script block, typed by the engine that made it.
    /// </summary>
    public interface ISqlGenerationResult
    {
        object ExecutionBlock { get; }
    }
}
