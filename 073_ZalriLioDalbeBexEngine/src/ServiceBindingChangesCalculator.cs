/*
 * Sorts one source/target service binding pair into drop, create or alter entries on the injected
 * ServiceBindingsChanges, and delegates permission and extended property work. When the remote
 * service names differ, the pair is handled as drop plus create rather than alter, unless the
 * target database comes from a script folder. Permissions and extended properties are compared
 * against the target only on the alter path. The create paths use the after-create permission call
 * and a null target side for extended properties.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// ServiceBindingChangesCalculator calculates what needs to be done to make
    /// two service bindings match.
    ///</summary>
    internal class ServiceBindingChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly ServiceBindingsChanges m_ServiceBindingsChanges;

        public ServiceBindingChangesCalculator(PermissionChangesCalculator permissionChangeCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, ServiceBindingsChanges serviceBindingsChanges)
        {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_ServiceBindingsChanges = serviceBindingsChanges;
        }


        /* Operations:
         * Drop service binding
         * Create service binding
         * Alter service binding
         * Alter permissions
         * Alter extended properties
         */
        public void CalculateWork(ServiceBinding serviceBinding, ServiceBinding targetServiceBinding, Options options, IFeatureChecker targetFeatures)
        {
            if (serviceBinding == null)
            {
                m_ServiceBindingsChanges.ServiceBindingsToDrop.AddIfNotExists(targetServiceBinding);
                return;
            }
            if (targetServiceBinding == null)
            {
                m_ServiceBindingsChanges.ServiceBindingsToCreate.AddIfNotExists(serviceBinding);
                m_PermissionChangeCalculator.AlterPermissionsAfterCreate(serviceBinding, options);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(serviceBinding.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }

            // Example: source RemoteService "A" against target "B" in a live database goes to the
            // else branch, which drops the target and creates the source. The same pair with a
            // script-folder target comes in here and can only be altered. Utils.IdenticalStrings
            // receives the options for the name comparison.
            if (Utils.IdenticalStrings(serviceBinding.RemoteService, targetServiceBinding.RemoteService, options) ||
                targetServiceBinding.Database.DatabaseSource == DatabaseSource.ScriptFolder)
            {
                // Extended properties and permissions are excluded because they are compared
                // separately just below. The target mapping is recorded only when an alter is
                // actually queued.
                if (!serviceBinding.Equals(targetServiceBinding, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)))
                {
                    m_ServiceBindingsChanges.ServiceBindingTargets[serviceBinding] = targetServiceBinding;
                    m_ServiceBindingsChanges.ServiceBindingsToAlter.AddIfNotExists(serviceBinding);
                }

                // Do Permissions
                m_PermissionChangeCalculator.AlterPermissions(serviceBinding, targetServiceBinding, options);

                // extended properties
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(serviceBinding.ExtendedProperties, targetServiceBinding.ExtendedProperties, options, targetServiceBinding, targetServiceBinding.Database.GetSupportedFeatures());
            }
            else
            {
                // Different remote service names on a non-script-folder target are never altered
                // in place. The old binding is dropped and the source binding is created with
                // after-create permissions.
                m_ServiceBindingsChanges.ServiceBindingsToDrop.AddIfNotExists(targetServiceBinding);
                m_ServiceBindingsChanges.ServiceBindingsToCreate.AddIfNotExists(serviceBinding);
                m_PermissionChangeCalculator.AlterPermissionsAfterCreate(serviceBinding, options);

                // This uses the targetFeatures argument, whereas the alter branch takes the
                // features from the target binding's database.
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(serviceBinding.ExtendedProperties, null, options, null, targetFeatures);
            }
        }
    }
}
