using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.DatabaseObjects;
using Type = System.Type;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    /// <summary>
    /// Registry of serializers and deserializers found by reflection over this assembly, built once
    /// in the static constructor.
    /// </summary>
    internal static class SerializerFactory
    {
        private static readonly Dictionary<Type, object> s_Serializers;
        private static readonly Dictionary<Tuple<Type, Type>, object> s_Deserializers;

        static SerializerFactory()
        {
            s_Serializers = new Dictionary<Type, object>();
            s_Deserializers = new Dictionary<Tuple<Type, Type>, object>();
            Dictionary<Type, object> processedClasses = new Dictionary<Type, object>();
            Type[] types;
            try
            {
                types = Assembly.GetAssembly(typeof(SerializerFactory)).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The library now shares its assembly with WPF types, which do not load where WPF
                // is missing (Mono); the serializers are among the types that do load.
                types = e.Types.Where(t => t != null).ToArray();
            }
            // Go through all types in this assembly to determine the types of objects we can serialize
            // (only the serializers' own namespaces, which were the whole of their assembly before)
            foreach (Type type in types.Where(t => t.Namespace != null && t.Namespace.StartsWith(typeof(SerializerFactory).Namespace)))
            {
                SerializerAttribute[] serializerAttrs =
                    (SerializerAttribute[])type.GetCustomAttributes(typeof(SerializerAttribute));
                DeserializerAttribute[] deserializerAttrs =
                    (DeserializerAttribute[])type.GetCustomAttributes(typeof(DeserializerAttribute));

                // A class carrying both attributes, or several of one, gets a single instance
                // shared by all its registrations.
                if (serializerAttrs.Length > 0 || deserializerAttrs.Length > 0)
                {
                    // take existing serializer or create a new one
                    object serObj;
                    // processedClasses is never filled, so this lookup always misses and each
                    // attributed type is instantiated here.
                    if (!processedClasses.TryGetValue(type, out serObj))
                        serObj = Activator.CreateInstance(type);
                    // Dictionary.Add throws on a duplicate key, so two classes registering the
                    // same serialization type make the type initializer fail.
                    Array.ForEach(serializerAttrs, a => s_Serializers.Add(a.SerializationType, serObj));
                    Array.ForEach(deserializerAttrs,
                        a => s_Deserializers.Add(new Tuple<Type, Type>(a.SerializationType, a.ParentType), serObj));
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when no class registered T, and InvalidCastException if the
        /// registered class does not implement ISerializer of T.
        /// </summary>
        public static ISerializer<T> GetSerializer<T>()
        {
            return (ISerializer<T>)s_Serializers[typeof(T)];
        }

        /// <summary>
        /// Lookup is keyed by both the object type and the parent type, so the same object type may
        /// have different readers per parent.
        /// </summary>
        public static IDeserializer<T, TParent> GetDeserializer<T, TParent>()
        {
            object deserializer;
            // IDeserializer is contravariant in its parent, so a reader registered for a base
            // parent (TableObject, IHasConstraints) also reads under a derived one (Table, View).
            if (!s_Deserializers.TryGetValue(new Tuple<Type, Type>(typeof(T), typeof(TParent)), out deserializer))
                deserializer = s_Deserializers.First(d => d.Key.Item1 == typeof(T) && d.Key.Item2.IsAssignableFrom(typeof(TParent))).Value;
            return (IDeserializer<T, TParent>)deserializer;
        }
    }
}
