using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation
{
    /// <summary>
    /// The local repositories made for trying source control out (written from the callers: the
    /// link dialog's evaluation panel lists, finds and creates them).
    /// </summary>
    public interface IEvaluationRepositoryProvider
    {
        EvaluationRepositoriesStatus GetEvaluationRepositoriesStatus();

        /// <summary>Null where none could be made.</summary>
        IEvaluationRepository CreateNewEvaluationRepository(IRepositoryCreator repositoryCreator, string name);

        /// <summary>Null where there is none of that name.</summary>
        IEvaluationRepository FindEvaluationRepositoryByName(string name);
    }

    public interface IEvaluationRepository
    {
        string Name { get; }

        ISrcCLocations Locations { get; }
    }

    public sealed class EvaluationRepositoriesStatus
    {
        public EvaluationRepositoriesStatus(IEnumerable<IEvaluationRepository> existingRepositories)
        {
            ExistingRepositories = existingRepositories;
        }

        public IEnumerable<IEvaluationRepository> ExistingRepositories { get; }
    }
}
