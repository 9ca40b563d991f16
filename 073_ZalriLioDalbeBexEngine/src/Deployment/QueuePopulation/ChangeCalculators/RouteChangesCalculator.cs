/*
 * Sorts each pair of source and target Service Broker routes into drop, create or alter work in
 * the shared RoutesChanges, after checking that the target supports Service Broker. For a route on
 * both sides, RequiresRebuildFrom decides whether it must be dropped and recreated; in script mode
 * an alter is used instead. Permissions and extended properties go to the sibling calculators on
 * every create and alter path.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class RouteChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly RoutesChanges m_RoutesChanges;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly Options m_Options;
		private readonly IFeatureChecker m_TargetFeatures;
		private readonly bool m_GeneratingScriptActions;
		
		public RouteChangesCalculator(Messages warnings, RoutesChanges routesChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_RoutesChanges = routesChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_Options = options;
			m_TargetFeatures = targetFeatures;
			m_GeneratingScriptActions = generatingScriptActions;
		}

		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceRoute = sourceObject as Route;
			var targetRoute = targetObject as Route;

			// As for contracts, only a warning is recorded and no changes are queued.
			if (!m_TargetFeatures.SupportsServiceBroker)
			{
				m_Warnings.Add(new Message("TargetUnsupportedRoute", "Route not supported", sourceRoute ?? targetRoute, WarningSeverity.Error, "The route {0} is not supported in the target database version.", sourceRoute?.FullyQualifiedName ?? targetRoute.FullyQualifiedName));
				return;
			}
			if (sourceRoute == null) QueueObjectForDrop(targetRoute);
			else if (targetRoute == null) QueueObjectForCreate(sourceRoute);
			else
			{
				// The target is stored for every pair present on both sides, before the rebuild or
				// alter choice, so it is recorded even when the route is rebuilt.
				m_RoutesChanges.RouteTargets[sourceRoute] = targetRoute;
				// Script mode never rebuilds; a route needing a rebuild falls through to
				// QueueObjectForAlter.
				if (sourceRoute.RequiresRebuildFrom(targetRoute) && !m_GeneratingScriptActions)
				{
					QueueObjectForDrop(targetRoute);
					QueueObjectForCreate(sourceRoute);
				}
				else QueueObjectForAlter(sourceRoute, targetRoute);
			}
		}

		private void QueueObjectForDrop(Route targetRoute)
		{
			// AddIfNotExists keeps a route from being listed twice if it is reached again.
			m_RoutesChanges.RoutesToDrop.AddIfNotExists(targetRoute);
		}

		private void QueueObjectForCreate(Route sourceRoute)
		{
			m_RoutesChanges.RoutesToCreate.AddIfNotExists(sourceRoute);
			// A new route gets its permissions applied and all source extended properties queued
			// as new.
			m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceRoute);
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRoute.ExtendedProperties, null, null);
		}

		private void QueueObjectForAlter(Route sourceRoute, Route targetRoute)
		{
			// Extended properties and permissions are excluded from the comparison because they
			// are handled by the two calls below.
			var changesNeeded = !sourceRoute.Equals(targetRoute, m_Options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions));
			if (changesNeeded)
				m_RoutesChanges.RoutesToAlter.AddIfNotExists(sourceRoute);

			// Permissions and extended properties are processed even when the route itself is
			// unchanged and not queued for alter.
			m_PermissionChangesCalculator.ProcessPermissions(sourceRoute, targetRoute);

			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRoute.ExtendedProperties, targetRoute.ExtendedProperties, targetRoute);
		}
	}
}
