/*
 * A read-only view of a table's fields over a list that internal code can still change through
 * InnerList. The name indexer honours CaseSensitive, while GetFieldIndex always compares names
 * exactly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGFields : ReadOnlyCollection<SDGField>
    {
        internal SDGFields()
            : this(new List<SDGField>())
        {}

        /// <summary>
        /// ReadOnlyCollection wraps the given list rather than copying it, so changes made through
        /// InnerList show through this collection.
        /// </summary>
        internal SDGFields(List<SDGField> innerList)
            : base(innerList)
        {
            InnerList = innerList;
        }

        internal List<SDGField> InnerList { get; }

        internal bool CaseSensitive
        {
            get; set;
        }

        internal List<SDGField> SerializationList
        {
            get { return InnerList; }
        }

        public SDGField this[string name]
        {
            // Returns the first match, or null if none matches. The ignore-case argument is
            // !CaseSensitive.
            get { return InnerList.FirstOrDefault(field => (string.Compare(field.Name, name, !CaseSensitive) == 0)); }
        }

        /// <summary>
        /// Uses exact, case-sensitive equality whatever CaseSensitive says. For example, "ID" finds
        /// no match for a field named "id" and returns -1, although the indexer would match it when
        /// CaseSensitive is false.
        /// </summary>
        public int GetFieldIndex(string fieldName)
        {
            for(var idxAt = 0; idxAt < InnerList.Count; idxAt++)
            {
                if(InnerList[idxAt].Name == fieldName)
                {
                    return idxAt;
                }
            }

            return -1;
        }
    }
}
