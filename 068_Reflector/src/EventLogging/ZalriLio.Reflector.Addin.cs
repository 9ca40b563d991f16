/*
 * Collects several independent helpers: a log writer that sends level-filtered messages to the
 * Windows event log, a static probe that reads registry keys, an environment variable and the OS
 * version once, and a family of abstract collection bases. In the bases, each derived type
 * supplies only enumeration plus a few primitives: Add and Remove, Insert and RemoveAt, or a key
 * indexer and Remove(key). Count, Contains, CopyTo, IndexOf, the list indexer and key lookup are
 * all rebuilt from linear walks over GetEnumerator. DynamicDictionary stands apart: it keeps a
 * parallel table that fixes the runtime type of the first value stored under each key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using App.Resources;
using RegistryAccess;

namespace EventLogging
{
    /// <summary>
    /// Writes message and details as one event-log entry, but only when the entry's level shares a
    /// flag with the writer's Level mask. A single EventLog instance is shared by all sources, and
    /// its Source property is swapped in for each call.
    /// </summary>
    [DebuggerNonUserCode]
    internal sealed class EventLogWriter : ILogWriter, IDisposable
    {
        /// <summary>
        /// Name of the event log that a source is registered under the first time that source is
        /// seen.
        /// </summary>
        private readonly string logName;

        /// <summary>
        /// One EventLog instance reused for every write; Write reassigns its Source each time, so
        /// access to it goes through syncRoot.
        /// </summary>
        private readonly EventLog eventLog;

        private bool disposed;

        /// <summary>
        /// Bit mask of accepted LogLevel flags; an entry is written when any of its flags is also
        /// set here.
        /// </summary>
        private LogLevel level;

        /// <summary>
        /// Guards the Source assignment and the WriteEntry call as one step, so two threads cannot
        /// write under each other's source.
        /// </summary>
        private readonly object syncRoot;

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    eventLog.Dispose();
                }
            }
            // The flag is set even when disposing is false, so a later call never disposes the
            // event log.
            disposed = true;
        }

        public void Write(LogLevel entryLevel, string source, string message, string details)
        {
            // Filters on shared flags rather than order: with Level = Warning|Error, an
            // Information entry gives 0 and is dropped, while an Error entry gives a non-zero
            // result and is written.
            if ((Level & entryLevel) == 0)
            {
                return;
            }
            try
            {
                // The source check and registration run outside the lock. Any exception from them
                // or from the write is caught below, so Write does not throw to its caller.
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, logName);
                }
                lock (syncRoot)
                {
                    eventLog.Source = source;
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(message);
                    stringBuilder.Append(StringTable2.TextAt5666Len4());
                    stringBuilder.Append(details);
                    stringBuilder.Append(StringTable2.TextAt5666Len4());
                    // The numeric LogLevel value doubles as the event ID, so entries can be
                    // filtered by level in the event viewer.
                    eventLog.WriteEntry(stringBuilder.ToString(), GetEntryType(entryLevel), (int)entryLevel);
                }
            }
            catch (Exception)
            {
            }
        }

        public LogLevel Level => level;

        private static EventLogEntryType GetEntryType(LogLevel entryLevel)
        {
            // Error and Fatal are tested first, so a combined level such as Warning|Error becomes
            // an Error entry; anything without these or Warning, including 0, falls through to
            // Information.
            if ((entryLevel & (LogLevel.Error | LogLevel.Fatal)) != 0)
            {
                return EventLogEntryType.Error;
            }
            if ((entryLevel & LogLevel.Warning) != 0)
            {
                return EventLogEntryType.Warning;
            }
            return EventLogEntryType.Information;
        }
    }
}

namespace PlatformDetection
{
    /// <summary>
    /// All values are computed once in the static constructor from the registry, one environment
    /// variable and Environment.OSVersion, and then exposed as read-only properties.
    /// </summary>
    internal static class PlatformFlags
    {
        private static readonly bool isSpecialEnvironment;

        private static readonly bool isAlternateEnvironment;

        private static readonly bool registryFlag;

        private static readonly WindowsVersion windowsVersion;

        /// <summary>
        /// Number of subkeys under a registry key, floored at 1 so callers can use it as a count
        /// without checking for zero.
        /// </summary>
        private static readonly int registryEntryCount;

        public static bool IsEnabled
        {
            // True when either environment flag is set. The static constructor sets at most one of
            // the two, because it matches the variable against one string first.
            get
            {
                if (!IsSpecialEnvironment)
                {
                    return IsAlternateEnvironment;
                }
                return true;
            }
        }

        public static bool IsSpecialEnvironment => isSpecialEnvironment;

        public static bool IsAlternateEnvironment => isAlternateEnvironment;

        public static int RegistryEntryCount => registryEntryCount;

        static PlatformFlags()
        {
            isSpecialEnvironment = false;
            isAlternateEnvironment = false;
            registryFlag = false;
            registryEntryCount = 1;
            // The reader is disposed when the block ends, so each registry read happens inside it.
            using (IRegistryReader reader = RegistryReaderFactory.Create(true))
            {
                if (reader.HasKey(Registry.LocalMachine, StringTable2.TextAt184544Len88()))
                {
                    string[] array = reader.GetSubKeyNames(Registry.LocalMachine, StringTable2.TextAt184544Len88());
                    // A missing subkey list or an empty one both give 1. For example, a key with 3
                    // subkeys gives 3, and one with none gives 1.
                    registryEntryCount = ((array == null || array.Length == 0) ? 1 : array.Length);
                }
                if (reader.HasKey(Registry.LocalMachine, StringTable2.TextAt182766Len132()))
                {
                    object value = reader.GetValue(Registry.LocalMachine, StringTable2.TextAt182766Len132(), StringTable2.TextAt202814Len48(), null);
                    // Convert.ToInt32 accepts the boxed registry value whether it is stored as a
                    // number or as a numeric string; only the exact value 1 sets the flag.
                    if (value != null && Convert.ToInt32(value) == 1)
                    {
                        registryFlag = true;
                    }
                }
            }
            string environmentVariable = Environment.GetEnvironmentVariable(StringTable2.TextAt51520Len44());
            // The comparison ignores case, and a null variable (unset) matches neither string,
            // which leaves both flags false.
            if (string.Equals(environmentVariable, StringTable2.TextAt156614Len10(), StringComparison.InvariantCultureIgnoreCase))
            {
                isSpecialEnvironment = true;
            }
            else if (string.Equals(environmentVariable, StringTable2.ReadFragment246872Len8(), StringComparison.InvariantCultureIgnoreCase))
            {
                isAlternateEnvironment = true;
            }
            windowsVersion = DetectWindowsVersion();
        }

        /// <summary>
        /// Maps the reported platform and version numbers to a WindowsVersion value; any pair not
        /// listed returns Unknown.
        /// </summary>
        private static WindowsVersion DetectWindowsVersion()
        {
            PlatformID platform = Environment.OSVersion.Platform;
            Version version = Environment.OSVersion.Version;
            switch (platform)
            {
                default:
                    return WindowsVersion.Unknown;
                case PlatformID.Win32Windows:
                    // On the Win32Windows platform only the minor number tells versions apart: 4.0
                    // is Windows95, 4.10 is Windows98 and 4.90 is WindowsMe.
                    switch (version.Minor)
                    {
                        case 90:
                            return WindowsVersion.WindowsMe;
                        case 10:
                            return WindowsVersion.Windows98;
                        case 0:
                            return WindowsVersion.Windows95;
                        default:
                            return WindowsVersion.Unknown;
                    }
                case PlatformID.Win32NT:
                    // On NT, major 3 and 4 map directly and major 5 is split by minor. Any major 6
                    // becomes WindowsVista whatever its minor, so 6.1 also maps to Vista, while
                    // major 10 gives Unknown.
                    switch (version.Major)
                    {
                        default:
                            return WindowsVersion.Unknown;
                        case 3:
                            return WindowsVersion.WindowsNT351;
                        case 4:
                            return WindowsVersion.WindowsNT40;
                        case 5:
                            switch (version.Minor)
                            {
                                case 0:
                                    return WindowsVersion.Windows2000;
                                case 1:
                                    return WindowsVersion.WindowsXP;
                                case 2:
                                    return WindowsVersion.Windows2003;
                                default:
                                    return WindowsVersion.Unknown;
                            }
                        case 6:
                            return WindowsVersion.WindowsVista;
                    }
                case PlatformID.WinCE:
                    return WindowsVersion.WindowsCE;
            }
        }
    }
}

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// Gives ICollection&lt;T&gt; default behaviour on top of an enumerator and abstract Add and
    /// Remove. Each derived member walks the sequence, so it costs time linear in the size.
    /// </summary>
    [Serializable]
    public abstract class CollectionBase<T> : EnumerableBase<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// Used by Contains (and by IndexOf in ListBase) to decide equality; it defaults to
        /// EqualityComparer&lt;T&gt;.Default.
        /// </summary>
        private readonly IEqualityComparer<T> comparer;

        public abstract void Add(T item);

        public abstract bool Remove(T item);

        public IEqualityComparer<T> Comparer => comparer;

        protected CollectionBase()
        {
            comparer = EqualityComparer<T>.Default;
        }

        protected CollectionBase(IEqualityComparer<T> comparer)
        {
            this.comparer = comparer;
        }

        public virtual int Count
        {
            get
            {
                // Counts by full enumeration, so each call costs O(n). Callers such as CopyTo and
                // ListBase.Add pay for a walk every time they read Count.
                int num = 0;
                using (IEnumerator<T> enumerator = GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        _ = enumerator.Current;
                        num++;
                    }
                }
                return num;
            }
        }

        public virtual bool IsReadOnly => false;

        public virtual void Clear()
        {
            // The items are first copied into a separate list so that removing them does not change
            // the sequence being enumerated. Duplicates are kept in that copy, so each stored item
            // gets its own Remove call.
            ICollection<T> collection = new List<T>(this);
            foreach (T item in collection)
            {
                Remove(item);
            }
        }

        public virtual bool Contains(T item)
        {
            // Linear scan that stops at the first item equal under Comparer.
            foreach (T current in this)
            {
                if (Comparer.Equals(item, current))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException(StringTable2.TextAt72906Len10());
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException(StringTable2.TextAt179564Len20());
            }
            // The index must point inside the array, so a zero-length array fails here even when
            // the collection is empty.
            if (arrayIndex >= array.Length)
            {
                throw new ArgumentException(StringTable2.TextAt178928Len84());
            }
            // Room check: with array.Length 10 and arrayIndex 7 only 3 slots remain, so a
            // collection of 4 items throws before anything is copied.
            if (array.Length - arrayIndex < Count)
            {
                throw new ArgumentException(StringTable2.TextAt178088Len50());
            }
            int num = arrayIndex;
            foreach (T item in this)
            {
                array[num++] = item;
            }
        }
    }

    /// <summary>
    /// Gives IList&lt;T&gt; members using only the abstract Insert and RemoveAt plus enumeration;
    /// positions are found by counting during a walk.
    /// </summary>
    [Serializable]
    public abstract class ListBase<T> : CollectionBase<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        public abstract void Insert(int index, T item);

        public abstract void RemoveAt(int index);

        protected ListBase()
        {
        }

        protected ListBase(IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }

        public virtual T this[int index]
        {
            get
            {
                // Walks to the requested position. A negative index or one at or past the end
                // never matches, so it throws only after the whole sequence has been enumerated.
                int num = 0;
                foreach (T item in this)
                {
                    if (num++ == index)
                    {
                        return item;
                    }
                }
                throw new ArgumentOutOfRangeException(StringTable2.TextAt35386Len10());
            }
            set
            {
                // Replacement is removal followed by insertion at the same position. An
                // out-of-range index therefore fails inside RemoveAt before anything is inserted.
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public override void Add(T item)
        {
            // Appends by inserting at the current Count, which costs one full enumeration before
            // the insert.
            Insert(Count, item);
        }

        public virtual int IndexOf(T item)
        {
            int num = 0;
            foreach (T current in this)
            {
                // Returns the position of the first match only; later duplicates are not reported.
                if (Comparer.Equals(item, current))
                {
                    return num;
                }
                num++;
            }
            return -1;
        }

        public override bool Remove(T item)
        {
            // Removes only the first matching item. For a list [a, b, a], Remove(a) leaves [b, a]
            // and returns true.
            int num = IndexOf(item);
            if (num >= 0)
            {
                RemoveAt(num);
                return true;
            }
            return false;
        }
    }

    [Serializable]
    public abstract class SetBase<T> : CollectionBase<T>, ISet<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        protected SetBase()
        {
        }

        protected SetBase(IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Lazy: nothing is checked until the result is enumerated. Membership is decided by
        /// otherSet.Contains, so otherSet's own equality rules apply.
        /// </summary>
        private IEnumerable<T> IntersectIterator(ISet<T> otherSet)
        {
            foreach (T sourceItem in this)
            {
                if (otherSet.Contains(sourceItem))
                {
                    yield return sourceItem;
                }
            }
        }

        private IEnumerable<T> ExceptIterator(ISet<T> otherSet)
        {
            foreach (T sourceItem in this)
            {
                if (!otherSet.Contains(sourceItem))
                {
                    yield return sourceItem;
                }
            }
        }

        /// <summary>
        /// Yields every item of this set first, then each item of otherSet that this set's Contains
        /// (using Comparer) does not find. Duplicates inside otherSet are not filtered against each
        /// other.
        /// </summary>
        private IEnumerable<T> UnionIterator(ISet<T> otherSet)
        {
            foreach (T sourceItem in this)
            {
                yield return sourceItem;
            }
            foreach (T otherItem in otherSet)
            {
                if (!Contains(otherItem))
                {
                    yield return otherItem;
                }
            }
        }
    }

    /// <summary>
    /// Gives IDictionary members from a key indexer, Remove(key) and enumeration of key/value
    /// pairs; key lookup is a linear scan with the key comparer.
    /// </summary>
    [Serializable]
    public abstract class DictionaryBase<TKey, TValue> : CollectionBase<KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
    {
        /// <summary>
        /// Compares keys only. The base collection's comparer instead compares whole pairs through
        /// KVPEqualityComparer.
        /// </summary>
        private readonly IEqualityComparer<TKey> keyComparer;

        public virtual ICollection<TKey> Keys
        {
            get
            {
                // Keys are gathered into a set; Values is a list, so equal values held under
                // different keys each appear there.
                ICollection<TKey> collection = new Set<TKey>();
                foreach (KeyValuePair<TKey, TValue> item in this)
                {
                    collection.Add(item.Key);
                }
                return collection;
            }
        }

        public virtual ICollection<TValue> Values
        {
            get
            {
                ICollection<TValue> collection = new List<TValue>();
                foreach (KeyValuePair<TKey, TValue> item in this)
                {
                    collection.Add(item.Value);
                }
                return collection;
            }
        }

        public abstract TValue this[TKey key]
        {
            get;
            set;
        }

        public abstract bool Remove(TKey key);

        /// <summary>
        /// Hides the base pair comparer, so inside this class Comparer compares keys. Code that
        /// holds a CollectionBase reference still gets the pair comparer.
        /// </summary>
        public new IEqualityComparer<TKey> Comparer => keyComparer;

        protected DictionaryBase()
            : base(new KVPEqualityComparer<TKey, TValue>())
        {
            keyComparer = EqualityComparer<TKey>.Default;
        }

        protected DictionaryBase(IEqualityComparer<TKey> comparer)
            : base(new KVPEqualityComparer<TKey, TValue>(comparer))
        {
            keyComparer = comparer;
        }

        public virtual void Add(TKey key, TValue value)
        {
            // The null check runs only for reference-type keys, because a value-type key cannot be
            // a null reference.
            if (!typeof(TKey).IsValueType && object.ReferenceEquals(key, null))
            {
                throw new ArgumentNullException(StringTable2.TextAt22522Len6());
            }
            // The duplicate check happens before the indexer setter is used, so Add throws for an
            // existing key where the indexer would overwrite it.
            if (ContainsKey(key))
            {
                throw new ArgumentException(string.Format(StringTable2.TextAt177514Len44(), key));
            }
            this[key] = value;
        }

        public virtual bool ContainsKey(TKey key)
        {
            if (!typeof(TKey).IsValueType && object.ReferenceEquals(key, null))
            {
                throw new ArgumentNullException(StringTable2.TextAt22522Len6());
            }
            foreach (KeyValuePair<TKey, TValue> item in this)
            {
                if (Comparer.Equals(key, item.Key))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // A pair is removed only when the key exists and the stored value equals the given
            // value under the default TValue comparer; a matching key with a different value
            // returns false and leaves the entry.
            if (TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(item.Value, this[item.Key]))
            {
                return Remove(item.Key);
            }
            return false;
        }

        /// <summary>
        /// Sealed so that adding a pair always goes through Add(key, value) and its null and
        /// duplicate checks.
        /// </summary>
        public sealed override void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (!typeof(TKey).IsValueType && object.ReferenceEquals(key, null))
            {
                throw new ArgumentNullException(StringTable2.TextAt22522Len6());
            }
            // Two passes: ContainsKey scans once, then the indexer looks the key up again. A
            // missing key leaves value at default(TValue) and returns false.
            if (ContainsKey(key))
            {
                value = this[key];
                return true;
            }
            value = default(TValue);
            return false;
        }
    }

    [Serializable]
    public abstract class EnumeratorBase<T> : DisposableBase, IEnumerator<T>, IDisposable, IEnumerator
    {
        public abstract T Current { get; }

        /// <summary>
        /// The non-generic Current returns the generic Current, boxed when T is a value type.
        /// </summary>
        object IEnumerator.Current => Current;

        public abstract bool MoveNext();

        public abstract void Reset();
    }

    /// <summary>
    /// Dictionary of object values in which the runtime type of the first value stored under a key
    /// becomes that key's required type. Entries can be added or overwritten but never removed,
    /// because Clear and both Remove overloads throw NotSupportedException.
    /// </summary>
    [Serializable]
    public sealed class DynamicDictionary<TKey> : EnumerableBase<KeyValuePair<TKey, object>>, IDictionary<TKey, object>, ICollection<KeyValuePair<TKey, object>>, IEnumerable<KeyValuePair<TKey, object>>, IEnumerable
    {
        /// <summary>
        /// Holds the stored values; Count, lookups, enumeration and CopyTo all go to this table.
        /// </summary>
        private readonly IDictionary<TKey, object> values;

        /// <summary>
        /// Key to the Type recorded when the key was first added; later assignments must be
        /// instances of it.
        /// </summary>
        private readonly IDictionary<TKey, Type> types;

        public int Count => values.Count;

        public bool IsReadOnly => false;

        public object this[TKey key]
        {
            get
            {
                return values[key];
            }
            set
            {
                // An existing key accepts any value that IsInstanceOfType allows, including
                // subclasses. For example, a key first set to "a" accepts another string, but
                // setting it to 5 throws InvalidCastException; a null value also fails this test.
                if (values.ContainsKey(key))
                {
                    if (!types[key].IsInstanceOfType(value))
                    {
                        throw new InvalidCastException(StringTable2.TextAt176412Len82() + types[key]);
                    }
                    values[key] = value;
                    return;
                }
                // A new key records the runtime type of its value first. A null value throws here,
                // before either table changes.
                types[key] = value.GetType();
                values[key] = value;
            }
        }

        /// <summary>
        /// Keys and Values expose the value table's own collections rather than copies.
        /// </summary>
        public ICollection<TKey> Keys => values.Keys;

        public ICollection<object> Values => values.Values;

        public DynamicDictionary()
        {
            values = new Dictionary<TKey, object>();
            types = new Dictionary<TKey, Type>();
        }

        public DynamicDictionary(IEqualityComparer<TKey> comparer)
        {
            values = new Dictionary<TKey, object>(comparer);
            types = new Dictionary<TKey, Type>(comparer);
        }

        public DynamicDictionary(IDictionary<TKey, object> dictionary)
        {
            // This overload copies the source with the default key comparer, whatever comparer the
            // source dictionary uses.
            values = new Dictionary<TKey, object>(dictionary);
            types = new Dictionary<TKey, Type>(dictionary.Count);
            RecordTypes(dictionary);
        }

        public DynamicDictionary(int capacity)
        {
            values = new Dictionary<TKey, object>(capacity);
            types = new Dictionary<TKey, Type>(capacity);
        }

        public DynamicDictionary(IDictionary<TKey, object> dictionary, IEqualityComparer<TKey> comparer)
        {
            values = new Dictionary<TKey, object>(dictionary, comparer);
            types = new Dictionary<TKey, Type>(dictionary.Count, comparer);
            RecordTypes(dictionary);
        }

        public DynamicDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            values = new Dictionary<TKey, object>(capacity, comparer);
            types = new Dictionary<TKey, Type>(capacity, comparer);
        }

        public void Add(KeyValuePair<TKey, object> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            throw new NotSupportedException(StringTable2.TextAt175576Len94());
        }

        public bool Contains(KeyValuePair<TKey, object> item)
        {
            // Goes through the ICollection view of the value table, so both the key and the value
            // must match.
            return values.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, object>[] array, int arrayIndex)
        {
            values.CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, object> item)
        {
            throw new NotSupportedException(StringTable2.TextAt174250Len96());
        }

        public override IEnumerator<KeyValuePair<TKey, object>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        /// <summary>
        /// Adds to both tables; a duplicate key throws from the type table before the value table
        /// changes.
        /// </summary>
        public void Add(TKey key, object value)
        {
            types.Add(key, value.GetType());
            values.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            return values.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            throw new NotSupportedException(StringTable2.TextAt174250Len96());
        }

        public bool TryGetValue(TKey key, out object value)
        {
            return values.TryGetValue(key, out value);
        }

        private void RecordTypes(IEnumerable<KeyValuePair<TKey, object>> items)
        {
            foreach (KeyValuePair<TKey, object> item in items)
            {
                // Records the runtime type of each copied value, so a null value in the source
                // throws here and leaves construction unfinished.
                types.Add(item.Key, item.Value.GetType());
            }
        }
    }
}
