using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This class holds the planned changes to all server and database [grant/deny] permissions that need to be applied to a database.
    /// </summary>
    public sealed class PermissionsChanges
    {
        /// <summary>
        /// No caseSensitive parameter: these collections do not match by name.
        /// </summary>
        public PermissionsChanges()
        {
            PermissionsToAlter = new PermissionsCollection();
            PermissionsToRestore = new PermissionsCollection();
            PermissionsTargets = new Dictionary<Permissions, Permissions>();
        }

        public PermissionsCollection PermissionsToAlter
        {
            get;
            private set;
        }

        /// <summary>
        /// Permissions to put back after the changes are applied.
        /// </summary>
        public PermissionsCollection PermissionsToRestore
        {
            get;
            private set;
        }

        public Dictionary<Permissions, Permissions> PermissionsTargets
        {
            get;
            private set;
        }
    }
}
