/*
 * A read-only collection of scripts wrapped around a list, which SerializationList exposes for
 * serialization; changes to that list show through the collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SQLScripts : ReadOnlyCollection<SQLScript>
    {
        internal SQLScripts()
            : this(new List<SQLScript>())
        {}

        public SQLScripts(List<SQLScript> innerList)
            : base(innerList)
        {
            SerializationList = innerList;
        }

        internal List<SQLScript> SerializationList { get; }
    }
}
