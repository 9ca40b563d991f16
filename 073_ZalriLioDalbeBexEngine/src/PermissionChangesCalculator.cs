/*
 * Records permission work in a shared PermissionsChanges: which permission sets need altering,
 * which to restore, and which target set each source set maps to. AlterPermissions queues only
 * sets that differ, while AlterPermissionsAfterCreate always queues the new object's set.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    class PermissionChangesCalculator
    {
        readonly PermissionsChanges m_PermissionsChanges;

        public PermissionChangesCalculator(PermissionsChanges permissionsChanges)
        {
            m_PermissionsChanges = permissionsChanges;
        }

        public void AddAlterPermission(Permissions permissions)
        {
            m_PermissionsChanges.PermissionsToAlter.AddIfNotExists(permissions);
        }

        public void RemoveAlterPermissionIfParentIs(IDatabaseObject databaseObject)
        {
            // Removes only the first set with this parent; any others stay queued.
            var permissions = m_PermissionsChanges.PermissionsToAlter.FirstOrDefault(x => x.Parent == databaseObject);
            if (permissions!=null)
            {
                m_PermissionsChanges.PermissionsToAlter.Remove(permissions);
            }
        }

        public void AddPermissionToRestore(Permissions permissions)
        {
            m_PermissionsChanges.PermissionsToRestore.Add(permissions);
        }

        public void AddTarget(Permissions source, Permissions target)
        {
            // Indexer assignment, so a second call for the same source replaces the earlier target
            // instead of throwing.
            m_PermissionsChanges.PermissionsTargets[source] = target;
        }

        public void AlterPermissions(IHasPermissions source, IHasPermissions target, Options options)
        {
            if (source.Permissions.Equals(target.Permissions, options))
            {
                return;
            }
            AddTarget(source.Permissions, target.Permissions); 
            AddAlterPermission(source.Permissions);
        }

        /// <summary>
        /// The alter is queued even for an empty set; a non-empty set is also kept for restore when
        /// IgnorePermissions is on.
        /// </summary>
        public void AlterPermissionsAfterCreate(IHasPermissions source, Options options)
        {
            AddAlterPermission(source.Permissions);
            if (!source.Permissions.Any())
            {
                return;
            }

            if (options.AreAnyEnabled(Options.IgnorePermissions))
            {
                AddPermissionToRestore(source.Permissions);
            }
        }
    }
}
