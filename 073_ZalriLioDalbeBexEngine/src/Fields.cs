using System.ComponentModel;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents a collection of <see cref="IField"/> objects.
    /// </summary>
    public sealed class Fields : DatabaseObjectCollection<IField>
    {
        private int m_OrdinalCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="Fields"/> class.
        /// </summary>
        /// <param name="caseSensitive">Specifies whether key comparisons are case-sensitive.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Fields(bool caseSensitive)
            : base(caseSensitive)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fields"/> class.
        /// </summary>
        /// <param name="caseSensitive">Specifies whether key comparisons are case-sensitive.</param>
        /// <param name="count">The number of fields that need to be inserted.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Fields(bool caseSensitive, int count)
            : base(caseSensitive, count)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fields"/> class.
        /// </summary>
        /// <param name="fields">An existing <see cref="Fields"/> collection to copy it's settings from.</param>
        public Fields(Fields fields)
            : base(fields.CaseSensitive, fields.Count)
        {
            foreach (var field in fields)
            {
                this.Add(field);
            }
        }

        /// <summary>
        /// Determines if a field with a specified field name is included in the collection.
        /// </summary>
        /// <param name="name">The field name to search for.</param>
        /// <returns>True or false indicating whether the specified field collection contains the 
        /// specified field name.</returns>
        internal bool ContainsField(string name)
        {
            return this.ContainsKey(name);
        }

        /// <summary>
        /// Gets the name of a field. Required by <see cref="KeyedCollection{TValue}"/>.
        /// </summary>
        /// <param name="value">The field to get the name key for.</param>
        /// <returns>The name of the specified field.</returns>
        protected internal override string GetKey(IField value)
        {
            return value.Name;
        }

        /// <summary>
        /// Adds an object to the collection, and assigns a unique ordinal value to it, if no
        /// ordinal value has already been assigned.
        /// </summary>
        /// <param name="value">An <see cref="IField"/> to add to the collection.</param>
        public override void Add(IField value)
        {
            // An ordinal of -1 means unassigned, and only then is the running count used. Fields
            // that arrive with an ordinal keep it.
            if (value.Ordinal == -1)
            {
                value.Ordinal = m_OrdinalCount;
            }

            // The counter advances on every add, including preset ones. The next unassigned field
            // therefore gets its position in add order, and it can repeat an ordinal that a preset
            // field already holds.
            m_OrdinalCount++;
            base.Add(value);
        }

        /// <summary>
        /// Gets the full name of an object out of the collection.
        /// </summary>
        /// <param name="value">The object to get the name of</param>
        /// <returns>The full name of an object</returns>
        protected override string GetObjectNameForException(IField value)
        {
            // A field with no table or view gives a name starting with a bare dot.
            return string.Format("{0}.{1}", value.TableOrView?.FullyQualifiedName, GetKey(value));
        }

        /// <summary>
        /// Determines if this fields collection has all of the fields specified by a fields
        /// collection data struct.
        /// </summary>
        /// <param name="fieldsToCheck">The collection of fields to check for.</param>
        /// <returns>True or false indicating whether all of the fields in the specified
        /// structure are present.</returns>
        internal bool HasAllFields(Fields fieldsToCheck)
        {
            return HasAllFields(fieldsToCheck.Select(x => x.Name));
        }

        /// <summary>
        /// Determines if this fields collection has all of the fields specified by a fields
        /// collection data struct.
        /// </summary>
        /// <param name="fieldsToCheck">The collection of field names to check for.</param>
        /// <returns>True or false indicating whether all of the fields in the specified 
        /// structure are present.</returns>
        internal bool HasAllFields(System.Collections.Generic.IEnumerable<string> fieldsToCheck)
        {
            // Relies on the indexer returning null for a missing name rather than throwing. An
            // empty input yields true.
            return fieldsToCheck.All(field => this[field] != null);
        }

        /// <summary>
        /// Only the key dictionary is touched. The stored field keeps its place in the collection.
        /// </summary>
        internal void RenameField(IField value, string newName)
        {
            // The old key must be removed before Name changes, because GetKey reads the name.
            this.KeyDictionary.Remove(value.Name);
            value.Name = newName;
            // This throws if newName is already a key, and by then the old key is gone and the
            // name has already changed.
            this.KeyDictionary.Add(newName, value);
        }

        /// <summary>
        /// Return a new collection of the fields except the Graph fields
        /// </summary>
        public Fields ExceptGraphFields()
        {
            // Count is only a capacity hint. Fields keep their existing ordinals because none is
            // -1 again, unless they were still unassigned.
            Fields returnFields = new Fields(CaseSensitive, Count);

            // This is a shallow copy, so the returned collection shares the same field objects.
            // Renaming a field in one collection leaves the other's keys stale.
            foreach (var field in this.Where(f => f.GraphType == GraphType.None))
            {
                returnFields.Add(field);
            }

            return returnFields;
        }
    }
}
