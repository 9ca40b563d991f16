using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization
{
    /// <summary>
    /// XmlTypeBinder provides the types involved in Xml serialization and deserialization.
    /// </summary>
    public class XmlTypeBinder : SerializationBinder
    {
        // This list includes all .NET built-in types that are Convertible.
        // See http://msdn.microsoft.com/en-us/library/system.iconvertible.aspx for the list of IConvertible types.
        // Not included are IntPtr and UIntPtr - platform-specific value types that hold a pointer;
        // they are not supported by serialization (see http://msdn.microsoft.com/en-nz/library/system.runtime.serialization.formatterservices.getserializablemembers.aspx )
        private static readonly Dictionary<Type, string> s_MscorlibTypes;
        private readonly Dictionary<Type, Tuple<string, string>> m_TypeNames;
        private readonly Dictionary<string, Type> m_Types;
        private readonly Dictionary<Tuple<string, string>, Type> m_AssemblyTypes;

        /// <summary>
        /// Get a list of the types supported by the type binder.
        /// </summary>
        internal static ICollection<Type> SimpleTypes
        {
            get { return s_MscorlibTypes.Keys; }
        }

        static XmlTypeBinder()
        {
            // Built-in mscorlib types that are IConvertible
            var convertibleIdeas = new[]
                                  {typeof(Boolean), typeof(Byte), typeof(Char), typeof(DateTime), typeof(Decimal),
                                   typeof(Double), typeof(Int16), typeof(Int32), typeof(Int64), typeof(SByte),
                                   typeof(Single), typeof(String), typeof(UInt16), typeof(UInt32), typeof(UInt64)};
            s_MscorlibTypes = new Dictionary<Type, string>(convertibleIdeas.Length);
            foreach (var t in convertibleIdeas)
            {
                s_MscorlibTypes.Add(t, t.Name.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Creates a new XmlTypeBinder with a known list of types.
        /// </summary>
        /// This list of types is not complete - simple data-holding types with names like
        /// bool, byte, char, int, long, single, double, etc. are built-in and not required.
        /// <param name="typeNames">A list of types to add to the binder, with their assembly and type names, in that order.</param>
        public XmlTypeBinder(ICollection<KeyValuePair<Type, Tuple<string, string>>> typeNames)
        {
            m_TypeNames = new Dictionary<Type, Tuple<string, string>>(typeNames.Count + s_MscorlibTypes.Count);
            m_Types = new Dictionary<string, Type>(typeNames.Count + s_MscorlibTypes.Count, StringComparer.OrdinalIgnoreCase);
            m_AssemblyTypes = new Dictionary<Tuple<string, string>, Type>(typeNames.Count + s_MscorlibTypes.Count, new PairEqualityComparer<string, string>(StringComparer.OrdinalIgnoreCase, StringComparer.OrdinalIgnoreCase));
            foreach (var t in s_MscorlibTypes)
            {
                AddType(t.Key, new Tuple<string, string>("mscorlib", t.Value));
            }

            foreach (var pair in typeNames)
            {
                AddType(pair.Key, pair.Value);
            }
        }

        private void AddType(Type type, Tuple<string, string> name)
        {
            m_TypeNames.Add(type, name);
            m_AssemblyTypes.Add(name, type);
            if (m_Types.ContainsKey(name.Item2))
            {
                m_Types[name.Item2] = null; // This type is ambiguous and will fail
                return;
            }
            m_Types.Add(name.Item2, type);
        }

        /// <summary>
        /// Gets the Type for the provided information.
        /// </summary>
        /// Note that if multiple assemblies contain types with the same full name,
        /// an exception will occur unless both assemblyName and typeName are specified.
        /// <param name="typeName">Name of the type.</param>
        /// <returns>The type from the type table.</returns>
        public Type BindToType(string typeName)
        {
            Type type;
            try
            {
                type = m_Types[typeName];
            }
            catch (KeyNotFoundException ex)
            {
                throw new ArgumentException("Type name " + typeName + " does not have a type binding", ex);
            }

            if (type == null)
            {
                throw new ArgumentException("Duplicate type name in different assemblies - specify assembly directly");
            }
            return type;
        }

        /// <summary>
        /// Gets the Type for the provided information.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>The type from the type table.</returns>
        public sealed override Type BindToType(string assemblyName, string typeName)
        {
            try
            {
                return m_AssemblyTypes[new Tuple<string, string>(assemblyName, typeName)];
            }
            catch (KeyNotFoundException ex)
            {
                throw new ArgumentException("Type name " + assemblyName + "." + typeName + " does not have a type binding", ex);
            }
        }

        /// <summary>
        /// Gets the type name and assembly for the provided type.
        /// </summary>
        /// <param name="t">The type to retrieve an assembly/type name pair for.</param>
        /// <returns>A Tuple{string,string}, where the first value is the assembly name and the second value is the type name.</returns>
        public Tuple<string, string> BindToName(Type t)
        {
            try
            {
                return m_TypeNames[t];
            }
            catch (KeyNotFoundException ex)
            {
                throw new ArgumentException("Type " + t.FullName + " does not have a type binding", ex);
            }
        }

        /// <summary>
        /// Gets the type name and assembly for the provided type.
        /// </summary>
        /// <param name="t">The type to retrieve an assembly/type name pair for.</param>
        /// <param name="assemblyName">The name of the assembly for the provided type.</param>
        /// <param name="typeName">The name of the type.</param>
        public override void BindToName(Type t, out string assemblyName, out string typeName)
        {
            var pair = BindToName(t);
            assemblyName = pair.Item1;
            typeName = pair.Item2;
        }

        /// <summary>
        /// Equality comparer for dictionaries of tuple keys
        /// </summary>
        /// <typeparam name="TLeft">Type of left tuple member</typeparam>
        /// <typeparam name="TRight">Type of right tuple member</typeparam>
        private sealed class PairEqualityComparer<TLeft, TRight> : IEqualityComparer<Tuple<TLeft, TRight>>
        {
            private readonly IEqualityComparer<TLeft> m_LeftEqualityComparer;
            private readonly IEqualityComparer<TRight> m_RightEqualityComparer;

            public PairEqualityComparer(IEqualityComparer<TLeft> left, IEqualityComparer<TRight> right)
            {
                m_LeftEqualityComparer = left;
                m_RightEqualityComparer = right;
            }

            public bool Equals(Tuple<TLeft, TRight> x, Tuple<TLeft, TRight> y)
            {
                return m_LeftEqualityComparer.Equals(x.Item1, y.Item1) &&
                       m_RightEqualityComparer.Equals(x.Item2, y.Item2);
            }

            public int GetHashCode(Tuple<TLeft, TRight> obj)
            {
                return m_LeftEqualityComparer.GetHashCode(obj.Item1) ^ m_RightEqualityComparer.GetHashCode(obj.Item2);
            }
        }
    }
}
