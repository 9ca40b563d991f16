/*
 * Combines two difference filterers so that a difference goes into the deployment only when both
 * of them accept it.
 */
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine.MigrationBlocks
{
    public class ConjunctionDifferenceFilterer : IDifferenceFilterer
    {
        private readonly IDifferenceFilterer m_First;
        private readonly IDifferenceFilterer m_Second;

        public ConjunctionDifferenceFilterer(IDifferenceFilterer first, IDifferenceFilterer second)
        {
            m_First = first;
            m_Second = second;
        }

        public bool ShouldIncludeInDeployment(IDatabaseObjectDifference<ITSqlObject> difference)
        {
            // The && short-circuits, so when the first filterer rejects a difference the second is
            // never asked about it.
            return m_First.ShouldIncludeInDeployment(difference) && m_Second.ShouldIncludeInDeployment(difference);
        }
    }
}
