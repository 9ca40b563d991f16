/*
 * Groups functions to drop, create, alter and rebuild, each in a Functions collection built with
 * the same caseSensitive flag, plus a function-to-function dictionary that uses Function's own
 * equality. Private setters fix these references at construction.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class FunctionsChanges
    {
        public Functions FunctionsToDrop { get; private set; }
        public Functions FunctionsToCreate { get; private set; }
        public Functions FunctionsToAlter { get; private set; }
        public Functions FunctionsToRebuild { get; private set; }

        public Dictionary<Function, Function> FunctionTargets { get; private set; }
        
        public FunctionsChanges(bool caseSensitive)
        {
            FunctionsToDrop = new Functions(caseSensitive);
            FunctionsToCreate = new Functions(caseSensitive);
            FunctionsToAlter = new Functions(caseSensitive);
            FunctionsToRebuild = new Functions(caseSensitive);
            FunctionTargets = new Dictionary<Function, Function>();
        }
    }
}
