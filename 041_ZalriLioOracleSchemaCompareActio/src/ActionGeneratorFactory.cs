/*
 * Builds one action generator per difference type. The static constructor scans this assembly's
 * types once for the marking attribute and records a map from difference type to generator class.
 * Each factory instance then creates a fresh generator of every mapped class. Only after all of
 * them exist does it initialize each one with itself and the shared actions, so a generator can
 * reach its peers through GetGenerator. Lookups index the dictionary directly, so an unmapped
 * difference type throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    sealed class ActionGeneratorFactory
    {
        /// <summary>
        /// Maps each difference type to its tagged generator class; filled once by the static
        /// constructor and read by every factory instance.
        /// </summary>
        static readonly Dictionary<Type, Type> s_GeneratorTypes;

        readonly Dictionary<Type, IActionGenerator> m_Generators;

        static ActionGeneratorFactory()
        {
            s_GeneratorTypes = new Dictionary<Type, Type>();

            Type[] types;
            try
            {
                types = Assembly.GetAssembly(typeof(ActionGeneratorFactory)).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The assembly now also holds WPF types, which do not load where WPF is missing
                // (Mono); the generators are among the types that do load.
                types = Array.FindAll(e.Types, type => type != null);
            }
            foreach (Type generatorType in types)
            {
                ActionGeneratorAttribute attribute;
                try
                {
                    attribute = (ActionGeneratorAttribute)Attribute.GetCustomAttribute(generatorType, typeof(ActionGeneratorAttribute));
                }
                catch (System.IO.FileNotFoundException)
                {
                    // A WPF window loads, but its base's attributes don't where WPF is missing.
                    continue;
                }
                if (attribute != null)
                {
                    // Add throws ArgumentException if two classes name the same difference type,
                    // which makes the type initializer fail.
                    s_GeneratorTypes.Add(attribute.DifferenceType, generatorType);
                }
            }
        }

        public ActionGeneratorFactory(SyncActions actions)
        {
            m_Generators = new Dictionary<Type, IActionGenerator>(s_GeneratorTypes.Count);

            foreach (var kvp in s_GeneratorTypes)
            {
                // Activator needs a public parameterless constructor on each generator class.
                m_Generators.Add(kvp.Key, (IActionGenerator)Activator.CreateInstance(kvp.Value));
            }

            // Initialization is a second pass so every generator already exists when any of them
            // asks the factory for another.
            foreach (IActionGenerator generator in m_Generators.Values)
            {
                generator.Initialize(this, actions);
            }
        }

        public ActionGenerator<T> GetGenerator<T>() where T : IDifference
        {
            // The cast throws InvalidCastException if the class registered for T does not derive
            // from ActionGenerator<T>.
            return (ActionGenerator<T>)m_Generators[typeof(T)];
        }

        public IActionGenerator GetGenerator(Type t)
        {
            return m_Generators[t];
        }
    }
}
