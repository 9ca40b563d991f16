/*
 * Groups object/SQL pairs into lists keyed by the fully qualified name of each pair's parent,
 * matching names under the comparer chosen from the case-sensitivity option.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal static class IObjectSqlPairCollectionExtensions
    {
        public static Dictionary<string, List<IObjectSqlPair>> ToDictionaryKeyedByParentName(
            this IEnumerable<IObjectSqlPair> objectSqlPairs, Options options)
        {
            // The dictionary reuses the grouping's comparer, so its keys are distinct by
            // construction and callers look up parents under the same matching rule.
            return objectSqlPairs
                .GroupBy(x => x.Parent.FullyQualifiedName,
                    Utils.GetStringComparer(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition)))
                .ToDictionary(
                    group => group.Key,
                    group => group.ToList(),
                    Utils.GetStringComparer(
                            options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition)
                   ));
        }
    }
}
