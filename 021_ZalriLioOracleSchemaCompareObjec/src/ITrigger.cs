using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Represents a database trigger.
    /// </summary>
    public interface ITrigger : IPLSQLObject, IIsValid, IEditionable, IPLSQLCCFlags
    {
        /// <summary>
        /// Whether or not this trigger is currently enabled. Defaults to <c>true</c> when a trigger is created.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Enabled
        {
            // Compared on the parent, so enabling or disabling a trigger shows up as a change to
            // the trigger itself.
            get;
        }

        /// <summary>
        /// The schema that is containing the table, VIEW, or DATABASE on which the TRIGGER is declared.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string BaseObjectSchema
        {
            // Together with BaseObjectName and BaseObjectType this identifies what the trigger is
            // attached to; any change to them is a difference.
            get;
        }

        /// <summary>
        /// The name of the parent object of the TRIGGER, may be a TABLE, VIEW or DATABASE
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string BaseObjectName
        {
            get;
        }

        /// <summary>
        /// The type of the object on which this trigger is declared. May take the values TABLE,
        /// VIEW or DATABASE.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string BaseObjectType
        {
            get;
        }
    }
}
