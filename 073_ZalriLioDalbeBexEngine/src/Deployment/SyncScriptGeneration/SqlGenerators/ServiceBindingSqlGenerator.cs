/*
 * Generates the create, drop and alter sections for remote service bindings. The caller hands in
 * the lists, a binding-to-target map and a message list one by one. Every method returns without
 * output for an empty list. Otherwise it prints a header and, for each binding, logs a NoWarning
 * message, emits SQL and advances progress, with one cancellation check after the loop. The alter
 * path builds one ALTER REMOTE SERVICE BINDING statement covering whichever of user name and
 * anonymous flag changed, then separately reassigns ownership if the owner differs.
 */
using System.Collections.Generic;
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class ServiceBindingSqlGenerator
    {
        private readonly ServiceBindings m_ServiceBindingsToCreate;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        private readonly ServiceBindings m_ServiceBindingsToDrop;
        private readonly ServiceBindings m_ServiceBindingsToAlter;
        /// <summary>
        /// Keyed by each binding in the alter list. BuildServiceBindingsAlter indexes it directly,
        /// so every altered binding needs an entry.
        /// </summary>
        private readonly Dictionary<ServiceBinding, ServiceBinding> m_ServiceBindingTargets;

        public ServiceBindingSqlGenerator(
            ServiceBindings serviceBindingsToCreate,
            ServiceBindings serviceBindingsToDrop,
            ServiceBindings serviceBindingsToAlter,
            ProgressTracker progressTracker,
            Canceler canceler,
            Dictionary<ServiceBinding, ServiceBinding> serviceBindingTargets,
            Messages messages)
        {
            m_ServiceBindingsToCreate = serviceBindingsToCreate;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
            m_ServiceBindingsToDrop = serviceBindingsToDrop;
            m_ServiceBindingsToAlter = serviceBindingsToAlter;
            m_ServiceBindingTargets = serviceBindingTargets;
        }

        public void BuildServiceBindingsCreate(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            if (m_ServiceBindingsToCreate.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Creating service bindings");
            foreach (var serviceBinding in m_ServiceBindingsToCreate)
            {
                m_Messages.Add(new Message("ServiceBindingsCreate", null, serviceBinding, WarningSeverity.NoWarning, "Create service binding {0}", serviceBinding.FullyQualifiedName));

                // The binding writes its own CREATE statement into the section builder.
                serviceBinding.GetSql(sqlBuilder, options);

                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildServiceBindingsDrop(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            if (m_ServiceBindingsToDrop.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Dropping service bindings");
            foreach (ServiceBinding serviceBinding in m_ServiceBindingsToDrop)
            {
                m_Messages.Add(new Message("ServiceBindingsDrop", null, serviceBinding, WarningSeverity.NoWarning, "Drop service binding {0}", serviceBinding.FullyQualifiedName));

                // The binding name is concatenated as given. ExistenceChecker.AddDropTestIfNeeded
                // may then wrap the DROP text before it becomes a data-definition batch.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(serviceBinding, "DROP REMOTE SERVICE BINDING " + serviceBinding.FullyQualifiedName, options), BatchType.DataDefinition, serviceBinding.ObjectType));

                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildServiceBindingsAlter(
            ISqlSectionBuilder sqlBuilder,
            Options options)
        {
            if (m_ServiceBindingsToAlter.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Altering service bindings");
            foreach (ServiceBinding serviceBinding in m_ServiceBindingsToAlter)
            {
                m_Messages.Add(new Message("ServiceBindingsAlter", null, serviceBinding, WarningSeverity.NoWarning, "Alter service binding {0}", serviceBinding.FullyQualifiedName));

                // The binding is compared against this target. A binding missing from the map
                // makes the indexer throw KeyNotFoundException.
                var target = m_ServiceBindingTargets[serviceBinding];
                StringBuilder alterStatement = new StringBuilder();
                // The ALTER statement is emitted only when the user name or the anonymous flag
                // differs. An owner-only change skips straight to the authorization batch below.
                if (!Utils.IdenticalStrings(target.UserName, serviceBinding.UserName, options)
                    || target.Anonymous != serviceBinding.Anonymous)
                {
                    alterStatement.Append("ALTER REMOTE SERVICE BINDING ");
                    alterStatement.Append(serviceBinding.FullyQualifiedName);
                    alterStatement.Append("\r\n");
                    // Records whether a WITH USER clause was written, so the anonymous clause
                    // joins it with a comma instead of opening its own WITH.
                    bool putComma = false;
                    if (!Utils.IdenticalStrings(target.UserName, serviceBinding.UserName, options))
                    {
                        alterStatement.Append("WITH USER = [");
                        // Closing brackets are doubled so the name stays inside the bracketed
                        // identifier, e.g. a]b becomes [a]]b].
                        alterStatement.Append(serviceBinding.UserName == null ? null : serviceBinding.UserName.Replace("]", "]]"));
                        alterStatement.Append("]\r\n");
                        putComma = true;
                    }
                    if (target.Anonymous != serviceBinding.Anonymous)
                    {
                        if (putComma)
                        {
                            // Trims the CRLF that ended the USER line so the comma lands on it:
                            // WITH USER = [u] CRLF becomes WITH USER = [u], CRLF, then ANONYMOUS =
                            // ON follows.
                            alterStatement.Length -= 2;  //remove the crlf
                            alterStatement.Append(",\r\n");
                        }
                        else
                        {
                            // When only the flag changed, this clause opens the WITH itself,
                            // giving WITH ANONYMOUS = OFF.
                            alterStatement.Append("WITH ");
                        }
                        alterStatement.Append("ANONYMOUS = ");
                        alterStatement.Append(serviceBinding.Anonymous ? "ON\r\n" : "OFF\r\n");
                    }

                    sqlBuilder.AddBatch(
                        new ArbitrarySqlStatement(alterStatement.ToString(), BatchType.DataDefinition, serviceBinding.ObjectType));
                }

                /* Only true difference aside from name and user is owner */
                if (!Utils.IdenticalStrings(target.Owner, serviceBinding.Owner, options))
                {
                    // Owner is checked apart from the ALTER above, so a binding whose user and
                    // owner both changed gets two batches, with the ALTER first.
                    sqlBuilder.AddBatch(
                        new AlterAuthorizationStatement(serviceBinding));
                }

                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
