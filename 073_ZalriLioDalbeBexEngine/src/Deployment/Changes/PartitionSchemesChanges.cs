/*
 * Groups partition schemes to create, drop, rebuild and alter in four collections that all take
 * the caseSensitive flag, plus a scheme-to-scheme dictionary.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class PartitionSchemesChanges
    {
        public PartitionSchemes PartitionSchemesToCreate { get; private set; }
        public PartitionSchemes PartitionSchemesToDrop { get; private set; }
        public PartitionSchemes PartitionSchemesToRebuild { get; private set; }
        public PartitionSchemes PartitionSchemesToAlter { get; private set; }

        /// <summary>
        /// This dictionary gets no case flag and compares keys by PartitionScheme's own equality;
        /// Add throws on a repeated key, while the indexer replaces the stored value.
        /// </summary>
        public Dictionary<PartitionScheme, PartitionScheme> PartSchemeTargets { get; private set; }


        public PartitionSchemesChanges(bool caseSensitive)
        {
            PartitionSchemesToCreate = new PartitionSchemes(caseSensitive);
            PartitionSchemesToDrop = new PartitionSchemes(caseSensitive);
            PartitionSchemesToRebuild = new PartitionSchemes(caseSensitive);
            PartitionSchemesToAlter = new PartitionSchemes(caseSensitive);

            PartSchemeTargets = new Dictionary<PartitionScheme, PartitionScheme>();
        }
    }
}
