namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents a collection of <see cref="FieldBinding"/> objects.
    /// </summary>
    public sealed class FieldBindings : KeyedCollection<FieldBinding>
    {
        internal FieldBindings(bool caseSensitive)
            : base(caseSensitive)
        { }

        /// <summary>
        /// Gets the key for the specified value. Required by <see cref="KeyedCollection{TValue}"/>.
        /// </summary>
        /// <param name="value">The value to get the key for.</param>
        /// <returns>The key for the specified value.</returns>
        protected internal override string GetKey(FieldBinding value)
        {
            return this.FieldBindingKey(value);
        }

        /// <summary>
        /// The NUL separator keeps the three parts from running together, so table "a" with field
        /// "bc" cannot collide with table "ab" with field "c". Two bindings for the same field and
        /// object share a key.
        /// </summary>
        private string FieldBindingKey(FieldBinding value)
        {
            // The key is built from the table's current name, so renaming the table or field after
            // adding changes the key the entry was stored under.
            return value.Table.FullyQualifiedName +
                "\0" +
                value.Field.Name +
                "\0" +
                value.BoundObjectName;
        }
    }
}
