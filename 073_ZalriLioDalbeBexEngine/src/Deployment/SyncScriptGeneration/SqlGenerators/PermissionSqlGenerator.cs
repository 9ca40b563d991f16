/*
 * Adds permission SQL to a script section, both for the planned object permissions and for the
 * database-level grants of users and roles. Each pass walks a list in WorkFields.PlannedChanges,
 * finds the matching target-side permissions, lets the permission objects write the SQL, and
 * records a Low message only when that call reports a change. The object-level passes advance the
 * shared ProgressTracker once per item and check the Canceler after each one. The database-level
 * pass advances progress in one fixed step.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class PermissionSqlGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly WorkFields m_WorkFields;

        public PermissionSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildPermissionsAlter(Options options, ISqlSectionBuilder sqlBuilder, bool fullTextPermissions,
                                 IFeatureChecker targetFeatures)
        {
            // This early return also skips the trailing progress step below.
            if (options.AreAllEnabled(Options.IgnorePermissions)
                || !m_WorkFields.PlannedChanges.Permissions.PermissionsToAlter.Any())
                return;

            foreach (var permission in m_WorkFields.PlannedChanges.Permissions.PermissionsToAlter)
            {
                var sqlChanged = false;
                Permissions permissions;
                // TryGetValue leaves permissions null when the permission has no target entry, and
                // that null is passed on to GetSql.
                m_WorkFields.PlannedChanges.Permissions.PermissionsTargets.TryGetValue(permission, out permissions);
                // Here the two flags are always opposites, taken from fullTextPermissions, whereas
                // the restore pass sets both to true.
                permission.GetSql(sqlBuilder, options, permissions, fullTextPermissions, !fullTextPermissions,
                                  null, targetFeatures, ref sqlChanged);
                // Error handling is added after each permission, whether or not any SQL was
                // written.
                sqlBuilder.AddErrorHandling(options);

                // sqlChanged is set by GetSql through ref; without it no message is recorded.
                if (sqlChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("PermissionAlter", null, permission.Parent,
                                                                     WarningSeverity.Low,
                                                                     "Alter permissions on {0}",
                                                                     permission.Parent.FullyQualifiedName));
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }

            // Adds one step for the pass as a whole on top of one per permission; for example,
            // three permissions advance progress by four.
            m_ProgressTracker.Increment();
        }

        /// <summary>
        /// Handles every entry of PermissionsToRestore with both flags true; it adds no error
        /// handling and no trailing progress step.
        /// </summary>
        public void BuildPermissionsRestore(Options options, ISqlSectionBuilder sqlBuilder,
                                            IFeatureChecker targetFeatures)
        {
            foreach (var permission in m_WorkFields.PlannedChanges.Permissions.PermissionsToRestore)
            {
                var sqlChanged = false;
                Permissions permissions;
                m_WorkFields.PlannedChanges.Permissions.PermissionsTargets.TryGetValue(permission, out permissions);
                permission.GetSql(sqlBuilder, options, permissions,
                                  true, true, null, targetFeatures, ref sqlChanged);

                if (sqlChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("PermissionsRestore", null, permission.Parent,
                                                                     WarningSeverity.Low,
                                                                     "Restore permissions on {0}",
                                                                     permission.Parent.FullyQualifiedName));
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }

        /*
         * Database level permissions for non-database level objects
         */

        public void BuildDBPermissionsAlter(Options options, ISqlSectionBuilder sqlBuilder)
        {
            // Users and roles being created call GetSQL with options and true, while altered ones
            // pass the DatabaseLevelPermissions of their entry in UserTargets or RoleTargets;
            // unlike the object-level passes, this one does not check the Canceler.
            if (options.AreAllEnabled(Options.IgnorePermissions))
                return;
            foreach (var user in m_WorkFields.PlannedChanges.Users.UsersToCreate)
            {
                var grantsChanged = user.DatabaseLevelPermissions.GetSQL(user, sqlBuilder, options, true);
                if (grantsChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("DatabaseLevelPermissionAlter", null, user,
                                                                     WarningSeverity.Low,
                                                                     "Alter database level permissions on {0}",
                                                                     user.Name));
            }
            foreach (var user in m_WorkFields.PlannedChanges.Users.UsersToAlter)
            {
                // The target is read by indexer rather than TryGetValue, so each user in
                // UsersToAlter is expected to have an entry in UserTargets.
                var grantsChanged = user.DatabaseLevelPermissions.GetSQL(user, sqlBuilder,
                                                                         m_WorkFields.PlannedChanges.Users.UserTargets[
                                                                             user].DatabaseLevelPermissions);
                if (grantsChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("DatabaseLevelPermissionAlter", null, user,
                                                                     WarningSeverity.Low,
                                                                     "Alter database level permissions on {0}",
                                                                     user.Name));
            }
            foreach (var role in m_WorkFields.PlannedChanges.Roles.RolesToCreate)
            {
                var grantsChanged = role.DatabaseLevelPermissions.GetSQL(role, sqlBuilder, options, true);
                if (grantsChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("DatabaseLevelPermissionAlter", null, role,
                                                                     WarningSeverity.Low,
                                                                     "Alter database level permissions on {0}",
                                                                     role.Name));
            }
            foreach (var role in m_WorkFields.PlannedChanges.Roles.RolesToAlter)
            {
                // Likewise, each role in RolesToAlter is expected to have an entry in RoleTargets.
                var grantsChanged = role.DatabaseLevelPermissions.GetSQL(role, sqlBuilder,
                                                                         m_WorkFields.PlannedChanges.Roles.RoleTargets[
                                                                             role].DatabaseLevelPermissions);
                if (grantsChanged)
                    m_WorkFields.WorkResult.Messages.Add(new Message("DatabaseLevelPermissionAlter", null, role,
                                                                     WarningSeverity.Low,
                                                                     "Alter database level permissions on {0}",
                                                                     role.Name));
            }
            m_ProgressTracker.Increment(4); // there's no point in adjusting for size, permissions are very small when compared with everything else.
        }
    }
}
