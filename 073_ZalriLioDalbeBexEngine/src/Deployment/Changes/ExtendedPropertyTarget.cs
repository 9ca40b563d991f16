namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// The modularized SQL Compare project tries very hard NOT to persist state in the database model classes.
    /// This makes it difficult when your object model requires the target database model object.
    /// To avoid this state persistance, create a new custom class to encapsulate the logic.
    /// This class holds a source extended property and a target extended property.
    /// </summary>
    public sealed class ExtendedPropertyTarget
    {
        /// <summary>
        /// The extended property as read from the source model.
        /// </summary>
        public ExtendedProperty Property
        {
            get;
            private set;
        }

        /// <summary>
        /// The target database object that the property belongs to, held here instead of on the
        /// model object.
        /// </summary>
        public ScriptableDatabaseObject DatabaseObject
        {
            get;
            private set;
        }

        public ExtendedPropertyTarget(ExtendedProperty property, ScriptableDatabaseObject databaseObject)
        {
            Property = property;
            DatabaseObject = databaseObject;
        }
    }
}
