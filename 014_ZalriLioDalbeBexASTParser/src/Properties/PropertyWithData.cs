/*
 * Pairs a property with its axis, conflict setting and value. Equality and hashing use only
 * Property and Value, so two entries that differ only in Axis or Conflict count as equal.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class PropertyWithData
    {
        public PropertyWithData(Property property, PropertyAxis axis, PropertyConflict conflict, object propertyValue)
        {
            Property = property;
            Axis = axis;
            Conflict = conflict;
            Value = propertyValue;
        }

        public Property Property { get; }

        public PropertyAxis Axis { get; }

        public PropertyConflict Conflict { get; }

        public object Value { get; }

        public override bool Equals(object obj)
        {
            var temp = obj as PropertyWithData;
            return temp != null && temp.Property.Equals(Property) && temp.Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            return Property.GetHashCode() ^ Value.GetHashCode();
        }
    }
}
