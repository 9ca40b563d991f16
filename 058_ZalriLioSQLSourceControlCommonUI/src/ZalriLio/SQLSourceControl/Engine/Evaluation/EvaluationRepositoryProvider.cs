// Stands in for the evaluation repository provider: an evaluation repository is a Subversion
// repository on this computer, made and read through the Subversion library (a host: none is here).
// It lists no repositories and makes none, so the evaluation panel can't link.
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;

namespace ZalriLio.SQLSourceControl.Engine.Evaluation
{
    public sealed class EvaluationRepositoryProvider : IEvaluationRepositoryProvider
    {
        public EvaluationRepositoriesStatus GetEvaluationRepositoriesStatus() =>
            new EvaluationRepositoriesStatus(Enumerable.Empty<IEvaluationRepository>());

        public IEvaluationRepository CreateNewEvaluationRepository(IRepositoryCreator repositoryCreator, string name) => null;

        public IEvaluationRepository FindEvaluationRepositoryByName(string name) => null;
    }
}
