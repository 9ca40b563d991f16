/*
 * Maps each matched pair of database roles to a drop, create or alter in a shared RolesChanges
 * instance, and pulls in the role's members when dependencies are included. A missing source drops
 * the target, and a missing target creates the source. When script actions are generated, a target
 * role with no script source is also created. Create and alter first walk the source role's
 * members. Users go to the user calculator and nested roles go back through CalculateWork, with a
 * supplied lookup finding each member's counterpart in the other database.
 */
using System;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Logic that determines how to script changes for Roles
    /// </summary>
    internal class RoleChangesCalculator : IChangesCalculator
    {
        private readonly RolesChanges m_RolesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly UserChangesCalculator m_UserChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        /// <summary>
        /// Given a source object, returns its counterpart in the other database. A result that is
        /// not of the member's type becomes null after the cast below.
        /// </summary>
        private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;
        private readonly Options m_Options;
        /// <summary>
        /// When true, an existing target role whose script source is null or empty is created
        /// instead of altered.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;

        public RoleChangesCalculator(RolesChanges rolesChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, UserChangesCalculator userChangesCalculator, DependenciesCollector dependenciesCollector, Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb, Options options, bool generatingScriptActions)
        {
            m_RolesChanges = rolesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_UserChangesCalculator = userChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_GetObjectFromOtherDb = getObjectFromOtherDb;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            Role sourceRole = sourceObject as Role;
            Role targetRole = targetObject as Role;

            if (sourceRole == null)
            {
                QueueObjectForDrop(targetRole);
                return;
            }

            if (targetRole == null)
            {
                QueueObjectForCreate(sourceRole);
                return;
            }

            // targetRole.ScriptSource is null if the object is empty
            if (m_GeneratingScriptActions && ScriptSource.IsNullOrEmpty(targetRole.ScriptSource))
            {
                // Role doesn't have an associated script so create it instead
                QueueObjectForCreate(sourceRole);

                return;
            }

            // Every other matched pair goes through QueueObjectForAlter, which itself decides
            // whether the role needs altering.
            QueueObjectForAlter(sourceRole, targetRole);
        }

        private void QueueObjectForDrop(Role targetRole)
        {
            // Drops do not cascade to members or permissions; only the role is queued.
            m_RolesChanges.RolesToDrop.AddIfNotExists(targetRole);
        }

        private void QueueObjectForCreate(Role sourceRole)
        {
            // Members are processed before the role is queued, so their create or alter work is
            // recorded first.
            IncludeRoleMemberDependencies(sourceRole);

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRole.ExtendedProperties, null, null);
            m_RolesChanges.RolesToCreate.AddIfNotExists(sourceRole);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceRole, m_Options);
        }

        private void QueueObjectForAlter(Role sourceRole, Role targetRole)
        {
            IncludeRoleMemberDependencies(sourceRole);

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceRole.ExtendedProperties, targetRole.ExtendedProperties, targetRole);

            // The role is compared with the full options and queued for alter only when it
            // differs. Extended properties and permissions are reconciled regardless.
            if (!sourceRole.Equals(targetRole, m_Options))
            {
                m_RolesChanges.RoleTargets[sourceRole] = targetRole;
                m_RolesChanges.RolesToAlter.AddIfNotExists(sourceRole);
            }

            m_PermissionChangesCalculator.ProcessPermissions(sourceRole, targetRole, m_Options);
        }

        private void IncludeRoleMemberDependencies(Role sourceRole)
        {
            // Skipped unless IncludeDependencies is on, and also whenever IgnoreUsers is on, even
            // for members that are roles.
            if (!m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_Options.AreAnyEnabled(Options.IgnoreUsers))
                return;

            foreach (var member in sourceRole.Members)
            {
                User sourceUser;
                // Each member is handled as either a user or a role; members of any other type are
                // skipped. Example: a role whose members are one user and one nested role produces
                // one user calculation, one recursive role calculation and two UI dependency
                // records.
                if ((sourceUser = member as User) != null)
                {
                    User targetUser = m_GetObjectFromOtherDb(member) as User;
                    m_UserChangesCalculator.CalculateWork(sourceUser, targetUser);
                    // Indicate that this member is a dependency of the source role and therefore will be dropped / created if required
                    m_DependenciesCollector.AddDependencyForUi(member, sourceRole);
                    continue;
                }
                Role sourceRoleMember;
                if ((sourceRoleMember = member as Role) != null)
                {
                    Role targetRoleMember = m_GetObjectFromOtherDb(member) as Role;
                    // A nested role runs through the full CalculateWork, so it may itself be
                    // created or altered and have its own members processed.
                    CalculateWork(sourceRoleMember, targetRoleMember);
                    // Indicate that this member is a dependency of the source role and therefore will be dropped / created if required
                    m_DependenciesCollector.AddDependencyForUi(member, sourceRole);
                }
            }
        }

    }
}
