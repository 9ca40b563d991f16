using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Writes the create, drop and alter script sections for service broker routes, logging one
    /// message and one progress step per route in each list.
    /// </summary>
    internal class RouteSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public RouteSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildCreates(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var routes = m_WorkFields.PlannedChanges.Routes;
            if (routes.RoutesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating routes");

            foreach (var route in routes.RoutesToCreate)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("RouteCreate", null, route, WarningSeverity.Info, "Create route {0}", route.FullyQualifiedName));
                route.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildDrops(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var routes = m_WorkFields.PlannedChanges.Routes;
            if (routes.RoutesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping routes");

            foreach (var route in routes.RoutesToDrop)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("RouteDrop", null, route, WarningSeverity.Info, "Drop route {0}", route.FullyQualifiedName));
                AddDrop(sqlBuilder, route, options);
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// A route whose change ALTER ROUTE cannot make is dropped and created again; any other
        /// is altered to the source's settings.
        /// </summary>
        public void BuildAlters(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var routes = m_WorkFields.PlannedChanges.Routes;
            if (routes.RoutesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering routes");

            foreach (var route in routes.RoutesToAlter)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("RouteAlter", null, route, WarningSeverity.Info, "Alter route {0}", route.FullyQualifiedName));

                Route target;
                if (routes.RouteTargets.TryGetValue(route, out target) && route.RequiresRebuildFrom(target))
                {
                    AddDrop(sqlBuilder, target, options);
                    route.GetSql(sqlBuilder, options);
                }
                else
                {
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddAlterTestIfNeeded(route, GetAlterSql(route), options), BatchType.DataDefinition, route.ObjectType, options));
                    sqlBuilder.AddErrorHandling(options);
                }
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }

        private static void AddDrop(ISqlSectionBuilder sqlBuilder, Route route, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(route, "DROP ROUTE " + route.FullyQualifiedName, options), BatchType.DataDefinition, route.ObjectType, options));
            sqlBuilder.AddErrorHandling(options);
        }

        private static string GetAlterSql(Route route)
        {
            var with = new List<string>();
            if (route.RemoteServiceName != null)
                with.Add("SERVICE_NAME = N'" + route.RemoteServiceName.Replace("'", "''") + "'");
            if (route.BrokerInstance != null)
                with.Add("BROKER_INSTANCE = N'" + route.BrokerInstance.Replace("'", "''") + "'");
            if (route.HasLifeTime)
                with.Add("LIFETIME = " + route.Lifetime);
            with.Add("ADDRESS = N'" + (route.Address ?? string.Empty).Replace("'", "''") + "'");
            if (route.MirrorAddress != null)
                with.Add("MIRROR_ADDRESS = N'" + route.MirrorAddress.Replace("'", "''") + "'");
            return "ALTER ROUTE " + route.FullyQualifiedName + "\r\nWITH " + string.Join(",\r\n", with.ToArray());
        }
    }
}
