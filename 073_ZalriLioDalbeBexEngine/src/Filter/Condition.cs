namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using antlr.collections;

    /// <summary>
    ///     One comparison of an object's name or schema with a text, as written in a filter
    ///     expression: for example <c>@NAME LIKE 'tmp%'</c>. The text keeps the form it has between
    ///     the quotes of the expression, so a quote in it is doubled.
    /// </summary>
    public sealed class Condition : IFilterCondition<FilterableObjectId>, IEquatable<IFilterCondition<FilterableObjectId>>
    {
        private readonly bool m_CaseSensitive;
        private readonly string m_Escape;
        private readonly Regex m_LikePattern;

        public Condition(bool caseSensitive, FilterOn filterOn, FilterType filterType, string filterExpression)
            : this(caseSensitive, filterOn, filterType, filterExpression, null)
        { }

        private Condition(bool caseSensitive, FilterOn filterOn, FilterType filterType, string filterExpression, string escape)
        {
            m_CaseSensitive = caseSensitive;
            m_Escape = escape;
            FilterOn = filterOn;
            FilterType = filterType;
            FilterExpression = filterExpression;
            if (filterType == FilterType.LIKE || filterType == FilterType.NLIKE)
                m_LikePattern = LikeToRegex(Value, string.IsNullOrEmpty(escape) ? (char?)null : escape.Replace("''", "'")[0], caseSensitive);
        }

        /// <summary>
        ///     Populate from a comparison node of a parsed expression: the operator, with the field
        ///     and the text (and, for LIKE, an ESCAPE node) as its children.
        /// </summary>
        internal static Condition FromAst(AST element, bool caseSensitive)
        {
            FilterType filterType;
            switch (element.Type)
            {
                case BooleanExpressionParser.EQ: filterType = FilterType.EQ; break;
                case BooleanExpressionParser.NEQ: filterType = FilterType.NEQ; break;
                case BooleanExpressionParser.LIKE: filterType = FilterType.LIKE; break;
                case BooleanExpressionParser.NotLike: filterType = FilterType.NLIKE; break;
                default: throw new FilterException("Incorrect node type " + element);
            }

            var field = element.getFirstChild();
            FilterOn filterOn;
            switch (field.Type)
            {
                case BooleanExpressionParser.NAME: filterOn = FilterOn.Name; break;
                case BooleanExpressionParser.SCHEMA: filterOn = FilterOn.Schema; break;
                default: throw new FilterException("Incorrect field " + field);
            }

            var text = field.getNextSibling();
            var escape = text.getNextSibling();
            return new Condition(caseSensitive, filterOn, filterType, text.getText(), escape != null ? escape.getFirstChild().getText() : null);
        }

        public FilterOn FilterOn { get; }

        public FilterType FilterType { get; }

        public string FilterExpression { get; }

        /// <summary>
        ///     The expression with its doubled quotes made single.
        /// </summary>
        private string Value
        {
            get { return FilterExpression.Replace("''", "'"); }
        }

        /// <summary>
        ///     Included when the object on either side meets the condition; with no object on
        ///     either side there is no opinion.
        /// </summary>
        public bool? ObjectIncluded(FilterableObjectId objectIn1, FilterableObjectId objectIn2)
        {
            if (objectIn1 == null && objectIn2 == null)
                return null;
            return (objectIn1 != null && Meets(objectIn1)) || (objectIn2 != null && Meets(objectIn2));
        }

        private bool Meets(FilterableObjectId objectId)
        {
            var value = (FilterOn == FilterOn.Name ? objectId.Name : objectId.Owner) ?? string.Empty;
            switch (FilterType)
            {
                case FilterType.EQ:
                    return string.Equals(value, Value, m_CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                case FilterType.NEQ:
                    return !string.Equals(value, Value, m_CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
                case FilterType.LIKE:
                    return m_LikePattern.IsMatch(value);
                default:
                    return !m_LikePattern.IsMatch(value);
            }
        }

        /// <summary>
        ///     A T-SQL LIKE pattern as a regular expression: % is any text, _ any one character,
        ///     [...] and [^...] a set of characters; the escape character makes the next one plain.
        /// </summary>
        private static Regex LikeToRegex(string pattern, char? escape, bool caseSensitive)
        {
            var regex = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                int close;
                if (escape.HasValue && c == escape.Value && i + 1 < pattern.Length)
                    regex.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '%')
                    regex.Append(".*");
                else if (c == '_')
                    regex.Append('.');
                else if (c == '[' && (close = pattern.IndexOf(']', i + 1)) > i + 1)
                {
                    var set = pattern.Substring(i + 1, close - i - 1);
                    var negated = set.StartsWith("^");
                    regex.Append(negated ? "[^" : "[").Append((negated ? set.Substring(1) : set).Replace(@"\", @"\\").Replace("[", @"\[")).Append(']');
                    i = close;
                }
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            return new Regex(regex.ToString(), RegexOptions.Singleline | (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase | RegexOptions.CultureInvariant));
        }

        public IFilterCondition<FilterableObjectId> Clone(bool caseSensitive)
        {
            return new Condition(caseSensitive, FilterOn, FilterType, FilterExpression, m_Escape);
        }

        public bool Equals(IFilterCondition<FilterableObjectId> other)
        {
            var condition = other as Condition;
            return condition != null && condition.FilterOn == FilterOn && condition.FilterType == FilterType &&
                   condition.FilterExpression == FilterExpression && condition.m_Escape == m_Escape;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IFilterCondition<FilterableObjectId>);
        }

        public override int GetHashCode()
        {
            return FilterOn.GetHashCode() ^ FilterType.GetHashCode() ^ (FilterExpression ?? string.Empty).GetHashCode();
        }

        /// <summary>
        ///     The condition as the expression parser reads it back, for example @SCHEMA != 'dbo'.
        /// </summary>
        public override string ToString()
        {
            var description = new StringBuilder(FilterOn == FilterOn.Name ? "@NAME" : "@SCHEMA");
            switch (FilterType)
            {
                case FilterType.EQ: description.Append(" = "); break;
                case FilterType.NEQ: description.Append(" != "); break;
                case FilterType.LIKE: description.Append(" LIKE "); break;
                default: description.Append(" NOT LIKE "); break;
            }
            description.Append('\'').Append(FilterExpression).Append('\'');
            if (m_Escape != null)
                description.Append(" ESCAPE '").Append(m_Escape).Append('\'');
            return description.ToString();
        }
    }
}
