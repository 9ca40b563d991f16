/*
 * Provides two helpers for the action scripters. The first is an attribute that marks a method as
 * the scripter for one action type. The second is a small cache holding one value per set of null
 * column indexes. The cache compares keys by content, so two different Set instances with the same
 * indexes reach the same entry. Every lookup is a linear scan of its list.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle.ActionScripters
{
    /// <summary>
    /// OracleSynchronizationScripter.Execute reads this attribute and maps ActionType to the marked
    /// method; only a single instance per method is allowed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    class ActionScripterAttribute : Attribute
    {
        private readonly Type m_ActionType;

        public ActionScripterAttribute(Type actionType)
        {
            m_ActionType = actionType;
        }

        public Type ActionType
        {
            get { return m_ActionType; }
        }
    }

    /// <summary>
    /// Lookup and insert both scan every entry, so their cost grows with the number of distinct
    /// null-column patterns stored.
    /// </summary>
    class ColumnCache<T>
    {

        public bool TryGetValue(Set<int> nullColumns, out T variable)
        {
            foreach (var columnPair in m_Variables)
            {
                if (Matches(columnPair.Item1, nullColumns))
                {
                    variable = columnPair.Item2;
                    return true;
                }
            }

            variable = default(T);
            return false;
        }

        public T this[Set<int> nullColumns]
        {
            set
            {
                for (int i = 0; i < m_Variables.Count; i++)
                {
                    if (Matches(m_Variables[i].Item1, nullColumns))
                    {
                        // Replacing keeps the entry's position in the list and stores the new key
                        // instance in place of the old one.
                        m_Variables[i] = new Tuple<Set<int>,T>(nullColumns, value);
                        return;
                    }
                }
                m_Variables.Add(new Tuple<Set<int>, T>(nullColumns, value));
            }
            get
            {
                T variable;
                if (TryGetValue(nullColumns, out variable))
                    return variable;
                // The getter fails with ArgumentException when no stored key matches; TryGetValue
                // avoids the throw.
                throw new ArgumentException("Missing");
            }
        }

        /// <summary>
        /// Equal counts plus every element of a being in b make the sets equal; for example, {1,3}
        /// matches {3,1} but not {1,3,4}.
        /// </summary>
        static bool Matches(Set<int> a, Set<int> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }

            foreach (int columnIndex in a)
            {
                if (!b.Contains(columnIndex))
                {
                    return false;
                }
            }
            return true;
        }

        private readonly List<Tuple<Set<int>, T>> m_Variables = new List<Tuple<Set<int>, T>>();
    }
}
