using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Contains collection of user defined types.
    /// </summary>
    public sealed class UserDefinedTypes : SerializableDatabaseObjectCollection<UserDefinedType>, IPatchUpAfterDeserialization
    {
        internal UserDefinedTypes(NullableBinaryReader reader) : base(reader) { }

        /// <summary>
        /// Serializes the item.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="writer">The writer.</param>
        protected internal override void SerializeItem(UserDefinedType value, NullableBinaryWriter writer)
            => value.Serialize(writer);

        protected internal override UserDefinedType DeserializeItem(NullableBinaryReader reader)
            => new UserDefinedType(reader);

        /// <summary>
        /// Initializes a new instance of the <see cref="T:UserDefinedTypes"/> class.
        /// </summary>
        internal UserDefinedTypes(bool caseSensitive)
            : base(caseSensitive) { }

        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            // The collection is patched before its items here, whereas Users patches items first.
            PatchUpAfterDeserialization();

            foreach (UserDefinedType userDefinedType in this)
            {
                userDefinedType.PatchUpAfterDeserialization(database);
            }
        }
        
        /// <summary>
        /// Sort the Enumerable by dependency order
        /// </summary>
        /// <remarks>
        /// UDTs created from scripts return the ID of the schema-bound view that the UDT is a part of. These are sorted in an order that the views are created.
        /// UDTs created from DBs should all be 0.
        /// This function first checks that the ids are all zero and then returns the list as-is, since we only want to convert a list if we know it will be reordered.
        /// </remarks>
        public IEnumerable<UserDefinedType> SortByDependency(Model.Dependencies.DependenciesGraph dependenciesGraph)
        {
            // When every ID is zero there is nothing to order by, so the collection itself is
            // returned unchanged and no copy is made.
            if (this.All(udt => udt.ID == 0))
            {
                return this;
            }

            // A list copy is taken so the lookup below can use List.Find.
            var UDTs = new List<UserDefinedType>(this);
            // The graph's order is reversed before use, so the UDT sequence runs opposite to what
            // SortByDependency on the graph returns.
            var sortedById = dependenciesGraph.SortByDependency(UDTs.Select(udt => udt.ID)).Reverse();

            // Each sorted ID maps back to the first UDT with that ID; an ID not in the collection
            // yields null, and duplicate IDs repeat the first match.
            return sortedById.Select(id => UDTs.Find(udt => udt.ID == id));
        }
    }
}
