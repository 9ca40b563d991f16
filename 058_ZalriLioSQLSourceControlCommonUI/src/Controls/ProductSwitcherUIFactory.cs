/*
 * Builds the product switcher UI, which reports itself as KnownProgram.SscSsms, and connects it to
 * this library's logger, usage reporting and the currently bound database. The switcher fetches
 * the database through a callback each time it lists contexts, so it reflects whatever database is
 * bound at that moment. Usage events are flattened from any payload object into name-value
 * properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Data.SqlClient;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Interface.Contexts;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal static class ProductSwitcherUIFactory
    {
        public static ProductSwitcherUI Create(IBoundDatabaseGetter boundDatabaseGetter,
            IUsageReporter usageReporter)
        {
            var logger = LogManager.GetLogger<ProductSwitcherUI>();

            // Info text goes to Info, and errors go to Error with the exception passed first.
            var logs = new DefaultSwitcherLogger(s => logger.Info(s), (s, e) => logger.Error(e, s));

            return new ProductSwitcherUI(new ProductSwitcher(() => GetCurrentDatabaseForSwitcher(boundDatabaseGetter)),
                logs, (name, payload) => SendUsage(usageReporter, name, payload));
        }

        private static void SendUsage(IUsageReporter usageReporter, string eventName, object payload)
        {
            // Reads every public property of the payload's runtime type, so new { Source = "menu"
            // } becomes one entry, Source mapped to "menu". A null payload throws
            // NullReferenceException here.
            var properties = payload.GetType().GetProperties()
                .ToDictionary(x => x.Name, x => x.GetValue(payload, null));

            var @event = AnEvent.Called(eventName).WithProperties(properties);
            usageReporter.Send(@event);
        }

        private static IBoundDatabase GetCurrentDatabaseForSwitcher(IBoundDatabaseGetter boundDatabaseGetter)
        {
            // Turns the try-pattern into null when no database is bound, and GetCurrentContexts
            // then yields no context.
            if (boundDatabaseGetter.TryGetCurrentBoundDatabase(out IBoundDatabase currentDatabase))
                return currentDatabase;
            return null;
        }

        private class ProductSwitcher : IProductSwitcher
        {
            private readonly Func<IBoundDatabase> m_GetCurrentDatabase;

            public KnownProgram CurrentProgram => KnownProgram.SscSsms;

            public ProductSwitcher(Func<IBoundDatabase> getCurrentDatabase)
            {
                m_GetCurrentDatabase = getCurrentDatabase;
            }

            /// <summary>
            /// This is an iterator, so the database lookup runs on enumeration rather than at the
            /// call, and it yields either nothing or exactly one context.
            /// </summary>
            public IEnumerable<IProductSwitcherContext> GetCurrentContexts()
            {
                var currentDatabase = m_GetCurrentDatabase();

                if (currentDatabase != null)
                {
                    // The label wraps the name in quotes, so a database called Sales shows as
                    // 'Sales'. The connection string is parsed only when the context factory is
                    // invoked.
                    yield return new SwitcherContext("'" + currentDatabase.DatabaseId.DatabaseName + "'",
                        ProductContextTypes.ExistingDatabase,
                        () =>
                        {
                            var dbConnectionInformation =
                                new SqlConnectionStringBuilder(currentDatabase.DatabaseConnection.ConnectionString);
                            return new LiveDatabaseProductContext(dbConnectionInformation.DataSource,
                                dbConnectionInformation.InitialCatalog,
                                dbConnectionInformation.IntegratedSecurity,
                                ConvertAuthenticationType(dbConnectionInformation), dbConnectionInformation.UserID,
                                dbConnectionInformation.Password);
                        });
                }
            }

            /// <summary>
            /// Maps by member name, so it relies on both enums sharing names. Enum.Parse throws
            /// ArgumentException for a name that AuthenticationMethod lacks.
            /// </summary>
            private static AuthenticationMethod ConvertAuthenticationType(SqlConnectionStringBuilder dbConnectionInformation) => (AuthenticationMethod)
                    Enum.Parse(typeof(AuthenticationMethod), dbConnectionInformation.Authentication.ToString());
        }
    }
}
