/*
 * Routes a compared object pair to the changes calculator registered for its object type, which
 * records the resulting work. Equal objects only produce work for tables, file groups (unless
 * ignored) and views. Non-equal objects always go to their calculator.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    using System.Collections.Generic;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
    using ZalriLio.DalbeBex.Engine.Worker.WorkSet;

    internal class DifferenceCalculator
    {
        /// <summary>
        /// Keyed by object type; indexing with a type that has no entry throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ObjectType, IChangesCalculator> m_ChangesCalculators;
        private readonly WorkFields m_WorkFields;

        public DifferenceCalculator(Dictionary<ObjectType, IChangesCalculator> changesCalculators, WorkFields workFields)
        {
            m_ChangesCalculators = changesCalculators;
            m_WorkFields = workFields;
        }

        internal void CalculateDifferenceForEqualObject(Difference difference,
                                                               Options options,
                                                               IDatabaseObject sourceObject,
                                                               IDatabaseObject targetObject)
        {
            // && binds tighter than ||, so tables always qualify and file groups only when
            // IgnoreFileGroups is not fully enabled. mustRebuild is false because the objects
            // compare equal.
            if (difference.DatabaseObjectType == ObjectType.Table ||
                difference.DatabaseObjectType == ObjectType.FileGroup && !options.AreAllEnabled(Options.IgnoreFileGroups))
            {
                m_ChangesCalculators[difference.DatabaseObjectType].CalculateWork(sourceObject, targetObject, false);
            }

            if (difference.DatabaseObjectType == ObjectType.View)
            {
                // The as-cast yields null unless the View entry is a ViewChangesCalculator, and
                // the next call would then throw.
                ViewChangesCalculator viewChangesCalculator = m_ChangesCalculators[ObjectType.View] as ViewChangesCalculator;
                viewChangesCalculator.QueueObjectForRefresh(sourceObject as View);
            }
        }

        internal void CalculateDifferenceForNonEqualObject(IDatabaseObject objectToRename,
                                                                  Difference difference,
                                                                  bool runOnTwo,
                                                                  IDatabaseObject sourceObject,
                                                                  IDatabaseObject targetObject)
        {
            // Deploying to the second side uses MustRebuildTo2; otherwise MustRebuildTo1 is used.
            bool mustRebuild = runOnTwo ? difference.MustRebuildTo2 : difference.MustRebuildTo1;

            // The rename is recorded in the shared WorkFields only when deploying to the second
            // side and the renamed object is the difference's first-side object.
            if (runOnTwo && objectToRename != null && objectToRename == difference.ObjectIn1)
            {
                m_WorkFields.RenamedObject = objectToRename;
            }

            m_ChangesCalculators[difference.DatabaseObjectType]
                .CalculateWork(sourceObject, targetObject, mustRebuild);
        }
    }
}
