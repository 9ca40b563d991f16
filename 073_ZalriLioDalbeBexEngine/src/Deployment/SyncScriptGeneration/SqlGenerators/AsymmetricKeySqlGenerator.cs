/*
 * Emits the create, drop and alter sections of a deployment script for asymmetric keys, using the
 * three planned lists and a key-to-target map taken from an AsymmetricKeysChanges object at
 * construction. Each Build method works on its own. For an empty list it writes nothing; otherwise
 * it adds a print header, then for each key logs a NoWarning message, appends SQL to the caller's
 * section builder, advances progress and clears the shared WorkFields rollback flag. Cancellation
 * is checked once, after the whole list is scripted.
 */
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class AsymmetricKeySqlGenerator
    {
        private readonly AsymmetricKeys m_AsymmetricKeysToCreate;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        private readonly AsymmetricKeys m_AsymmetricKeysToDrop;
        private readonly AsymmetricKeys m_AsymmetricKeysToAlter;
        /// <summary>
        /// Maps each key in the alter list to its counterpart in the target.
        /// BuildAsymmetricKeysAlter indexes it directly, so an altered key with no entry makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<AsymmetricKey, AsymmetricKey> m_AsymmKeyTargets;
        private readonly WorkFields m_WorkFields;

        public AsymmetricKeySqlGenerator(
                    AsymmetricKeysChanges asymmetricKeysChanges,
                    WorkFields workFields,
                    ProgressTracker progressTracker,
                    Canceler canceler)
        {
            m_WorkFields = workFields;
            m_AsymmetricKeysToCreate = asymmetricKeysChanges.AsymmetricKeysToCreate;
            // Messages are taken from the shared work result, so entries added here land in
            // WorkFields.WorkResult.
            m_Messages = m_WorkFields.WorkResult.Messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
            m_AsymmetricKeysToDrop = asymmetricKeysChanges.AsymmetricKeysToDrop;
            m_AsymmetricKeysToAlter = asymmetricKeysChanges.AsymmetricKeysToAlter;
            m_AsymmKeyTargets = asymmetricKeysChanges.AsymmKeyTargets;
        }

        public void BuildAsymmetricKeysCreate(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            // An empty list produces no output, not even the print header.
            if (m_AsymmetricKeysToCreate.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Creating asymmetric keys");
            foreach (AsymmetricKey asymmetricKey in m_AsymmetricKeysToCreate)
            {
                m_Messages.Add(new Message("AsymmetricKeysCreate", null, asymmetricKey, WarningSeverity.NoWarning, "Create asymmetric key {0}", asymmetricKey.FullyQualifiedName));

                // The key writes its own CREATE SQL into the section builder.
                asymmetricKey.GetSql(sqlBuilder, options);

                m_ProgressTracker.Increment();
                // This runs inside the loop, so one scripted key is enough to clear the shared
                // flag; nothing in this class sets it back to true.
                m_WorkFields.CanRollBackOnFailure = false;
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildAsymmetricKeysDrop(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            if (m_AsymmetricKeysToDrop.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Dropping asymmetric keys");
            foreach (AsymmetricKey asymmetricKey in m_AsymmetricKeysToDrop)
            {
                m_Messages.Add(new Message("AsymmetricKeysDrop", null, asymmetricKey, WarningSeverity.NoWarning, "Drop asymmetric key {0}", asymmetricKey.FullyQualifiedName));

                // The DROP text goes through ExistenceChecker.AddDropTestIfNeeded with the options
                // before being wrapped as a data-definition batch tagged with the key's object
                // type.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(asymmetricKey, "DROP ASYMMETRIC KEY " + asymmetricKey.FullyQualifiedName, options), BatchType.DataDefinition, asymmetricKey.ObjectType));

                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildAsymmetricKeysAlter(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            if (m_AsymmetricKeysToAlter.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Altering asymmetric keys");
            foreach (AsymmetricKey asymmetricKey in m_AsymmetricKeysToAlter)
            {
                m_Messages.Add(new Message("AsymmetricKeysAlter", null, asymmetricKey, WarningSeverity.NoWarning, "Alter asymmetric key {0}", asymmetricKey.FullyQualifiedName));

                /* Only true difference with ASYMMETRIC KEY is owner */
                if (!Utils.IdenticalStrings(m_AsymmKeyTargets[asymmetricKey].Owner, asymmetricKey.Owner, options))
                {
                    // Owner is compared with Utils.IdenticalStrings under the given options. A key
                    // whose owners match still gets its message and progress step, but no SQL.
                    sqlBuilder.AddBatch(
                        new AlterAuthorizationStatement(asymmetricKey));
                }

                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
