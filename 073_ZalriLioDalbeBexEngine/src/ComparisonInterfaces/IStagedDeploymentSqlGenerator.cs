using System.IO;

namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// Plans a deployment between two scripts folders, then turns a plan into SQL.
    /// </summary>
    public interface IStagedDeploymentSqlGenerator
    {
        IDeploymentPlan GenerateDeploymentPlan(DirectoryInfo sourceScriptsFolder, DirectoryInfo targetScriptsFolder, IDifferenceFilterer differenceFilterer);
        ISqlGenerationResult GenerateSql(IDeploymentPlan actionSqlSections);
    }
}
