/*
 * Sorts a pair of schemas into drop, create or alter in the shared SchemasChanges lists. A schema
 * present only in the target is dropped with an informational message that its member objects are
 * not pulled in automatically. A schema present only in the source is created along with its
 * permissions and extended properties. One present on both sides is queued for alter only when it
 * differs beyond extended properties and permissions, while those two are processed in every case.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model;
using WarningSeverity = ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class SchemaChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SchemasChanges m_SchemasChanges;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Options m_Options;

        public SchemaChangesCalculator(Messages warnings, SchemasChanges schemasChanges, PermissionChangesCalculator permissionChangeCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options)
        {
            m_Warnings = warnings;
            m_SchemasChanges = schemasChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_Options = options;
        }

        /// <summary>
        /// A null source is tested first and means drop, so create is reached only when a source
        /// exists and the target is null.
        /// </summary>
        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject,
            bool ignored = false)
        {
            var sourceSchema = sourceObject as Schema;
            var targetSchema = targetObject as Schema;
            if (sourceSchema == null)
            {
                QueueObjectForDrop(targetSchema);
                return;
            }

            if (targetSchema == null)
            {
                QueueObjectForCreate(sourceSchema);
                return;
            }

            QueueObjectForAlter(sourceSchema, targetSchema);
        }

        private void QueueObjectForDrop(Schema targetSchema)
        {
            m_SchemasChanges.SchemasToDrop.AddIfNotExists(targetSchema);
            // The message is added on every call, whether or not AddIfNotExists actually added the
            // schema.
            m_Warnings.Add(new Message("SchemaDrop", "Schema drop", targetSchema, WarningSeverity.Information,
                "Dropping a schema is a potentially dangerous operation. Dependencies for the {0} schema are not selected automatically. If you are sure you want to drop this schema please select the objects that belong to this schema manually.",
                targetSchema.FullyQualifiedName));
        }

        private void QueueObjectForCreate(Schema sourceSchema)
        {
            m_SchemasChanges.SchemasToCreate.AddIfNotExists(sourceSchema);
            // Permissions are queued as alters following the create, and extended properties are
            // processed with null target arguments.
            m_PermissionChangeCalculator.AlterPermissionsAfterCreate(sourceSchema);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSchema.ExtendedProperties, null, null);
        }

        private void QueueObjectForAlter(Schema sourceSchema, Schema targetSchema)
        {
            // Extended properties and permissions are left out of this comparison because the two
            // calls at the end handle them regardless of isSame.
            var isSame = sourceSchema.Equals(targetSchema, m_Options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions));

            if (!isSame)
            {
                // The target is recorded keyed by the source schema before the source is queued
                // for alter.
                m_SchemasChanges.SchemaTargets[sourceSchema] = targetSchema;
                m_SchemasChanges.SchemasToAlter.AddIfNotExists(sourceSchema);
            }
            // Runs even when the schemas compare equal, since permission and extended-property
            // differences are not part of that comparison.
            m_PermissionChangeCalculator.ProcessPermissions(sourceSchema, targetSchema);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceSchema.ExtendedProperties, targetSchema.ExtendedProperties, targetSchema);
        }
    }
}
