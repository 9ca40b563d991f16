/*
 * Turns one source/target route pair into planned work in the shared RoutesChanges: a drop, a
 * create, a drop and create, or an alter. Permission and extended-property differences go to the
 * injected calculators. When a route is created or rebuilt, the target side passed to them is
 * null, so all of the source's permissions and properties count as new. For an altered route they
 * are compared with the existing route instead.
 */
using System;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    internal class RouteChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly RoutesChanges m_RoutesChanges;

        public RouteChangesCalculator(PermissionChangesCalculator permissionChangesCalculator,
                                      ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
                                      RoutesChanges routesChanges)
        {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_RoutesChanges = routesChanges;
        }

        /// <summary>
        /// A null route means the route exists only in the target, and a null targetRoute means it
        /// exists only in the source. If both are null, the drop branch runs with a null route.
        /// </summary>
        public void CalculateWork(Route route, Route targetRoute, Options options,
                                         IFeatureChecker targetFeatures)
        {
            if (route == null)
            {
                m_RoutesChanges.RoutesToDrop.AddIfNotExists(targetRoute);
                return;
            }
            if (targetRoute == null)
            {
                m_RoutesChanges.RoutesToCreate.AddIfNotExists(route);
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(route, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(route.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }
            // The pairing is recorded before the rebuild test, so it exists even when the route
            // ends up dropped and recreated.
            m_RoutesChanges.RouteTargets[route] = targetRoute;
            // A rebuild becomes a drop plus create only for live targets. For a script-folder
            // target, a route that needs rebuilding falls through to the ordinary equality check
            // and is altered instead.
            if (route.RequiresRebuildFrom(targetRoute) && targetRoute.Database.DatabaseSource != DatabaseSource.ScriptFolder)
            {
                m_RoutesChanges.RoutesToDrop.AddIfNotExists(targetRoute);
                m_RoutesChanges.RoutesToCreate.AddIfNotExists(route);

                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(route, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(route.ExtendedProperties, null, options, null, targetFeatures);

                return;
            }
            // Extended properties and permissions are left out of the equality test because the
            // two calls below handle them. A route that differs only in permissions therefore gets
            // no alter.
            if (!route.Equals(targetRoute, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)))
            {
                m_RoutesChanges.RoutesToAlter.AddIfNotExists(route);
            }

            m_PermissionChangesCalculator.AlterPermissions(route, targetRoute, options);
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(route.ExtendedProperties,
                                                                          targetRoute.ExtendedProperties,
                                                                          options, targetRoute,
                                                                          targetFeatures);
        }
    }
}
