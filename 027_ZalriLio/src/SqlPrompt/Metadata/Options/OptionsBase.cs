using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using System.Text;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLPrompt.Utilities;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.Shared.Utils.IO.Serialization;
using MirrorFile = ZalriLio.SQL.Shared.MirrorFile;

namespace ZalriLio.SqlPrompt.Metadata.Options
{

    /// <summary>
    /// A base class for creating options object with a dynamically generated subclass to provide better performance
    /// when accessing those properties.
    /// </summary>
    /// <remarks>
    /// Abstract subclasses declare virtual properties. At runtime a sealed subclass is emitted which
    /// stores each property in a backing field, locks around property access and queues property change
    /// events that are raised when the outermost lock is released. Nested options properties are
    /// read-only and lock on their owning options as well.
    /// </remarks>
    public abstract class OptionsBase : IZalriLioSerializable, ICloneable, IDisposable, INotifiableOptions
    {
        public static Func<Edition> EditionFetcher;

        /// <summary>
        /// Ten seconds for the cross-process mutex wait.
        /// </summary>
        private const int MUTEX_TIMEOUT_MILLIS = 10000;

        #region Class constructor and runtime constructor (generator of subclass and its instantiation)

        /// <summary>
        /// Generic dynamic class constructor of options class, generating a sub-class that includes
        /// method overrides not provided by the compiler to speed up property access.
        /// </summary>
        /// <param name="baseType">The main options base type (the .Options type)</param>
        /// <returns>A group of instructions describing how to interpret the class and how to construct it</returns>
        private static ClassInfo ConstructClass(Type baseType) {

            // Argument checks

            if (baseType == null) {
                throw new ArgumentNullException("baseType");
            }
            if (!baseType.IsSubclassOf(typeof(OptionsBase))) {
                throw new ArgumentOutOfRangeException("baseType", baseType, "baseType must derive from OptionsBase");
            }
            // The base must be abstract and unsealed so that a sealed subclass can be emitted over
            // it.
            if (baseType.IsSealed || !baseType.IsAbstract) {
                throw new ArgumentOutOfRangeException("baseType", baseType, "baseType must be unsealed and abstract");
            }

            // List the properties in the base class

            List<ClassProperty> allProperties = new List<ClassProperty>();
            foreach (PropertyInfo prop in baseType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {

                // Bad property...?

                if (!prop.CanRead) {
                    continue;
                }
                // Keeps read/write plain values and read-only nested options, and skips writable
                // nested options and read-only plain values. Version, Parent and IsDisposed drop
                // out here, since IsSubclassOf is false for OptionsBase itself.
                if (prop.CanWrite == prop.PropertyType.IsSubclassOf(typeof(OptionsBase))) {
                    continue;
                }

                // Read information about this property on the base type

                ClassProperty classProp = new ClassProperty(prop);
                // Only virtual, non-final accessors can be overridden, so other properties are
                // never stored, saved or defaulted.
                if (!classProp.Getter.IsVirtual || classProp.Getter.IsFinal) {
                    continue;
                }
                if (classProp.Setter != null && (!classProp.Setter.IsVirtual || classProp.Setter.IsFinal)) {
                    continue;
                }

                // Add property

                allProperties.Add(classProp);
            }

            // Define type

            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "Options" + baseType.Name + Guid.NewGuid().ToString("N");
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("OptionsModule", "mydll.dll", true);
            TypeBuilder typeBuilder = moduleBuilder.DefineType("OptionsClass" + Guid.NewGuid().ToString("N"), TypeAttributes.Public | TypeAttributes.Sealed, baseType);

            // Create a member corresponding to each options property on the base type

            Dictionary<ClassProperty, FieldBuilder> backingFields = new Dictionary<ClassProperty, FieldBuilder>(allProperties.Count);
            Dictionary<ClassProperty, FieldInfo> changedEventArgs = new Dictionary<ClassProperty, FieldInfo>(allProperties.Count);

            // Some methods we'll need

            MethodInfo propertyChangeMethod = typeof(OptionsBase).GetMethod("PropertyChange", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo enterLockMethod = typeof(OptionsBase).GetMethod("EnterLock", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo leaveLockMethod = typeof(OptionsBase).GetMethod("LeaveLock", BindingFlags.Instance | BindingFlags.NonPublic);

            // For each property, create a new backing field and a get/set for it

            foreach (ClassProperty baseProp in allProperties) {

                // Create a new backing field

                FieldBuilder backingField = typeBuilder.DefineField("m_" + baseProp.Property.Name, baseProp.Type, FieldAttributes.Private);
                backingFields[baseProp] = backingField;

                // Create a static field that holds a property change args instance for this property, so
                // new args instances don't have to be allocated every time the property changes.

                FieldInfo fieldChangedEventArgs = typeBuilder.DefineField("s_" + baseProp.Property.Name + "ChangedEventArgs", typeof(PropertyChangedEventArgs), FieldAttributes.Private | FieldAttributes.Static);
                changedEventArgs[baseProp] = fieldChangedEventArgs;

                // The default getter method

                MethodBuilder defaultGetter;
                // An abstract getter has no body to call, so no Default_ method exists and the
                // default comes from the attribute or the type's zero value.
                if (baseProp.Getter.IsAbstract) {
                    defaultGetter = null;
                }
                else {
                    // Family | FamANDAssem gives the Public access value (4 | 2 = 6), so the
                    // generated methods are public. The Default_ lookup in ClassProperty depends
                    // on this, because it searches public methods only. Default_ calls the base
                    // getter non-virtually, so the base class's body supplies the default instead
                    // of the backing field.
                    defaultGetter = typeBuilder.DefineMethod("Default_" + baseProp.Getter.Name, MethodAttributes.Final | MethodAttributes.Family | MethodAttributes.FamANDAssem, baseProp.Type, new Type[0]);
                    ILGenerator il = defaultGetter.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Call, baseProp.Getter);
                    il.Emit(OpCodes.Ret);
                }

                // The getter method

                MethodBuilder getter = typeBuilder.DefineMethod(baseProp.Getter.Name, MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.Family | MethodAttributes.FamANDAssem, baseProp.Type, new Type[0]);
                ILGenerator getterIL = getter.GetILGenerator();
                LocalBuilder getterReturn = getterIL.DeclareLocal(baseProp.Type);

                // Settable properties read the backing field inside the lock; the value is
                // returned after the lock has been released

                Label getterReturnLabel;
                // Read-only properties, which are the nested options, are read without locking.
                // Their field is written once by the OptionsBase constructor and never by a
                // setter.
                if (baseProp.Setter != null) {
                    getterIL.Emit(OpCodes.Ldarg_0);
                    getterIL.Emit(OpCodes.Call, enterLockMethod);
                    getterReturnLabel = getterIL.BeginExceptionBlock();
                }
                else {
                    getterReturnLabel = new Label();
                }
                getterIL.Emit(OpCodes.Ldarg_0);
                getterIL.Emit(OpCodes.Ldfld, backingField);
                // Local 0 is getterReturn, the only local declared.
                getterIL.Emit(OpCodes.Stloc_0);
                if (baseProp.Setter != null) {
                    getterIL.Emit(OpCodes.Leave_S, getterReturnLabel);
                    getterIL.BeginFinallyBlock();
                    getterIL.Emit(OpCodes.Ldarg_0);
                    getterIL.Emit(OpCodes.Callvirt, leaveLockMethod);
                    getterIL.EndExceptionBlock();
                }
                getterIL.Emit(OpCodes.Ldloc_0);
                getterIL.Emit(OpCodes.Ret);

                // The setter method

                if (baseProp.Setter != null) {
                    MethodBuilder setter = typeBuilder.DefineMethod(baseProp.Setter.Name, MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.Family | MethodAttributes.FamANDAssem, typeof(void), new Type[] { baseProp.Type });
                    ILGenerator setterIL = setter.GetILGenerator();
                    // A non-abstract base setter runs first, outside the lock. If it throws,
                    // nothing is stored and no event is queued.
                    if (!baseProp.Setter.IsAbstract) {
                        setterIL.Emit(OpCodes.Ldarg_0);
                        setterIL.Emit(OpCodes.Ldarg_1);
                        setterIL.Emit(OpCodes.Call, baseProp.Setter);
                    }
                    setterIL.Emit(OpCodes.Ldarg_0);
                    setterIL.Emit(OpCodes.Call, enterLockMethod);
                    Label setterReturnLabel = setterIL.BeginExceptionBlock();
                    Label setterNotChanged = setterIL.DefineLabel();
                    setterIL.Emit(OpCodes.Ldarg_0);
                    setterIL.Emit(OpCodes.Ldfld, backingField);
                    setterIL.Emit(OpCodes.Ldarg_1);
                    // Beq compares the raw field and argument, so for reference types only
                    // identity counts: a new but equal string is still stored and still queues a
                    // change.
                    setterIL.Emit(OpCodes.Beq, setterNotChanged);
                    setterIL.Emit(OpCodes.Ldarg_0);
                    setterIL.Emit(OpCodes.Ldarg_1);
                    setterIL.Emit(OpCodes.Stfld, backingField);
                    setterIL.Emit(OpCodes.Ldarg_0);
                    setterIL.Emit(OpCodes.Ldsfld, fieldChangedEventArgs);
                    // The event is only queued here; it is raised when the outermost lock is
                    // released.
                    setterIL.Emit(OpCodes.Call, propertyChangeMethod);
                    setterIL.MarkLabel(setterNotChanged);
                    setterIL.Emit(OpCodes.Leave_S, setterReturnLabel);
                    setterIL.BeginFinallyBlock();
                    setterIL.Emit(OpCodes.Ldarg_0);
                    setterIL.Emit(OpCodes.Callvirt, leaveLockMethod);
                    setterIL.EndExceptionBlock();
                    setterIL.Emit(OpCodes.Ret);
                }
            }

            // Create type

            Type dynamicType = typeBuilder.CreateType();

            // Need to build a new ClassProperty list with reflection members pointing to the dynamically
            // created type. Fortunately, we can reuse information from the BaseClass for the rest of the
            // property information

            List<ClassProperty> overridingProperties = new List<ClassProperty>(allProperties.Count);
            foreach (ClassProperty prop in allProperties) {

                // Fields on the created type are looked up by name, because the FieldBuilder
                // itself can't read or write instances.
                FieldInfo backingField = dynamicType.GetField(backingFields[prop].Name, BindingFlags.Instance | BindingFlags.NonPublic);

                // Add property
                ClassProperty overridingProp = new ClassProperty(prop.Property, dynamicType, backingField);
                overridingProperties.Add(overridingProp);

                // Set PropertyChangedEventArgs for this field
                FieldInfo fieldChangedEventArgs = dynamicType.GetField(changedEventArgs[prop].Name, BindingFlags.NonPublic | BindingFlags.Static);
                // The static args must be set before any instance exists, because PropertyChange
                // rejects null. GetClassInfo publishes the ClassInfo only after this loop has run.
                fieldChangedEventArgs.SetValue(null, overridingProp.ChangedEventArgs);

            }

            return new ClassInfo(dynamicType, overridingProperties);

        }

        public OptionsBase Parent {
            get {
                return m_Parent;
            }
        }

        /// <summary>
        /// Type to class information mapping cache to speed up consecutive creation of instances
        /// </summary>
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<Type, ClassInfo> s_Classes = new Dictionary<Type, ClassInfo>();

        /// <summary>
        /// Returns class metadata information constructed at runtime for the
        /// given subclass of the <see cref="OptionsBase"/> class.
        /// </summary>
        private static ClassInfo GetClassInfo(Type type) {

            if (type == null) {
                throw new ArgumentNullException("type");
            }

            // Generation runs under the lock so each options type is built once and all its
            // instances share one generated type. Apply's exact type check relies on this.
            lock (s_Lock) {
                ClassInfo info;
                if (!s_Classes.TryGetValue(type, out info)) {
                    info = ConstructClass(type);
                    s_Classes.Add(type, info);
                }
                return info;
            }

        }

        #endregion

        #region Options type instantiation

        public static OptionsBase CreateInstance(Type type) {
            return CreateInstance(type, null, null);
        }

        private static OptionsBase CreateInstance(Type type, OptionsBase parent, string parentalPropertyName) {

            // Get class constructor information

            ClassInfo classInfo = GetClassInfo(type);

            // Construct the new object

            OptionsBase options = (OptionsBase)(Activator.CreateInstance(classInfo.TopClass));
            // Parent and path name are set only after the constructor has run, so defaults loaded
            // during construction neither lock the parent nor forward change events to it.
            options.m_Parent = parent;
            options.m_ParentalPropertyName = parentalPropertyName;
            return options;
        }

        public static T CreateInstance<T>() where T : OptionsBase {
            T options = (T)(CreateInstance(typeof(T)));
            return options;
        }

        #endregion

        #region Property locking mechanics
        private readonly object m_PropertyLock = new object();
        private int m_PropertyLockCount = 0;
        private readonly List<PropertyChangedEventArgs> m_QueuedEvents = new List<PropertyChangedEventArgs>(1);
        #endregion

        #region Construction and serialization

        protected OptionsBase() {

            // Get runtime-generated meta-class information

            m_ClassInfo = GetClassInfo(GetType().BaseType);

            // Initialise all sub options

            foreach (ClassProperty prop in m_ClassInfo.Properties) {
                if (prop.IsOptions) {
                    // Nested options have no setter, so the backing field is written directly.
                    // Every nested instance exists before LoadDefaults below, which reaches it
                    // through the getter.
                    prop.BackingField.SetValue(this, CreateInstance(prop.Type, this, prop.Name));
                }
            }

            // Load logical defaults

            LoadDefaults();

        }

        /// <summary>
        /// Return the XML constructor of an object of the specified type if it exists
        /// </summary>
        /// <param name="type">The type to check</param>
        /// <returns>A valid ConstructorInfo object or null if no XML constructor exists</returns>
        private static ConstructorInfo GetXmlSpitterConstructor(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            ConstructorInfo ci = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_XmlSpitterCtor, null);
            return ci;
        }

        public void Serialize(ISerializeFormatter formatter) {

            foreach (ClassProperty prop in m_ClassInfo.Properties) {
                // Each getter call takes the lock on its own. A caller that needs one consistent
                // snapshot holds Lock() around the whole call, as SaveOptions does.
                object value = prop.Getter.Invoke(this, null);
                if (value == null) {
                    formatter.Write(prop.Name, (string)null);
                }
                else {
                    if (value is bool) {
                        formatter.Write(prop.Name, (bool)value);
                    }
                    else if (value is int) {
                        formatter.Write(prop.Name, (int)value);
                    }
                    else if (value is long) {
                        formatter.Write(prop.Name, (long)value);
                    }
                    else if (value is string) {
                        formatter.Write(prop.Name, (string)value);
                    }
                    else if (value is Enum) {
                        // Enums are written as their int value and read back with Enum.ToObject.
                        formatter.Write(prop.Name, (int)Convert.ChangeType(value, typeof(int)));
                    }
                    else if (value is float || value is double) {
                        // Written in the current culture's format; Deserialize also parses with
                        // the current culture.
                        formatter.Write(prop.Name, value.ToString());
                    }
                    else if (value is DateTime) {
                        // Stored as UTC with millisecond precision and a literal Z. Deserialize
                        // reads it back as a UTC value, so saving again does not shift it.
                        formatter.Write(prop.Name, ((DateTime)value).ToUniversalTime().ToString(s_DateFormat, CultureInfo.InvariantCulture));
                    }
                    else if (value is IZalriLioSerializable) {
                        formatter.AddType(value.GetType().FullName, value.GetType());
                        formatter.Write(prop.Name, value.GetType(), value, ((IZalriLioSerializable)value).Version);
                    }
                    else if (value is IXmlSpitter && (GetXmlSpitterConstructor(value.GetType()) != null)) {
                        formatter.Write(prop.Name, XmlSpitterHelper.ToXml((IXmlSpitter)value));
                    }
                    else {
                        // Unlike in Deserialize, an unsupported value here aborts the whole
                        // serialisation.
                        throw new InvalidOperationException("Can't serialise type " + value.GetType().Name);
                    }
                }
            }
        }


        public bool Deserialize(int versionId, ISerializeFormatter formatter) {
            // On a version mismatch nothing is read, so the instance keeps the defaults it got at
            // construction.
            if (versionId != Version)
            {
                // silently fail to deserialize - we'll treat this as if the setting doesn't exist at all
                return false;
            }

            foreach (ClassProperty prop in m_ClassInfo.Properties)
            {

                Type type = prop.Type;

                object value;
                try
                {

                    string name = prop.Name;

                    if (type == typeof(bool))
                    {
                        value = formatter.ReadBool(prop.Name);
                    }
                    else if (type == typeof(int))
                    {
                        value = formatter.ReadInt(name);
                    }
                    else if (type == typeof(long))
                    {
                        value = formatter.ReadInt64(name);
                    }
                    else if (type == typeof(string))
                    {
                        value = formatter.ReadString(name);
                    }
                    else if (type.BaseType == typeof(Enum))
                    {
                        int enumInt = formatter.ReadInt(name);
                        value = Enum.ToObject(type, enumInt);
                    }
                    else if (type == typeof(float))
                    {
                        string floatAsString = formatter.ReadString(name);
                        value = float.Parse(floatAsString);
                    }
                    else if (type == typeof(double))
                    {
                        string doubleAsString = formatter.ReadString(name);
                        value = double.Parse(doubleAsString);
                    }
                    else if (type == typeof(DateTime))
                    {
                        string dateTimeAsString = formatter.ReadString(name);
                        value = DateTime.ParseExact(dateTimeAsString, s_DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    }
                    else if (typeof(IZalriLioSerializable).IsAssignableFrom(type))
                    {
                        formatter.AddType(type.FullName, type);
                        try
                        {
                            value = formatter.ReadObject(name, false);
                        }
                        catch (SerializationInvalidTypeException ex)
                        {
                            // thrown by ReadObject for missing type, at this point we'll just use the default value
                            if (String.IsNullOrEmpty(ex.TypeName))
                            {
                                value = prop.GetDefaultValue(this);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                    else if (typeof (IXmlSpitter).IsAssignableFrom(type) && (GetXmlSpitterConstructor(type) != null))
                    {
                        string containedXml = formatter.ReadString(prop.Name);
                        StringReader sr = new StringReader(containedXml);
                        XmlReader reader = new XmlTextReader(sr);
                        value = GetXmlSpitterConstructor(type).Invoke(new object[] {reader});
                    }
                    else
                    {
                        throw new InvalidOperationException("Can't deserialise type " + type.Name);
                    }

                }
                catch (SerializationParameterMissingException)
                {
                    value = prop.GetDefaultValue(this);
                    s_Log.DebugFormat("Option {0} not found. Reverting to default: {1}", prop.Name, value);
                }
                catch (Exception ex)
                {
                    value = prop.GetDefaultValue(this);
                    s_Log.Warn(String.Format("Unable to parse option {0}. Reverting to default: {1}", prop.Name, value), ex);
                }

                // The deserialised nested value is copied onto the existing nested instance, which
                // keeps its parent link and its handlers.
                if (prop.IsOptions)
                {
                    OptionsBase parentOptionsObj = (OptionsBase)(prop.Getter.Invoke(this, null));
                    parentOptionsObj.Apply((OptionsBase)value);
                }
                else
                {
                    // Written through the generated setter, so only a changed value queues an
                    // event.
                    prop.Setter.Invoke(this, new object[] { value });
                }

            }
            
            return true;

        }


        /// <summary>
        /// Gets the serialisation version for this options type.
        /// </summary>
        public virtual int Version {
            get {
                return 1;
            }
        }

        #endregion

        /// <summary>
        /// Apply all the non-options properties of another options structure
        /// onto this one on a per-property basis.
        /// </summary>
        /// <param name="options">Options structure to replicate into this</param>
        protected void Apply(OptionsBase options) {

            if (options == null) {
                throw new ArgumentNullException("options");
            }
            // Both must be the same generated type; instances created through CreateInstance share
            // one type per options class.
            if (options.GetType() != GetType()) {
                throw new ArgumentOutOfRangeException("options", options.GetType(), "options must be of type " + GetType().Name);
            }
            if (options == this) {
                return;
            }

            // Lock the structures

            using (options.Lock()) {
                using (this.Lock()) {

                    // Enumerate all properties

                    foreach (ClassProperty prop in m_ClassInfo.Properties) {

                        object newValue = prop.Getter.Invoke(options, null);

                        // Nested options are applied recursively rather than replaced, so each
                        // nested instance keeps its parent link.
                        if (prop.IsOptions) {
                            OptionsBase optionsProp = (OptionsBase)(prop.Getter.Invoke(this, null));
                            optionsProp.Apply((OptionsBase)newValue);
                        }
                        else {

                            // Change the setting only if its value is different

                            object oldValue = prop.Getter.Invoke(this, null);
                            // Object.Equals compares the boxed values, so equal values are not set
                            // again and raise no event.
                            if (!Object.Equals(newValue, oldValue)) {

                                // Create deep copy if possible
                                if (newValue is IZalriLioSerializable) {
                                    // The registered type name and the root names must match in
                                    // both directions of the round trip.
                                    XMLSerializeFormatter fmt = new XMLSerializeFormatter();
                                    fmt.AddType("xxx", newValue.GetType());
                                    StringWriter sw = new StringWriter();
                                    fmt.SerializeRootObject(sw, "xxx", newValue, ((IZalriLioSerializable)newValue).Version);
                                    StringReader sr = new StringReader(sw.ToString());
                                    newValue = fmt.DeserializeRootObject(sr, "xxx", "xxx");
                                }
                                else if (newValue is IXmlSpitter) {
                                    Type type = newValue.GetType();
                                    // Values without an XmlReader constructor are shared by
                                    // reference.
                                    if (type.GetConstructor(s_XmlSpitterCtor) != null) {
                                        string containedXml = XmlSpitterHelper.ToXml((IXmlSpitter)newValue);
                                        XmlReader reader = new XmlTextReader(new StringReader(containedXml));
                                        newValue = type.GetConstructor(s_XmlSpitterCtor).Invoke(new object[] { reader });
                                    }
                                }

                                prop.Setter.Invoke(this, new object[] { newValue });

                            }

                        }

                    }

                    // Runs inside both locks, before the batched events are raised.
                    OnApply(options);

                }
            }

        }

        /// <summary>
        /// Called after another options structure has been applied onto this one.
        /// </summary>
        /// <param name="options"></param>
        protected virtual void OnApply(OptionsBase options) {

        }

        /// <summary>
        /// Load default properties, on a per-property basis (and recursively inside
        /// options structures).
        /// </summary>
        public void LoadDefaults() {

            // Atomically update properties

            using (Lock()) {

                // Walk all the properties

                foreach (ClassProperty prop in m_ClassInfo.Properties) {

                    // Inside this lock, nested changes reach this instance's handlers as
                    // "Name.Property" entries in the same batch.
                    if (prop.IsOptions) {
                        OptionsBase propOptions = (OptionsBase)(prop.Getter.Invoke(this, null));
                        propOptions.LoadDefaults();
                    }
                    else {

                        // Get default value

                        object defaultValue = prop.GetDefaultValue(this);
                        prop.Setter.Invoke(this, new object[] { defaultValue });

                    }

                }

                // Runs inside the lock, before the batch is raised.
                OnLoadDefaults();

            }

            
        }

        /// <summary>
        /// Called after the defaults have been loaded.
        /// </summary>
        protected virtual void OnLoadDefaults() {
        }

        #region Options loading and saving

        /// <summary>
        /// Load options for the given options type from its options file, or create
        /// a default instance if it can't be loaded.
        /// </summary>
        /// <typeparam name="T">The options type</typeparam>
        /// <returns>The loaded options</returns>
        public static T LoadOptions<T>() where T : OptionsBase {

            T options = null;

            // Any failure is logged and, like a missing file, ends in a fresh instance holding
            // defaults.
            try {
                options = (T)(DeserializeOptions(typeof(T)));
            }
            catch (Exception ex) {
                s_Log.Error(String.Format("Error deserializing options for {0}. Resetting to defaults.", typeof(T).FullName), ex);
            }

            if (options == null) {
                options = (CreateInstance<T>());
            }

            return options;

        }

        public static T ReadOptions<T>(TextReader reader) where T : OptionsBase {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            return (T)DeserializeOptions(typeof(T), reader);
        }

        private static OptionsBase DeserializeOptions(Type optionsType, TextReader reader) {
            if (optionsType == null) {
                throw new ArgumentNullException("optionsType");
            }
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            ClassInfo classInfo = GetClassInfo(optionsType);

            XMLSerializeFormatter serializeFormatter = new XMLSerializeFormatter();
            serializeFormatter.AddType(classInfo.BaseClass.Name, classInfo.TopClass);
            // The generated type is registered under the abstract class's simple name, which is
            // also the root element name.
            return (OptionsBase)serializeFormatter.DeserializeRootObject(reader, classInfo.BaseClass.Name, classInfo.BaseClass.Name);
        }

        private static OptionsBase DeserializeOptions(Type optionsType) {
            ClassInfo classInfo = GetClassInfo(optionsType);
            
            Mutex mutex = null;
            OptionsBase options = null;
            try {
                // Check whether said object has been serialized somewhere useful
                mutex = MutexManager.GetInstance().CreateOrOpenMutex(classInfo.MutexName);
                try {
                    // An AbandonedMutexException still leaves the mutex owned, so reading
                    // continues. The wait's result is not checked, so after the 10 s timeout
                    // reading goes on anyway.
                    mutex.WaitOne(MUTEX_TIMEOUT_MILLIS, false);
                } catch (AbandonedMutexException) {
                } catch (MutexManagerException ex) {
                    ReportEnsureUpToDateError(classInfo, ex);
                }

                String fileName = GetOptionsFileName(classInfo);
                // The previous version's folder is read only when the current file is missing;
                // saving always writes the current path.
                if (!File.Exists(fileName)) {
                    fileName = GetPreviousVersionOptionsFileName(classInfo);
                }
                
                // If file exists, reuse
                if (File.Exists(fileName)) {
                    // Try up to 10 times in case there are problems accessing the file
                    int retryCount = 0;
                    // Only IOException is retried, with 100 ms between attempts, so a file that
                    // stays locked costs about one second before null is returned. Attempts are
                    // logged counting from 0. Other exceptions leave the method.
                    while (retryCount < 10) {
                        try {
                            s_Log.InfoFormat("Loading {0} from {1} (attempt {2} of 10)...", optionsType.Name, fileName, retryCount);

                            // Deserialize global options from options directory
                            using (TextReader reader = new StreamReader(fileName, System.Text.Encoding.UTF8, true)) {
                                options = DeserializeOptions(optionsType, reader);
                                s_Log.InfoFormat("Successfully loaded {0}", optionsType.Name);
                                // break leaves the using block, which closes the reader.
                                break;
                            }
                        } catch (IOException ex) {
                            s_Log.Error("Couldn't read options on attempt " + retryCount, ex);
                        }

                        Thread.Sleep(100);
                        retryCount++;
                    }
                }
            } finally {
                if (mutex != null) {
                    try {
                        mutex.ReleaseMutex();
                    } catch (ApplicationException) {}
                }
            }
            // Null when no file exists or all ten attempts failed.
            return options;
        }

        public static T LoadFile<T>(string filename) where T : OptionsBase {
            T options;

            // Reads without the mutex and without retries.
            using (TextReader reader = new StreamReader(filename, System.Text.Encoding.UTF8, true)) {
                options = (T)DeserializeOptions(typeof (T), reader);
            }
            return options;
        }

        /// <summary>
        /// Returns the filename of the options file for the specified classInfo.
        /// </summary>
        private static string GetOptionsFileName(ClassInfo classInfo) {
            return Path.Combine(StorageFolders.GetOptionsFolderPath(), classInfo.OptionsFilename);
        }

        /// <summary>
        /// Returns the filename for the previous version of the options file for the specified classInfo.
        /// </summary>
        private static string GetPreviousVersionOptionsFileName(ClassInfo classInfo)
        {
            return Path.Combine(StorageFolders.GetPreviousVersionOptionsFolderPath(), classInfo.OptionsFilename);
        }

        /// <summary>
        /// Returns the filename of the options file for this class.
        /// </summary>
        public string GetOptionsFileName() {
            return GetOptionsFileName(m_ClassInfo);
        }

        /// <summary>
        /// Save the options to the options file for this class.
        /// </summary>
        public void SaveOptions() {
            try {
                Mutex mutex = null;
                // The instance lock is taken before the mutex, so values stay steady during the
                // write and other threads' property access waits until it ends.
                using (Lock()) {
                    try {
                        mutex = MutexManager.GetInstance().CreateOrOpenMutex(m_ClassInfo.MutexName);
                        try {
                            mutex.WaitOne(MUTEX_TIMEOUT_MILLIS, false);
                        }
                        catch (AbandonedMutexException) {}
                        catch (MutexManagerException ex) {
                            ReportEnsureUpToDateError(ex);
                        }

                        // Turn off the file watcher temporarily so that we don't react to our own write
                        if (m_FileChangedWatcher != null) {
                            m_FileChangedWatcher.EnableRaisingEvents = false;
                        }

                        try {
                            string filename = GetOptionsFileName();
                            SaveAs(filename);
                        } finally {
                            if (m_FileChangedWatcher != null) {
                                // Turn the file watcher back on
                                try {
                                    m_FileChangedWatcher.EnableRaisingEvents = true;
                                }
                                catch (ObjectDisposedException ex) {
                                    s_Log.Error("Exception while saving and accessing sentinel", ex);
                                    // Rethrown to the outer handler, which only logs it, so
                                    // SaveOptions never throws.
                                    throw;
                                }
                            }
                        }
                    } finally {
                        if (mutex != null) {
                            try {
                                mutex.ReleaseMutex();
                            } catch (ApplicationException) {}
                        }
                    }
                }
            } catch (Exception ex) {
                s_Log.Error("Couldn't save options", ex);
            }
        }

        ///<summary>
        /// Save the options XML file at the location specified.
        /// </summary>
        ///<param name="filename"></param>
        public void SaveAs(string filename) {

            if (filename == null) {
                throw new ArgumentNullException("filename");
            }

            string directoryName = Path.GetDirectoryName(filename);
            if (!Directory.Exists(directoryName)) {
                Directory.CreateDirectory(directoryName);
            }

            MirrorFile mirrorFile = new MirrorFile();
            Serialize((TextWriter)mirrorFile.Open(filename, System.Text.Encoding.UTF8));
            mirrorFile.Close(false);
        }

        ///<summary>
        /// Save the options XML to the text writer specified.
        /// </summary>
        ///<param name="writer"></param>
        public void Serialize(TextWriter writer) {
            XMLSerializeFormatter serializeFormatter = new XMLSerializeFormatter();
            serializeFormatter.AddType(m_ClassInfo.BaseClass.Name, m_ClassInfo.TopClass);
            serializeFormatter.SerializeRootObject(writer, m_ClassInfo.BaseClass.Name, this, Version);
        }

        private void ReportEnsureUpToDateError(Exception ex) {
            ReportEnsureUpToDateError(m_ClassInfo, ex);
        }

        private static void ReportEnsureUpToDateError(ClassInfo classInfo, Exception ex) {
            if (s_Log.IsErrorEnabled) {
                s_Log.Error(String.Format("Caught exception trying to make sure options up to date with file '{0}' in EnsureUpToDate()", GetOptionsFileName(classInfo)), ex);
            }
        }

        #endregion

        /// <summary>
        /// Clone options by applying to new options instance.
        /// </summary>
        /// <returns></returns>
        Object ICloneable.Clone() {
            // The clone has no parent and no file watcher.
            OptionsBase options = (OptionsBase)Activator.CreateInstance(GetType());
            options.Apply(this);
            return options;
        }

        #region IDisposable Members

        public bool IsDisposed {
            get {
                return m_IsDisposed;
            }
        }

        /// <summary>
        /// Dispose options object and its file watcher, if any.
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        ~OptionsBase() {
            Dispose(false);
        }

        // Internal disposal pattern
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                try {
                    if (!m_IsDisposed) {
                        try {
                            if (m_FileChangedWatcher != null) {
                                m_FileChangedWatcher.Dispose();
                            }
                        }
                        finally { }
                    }
                } finally {
                    // Mark the instance disposed
                    m_IsDisposed = true;

                    // Disable finalizing on this instance since all resources have been disposed
                    GC.SuppressFinalize(this);
                }
            }
        }
        #endregion

        #region File watcher for settings changes

        /// <summary>
        /// Watch the options file for changes and reload the options when it changes.
        /// </summary>
        public void WatchForSettingsChanges() {

            // The options file must exist before it can be watched

            string fileName = GetOptionsFileName();
            // The current values are written first so there is a file to watch. A second call
            // keeps the existing watcher.
            if (!File.Exists(fileName)) {
                SaveOptions();
            }

            if (m_FileChangedWatcher != null) {
                return;
            }
            m_FileChangedWatcher = new FileWriteWatcher(fileName);
            m_FileChangedWatcher.Changed += new Action(EnsureUpToDate);
        }

        /// <summary>
        /// Reloads the options from the options file and applies them onto this instance.
        /// </summary>
        private void EnsureUpToDate() {
            // Reads the file into a separate instance under the mutex, then applies it, so only
            // values that differ raise events. Nothing happens when no file is found, and a file
            // that fails to load is logged and ignored.
            try {
                OptionsBase options = DeserializeOptions(m_ClassInfo.BaseClass);
                if (options != null) {
                    Apply(options);
                }
            } catch (Exception ex) {
                ReportEnsureUpToDateError(ex);
            }
        }

        #endregion

        #region Property locking mechanics

        /// <summary>
        /// Holds the property lock of an options object until disposed.
        /// </summary>
        public struct PropertyLock : IDisposable {
            private OptionsBase m_Owner;

            /// <summary>
            /// Being a struct, each copy carries its own owner reference, and Dispose clears only
            /// its own copy. Dispose it exactly once, as a using statement does.
            /// </summary>
            internal PropertyLock(OptionsBase owner) {
                m_Owner = owner;
                if (owner != null) {
                    owner.EnterLock();
                }
            }

            #region IDisposable Members

            public void Dispose() {
                if (m_Owner != null) {
                    OptionsBase owner = m_Owner;
                    m_Owner = null;
                    owner.LeaveLock();
                }
            }
            #endregion
        }

        /// <summary>
        ///     Locks the object, and ensures queued property change events
        ///     are sent to event handlers when the lock is relinquished.
        /// </summary>
        public PropertyLock Lock() {
            return new PropertyLock(this);
        }

        /// <summary>
        /// Must surround all property reads with locks to make sure change events are raised and Set operations serialized.
        /// </summary>
        protected void EnterLock() {

            // Monitor.Enter is reentrant, and the count records the nesting depth. Each ancestor's
            // monitor is taken first, outermost first, then this instance's.
            if (m_Parent != null) {
                m_Parent.EnterLock();
            }

            Monitor.Enter(m_PropertyLock);

            m_PropertyLockCount++;
        }

        private int TotalPropertyLockCount {
            get {
                if (m_Parent != null) {
                    return m_PropertyLockCount + m_Parent.TotalPropertyLockCount;
                }
                else {
                    return m_PropertyLockCount;
                }
            }
        }

        private bool IsLocked {
            get {
                return m_PropertyLockCount > 0 || m_Parent != null && m_Parent.IsLocked;
            }
        }

        /// <summary>
        ///     Exits the monitor on the property lock object.
        /// </summary>
        private void ExitPropertyMonitor() {
            Monitor.Exit(m_PropertyLock);
        }

        /// <summary>
        /// Releases the lock; queued events are raised when the outermost lock is released.
        /// </summary>
        protected void LeaveLock() {

            // The parent is released before this count drops, so the parent may raise its batch
            // while this instance's monitor is still held.
            if (m_Parent != null) {
                m_Parent.LeaveLock();
            }

            m_PropertyLockCount--;

            // Events are held back while this instance or any ancestor is still locked. Releasing
            // an ancestor raises only that ancestor's queue, so a nested instance's own queued
            // events wait for its next release made with no ancestor locked.
            if (IsLocked) {
                ExitPropertyMonitor();
                return;
            }

            if (m_QueuedEvents.Count == 0) {
                ExitPropertyMonitor();
                return;
            }
            
            // A single change is raised without copying the queue to an array.
            if (m_QueuedEvents.Count == 1) {
                PropertyChangedEventArgs e = m_QueuedEvents[0];
                m_QueuedEvents.Clear();
                // The monitor is exited before handlers run, so handlers may read and set options,
                // and any changes they make start a new batch. PropertiesChanged is always raised
                // before the per-property PropertyChanged events.
                ExitPropertyMonitor();
                OnPropertiesChanged(new PropertiesChangedEventArgs(new string[] { e.PropertyName }));
                OnPropertyChanged(e);
                return;
            }

            PropertyChangedEventArgs[] events = m_QueuedEvents.ToArray();
            m_QueuedEvents.Clear();
            ExitPropertyMonitor();

            OnPropertiesChanged(new PropertiesChangedEventArgs(events));

            foreach (PropertyChangedEventArgs e in events) {
                OnPropertyChanged(e);
            }

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        public event EventHandler<PropertiesChangedEventArgs> PropertiesChanged;

        protected virtual void OnPropertiesChanged(PropertiesChangedEventArgs e) {
            // An empty batch raises nothing.
            if (e == null || e.PropertyNames.Count == 0) {
                return;
            }

            EventHandler<PropertiesChangedEventArgs> handler = PropertiesChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Used for derived options classes to send property change events.
        /// </summary>
        protected void PropertyChange(PropertyChangedEventArgs e) {
            // Only this instance's count is checked. Generated setters always call this between
            // EnterLock and LeaveLock, which also raises every ancestor's count, so the recursive
            // call below passes as well.
            if (m_PropertyLockCount <= 0) {
                throw new InvalidOperationException("Cannot call PropertyChange when not inside a lock");
            }
            if (e == null) {
                throw new ArgumentNullException("e");
            }
            m_QueuedEvents.Add(e);

            // Cause parent options recursively to send property-change event for nested options containing this one
            if (m_Parent != null) {
                // The parent queues a new args object named by the path from itself. For example,
                // a child under "Fonts" changing "Size" queues "Fonts.Size" in the parent, and one
                // level up, under "Editor", it queues "Editor.Fonts.Size".
                m_Parent.PropertyChange(new PropertyChangedEventArgs(m_ParentalPropertyName + "." + e.PropertyName));
            }
        }

        #endregion

        #region Miscellaneous options metadata service apis

        private void ResolveKeyName(string key, out OptionsBase options, out ClassProperty property) {

            if (key == null) {
                throw new ArgumentNullException("key");
            }

            OptionsBase currentOptions = this;
            ClassProperty currentProperty = null;
            int sectionStart = 0;
            // Walks a dotted key one segment at a time. For "Fonts.Size", "Fonts" must be a nested
            // options property, and "Size" is then looked up in it. Segments match
            // ClassProperty.Name ordinally, which may be the OptionAttribute name. An empty key,
            // an empty segment or a trailing dot fails the lookup and throws.
            do {

                if (currentProperty != null) {
                    if (!currentProperty.IsOptions) {
                        throw new ArgumentOutOfRangeException("key", key,
                            String.Format("Property {1}.{0} is not of options type", currentProperty.Name, currentOptions.m_ClassInfo.BaseClass.Name));
                    }
                    // The backing field is read directly, without taking the lock.
                    currentOptions = (OptionsBase)currentProperty.BackingField.GetValue(currentOptions);
                }

                int sectionEnd = key.IndexOf('.', sectionStart);
                if (sectionEnd < 0) {
                    sectionEnd = key.Length;
                }

                string keySegment = key.Substring(sectionStart, sectionEnd - sectionStart);
                if (!currentOptions.m_ClassInfo.NamedProperties.TryGetValue(keySegment, out currentProperty)) {
                    throw new ArgumentOutOfRangeException("key", key,
                        String.Format("Property \"{0}\" does not exist in {1}", keySegment, currentOptions.m_ClassInfo.BaseClass.Name));
                }

                // After the last segment sectionStart is key.Length + 1, which ends the loop; for
                // "Fonts.Size" it becomes 11.
                sectionStart = sectionEnd + 1;

            } while (sectionStart <= key.Length);

            options = currentOptions;
            property = currentProperty;

        }

        public void SetValue(string key, object value) {

            if (key == null) {
                throw new ArgumentNullException("key");
            }

            OptionsBase options;
            ClassProperty property;
            ResolveKeyName(key, out options, out property);

            // Nested options have no setter, so their keys are rejected here as well.
            if (!property.IsPublicSetter) {
                throw new ArgumentOutOfRangeException("key", key,
                    String.Format("Property \"{0}\" is non-public for writing in {1}", key, options.m_ClassInfo.BaseClass.Name));
            }

            // Reflection throws ArgumentException if the value is not of the property's type.
            property.Setter.Invoke(options, new object[] { value });

        }

        public object GetValue(string key) {

            if (key == null) {
                throw new ArgumentNullException("key");
            }

            OptionsBase options;
            ClassProperty property;
            ResolveKeyName(key, out options, out property);

            if (!property.IsPublicGetter) {
                throw new ArgumentOutOfRangeException("key", key,
                    String.Format("Property \"{0}\" is non-public for reading in {1}", key, options.m_ClassInfo.BaseClass.Name));
            }

            return property.Getter.Invoke(options, null);

        }

        public object GetDefaultValue(string key) {

            if (key == null) {
                throw new ArgumentNullException("key");
            }

            OptionsBase options;
            ClassProperty property;
            ResolveKeyName(key, out options, out property);

            // No access check is made here, unlike in GetValue and SetValue.
            return property.GetDefaultValue(options);

        }

        public string[] GetKeys() {
            return GetKeys(true, false);
        }

        public string[] GetKeys(bool get, bool set) {

            List<string> result = new List<string>(m_ClassInfo.Properties.Length);

            foreach (ClassProperty prop in m_ClassInfo.Properties) {
                // Only top-level names are returned, with nested options listed under their own
                // key rather than as dotted paths. GetKeys() lists the publicly readable keys.
                if (get && !prop.IsPublicGetter || set && !prop.IsPublicSetter) {
                    continue;
                }
                result.Add(prop.Name);
            }

            return result.ToArray();

        }

        #endregion

        #region Fields and members

        // Logging
        private static readonly log4net.ILog s_Log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        // Date format
        private static readonly string s_DateFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

        // Constructor signature of types that can be built from XML
        private static readonly Type[] s_XmlSpitterCtor = new Type[] { typeof(XmlReader) };

        // Mutable members
        private OptionsBase m_Parent;
        private string m_ParentalPropertyName;

        // Class-link constructed at runtime
        private readonly ClassInfo m_ClassInfo;

        // Disposal flag
        private bool m_IsDisposed;

        // Used to watch the settings file for changes
        private FileWriteWatcher m_FileChangedWatcher;

        #region Nested type: ClassInfo

        private class ClassProperty {
            public readonly PropertyInfo Property;
            public readonly OptionAttribute Attribute;
            public readonly string Name;
            public readonly Type Type;
            public readonly bool IsOptions;
            public readonly MethodInfo Getter;
            public readonly MethodInfo Setter;
            public readonly bool IsPublicGetter;
            public readonly bool IsPublicSetter;
            public readonly MethodInfo DefaultGetter;
            public readonly object DefaultValue;
            public readonly PropertyChangedEventArgs ChangedEventArgs;
            public readonly FieldInfo BackingField;

            /// <summary>
            /// Custom type information using reflection.
            /// </summary>
            /// <param name="prop">The property on which to build information</param>
            public ClassProperty(PropertyInfo prop) {

                if (prop == null) {
                    throw new ArgumentNullException("prop");
                }

                // Set variant types

                Property = prop;
                Name = prop.Name;
                Type = prop.PropertyType;
                Getter = prop.GetGetMethod(true);
                IsOptions = Type.IsSubclassOf(typeof(OptionsBase));
                Setter = prop.GetSetMethod(true);
                IsPublicGetter = Getter.IsPublic;
                IsPublicSetter = (Setter != null && Setter.IsPublic);

                // Set invariant types

                DefaultGetter = null;
                ChangedEventArgs = null;
                BackingField = null;

            }

            /// <summary>
            /// Overridden custom type information using reflection.
            /// </summary>
            /// <param name="baseProp">Options property built for the base type</param>
            /// <param name="overridingClass">The class in which this property is overridden</param>
            /// <param name="backingField">The backing field inside the overriding class</param>
            public ClassProperty(PropertyInfo baseProp, Type overridingClass, FieldInfo backingField) {

                if (baseProp == null) {
                    throw new ArgumentNullException("baseProp");
                }
                if (overridingClass == null) {
                    throw new ArgumentNullException("overridingClass");
                }
                if (backingField == null) {
                    throw new ArgumentNullException("backingField");
                }

                // Set variant types

                PropertyInfo prop = overridingClass.GetProperty(baseProp.Name);
                Property = prop;
                Name = baseProp.Name;
                Type = prop.PropertyType;
                // The accessors belong to the base property as found on the generated type.
                // Reflection invocation dispatches virtually, so calls reach the generated
                // overrides and their locking.
                Getter = prop.GetGetMethod(true);
                IsOptions = Type.IsSubclassOf(typeof(OptionsBase));
                Setter = prop.GetSetMethod(true);
                IsPublicGetter = Getter.IsPublic;
                IsPublicSetter = (Setter != null && Setter.IsPublic);
                if (baseProp.GetGetMethod(true).IsAbstract) {
                    DefaultGetter = null;
                }
                else {
                    DefaultGetter = overridingClass.GetMethod("Default_" + baseProp.GetGetMethod(true).Name);
                }

                // The first OptionAttribute, inherited ones included, can rename the option. That
                // name is used for keys, XML element names and change events, while backing fields
                // keep the property name.
                object[] optionAttributes = baseProp.GetCustomAttributes(typeof(OptionAttribute), true);
                if (optionAttributes.Length > 0) {

                    // Check for option attribute
                    OptionAttribute optionAttr = (OptionAttribute)optionAttributes[0];
                    Attribute = optionAttr;
                    if (!String.IsNullOrEmpty(optionAttr.Name)) {
                        Name = optionAttr.Name;
                    }

                    if (optionAttr.DefaultValue != null) {
                        if (optionAttr.DefaultValue.GetType() != Type) {
                            DefaultValue = Type.IsEnum ? Enum.ToObject(Type, optionAttr.DefaultValue) : Convert.ChangeType(optionAttr.DefaultValue, Type);
                            Debug.Assert(DefaultValue.GetType() == Type);
                        }
                    }
                }

                // Set invariant types

                ChangedEventArgs = new PropertyChangedEventArgs(Name);
                BackingField = backingField;

            }

            /// <summary>
            /// Gets the default value from the options class definition, the option attribute
            /// or the type's default, for the given options instance.
            /// </summary>
            public object GetDefaultValue(OptionsBase obj) {
                // Defaults are taken in this order: the base getter body, then the attribute
                // value, then the type's zero value (e.g. 0 for int, false for bool), then null
                // for reference types.
                if (DefaultGetter != null) {
                    return DefaultGetter.Invoke(obj, null);
                }
                else if (Attribute != null && Attribute.DefaultValue != null) {
                    return DefaultValue != null ? DefaultValue : Attribute.DefaultValue;
                }
                else if (Type.IsValueType) {
                    return Activator.CreateInstance(Type);
                }
                else {
                    return null;
                }
            }

            public void ClassProperty_PropertyChanged(object sender, PropertyChangedEventArgs e) {

                OptionsBase options = ((OptionsBase)sender).Parent;

            }

        }

        private class ClassInfo {

            public readonly Type TopClass;
            public readonly Type BaseClass;
            public readonly ClassProperty[] Properties;
            public readonly string MutexName;
            public readonly string OptionsFilename;
            public readonly Dictionary<string, ClassProperty> NamedProperties;

            public ClassInfo(Type topClass, ICollection<ClassProperty> properties) {

                if (topClass == null) {
                    throw new ArgumentNullException("class");
                }
                if (properties == null) {
                    throw new ArgumentNullException("properties");
                }

                // Set type references

                TopClass = topClass;
                // The generated type derives directly from the abstract options class.
                BaseClass = topClass.BaseType;

                // Copy property list

                Properties = new ClassProperty[properties.Count];
                properties.CopyTo(Properties, 0);

                // Set file/mutex names

                MutexName = "Local\\" + BaseClass.FullName.Replace('.', '_');
                OptionsFilename = BaseClass.FullName.Replace('.', '_') + ".xml";

                // Enumerate properties

                NamedProperties = new Dictionary<string, ClassProperty>(Properties.Length, StringComparer.Ordinal);
                foreach (ClassProperty prop in Properties) {
                    // Add throws on duplicate names, for example two properties given the same
                    // attribute Name, and the options type then can't be generated.
                    NamedProperties.Add(prop.Name, prop);
                }

            }

        }

        #endregion

        #endregion
    }

}
