using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// One property that differs between an object and its counterpart: the property with its two
    /// values, then the contexts it was found in, outermost (table, …) first: they are added
    /// innermost first, and each goes in just after the property (037's summary view reads the
    /// first context as the top level).
    /// </summary>
    public sealed class EqualityDifference
    {
        /// <summary>
        /// A named place and its value on each side; a null value means the side has none.
        /// </summary>
        public sealed class Context
        {
            public Context(string name, string sourceValue, string targetValue)
            {
                Name = name;
                SourceValue = sourceValue;
                TargetValue = targetValue;
            }

            public string Name { get; private set; }
            public string SourceValue { get; private set; }
            public string TargetValue { get; private set; }

            public override string ToString()
            {
                return string.Format("{0}: {1} / {2}", Name, SourceValue, TargetValue);
            }

            // Two differences found in the same place share it: 037's summary view merges them with Distinct.
            public override bool Equals(object obj)
            {
                var other = obj as Context;
                return other != null && Name == other.Name && SourceValue == other.SourceValue && TargetValue == other.TargetValue;
            }

            public override int GetHashCode()
            {
                return (Name ?? "").GetHashCode() ^ (SourceValue ?? "").GetHashCode() ^ (TargetValue ?? "").GetHashCode();
            }
        }

        private readonly List<Context> m_Location = new List<Context>();

        public EqualityDifference(string name, object valueIn1, object valueIn2)
        {
            Name = name;
            ValueIn1 = valueIn1;
            ValueIn2 = valueIn2;
            m_Location.Add(new Context(name, valueIn1 == null ? null : valueIn1.ToString(), valueIn2 == null ? null : valueIn2.ToString()));
        }

        public string Name { get; private set; }
        public object ValueIn1 { get; private set; }
        public object ValueIn2 { get; private set; }
        public object SourceValue { get { return ValueIn1; } }
        public object TargetValue { get { return ValueIn2; } }
        /// <summary>Set where the two values were compared as free text (definitions, filters).</summary>
        public bool IsFreeText { get; set; }

        /// <summary>
        /// The property itself first, then each context added.
        /// </summary>
        public IEnumerable<Context> Location
        {
            get { return m_Location; }
        }

        public EqualityDifference AddContext(string name)
        {
            return AddContext(name, null, null);
        }

        public EqualityDifference AddContext(string name, string value)
        {
            return AddContext(name, value, value);
        }

        public EqualityDifference AddContext(string name, string sourceValue, string targetValue)
        {
            m_Location.Insert(1, new Context(name, sourceValue, targetValue));
            return this;
        }

        public override string ToString()
        {
            return string.Join(" < ", m_Location.ConvertAll(c => c.ToString()).ToArray());
        }
    }
}
