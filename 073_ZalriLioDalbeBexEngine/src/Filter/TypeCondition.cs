namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.Text;
    using antlr.collections;

    /// <summary>
    ///     <see cref="TypeCondition"/> represents an Object Type condition in a filter expression.
    /// </summary>
    internal sealed class TypeCondition : IEquatable<TypeCondition>
    {
        /// <summary>
        ///     The type of comparison in use
        /// </summary>
        private readonly FilterType m_FilterType;

        /// <summary>
        ///     The type of object compared to <see cref="m_FilterType"/>
        /// </summary>
        private readonly ObjectType m_ObjectType;

        /// <summary>
        ///     Constructor - populate <see cref="TypeCondition"/> from an <see cref="AST"/> condition
        /// </summary>
        public TypeCondition(AST element)
        {
            // Only EQ and NEQ nodes are accepted. Any other node type throws FilterException.
            switch (element.Type)
            {
                case BooleanExpressionParser.EQ:
                    {
                        m_FilterType = FilterType.EQ;
                        break;
                    }
                case BooleanExpressionParser.NEQ:
                    {
                        m_FilterType = FilterType.NEQ;
                        break;
                    }
                default:
                    {
                        throw new FilterException("Incorrect node type " + element);
                    }
            }

            // The second child holds the object type name.
            m_ObjectType = DifferenceFilter.GetObjectType(element.getFirstChild().getNextSibling().getText());
        }

        /// <summary>
        ///     Constructor - populate <see cref="TypeCondition"/> from a <see cref="FilterType"/> and
        ///     <see cref="ObjectType"/>
        /// </summary>
        public TypeCondition(FilterType filterType, ObjectType objectType)
        {
            m_FilterType = filterType;
            m_ObjectType = objectType;
        }

        /// <summary>
        ///     <see cref="FilterType"/> in use for this object
        /// </summary>
        public FilterType FilterType {
            get { return m_FilterType; } 
        }

        /// <summary>
        ///     <see cref="ObjectType"/> in use for this object
        /// </summary>
        public ObjectType ObjectType
        {
            get { return m_ObjectType; }
        }

        #region "Equality Checks"

        /// <summary>
        ///     Check <see cref="TypeCondition"/> equality against another <see cref="TypeCondition"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(TypeCondition obj)
        {
            // Two conditions are equal when both the comparison kind and the object type match.
            return m_FilterType == obj.FilterType && m_ObjectType == obj.ObjectType;
        }

        /// <summary>
        ///     Override .NET Equals to compare against another <see cref="TypeCondition"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(Object obj)
        {
            return obj is TypeCondition other && Equals(other);
        }
        #endregion

        /// <summary>
        ///     Combine both hash codes in a meaningful way to provide a HashCode that can 
        ///     be used generally for hashing.
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            // The hash uses the same two fields as Equals, so equal conditions hash alike.
            return m_FilterType.GetHashCode() ^ m_ObjectType.GetHashCode();
        }

        /// <summary>
        ///     String representation of the object
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            StringBuilder desc = new StringBuilder("@TYPE");

            // A filter type other than EQ or NEQ appends no operator text.
            switch (m_FilterType)
            {
                case FilterType.EQ:
                    {
                        desc.Append(" = ");
                        break;
                    }
                case FilterType.NEQ:
                    {
                        desc.Append(" != ");
                        break;
                    }
            }
            // The type name is written in single quotes, in the same form that the String token
            // reads back.
            desc.Append('\'').Append(DifferenceFilter.GetObjectTypeString(m_ObjectType)).Append('\'');

            return desc.ToString();
        }
    }
}
