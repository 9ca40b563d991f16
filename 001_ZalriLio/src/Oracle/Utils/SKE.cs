/*
 * Builds, once per enum type TEnum, static tables mapping members to upper-case keyword names and
 * back, and members to the DatabaseVersion values they are supported in, read from an embedded XML
 * resource. Every public query first calls EnsureInitialized, which lets one thread run Initialize
 * while others wait on a shared event, and resets the state if Initialize throws so a later call
 * retries. The lowest-valued member is left out of the keyword tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.Utils
{
    public static class SKE<TEnum> where TEnum: struct
    {
        private static Dictionary<TEnum, SortedSet<DatabaseVersion>> s_VersionSupport;
        private static Dictionary<string, TEnum> s_TypesKeywords;
        private static IndexedByEnumData<string> s_TypesNames;

        private static int s_InitializationState = InitStates.NotStarted;
        private static ManualResetEvent s_InitWaitHandle;
        private const int c_StartingIndex = 1;

        private static class InitStates
        {
            public const int NotStarted = 0;
            public const int InProgress = 2;
            public const int Done = 3;
        }

        public static void EnsureInitialized()
        {
            // Fast path once Done; the volatile read pairs with the volatile writes after
            // Initialize so the tables it filled are visible.
            if (Volatile.Read(ref s_InitializationState) == InitStates.Done)
                return;

            while (true)
            {
                // The compare-exchange claims the work only when the state was NotStarted; its
                // return value tells every caller which case it is in.
                switch (Interlocked.CompareExchange(ref s_InitializationState, InitStates.InProgress, InitStates.NotStarted))
                {
                    case InitStates.Done:
                        return;
                    case InitStates.NotStarted:
                        var initHandle = new ManualResetEvent(false);
                        Volatile.Write(ref s_InitWaitHandle, initHandle);
                        try
                        {
                            Initialize();
                        }
                        catch
                        {
                            // Resetting to NotStarted and signalling wakes any waiters; on their
                            // next loop one of them claims and reruns Initialize, while this
                            // caller gets the exception.
                            Volatile.Write(ref s_InitWaitHandle, null);
                            Volatile.Write(ref s_InitializationState, InitStates.NotStarted);
                            initHandle.Set();
                            throw;
                        }
                        // Done is written before the event is set, so a woken waiter sees Done on
                        // its next compare-exchange and returns.
                        Volatile.Write(ref s_InitializationState, InitStates.Done);
                        Volatile.Write(ref s_InitWaitHandle, null);
                        initHandle.Set();
                        return;
                    case InitStates.InProgress:
                        // The handle may still be null, not yet published or already cleared; then
                        // the loop retries the compare-exchange without waiting.
                        var waitHandle = Volatile.Read(ref s_InitWaitHandle);
                        waitHandle?.WaitOne();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public static bool IsSupported(DatabaseVersion dbVersion, TEnum value)
        {
            EnsureInitialized();

            // A member with no Item in the resource has no entry here, so the indexer throws
            // KeyNotFoundException instead of returning false.
            return s_VersionSupport[value].Contains(dbVersion);
        }

        public static TEnum GetTypeFromString(string key)
        {
            EnsureInitialized();

            TEnum result;
            // Lookup is ordinal and case-sensitive, so the key must match the generated upper-case
            // form exactly; null or unknown keys give default(TEnum).
            if (key == null || !s_TypesKeywords.TryGetValue(key, out result))
                return default(TEnum);
            return result;
        }

        public static string GetNameForType(TEnum value)
        {
            EnsureInitialized();
            
            string result;
            if(!s_TypesNames.TryGetValue(value, out result))
                return null;
            return result;
        }

        private static void Initialize()
        {
            // Keyword tables are built before version support; if either throws, EnsureInitialized
            // resets state and the next call rebuilds both.
            InitializeKeywordNames();
            InitializeVersionSupport();
        }
        
        private static void InitializeKeywordNames()
        {
            // Enum.GetValues orders members by value, so Skip drops the lowest; the rest need
            // values 1, 2, 3 and so on to fit the array through ConvertToIndex.
            var types = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Skip(c_StartingIndex).ToArray();
            s_TypesKeywords = new Dictionary<string, TEnum>();
            s_TypesNames = new IndexedByEnumData<string>(new string[types.Length]);
            foreach (var type in types)
            {
                // A space goes between each lower-case letter and a following capital, then
                // everything is upper-cased: CreateAnyTable becomes CREATE ANY TABLE, while
                // consecutive capitals stay joined.
                var friendlyName = Regex.Replace(Enum.GetName(typeof(TEnum), type), "([a-z])([A-Z])", "$1 $2").ToUpper();
                s_TypesKeywords.Add(friendlyName, type);
                s_TypesNames[type] = friendlyName;
            }
        }

        private static void InitializeVersionSupport()
        {
            s_VersionSupport = new Dictionary<TEnum, SortedSet<DatabaseVersion>>();
            using (var versionSupportDataStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZalriLio.Oracle.Utils.SKE.SqlKeywordsData.xml"))
            {
                var doc = XDocument.Load(versionSupportDataStream);
                // Expected shape: Root, then VersionSupport, then PrivilegeType elements whose
                // Value is an enum's full name, holding Item elements with a Name attribute and
                // one attribute per DatabaseVersion name set to 0 or 1.
                var root = doc.Element("Root") ?? throw new InvalidOperationException("`Root` element not found.");
                var versionSupportElement = root.Element("VersionSupport");

                if (versionSupportElement == null)
                    throw new InvalidOperationException("`VersionSupport` not found inside `Root` element.");

                var privilegeNameStr = typeof(TEnum).FullName;
                foreach (var objElement in versionSupportElement.Elements("PrivilegeType"))
                {
                    // Only PrivilegeType elements for this TEnum are read, so one resource can
                    // serve several enum types.
                    if (objElement.Attribute("Value")?.Value != privilegeNameStr)
                        continue;

                    foreach (var valueElement in objElement.Elements("Item"))
                    {
                        string name = null;
                        var supportedVersions = new SortedSet<DatabaseVersion>();

                        foreach (var attribute in valueElement.Attributes())
                        {
                            if (attribute.Name == "Name")
                            {
                                name = valueElement.Attribute("Name")?.Value;
                            }
                            else
                            {
                               var searchedVersionStr = attribute.Name.LocalName;

                                if (!Enum.TryParse(searchedVersionStr, out DatabaseVersion version))
                                    throw new InvalidOperationException($"`{searchedVersionStr}` is not correct value for DatabaseVersion enum.");

                                // For two version attributes set to 1 and 0, only the first
                                // version enters the set; a version not listed counts as
                                // unsupported.
                                switch (attribute.Value)
                                {
                                    case "0":
                                        break;
                                    case "1":
                                        supportedVersions.Add(version);
                                        break;
                                    default:
                                        throw new InvalidOperationException("Value `0` or `1` was expected, instead of " + attribute.Value + ".");
                                }
                            }
                        }

                        if (name == null)
                            throw new InvalidOperationException("`Name` attribute not found inside `Item` element.");

                        if (!Enum.TryParse(name, out TEnum privilegeName))
                            throw new InvalidOperationException($"`{name}` is not correct value for {typeof(TEnum).Name} enum.");

                        s_VersionSupport.Add(privilegeName, supportedVersions);
                    }
                }
            }
        }

        private static int ConvertToIndex(TEnum value)
        {
            // Unboxing to int needs TEnum's underlying type to be int; the minus one puts the
            // first member after the skipped one at index 0.
            return (int)(object)value - c_StartingIndex;
        }

        private class IndexedByEnumData<T>: IReadOnlyCollection<T>
        {
            private readonly T[] m_Data;

            public IndexedByEnumData(T[] data)
            {
                m_Data = data;
            }

            public bool TryGetValue(TEnum key, out T value)
            {
                int index = ConvertToIndex(key);
                // Out-of-range members, including the skipped lowest member, return false here,
                // while the indexer below would throw.
                if (index < 0 || index >= m_Data.Length)
                {
                    value = default(T);
                    return false;
                }

                value = m_Data[index];
                return true;
            }

            public T this[TEnum index]
            {
                get { return m_Data[ConvertToIndex(index)]; }
                set { m_Data[ConvertToIndex(index)] = value; }
            }

            #region IReadOnlyCollection implementation

            public IEnumerator<T> GetEnumerator()
            {
                return ((IEnumerable<T>) m_Data).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<T>) m_Data).GetEnumerator();
            }

            public int Count => m_Data.Length;

            #endregion
        }
        
        public struct ExportData
        {
            public Dictionary<TEnum, SortedSet<DatabaseVersion>> VersionSupport;
            public List<Tuple<string, TEnum>> Keywords;
        }

        public static ExportData Export()
        {
            EnsureInitialized();

            // The dictionary and each SortedSet are new copies, so callers can change them without
            // touching the shared tables; Keywords follows the dictionary's enumeration order.
            return new ExportData
            {
                VersionSupport = s_VersionSupport.ToDictionary(x => x.Key, x => new SortedSet<DatabaseVersion>(x.Value)),
                Keywords = s_TypesKeywords.Select(x => Tuple.Create(x.Key, x.Value)).ToList()
            };
        }
    }
}
