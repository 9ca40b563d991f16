/*
 * Decides whether a database role is dropped, created or altered, and records the result in
 * RolesChanges. When IncludeDependencies is enabled, each member of the source role is processed
 * before the role itself. User members go to UserChangesCalculator and role members through a
 * recursive call. Each member is registered as a dependency of the role's difference. A role on a
 * script folder target that has no script source is treated as new and created.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class RoleChangesCalculator {
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly UserChangesCalculator m_UserChangesCalculator;
        private readonly RolesChanges m_RolesChanges;
        public RoleChangesCalculator(Differences differences, UserChangesCalculator userChangesCalculator,
            DependenciesCollector dependenciesCollector, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangesCalculator, RolesChanges rolesChanges) {
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_RolesChanges = rolesChanges;
            m_UserChangesCalculator = userChangesCalculator;
        }

        /// <summary>
        /// A null role means a drop only, with no member, permission or extended property work.
        /// sourceDatabase is only passed on to the recursive call.
        /// </summary>
        public void CalculateWork(Role role, Role targetRole, IDatabase sourceDatabase, Database targetDatabase, Options options, IFeatureChecker targetFeatures) {
            if (role == null) {
                //drop
                m_RolesChanges.RolesToDrop.AddIfNotExists(targetRole);
            } else {
                if (options.AreAnyEnabled(Options.IncludeDependencies)) {
                    Difference roleDifference = m_Differences.GetDifferenceFromObject(role);
                    //IOwner dealt with in the way needed for users and roles and the only other owner is a database.

                    foreach (IOwner owner in role.Members) {
                        // Members that are neither users nor roles are ignored.
                        if (owner is User) { // valid items are users and roles
                            // With IgnoreUsers fully enabled, user members get no calculation and
                            // no dependency.
                            if (!options.AreAllEnabled(Options.IgnoreUsers)) {
                                // The user is looked up by name in the target; null lets
                                // UserChangesCalculator treat it as a create.
                                User user = targetDatabase.Users[owner.FullyQualifiedName];
                                m_UserChangesCalculator.CalculateWork((User)owner, user, targetDatabase, options);
                                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(owner), roleDifference, false);
                            }
                        } else if (owner is Role && (!options.AreAllEnabled(Options.IgnoreUsers))) {
                            Role innerRole = targetDatabase.Roles[owner.FullyQualifiedName];
                            // A nested role is processed with its own target counterpart, so its
                            // members are handled in turn, one level at a time.
                            CalculateWork((Role)owner, innerRole, sourceDatabase, targetDatabase, options, targetFeatures);
                            m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(owner), roleDifference, false);
                        }
                    }
                }

                // Action
                Roles rolesToCreate = m_RolesChanges.RolesToCreate;
                if (targetRole == null) {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(role.ExtendedProperties, null, options, null, targetFeatures);
                    rolesToCreate.AddIfNotExists(role);
                    m_PermissionChangesCalculator.AlterPermissionsAfterCreate(role, options);
                } else {
                    // A script folder role without a script source counts as absent, so the role
                    // goes through the same steps as a create.
                    if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder && ScriptSource.IsNullOrEmpty(targetRole.ScriptSource)) {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(role.ExtendedProperties, null, options, null, targetFeatures);
                        rolesToCreate.AddIfNotExists(role);
                        m_PermissionChangesCalculator.AlterPermissionsAfterCreate(role, options);
                    } else {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(role.ExtendedProperties, targetRole.ExtendedProperties, options, targetRole,
                            targetRole.Database.GetSupportedFeatures());
                        
                        // The comparison uses the caller's full options. Permissions are compared
                        // again by AlterPermissions whether or not the roles differ.
                        if (!role.Equals(targetRole, options)) {
                            m_RolesChanges.RoleTargets[role] = targetRole;
                            m_RolesChanges.RolesToAlter.AddIfNotExists(role);
                        }
                        
                        m_PermissionChangesCalculator.AlterPermissions(role, targetRole, options);
                    }
                }
            }
        }
    }
}
