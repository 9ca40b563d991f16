/*
 * Describe unique indexes by name and column list; both types expose read-only views, and
 * SDGUniqueConstraints keeps its wrapped list in InnerList so internal code can add constraints
 * that the read-only view then shows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGUniqueConstraint
    {
        public ReadOnlyCollection<string> FieldNames { get; private set; }
        public string IndexName { get; private set; }

        public SDGUniqueConstraint(string indexName, List<string> fieldNames)
        {
            IndexName = indexName;
            // A null list throws here.
            FieldNames = fieldNames.AsReadOnly();
        }
    }

    public class SDGUniqueConstraints : ReadOnlyCollection<SDGUniqueConstraint>
    {
        internal List<SDGUniqueConstraint> InnerList { get; private set; }

        internal SDGUniqueConstraints()
            : this(new List<SDGUniqueConstraint>())
        {
        }

        internal SDGUniqueConstraints(List<SDGUniqueConstraint> innerList)
            : base(innerList)
        {
            InnerList = innerList;
        }
    }
}
