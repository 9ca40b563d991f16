using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A function or view whose WITH SCHEMABINDING has to be removed before an object it is bound
    /// to can change.
    /// </summary>
    public sealed class SchemaBinding
    {
        internal SchemaBinding(Function function)
        {
            BoundObject = function;
            ID = function.ID;
        }

        internal SchemaBinding(View view)
        {
            BoundObject = view;
            ID = view.ID;
        }

        public IDatabaseObject BoundObject { get; private set; }

        internal int ID { get; private set; }
    }

    /// <summary>
    /// The schema bindings to remove, keyed by the bound object's id.
    /// </summary>
    public sealed class SchemaBindings : KeyedCollection<SchemaBinding>
    {
        internal SchemaBindings(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override string GetKey(SchemaBinding value)
        {
            return value.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal bool ContainsID(int id)
        {
            return ContainsKey(id.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reorders the bindings so an object comes after those it depends on (before them when
        /// reverse is true); bindings the graph does not know keep their place at the end.
        /// </summary>
        internal void SortByDependency(DependenciesGraph graph, bool reverse)
        {
            var byId = new Dictionary<int, SchemaBinding>();
            foreach (var binding in InnerList)
                byId[binding.ID] = binding;

            var sorted = new List<SchemaBinding>();
            foreach (int id in graph.SortByDependency(byId.Keys))
            {
                SchemaBinding binding;
                if (byId.TryGetValue(id, out binding))
                {
                    sorted.Add(binding);
                    byId.Remove(id);
                }
            }
            if (reverse)
                sorted.Reverse();
            foreach (var binding in InnerList)
            {
                if (byId.ContainsKey(binding.ID))
                    sorted.Add(binding);
            }

            InnerList.Clear();
            KeyDictionary.Clear();
            foreach (var binding in sorted)
                Add(binding);
        }
    }
}
