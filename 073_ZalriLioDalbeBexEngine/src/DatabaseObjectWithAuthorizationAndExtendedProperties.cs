using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A database-level object (not in a schema) that has an owner, permissions and extended
    /// properties, such as the Service Broker objects.
    /// </summary>
    public abstract class DatabaseObjectWithAuthorizationAndExtendedProperties : DatabaseObjectWithAuthorization, IHasPermissions
    {
        internal DatabaseObjectWithAuthorizationAndExtendedProperties()
        {
        }

        public Permissions Permissions { get; protected internal set; }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; protected internal set; }

        /// <summary>
        /// Adds the permission regions, then the extended property region, after the object's own
        /// region: both need the object to exist first.
        /// </summary>
        internal void ScriptObjectPermissionsAndExtendedProperties(StringWriter sqlBuilder, Regions regions, Options options, IFeatureChecker targetFeatures)
        {
            Permissions.ScriptObjectPermissions(sqlBuilder, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
        }
    }
}
