/*
 * Writes the create, alter and drop sections for schemas. The planned lists, the target map, the
 * message list, the progress tracker and the canceler are all read through the
 * DeploymentScriptSectionsBuilder it is given. Each method skips an empty list entirely. Otherwise
 * it prints a header and, for each schema, records a NoWarning message, appends SQL and advances
 * progress, checking cancellation once after the loop. Unlike the asymmetric key and user
 * generators, nothing here changes CanRollBackOnFailure.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class SchemaSqlGenerator
    {
        /// <summary>
        /// Nothing is cached in fields: each Build call reads the planned schema lists through this
        /// builder when it runs.
        /// </summary>
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public SchemaSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        public void BuildSchemasCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToCreate.Count == 0)
            {
                return;
            }

            // string.Format with no arguments returns the text unchanged; it only serves as the
            // section's print header.
            sqlBuilder.AddPrintStatement(options, string.Format("Creating schemas"));

            foreach (var schema in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToCreate)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SchemaCreate", null, schema, WarningSeverity.NoWarning, "Create schema {0}", schema.FullyQualifiedName));

                // The schema writes its own CREATE SQL into the section builder.
                schema.GetSql(sqlBuilder, options);

                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildSchemasAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToAlter.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options, string.Format("Altering schemas"));

            foreach (var schema in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToAlter)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SchemaAlter", null, schema, WarningSeverity.NoWarning, "Alter schema {0}", schema.FullyQualifiedName));
                // SchemaTargets needs an entry for every schema being altered, or the indexer
                // throws. Owner is the only property compared, so a schema with equal owners
                // produces a message and a progress step but no batch.
                if (
                    !Utils.IdenticalStrings(m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemaTargets[schema].Owner, schema.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(schema));
                }
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildSchemasDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToDrop.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options, string.Format("Dropping schemas"));

            foreach (var schema in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.Schemas.SchemasToDrop)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SchemaDrop", null, schema, WarningSeverity.NoWarning, "Dropping schema {0}", schema.FullyQualifiedName));

                // The name is put through Utils.EncloseInSquareBrackets before ExistenceChecker
                // adds any existence test to the DROP text.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(schema, "DROP SCHEMA " + Utils.EncloseInSquareBrackets(schema.FullyQualifiedName), options), BatchType.DataDefinition, schema.ObjectType));

                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
    }
}
