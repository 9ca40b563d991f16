using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the role create, owner, membership and drop sections from the planned role changes.
    /// An application role carries its default schema where a database role carries its owner.
    /// </summary>
    internal class RolesSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public RolesSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildRolesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var roles = m_WorkFields.PlannedChanges.Roles;
            if (roles.RolesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating roles");
            foreach (Role role in roles.RolesToCreate)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("RolesCreate", null, role, WarningSeverity.Information, "Create role {0}", role.FullyQualifiedName));
                sqlBuilder.AddBatch(new CreateRoleStatement(role, role.Name, role.AppRole, role.AppRole ? role.DefaultSchema : role.Owner, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// A changed owner of a database role is moved with ALTER AUTHORIZATION; application roles
        /// have no owner.
        /// </summary>
        public void BuildRolesAlterAuthorization(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var roles = m_WorkFields.PlannedChanges.Roles;
            if (roles.RolesToAlter.Count == 0 || options.AreAllEnabled(Options.IgnoreOwners))
                return;

            foreach (Role role in roles.RolesToAlter)
            {
                Role target;
                if (role.AppRole || !roles.RoleTargets.TryGetValue(role, out target) || Utils.IdenticalStrings(role.Owner, target.Owner, options))
                    continue;

                m_WorkFields.WorkResult.Messages.Add(new Message("RolesAlter", null, role, WarningSeverity.Information, "Alter owner of role {0}", role.FullyQualifiedName));
                sqlBuilder.AddBatch(new AlterAuthorizationStatement(role));
                sqlBuilder.AddErrorHandling(options);
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Adds the members of new roles, and the members an altered role has in the source but
        /// not in the target.
        /// </summary>
        public void BuildRolesAlterMembership(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var roles = m_WorkFields.PlannedChanges.Roles;
            foreach (Role role in roles.RolesToCreate)
            {
                foreach (IOwner member in role.Members)
                {
                    sqlBuilder.AddBatch(new AddRoleMemberStatement(role.Name, member.Name, options));
                    sqlBuilder.AddErrorHandling(options);
                }
            }

            if (options.AreAllEnabled(Options.IgnoreUsers))
                return;

            foreach (Role role in roles.RolesToAlter)
            {
                Role target;
                roles.RoleTargets.TryGetValue(role, out target);
                foreach (IOwner member in role.Members.Where(m => target == null || !target.Members.ContainsKey(m.Name)))
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("RolesAlter", null, role, WarningSeverity.Information, "Add {0} to role {1}", member.Name, role.FullyQualifiedName));
                    sqlBuilder.AddBatch(new AddRoleMemberStatement(role.Name, member.Name, options));
                    sqlBuilder.AddErrorHandling(options);
                }
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Removes from each altered role the members its target has and the source does not.
        /// </summary>
        public void BuildRoleMembersDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var roles = m_WorkFields.PlannedChanges.Roles;
            if (options.AreAllEnabled(Options.IgnoreUsers))
                return;

            foreach (Role role in roles.RolesToAlter)
            {
                Role target;
                if (!roles.RoleTargets.TryGetValue(role, out target))
                    continue;
                foreach (IOwner member in target.Members.Where(m => !role.Members.ContainsKey(m.Name)))
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("RolesAlter", null, role, WarningSeverity.Information, "Drop {0} from role {1}", member.Name, role.FullyQualifiedName));
                    sqlBuilder.AddBatch(new DropRoleMemberStatement(target, target.Name, member.Name, options));
                    sqlBuilder.AddErrorHandling(options);
                }
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// A role that still has members cannot be dropped, so its members are dropped first.
        /// </summary>
        public void BuildRolesDrop(ISqlSectionBuilder sqlBuilder, Options options, IFeatureChecker targetFeatures)
        {
            var roles = m_WorkFields.PlannedChanges.Roles;
            if (roles.RolesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping roles");
            foreach (Role role in roles.RolesToDrop)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("RolesDrop", null, role, WarningSeverity.Information, "Drop role {0}", role.FullyQualifiedName));
                foreach (IOwner member in role.Members)
                {
                    sqlBuilder.AddBatch(new DropRoleMemberStatement(role, role.Name, member.Name, options));
                    sqlBuilder.AddErrorHandling(options);
                }
                sqlBuilder.AddBatch(new DropRoleStatement(role, role.Name, role.AppRole, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
