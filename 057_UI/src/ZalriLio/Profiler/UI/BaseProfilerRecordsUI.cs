/*
 * Wraps profiler engine results (profiled methods, heap objects and classes) in display objects
 * whose properties read through to the engine data and turn numbers into text such as four-decimal
 * times or digit-grouped counts. The collection classes hold these wrappers and let a caller fetch
 * one cell by property name. ProfiledMethodCollection parses the name into a Column enum value.
 * ObjectInfosUI and ClassInfosUI instead build, once per type, a table from property name to its
 * position in the TypeDescriptor property list, then switch on that position. Their switch cases
 * are therefore tied to the descriptor order of ObjectInfoUI and ClassInfo.
 */
using System;
using System.Collections;
using System.ComponentModel;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Engine.Performance;

namespace ZalriLio.Profiler.UI
{
	/// <summary>
	/// Adapter over one ProfiledMethod. Each statistic property forwards to the wrapped instance on
	/// every read and caches nothing, so the record always shows whatever the engine object
	/// currently holds. Only IsInlined is kept on the record itself.
	/// </summary>
	public class ProfiledMethodRecord
	{		
		private ProfiledMethod mProfiledMethod;
        /// <summary>
        /// Held here rather than on ProfiledMethod, so it starts false for every new record and
        /// changes only through the IsInlined setter.
        /// </summary>
        private bool mInlined = false;

        public ProfiledMethodRecord(ProfiledMethod profiledMethod)
		{
			mProfiledMethod = profiledMethod;
        }

        /// <summary>
        /// Being a method, not a property, the key does not appear among the record's properties
        /// when they are listed through TypeDescriptor.
        /// </summary>
        internal string GetUniqueKey()
        {
            return mProfiledMethod.UniqueKey;
        }

        public string MethodName
        {
            get { return mProfiledMethod.MethodName; }
        }

        public string Namespace
        {
            get { return mProfiledMethod.Namespace; }
        }

        public string AssemblyName
        {
            get { return mProfiledMethod.AssemblyName; }
        }

        public string AppDomainName
        {
            get { return mProfiledMethod.AppDomainName; }
        }

        public string ModuleFileName
        {
            get { return mProfiledMethod.ModuleFileName; }
        }

        public int HitCount
        {
            get { return mProfiledMethod.HitCount; }
        }

        public string FileName
        {
            get { return mProfiledMethod.FileName; }
        }

        public ulong Ticks
        {
            get { return mProfiledMethod.Ticks; }
        }

        public ulong TicksWithChildren
        {
            get { return mProfiledMethod.TicksWithChildren; }
        }

        public ulong AverageTicks
        {
            get { return mProfiledMethod.AverageTicks; }
        }

        public ulong AverageTicksWithChildren
        {
            get { return mProfiledMethod.AverageTicksWithChildren; }
        }

        /// <summary>
        /// The engine calls this MaxTicks, but ProfiledMethodCollection.Column must spell the
        /// public name MaximumTicks for GetRowValue to find it; the same holds for MinimumTicks and
        /// the MaximumTime and MinimumTime pair.
        /// </summary>
        public ulong MaximumTicks
        {
            get { return mProfiledMethod.MaxTicks; }
        }

        public ulong MinimumTicks
        {
            get { return mProfiledMethod.MinTicks; }
        }

        public float Time
        {
            get { return mProfiledMethod.Time; }
        }

        public float TimeWithChildren
        {
            get { return mProfiledMethod.TimeWithChildren; }
        }

        public float AverageTime
        {
            get { return mProfiledMethod.AverageTime; }
        }

        public float AverageTimeWithChildren
        {
            get { return mProfiledMethod.AverageTimeWithChildren; }
        }

        public float MaximumTime
        {
            get { return mProfiledMethod.MaxTime; }
        }

        public float MinimumTime
        {
            get { return mProfiledMethod.MinTime; }
        }

        public string ModuleVersionID
        {
            get { return mProfiledMethod.ModuleVersionID; }
        }

        /// <summary>
        /// Settable by whoever builds the list of records; nothing in the wrapped ProfiledMethod is
        /// consulted or updated.
        /// </summary>
        public bool IsInlined
        {
            get { return mInlined; }
            set { mInlined = value; }
        }
    }
    
    /// <summary>
    /// Adds text views of the inherited numbers for display, without changing the underlying
    /// values.
    /// </summary>
    public sealed class SlowMethod : ProfiledMethodRecord 
    {
        public SlowMethod(ProfiledMethod profiledMethod) : base(profiledMethod)
        {
        }

        /// <summary>
        /// A method with no known source file (empty FileName) shows as "N/A" instead of a blank
        /// cell.
        /// </summary>
        public string SourceFileOrNA
        {
            get
            {
                if (FileName.Length == 0)
                    return "N/A";

                return FileName;
            }
        }

        public string TimeString
        {
            // "f4" gives four fixed decimals in the current culture, e.g. 0.123456 becomes
            // "0.1235".
            get { return Time.ToString("f4"); }
        }

        public string TicksString
        {
            // The custom "#,#" pattern groups digits, e.g. 1234567 becomes "1,234,567", and a
            // value of zero produces an empty string, not "0".
            get { return Ticks.ToString("#,#"); }
        }

        public string TimeWithChildrenString
        {
            get { return TimeWithChildren.ToString("f4"); }
        }

        public string TicksWithChildrenString
        {
            get { return TicksWithChildren.ToString("#,#"); }
        }

        /// <summary>
        /// Returns only MethodName, with no namespace or assembly prepended.
        /// </summary>
        public string FullyQualifiedName
        {
          get
          {
            return MethodName;
          }
        }
    }

    /// <summary>
    /// Snapshot of one source line's cost. Unlike ProfiledMethodRecord, every value is copied in at
    /// construction, so later engine changes are not reflected.
    /// </summary>
    public sealed class SlowCodeLine
    {
        private string mSourceFile;
        private string mUniqueKey;
        private string mFullyQualifiedName;
        /// <summary>
        /// Public field, so callers can read or change the line number as an int, while LineNumber
        /// returns it as text.
        /// </summary>
        public int m_LineNumber;
        private float mTime;

        public SlowCodeLine(string uniqueKey, string fullyQualifiedName, int lineNumber, string sourceFile, float time)
        {
            mUniqueKey = uniqueKey;
            mFullyQualifiedName = fullyQualifiedName;
            m_LineNumber = lineNumber;
            mSourceFile = sourceFile;
            mTime = time;
        }

        public string UniqueKey
        {
            get { return mUniqueKey; }
        }

        public string FullyQualifiedName
        {
            get { return mFullyQualifiedName; }
        }

        public string LineNumber
        {
            get { return m_LineNumber.ToString(); }
        }

        public string SourceFile
        {
            get { return mSourceFile; }
        }

        /// <summary>
        /// Same "f4" formatting as SlowMethod.TimeString, e.g. 2.5 gives "2.5000".
        /// </summary>
        public string Time
        {
            get { return mTime.ToString("f4"); }
        }

        /// <summary>
        /// Formats mTime, the only timing value stored, with digit grouping and no decimals; e.g.
        /// 1234.6 rounds to "1,235", and zero gives an empty string.
        /// </summary>
        public string Ticks
        {
            get { return mTime.ToString("#,#"); }
        }
    }

    /// <summary>
    /// Name/value pair for a summary table. The name is fixed at construction, while the value can
    /// be replaced, so an existing row can be updated in place.
    /// </summary>
    public sealed class SummaryEntryRecord
	{
        private string mName = string.Empty;
        private string mValue = string.Empty;

        public SummaryEntryRecord(string name, string value) {
            mName = name;
            mValue = value;
        }

        public string Name {
            get { return mName; }
        }

        public string Value {
            get { return mValue; }
            set { mValue = value; }
        }
	}

	/// <summary>
	/// Untyped list of ProfiledMethodRecord items that also maps a column name to a record's value.
	/// </summary>
	public sealed class ProfiledMethodCollection : CollectionBase
	{		
		public void Add(ProfiledMethodRecord profiledMethodRecord)
		{
			InnerList.Add(profiledMethodRecord);
		}

		/// <summary>
		/// GetRowValue looks members up by name, so each name must match a ProfiledMethodRecord
		/// property exactly. The numbers are never used to reach a property; the switch matches the
		/// named members.
		/// </summary>
		public enum Column 
		{
            MaximumTime = 0,
            TimeWithChildren = 1,
            AverageTime = 2,
            Namespace = 3,
            AverageTimeWithChildren = 4,
            HitCount = 5,
            MinimumTime = 6,
            AppDomainName = 7,
            ModuleVersionID = 8,
            ModuleFileName = 9,
            FileName = 10,
            AssemblyName = 11,
            MethodName = 12,
            Time = 13,
            MaximumTicks = 14,
            TicksWithChildren = 15,
            AverageTicks = 16,
            AverageTicksWithChildren = 17,
            MinimumTicks = 18,
            Ticks = 19,
		}

		/// <summary>
		/// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
		/// member. A numeric string also parses: "13" gives Column.Time, while "99" gives an
		/// undefined value that reaches the default case and returns null.
		/// </summary>
		public static object GetRowValue(ProfiledMethodRecord rec, string field)
		{
			Column value = (Column)Enum.Parse(typeof(Column), field);
            return GetColumnValue(rec, value);
		}

        /// <summary>
        /// A null record yields null for every column, so an empty row can be rendered without a
        /// check by the caller.
        /// </summary>
        private static object GetColumnValue(ProfiledMethodRecord record, Column column)
        {
            if (record == null)
                return null;

            switch (column)
            {
                case Column.MaximumTime:
                    return record.MaximumTime;
                case Column.TimeWithChildren:
                    return record.TimeWithChildren;
                case Column.AverageTime:
                    return record.AverageTime;
                case Column.Namespace:
                    return record.Namespace;
                case Column.AverageTimeWithChildren:
                    return record.AverageTimeWithChildren;
                case Column.HitCount:
                    return record.HitCount;
                case Column.MinimumTime:
                    return record.MinimumTime;
                case Column.AppDomainName:
                    return record.AppDomainName;
                case Column.ModuleVersionID:
                    return record.ModuleVersionID;
                case Column.ModuleFileName:
                    return record.ModuleFileName;
                case Column.FileName:
                    return record.FileName;
                case Column.AssemblyName:
                    return record.AssemblyName;
                case Column.MethodName:
                    return record.MethodName;
                case Column.Time:
                    return record.Time;
                case Column.MaximumTicks:
                    return record.MaximumTicks;
                case Column.TicksWithChildren:
                    return record.TicksWithChildren;
                case Column.AverageTicks:
                    return record.AverageTicks;
                case Column.AverageTicksWithChildren:
                    return record.AverageTicksWithChildren;
                case Column.MinimumTicks:
                    return record.MinimumTicks;
                case Column.Ticks:
                    return record.Ticks;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Untyped list of ObjectInfoUI items. Its static table lets a caller turn a property name of
    /// ObjectInfoUI into the switch index used by GetRowValue.
    /// </summary>
    public sealed class ObjectInfosUI : CollectionBase
    {
        private static Hashtable mObjectInfoHashtable;
        private static PropertyDescriptorCollection mObjectInfoDescriptors;

        /// <summary>
        /// Runs once, before the first use of the type, so the table is ready before any
        /// GetRowValue call.
        /// </summary>
        static ObjectInfosUI()
        {
            mObjectInfoHashtable = new Hashtable();

            mObjectInfoDescriptors = TypeDescriptor.GetProperties(typeof(ObjectInfoUI));

            // Popolate the hash table
            for (int i = 0; i < mObjectInfoDescriptors.Count; i++)
            {
                // Each property's position in the descriptor collection becomes its index. If
                // "Thread" were at position 0, the table would hold "Thread" -> 0, and case 0
                // returns Thread; the switch below depends on this order.
                mObjectInfoHashtable[mObjectInfoDescriptors[i].Name] = i;
            }
        }
        
        public void Add(ObjectInfoUI objectInfoUI)
        {
            InnerList.Add(objectInfoUI);
        }

        public static object GetRowValue(ObjectInfoUI objectInfo, string field)
        {
            // Hashtable returns null for a missing key, and unboxing null to int throws
            // NullReferenceException, so field must name an ObjectInfoUI property.
            int column = (int)mObjectInfoHashtable[field];
            return GetRowValue(objectInfo, column);
        }

        /// <summary>
        /// Callers that already hold an index can skip the name lookup. A null object gives null,
        /// and an index with no case (below 0 or above 19) also gives null.
        /// </summary>
        public static object GetRowValue(ObjectInfoUI objectInfo, int colIndex)
        {
            if (objectInfo == null)
            {
                return null;
            }

            switch (colIndex)
            {
                case 0:
                    return objectInfo.Thread;
                case 1:
                    return objectInfo.IsRootObject;
                case 2:
                    return objectInfo.SizeWithChildren;
                case 3:
                    return objectInfo.ObjectValue;
                case 4:
                    return objectInfo.UniqueID;
                case 5:
                    return objectInfo.CallStack;
                case 6:
                    return objectInfo.Namespace;
                case 7:
                    return objectInfo.Size;
                case 8:
                    return objectInfo.CreationGC;
                case 9:
                    return objectInfo.AllocationFileName;
                case 10:
                    return objectInfo.IsRoot;
                case 11:
                    return objectInfo.ModuleName;
                case 12:
                    return objectInfo.DiffState;
                case 13:
                    return objectInfo.Age;
                case 14:
                    return objectInfo.New;
                case 15:
                    return objectInfo.Class;
                case 16:
                    return objectInfo.ThreadID;
                case 17:
                    return objectInfo.ObjectInfo;
                case 18:
                    return objectInfo.Description;
                case 19:
                    return objectInfo.AllocationMethod;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Untyped list of engine ClassInfo objects, stored unwrapped. The name-to-index table is built
    /// from ClassInfo's own properties.
    /// </summary>
    public sealed class ClassInfosUI : CollectionBase
    {
        private static Hashtable mClassInfoHashtable;
        
        static ClassInfosUI()
        {
            mClassInfoHashtable = new Hashtable();

            // Grab all the ClassInfo's properties 
            PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(typeof(ClassInfo));

            for (int i = 0; i < pds.Count; i++)
            {
                mClassInfoHashtable[pds[i].Name] = i;
            }
        }

        public void Add (ClassInfo classInfo)
        {
            InnerList.Add(classInfo);
        }

        public static object GetRowValue(ClassInfo classInfo, string fieldName)
        {
            // An unknown field name throws when the missing entry (null) is unboxed to int, as in
            // ObjectInfosUI.
            int i = (int)mClassInfoHashtable[fieldName];
            return GetColumnValue(classInfo, i);
        }

        /// <summary>
        /// Cases 0 to 22 must follow the order of TypeDescriptor.GetProperties(typeof(ClassInfo));
        /// any other index returns null.
        /// </summary>
        private static object GetColumnValue(ClassInfo classInfo, int column)
        {
            switch (column)
            {
                case 0:
                    return classInfo.IsReferenceType;
                case 1:
                    return classInfo.IsValueType;
                case 2:
                    return classInfo.ShortName;
                case 3:
                    return classInfo.Namespace;
                case 4:
                    return classInfo.NewInstancesSize;
                case 5:
                    return classInfo.ModuleShortName;
                case 6:
                    return classInfo.AliveInstancesSize;
                case 7:
                    return classInfo.AssemblyName;
                case 8:
                    return classInfo.ModuleName;
                case 9:
                    return classInfo.ClassName;
                case 10:
                    return classInfo.RemovedInstancesCount;
                case 11:
                    return classInfo.HistoryInstancesSize;
                case 12:
                    return classInfo.AliveInstancesCount;
                case 13:
                    return classInfo.HistoryInstancesCount;
                case 14:
                    return classInfo.FormattedName;
                case 15:
                    return classInfo.IsArray;
                case 16:
                    return classInfo.NewInstancesCount;
                case 17:
                    return classInfo.ArrayRank;
                case 18:
                    return classInfo.IsNativeType;
                case 19:
                    return classInfo.Fields;
                case 20:
                    return classInfo.RemovedInstancesSize;
                case 21:
                    return classInfo.IsDummy;
                case 22:
                    return classInfo.TypeArguments;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Display wrapper for one heap object. Most properties read straight through ObjectInfo and
    /// its ClassInfo, while Description and AllocationMethod are built on first read and then
    /// reused. FieldName is plain state that the wrapper only stores.
    /// </summary>
    public class ObjectInfoUI
    {
        private ObjectInfo mObjectInfo;
		
		/// <summary>
		/// Both start null, meaning not yet computed; the getters below fill them once.
		/// </summary>
		private string mDescription;
		private string mAllocationMethod;

        /// <summary>
        /// Not derived from ObjectInfo; starts empty and holds whatever a caller assigns.
        /// </summary>
        private string mFieldName = string.Empty;

        public ObjectInfoUI(ObjectInfo objectInfo)
        {
            mObjectInfo = objectInfo;
        }

        public ObjectInfo ObjectInfo
        {
            get { return mObjectInfo; }
        }

        public uint Age
        {
            get { return mObjectInfo.Age; }
        }

        public string DiffState
        {
            get
            {
                // ModifiedDirectly and ModifiedIndirectly both show as "Different". Any value not
                // listed throws instead of showing text, so a new ObjectDifferenceType member
                // needs a case here.
                switch (mObjectInfo.DifferenceWithPreviousSnapshot)
                {
                    case ObjectDifferenceType.Created: 
                        return "New";
                    case ObjectDifferenceType.Equals:
                        return "Identical";
                    case ObjectDifferenceType.ModifiedDirectly:
                    case ObjectDifferenceType.ModifiedIndirectly:
                        return "Different";
                    case ObjectDifferenceType.Deleted:
                        return "Deleted";
                    case ObjectDifferenceType.NotCalculated:
                        return "Not available";
                    default:
                        throw new Exception("Unknown ObjectDifferenceType");
                }
            }
        }

        public string New
        {
            get
            {
                // "Yes" when the engine flags the object as created after the last snapshot,
                // otherwise "No".
                if (mObjectInfo.WasCreatedAfterLastSnaphot)
                {
                    return "Yes";
                }
                return "No";
            }
        }

        public string ObjectValue
        {
            get 
            { 
                // Strings require a special treatment which adds quotation marks to the output
                if (mObjectInfo.ClassInfo.ClassName == "System.String")
                {
                    return string.Format("\"{0}\"", mObjectInfo.Value.ToString());
                }

                // Every class other than System.String goes through ObjectLayout.FormatValue2, so
                // only strings get the added quotes.
                return ObjectLayout.FormatValue2(mObjectInfo.Value); 
            }
        }

        public string Description
        {
            get 
            {
                // The first read builds "<ShortName> ID <UniqueId>", e.g. "Foo ID 42". Later reads
                // return that cached text even if the engine data has changed since.
                if (mDescription == null)
                    mDescription = string.Format("{0} ID {1}", mObjectInfo.ClassInfo.ShortName, mObjectInfo.UniqueId);

                return mDescription;
            }
        }

        public string ModuleName
        {
            get { return mObjectInfo.ClassInfo.ModuleShortName; }
        }

        public ulong UniqueID
        {
            get { return mObjectInfo.UniqueId; }
        }

        public ulong Size
        {
            get { return mObjectInfo.Size; }
        }

        /// <summary>
        /// Entry 0 of this array is the frame that AllocationFileName and AllocationMethod treat as
        /// the allocation site.
        /// </summary>
        public FunctionInfo[] CallStack
        {
            get { return mObjectInfo.CallStack; }
        }

        public ulong SizeWithChildren
        {
            get{ return mObjectInfo.SizeWC; }
        }

        public uint ThreadID
        {
            get { return mObjectInfo.ThreadInfo.CLRId; }
        }

        public string Thread
        {
            // e.g. a CLR thread id of 5 shows as "CLR Thread 5".
            get { return "CLR Thread " + ThreadID; }
        }

        public bool IsRoot
        {
            get { return mObjectInfo.IsRoot; }
        }

        /// <summary>
        /// Derived from HasParents, not from the engine's IsRoot flag, so the two columns can
        /// disagree: this shows "Yes" for any object that has no parents.
        /// </summary>
        public string IsRootObject
        {
            get 
            {
                if (mObjectInfo.HasParents)
                    return "No";
                else
                    return "Yes";
            }
        }

        public string Namespace
        {
            get { return mObjectInfo.ClassInfo.Namespace; }
        }

        public uint CreationGC
        {
            get { return mObjectInfo.CreationGC; }
        }

        public string Class
        {
            get { return mObjectInfo.ClassInfo.ShortName; }
        }

        /// <summary>
        /// Uses the first call stack entry. An empty stack or an empty path gives an empty string;
        /// otherwise only the file name is kept, e.g. C:\src\A.cs becomes "A.cs".
        /// </summary>
        public string AllocationFileName
        {
            get 
            {
                if (mObjectInfo.CallStack.Length == 0)
                    return string.Empty;

                if (mObjectInfo.CallStack[0].FilePath.Length == 0)
                    return string.Empty;

                return System.IO.Path.GetFileName(mObjectInfo.CallStack[0].FilePath);
            }
        }
				
		/// <summary>
		/// Computed once and cached. An empty call stack means no managed frame caused the
		/// allocation, shown as "CLR initialization"; otherwise the first frame's formatted
		/// signature is used.
		/// </summary>
		public string AllocationMethod
		{
			get
			{
				if (mAllocationMethod == null)
				{
					if (mObjectInfo.CallStack.Length == 0)
					{
						mAllocationMethod = "CLR initialization";
					}
					else
					{
                        string allocMethod = ProfilerUtilities.FormatFunctionSignature(mObjectInfo.CallStack[0]);
						mAllocationMethod = allocMethod;
					}
				}

				return mAllocationMethod;
			}			
		}

        public string FieldName
        {
            get { return mFieldName; }
            set { mFieldName = value; }
        }
	}

    /// <summary>
    /// Holds a ClassInfo and exposes it only inside the assembly, through GetClassInfo, so
    /// subclasses choose which values appear as public properties.
    /// </summary>
    public class ClassInfoUI
    {
        ClassInfo mClassInfo;

        public ClassInfoUI(ClassInfo classInfo)
        {
            mClassInfo = classInfo;
        }

        internal ClassInfo GetClassInfo()
        {
            return mClassInfo;
        }
    }

    /// <summary>
    /// Adds digit-grouped size text and an "N/A" source column on top of ObjectInfoUI.
    /// </summary>
    public sealed class ObjectInfoSummaryUI : ObjectInfoUI
    {
        public ObjectInfoSummaryUI(ObjectInfo objectInfo) : base(objectInfo)
        {
        }

        public string SourceFileOrNA
        {
            get
            {
                // AllocationFileName is empty both for an empty call stack and for a frame without
                // a path; either case shows "N/A".
                if (AllocationFileName.Length == 0)
                    return "N/A";

                return AllocationFileName;
            }
        }

        public string SizeString
        {
            // "n0" groups digits with no decimals, e.g. 1048576 becomes "1,048,576".
            get { return Size.ToString("n0"); }
        }

        public string SizeWithChildrenString
        {
            get { return SizeWithChildren.ToString("n0"); }
        }
    }

    /// <summary>
    /// Summary view of a class that exposes only its formatted name and its count of live instances
    /// as text.
    /// </summary>
    public sealed class ClassInfoSummaryUI : ClassInfoUI
    {
        public ClassInfoSummaryUI(ClassInfo classInfo) : base(classInfo)
        {
        }

        public string FormatedName
        {
            get { return GetClassInfo().FormattedName; }
        }

        public string LiveCountString
        {
            // Same "n0" formatting, e.g. 12500 live instances show as "12,500".
            get { return GetClassInfo().AliveInstancesCount.ToString("n0"); }
        }
    }
}
