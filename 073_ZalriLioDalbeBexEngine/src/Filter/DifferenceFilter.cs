namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using antlr.collections;
    using ZalriLio.Legacy.Serialization;

    /// <summary>
    ///     Decides which differences take part in a deployment. Each object type may have a filter:
    ///     a plain include or exclude of the whole type, or a condition on the objects' names and
    ///     schemas that says which objects to include (include mode) or to exclude (exclude mode).
    ///     Types with no filter are included. Saved as one entry per filtered type, the condition
    ///     written as its expression text.
    /// </summary>
    public class DifferenceFilter : IZalriLioSerializable
    {
        private const string OBJECT_FILTER_TYPE_NAME = "ObjectFilter";
        private const string OBJECT_FILTER_LIST_TYPE_NAME = "ObjectFilterList";

        private readonly Dictionary<ObjectType, ObjectTypeFilter> m_ObjectFilters = new Dictionary<ObjectType, ObjectTypeFilter>();

        /// <summary>
        ///     The filter of one object type. A null <see cref="Filter"/> includes (or excludes)
        ///     the whole type.
        /// </summary>
        public sealed class ObjectTypeFilter
        {
            public ObjectTypeFilter(bool include, IFilterCondition<FilterableObjectId> filter)
            {
                Include = include;
                Filter = filter;
            }

            public bool Include { get; }

            public IFilterCondition<FilterableObjectId> Filter { get; }

            /// <summary>
            ///     A condition with no opinion counts as not met.
            /// </summary>
            internal bool ObjectIncluded(FilterableObjectId left, FilterableObjectId right)
            {
                if (Filter == null)
                    return Include;
                var conditionMet = Filter.ObjectIncluded(left, right) ?? false;
                return Include ? conditionMet : !conditionMet;
            }
        }

        /// <summary>
        ///     Whether names are compared with case. Conditions are built and cloned with it.
        /// </summary>
        public bool CaseSensitive { get; set; }

        public IEnumerable<KeyValuePair<ObjectType, ObjectTypeFilter>> ObjectFilters
        {
            get { return m_ObjectFilters; }
        }

        /// <summary>
        ///     The filter of a type; a type with none is included whole.
        /// </summary>
        public ObjectTypeFilter GetFilter(ObjectType objectType)
        {
            ObjectTypeFilter filter;
            return m_ObjectFilters.TryGetValue(objectType, out filter) ? filter : new ObjectTypeFilter(true, null);
        }

        public void SetObjectTypeFilter(ObjectType objectType, bool include, IFilterCondition<FilterableObjectId> filter)
        {
            if (!CanBeFiltered(objectType))
                throw new FilterException("Objects of type " + objectType + " cannot be filtered");
            m_ObjectFilters[objectType] = new ObjectTypeFilter(include, filter);
        }

        public void SetObjectTypeInclude(ObjectType objectType)
        {
            SetObjectTypeFilter(objectType, true, null);
        }

        public void SetObjectTypeExclude(ObjectType objectType)
        {
            SetObjectTypeFilter(objectType, false, null);
        }

        /// <summary>
        ///     A deep copy: the conditions are cloned too.
        /// </summary>
        public DifferenceFilter Clone()
        {
            var clone = new DifferenceFilter { CaseSensitive = CaseSensitive };
            foreach (var objectFilter in m_ObjectFilters)
            {
                clone.m_ObjectFilters[objectFilter.Key] = new ObjectTypeFilter(objectFilter.Value.Include, objectFilter.Value.Filter == null ? null : objectFilter.Value.Filter.Clone(CaseSensitive));
            }
            return clone;
        }

        /// <summary>
        ///     Whether the filter of the difference's object type includes its objects, and the
        ///     rule for all object types (one with a condition) too.
        /// </summary>
        public bool DifferenceIncluded(Difference difference)
        {
            var ids = FilterableObjectId.GetFilterableObjectIds(difference);
            var objectId = ids.Left ?? ids.Right;
            if (objectId == null)
                return true;
            ObjectTypeFilter filter;
            if (m_ObjectFilters.TryGetValue(ObjectType.All, out filter) && filter.Filter != null && !filter.ObjectIncluded(ids.Left, ids.Right))
                return false;
            return !m_ObjectFilters.TryGetValue(objectId.ObjectType, out filter) || filter.ObjectIncluded(ids.Left, ids.Right);
        }

        /// <summary>
        ///     The types a filter can have rules for, as the rule editor lists them: All first.
        /// </summary>
        public static IEnumerable<ObjectType> ObjectTypes
        {
            get { return new[] { ObjectType.All }.Concat(Enum.GetValues(typeof(ObjectType)).Cast<ObjectType>().Where(t => t != ObjectType.All && CanBeFiltered(t)).Distinct()); }
        }

        public static bool CanBeFiltered(ObjectType objectType)
        {
            return Enum.IsDefined(typeof(ObjectType), objectType) && objectType != ObjectType.None && objectType != ObjectType.Unknown && objectType != ObjectType.Undefined;
        }

        /// <summary>
        ///     The object type a filter expression or file names, by its name in any case.
        /// </summary>
        public static ObjectType GetObjectType(string objectTypeString)
        {
            ObjectType objectType;
            if (string.IsNullOrEmpty(objectTypeString) || !Enum.TryParse(objectTypeString.Replace("''", "'"), true, out objectType) || !CanBeFiltered(objectType))
                throw new FilterException("Unknown object type '" + objectTypeString + "'");
            return objectType;
        }

        public static string GetObjectTypeString(ObjectType objectType)
        {
            return objectType.ToString();
        }

        /// <summary>
        ///     Builds the condition of a filter expression such as
        ///     <c>(@NAME LIKE 'tmp%') AND (@SCHEMA != 'dbo')</c>; an empty expression is no condition.
        /// </summary>
        public static IFilterCondition<FilterableObjectId> ParseCondition(string expression, bool caseSensitive)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return null;
            return BuildCondition(BooleanExpressionParser.Parse(expression), caseSensitive);
        }

        private static IFilterCondition<FilterableObjectId> BuildCondition(AST node, bool caseSensitive)
        {
            switch (node.Type)
            {
                case BooleanExpressionParser.OR:
                    return new OR<FilterableObjectId>(Children(node).Select(c => BuildCondition(c, caseSensitive)));
                case BooleanExpressionParser.AND:
                    return new AND<FilterableObjectId>(Children(node).Select(c => BuildCondition(c, caseSensitive)));
                case BooleanExpressionParser.NOT:
                    return new NOT<FilterableObjectId>(BuildCondition(node.getFirstChild(), caseSensitive));
                default:
                    if (node.getFirstChild() != null && node.getFirstChild().Type == BooleanExpressionParser.TYPE)
                        throw new FilterException("An object type filter cannot test @TYPE: " + node);
                    return Condition.FromAst(node, caseSensitive);
            }
        }

        private static IEnumerable<AST> Children(AST node)
        {
            for (var child = node.getFirstChild(); child != null; child = child.getNextSibling())
                yield return child;
        }

        #region IZalriLioSerializable Members

        public int Version
        {
            get { return 1; }
        }

        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType(OBJECT_FILTER_TYPE_NAME, typeof(SerializedObjectFilter));
            formatter.AddType(OBJECT_FILTER_LIST_TYPE_NAME, typeof(List<SerializedObjectFilter>));
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            formatter.Write("caseSensitive", CaseSensitive);
            formatter.Write<SerializedObjectFilter>("objectFilters", m_ObjectFilters
                .Select(f => new SerializedObjectFilter(f.Key, f.Value.Include, f.Value.Filter == null ? string.Empty : f.Value.Filter.ToString()))
                .ToList());
        }

        /// <summary>
        ///     Only version 1 is understood; reading replaces every filter this object had.
        /// </summary>
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            if (versionId != 1)
                return false;
            AddTypes(formatter);
            CaseSensitive = formatter.ReadBool("caseSensitive");
            m_ObjectFilters.Clear();
            foreach (var objectFilter in formatter.ReadList<SerializedObjectFilter>("objectFilters"))
            {
                SetObjectTypeFilter(GetObjectType(objectFilter.ObjectTypeName), objectFilter.Include, ParseCondition(objectFilter.Expression, CaseSensitive));
            }
            return true;
        }

        /// <summary>
        ///     One object type's filter as written to file.
        /// </summary>
        internal sealed class SerializedObjectFilter : IZalriLioSerializable
        {
            public SerializedObjectFilter()
            { }

            public SerializedObjectFilter(ObjectType objectType, bool include, string expression)
            {
                ObjectTypeName = GetObjectTypeString(objectType);
                Include = include;
                Expression = expression;
            }

            public string ObjectTypeName { get; private set; }

            public bool Include { get; private set; }

            public string Expression { get; private set; }

            public int Version
            {
                get { return 1; }
            }

            public void Serialize(ISerializeFormatter formatter)
            {
                formatter.Write("objectType", ObjectTypeName);
                formatter.Write("include", Include);
                formatter.Write("expression", Expression);
            }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                if (versionId != 1)
                    return false;
                ObjectTypeName = formatter.ReadString("objectType");
                Include = formatter.ReadBool("include");
                Expression = formatter.ReadString("expression", true) ?? string.Empty;
                return true;
            }
        }

        #endregion
    }
}
