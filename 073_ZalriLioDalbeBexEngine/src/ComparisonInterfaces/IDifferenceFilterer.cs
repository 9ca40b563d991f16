using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// Decides whether a difference takes part in a deployment.
    /// </summary>
    public interface IDifferenceFilterer
    {
        bool ShouldIncludeInDeployment(IDatabaseObjectDifference<ITSqlObject> difference);
    }
}
