/*
 * Classifies one schema as created, altered or dropped by comparing its source and target
 * versions. Permissions and extended properties are handed to their own calculators, while the
 * schema itself goes into the shared SchemasChanges lists. Dropping a schema also adds a warning,
 * because the objects it contains are not selected with it.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class SchemaChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly SchemasChanges m_SchemasChanges;

        public SchemaChangesCalculator(Messages warnings, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangeCalculator, SchemasChanges schemasChanges)
        {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_SchemasChanges = schemasChanges;
            m_Warnings = warnings;
        }
        public void CalculateWork(Schema schema, Schema targetSchema, Options options, IFeatureChecker targetFeatures)
        {
            if (schema != null) 
            {
                if (targetSchema == null) 
                {
                    // A new schema gets its permissions and extended properties applied after it
                    // is created.
                    m_SchemasChanges.SchemasToCreate.AddIfNotExists(schema);
                    m_PermissionChangeCalculator.AlterPermissionsAfterCreate(schema, options);
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(schema.ExtendedProperties, null, options, null, targetFeatures);
                } 
                else
                {
                    // The definition is compared with permissions and extended properties ignored,
                    // since those are handled separately below. Any difference records which
                    // target the schema alters.
                    if (!schema.Equals(targetSchema, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions))) 
                    {
                        m_SchemasChanges.SchemaTargets[schema] = targetSchema;
                        m_SchemasChanges.SchemasToAlter.AddIfNotExists(schema);
                    }

                    m_PermissionChangeCalculator.AlterPermissions(schema, targetSchema, options);
                    // Extended property support is read here from the target schema's own
                    // database, not from targetFeatures.
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(schema.ExtendedProperties, targetSchema.ExtendedProperties, options, targetSchema, targetSchema.Database.GetSupportedFeatures());
                }
            } 
            else 
            {
                // Only the target exists, so it is dropped; targetSchema must not be null on this
                // path.
                m_SchemasChanges.SchemasToDrop.AddIfNotExists(targetSchema);
                m_Warnings.Add(new Message("SchemaDrop", targetSchema, WarningSeverity.Warning,
                                           "Dropping a schema is a potentially dangerous operation. Dependencies for the {0} schema are not selected automatically. If you are sure you want to drop this schema please select the objects that belong to this schema manually.",
                                           targetSchema.FullyQualifiedName));
            }
        }
    }
}
