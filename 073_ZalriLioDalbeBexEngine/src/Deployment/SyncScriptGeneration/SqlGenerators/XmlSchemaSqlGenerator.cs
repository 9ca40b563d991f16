using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Writes the drop and create script sections for XML schema collections. A changed
    /// collection is dropped (as the target has it) and created again from the source.
    /// </summary>
    internal class XmlSchemaSqlGenerator
    {
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;

        public XmlSchemaSqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        private WorkFields WorkFields
        {
            get { return m_DeploymentScriptSectionsBuilder.WorkFields; }
        }

        public void BuildXmlSchemaCollectionsDrop(ISqlSectionBuilder sqlBuilder, Options options, IDatabase targetDatabase)
        {
            var changes = WorkFields.PlannedChanges.XmlSchemaCollections;
            if (changes.XmlSchemaCollectionsToDrop.Count == 0 && changes.XmlSchemaCollectionsToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping XML schema collections");

            foreach (var collection in changes.XmlSchemaCollectionsToDrop)
            {
                WorkFields.WorkResult.Messages.Add(new Message("XmlSchemaCollectionDrop", null, collection, WarningSeverity.Info, "Drop XML schema collection {0}", collection.FullyQualifiedName));
                AddDrop(sqlBuilder, collection, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            foreach (var collection in changes.XmlSchemaCollectionsToAlter)
            {
                XmlSchemaCollection target;
                if (changes.XmlSchemaTargets.TryGetValue(collection, out target))
                {
                    AddDrop(sqlBuilder, target, options);
                }
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildXmlSchemaCollectionsCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var changes = WorkFields.PlannedChanges.XmlSchemaCollections;
            if (changes.XmlSchemaCollectionsToCreate.Count == 0 && changes.XmlSchemaCollectionsToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating XML schema collections");

            foreach (var collection in changes.XmlSchemaCollectionsToCreate)
            {
                WorkFields.WorkResult.Messages.Add(new Message("XmlSchemaCollectionCreate", null, collection, WarningSeverity.Info, "Create XML schema collection {0}", collection.FullyQualifiedName));
                collection.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            foreach (var collection in changes.XmlSchemaCollectionsToAlter)
            {
                WorkFields.WorkResult.Messages.Add(new Message("XmlSchemaCollectionAlter", null, collection, WarningSeverity.Info, "Alter XML schema collection {0}", collection.FullyQualifiedName));
                collection.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
            }

            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        private static void AddDrop(ISqlSectionBuilder sqlBuilder, XmlSchemaCollection collection, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(collection, "DROP XML SCHEMA COLLECTION " + collection.FullyQualifiedName, options), BatchType.DataDefinition, collection.ObjectType, options));
            sqlBuilder.AddErrorHandling(options);
        }
    }
}
