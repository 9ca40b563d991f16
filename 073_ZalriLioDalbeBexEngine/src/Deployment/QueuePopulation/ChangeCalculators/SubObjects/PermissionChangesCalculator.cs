/*
 * Records permission changes in the shared PermissionsChanges: permission sets to alter, sets to
 * restore, and the target each source set maps to. ProcessPermissions queues an alter only when
 * source and target differ under the options. An optional Options argument overrides the stored
 * options for one call.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    internal class PermissionChangesCalculator
    {
        private readonly PermissionsChanges m_PermissionsChanges;
        private readonly Options m_Options;

        public PermissionChangesCalculator(PermissionsChanges permissionsChanges, Options options)
        {
            m_PermissionsChanges = permissionsChanges;
            m_Options = options;
        }

        internal void AddAlterPermission(Permissions permissions)
        {
            if (permissions == null)
                return;
            m_PermissionsChanges.PermissionsToAlter.AddIfNotExists(permissions);
        }

        internal void RemoveAlterPermissionIfParentIs(IDatabaseObject databaseObject)
        {
            // Removes only the first permission set whose parent is the given object.
            var permissionToRemove = m_PermissionsChanges.PermissionsToAlter.FirstOrDefault(x => x.Parent == databaseObject);
            if (permissionToRemove != (Permissions)null)
            {
                m_PermissionsChanges.PermissionsToAlter.Remove(permissionToRemove);
            }
        }

        internal void AddPermissionToRestore(Permissions permissions)
        {
            // Empty sets are skipped, so only non-empty ones are restored.
            if(permissions == null || !permissions.Any())
                return;
            m_PermissionsChanges.PermissionsToRestore.Add(permissions);
        }

        internal void AddTarget(Permissions source, Permissions target)
        {
            if (source == null || target == null)
                return;
            m_PermissionsChanges.PermissionsTargets[source] = target;
        }

        public void ProcessPermissions(IHasPermissions source, IHasPermissions target, Options? optionsParam = null)
        {
            var options = optionsParam ?? m_Options;
            // When source is null the chain yields null, ?? gives false, and the calls below then
            // return without queuing anything, because both skip a null source.
            if (source?.Permissions.Equals(target?.Permissions, options) ?? false)
                return;

            AddTarget(source?.Permissions, target?.Permissions);
            AddAlterPermission(source?.Permissions);
        }

        /// <summary>
        /// Unlike ProcessPermissions, this method checks IgnorePermissions and compares nothing.
        /// The source must be non-null, since its Permissions is read directly.
        /// </summary>
        internal void AlterPermissionsAfterCreate(IHasPermissions source, Options? optionsParam = null)
        {
            var options = optionsParam ?? m_Options;

            if (options.AreAnyEnabled(Options.IgnorePermissions))
                return;

            AddAlterPermission(source.Permissions);
        }
    }
}
