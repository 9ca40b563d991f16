using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// How names are made comparable when pairing objects of two databases.
    /// </summary>
    [Flags]
    public enum MappingOptions
    {
        None = 0,
        IgnoreCase = 1,
        IgnoreSpaces = 2,
        IgnoreUnderscores = 4,
        CaseSensitive = None,
        CaseInsensitive = IgnoreCase
    }

    /// <summary>
    /// What a set of mappings needs to know to compare names: whether case matters.
    /// </summary>
    public sealed class MappingContext
    {
        public MappingContext(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
        }

        public bool CaseSensitive { get; }
    }

    public class MappingException : DalbeBexException
    {
        public MappingException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Pairs the objects of two collections (one mapping per pair, or per object found on one side
    /// only), by a key made from each object. A key shared by two objects of one side pairs
    /// neither. Each object is in at most one mapping per side.
    /// </summary>
    public abstract class Mappings<TMapping, T, TContext> : IEnumerable<TMapping>
        where TMapping : Mapping<T>
        where T : class, IDatabaseObject
    {
        private readonly List<TMapping> m_List = new List<TMapping>();
        private readonly Dictionary<string, TMapping> m_Mapping1 = new Dictionary<string, TMapping>();
        private readonly Dictionary<string, TMapping> m_Mapping2 = new Dictionary<string, TMapping>();
        private readonly Func<T, bool, TContext, string> m_PrepareString;

        protected Mappings(Func<T, bool, TContext, string> prepareString)
        {
            m_PrepareString = prepareString;
        }

        protected Mappings(Mappings<TMapping, T, TContext> mappings)
        {
            if (mappings == null)
                return;
            m_PrepareString = mappings.m_PrepareString;
            Context = mappings.Context;
            foreach (var mapping in mappings.m_List)
                RealAdd((TMapping)mapping.Clone());
        }

        public TContext Context { get; protected set; }

        public int Count => m_List.Count;

        public TMapping this[int index] => m_List[index];

        /// <summary>
        /// Makes (and adds) the mapping of the pair; either side may be null.
        /// </summary>
        public abstract TMapping Join(T obj1, T obj2);

        protected virtual bool ShouldInclude(T obj1, T obj2, object extra)
        {
            return true;
        }

        /// <summary>
        /// Replaces a mapping of a pair by one mapping for each side alone.
        /// </summary>
        public virtual void Split(TMapping old1)
        {
            if (old1 == null)
                throw new ArgumentException("Argument must not be null", "old1");
            if (old1.Obj1 != null && old1.Obj2 != null)
            {
                RealRemove(old1);
                Join(old1.Obj1, null);
                Join(null, old1.Obj2);
            }
        }

        public TMapping FromOne(T in1)
        {
            if (in1 == null)
                throw new ArgumentException("Argument must not be null", "in1");
            return FromOne(in1.FullyQualifiedName);
        }

        public TMapping FromOne(string in1)
        {
            TMapping mapping;
            return in1 != null && m_Mapping1.TryGetValue(in1, out mapping) ? mapping : null;
        }

        public TMapping FromTwo(T in2)
        {
            if (in2 == null)
                throw new ArgumentException("Argument must not be null", "in2");
            return FromTwo(in2.FullyQualifiedName);
        }

        public TMapping FromTwo(string in2)
        {
            TMapping mapping;
            return in2 != null && m_Mapping2.TryGetValue(in2, out mapping) ? mapping : null;
        }

        public void Sort()
        {
            m_List.Sort((x, y) => x.CompareTo(y));
        }

        /// <summary>
        /// Pairs the objects of in1 with those of in2 that have the same key (see the class
        /// summary); objects already mapped keep their mapping unless a new pair takes them.
        /// </summary>
        protected void CreateMappings(IEnumerable<T> in1, IEnumerable<T> in2, object extra, bool useFullName)
        {
            var pairedFrom1 = new HashSet<string>();
            if (in1 != null)
            {
                var byKey = KeysOf(m_Mapping2.Values.Where(m => ShouldInclude(null, m.Obj2, extra)), m => m.Obj2, useFullName);
                foreach (var obj in in1)
                {
                    if (!ShouldInclude(obj, null, extra))
                        continue;
                    string key = m_PrepareString(obj, useFullName, Context);
                    TMapping map;
                    byKey.TryGetValue(key, out map);
                    if (map == null)
                    {
                        Join(obj, null);
                    }
                    else if (map.Obj1 == null)
                    {
                        RealRemove(map);
                        byKey[key] = Join(obj, map.Obj2);
                        pairedFrom1.Add(obj.FullyQualifiedName);
                    }
                    else if (map.Obj1 != obj)
                    {
                        Split(map);
                        Join(obj, null);
                        byKey[key] = null;
                    }
                }
            }
            if (in2 != null)
            {
                var byKey = KeysOf(m_Mapping1.Values.Where(m => ShouldInclude(m.Obj1, null, extra)), m => m.Obj1, useFullName);
                foreach (var obj in in2)
                {
                    if (!ShouldInclude(null, obj, extra))
                        continue;
                    string key = m_PrepareString(obj, useFullName, Context);
                    TMapping map;
                    byKey.TryGetValue(key, out map);
                    if (map == null)
                    {
                        Join(null, obj);
                    }
                    else if (map.Obj2 == null)
                    {
                        RealRemove(map);
                        byKey[key] = Join(map.Obj1, obj);
                    }
                    else if (!pairedFrom1.Contains(map.Obj1.FullyQualifiedName) && map.Obj2 != obj)
                    {
                        Split(map);
                        Join(null, obj);
                        byKey[key] = null;
                    }
                }
            }
            Sort();
        }

        // A key held by two mappings maps to null, so that neither is paired by it.
        private Dictionary<string, TMapping> KeysOf(IEnumerable<TMapping> mappings, Func<TMapping, T> side, bool useFullName)
        {
            var byKey = new Dictionary<string, TMapping>();
            foreach (var map in mappings.ToList())
            {
                var key = m_PrepareString(side(map), useFullName, Context);
                byKey[key] = byKey.ContainsKey(key) ? null : map;
            }
            return byKey;
        }

        public void Clear()
        {
            m_List.Clear();
            m_Mapping1.Clear();
            m_Mapping2.Clear();
        }

        public void Add(TMapping mapping)
        {
            RealAdd(mapping);
        }

        public void Remove(TMapping mapping)
        {
            RealRemove(mapping);
        }

        internal void RealRemove(TMapping mapping)
        {
            if (mapping.Obj1 != null)
                m_Mapping1.Remove(mapping.Obj1.FullyQualifiedName);
            if (mapping.Obj2 != null)
                m_Mapping2.Remove(mapping.Obj2.FullyQualifiedName);
            m_List.Remove(mapping);
        }

        /// <summary>
        /// Adds the mapping; a mapping that held either object before is removed, and the partner
        /// it had is mapped alone.
        /// </summary>
        internal void RealAdd(TMapping mapping)
        {
            TMapping map1 = null, map2 = null;
            if (mapping.Obj1 != null)
            {
                map1 = FromOne(mapping.Obj1.FullyQualifiedName);
                if (map1 != null) RealRemove(map1);
                m_Mapping1[mapping.Obj1.FullyQualifiedName] = mapping;
            }
            if (mapping.Obj2 != null)
            {
                map2 = FromTwo(mapping.Obj2.FullyQualifiedName);
                if (map2 != null) RealRemove(map2);
                m_Mapping2[mapping.Obj2.FullyQualifiedName] = mapping;
            }
            if (map1 != null && map1.Obj2 != null && map1.Obj2 != mapping.Obj2)
                Join(null, map1.Obj2);
            if (map2 != null && map2.Obj1 != null && map2.Obj1 != mapping.Obj1)
                Join(map2.Obj1, null);
            m_List.Add(mapping);
        }

        public IEnumerator<TMapping> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
