/*
 * Filters check constraints down to those that the inline rules, built from the given options and
 * target server features, report as inlined.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjectCollections
{
    internal static class ConstraintsExtensions
    {
        internal static IEnumerable<CheckConstraint> WillBeInlined(this IEnumerable<CheckConstraint> constraints, Options options, IFeatureChecker targetFeatures)
        {
            // The rules are built once per call and shared by every constraint. The returned
            // sequence is lazy, so the filter runs only when it is enumerated.
            var inlineRules = InlineRules.Create(options, targetFeatures);
            return constraints.Where(inlineRules.WillBeInlined);
        }
    }
}
