/*
 * Holds the CLR assembly work planned for one deployment: collections of assemblies to create,
 * drop and alter, built with one shared case-sensitivity flag, and a dictionary pairing each
 * assembly with its counterpart. The constructor creates all four empty, and the planning code
 * fills them through the getters.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This class holds the planned changes required to deploy CLR assemblies.
    /// </summary>
    public sealed class ClrAssembliesChanges
    {
        public ClrAssembliesChanges(bool caseSensitive)
        {
            ClrAssembliesToCreate = new ClrAssemblies(caseSensitive);
            ClrAssembliesToDrop = new ClrAssemblies(caseSensitive);
            ClrAssembliesToAlter = new ClrAssemblies(caseSensitive);
            // Unlike the three collections, this dictionary is not given caseSensitive, so its
            // lookups depend on ClrAssembly's own equality.
            AssemblyTargets = new Dictionary<ClrAssembly, ClrAssembly>();
        }

        public ClrAssemblies ClrAssembliesToCreate
        {
            get;
            private set;
        }

        public ClrAssemblies ClrAssembliesToDrop
        {
            get;
            private set;
        }

        public ClrAssemblies ClrAssembliesToAlter
        {
            get;
            private set;
        }

        public Dictionary<ClrAssembly, ClrAssembly> AssemblyTargets
        {
            get;
            private set;
        }
    }
}
