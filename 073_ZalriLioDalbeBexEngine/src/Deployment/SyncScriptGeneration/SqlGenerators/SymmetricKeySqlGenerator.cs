/*
 * Turns the planned symmetric key changes held in a shared deployment builder into script batches
 * for the create, drop and alter sections. Each method reads its own list from the builder's
 * planned changes and returns at once if that list is empty. Otherwise it adds a print header,
 * then for each key records an information message, emits SQL, advances the progress tracker and
 * clears the rollback flag. Cancellation is checked once, after the whole list is processed.
 */
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class SymmetricKeySqlGenerator
    {
        /// <summary>
        /// Shared builder supplying planned changes, result messages, progress tracking,
        /// cancellation and the rollback flag; all three methods read and write this state.
        /// </summary>
        private readonly DeploymentScriptSectionsBuilder m_DeploymentScriptSectionsBuilder;
        public SymmetricKeySqlGenerator(DeploymentScriptSectionsBuilder deploymentScriptSectionsBuilder)
        {
            m_DeploymentScriptSectionsBuilder = deploymentScriptSectionsBuilder;
        }

        public void BuildSymmetricKeysCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // Returning here skips the print header, leaves the rollback flag untouched and skips
            // the cancellation check.
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating symmetric keys");
            foreach (SymmetricKey symmetricKey in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToCreate)
            {
                // One information message per key, so the result lists every scripted key by its
                // fully qualified name.
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SymmetricKeysCreate", null, symmetricKey, WarningSeverity.Information, "Create symmetric key {0}", symmetricKey.FullyQualifiedName));
                symmetricKey.GetSql(sqlBuilder, options);
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
                // Cleared inside the loop, so any scripted key marks the whole deployment as
                // unable to roll back on failure.
                m_DeploymentScriptSectionsBuilder.WorkFields.CanRollBackOnFailure = false;
            }
            // Checked only after every key in this section is scripted, not between keys.
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildSymmetricKeysDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping symmetric keys");
            foreach (SymmetricKey symmetricKey in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToDrop)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SymmetricKeysDrop", null, symmetricKey, WarningSeverity.Information, "Drop symmetric key {0}", symmetricKey.FullyQualifiedName));
                // The plain DROP text may be wrapped in an existence test by the checker,
                // depending on options, and is added as a data definition batch.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(
                    ExistenceChecker.AddDropTestIfNeeded(symmetricKey, "DROP SYMMETRIC KEY " + symmetricKey.FullyQualifiedName, options),
                    BatchType.DataDefinition, symmetricKey.ObjectType));
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
                m_DeploymentScriptSectionsBuilder.WorkFields.CanRollBackOnFailure = false;
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }

        public void BuildSymmetricKeysAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering symmetric keys");
            foreach (SymmetricKey symmetricKey in m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmetricKeysToAlter)
            {
                m_DeploymentScriptSectionsBuilder.WorkFields.WorkResult.Messages.Add(new Message("SymmetricKeysAlter", null, symmetricKey, WarningSeverity.Information, "Alter symmetric key {0}", symmetricKey.FullyQualifiedName));
                // Compares the target key's owner with this key's owner under the options' string
                // comparison; only an owner difference emits SQL here, so a key with a matching
                // owner yields just its message and progress step.
                if (!Utils.IdenticalStrings(m_DeploymentScriptSectionsBuilder.WorkFields.PlannedChanges.SymmetricKeys.SymmKeyTargets[symmetricKey].Owner, symmetricKey.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(symmetricKey));
                }
                m_DeploymentScriptSectionsBuilder.ProgressTracker.Increment();
                m_DeploymentScriptSectionsBuilder.WorkFields.CanRollBackOnFailure = false;
            }
            m_DeploymentScriptSectionsBuilder.Canceler.ThrowIfCancelled();
        }
    }
}
