using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    /// <summary>
    /// Applied to static generator classes
    /// and used for providing the button dialog UI label and
    /// the ability to return it's origional type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GeneratorAttribute : Attribute
    {
        /// <summary>
        /// Category, display name and description are stored as given. None is checked for null.
        /// </summary>
        public GeneratorAttribute(Type returnType, string category, string displayName, string description)
        {
            ReturnType = returnType;
            Category = category;
            DisplayName = displayName;
            Description = description;
        }

        /// <summary>
        /// The type of value the generator produces.
        /// </summary>
        public Type ReturnType { get; }

        /// <summary>
        /// The name shown as the UI Label
        /// throughout the application when generators are used.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// The description shown as the mouse over float
        /// when selecting a specific generator.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// A default score for the generator (-1 unless set).
        /// </summary>
        public int DefaultScore { get; set; } = -1;

        /// <summary>
        /// A category to group together/further separate commonly used generators
        /// </summary>
        public string Category { get; }
    }
}
