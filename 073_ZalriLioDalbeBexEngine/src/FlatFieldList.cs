using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A plain ordered list with no keys. Duplicates and nulls are allowed except through
    /// AddIfNotExists.
    /// </summary>
    public sealed class FlatFieldList : IEnumerable<IField>
    {
        private readonly List<IField> m_Fields = new List<IField>();

        public void Add(IField field)
        {
            m_Fields.Add(field);
        }

        public void Remove(IField field)
        {
            // Removes only the first matching entry, and does nothing if the field is not present.
            m_Fields.Remove(field);
        }

        internal void AddIfNotExists(IField value)
        {
            // Uses the field's own equality and is a linear scan, so adding many fields this way
            // costs quadratic time.
            if (!m_Fields.Contains(value))
            {
                m_Fields.Add(value);
            }
        }

        /// <summary>
        /// Gets an enumerator for the collection. Required by System.Collections.IEnumerable.
        /// </summary>
        /// <returns>An enumerator for the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator for the collection. Required by IEnumerable&lt;T&gt;.
        /// </summary>
        /// <returns>An enumerator for the collection.</returns>
        public IEnumerator<IField> GetEnumerator()
        {
            return m_Fields.GetEnumerator();
        }
    }
}
