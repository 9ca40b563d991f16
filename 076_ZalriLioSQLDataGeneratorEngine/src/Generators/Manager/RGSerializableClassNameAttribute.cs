using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Custom attibute used to mark the SDG type names
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RGSerializableClassNameAttribute : Attribute
    {
        /// <summary>
        /// Initialises the attribure
        /// </summary>
        /// <param name="type">type of the generator</param>
        /// <param name="name">name of the generator</param>
        public RGSerializableClassNameAttribute(Type type, string name)
        {
            // Maps the serialized class name Name to Type.
            Type = type;
            Name = name;
        }

        public Type Type { get; }

        public string Name { get; }
    }
}
