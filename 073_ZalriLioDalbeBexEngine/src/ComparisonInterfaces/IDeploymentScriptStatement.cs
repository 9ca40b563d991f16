namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// One statement of a deployment script, as callers outside the engine see it.
    /// </summary>
    public interface IDeploymentScriptStatement
    {
    }
}
