/*
 * Holds pre-comparison ignore rules as a map from object type name to a list of strings, plus
 * comma-separated name fragments for exclusion and inclusion. The rules are stored in two ways.
 * SaveToDisk and LoadFromDisk write and read a JSON file with Newtonsoft.Json that holds only the
 * type map. Serialize and Deserialize put the map as a JSON string inside the project's formatter,
 * along with the name fragments. AddTypes registers the type names and the list-name resolver that
 * reading through the formatter relies on. The nested type serializes one object type with its
 * strings as comma-joined text, and reads an older format through a legacy name table.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Filter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using ZalriLio.Legacy.Serialization;
    using ZalriLio.Shared.Utils;
    using ZalriLio.Shared.Utils.ExtensionMethods;
    using Aver = ZalriLio.DalbeBex.Engine.Aver;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    public class DifferencePreFiltering : IZalriLioSerializable, IEquatable<DifferencePreFiltering>
    {
        public const string SerializedTypeName = @"PreFilter";

        private const int c_Version = 1;

        /// <summary>
        /// Keys are object type names as text, not ObjectType values; each list holds the strings
        /// recorded for that type.
        /// </summary>
        private Dictionary<string, IList<string>> m_FilteredTypes = new Dictionary<string, IList<string>>();

        public int Version
        {
            get { return c_Version; }
        }

        public Dictionary<string, IList<string>> FilteredTypes
        {
            get { return m_FilteredTypes; }
        }

        public void AddFilters(Dictionary<string, IList<string>> filters)
        {
            // The given dictionary replaces the current one by reference, so later changes made
            // through either reference show in both.
            m_FilteredTypes = filters;
        }

        public string ExcludeContaining { get; set; }
        public string IncludeContaining { get; set; }

        public bool Equals(DifferencePreFiltering otherDifferenceFilter)
        {
            if (otherDifferenceFilter == null)
                return false;

            bool filtersAreEqual;

            // Maps are equal when they have the same keys and, for each key, lists of equal length
            // holding the same distinct items in any order.
            if (FilteredTypes.Count == otherDifferenceFilter.FilteredTypes.Count)
            {
                filtersAreEqual = true;
                foreach (var dict in FilteredTypes)
                {
                    IList<string> otherTypeList;
                    if (otherDifferenceFilter.FilteredTypes.TryGetValue(dict.Key, out otherTypeList))
                    {
                        if (dict.Value.Count != otherTypeList.Count)
                        {
                            filtersAreEqual = false;
                            break;
                        }

                        // Both directions of difference are computed; lists are treated as unequal
                        // when either side has an item the other lacks.
                        var excluded = dict.Value.Except(otherTypeList);
                        // Except compares distinct items, so ['A','A','B'] and ['A','B','B'] pass
                        // both checks here and count as equal.
                        var includedContains = otherTypeList.Except(dict.Value);
                        if (excluded.Any() || includedContains.Any())
                        {
                            filtersAreEqual = false;
                            break;
                        }
                    }
                    else
                    {
                        filtersAreEqual = false;
                        break;
                    }
                }
            }
            else
            {
                filtersAreEqual = false;
            }

            // The name fragments are compared only once the maps match, ignoring case and with
            // null equal to empty.
            if (filtersAreEqual)
                filtersAreEqual = string.Compare(ExcludeContaining ?? "", otherDifferenceFilter.ExcludeContaining ?? "", StringComparison.InvariantCultureIgnoreCase) == 0;
            if (filtersAreEqual)
                filtersAreEqual = string.Compare(IncludeContaining ?? "", otherDifferenceFilter.IncludeContaining ?? "", StringComparison.InvariantCultureIgnoreCase) == 0;
            return filtersAreEqual;
        }

        static bool StringInList(string test, string commaList)
        {
            return commaList.Split(',').Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList().Any(check => test.IndexOf(check, StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        public bool IsDefaultFilter
        {
            // A key with an empty list still makes this false, since only the key count is
            // checked.
            get { return FilteredTypes.Count == 0 && string.IsNullOrEmpty(ExcludeContaining) && string.IsNullOrEmpty(IncludeContaining); }
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            Aver.True(versionId == 1, "We only support version 1");
            AddTypes(formatter);

            // The exclude entry holds the whole map as JSON text written by Serialize; the map is
            // cleared before the entries are added, so it replaces rather than merges.
            var list = JsonConvert.DeserializeObject<Dictionary<string, IList<string>>>(formatter.ReadString("exclude"));
            FilteredTypes.Clear();
            foreach (var item in list)
            {
                FilteredTypes.Add(item.Key, item.Value);
            }

            ExcludeContaining = formatter.ReadString("excludeContaining", true);
            IncludeContaining = formatter.ReadString("includeContaining", true);

            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            // Writes the nested list type under the name ExcludeList, matching the reverse mapping
            // that AddTypes registers.
            formatter.Resolver += (_, args) =>
            {
                if (args.Type == typeof(List<DifferenceFilterObjectType>))
                {
                    args.Name = @"ExcludeList";
                    args.HasBeenHandled = true;
                }
            };


            IList<DifferenceFilterObjectType> filterList = new List<DifferenceFilterObjectType>();
            foreach (var item in FilteredTypes)
            {
                ObjectType.TryParse(item.Key, out ObjectType mode);
                var list = new List<string>();
                foreach (var aa in item.Value)
                {
                    list.Add(aa);
                }
                filterList.Add(new DifferenceFilterObjectType(mode, list));
            }

            // Camel-case property names and indented layout match the settings SaveToDisk uses.
            var settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            settings.Formatting = Formatting.Indented;

            // The dictionary is written as a JSON dump; the two containment texts are written
            // after it when set.
            var preFilters = JsonConvert.SerializeObject(FilteredTypes, settings);
            formatter.Write("exclude", preFilters);
            if (ExcludeContaining != null)
                formatter.Write("excludeContaining", ExcludeContaining);
            if (IncludeContaining != null)
                formatter.Write("includeContaining", IncludeContaining);
        }

        public void LoadFromDisk(string filename)
        {
            // The file is the JSON SaveToDisk writes: one "filters" object wrapping the type dictionary.
            DifferencePreFiltering preFilter = new DifferencePreFiltering();
            // The file must have a top-level filters entry, or the indexer throws
            // KeyNotFoundException. The temporary filter has no name fragments, so CopyFrom also
            // sets both of this filter's fragments to null.
            preFilter.AddFilters(JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, IList<string>>>>(File.ReadAllText(filename))["filters"]);
            CopyFrom(preFilter);
        }

        protected void CopyFrom(DifferencePreFiltering otherFilter)
        {
            // Clearing first means the other filter's keys replace the current ones instead of
            // being added to them.
            FilteredTypes.Clear();
            FilteredTypes.AddRange(otherFilter.FilteredTypes);
            ExcludeContaining = otherFilter.ExcludeContaining;
            IncludeContaining = otherFilter.IncludeContaining;
        }

        public void SaveToDisk(string fileName)
        {
            // Only the type map is saved, under the key filters that LoadFromDisk reads; the name
            // fragments are not written to the file.
            var data = new Dictionary<string, Dictionary<string, IList<string>>>();
            data.Add("filters", FilteredTypes);

            var settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            settings.Formatting = Formatting.Indented;
            // The JSON text is kept as serialized, so the output compared with the file below is
            // valid JSON.
            var output = JsonConvert.SerializeObject(data, settings);

            // An existing file is rewritten only when its text differs from the new JSON, so
            // saving unchanged rules leaves the file as it is.
            if (!File.Exists(fileName))
            {
                SaveFile(fileName, output);
            }
            else
            {
                string existingOutput;
                using (var outputReader = new StreamReader(fileName))
                {
                    existingOutput = outputReader.ReadToEnd();
                }

                if (output != existingOutput)
                {
                    File.Delete(fileName);
                    SaveFile(fileName, output);
                }
            }
        }

        public bool ExistAnyIgnoreRules()
        {
            // True when any type key exists, even one whose list is empty.
            return FilteredTypes.Any();
        }

        public void SaveFile(string fileName, string outputJson)
        {
            using (var outputWriter = new StreamWriter(fileName))
            {
                // The asynchronous write is waited on before the writer is disposed, so the text
                // is complete when the file closes; a write failure surfaces from Task.WaitAll as
                // an AggregateException.
                var ret = outputWriter.WriteAsync(outputJson);
                Task.WaitAll(ret);
            }
        }

        /// <summary>
        /// Must run on a formatter before reading, so the PreFilter and ExcludeType names resolve
        /// to these classes and ExcludeList resolves to the nested list type.
        /// </summary>
        public void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType(SerializedTypeName, GetType());
            formatter.AddType(DifferenceFilterObjectType.ObjectTypeSerializedTypeName, typeof(DifferenceFilterObjectType));
            formatter.Resolver += (_, args) =>
            {
                if (args.Name == "ExcludeList")
                {
                    args.Type = typeof(List<DifferenceFilterObjectType>);
                    args.HasBeenHandled = true;
                }
            };
        }

        /// <summary>
        /// One object type with its list of strings, written as version 2 under the keys filterType
        /// and filter.
        /// </summary>
        public class DifferenceFilterObjectType : IZalriLioSerializable
        {
            public const string ObjectTypeSerializedTypeName = @"ExcludeType";
            private const int c_ObjectTypeVersion = 2;

            public ObjectType ObjectType { get; set; }
            public List<string> Filters { get; set; }

            public int Version
            {
                get { return c_ObjectTypeVersion; }
            }

            public DifferenceFilterObjectType()
            { }

            public DifferenceFilterObjectType(ObjectType objectType, List<string> filters)
            {
                ObjectType = objectType;
                Filters = filters;
            }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                // Version 1 reads the type through the legacy name table below; version 2 parses
                // the ObjectType name directly. In both versions the filter text is split on
                // commas, so 'A,B' becomes two items, and an item that contained a comma comes
                // back as two.
                Aver.True(versionId == 1 || versionId == 2, "We only support version 1 and 2");
                if (versionId == 1)
                {
                    ObjectType = s_OldToOracleEnum[(SQLObjectType)Enum.Parse(typeof(SQLObjectType), formatter.ReadString(""))];
                    Filters = formatter.ReadString("filter").Split(',').ToList();
                }
                else if (versionId == 2)
                {
                    ObjectType = (ObjectType)Enum.Parse(typeof(ObjectType), formatter.ReadString("filterType"));
                    Filters = formatter.ReadString("filter").Split(',').ToList();
                }

                return true;
            }

            #region Replacement of serialized enums
            // These enum values are what we explicitly serialize out, so changing these is BAD - unless you handle
            // the serialization/deserialization of the previous version.  If you want to change the naming of
            // each option, then you can use the s_OldToOracleEnum lookup below.
            enum SQLObjectType
            {
                Assembly,
                AsymmetricKey,
                Function_Aggregate,
                Function_UserDefinedFunction_Scalar,
                Function_UserDefinedFunction_Table,
                Queue,
                Rule,
                Sequence,
                StoredProcedure,
                Synonym,
                Table,
                UserDefinedType_UserDefinedDataType,
                UserDefinedType_UserDefinedType,
                View,
                EventNotification,
                Role_Role,
                Role_ApplicationRole,
                Schedule
            }

            /// <summary>
            /// Has an entry for all 18 legacy names, including Schedule, so every name that parses
            /// in version 1 has a mapping.
            /// </summary>
            static readonly Dictionary<SQLObjectType, ObjectType> s_OldToOracleEnum = new Dictionary<SQLObjectType, ObjectType>
                {
                    {SQLObjectType.Assembly, ObjectType.MaterializedView},
                    {SQLObjectType.AsymmetricKey, ObjectType.MaterializedViewLog},
                    {SQLObjectType.Function_Aggregate, ObjectType.Function},
                    {SQLObjectType.Function_UserDefinedFunction_Scalar, ObjectType.UserObjectPrivileges},
                    {SQLObjectType.Function_UserDefinedFunction_Table, ObjectType.PackageBody},
                    {SQLObjectType.Queue, ObjectType.Index},
                    {SQLObjectType.Rule, ObjectType.Trigger},
                    {SQLObjectType.Sequence, ObjectType.Sequence},
                    {SQLObjectType.StoredProcedure, ObjectType.Procedure},
                    {SQLObjectType.Synonym, ObjectType.Synonym},
                    {SQLObjectType.Table, ObjectType.Table},
                    {SQLObjectType.UserDefinedType_UserDefinedDataType, ObjectType.Package},
                    {SQLObjectType.UserDefinedType_UserDefinedType, ObjectType.Type},
                    {SQLObjectType.View, ObjectType.View},
                    {SQLObjectType.Role_Role, ObjectType.QueueTable},
                    {SQLObjectType.Role_ApplicationRole, ObjectType.Queue},
                    {SQLObjectType.EventNotification, ObjectType.Job},
                    {SQLObjectType.Schedule, ObjectType.Schedule}
                };
            #endregion

            public void Serialize(ISerializeFormatter formatter)
            {
                formatter.Write("filterType", ObjectType.ToString());
                formatter.Write("filter", ConvertListToString(Filters));
            }

            /// <summary>
            /// Joins the items by appending each one with a trailing comma and then removing the
            /// last comma: ['A','B'] gives 'A,B,' and then 'A,B'. For an empty list FirstOrDefault
            /// returns null, so the result is null.
            /// </summary>
            public string ConvertListToString(List<string> list)
            {
                string data = string.Empty;
                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        data += item + ",";
                    }
                    data = data.Remove(data.Length - 1);
                }
                else
                {
                    data = list.FirstOrDefault();
                }
                return data;
            }
        }
    }
}
