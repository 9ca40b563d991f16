using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    ///  Type manager and loader of generator types
    /// </summary>
    [Serializable]
    internal class GeneratorTypeManager
    {
        private static readonly ILog s_Log = LogManager.GetLogger("GeneratorTypeManager");
        /// <summary>
        /// The single shared instance; the constructor is private.
        /// </summary>
        public static readonly GeneratorTypeManager TypeManager = new GeneratorTypeManager();

        readonly Dictionary<string, Type> m_GeneratorTypes = new Dictionary<string, Type>();
        readonly Dictionary<string, string> m_GeneratorNameOverrides = new Dictionary<string, string>();
        readonly Dictionary<Type, string> m_GeneratorNames = new Dictionary<Type, string>();
        readonly Type m_GeneratorType = typeof(IGenerator);
        readonly object m_LoadLock = new object(); // lock for loading types
        readonly Dictionary<string, RGSerializableClassNameAttribute> m_SerializeAttribs = new Dictionary<string, RGSerializableClassNameAttribute>();

        /// <summary>
        /// Constructs a Generator Type maanger
        /// </summary>
        private GeneratorTypeManager()
        {
            // These names resolve to the types' newer full names, so stored projects that use the
            // old names still load.
            m_GeneratorNameOverrides.Add("ZalriLio.SQLDataGenerator.ExpressionGenerators.RegexpGenerator", "ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp.RegexpGenerator");
            m_GeneratorNameOverrides.Add("ZalriLio.SQLDataGenerator.ExpressionGenerators.PythonGenerator", "ZalriLio.SQLDataGenerator.ExpressionGenerators.Python.PythonScriptGenerator");
        }

        /// <summary>
        /// Gets the generator type from the manager
        /// </summary>
        /// <param name="name">name of the gerator</param>
        /// <returns>generator type</returns>
        public Type this[string name]
        {
            get
            {
                // The overrides are only set in the constructor and are read without the lock.
                if (m_GeneratorNameOverrides.ContainsKey(name))
                {
                    name = m_GeneratorNameOverrides[name];
                }
                lock (m_LoadLock)
                {
                    Type type;
                    m_GeneratorTypes.TryGetValue(name, out type);
                    return type;
                }
            }
        }

        /// <summary>
        /// Gets the generator name from type
        /// </summary>
        /// <param name="name">generator type</param>
        /// <returns>generator name</returns>
        public string this[Type name]
        {
            get
            {
                lock (m_LoadLock)
                {
                    string value;
                    m_GeneratorNames.TryGetValue(name, out value);
                    return value;
                }
            }
        }

        /// <summary>
        /// Load the generator types present in the assembly
        /// </summary>
        /// <param name="assembly">assembly containing the generators</param>
        /// <returns>true if successful false otherwise</returns>
        public bool AddAssemblyGenerators(Assembly assembly)
        {
            bool loaded = false;
            // All three maps are changed only under this lock, which is the same lock the indexers
            // use.
            lock (m_LoadLock) // protect add from internal modifications.
            {
                /*
                 *  Since we're being at such  a low level, we need to trap
                 *  any exceptions in this till. That way, if a bad assembly happens
                 *  to get in, we can record the problem in the log and keep going,
                 *  rather than crashing.
                 *  So, we wrap this in a catch block below
                 */
                try
                {
                    // Types that cannot load (e.g. WPF types under Mono) are skipped; the
                    // rest of the assembly registers.
                    foreach (Type type in LoadableTypes(assembly))
                    {
                        // The first assembly to register a full name keeps it; later duplicates
                        // are ignored.
                        if (m_GeneratorType.IsAssignableFrom(type) &&
                            !m_GeneratorTypes.ContainsKey(type.FullName))
                        {
                            m_GeneratorTypes[type.FullName] = type;
                            m_GeneratorNames[type] = type.FullName;

                        }
                    }

                    // Only attributes on the assembly itself are read, not those on its types. For
                    // a repeated Name, the first one registered wins.
                    foreach (RGSerializableClassNameAttribute generatorSerializeAttrib in
                        (RGSerializableClassNameAttribute[])assembly.GetCustomAttributes(typeof(RGSerializableClassNameAttribute), false))
                    {
                        if (!m_SerializeAttribs.ContainsKey(generatorSerializeAttrib.Name))
                        {
                            m_SerializeAttribs.Add(generatorSerializeAttrib.Name, generatorSerializeAttrib);
                        }
                    }
                    loaded = true;
                }
                catch (Exception ex)
                {
                    s_Log.Error(string.Format("Assembly '{0}' Problem loading Error {1}", assembly, ex.Message), ex);
                }
            }
            return loaded;
        }

        /// <summary>
        /// Reads m_SerializeAttribs under the load lock.
        /// </summary>
        public void AddSerializableTypes(ISerializeFormatter formatter)
        {
            lock (m_LoadLock)
            {
                foreach (var pair in m_SerializeAttribs)
                {
                    formatter.AddType(pair.Key, pair.Value.Type);
                }
            }
        }


        internal static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                s_Log.Debug(string.Format("Assembly '{0}' ReflectionTypeLoadException {1}", assembly, ex.Message), ex);
                foreach (Exception loaderEx in ex.LoaderExceptions)
                {
                    s_Log.Debug("Loader exception: " + loaderEx.Message, loaderEx);
                }
                return Array.FindAll(ex.Types, type => type != null && Loads(type));
            }
        }

        // Under Mono a type that did load can still fail when its fields' types cannot (WPF): any
        // IsAssignableFrom on it throws, so it is left out too.
        private static bool Loads(Type type)
        {
            try
            {
                return typeof(object).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
