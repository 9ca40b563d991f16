/*
 * Models a schema object that maps one type to another, with an integer-keyed dictionary of
 * transformation text. MakeReadOnly replaces that dictionary with a read-only wrapper.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Transformation : SchemaObject
    {
                public Transformation(string schema, string name, ILiveDatabase database) : base(schema, name, database) { }

        public string FromTypeName { get; internal set; }

        public string ToTypeName { get; internal set; }

        private IDictionary<int, string> m_Transformations =
            new Dictionary<int, string>();

        public IDictionary<int, string> Transformations
        {
            get { return m_Transformations; }
            private set { m_Transformations = value; }
        }

        internal void MakeReadOnly()
        {
            // Wraps the current dictionary through the private setter, so later reads of
            // Transformations return the wrapper; a second call wraps the wrapper again.
            Transformations = new ReadOnlyDictionaryWrapper<int, string>(Transformations);
        }
    }
}
