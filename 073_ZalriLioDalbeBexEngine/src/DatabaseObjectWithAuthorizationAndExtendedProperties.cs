using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An owned database-level object that also has permissions and extended properties.
    /// </summary>
    public abstract class DatabaseObjectWithAuthorizationAndExtendedProperties : DatabaseObjectWithAuthorization
    {
        internal DatabaseObjectWithAuthorizationAndExtendedProperties()
        {
        }

        public Permissions Permissions { get; protected internal set; }

        public ExtendedProperties ExtendedProperties { get; protected internal set; }

        /// <summary>
        /// Adds the regions that grant the object's permissions and set its extended properties,
        /// which need the object to exist first.
        /// </summary>
        internal void ScriptObjectPermissionsAndExtendedProperties(StringWriter writer, Regions regions, Options options, IFeatureChecker targetFeatures)
        {
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
        }
    }
}
