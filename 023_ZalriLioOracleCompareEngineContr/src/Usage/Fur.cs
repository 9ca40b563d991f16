/*
 * Holds the process-wide IFur reporter and builds the combined analytics payload for a
 * source/target comparison. Instance must be assigned before any read, or the getter throws.
 * GetPayload asks DatabaseFurFacts for each side separately and adds the number of schema mapping
 * pairs. The result has the keys "source" and "target", plus "schemas-in-project" when a mapping
 * is given.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.Compare.EngineController.Shared.DataSources;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public static class Fur
    {
        private static IFur s_Instance;

        public static Dictionary<string, object> GetPayload(
            DataSource source,
            DataSource target,
            SchemaMapping mapping,
            IDatabaseAdapterFactory databaseAdapterFactory,
            Dictionary<string, Dictionary<string, object>> dataFileFurPayload = null)
        {
            // This overload passes no registered databases, so neither side gets object counts.
            return GetPayload(source, target, null, null, mapping, dataFileFurPayload, databaseAdapterFactory);
        }

        public static Dictionary<string, object> GetPayload(
            DataSource source,
            DataSource target,
            IOracleDatabase leftRegistered,
            IOracleDatabase rightRegistered,
            SchemaMapping mapping,
            Dictionary<string, Dictionary<string, object>> dataFileFurPayload,
            IDatabaseAdapterFactory databaseAdapterFactory)
        {
            // Each side is built by a call that catches its own errors, so a failure on one side
            // leaves the other side's facts intact.
            var result = new Dictionary<string, object>
            {
                {
                    "source",
                    DatabaseFurFacts.GetPropertiesForDatabase(
                        source,
                        leftRegistered,
                        dataFileFurPayload?.GetValueOrDefault("source"),
                        databaseAdapterFactory
                    )
                },
                {
                    "target",
                    DatabaseFurFacts.GetPropertiesForDatabase(
                        target,
                        rightRegistered,
                        dataFileFurPayload?.GetValueOrDefault("target"),
                        databaseAdapterFactory
                    )
                }
            };

            if (mapping != null)
            {
                // Counts stored pairs, duplicates included, not distinct schemas.
                result.Add("schemas-in-project", mapping.Count);
            }

            return result;
        }

        public static IFur Instance
        {
            get
            {
                // Setting Instance to null makes later reads throw again.
                if (s_Instance == null)
                {
                    throw new InvalidOperationException("Fur.Instance has not been set");
                }
                return s_Instance;
            }
            set { s_Instance = value; }
        }
    }
}
