/*
 * Keeps the registry of generator factories and builds configured generator instances. The
 * constructor fills three built-in factories (static types, user XML definitions, shared XML
 * definitions), scans generator DLLs for more factories and [Generator] types, adds Python scripts
 * lacking an XML definition, then appends the built-in factories to the standard union. Factories
 * implementing IBoundGeneratorFactory sit in a separate union asked with project, table and field.
 * SaveGeneratorProperties copies a generator's read-write properties into a bag, and
 * CreateGenerator instantiates a type by name and sets properties from constraints and then that
 * bag. SDGMatch only carries matching data.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Exceptions;
using ZalriLio.SQLDataGenerator.Engine.Generators.Constraint;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Xml;
using ZalriLio.SQLDataGenerator.Engine.Project;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    ///   Class manages all the generators
    /// </summary>
    internal class GeneratorManager
    {
        private static readonly ILog s_Log = LogManager.GetLogger("GeneratorManager");
        /// <summary>
        /// Factories implementing IBoundGeneratorFactory, kept apart from the standard union and
        /// queried with SDGParameters built from project, table and field.
        /// </summary>
        private readonly GeneratorFactoryUnion m_BoundGeneratorFactories = new GeneratorFactoryUnion(new IGeneratorFactory[0]);

        // Standard Generators
        private readonly GeneratorFactoryUnion m_GeneratorFactories = new GeneratorFactoryUnion(new IGeneratorFactory[0]);
        /// <summary>
        /// Holds [Generator] types, fed by AddStaticGenerator and by the DLL scan.
        /// </summary>
        private readonly StaticGeneratorFactory m_StaticGeneratorFactory;
        /// <summary>
        /// Holds XML definitions from the shared folder option; the user-folder definitions live in
        /// the XmlGeneratorFactory property.
        /// </summary>
        private readonly XmlGeneratorFactory m_XmlSharedGeneratorFactory;

        /// <summary>
        /// Runs once per AppDomain before any instance exists, so the resolve hook is in place
        /// before generator DLLs are loaded and their references are needed.
        /// </summary>
        static GeneratorManager()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Initialises a new instance of the GeneratorManager class.
        /// This class manages all the generators within SQL Data Generator
        /// </summary>
        public GeneratorManager()
        {
            // The factories are created first because the DLL scan and the XML loaders add into
            // them; run earlier, those calls would hit null fields.
            m_StaticGeneratorFactory = new StaticGeneratorFactory();
            XmlGeneratorFactory = new XmlGeneratorFactory();
            m_XmlSharedGeneratorFactory = new XmlGeneratorFactory();

            // External DLLs are loaded before the XML and Python steps; factories found there
            // enter the unions ahead of the three built-in ones added at the end.
            LoadExternalGeneratorAssemblies();

            // Get the list of regular expression based generators in the Generators directory - 
            // They are outside the solution as well as being able to add new directories to their
            // path.
            LoadSavedXmlGenerators(XmlGeneratorFactory, NamedApplicationOptions.PathToConfig);
            // The shared definitions must be loaded before the Python step, which skips any script
            // whose name matches a loaded XML generator's display name.
            LoadSharedXmlGenerators();

            // Pick up the custom python generator scripts that do not have xml files
            LoadOldPythonGenerators();

            m_GeneratorFactories.Add(m_StaticGeneratorFactory);
            m_GeneratorFactories.Add(XmlGeneratorFactory);
            m_GeneratorFactories.Add(m_XmlSharedGeneratorFactory);
        }

        #region Internal

        #region Xml Generator Factories

        /// <summary>
        /// Returns the Dynamic Generator
        /// </summary>
        internal XmlGeneratorFactory XmlGeneratorFactory { get; }

        #endregion

        #endregion

        #region External generators

        #region Generators

        /// <summary>
        /// Loads all the shared Xml Generator defintions
        /// </summary>
        public void LoadSharedXmlGenerators()
        {
            // Clearing first makes a repeated call replace the shared definitions rather than add
            // to the earlier load.
            m_XmlSharedGeneratorFactory.Clear();

            LoadSavedXmlGenerators(m_XmlSharedGeneratorFactory, NamedApplicationOptions.SharedFolderConfig);
        }

        /// <summary>
        /// Add in a non-dynamic generator. 
        /// </summary>
        /// <param name="type">The type must derive from IGenerator, and has
        /// GeneratorAttribute set on it.</param>
        /// <exception cref="ArgumentException">Thrown if type does not derive from IGenerator
        /// or does not have a [Generator(...)] attribute.</exception>
        public void AddStaticGenerator(Type type)
        {
            Type generatorType = typeof(IGenerator);
            Type generatorAttributeType = typeof(GeneratorAttribute);

            // Check they've sent us an IGenerator.
            if (!generatorType.IsAssignableFrom(type))
            {
                throw new ArgumentException("Generator must implement IGenerator");
            }

            // Check we've got a [Generator(...)] attribute.
            if (type.GetCustomAttributes(generatorAttributeType, false).Length == 1)
            {
                // Reached only when exactly one [Generator] attribute is declared on the type
                // itself; inherit is false, so a base class's attribute does not count.
                m_StaticGeneratorFactory.AddGenerator(type);
            }
            else
            {
                throw new ArgumentException("Generator must have a single Generator Attribute");
            }
        }

        /// <summary>
        /// Add in a generator factory. 
        /// </summary>
        /// <param name="type">The type must derive from IGeneratorFactory or IBoundGeneratorFactory and have an empty constructor</param>
        /// <exception cref="ArgumentException">Thrown if type does not derive from IGeneratorFactory</exception>
        public void AddGeneratorFactory(Type type)
        {
            Type generatorFactoryType = typeof(IGeneratorFactory);
            Type boundGeneratorFactoryType = typeof(IBoundGeneratorFactory);

            // Check they've sent us an IGeneratorFactory.
            if (!generatorFactoryType.IsAssignableFrom(type) && !boundGeneratorFactoryType.IsAssignableFrom(type))
            {
                throw new ArgumentException("Generator factory must implement IGeneratorFactory or IBoundGeneratorFactory");
            }

            // Create this generator factory.
            ConstructorInfo constructor = type.GetConstructor(new Type[] { });
            // GetConstructor with an empty type array finds only a public parameterless
            // constructor.
            if (constructor == null)
            {
                throw new ArgumentException("Generator factory must have an empty constructor");
            }

            // Constructor exceptions are not caught here; they reach the caller wrapped in
            // TargetInvocationException.
            var generator = (IGeneratorFactory)constructor.Invoke(new object[] { });

            // Add in this generator to the respective lists.
            if (boundGeneratorFactoryType.IsAssignableFrom(type))
            {
                // A type implementing both interfaces goes to the bound union only.
                m_BoundGeneratorFactories.Add(generator);
            }
            else
            {
                m_GeneratorFactories.Add(generator);
            }
        }

        /// <summary>
        /// Standard factories only; bound factories are listed by GetBoundGeneratorList.
        /// </summary>
        public IList<GeneratorDetails> GetGeneratorList(SDGProject project, SDGTable sdgTable, SDGField sdgField)
        {
            return m_GeneratorFactories.GetGeneratorList(project, sdgTable, sdgField);
        }

        public IList<GeneratorDetails> GetBoundGeneratorList(SDGProject project, SDGTable sdgTable, SDGField sdgField)
        {
            return m_BoundGeneratorFactories.GetGeneratorList(project, sdgTable, sdgField);
        }

        /// <summary>
        /// Gets the default generator for a specific column.
        /// </summary>
        /// <remarks>
        /// This is called whenever a column is added to the project, or if a 'new' project
        /// is created.
        /// </remarks>
        public GeneratorDetails GetDefaultGenerator(GeneratorParameters parameter)
        {
            IDictionary<string, object> constraints;
            try
            {
                // Any parsing failure falls back to no constraints, so a default can still come
                // from the factories.
                constraints = Parsed.ConstraintProperties(parameter);
            }
            catch
            {
                constraints = new Dictionary<string, object>();
            }

            // An "Expression" constraint prefers the regexp generator when that type is
            // registered, with details that carry no property bag; if the type is absent the
            // normal lookup below runs.
            if (constraints.ContainsKey("Expression"))
            {
                var generator = GeneratorTypeManager.TypeManager["ZalriLio.SQLDataGenerator.ExpressionGenerators.RegexpGenerator"];
                if (generator != null)
                {
                    return new GeneratorDetails(generator, "Generic", "RegexpGenerator", "Used for formatted data", null);
                }
            }

            // Standard factories are asked with no SDGParameters; the result is null when none
            // offers a default.
            GeneratorDetails sqldatagenerator_default = m_GeneratorFactories.GetDefaultGenerator(parameter, null)?.GeneratorDetails;

            return sqldatagenerator_default;
        }

        /// <summary>
        /// Gets the default bound generator for a specific column
        /// </summary>
        /// <remarks>
        /// This is called whenever a column is added to the project, or if a 'new' project
        /// is created.
        /// </remarks>
        public GeneratorDetails GetDefaultBoundGenerator(GeneratorParameters generatorParameters, SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField)
        {
            // Project, table and field are wrapped into one SDGParameters for the bound factories.
            var sdgParameters = new SDGParameters(sdgProject, sdgTable, sdgField);
            return m_BoundGeneratorFactories.GetDefaultGenerator(generatorParameters, sdgParameters)?.GeneratorDetails;
        }

        #endregion

        #region Generator Details

        /// <summary>
        /// Save the details of the generator
        /// </summary>
        public GeneratorDetails SaveGeneratorProperties(IGenerator generator, GeneratorDetails generatorDetails)
        {
            // A null generator has nothing to capture, so the given details come back unchanged.
            if (generator == null)
            {
                return generatorDetails;
            }

            var generatorProperties = new Dictionary<string, object>();

            Type stringType = typeof(string);
            Type generatorType = generator.GetType();

            // Iterate through all the properties within the base generator. 
            // That way, it should save out all the properties of the static generators.
            foreach (PropertyInfo propertyInfo in generatorType.GetProperties())
            {
                // Properties default to Visible; a DesignerSerializationVisibility attribute of
                // Hidden or Content keeps the property out of the bag.
                var visibility = DesignerSerializationVisibility.Visible;
                var atts = propertyInfo.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), false);
                if (atts.Length > 0)
                {
                    visibility = ((DesignerSerializationVisibilityAttribute)atts[0]).Visibility;
                }

                if (visibility == DesignerSerializationVisibility.Visible)
                {
                    // Only properties with both accessors are saved, since CreateGenerator needs a
                    // setter to restore them; passing true also accepts non-public accessors.
                    MethodInfo getMethodInfo = propertyInfo.GetGetMethod(true);
                    MethodInfo setMethodInfo = propertyInfo.GetSetMethod(true);

                    if (getMethodInfo != null && setMethodInfo != null)
                    {
                        TypeConverter typeConverter = TypeDescriptor.GetConverter(getMethodInfo.ReturnType);

                        object propertyValue = propertyInfo.GetValue(generator, null);

                        // Attempts run in order: null stored as null, IZalriLioSerializable stored
                        // as the object itself, then TypeSerialization text, then TypeConverter
                        // text; a value none of them handles is logged and left out.
                        if (propertyValue == null)
                        {
                            generatorProperties.Add(propertyInfo.Name, null);
                        }
                        else if (propertyValue is ZalriLio.Legacy.Serialization.IZalriLioSerializable)
                        {
                            // If IZalriLioSerializable is successful, then it should use that by default
                            generatorProperties.Add(propertyInfo.Name, propertyValue);
                        }
                        else
                        {
                            string propertyString;
                            if (TypeSerialization.Serialize(getMethodInfo.ReturnType, propertyValue, out propertyString))
                            {
                                if (!generatorProperties.ContainsKey(propertyInfo.Name))
                                {
                                    generatorProperties.Add(propertyInfo.Name, propertyString);
                                }
                            }
                            else if (typeConverter.CanConvertTo(stringType))
                            {
                                // E.g. an int 5 that TypeSerialization declines would be stored
                                // through Int32Converter as "5".
                                var convertString = (string)typeConverter.ConvertTo(propertyValue, stringType);
                                if (!generatorProperties.ContainsKey(propertyInfo.Name))
                                {
                                    generatorProperties.Add(propertyInfo.Name, convertString);
                                }
                            }
                            else
                            {
                                s_Log.DebugFormat("Can't save the type {0} as no type converter found", propertyInfo.Name);
                            }
                        }
                    }
                }
            }
            // The generator's runtime type is recorded, which can differ from the type in the
            // given details; category, display name and description are kept.
            return new GeneratorDetails(generatorType, generatorDetails.CategoryName, generatorDetails.DisplayName, generatorDetails.Description, generatorProperties);
        }

        #endregion

        #region Generators

        /// <summary>
        /// Creates a generator from XmlGeneratorDetails.
        /// </summary>
        /// <param name="details"></param>
        /// <param name="generatorParameters"></param>
        /// <param name="sdgParameter"></param>
        /// <returns>An IGenerator or any exception thrown.</returns>
        public IGenerator CreateGenerator(GeneratorDetails details, GeneratorParameters generatorParameters, SDGParameters sdgParameter)
        {
            IGenerator generator = null;
            // An unregistered type name leaves generator null, which is logged and returned as
            // null below.
            Type generatorType = GeneratorTypeManager.TypeManager[details.GeneratorTypeName];

            if (generatorType != null)
            {
                // Constructors are tried in order: (SDGParameters), then (GeneratorParameters),
                // then parameterless; the first public match is used and its exceptions propagate.
                ConstructorInfo constructor = generatorType.GetConstructor(new[] { typeof(SDGParameters) });

                if (constructor != null && constructor.IsPublic)
                {
                    generator = (IGenerator)constructor.Invoke(new object[] { sdgParameter });
                }

                if (generator == null)
                {
                    constructor = generatorType.GetConstructor(new[] { typeof(GeneratorParameters) });

                    if (constructor != null && constructor.IsPublic)
                    {
                        generator = (IGenerator)constructor.Invoke(new object[] { generatorParameters });
                    }
                }

                if (generator == null)
                {
                    constructor = generatorType.GetConstructor(new Type[] { });
                    if (constructor != null && constructor.IsPublic)
                    {
                        generator = (IGenerator)constructor.Invoke(new object[] { });
                    }
                }
            }

            if (generator == null)
            {
                s_Log.Debug($"Could not create the type {details.GeneratorTypeName}, No valid constructor found");
                return null;
            }

            var iSupportInitialise = generator as ISupportInitialize;
            // BeginInit here and EndInit after every property is set let an ISupportInitialize
            // generator defer work until configuration is complete.
            iSupportInitialise?.BeginInit();

            var uniqueableGenerator = generator as IUniqueableGenerator;
            // Unique and NullsAllowed are only switched one way here, and since this happens
            // before the property loop, a Unique or NullsAllowed entry in the constraints or the
            // saved bag overrides them.
            if (uniqueableGenerator != null && generatorParameters.Unique)
            {
                uniqueableGenerator.Unique = true;
            }
            var nullableGenerator = generator as INullableGenerator;
            if (nullableGenerator != null && !generatorParameters.Field.AllowNulls)
            {
                nullableGenerator.NullsAllowed = false;
            }

            IDictionary<string, object> constraints;
            try
            {
                // A parsing failure means no constraint values are applied.
                constraints = Parsed.ConstraintProperties(generatorParameters);
            }
            catch
            {
                constraints = new Dictionary<string, object>();
            }

            Type stringType = typeof(string);


            // Iterate through all the properties within the base generator. 
            // That way, it should load in all the properties of the static generators.
            foreach (PropertyInfo propertyInfo in generatorType.GetProperties())
            {
                MethodInfo getMethodInfo = propertyInfo.GetGetMethod(true);
                MethodInfo setMethodInfo = propertyInfo.GetSetMethod(true);

                if (getMethodInfo != null && setMethodInfo != null)
                {
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(getMethodInfo.ReturnType);

                    // Constraint values are applied first and saved bag values second, so for the
                    // same property name the saved value wins.
                    if (constraints.ContainsKey(propertyInfo.Name))
                    {
                        object propertyString = constraints[propertyInfo.Name];
                        object setValue = null;
                        bool couldSerialize = false;
                        try
                        {
                            // The constraint value is passed as its ToString text, e.g. an int 10
                            // as "10"; only FormatException is swallowed, which leads on to the
                            // TypeConverter branch.
                            couldSerialize = TypeSerialization.Deserialize(getMethodInfo.ReturnType, propertyString.ToString(),out setValue);
                        }
                        catch (FormatException)
                        {
                            // Ignore this exception to move onto the type converter stage
                        }
                        if (couldSerialize)
                        {
                            try
                            {
                                // Setter failures are logged and the property keeps its earlier
                                // value.
                                propertyInfo.SetValue(generator, setValue, null);
                            }
                            catch
                            {
                                s_Log.DebugFormat("Can't TypeSerialization.Deserialize the constraint property {0} with value {1}", propertyInfo.Name, propertyString);
                            }
                        }
                        else if (typeConverter.CanConvertFrom(typeof(string)))
                        {
                            try
                            {
                                object value = typeConverter.ConvertFrom(propertyString.ToString());
                                propertyInfo.SetValue(generator, value, null);
                            }
                            catch
                            {
                                s_Log.DebugFormat("Can't typeConverter.ConvertFrom the constraint property {0} with value {1}", propertyInfo.Name, propertyString);
                            }
                        }
                        else
                        {
                            s_Log.DebugFormat("Can't load the constraint property {0} as no type converter found", propertyInfo.Name);
                        }
                    }

                    // A null GeneratorPropertyBag counts as having no saved value.
                    if (details.GeneratorPropertyBag?.ContainsKey(propertyInfo.Name) ?? false)
                    {
                        // This is the most preferrable way of doing serialisation, as that
                        // way it should keep the exact same value
                        object propertyValue = details.GeneratorPropertyBag[propertyInfo.Name];
                        // A null entry is written as is, with failures only logged.
                        if (propertyValue == null)
                        {
                            try
                            {
                                propertyInfo.SetValue(generator, propertyValue, null);
                            }
                            catch
                            {
                                s_Log.DebugFormat($"Can't null the property {propertyInfo.Name}");
                            }
                        }
                        else if (propertyValue.GetType() == propertyInfo.PropertyType)
                        {
                            // An exact type match is assigned with no catch, so a throwing setter
                            // propagates out of CreateGenerator.
                            propertyInfo.SetValue(generator, propertyValue, null);
                        }
                        else if (propertyValue is ZalriLio.Legacy.Serialization.IZalriLioSerializable)
                        {
                            try
                            {
                                propertyInfo.SetValue(generator, propertyValue, null);
                            }
                            catch
                            {
                                s_Log.Debug($"Can't IZalriLioSerializable the property {propertyInfo.Name} with value {propertyValue}");
                            }
                        }
                        else
                        {
                            object valueString;
                            // Other values go through their ToString text and TypeSerialization
                            // first, then the TypeConverter, which here receives the object itself
                            // rather than its text.
                            if (TypeSerialization.Deserialize(getMethodInfo.ReturnType, propertyValue.ToString(), out valueString))
                            {
                                try
                                {
                                    propertyInfo.SetValue(generator, valueString, null);
                                }
                                catch
                                {
                                    s_Log.Debug($"Can't TypeSerialization.Deserialize the property {propertyInfo.Name} with value {propertyValue}");
                                }
                            }

                            else if (typeConverter.CanConvertFrom(stringType))
                            {
                                // if the serialized value is null, and it cannot convert IZalriLioSerializable
                                // then it should not attechmpt to deserialize it by Type Converter because
                                // it will cause the problem that they deserialised to empty value, but
                                // the value set is to null.
                                if (propertyValue != null)
                                {
                                    try
                                    {
                                        object value = typeConverter.ConvertFrom(propertyValue);
                                        propertyInfo.SetValue(generator, value, null);
                                    }
                                    catch
                                    {
                                        s_Log.Debug($"Can't typeConverter.CanConvertFrom the property {propertyInfo.Name} as no type converter found");
                                    }
                                }
                            }
                            else
                            {
                                s_Log.Debug($"Can't load the property {propertyInfo.Name} as no type converter found");
                            }
                        }
                    }
                }
            }


            iSupportInitialise?.EndInit();

            return generator;
        }

        #endregion

        #endregion

        #region Internal methods

        /// <summary>
        /// The DLL scan looks at an assembly's types only when this returns true.
        /// </summary>
        internal static bool AddGeneratorDll(Assembly assembly)
        {
            return GeneratorTypeManager.TypeManager.AddAssemblyGenerators(assembly);
        }

        /// <summary>
        /// Save the config file to a set file
        /// </summary>
        /// <param name="fileToSaveTo"></param>
        /// <param name="details"></param>
        /// <param name="sqlTypes"></param>
        /// <param name="matches"></param>
        internal void SaveGeneratorDetails(string fileToSaveTo, GeneratorDetails details, List<SqlType> sqlTypes, List<SDGMatch> matches)
        {
            // Only the standard union is given the save; bound factories take no part.
            m_GeneratorFactories.SaveGeneratorDetails(fileToSaveTo, details, sqlTypes, matches);
        }

        #endregion

        #region Private methods

        private static void LoadSavedXmlGenerators(XmlGeneratorFactory factory, NamedApplicationOptions pathId)
        {
            // A missing option, a non-string value or a nonexistent directory loads nothing.
            var pathToConfig = ApplicationOptions.Options.Value(pathId) as string;
            if (pathToConfig != null && Directory.Exists(pathToConfig))
            {
                // Subfolders are searched too; each file that fails to load is logged and skipped
                // so the rest still load.
                foreach (string xmlFile in Directory.GetFiles(pathToConfig, "*.xml", SearchOption.AllDirectories))
                {
                    try
                    {
                        factory.LoadSavedRegexs(xmlFile);
                    }
                    catch (Exception exception)
                    {
                        s_Log.Error($"Error reading config file: {xmlFile}", exception);
                    }
                }
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            string executableDirectory =
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string generatorDirectory = Path.Combine(executableDirectory, "Generators");
            // The simple name is the text before the first comma, e.g. "Foo, Culture=neutral"
            // gives "Foo", so the first guess is Foo.dll in the Generators folder beside the
            // executing assembly.
            string[] assemblyFullName = args.Name.Split(',');
            string assemblyPath = Path.Combine(generatorDirectory, assemblyFullName[0] + ".dll");

            // If the simple name matches a reference of this assembly, the guess moves to the
            // executable directory itself; a name without a comma never matches and keeps the
            // Generators guess.
            foreach (AssemblyName assemblyName in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
            {
                int commaData = args.Name.IndexOf(",");
                if (commaData >= 0)
                {
                    string assemblyTitle = args.Name.Substring(0, commaData);

                    if (assemblyName.FullName.Substring(0, assemblyName.FullName.IndexOf(",")) == assemblyTitle)
                    {
                        assemblyPath = Path.Combine(executableDirectory, assemblyTitle + ".dll");
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(assemblyPath))
            {
                // A missing file returns null so the runtime reports the load failure; otherwise
                // the file is loaded with LoadFrom.
                if (File.Exists(assemblyPath))
                {
                    assembly = Assembly.LoadFrom(assemblyPath);
                }
                else
                {
                    return null;
                }
            }

            return assembly;
        }

        private static void AddGeneratorDlls(string generatorsPath, ICollection<string> dlls)
        {
            // A missing directory adds nothing, and only the top level is searched, not
            // subfolders.
            if (Directory.Exists(generatorsPath))
            {
                foreach (string file in Directory.GetFiles(generatorsPath, "*.dll"))
                {
                    s_Log.InfoFormat("Loading generators from {0}", file);
                    dlls.Add(file);
                }
            }
        }

        private void LoadOldPythonGenerators()
        {
            // Display names from both XML factories decide which scripts already have a
            // definition.
            List<GeneratorDetails> generators = XmlGeneratorFactory.Generators.Union(m_XmlSharedGeneratorFactory.Generators).ToList();
            var pythonManager = new PythonScriptFileManager("Scripting", "Scripts");

            Type pythonType = GeneratorTypeManager.TypeManager["ZalriLio.SQLDataGenerator.ExpressionGenerators.PythonGenerator"];
            // Without the Python generator type no script can be added, so the step logs and
            // stops.
            if (pythonType == null)
            {
                s_Log.Error("Could not load generator type for name ZalriLio.SQLDataGenerator.ExpressionGenerators.PythonGenerator");
                return;
            }

            foreach (KeyValuePair<string, string> kvp in pythonManager.GetScriptFileList())
            {
                string oldScriptName = kvp.Key;

                string pythonFile = kvp.Value;

                // Scripts whose name matches no XML display name are added to the user factory as
                // "User Defined" generators for the four character types, with the file text as
                // the Code property; a read failure is not caught and propagates out of the
                // constructor.
                if (generators.All(x => x.DisplayName != oldScriptName))
                {
                    XmlGeneratorFactory.AddGenerator(pythonType, "User Defined", oldScriptName, "Python template loaded from " + oldScriptName + ".py",
                        new Dictionary<string, object> { { "Code", File.ReadAllText(pythonFile) } },
                        new List<SqlType>
                            {
                                SqlType.Char,
                                SqlType.VarChar,
                                SqlType.NChar,
                                SqlType.NVarChar
                            },
                        new List<SavedRegexScorer>());
                }
            }
        }

        private void LoadExternalGeneratorAssemblies()
        {
            var generatorDlls = new List<string>();

            // Resolved against the current directory, not the executable location.
            string generatorsDirectory = Path.Combine(Environment.CurrentDirectory, "Generators");

            // If the generators directory doesn't exist then check the parent directory, presumable this
            // is SDG being run in Visual Studio
            if (!Directory.Exists(generatorsDirectory))
            {
                DirectoryInfo parent = Directory.GetParent(Environment.CurrentDirectory);
                // The parent's Generators path is kept even if it does not exist; AddGeneratorDlls
                // then adds nothing from it.
                generatorsDirectory = parent != null ? Path.Combine(parent.FullName, "Generators") : null;
            }

            if (generatorsDirectory != null)
            {
                AddGeneratorDlls(generatorsDirectory, generatorDlls);
            }

            // Ensure that the following path is also added in - For when SQL Data Generator
            // is installed into program files.
            string executableDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            executableDirectory = Path.Combine(executableDirectory, "Generators");
            // The executable's Generators folder is scanned only when it differs, ignoring case,
            // from the one above, so the same DLLs are not collected twice.
            if ((generatorsDirectory == null) || (executableDirectory.ToLower() != generatorsDirectory.ToLower()))
            {
                AddGeneratorDlls(executableDirectory, generatorDlls);
            }

            Type generatorType = typeof(IGenerator);
            Type generatorAttributeType = typeof(GeneratorAttribute);
            Type generatorFactoryType = typeof(IGeneratorFactory);
            Type boundGeneratorFactoryType = typeof(IBoundGeneratorFactory);

            foreach (string generatorDll in generatorDlls)
            {
                Assembly generatorAssembly;
                try
                {
                    // A DLL that fails to load is skipped without logging.
                    generatorAssembly = Assembly.LoadFile(generatorDll);
                }
                catch
                {
                    continue;
                }

                // Types are scanned only when the type manager accepts the assembly.
                if ((generatorAssembly != null) && AddGeneratorDll(generatorAssembly))
                {
                    // Look through for [Generator(...)]'s in this Types, & for IGeneratorFactorys.
                    foreach (Type type in GeneratorTypeManager.LoadableTypes(generatorAssembly))
                    {
                        // IsPublic is false for nested types, so only public top-level types are
                        // considered.
                        if (type.IsPublic)
                        {
                            // First check if we've got an IGenerator Factory
                            if (generatorFactoryType.IsAssignableFrom(type))
                            {
                                // Create this generator factory.
                                ConstructorInfo constructor = type.GetConstructor(new Type[] { });
                                // A factory without a public parameterless constructor is logged,
                                // and the continue also skips the [Generator] check below for that
                                // type.
                                if (constructor == null)
                                {
                                    s_Log.InfoFormat("Cannot load generator factory of type {0} - no zero-arg constructor", type.FullName);
                                    continue;
                                }

                                var generator = (IGeneratorFactory)constructor.Invoke(new object[] { });
                                s_Log.InfoFormat("Loading generator factory of type {0}", type.FullName);
                                // Bound factories are found among IGeneratorFactory types here and
                                // go to the bound union only.
                                if (boundGeneratorFactoryType.IsAssignableFrom(type))
                                {
                                    m_BoundGeneratorFactories.Add(generator);
                                }
                                else
                                {
                                    m_GeneratorFactories.Add(generator);
                                }
                            }

                            // Check if we've got a [Generator(...)] Type.
                            if (generatorType.IsAssignableFrom(type) && type.GetCustomAttributes(generatorAttributeType, false).Length == 1)
                            {
                                // The factory and [Generator] checks are independent, so one type
                                // can be registered as both.
                                s_Log.InfoFormat("Loading generator of type {0}", type.FullName);

                                // Use this type to create Xml Derived Generators.
                                m_StaticGeneratorFactory.AddGenerator(type);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Stores the match
    /// </summary>
    public class SDGMatch
    {
        /// <summary>
        /// This class is for database specific data generation
        /// </summary>
        /// <param name="table"></param>
        /// <param name="field"></param>
        /// <param name="score"></param>
        /// <param name="maxLength"></param>
        /// <param name="minLength"></param>
        public SDGMatch(string table, string field, int score, int maxLength, int minLength)
        {
            // Values are stored as given, with no checks between them.
            TableMatcher = table;
            FieldMatcher = field;
            Score = score;
            MaxLength = maxLength;
            MinLength = minLength;
        }
        /// <summary>
        /// Gets the MinLength of text you'd expect
        /// </summary>
        public int MinLength { get; }
        /// <summary>
        /// Gets the MaxLength of text you'd expect
        /// </summary>
        public int MaxLength { get; }
        /// <summary>
        /// Gets the score of this specific match, the greater the better
        /// </summary>
        public int Score { get; }
        /// <summary>
        /// Gets the table matcher for this match
        /// </summary>
        public string TableMatcher { get; }
        /// <summary>
        /// Gets the field to match for this match
        /// </summary>
        public string FieldMatcher { get; }
    }

}
