using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// How a member of an object-model interface takes part in comparison: not at all (None), as a
    /// value of its owner (Parent), or as an object compared in its own right (Class).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ComparisonAttribute : Attribute
    {
        public ComparisonAttribute(ComparisonType type)
        {
            Type = type;
        }

        public ComparisonType Type { get; }
    }

    /// <summary>
    /// How the items of a collection member are compared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CollectionComparisonAttribute : Attribute
    {
        public CollectionComparisonAttribute(ComparisonType type)
        {
            Type = type;
        }

        public ComparisonType Type { get; }
    }

    /// <summary>
    /// The member is compared only when any one of the options named by its attributes is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ComparisonIfAnyOptionSetAttribute : Attribute
    {
        public ComparisonIfAnyOptionSetAttribute(Option option)
        {
            Option = option;
        }

        public Option Option { get; }
    }
}
