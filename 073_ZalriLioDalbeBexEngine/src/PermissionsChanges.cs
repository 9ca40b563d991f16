/*
 * Holds permission sets to alter and to restore and a source-to-target map, all empty at start and
 * filled by PermissionChangesCalculator. Unlike the other change sets, it takes no caseSensitive
 * flag.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class PermissionsChanges
    {
        public PermissionsChanges()
        {
            PermissionsToAlter = new PermissionsCollection();
            PermissionsToRestore = new PermissionsCollection();
            PermissionsTargets = new Dictionary<Permissions, Permissions>();
        }

        public PermissionsCollection PermissionsToAlter { get; }
        public PermissionsCollection PermissionsToRestore { get; }
        public Dictionary<Permissions, Permissions> PermissionsTargets { get; }
    }
}
