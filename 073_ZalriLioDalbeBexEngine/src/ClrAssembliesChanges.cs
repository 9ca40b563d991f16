/*
 * Collects CLR assemblies to create, drop and alter, plus a map between assemblies. All four start
 * empty, and the getter-only properties mean callers fill these instances rather than replace
 * them.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ClrAssembliesChanges
    {
        public ClrAssembliesChanges(bool caseSensitive)
        {
            ClrAssembliesToCreate = new ClrAssemblies(caseSensitive);
            ClrAssembliesToDrop = new ClrAssemblies(caseSensitive);
            ClrAssembliesToAlter = new ClrAssemblies(caseSensitive);
            // Keyed by ClrAssembly's default equality; caseSensitive does not apply here.
            AssemblyTargets = new Dictionary<ClrAssembly, ClrAssembly>();
        }

        public ClrAssemblies ClrAssembliesToCreate { get; }
        public ClrAssemblies ClrAssembliesToDrop { get; }
        public ClrAssemblies ClrAssembliesToAlter { get; }
        public Dictionary<ClrAssembly, ClrAssembly> AssemblyTargets { get; }
    }
}
