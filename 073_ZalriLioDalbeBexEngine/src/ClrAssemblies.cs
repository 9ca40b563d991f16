/*
 * Keeps a database's CLR assemblies in the base keyed collection and also in a dictionary by
 * assembly ID, which Add keeps in step and which the integer indexer and GetAssemblyFromID read.
 * After deserialization each assembly is patched up and entered into the ID dictionary. The
 * database's assembly dependencies are then expanded and the assemblies reordered by dependency.
 * SortByDependency empties the collection and refills it through Add in the dependency graph's
 * order.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents the CLR assemblies within a database.
    /// </summary>
    public sealed class ClrAssemblies : SerializableDatabaseObjectCollection<ClrAssembly>, IPatchUpAfterDeserialization
    {
        private readonly Dictionary<int, ClrAssembly> m_IDList = new Dictionary<int, ClrAssembly>();

        internal ClrAssemblies(NullableBinaryReader reader) : base(reader) {}

        internal ClrAssemblies(bool caseSensitive) : base(caseSensitive) {}        

        protected internal override void SerializeItem(ClrAssembly value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override ClrAssembly DeserializeItem(NullableBinaryReader reader)
        {
            return new ClrAssembly(reader);
        }

        public override void Add(ClrAssembly value)
        {
            base.Add(value);
            // Dictionary.Add throws on a repeated ID, so two assemblies with the same ID cannot
            // both be added.
            m_IDList.Add(value.ID, value);
        }

        internal ClrAssembly GetAssemblyFromID(int id)
        {
            ClrAssembly assembly;
            if (m_IDList.TryGetValue(id, out assembly))
                return assembly;
            return null;
        }

        /// <summary>
        /// Looks up by assembly ID, not by position; returns null when no assembly has that ID.
        /// </summary>
        public override ClrAssembly this[int index]
        {
            get
            {
                ClrAssembly assembly;
                m_IDList.TryGetValue(index, out assembly);
                return assembly;
            }
        }

        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (ClrAssembly item in this)
            {
                item.PatchUpAfterDeserialization(database);
                m_IDList.Add(item.ID, item);
            }
            PatchUpAfterDeserialization();
            database.ExpandClrAssemblyDependencies();
            if (database.Assemblies.Count > 0)
            {
               database.Assemblies.SortByDependency(database.ClrAssemblyDependenciesGraph, true);
            }
        }

        internal void SortByDependency(DependenciesGraph d, bool reverse = false)
        {
            var itemsSorted = new List<ClrAssembly>();
            foreach (int objid in d.SortByDependency(m_IDList.Keys))
            {
                ClrAssembly item;
                if (m_IDList.TryGetValue(objid, out item))
                {
                    itemsSorted.Add(item);
                    // Each ID the graph returns is removed, so any assembly the graph leaves out
                    // stays behind for the check below.
                    m_IDList.Remove(objid);
                }
            }
            Aver.Empty(m_IDList, "Not all assemblies were sorted in dependency order");
            // All three stores are cleared so Add can rebuild the list and both lookups in the new
            // order.
            InnerList.Clear();
            m_IDList.Clear();
            KeyDictionary.Clear();
            if (reverse)
            {
                // Adds the last sorted item first; the patch-up path asks for this reversed order.
                for (int i = itemsSorted.Count - 1; i >= 0; i--)
                    Add(itemsSorted[i]);
            }
            else
            {
                foreach (ClrAssembly item in itemsSorted)
                    Add(item);
            }
        }
    }
}
