/*
 * Represents a schema synonym: the schema and name of the object it points to, an optional
 * database link, and whether it is editionable. Schema, name and database go to SchemaObject; the
 * other values are set by code in this assembly after construction.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Synonym : SchemaObject, ISynonym
    {
        internal Synonym(string schema, string name, ILiveDatabase database) : base(schema, name, database)
        {}

        public string TargetSchema
        {
            get; internal set;
        }

        public string TargetName
        {
            get; internal set;
        }

        public string DatabaseLink
        {
            get; internal set;
        }

        #region IEditionable Members

        public bool Editionable
        {
            get; internal set;
        }

        #endregion
    }
}
