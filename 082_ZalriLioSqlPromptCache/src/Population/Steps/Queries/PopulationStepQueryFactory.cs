/*
 * Picks the query factory that matches a ServerVersion. One overload builds unfiltered factories;
 * the other builds filtered factories and hands each one the given ISchemaFilterGenerator. Both
 * overloads test the version in the same order: Sql2000, then Sql2005 or PDW, then
 * ServerVersionUtils.IsAzure. Any other version falls through to the general factory.
 */
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Factories;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries
{
    static class PopulationStepQueryFactory
    {
        public static IPopulationStepQueryFactory Create(ServerVersion serverVersion)
        {
            // Exact version matches are tested before IsAzure, so a version caught here never
            // reaches the Azure check.
            if (serverVersion == ServerVersion.Sql2000) return new UnfilteredPopulationStepQueryFactory2000();
            if (serverVersion == ServerVersion.Sql2005 || serverVersion == ServerVersion.PDW) return new UnfilteredPopulationStepQueryFactory2005OrPdw();
            if (ServerVersionUtils.IsAzure(serverVersion)) return new UnfilteredPopulationStepQueryFactoryAzure();
            return new UnfilteredPopulationStepQueryFactory();
        }

        /// <summary>
        /// The generator is passed to the chosen factory unchanged, with no null check here.
        /// </summary>
        public static IPopulationStepQueryFactory Create(ServerVersion serverVersion, ISchemaFilterGenerator schemaFilterGenerator)
        {
            if (serverVersion == ServerVersion.Sql2000) return new FilteredPopulationStepQueryFactory2000(schemaFilterGenerator);
            if (serverVersion == ServerVersion.Sql2005 || serverVersion == ServerVersion.PDW) return new FilteredPopulationStepQueryFactory2005OrPdw(schemaFilterGenerator);
            if (ServerVersionUtils.IsAzure(serverVersion)) return new FilteredPopulationStepQueryFactoryAzure(schemaFilterGenerator);
            return new FilteredPopulationStepQueryFactory(schemaFilterGenerator);
        }
    }
}
