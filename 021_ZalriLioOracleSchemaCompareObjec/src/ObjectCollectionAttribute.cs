using System;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Defines a property as both an object collection and a subset of the schemaset that contains a public read only list of ObjectReferences
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ObjectCollectionAttribute : Attribute
    {
        /// <summary>
        /// This attribute carries no settings. Only its presence on a property has meaning.
        /// </summary>
        public ObjectCollectionAttribute()
        {
        }
    }
}
