/*
 * Works out, for one pair of contracts from a source and a target database, whether the contract
 * is created, dropped, dropped and re-created, or altered, and records the result in the shared
 * contract change sets. A changed contract is rebuilt, except against a script-folder target,
 * where it is altered instead. When a contract is dropped with IncludeDependencies enabled, every
 * target service using it is linked to the contract's Difference and handed to the service
 * calculator; on a rebuild, matching source services are queued for creation again. Permissions
 * are reconciled on every path except a pure drop.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class ContractChangesCalculator
    {
        private readonly DependenciesCollector m_DependenciesCollector;
        /// <summary>
        /// Supplies the Difference objects for services and contracts when dependencies are
        /// recorded.
        /// </summary>
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ServiceChangesCalculator m_ServiceChangesCalculator;
        private readonly ContractsChanges m_ContractsChanges;
        private readonly ServicesChanges m_ServicesChanges;

        public ContractChangesCalculator(ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
                                         PermissionChangesCalculator permissionChangesCalculator,
                                         Differences differences,
                                         DependenciesCollector dependenciesCollector,
                                         ServiceChangesCalculator serviceChangesCalculator,
                                         ContractsChanges contractsChanges,
                                         ServicesChanges servicesChanges)
        {
            m_ContractsChanges = contractsChanges;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ServiceChangesCalculator = serviceChangesCalculator;
            m_ServicesChanges = servicesChanges;
        }

        /// <summary>
        /// Calculates the work that needs to be performed to perform the specified action for
        /// contracts between the source and a target database.
        /// </summary>
        /// <param name="contract">The item in the source database (null if this item should be dropped).</param>
        /// <param name="targetContract">The item in the target database (null if this item should be added).</param>
        /// <param name="options">The options being used in the compare.</param>
        /// <param name="targetFeatures">Features supported by the target database</param>
        public void CalculateWork(Contract contract, Contract targetContract, Options options, IFeatureChecker targetFeatures)
        {
            // Source missing means drop; no source contract is passed, so dependent services are
            // dropped without re-creation.
            if (contract == null)
            {
                PrepareContractForDropOrRebuild(null, targetContract, options);
                return;
            }

            // Target missing means create; no comparison is needed.
            if (targetContract == null)
            {
                PrepareContractForCreate(contract, options, targetFeatures);
                return;
            }

            // Owner, permission and extended-property differences are left out here because they
            // are handled separately; only a difference in the contract's definition counts as a
            // change.
            bool hasChanged = !contract.Equals(targetContract,
                                options.Plus(Options.IgnoreOwners, Options.IgnorePermissions)
                                       .Plus(Options.IgnoreExtendedProperties));
            Contracts contractsToAlter = m_ContractsChanges.ContractsToAlter;

            // Script-folder targets are never dropped and re-created: a change goes on the alter
            // list with its target recorded, and hasChanged is cleared so the owner and
            // extended-property checks below still run.
            if (targetContract.Database.DatabaseSource == DatabaseSource.ScriptFolder)
            {
                m_ContractsChanges.ContractTargets[contract] = targetContract;

                if (hasChanged)
                {
                    contractsToAlter.AddIfNotExists(contract);
                }
                hasChanged = false;
            }

            if (hasChanged)
            {
                PrepareContractForDropOrRebuild(contract, targetContract, options);

                PrepareContractForCreate(contract, options, targetFeatures);
            }
            else
            {
                // An owner difference alone leads to an alter, not a rebuild, and is checked only
                // when IgnoreOwners is off.
                if (!options.AreAllEnabled(Options.IgnoreOwners))
                {
                    if (!Utils.IdenticalStrings(contract.Owner, targetContract.Owner, options))
                    {
                        contractsToAlter.AddIfNotExists(contract);
                    }
                }
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(contract.ExtendedProperties,
                                                                              targetContract.ExtendedProperties, options,
                                                                              targetContract,
                                                                              targetContract.Database.GetSupportedFeatures()
                    );
            }

            // Permissions are reconciled in both the rebuild and the alter branch.
            m_PermissionChangesCalculator.AlterPermissions(contract, targetContract, options);
        }

        /// <summary>
        /// Prepares the contract for create.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="options">The options.</param>
        /// <param name="targetFeatures">Features supported by the target database</param>
        public void PrepareContractForCreate(Contract contract, Options options, IFeatureChecker targetFeatures)
        {
            // The guard prevents permissions and extended properties being queued twice for one
            // contract.
            Contracts contractsToCreate = m_ContractsChanges.ContractsToCreate;
            if (contractsToCreate.Contains(contract))
            {
                return;
            }

            contractsToCreate.Add(contract);

            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(contract, options);
            // Comparing against null queues every extended property as new for the created
            // contract.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(contract.ExtendedProperties, null, options, null, targetFeatures);
        }

        /// <summary>
        /// Prepares the contract for drop or rebuild.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="targetContract">The target contract.</param>
        /// <param name="options">The options.</param>
        public void PrepareContractForDropOrRebuild(Contract contract, Contract targetContract, Options options)
        {
            // The target contract is always queued for drop, even when dependencies are excluded.
            m_ContractsChanges.ContractsToDrop.AddIfNotExists(targetContract);

            if (!options.AreAnyEnabled(Options.IncludeDependencies))
            {
                return;
            }

            // detect whether any services are different
            if (contract == null)
            {
                foreach (var service in targetContract.Services)
                {
                    var difference = m_Differences.GetDifferenceFromObject(service);
                    m_DependenciesCollector.AddDependency(difference, m_Differences.GetDifferenceFromObject(targetContract),
                                                          false);
                    m_ServiceChangesCalculator.PrepareServiceForDropOrRebuild(null, service, options);
                }
            }
            else
            {
                foreach (var service in targetContract.Services)
                {
                    var difference = m_Differences.GetDifferenceFromObject(service);
                    m_DependenciesCollector.AddDependency(difference, m_Differences.GetDifferenceFromObject(targetContract),
                                                          false);
                    // Each target service is matched to a source service of the same name under
                    // the compare options; a match is queued for creation with its permissions,
                    // while an unmatched service is only dropped.
                    var sourceService = contract.Services.FirstOrDefault(s => Utils.IdenticalStrings(s.FullyQualifiedName, service.FullyQualifiedName, options));
                    m_ServiceChangesCalculator.PrepareServiceForDropOrRebuild(sourceService, service, options);

                    if( sourceService != null )
                    {
                        m_ServicesChanges.ServicesToCreate.AddIfNotExists(sourceService);
                        m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceService, options);
                    }
                }
            }
        }


    }
}
