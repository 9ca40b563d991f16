/*
 * Decides whether each pair of source and target Service Broker contracts should be dropped,
 * created, rebuilt or altered, and records the choice in the shared ContractsChanges lists.
 * CalculateWork first checks that the target supports Service Broker; if not, it records an error
 * message and queues nothing. A contract on both sides is compared with owners, permissions and
 * extended properties ignored, and a real difference means a rebuild unless script actions are
 * being generated, in which case it becomes an alter. A rebuild drops the target contract, creates
 * the source one, then asks the service calculator to rebuild every service that uses it.
 */
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class ContractChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly ContractsChanges m_ContractsChanges;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;

		private readonly ServiceChangesCalculator m_ServiceChangesCalculator;
		private readonly DependenciesCollector m_DependenciesCollector;

		private readonly Options m_Options;
		private readonly IFeatureChecker m_TargetFeatures;
		/// <summary>
		/// When true, real differences are queued as alters with the target kept in
		/// ContractTargets, instead of as a drop and create.
		/// </summary>
		private readonly bool m_GeneratingScriptActions;
		
		public ContractChangesCalculator(Messages warnings, ContractsChanges contractsChanges,
			PermissionChangesCalculator permissionChangesCalculator,
			ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, ServiceChangesCalculator serviceChangesCalculator, DependenciesCollector dependenciesCollector,
			Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_ContractsChanges = contractsChanges;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_ServiceChangesCalculator = serviceChangesCalculator;
			m_DependenciesCollector = dependenciesCollector;
			m_Options = options;
			m_TargetFeatures = targetFeatures;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		/// <summary>
		/// A null source means the contract exists only in the target, and a null target means it
		/// exists only in the source.
		/// </summary>
		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceContract = sourceObject as Contract;
			var targetContract = targetObject as Contract;
			if (!m_TargetFeatures.SupportsServiceBroker)
			{
				// The message points at whichever side is present, so a drop-only or create-only
				// contract is still reported.
				m_Warnings.Add(new Message("TargetUnsupportedContract", "Contract not supported", sourceContract ?? targetContract, WarningSeverity.Error, "The contract {0} is not supported in the target database version.", sourceContract?.FullyQualifiedName ?? targetContract?.FullyQualifiedName));
				return;
			}
			if (sourceContract == null) QueueObjectForDrop(targetContract);
			else if (targetContract == null) QueueObjectForCreate(sourceContract);
			else
			{
				// Owners, permissions and extended properties are left out of this comparison
				// because QueueObjectForAlter handles them separately; for example, an owner-only
				// change gives false here and leads to an alter, not a rebuild.
				var realDifferences = !sourceContract.Equals(targetContract, m_Options.Plus(Options.IgnoreOwners, Options.IgnorePermissions, Options.IgnoreExtendedProperties));
				if (realDifferences && !m_GeneratingScriptActions) QueueObjectForRebuild(sourceContract, targetContract);
				else QueueObjectForAlter(sourceContract, targetContract, realDifferences);
			}
		}

		/// <summary>
		/// AddIfNotExists lets the rebuild path and direct drops call this repeatedly without
		/// queuing the contract twice.
		/// </summary>
		internal void QueueObjectForDrop(Contract targetContract)
		{
			m_ContractsChanges.ContractsToDrop.AddIfNotExists(targetContract);
			if (!m_Options.AreAnyEnabled(Options.IncludeDependencies)) return;
			// Only with IncludeDependencies are the services bound to the contract recorded as UI
			// dependencies and dropped with it.
			foreach (var service in targetContract.Services)
			{
				m_DependenciesCollector.AddDependencyForUi(service, targetContract);
				m_ServiceChangesCalculator.QueueObjectForDrop(service);
			}
		}

		internal void QueueObjectForCreate(Contract sourceContract, Contract targetContract = null)
		{
			// The early return keeps permissions and extended properties from being queued twice
			// when a rebuild and a direct create both reach here.
			if (m_ContractsChanges.ContractsToCreate.Contains(sourceContract)) return;
			m_ContractsChanges.ContractsToCreate.Add(sourceContract);
			m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceContract);
			// Passing null for the target treats every source extended property as new.
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceContract.ExtendedProperties, null, null);
		}

		private void QueueObjectForAlter(Contract sourceContract, Contract targetContract, bool hasRealDifferences)
		{
			m_PermissionChangesCalculator.ProcessPermissions(sourceContract, targetContract);
			// An owner change alone requires an alter, and only when owners are not ignored.
			var alterNeeded = !m_Options.AreAllEnabled(Options.IgnoreOwners) &&
			                  !Utils.IdenticalStrings(sourceContract.Owner, targetContract.Owner, m_Options);
			// In script mode, real differences also become an alter, because no rebuild was queued
			// for them.
			if (alterNeeded || (m_GeneratingScriptActions & hasRealDifferences))
				m_ContractsChanges.ContractsToAlter.AddIfNotExists(sourceContract);
			if (m_GeneratingScriptActions) m_ContractsChanges.ContractTargets[sourceContract] = targetContract;
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceContract.ExtendedProperties, targetContract.ExtendedProperties, targetContract);
		}

		private void QueueObjectForRebuild(Contract sourceContract, Contract targetContract)
		{
			QueueObjectForDrop(targetContract);
			QueueObjectForCreate(sourceContract);
			FixDependenciesAfterRebuild(sourceContract, targetContract);
		}

		/// <summary>
		/// Each service in the target contract is matched by fully qualified name to the service of
		/// the same name in the source contract and queued for rebuild.
		/// </summary>
		internal void FixDependenciesAfterRebuild(Contract sourceContract, Contract targetContract)
		{
			if (targetContract == null) return;
			foreach (var ts in targetContract.Services)
			{
				m_DependenciesCollector.AddDependencyForUi(ts, targetContract);
				var ss = sourceContract.Services[ts.FullyQualifiedName];
				m_ServiceChangesCalculator.QueueObjectForRebuild(ss, ts);
			}
		}
	}
}
