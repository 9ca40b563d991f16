/*
 * Collects partition functions to create, drop and alter, each sharing the caseSensitive flag, and
 * a dictionary pairing partition functions with one another.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class PartitionFunctionsChanges
    {
        public PartitionFunctions PartitionFunctionsToCreate { get; private set; }
        public PartitionFunctions PartitionFunctionsToDrop { get; private set; }
        public PartitionFunctions PartitionFunctionsToAlter { get; private set; }

        public Dictionary<PartitionFunction, PartitionFunction> PartFuncTargets { get; private set; }


        /// <summary>
        /// Creates every collection empty; private setters keep these references fixed, so code
        /// that holds on to a collection still sees later additions.
        /// </summary>
        public PartitionFunctionsChanges(bool caseSensitive)
        {
            PartitionFunctionsToCreate = new PartitionFunctions(caseSensitive);
            PartitionFunctionsToDrop = new PartitionFunctions(caseSensitive);
            PartitionFunctionsToAlter = new PartitionFunctions(caseSensitive);

            PartFuncTargets = new Dictionary<PartitionFunction, PartitionFunction>();
        }
    }
}
