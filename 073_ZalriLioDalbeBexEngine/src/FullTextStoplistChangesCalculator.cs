/*
 * Turns one source/target full-text stoplist pair into planned work in the shared
 * StoplistsChanges: a stoplist missing from the source is dropped, one missing from the target is
 * created, and a pair found on both sides is altered.
 */
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    public class FullTextStoplistChangesCalculator
    {
        private readonly StoplistsChanges m_StoplistsChanges;

        public FullTextStoplistChangesCalculator(StoplistsChanges stoplistsChanges)
        {
            m_StoplistsChanges = stoplistsChanges;
        }

        public void CalculateWork(FullTextStoplist stoplist, FullTextStoplist targetStoplist)
        {
            // A null source means the stoplist exists only in the target, and a null target means
            // it exists only in the source. A pair is always altered, with no equality check, and
            // it is recorded in StoplistTargets so the alter can find its target.
            if (stoplist == null)
            {
                m_StoplistsChanges.StoplistsToDrop.Add(targetStoplist);
                return;
            }
            if (targetStoplist == null)
            {
                m_StoplistsChanges.StoplistsToCreate.Add(stoplist);
                return;
            }

            m_StoplistsChanges.StoplistTargets[stoplist] = targetStoplist;
            m_StoplistsChanges.StoplistsToAlter.Add(stoplist);
        }
    }
}
