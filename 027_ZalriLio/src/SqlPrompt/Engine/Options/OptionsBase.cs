/*
 * Generates at runtime a sealed subclass of each abstract options type, in which every selected
 * virtual property gets a backing field, lock-guarded accessors and change tracking; instances are
 * created only through CreateInstance. Reflection data for each abstract type is built once and
 * cached in a static dictionary under a lock. That data drives copying values between instances
 * (Apply), loading defaults, dotted-key get and set, and XML serialization to a per-type file in
 * the options folder, where reads and writes go through a named mutex. Read-only properties whose
 * type derives from OptionsBase form a tree: each child knows its owner and its option name, locks
 * are taken from the root down, and change records are forwarded upward with dotted names. Change
 * events are queued while locked and raised only when the last lock on that level and its
 * ancestors is released. A file watcher can reload the file and apply it when it is rewritten.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Legacy.Serialization;
using MirrorFile = ZalriLio.SQL.Shared.MirrorFile;
using ZalriLio.Util;
using Monitor = System.Threading.Monitor;

#endregion

namespace ZalriLio.SqlPrompt.Engine.Options
{
    /// <summary>
    ///   Base class for option-sets that can be serialized to XML
    /// </summary>
    public abstract class OptionsBase : IZalriLioSerializable, IXmlSpitter, ICloneable, IDisposable
    {
        /// <summary>
        /// Logs construction stack traces and load, save and reload errors.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (OptionsBase).FullName);
        /// <summary>
        /// Guards both the lookup and the creation of type data, so a dynamic class is generated at
        /// most once per options type even when two threads ask for it together.
        /// </summary>
        private static readonly object optionsTypeDataLock = new object();
        /// <summary>
        /// Keyed by the abstract options type, not by the generated class; the constructor looks
        /// itself up through GetType().BaseType to match that key.
        /// </summary>
        private static readonly Dictionary<Type, OptionsTypeData> optionsTypeDataCache = new Dictionary<Type, OptionsTypeData>();
        /// <summary>
        /// The 'Z' is a literal character, so the value must already be UTC; Serialize converts
        /// with ToUniversalTime first, and Deserialize parses with AssumeUniversal and
        /// AdjustToUniversal to match.
        /// </summary>
        private const string ISO_DATE_FORMAT = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

        public static ZalriLio.Util.Func<Edition> EditionFetcher;
        
        /// <summary>
        /// Change records queued by PropertyChange while a lock is held; LeaveLock copies and
        /// clears the list and raises events once no lock remains on this level or above.
        /// </summary>
        private readonly List<PropertyChangedEventArgs> changedProperties = new List<PropertyChangedEventArgs>(1);
        /// <summary>
        /// Set only by the private CreateInstance for sub-option children; null on a root instance.
        /// </summary>
        private OptionsBase owner;
        /// <summary>
        /// Option name of this child inside its owner; it prefixes forwarded change names, so a
        /// change reaches the owner as "propName.Property".
        /// </summary>
        private string propName;
        /// <summary>
        /// Per-instance monitor entered by EnterLock; Monitor is re-entrant, so nested locks on one
        /// thread are allowed.
        /// </summary>
        private readonly object propertyLockSyncRoot = new object();
        /// <summary>
        /// Shared by every instance of the same options type, since it comes from the static cache.
        /// </summary>
        private readonly OptionsTypeData propData;
        /// <summary>
        /// Together with the next field, written into error and dispose logs to tell which instance
        /// a watcher belonged to.
        /// </summary>
        private readonly DateTime constructionTime;
        private readonly string constructionStackTrace;
        private bool isDisposed;
        /// <summary>
        /// Created by WatchForSettingsChanges, paused by SaveOptions during its own write, and
        /// disposed by Dispose.
        /// </summary>
        private FileSystemWatcher settingsWatcher;
        /// <summary>
        /// Nesting depth of EnterLock at this level only; every lock taken on a descendant also
        /// increments it here, because EnterLock recurses to the owner first.
        /// </summary>
        private int lockCount;
        /// <summary>
        /// A type that implements IXmlSpitter and has a constructor taking this single XmlReader
        /// parameter can be round-tripped through its XML string.
        /// </summary>
        private static readonly Type[] XmlConstructorSignature = new[] {typeof (XmlReader)};



        /// <summary>
        /// Describes one option property: its accessors, whether they are public, where its default
        /// comes from, the shared change args and the generated backing field. The cache holds the
        /// generated-class variant; the base-class variant is used only while emitting code.
        /// </summary>
        private class PropertyData
        {
            public readonly PropertyInfo Property;
            public readonly OptionAttribute Attribute;

            public readonly string Name;

            //The type of the property. If the type isn't OptionsBase, this is also the type of the Value property
            public readonly Type Type;
            /// <summary>
            /// True when the property type derives from OptionsBase; such properties are read-only,
            /// hold a child created in the constructor, and are applied and defaulted recursively
            /// instead of being set.
            /// </summary>
            public readonly bool IsSubOptions;

            public readonly MethodInfo Getter;
            public readonly MethodInfo Setter;
            /// <summary>
            /// Only public accessors count for GetValue, SetValue and GetKeys; serialization, Apply
            /// and LoadDefaults invoke accessors through reflection whatever their accessibility.
            /// </summary>
            public readonly bool Gettable;
            public readonly bool Settable;

            public readonly MethodInfo DefaultValueGetter;
            public readonly object DefaultValue;
            public readonly PropertyChangedEventArgs Args;
            public readonly FieldInfo StoreField;

            //Property data is built slightly differently if its coming from an abstract base class or from another class
            //This first constructor is used for the base class
            public PropertyData(PropertyInfo prop)
            {
                if (prop == null)
                    throw new ArgumentNullException("prop");
                this.Property = prop;
                this.Name = prop.Name;
                this.Type = prop.PropertyType;
                this.Getter = prop.GetGetMethod(true);
                this.IsSubOptions = Type.IsSubclassOf(typeof (OptionsBase));
                this.Setter = prop.GetSetMethod(true);
                this.Gettable = Getter.IsPublic;
                this.Settable = Setter != null && Setter.IsPublic;
                this.DefaultValueGetter = null;
                this.Args = null;
                this.StoreField = null;
            }

            //This second constructor is used for the generated class
            public PropertyData(PropertyInfo baseProp, Type overridingClass, FieldInfo backingField)
            {
                if (baseProp == null)
                {
                    throw new ArgumentNullException("baseProp");
                }
                if (overridingClass == null)
                {
                    throw new ArgumentNullException("overridingClass");
                }
                if (backingField == null)
                {
                    throw new ArgumentNullException("backingField");
                }

                // The generated class declares accessor methods but no property, so this finds the
                // inherited property; invoking its accessors through reflection on a generated
                // instance dispatches virtually to the generated overrides.
                PropertyInfo overridingProperty = overridingClass.GetProperty(baseProp.Name);
                this.Property = overridingProperty;
                this.Name = baseProp.Name;
                this.Type = overridingProperty.PropertyType;
                this.Getter = overridingProperty.GetGetMethod(true);
                this.IsSubOptions = Type.IsSubclassOf(typeof (OptionsBase));
                this.Setter = overridingProperty.GetSetMethod(true);
                this.Gettable = Getter.IsPublic;
                this.Settable = Setter != null && Setter.IsPublic;
                // When the abstract class gives the getter a body, that body serves as the default
                // through the emitted Default_ method; for example, a getter returning 10 makes 10
                // the default.
                if (baseProp.GetGetMethod(true).IsAbstract)
                {
                    DefaultValueGetter = null; //no default value provided in parent
                }
                else
                {
                    DefaultValueGetter = overridingClass.GetMethod("Default_" + baseProp.GetGetMethod(true).Name);
                }

                // Only the first OptionAttribute is used, and it is searched on the abstract
                // property with inheritance.
                var attribs = baseProp.GetCustomAttributes(typeof (OptionAttribute), true);
                if (attribs.Length > 0)
                {
                    OptionAttribute optAttrib = (OptionAttribute) attribs[0];
                    this.Attribute = optAttrib;
                    // A non-empty attribute name replaces the property name as the key in XML, in
                    // KeyedProperties, in dotted keys and in change events.
                    if (!string.IsNullOrEmpty(optAttrib.Name))
                    {
                        this.Name = optAttrib.Name;
                    }
                    // Converts an attribute default whose runtime type differs from the property
                    // type; an int 2 on an enum property becomes the member with value 2, and an
                    // int 5 on a double property becomes 5.0. When the types already match,
                    // DefaultValue stays null and GetDefaultValue returns the attribute value
                    // itself.
                    if (optAttrib.DefaultValue != null && optAttrib.DefaultValue.GetType() != Type)
                    {
                        this.DefaultValue = Type.IsEnum ? Enum.ToObject(Type, optAttrib.DefaultValue) : Convert.ChangeType(optAttrib.DefaultValue, Type);
                    }
                }
                // One args instance per property; CreateOptionsTypeData stores it in the generated
                // static field that the setter passes to PropertyChange.
                this.Args = new PropertyChangedEventArgs(Name);
                this.StoreField = backingField;
            }


            /// <summary>
            ///   Get the correct default value for this property, either by calling the generated default method, from the attribute,
            ///   or as the type's default
            /// </summary>
            /// <param name="opts">options object to call the default getter on</param>
            /// <returns>the default value</returns>
            public object GetDefaultValue(OptionsBase opts)
            {
                // Order of precedence: the emitted Default_ method, then the attribute value, then
                // a zeroed value type, then null for reference types.
                if (DefaultValueGetter != null)
                {
                    return DefaultValueGetter.Invoke(opts, null);
                }
                else
                {
                    if (Attribute != null && Attribute.DefaultValue != null)
                        return DefaultValue ?? Attribute.DefaultValue;
                    else if (Type.IsValueType)
                        return Activator.CreateInstance(Type);
                    else
                        return null;
                }
            }

            public void FireHandlers(object sender, PropertyChangedEventArgs args)
            {
                OptionsBase opts = (OptionsBase) sender;
                OptionsBase p = opts.Parent;
            }
        }

        /// <summary>
        /// Per-type cache entry: the generated class, the abstract class it extends, the property
        /// list in declaration order, and the names used for the mutex and the settings file.
        /// </summary>
        private class OptionsTypeData
        {
            public readonly Type GeneratedClass;
            public readonly Type BaseClass;
            public readonly PropertyData[] Properties;
            public readonly string MutexName;
            public readonly string OptionsFilename;
            public readonly Dictionary<string, PropertyData> KeyedProperties;

            public OptionsTypeData(Type topClass, ICollection<PropertyData> properties)
            {
                if (topClass == null)
                {
                    throw new ArgumentNullException("class");
                }
                if (properties == null)
                {
                    throw new ArgumentNullException("properties");
                }
                this.GeneratedClass = topClass;
                // Names derive from the abstract class; for a class A.B.Options the mutex is
                // "Local\A_B_Options" and the file is "A_B_Options.xml".
                this.BaseClass = topClass.BaseType;
                this.Properties = new PropertyData[properties.Count];
                properties.CopyTo(this.Properties, 0);
                this.MutexName = @"Local\" + BaseClass.FullName.Replace('.', '_');
                this.OptionsFilename = BaseClass.FullName.Replace('.', '_') + ".xml";
                // Add throws ArgumentException if two properties end up with the same option name,
                // for example when an attribute renames one to match another.
                this.KeyedProperties = new Dictionary<string, PropertyData>(Properties.Length, StringComparer.Ordinal);
                foreach (PropertyData prop in Properties)
                {
                    this.KeyedProperties.Add(prop.Name, prop);
                }
            }
        }

        /// <summary>
        ///   Parent options in a hierarchy
        /// </summary>
        public OptionsBase Parent
        {
            [DebuggerStepThrough]
            get { return owner; }
        }

        /// <summary>
        /// Returns the cached data for an abstract options type and builds it on first use;
        /// creation runs inside the lock, so every caller gets the same generated class.
        /// </summary>
        private static OptionsTypeData GetOptionsTypeData(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            OptionsTypeData optionsType;
            lock (optionsTypeDataLock)
            {
                if (!optionsTypeDataCache.TryGetValue(type, out optionsType))
                {
                    optionsType = CreateOptionsTypeData(type);
                    optionsTypeDataCache.Add(type, optionsType);
                }
            }
            return optionsType;
        }

        /// <summary>
        /// Picks the overridable option properties of an abstract type, emits a sealed subclass
        /// that overrides their accessors, and returns data describing the generated class.
        /// </summary>
        private static OptionsTypeData CreateOptionsTypeData(Type baseType)
        {
            if (baseType == null)
            {
                throw new ArgumentNullException("baseType");
            }
            // The generated class must inherit the abstract type, so a concrete or sealed type, or
            // one outside OptionsBase, is rejected.
            if (!baseType.IsSubclassOf(typeof (OptionsBase)))
            {
                throw new ArgumentOutOfRangeException("baseType", baseType, "baseType must derive from OptionsBase");
            }
            if (baseType.IsSealed || !baseType.IsAbstract)
            {
                throw new ArgumentOutOfRangeException("baseType", baseType, "baseType must be unsealed and abstract");
            }

            List<PropertyData> properties = new List<PropertyData>();

            foreach (PropertyInfo prop in baseType.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                // Keeps readable properties that are either writable plain values or read-only
                // sub-options; a writable sub-options property or a read-only plain value is
                // skipped.
                if ((prop.CanRead) && ((!prop.CanWrite) == (prop.PropertyType.IsSubclassOf(typeof (OptionsBase)))))
                {
                    PropertyData pd = new PropertyData(prop);
                    // Accessors must be virtual and not final, because the generated class
                    // overrides them; a null setter can only occur for a sub-options property.
                    if (pd.Getter.IsVirtual && !pd.Getter.IsFinal)
                    {
                        if ((pd.Setter == null) || (pd.Setter.IsVirtual && !pd.Setter.IsFinal))
                        {
                            properties.Add(pd);
                        }
                    }
                }
            }

            AssemblyName assemblyName = new AssemblyName();
            // A fresh GUID in the assembly and type names keeps each generation distinct.
            assemblyName.Name = "Options" + baseType.Name + Guid.NewGuid().ToString("N");

            // RunAndSave lets the module be both executed and written to disk.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("OptionsModule", "mydll.dll", true);


            // The sealed class inherits the abstract type; since no constructor is defined,
            // CreateType adds a public default one that calls the protected base constructor.
            TypeBuilder tb = moduleBuilder.DefineType(
                "OptionsClass" + Guid.NewGuid().ToString("N"),
                TypeAttributes.Public | TypeAttributes.Sealed,
                baseType);

            Dictionary<PropertyData, FieldBuilder> backingstoreLookup = new Dictionary<PropertyData, FieldBuilder>(properties.Count);
            Dictionary<PropertyData, FieldInfo> eventArgsLookup = new Dictionary<PropertyData, FieldInfo>(properties.Count);
            // These protected helpers are found by name; renaming or changing their signatures
            // makes GetMethod return null and breaks the emitted calls.
            MethodInfo PropChanged = typeof (OptionsBase).GetMethod("PropertyChange", BindingFlags.Instance | BindingFlags.NonPublic);

            MethodInfo EnterLock = typeof (OptionsBase).GetMethod("EnterLock", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo LeaveLock = typeof (OptionsBase).GetMethod("LeaveLock", BindingFlags.Instance | BindingFlags.NonPublic);
            // Build get/set methods in dynamic assembly
            foreach (PropertyData pd in properties)
            {
                // Private instance field holding the value; its name is looked up again after
                // CreateType.
                FieldBuilder backingstoreField = tb.DefineField("m_" + pd.Property.Name, pd.Type, FieldAttributes.Private);
                backingstoreLookup[pd] = backingstoreField;

                // Static field filled with the property's change args once the type exists, since
                // emitted code cannot hold an object constant.
                FieldInfo argsField = tb.DefineField("s_" + pd.Property.Name + "ChangedEventArgs", typeof (PropertyChangedEventArgs), FieldAttributes.Private | FieldAttributes.Static);
                eventArgsLookup[pd] = argsField;

                MethodBuilder defaultMethod;
                if (pd.Getter.IsAbstract)
                {
                    defaultMethod = null;
                }
                else
                {
                    // Default_ method body: load this, call the base getter non-virtually, return;
                    // the non-virtual call runs the abstract class's body rather than the
                    // override.
                    defaultMethod = tb.DefineMethod(
                        "Default_" + pd.Getter.Name,
                        MethodAttributes.Public | MethodAttributes.Final,
                        pd.Type,
                        new Type[0]);
                    ILGenerator defgen = defaultMethod.GetILGenerator();
                    defgen.Emit(OpCodes.Ldarg_0);
                    defgen.Emit(OpCodes.Call, pd.Getter);
                    defgen.Emit(OpCodes.Ret);
                }

                // A public final virtual method with the same name and signature overrides the
                // base getter.
                MethodBuilder methodGet = tb.DefineMethod(
                    pd.Getter.Name,
                    MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual,
                    pd.Type,
                    new Type[0]);
                ILGenerator iLGeneratorGet = methodGet.GetILGenerator();
                // Local 0 holds the field value so it can be returned after the finally block has
                // released the lock.
                iLGeneratorGet.DeclareLocal(pd.Type);
                Label getLabel;
                // With a setter the read becomes EnterLock, then try { local = field } finally {
                // LeaveLock }; sub-options have no setter and their field is assigned only in the
                // constructor, so it is read without locking.
                if (pd.Setter != null) //Concurrency not safe if there is not a setter
                {
                    iLGeneratorGet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorGet.Emit(OpCodes.Call, EnterLock);
                    getLabel = iLGeneratorGet.BeginExceptionBlock();
                }
                else
                {
                    getLabel = new Label();
                }
                iLGeneratorGet.Emit(OpCodes.Ldarg_0);
                iLGeneratorGet.Emit(OpCodes.Ldfld, backingstoreField);
                iLGeneratorGet.Emit(OpCodes.Stloc_0);
                if (pd.Setter != null) //Concurrency not safe if there is not a setter
                {
                    // Leave_S exits the protected region to the label placed by EndExceptionBlock,
                    // after the finally has run.
                    iLGeneratorGet.Emit(OpCodes.Leave_S, getLabel);
                    iLGeneratorGet.BeginFinallyBlock();
                    iLGeneratorGet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorGet.Emit(OpCodes.Callvirt, LeaveLock);
                    iLGeneratorGet.EndExceptionBlock();
                }
                iLGeneratorGet.Emit(OpCodes.Ldloc_0);
                iLGeneratorGet.Emit(OpCodes.Ret);

                if (pd.Setter != null)
                {
                    // Setter override, emitted only for writable plain-value properties.
                    MethodBuilder methodSet = tb.DefineMethod(
                        pd.Setter.Name,
                        MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual,
                        typeof (void),
                        new Type[] {pd.Type});

                    ILGenerator iLGeneratorSet = methodSet.GetILGenerator();

                    // The base setter runs first and outside the lock; if it throws, the field
                    // keeps its old value and no change is queued.
                    if (!pd.Setter.IsAbstract)
                    {
                        //we still call the base methods to ensure any requried actions like validation still happens
                        iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                        iLGeneratorSet.Emit(OpCodes.Ldarg_1);
                        iLGeneratorSet.Emit(OpCodes.Call, pd.Setter);
                    }

                    // Emitted body: EnterLock; try { if (field != value) { field = value;
                    // PropertyChange(args) } } finally { LeaveLock }. PropertyChange's lock check
                    // passes because EnterLock has just incremented lockCount.
                    iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorSet.Emit(OpCodes.Call, EnterLock);
                    Label setLabel = iLGeneratorSet.BeginExceptionBlock();
                    Label lbl = iLGeneratorSet.DefineLabel();
                    // if (m_value == value)
                    iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorSet.Emit(OpCodes.Ldfld, backingstoreField);
                    iLGeneratorSet.Emit(OpCodes.Ldarg_1);
                    // Beq compares the raw stack values: numbers and enums compare by value,
                    // reference types by identity, so a new but equal string instance still counts
                    // as a change.
                    iLGeneratorSet.Emit(OpCodes.Beq, lbl);

                    // m_value = value;
                    iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorSet.Emit(OpCodes.Ldarg_1);
                    iLGeneratorSet.Emit(OpCodes.Stfld, backingstoreField);

                    //Fire event in a critical block
                    iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorSet.Emit(OpCodes.Ldsfld, argsField);
                    iLGeneratorSet.Emit(OpCodes.Call, PropChanged);

                    iLGeneratorSet.MarkLabel(lbl);

                    iLGeneratorSet.Emit(OpCodes.Leave_S, setLabel);
                    iLGeneratorSet.BeginFinallyBlock();
                    iLGeneratorSet.Emit(OpCodes.Ldarg_0);
                    iLGeneratorSet.Emit(OpCodes.Callvirt, LeaveLock);
                    iLGeneratorSet.EndExceptionBlock();

                    iLGeneratorSet.Emit(OpCodes.Ret);
                }
            }

            // Finalizes the generated type; the PropertyData objects built next refer to it.
            Type derived = tb.CreateType();

            List<PropertyData> newProps = new List<PropertyData>(properties.Count);
            foreach (PropertyData pd in properties)
            {
                FieldInfo backingField = derived.GetField(backingstoreLookup[pd].Name, BindingFlags.NonPublic | BindingFlags.Instance);
                // Rebuilds each description against the generated class, taking attributes and the
                // default source from the abstract property.
                PropertyData newPD = new PropertyData(pd.Property, derived, backingField);
                newProps.Add(newPD);

                // Set the argsField value - must be done this way as event args are readonly
                derived.GetField(eventArgsLookup[pd].Name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, newPD.Args);
            }

            return new OptionsTypeData(derived, newProps);
        }


        /// <summary>
        ///   Create a new instance of derived class from base class
        /// </summary>
        /// <param name="type"></param>
        public static OptionsBase CreateInstance(Type type)
        {
            return CreateInstance(type, null, null);
        }

        /// <summary>
        /// Owner and name are assigned only after the constructor has run, so changes made while
        /// the child loads its own defaults are not forwarded to the parent.
        /// </summary>
        private static OptionsBase CreateInstance(Type type, OptionsBase owner, string name)
        {
            OptionsTypeData data = GetOptionsTypeData(type);
            OptionsBase instance = (OptionsBase) Activator.CreateInstance(data.GeneratedClass);
            instance.owner = owner;
            instance.propName = name;
            return instance;
        }

        /// <summary>
        ///   type safe verion of CreateInstance
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CreateInstance<T>() where T : OptionsBase
        {
            T opts = (T) CreateInstance(typeof (T));
            return opts;
        }

        /// <summary>
        /// Runs as the base constructor of a generated class: it records diagnostics, fetches the
        /// type data, creates sub-option children and loads defaults.
        /// </summary>
        protected OptionsBase()
        {
            constructionTime = DateTime.UtcNow;
            constructionStackTrace = Environment.StackTrace;
            log.Info("Constructing options with stack trace:\r\n" + constructionStackTrace);
            // GetType() is the generated class, so BaseType is the abstract options type that keys
            // the cache.
            propData = GetOptionsTypeData(GetType().BaseType);
            // Children are stored directly in their backing fields, since sub-options have no
            // setter, and they must exist before LoadDefaults recurses into them.
            foreach (PropertyData prop in propData.Properties)
            {
                if (prop.IsSubOptions)
                {
                    prop.StoreField.SetValue(this, CreateInstance(prop.Type, this, prop.Name));
                }
            }
            // Loading defaults queues change records and raises events, but no handler can be
            // attached yet.
            LoadDefaults();
        }

        #region Serialize/Deserialize

        /// <summary>
        ///   Serialize a bunch of options to disk
        /// </summary>
        /// <param name="formatter">format to serialize with</param>
        public void Serialize(ISerializeFormatter formatter)
        {
            foreach (PropertyData prop in propData.Properties)
            {
                object propValue = prop.Getter.Invoke(this, null);
                if (propValue == null)
                    formatter.Write(prop.Name, (string) null);
                else if (propValue is bool)
                    formatter.Write(prop.Name, (bool) propValue);
                else if (propValue is int)
                    formatter.Write(prop.Name, (int) propValue);
                else if (propValue is string)
                    formatter.Write(prop.Name, (string) propValue);
                else if (propValue is Enum)
                    formatter.Write(prop.Name, (int) Convert.ChangeType(propValue, typeof (int)));
                else if (propValue is float || propValue is double)
                    formatter.Write(prop.Name, propValue.ToString());
                else if (propValue is DateTime)
                    formatter.Write(prop.Name, ((DateTime) propValue).ToUniversalTime().ToString(ISO_DATE_FORMAT, CultureInfo.InvariantCulture));
                else if (propValue is IZalriLioSerializable)
                {
                    formatter.AddType(propValue.GetType().FullName, propValue.GetType());
                    formatter.Write(prop.Name, propValue.GetType(), propValue, ((IZalriLioSerializable) propValue).Version);
                }
                else if (propValue is IXmlSpitter && GetXmlConstructor(propValue.GetType()) != null)
                {
                    formatter.Write(prop.Name, ((IXmlSpitter) propValue).ToXml());
                }
                else
                {
                    // Any other type, such as long or Guid, stops serialization with an exception.
                    throw new InvalidOperationException("Can't serialise type " + propValue.GetType().Name);
                }
            }
        }

        /// <summary>
        ///   Deserialize some options from disk
        /// </summary>
        /// <param name="versionId">version of the stored format</param>
        /// <param name="formatter">format to deserialize with</param>
        /// <returns>true if the object was deserialized, false if it was not a compatible version</returns>
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            // A version mismatch returns false before any value is changed.
            if (versionId != this.Version)
            {
                return false;
            }

            foreach (PropertyData prop in propData.Properties)
            {
                object propValue;
                Type propType = prop.Type;
                try
                {
                    if (propType == typeof (bool))
                        propValue = formatter.ReadBool(prop.Name);
                    else if (propType == typeof (int))
                        propValue = formatter.ReadInt(prop.Name);
                    else if (propType == typeof (string))
                        propValue = formatter.ReadString(prop.Name);
                    else if (propType.BaseType == typeof (Enum))
                    {
                        var idx = formatter.ReadInt(prop.Name);
                        propValue = Enum.ToObject(propType, idx);
                    }
                    else if (propType == typeof (float))
                        propValue = float.Parse(formatter.ReadString(prop.Name));
                    else if (propType == typeof (double))
                        propValue = double.Parse(formatter.ReadString(prop.Name));
                    else if (propType == typeof (DateTime))
                        propValue = DateTime.ParseExact(formatter.ReadString(prop.Name), ISO_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    else if (typeof (IZalriLioSerializable).IsAssignableFrom(propType))
                    {
                        formatter.AddType(propType.FullName, propType);
                        propValue = formatter.ReadObject(prop.Name, false);
                    }
                    else if (typeof (IXmlSpitter).IsAssignableFrom(propType) && GetXmlConstructor(propType) != null)
                    {
                        var sReader = new StringReader(formatter.ReadString(prop.Name));
                        var xReader = new XmlTextReader(sReader);
                        propValue = GetXmlConstructor(propType).Invoke(new object[] {xReader});
                    }
                    else
                    {
                        throw new InvalidOperationException("Can't deserialise type " + propType.Name);
                    }
                }
                catch (SerializationParameterMissingException)
                {
                    propValue = prop.GetDefaultValue(this);
                }

                // Sub-options are copied into the existing child with Apply rather than replaced,
                // which keeps the child's owner link and its event subscribers.
                if (prop.IsSubOptions)
                {
                    OptionsBase loadedInstance = (OptionsBase) prop.Getter.Invoke(this, null);
                    loadedInstance.Apply((OptionsBase) propValue);
                }
                else
                {
                    // Goes through the generated setter, so each differing value queues a change;
                    // without a lock held by the caller, every property raises its own events.
                    prop.Setter.Invoke(this, new[] {propValue});
                }
            }
            return true;
        }

        /// <summary>
        ///   Currently supported version of this options set
        /// </summary>
        public virtual int Version
        {
            get { return 1; }
        }

        /// <summary>
        ///   Apply options sets. Overwrites current values with any values from options
        /// </summary>
        /// <param name="options">Other options set to take values from</param>
        protected void Apply(OptionsBase options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }
            // Requires the same runtime type, so both instances share the same property list.
            if ((options.GetType() != GetType()))
            {
                throw new ArgumentOutOfRangeException("options", options.GetType(), "options must be of type " + GetType().Name);
            }
            //Prevent us assigning all the expensive handlers when we apply one set of options from itself
            if (ReferenceEquals(options, this))
                return;

            // Locks the source first and then this instance, so the source cannot change part-way
            // through the copy.
            PropertyLock locker = options.Lock();
            try
            {
                PropertyLock locker2 = Lock();
                try
                {
                    foreach (PropertyData prop in propData.Properties)
                    {
                        object val = prop.Getter.Invoke(options, null);
                        if (prop.IsSubOptions)
                        {
                            // The child's own Apply re-enters this instance's monitor through its
                            // owner chain and forwards its changes upward with dotted names.
                            OptionsBase target = (OptionsBase) prop.Getter.Invoke(this, null);
                            target.Apply((OptionsBase) val);
                        }
                        else
                        {
                            // avoid option sets being copied by reference
                            if (val is IZalriLioSerializable)
                            {
                                // A root serialize and deserialize under one registered name
                                // produces an independent copy, so the two sets do not share a
                                // mutable object.
                                XMLSerializeFormatter formatter = new XMLSerializeFormatter();
                                formatter.AddType("xxx", val.GetType());
                                StringWriter writer = new StringWriter();
                                formatter.SerializeRootObject(writer, "xxx", val, ((IZalriLioSerializable) val).Version);
                                StringReader reader = new StringReader(writer.ToString());
                                val = formatter.DeserializeRootObject(reader, "xxx", "xxx");
                            }
                            else if (val is IXmlSpitter && val.GetType().GetConstructor(XmlConstructorSignature) != null)
                            {
                                var valAsXml = ((IXmlSpitter) val).ToXml();
                                var xReader = new XmlTextReader(new StringReader(valAsXml));
                                val = val.GetType().GetConstructor(XmlConstructorSignature).Invoke(new object[] {xReader});
                            }
                            prop.Setter.Invoke(this, new[] {val});
                        }
                    }
                    // Runs while both locks are still held, after all values have been copied.
                    OnApply(options);
                }
                finally
                {
                    locker2.Dispose();
                }
            }
            finally
            {
                locker.Dispose();
            }
        }

        protected virtual void OnApply(OptionsBase options)
        {
        }

        /// <summary>
        ///   Load defaults for the options in this set
        /// </summary>
        public void LoadDefaults()
        {
            using (PropertyLock locker = Lock())
            {
                foreach (PropertyData prop in propData.Properties)
                {
                    if (prop.IsSubOptions)
                    {
                        OptionsBase subopt = (OptionsBase) prop.Getter.Invoke(this, null);
                        subopt.LoadDefaults();
                    }
                    else
                    {
                        object defVal = prop.GetDefaultValue(this);
                        prop.Setter.Invoke(this, new[] {defVal});
                    }
                }
                OnLoadDefaults();
            }
        }

        protected virtual void OnLoadDefaults()
        {
        }

        /// <summary>
        ///   Load options from storage
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T LoadOptions<T>() where T : OptionsBase
        {
            T opts = null;
            // This exception isn't really handled
            // so we just return a new instance after having it logged
            try
            {
                opts = (T) LoadFile(typeof (T));
            }
            catch (Exception e)
            {
                log.Error(String.Format("Error deserializing options for {0}. Resetting to defaults.", typeof (T).FullName), e);
            }
            return opts ?? CreateInstance<T>();
        }

        /// <summary>
        ///   Read options from text reader
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static T ReadOptions<T>(TextReader reader) where T : OptionsBase
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            return (T) ReadOptions(typeof (T), reader);
        }

        /// <summary>
        ///   read options from text reader
        /// </summary>
        /// <param name="optionsType">type of options set to read</param>
        /// <param name="reader">reader to use</param>
        /// <returns>an options object of the specified type</returns>
        private static OptionsBase ReadOptions(Type optionsType, TextReader reader)
        {
            if (optionsType == null)
            {
                throw new ArgumentNullException("optionsType");
            }
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            OptionsTypeData data = GetOptionsTypeData(optionsType);
            XMLSerializeFormatter formatter = new XMLSerializeFormatter();
            // The generated class is registered under the abstract class's short name, the same
            // name SaveAs and ToXml use as the root element, so written files map back to the
            // generated type.
            formatter.AddType(data.BaseClass.Name, data.GeneratedClass);
            OptionsBase opts = (OptionsBase) formatter.DeserializeRootObject(reader, data.BaseClass.Name, data.BaseClass.Name);
            return opts;
        }

        /// <summary>
        /// Reads the per-type settings file while holding the named mutex that SaveOptions also
        /// uses; returns null when the file does not exist.
        /// </summary>
        private static OptionsBase LoadFile(Type optionsType)
        {
            OptionsTypeData data = GetOptionsTypeData(optionsType);
            Mutex mutex = null;
            OptionsBase opts = null;
            try
            {
                mutex = MutexManager.GetInstance().CreateOrOpenMutex(data.MutexName);
                try
                {
                    // Waits up to 10 seconds. An AbandonedMutexException still hands ownership to
                    // this thread, so reading continues.
                    mutex.WaitOne(10000, false);
                }
                catch (AbandonedMutexException)
                {
                    // we handle this later by reloading the settings - doesn't matter where the mutex was abandoned
                }
                catch (MutexManagerException e)
                {
                    // A failure from the mutex manager is only logged, and reading goes on.
                    HandleEnsureUpToDateError(data, e);
                }
                string filename = GetFilename(data);
                if (File.Exists(filename))
                {
                    // Up to 10 attempts about 100 ms apart, retrying only on IOException; a
                    // successful read breaks out before the sleep, and any other exception
                    // propagates.
                    for (int i = 0; i < 10; i++)
                    {
                        try
                        {
                            // Byte-order-mark detection lets this read files that SaveAs writes
                            // with Encoding.Unicode; UTF-8 is used only when no mark is found.
                            using (TextReader reader = new StreamReader(filename, Encoding.UTF8, true))
                            {
                                opts = ReadOptions(optionsType, reader);
                                break;
                            }
                        }
                        catch (IOException e)
                        {
                            log.Error("Couldn't read options on attempt " + i, e);
                        }
                        Thread.Sleep(100); // its OK to block one of the pool 100ms to get the options off disk
                    }
                }
            }
            finally
            {
                if (mutex != null)
                {
                    try
                    {
                        // ReleaseMutex throws ApplicationException when this thread does not own
                        // the mutex, for example after the wait timed out; that case is swallowed.
                        mutex.ReleaseMutex();
                    }
                    catch (ApplicationException)
                    {
                    }
                }
            }
            return opts;
        }

        public static T LoadFile<T>(string filename) where T : OptionsBase
        {
            using (TextReader reader = new StreamReader(filename, Encoding.UTF8, true))
            {
                T opts = (T) ReadOptions(typeof (T), reader);

                return opts;
            }
        }

        /// <summary>
        /// Combines the options folder with the per-type file name.
        /// </summary>
        private static string GetFilename(OptionsTypeData type)
        {
            return Path.Combine(StorageFolders.GetOptionsFolderPath(), type.OptionsFilename);
        }

        private string GetOptionsTypeDataFilename()
        {
            return GetFilename(propData);
        }

        /// <summary>
        ///   Save Options
        /// </summary>
        /// <remarks>
        ///   If we fail to save settings to disk, then we just give up quietly.
        /// </remarks>
        public void SaveOptions()
        {
            try
            {
                Mutex mutex = null;
                using (PropertyLock l = Lock())
                {
                    try
                    {
                        mutex = MutexManager.GetInstance().CreateOrOpenMutex(propData.MutexName);
                        try
                        {
                            mutex.WaitOne(10000, false);
                        }
                        catch (AbandonedMutexException)
                        {
                            // we handle this later by reloading the settings - doesn't matter where the mutex was abandoned
                        }
                        catch (MutexManagerException e)
                        {
                            HandleEnsureUpToDateError(e);
                        }
                        if (settingsWatcher != null)
                        {
                            settingsWatcher.EnableRaisingEvents = false;
                        }
                        try
                        {
                            string filename = GetOptionsTypeDataFilename();
                            SaveAs(filename);
                        }
                        finally
                        {
                            if (settingsWatcher != null)
                            {
                                try
                                {
                                    // The watcher may already have been disposed by Dispose; both
                                    // stack traces are logged before rethrowing.
                                    settingsWatcher.EnableRaisingEvents = true;
                                }
                                catch (ObjectDisposedException e)
                                {
                                    log.Error("Exception while saving and accessing sentinel", e);
                                    log.ErrorFormat(CultureInfo.InvariantCulture, "Catch-block trace:\r\n{0}\r\nConstructor trace {1:yyyy-MM-dd hh:mm:ss,fff}:\r\n{2}", Environment.StackTrace,
                                                    constructionTime, constructionStackTrace);
                                    throw;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (mutex != null)
                        {
                            try
                            {
                                mutex.ReleaseMutex();
                            }
                            catch (ApplicationException)
                            {
                            }
                            // should not be possible
                            // lets just swallow this
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Couldn't save options", e);
            }
        }

        /// <summary>
        /// Writes this set as XML to the given path, creating the directory first if needed.
        /// </summary>
        public void SaveAs(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            string dir = Path.GetDirectoryName(filename);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            XMLSerializeFormatter formatter = new XMLSerializeFormatter();
            formatter.AddType(propData.BaseClass.Name, propData.GeneratedClass);
            MirrorFile file = new MirrorFile();
            // The root element is the abstract class's short name, and Version is stored so
            // Deserialize can reject other formats.
            formatter.SerializeRootObject(file.Open(filename, Encoding.Unicode), propData.BaseClass.Name, this, Version);
            file.Close(false);
        }

        private void HandleEnsureUpToDateError(Exception e)
        {
            HandleEnsureUpToDateError(propData, e);
        }

        /// <summary>
        /// Only logs the failure; the caller goes on without having acquired the mutex.
        /// </summary>
        private static void HandleEnsureUpToDateError(OptionsTypeData data, Exception e)
        {
            if (log.IsErrorEnabled)
            {
                log.Error(String.Format("Caught exception trying to make sure options up to date with file '{0}' in EnsureUpToDate()", GetFilename(data)), e);
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds a new instance of the same generated class, which loads defaults, then copies
        /// this one into it; the clone has no owner and no event subscribers.
        /// </summary>
        object ICloneable.Clone()
        {
            OptionsBase clone = (OptionsBase) Activator.CreateInstance(GetType());
            clone.Apply(this);
            return clone;
        }

        #endregion

        #region IDisposable Members

        public bool IsDisposed
        {
            [DebuggerStepThrough]
            get { return isDisposed; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose(false) does nothing, so the finalizer never touches the watcher.
        /// </summary>
        ~OptionsBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the watcher once; isDisposed is set and finalization suppressed even if
        /// disposing the watcher throws, and later calls skip the watcher.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (!isDisposed && settingsWatcher != null)
                    {
                        log.InfoFormat(CultureInfo.InvariantCulture, "Disposing of FileSystemWatcher, current trace:\r\n{0}\r\nConstructor trace {1:yyyy-MM-dd hh:mm:ss,fff}:\r\n{2}", Environment.StackTrace,
                                       constructionTime, constructionStackTrace);
                        settingsWatcher.Dispose();
                    }
                }
                finally
                {
                    isDisposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }
        #endregion

        #region File Watcher

        /// <summary>
        /// Ensures the settings file exists, saving it first if needed, then starts a watcher for
        /// writes to that one file; a second call adds no second watcher.
        /// </summary>
        public void WatchForSettingsChanges()
        {
            string filename = GetOptionsTypeDataFilename();
            if (!File.Exists(filename))
            {
                // If this is a new install get the settings file saved so the system can use the watcher
                SaveOptions();
            }
            if (settingsWatcher != null)
            {
                return;
            }
            settingsWatcher = new FileSystemWatcher(Path.GetDirectoryName(filename));
            settingsWatcher.Filter = Path.GetFileName(filename);
            settingsWatcher.IncludeSubdirectories = false;
            settingsWatcher.NotifyFilter = NotifyFilters.LastWrite;
            settingsWatcher.Changed += new FileSystemEventHandler(SettingsWatcherChanged);
            settingsWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Reloads the whole file as a new generated instance and applies it; Apply accepts it
        /// because both instances are of the same generated class.
        /// </summary>
        private void SettingsWatcherChanged(object sender, FileSystemEventArgs e)
        {
            // This runs on a watcher thread. It reloads the whole file and applies it, which fires
            // change events for every property that differs. A failed load returns null or throws,
            // and is ignored.
            try
            {
                OptionsBase options = LoadFile(propData.BaseClass);
                if (options != null)
                {
                    Apply(options);
                }
            }
            catch (Exception ex)
            {
                log.Error("Couldn't reload changed options", ex);
            }
        }
        #endregion


        #region Property Lock Management

        /// <summary>
        ///   Lock this instance for read access to a multi-property view
        /// </summary>
        /// <returns>A helper to ensure that the lock gets released afterwards</returns>
        public PropertyLock Lock()
        {
            return new PropertyLock(this);
        }

        /// <summary>
        ///   Enter property change lock
        /// </summary>
        protected void EnterLock()
        {
            // Locks are taken from the root down to this object, one monitor per level, in the
            // same order as a parent that locks its children. A parent is therefore always
            // locked whenever any child is.
            if (owner != null)
            {
                // Entering the owner first also increments its lockCount, so for a child of a root
                // both counts become 1 after one lock.
                owner.EnterLock();
            }
            Monitor.Enter(propertyLockSyncRoot);
            lockCount++;
        }


        /// <summary>
        ///   see if the object or one of its parents is locked for writing
        /// </summary>
        /// <returns>true if the object is locked, false otherwise</returns>
        private bool IsLocked
        {
            get { return (lockCount > 0) || ((owner != null) && owner.IsLocked); }
        }

        /// <summary>
        ///   see how many times the lock has been acquired on this object or its parents
        /// </summary>
        /// <returns>total number of times locked</returns>
        private int LockCount
        {
            get { return owner != null ? lockCount + owner.LockCount : lockCount; }
        }

        /// <summary>
        ///   release lock occured
        /// </summary>
        private void LockReleased()
        {
            Monitor.Exit(propertyLockSyncRoot);
        }

        /// <summary>
        /// Performs housekeeping for releasing the lock, including firing events after a lock is released. Normally, use the Lock
        /// struct with using() rather than this method directly.
        /// </summary>
        /// <exception cref="System.Threading.SynchronizationLockException">If you attempt to release the lock when it is not locked</exception>
        protected void LeaveLock()
        {
            if (owner != null)
            {
                owner.LeaveLock();
            }
            lockCount--;
            if (IsLocked)
            {
                // another lock higher up in the hierarchy prevents events firing, so do nothing
                LockReleased();
            }
            else
            {
                // With no records the monitor is simply exited; one record takes a path that
                // avoids copying the list to an array.
                switch (changedProperties.Count)
                {
                    case 0:
                        LockReleased();
                        return;
                    case 1:
                        PropertyChangedEventArgs args = changedProperties[0];
                        changedProperties.Clear();
                        LockReleased();
                        // fire the events without holding the property lock, to avoid a deadlock
                        OnPropertiesChanged(new PropertiesChangedEventArgs(new[] {args.PropertyName}));
                        OnPropertyChanged(args);
                        return;
                }
                // The list is copied and cleared before the monitor is exited, so a handler that
                // sets properties starts a fresh batch; setting one property twice in a lock gives
                // two records.
                PropertyChangedEventArgs[] argss = changedProperties.ToArray();
                changedProperties.Clear();
                LockReleased();
                // fire the events without holding the property lock, to avoid a deadlock
                OnPropertiesChanged(new PropertiesChangedEventArgs(argss));
                foreach (PropertyChangedEventArgs args in argss)
                {
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        ///   Notifies when a property changes in this or any child objects
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the delegate between the
            // check and the call.
            var eCopy = PropertyChanged;
            if (eCopy != null)
            {
                eCopy(this, e);
            }
        }

        /// <summary>
        ///   Notifies when one or more properties are changed. Sets of properties can be more efficiently handling by acting on them
        ///   all at once.
        /// </summary>
        public event EventHandler<PropertiesChangedEventArgs> PropertiesChanged;

        protected virtual void OnPropertiesChanged(PropertiesChangedEventArgs e)
        {
            // Empty or null batches raise nothing.
            if (e == null || e.PropertyNames.Count == 0)
            {
                return;
            }

            var eCopy = PropertiesChanged;
            if (eCopy != null)
            {
                eCopy(this, e);
            }
        }

        /// <summary>
        ///   Raise a property changed event - only valid inside property lock
        /// </summary>
        /// <param name="e"></param>
        protected void PropertyChange(PropertyChangedEventArgs e)
        {
            if (lockCount <= 0)
            {
                throw new InvalidOperationException("Cannot call PropertyChange when not inside a lock");
            }
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            changedProperties.Add(e);
            if (owner != null)
            {
                owner.PropertyChange(new PropertyChangedEventArgs(propName + "." + e.PropertyName));
            }
        }
        #endregion

        #region IProperty methods

        /// <summary>
        /// Resolves a dotted key one segment at a time to the instance that owns the last segment
        /// and that property's data. For "Format.Indent", "Format" must be a sub-options property,
        /// its child becomes the container and "Indent" is looked up there.
        /// </summary>
        private void GetDataAndContainerForProperty(string key, out OptionsBase container, out PropertyData prop)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            OptionsBase opt = this;
            PropertyData opd = null;
            int loc = 0;
            do
            {
                if (opd != null)
                {
                    if (!opd.IsSubOptions)
                        throw new ArgumentOutOfRangeException("key", key, string.Format("Property {1}.{0} is not of options type", opd.Name, opt.propData.BaseClass.Name));
                    // Children are read from the backing field directly, without taking the
                    // property lock.
                    opt = (OptionsBase) opd.StoreField.GetValue(opt);
                }
                int newDot = key.IndexOf('.', loc);
                if (newDot < 0)
                    newDot = key.Length;
                // An empty segment, as in "" or "Format.", is not a property name and fails the
                // lookup below.
                string propName = key.Substring(loc, newDot - loc);
                if (!opt.propData.KeyedProperties.TryGetValue(propName, out opd))
                {
                    throw new ArgumentOutOfRangeException("key", key, string.Format("Property \"{0}\" does not exist in {1}", propName, opt.propData.BaseClass.Name));
                }
                // After the last segment loc becomes key.Length + 1, which ends the loop.
                loc = newDot + 1;
            } while (loc <= key.Length);

            container = opt;
            prop = opd;
        }

        /// <summary>
        /// Sets a value by dotted key through the generated setter, so change events fire;
        /// sub-options and non-public setters are rejected.
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            OptionsBase container;
            PropertyData pd;

            GetDataAndContainerForProperty(key, out container, out pd);

            if (!pd.Settable)
                throw new ArgumentOutOfRangeException("key", key, string.Format("Property \"{0}\" is non-public for writing in {1}", key, container.propData.BaseClass.Name));
            pd.Setter.Invoke(container, new[] {value});
        }

        /// <summary>
        /// Reads a value by dotted key; only public getters are allowed.
        /// </summary>
        public object GetValue(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            OptionsBase container;
            PropertyData pd;

            GetDataAndContainerForProperty(key, out container, out pd);

            if (!pd.Gettable)
                throw new ArgumentOutOfRangeException("key", key, string.Format("Property \"{0}\" is non-public for reading in {1}", key, container.propData.BaseClass.Name));
            return pd.Getter.Invoke(container, null);
        }

        /// <summary>
        /// Returns the default for a dotted key, evaluated on the instance that owns the property;
        /// accessibility is not checked.
        /// </summary>
        public object GetDefaultValue(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            OptionsBase container;
            PropertyData pd;

            GetDataAndContainerForProperty(key, out container, out pd);

            return pd.GetDefaultValue(container);
        }

        public string[] GetKeys()
        {
            return GetKeys(true, false);
        }

        /// <summary>
        /// Lists top-level option names only, not dotted child keys; get or set set to true keeps
        /// only properties with a public getter or setter.
        /// </summary>
        public string[] GetKeys(bool get, bool set)
        {
            List<string> result = new List<string>(propData.Properties.Length);
            foreach (PropertyData prop in propData.Properties)
            {
                if (!get || prop.Gettable)
                {
                    if (!set || prop.Settable)
                    {
                        result.Add(prop.Name);
                    }
                }
            }
            return result.ToArray();
        }

        #endregion

        #region IXmlSpitter methods

        void IXmlSpitter.ToXml(XmlWriter writer)
        {
            throw new NotSupportedException();
        }

        public string ToXml()
        {
            StringWriter writer = new StringWriter();
            ToXml(writer);
            return writer.ToString();
        }

        /// <summary>
        /// Writes the same root element and registration as SaveAs, without choosing a file or an
        /// encoding.
        /// </summary>
        public void ToXml(TextWriter writer)
        {
            XMLSerializeFormatter formatter = new XMLSerializeFormatter();
            formatter.AddType(propData.BaseClass.Name, propData.GeneratedClass);
            formatter.SerializeRootObject(writer, propData.BaseClass.Name, this, Version);
        }

        #endregion

        /// <summary>
        /// Finds a public or non-public instance constructor taking one XmlReader; returns null
        /// when there is none.
        /// </summary>
        private static ConstructorInfo GetXmlConstructor(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            ConstructorInfo xmlConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, XmlConstructorSignature, null);

            return xmlConstructor;
        }

        /// <summary>
        /// Holds an owner's property lock from construction until Dispose; a null owner does
        /// nothing.
        /// </summary>
        public struct PropertyLock : IDisposable
        {
            private OptionsBase owner;

            internal PropertyLock(OptionsBase owner)
            {
                this.owner = owner;
                if (owner != null)
                    owner.EnterLock();
            }

            public void Dispose()
            {
                if (owner != null)
                {
                    // Clearing owner before LeaveLock makes a second Dispose of the same copy do
                    // nothing.
                    OptionsBase r = owner;
                    owner = null;
                    r.LeaveLock();
                }
            }
        }
    }
}
