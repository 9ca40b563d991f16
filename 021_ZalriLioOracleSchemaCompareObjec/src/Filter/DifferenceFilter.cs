/*
 * Decides which schema objects are left out of a comparison, either by object type or by
 * comma-separated name fragments, and stores those settings as XML through the project's
 * serialization formatter. Before reading or writing, AddTypes must register the filter and nested
 * type names on the XMLSerializeFormatter, plus a resolver for the list name. Serialize registers
 * the matching resolver in the other direction. Loaded data is copied into a fresh instance with
 * CopyFrom. The nested type stores one excluded object type and reads both its current format and
 * an older one, whose names are translated through a lookup table.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Filter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using ZalriLio.Legacy.Serialization;
    using ZalriLio.Shared.Utils;
    using ZalriLio.Shared.Utils.ExtensionMethods;
    using Aver = ZalriLio.DalbeBex.Engine.Aver;

    public class DifferenceFilter : IZalriLioSerializable, IEquatable<DifferenceFilter>
    {
        public const string SerializedTypeName = @"Filter";

        private const int c_Version = 1;

        /// <summary>
        /// Object types excluded outright; the HashSet keeps each type once, so Equals can compare
        /// with SetEquals regardless of order.
        /// </summary>
        private readonly ISet<ObjectType> m_FilteredTypes = new HashSet<ObjectType>();

        public int Version
        {
            get { return c_Version; }
        }

        public ISet<ObjectType> FilteredTypes
        {
            get { return m_FilteredTypes; }
        }

        /// <summary>
        /// Comma-separated name fragments: ExcludeContaining marks names for exclusion and
        /// IncludeContaining can keep them, as ObjectShouldBeFilteredOut shows.
        /// </summary>
        public string ExcludeContaining { get; set; }
        public string IncludeContaining { get; set; }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            // Only version 1 of the filter layout is accepted; any other version fails the
            // assertion before anything is read.
            Aver.True(versionId == 1, "We only support version 1");
            AddTypes(formatter);

            var list = formatter.ReadList<DifferenceFilterObjectType>("exclude");
            // The set is cleared first, so deserializing into an existing filter replaces its
            // types instead of merging them.
            FilteredTypes.Clear();
            foreach (var item in list)
            {
                FilteredTypes.Add(item.ObjectType);
            }

            ExcludeContaining = formatter.ReadString("excludeContaining", true);
            IncludeContaining = formatter.ReadString("includeContaining", true);

            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            // Maps the runtime list type to the name ExcludeList when writing; AddTypes registers
            // the reverse mapping so reading finds the same type.
            formatter.Resolver += (_, args) =>
            {
                if (args.Type == typeof(List<DifferenceFilterObjectType>))
                {
                    args.Name = @"ExcludeList";
                    args.HasBeenHandled = true;
                }
            };

            formatter.Write<DifferenceFilterObjectType>("exclude", FilteredTypes.Select(o => new DifferenceFilterObjectType(o)).ToList());
            // Null containment texts are written as empty strings, which IsDefaultFilter and the
            // name check treat the same as null.
            formatter.Write("excludeContaining", ExcludeContaining ?? "");
            formatter.Write("includeContaining", IncludeContaining ?? "");
        }

        public static DifferenceFilter LoadFromStream(Stream stream)
        {
            var differenceFilter = new DifferenceFilter();

            // The reader detects the encoding from a byte order mark, and disposing it also closes
            // the caller's stream.
            using (var streamReader = new StreamReader(stream, true))
            {
                var serializer = new XMLSerializeFormatter();
                // Registering the type names lets the formatter build a DifferenceFilter for the
                // root element; its contents are then copied into the new instance that is
                // returned.
                differenceFilter.AddTypes(serializer);

                // ReSharper disable AccessToStaticMemberViaDerivedType
                differenceFilter.CopyFrom((DifferenceFilter)serializer.DeserializeRootObject(streamReader, SerializedTypeName, SerializedTypeName));
                // ReSharper restore AccessToStaticMemberViaDerivedType

                return differenceFilter;
            }
        }

        public static DifferenceFilter LoadFromDisk(string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                return LoadFromStream(stream);
            }
        }

        protected void CopyFrom(DifferenceFilter otherFilter)
        {
            FilteredTypes.Clear();
            FilteredTypes.AddRange(otherFilter.FilteredTypes);
            ExcludeContaining = otherFilter.ExcludeContaining;
            IncludeContaining = otherFilter.IncludeContaining;
        }

        public void SaveToStream(Stream stream)
        {
            var formatter = new XMLSerializeFormatter();
            AddTypes(formatter);

            using (var streamWriter = new StreamWriter(stream))
            {
                formatter.SerializeRootObject(streamWriter, SerializedTypeName, this, c_Version);
            }
        }

        public void SaveToDisk(string fileName)
        {
            // The old file is removed first because File.OpenWrite does not truncate; writing
            // shorter content over a longer file would otherwise leave stale bytes at its end.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            using (var stream = File.OpenWrite(fileName))
            {
                SaveToStream(stream);
            }
        }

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

        public bool Equals(DifferenceFilter otherDifferenceFilter)
        {
            if (otherDifferenceFilter == null)
                return false;

            // Types must match as sets. The two containment texts are then compared ignoring case,
            // with null equal to empty, so 'Tmp' and 'TMP' count as the same filter.
            var filtersAreEqual = FilteredTypes.SetEquals(otherDifferenceFilter.FilteredTypes);
            if (filtersAreEqual)
                filtersAreEqual = string.Compare(ExcludeContaining ?? "", otherDifferenceFilter.ExcludeContaining ?? "", StringComparison.InvariantCultureIgnoreCase) == 0;
            if (filtersAreEqual)
                filtersAreEqual = string.Compare(IncludeContaining ?? "", otherDifferenceFilter.IncludeContaining ?? "", StringComparison.InvariantCultureIgnoreCase) == 0;
            return filtersAreEqual;
        }

        static bool StringInList(string test, string commaList)
        {
            // Splits on commas, trims each piece and drops empty ones, then looks for any piece
            // inside the test string, ignoring case. For the list 'tmp, ,bak' the pieces are tmp
            // and bak, so 'ORDERS_BAK' matches.
            return commaList.Split(',').Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList().Any(check => test.IndexOf(check, StringComparison.InvariantCultureIgnoreCase) >= 0);
        }

        public bool IsDefaultFilter
        {
            // True only when no type is excluded and both containment texts are null or empty.
            get { return FilteredTypes.Count == 0 && string.IsNullOrEmpty(ExcludeContaining) && string.IsNullOrEmpty(IncludeContaining); }
        }

        public bool ObjectShouldBeFilteredOut(ISchemaObject obj)
        {
            // The object's type is taken from an ObjectReference built on it, then the overload
            // below does the work.
            var objectReference = new ObjectReference(obj);
            return ObjectShouldBeFilteredOut(objectReference.ObjectType, obj.Schema, obj.Name);
        }

        /// <summary>
        /// Call to determine whether to skip this object during batch mode inclusion/exclusion processing
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="schema"></param>
        /// <param name="name"></param>
        /// <returns>True if the given object should be excluded, else false</returns>
        public bool ObjectShouldBeFilteredOut(ObjectType objectType, string schema, string name)
        {
            // A type in FilteredTypes excludes the object whatever its name is.
            if (FilteredTypes.Contains(objectType))
                return true;

            var filteredOut = false;
            // A name is filtered only if it contains an exclude fragment and, when
            // IncludeContaining is set, contains none of its fragments. With exclude 'TMP' and
            // include 'KEEP', 'TMP_ORDERS' is dropped and 'TMP_KEEP' is kept. With no exclude
            // text, names never filter anything.
            if (!String.IsNullOrEmpty(ExcludeContaining))
                filteredOut = StringInList(name, ExcludeContaining);
            if (filteredOut && !String.IsNullOrEmpty(IncludeContaining))
                filteredOut = !StringInList(name, IncludeContaining);

            return filteredOut;
        }

        /// <summary>
        /// Serializable wrapper for one excluded object type; it always writes version 2, which is
        /// the plain ObjectType name under the key object.
        /// </summary>
        public class DifferenceFilterObjectType : IZalriLioSerializable
        {
            public const string ObjectTypeSerializedTypeName = @"ExcludeType";
            private const int c_ObjectTypeVersion = 2;

            public ObjectType ObjectType { get; set; }

            public int Version
            {
                get { return c_ObjectTypeVersion; }
            }

            public DifferenceFilterObjectType() { } 

            public DifferenceFilterObjectType(ObjectType objectType)
            {
                ObjectType = objectType;
            }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                // Version 1 stored names from the legacy enum below, which are mapped through
                // s_OldToOracleEnum; version 2 stores the ObjectType name directly. Enum.Parse
                // throws on a name that is not defined.
                Aver.True(versionId == 1 || versionId == 2, "We only support version 1 and 2");
                if (versionId == 1)
                    ObjectType = s_OldToOracleEnum[(SQLObjectType)Enum.Parse(typeof(SQLObjectType), formatter.ReadString("object"))];
                else if (versionId == 2)
                    ObjectType = (ObjectType)Enum.Parse(typeof(ObjectType), formatter.ReadString("object"));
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
                Role_Role,
                Role_ApplicationRole,
                EventNotification
            }

            /// <summary>
            /// Has an entry for each of the 17 legacy names, so every name that parses in version 1
            /// resolves to an ObjectType.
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
                    {SQLObjectType.EventNotification, ObjectType.Job}
                };
            #endregion

            public void Serialize(ISerializeFormatter formatter)
            {
                formatter.Write("object", ObjectType.ToString());
            }
        }
    }
}
