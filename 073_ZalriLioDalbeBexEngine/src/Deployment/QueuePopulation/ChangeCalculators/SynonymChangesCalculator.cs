/*
 * Sorts a pair of synonyms into drop, create, rebuild or sub-object alter in the shared
 * SynonymsChanges lists. Any difference beyond permissions, extended properties and schema object
 * authorization makes the synonym be dropped and created again; otherwise only those three kinds
 * of sub-object are processed against the target. Both the create path and the sub-object path
 * check whether the target version accepts the synonym's referenced name and add an error if it
 * does not.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using WarningSeverity = ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class SynonymChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SynonymsChanges m_SynonymsChanges;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;

        public SynonymChangesCalculator(Messages warnings, SynonymsChanges synonymsChanges, PermissionChangesCalculator permissionChangeCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, 
            Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_SynonymsChanges = synonymsChanges;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject,
            bool ignored = false)
        {
            var sourceSynonym = sourceObject as Synonym;
            var targetSynonym = targetObject as Synonym;
            // A null source is tested first and means drop; create is reached only when a source
            // exists and the target is null.
            if (sourceSynonym == null)
            {
                QueueObjectForDrop(targetSynonym);
                return;
            }

            if (targetSynonym == null)
            {
                QueueObjectForCreate(sourceSynonym);
                return;
            }

            if (MustRebuild(sourceSynonym, targetSynonym))
            {
                QueueObjectForRebuild(sourceSynonym, targetSynonym);
                return;
            }

            QueueSubObjectsForAlter(sourceSynonym, targetSynonym);
        }

        /// <summary>
        /// There is no in-place alter for a synonym's own definition; any difference the comparison
        /// sees outside the three ignored kinds returns true and leads to drop plus create.
        /// </summary>
        private bool MustRebuild(Synonym sourceSynonym, Synonym targetSynonym)
        {
            return !sourceSynonym.Equals(targetSynonym, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization));
        }

        private void QueueObjectForDrop(Synonym targetSynonym)
        {
            // Dropping only adds the list entry; no messages or sub-object changes are produced
            // for it.
            m_SynonymsChanges.SynonymsToDrop.AddIfNotExists(targetSynonym);
        }

        private void QueueObjectForCreate(Synonym sourceSynonym)
        {
            m_SynonymsChanges.SynonymsToCreate.AddIfNotExists(sourceSynonym);
            // Permissions are queued as alters following the create; extended properties and
            // authorization are processed with no target side.
            m_PermissionChangeCalculator.AlterPermissionsAfterCreate(sourceSynonym, m_Options);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSynonym.ExtendedProperties, null, null);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceSynonym, null);
            AddMultipartNameWarning(sourceSynonym);
        }

        /// <summary>
        /// FunctionTargets-style mapping: the target is recorded keyed by the source, then the drop
        /// and the create each add their entry at most once.
        /// </summary>
        private void QueueObjectForRebuild(Synonym sourceSynonym, Synonym targetSynonym)
        {
            m_SynonymsChanges.SynonymTargets[sourceSynonym] = targetSynonym;
            QueueObjectForDrop(targetSynonym);
            QueueObjectForCreate(sourceSynonym);
        }

        /// <summary>
        /// The synonym itself compares equal, so only extended properties, authorization and
        /// permissions are compared against the target, and the referenced name is still checked.
        /// </summary>
        private void QueueSubObjectsForAlter(Synonym sourceSynonym, Synonym targetSynonym)
        {
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSynonym.ExtendedProperties, targetSynonym.ExtendedProperties, targetSynonym);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceSynonym, targetSynonym);
            AddMultipartNameWarning(sourceSynonym);
            m_PermissionChangeCalculator.ProcessPermissions(sourceSynonym, targetSynonym, m_Options);
        }

        /// <summary>
        /// Runs only when the target lacks multipart name support. The count is the number of '['
        /// characters in the referenced name, taken as its length minus its length with them
        /// removed. "[db].[dbo].[t]" gives 3 and raises the error, "[dbo].[t]" gives 2 and does
        /// not, and "db.dbo.t" gives 0 because unbracketed parts are not counted.
        /// </summary>
        private void AddMultipartNameWarning(Synonym sourceSynonym)
        {
            if (!m_TargetFeatures.SupportsMultipartNamesInSynonyms)
            {
                var quoteCount = sourceSynonym.ReferencedName?.Length - sourceSynonym.ReferencedName.Replace("[", "").Length;
                int expectedDotCount = 2;
                if (quoteCount > expectedDotCount)
                {
                    m_Warnings.Add(new Message("TargetUnsupportedMultiPartName", "Multi-part names not supported", sourceSynonym, WarningSeverity.Error, "The synonym {0} references a 3 or 4 part name which is not supported in the target database version.", sourceSynonym.FullyQualifiedName));
                }
            }
        }
    }
}
