/*
 * Sorts one database-level extended property pair into the shared ExtendedPropertiesChanges given
 * at construction. A missing source means the target is dropped, a missing target means the source
 * is created, and both present means an alter. Objects that are not ExtendedProperty instances
 * turn into null through the as casts, so they count as missing.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class DbLevelExtendedPropertyChangesCalculator : IChangesCalculator
    {
        private readonly ExtendedPropertiesChanges m_ExtendedPropertiesChanges;

        public DbLevelExtendedPropertyChangesCalculator(ExtendedPropertiesChanges extendedPropertiesChanges)
        {
            m_ExtendedPropertiesChanges = extendedPropertiesChanges;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceExtendedProperty = sourceObject as ExtendedProperty;
            var targetExtendedProperty = targetObject as ExtendedProperty;

            if (sourceExtendedProperty == null)
            {
                QueueObjectForDrop(targetExtendedProperty);
            }
            else if (targetExtendedProperty == null)
            {
                QueueObjectForCreate(sourceExtendedProperty);
            }
            else
            {
                QueueObjectForAlter(sourceExtendedProperty, targetExtendedProperty);
            }
        }

        private void QueueObjectForDrop(ExtendedProperty targetExtendedProperty)
        {
            m_ExtendedPropertiesChanges.PropertiesToDrop.AddIfNotExists(targetExtendedProperty);
        }

        private void QueueObjectForCreate(ExtendedProperty sourceExtendedProperty)
        {
            m_ExtendedPropertiesChanges.PropertiesToCreate.AddIfNotExists(sourceExtendedProperty);
        }

        private void QueueObjectForAlter(ExtendedProperty sourceExtendedProperty, ExtendedProperty targetExtendedProperty)
        {
            m_ExtendedPropertiesChanges.PropertiesToAlter.AddIfNotExists(sourceExtendedProperty);
            // An alter is queued under the source property, and ExtPropTargets links that source
            // to the target property it changes. A second alter for the same source overwrites the
            // earlier entry in the indexer.
            m_ExtendedPropertiesChanges.ExtPropTargets[sourceExtendedProperty] = new ExtendedPropertyTarget(targetExtendedProperty, null);
        }
    }
}
