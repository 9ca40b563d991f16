using System;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
    /// <summary>
    /// One property a PropertyBag shows: its name, type, category and description, with the editor,
    /// converter and attributes the grid uses for it.
    /// </summary>
    public class PropertySpec
    {
        public PropertySpec(string name, Type type, string category, string description)
        {
            Name = name;
            TypeName = type.AssemblyQualifiedName;
            Category = category;
            Description = description;
        }

        public string Name { get; }
        public string TypeName { get; }
        public string Category { get; }
        public string Description { get; }
        public string EditorTypeName { get; set; }
        public string ConverterTypeName { get; set; }
        public Attribute[] Attributes { get; set; }
    }
}
