/*
 * Groups roles to create, drop and alter in Roles collections that share the caseSensitive flag,
 * plus a role-to-role dictionary; private setters keep every reference fixed after construction.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class RolesChanges
    {
        public Roles RolesToCreate { get; private set; }
        public Roles RolesToDrop { get; private set; }
        public Roles RolesToAlter { get; private set; }

        public Dictionary<Role, Role> RoleTargets { get; private set; }

        public RolesChanges(bool caseSensitive)
        {
            RolesToCreate = new Roles(caseSensitive);
            RolesToDrop = new Roles(caseSensitive);
            RolesToAlter = new Roles(caseSensitive);

            RoleTargets = new Dictionary<Role, Role>();
        }
    }
}
