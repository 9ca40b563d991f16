/*
 * Emits the script batches for contract changes read from a ContractsChanges object: creates,
 * drops and authorization changes, each in its own method writing into a caller-supplied section
 * builder. Each method produces no output for an empty list. Otherwise it adds a print header,
 * then for each contract logs an informational message, adds SQL and steps the progress tracker.
 * Each method tests for cancellation once, at its end.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class ContractSqlGenerator
    {
        private readonly ContractsChanges m_ContractsChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;

        public ContractSqlGenerator(ContractsChanges contractsChanges, Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_ContractsChanges = contractsChanges;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Generates the required DDL for creating new Contracts, using the IDatabaseObject.GetSql methods.
        /// </summary>
        public void BuildContractsCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // Returning before the print header keeps an empty create list from leaving any text
            // in the script.
            if (m_ContractsChanges.ContractsToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating contracts");

            foreach (Contract contract in m_ContractsChanges.ContractsToCreate)
            {
                m_Messages.Add(new Message("ContractsCreate", null, contract, WarningSeverity.Info, "Create contract {0}",
                    contract.FullyQualifiedName));
                // The contract supplies its own CREATE CONTRACT SQL through GetSql, using the same
                // builder and options.
                contract.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for dropping Contracts.
        /// </summary>
        public void BuildContractsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_ContractsChanges.ContractsToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping contracts");

            foreach (Contract contract in m_ContractsChanges.ContractsToDrop)
            {
                // One informational message per dropped contract, keyed "ContractsDrop" and naming
                // the contract by its FullyQualifiedName.
                m_Messages.Add(new Message("ContractsDrop", null, contract, WarningSeverity.Info, "Drop contract {0}",
                                             contract.FullyQualifiedName));

                // Text is DROP CONTRACT followed by the FullyQualifiedName, e.g. DROP CONTRACT
                // [MyContract]; ExistenceChecker may add an existence test around it depending on
                // the options.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(contract, "DROP CONTRACT " + contract.FullyQualifiedName, options), BatchType.DataDefinition, contract.ObjectType));
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
        /// <summary>
        /// Generates the required DDL for altering the authorization of Contracts.
        /// </summary>
        public void BuildContractsAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_ContractsChanges.ContractsToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering contracts");

            foreach (Contract contract in m_ContractsChanges.ContractsToAlter)
            {
                m_Messages.Add(new Message("ContractsAlter", null, contract, WarningSeverity.Info, "Alter contract {0}",
                                contract.FullyQualifiedName));

                // No owner comparison is made here: each contract in the alter list gets an ALTER
                // AUTHORIZATION batch built from the contract alone.
                sqlBuilder.AddBatch(new AlterAuthorizationStatement(contract));
                m_ProgressTracker.Increment();
            }

            // A cancel request is noticed only after every contract in the list has been emitted.
            m_Canceler.ThrowIfCancelled();
        }
    }
}
