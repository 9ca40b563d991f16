using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// One object of a memory snapshot as the profiler recorded it: its id (its address in the
	/// profiled heap), size, class, roots, the thread that allocated it, its value and the objects
	/// it references and is referenced by. The reference lists hold raw ids until
	/// ObjectInfos.ResolveReferences replaces them with the objects.
	/// </summary>
	public sealed class ObjectInfo
	{
		internal ulong uniqueId;
		internal ulong size;
		internal ClassInfo classInfo = ClassInfo.EmptyInstance;
		internal uint refCount;
		internal uint rootList;
		internal uint rootStatic;
		internal MemThreadInfo threadInfo = MemThreadInfo.GetEmpty();
		internal byte generation;
		internal byte truncatedContent;
		internal string description = string.Empty;
		/// <summary>The objects this one references: a ulong[] of ids or, once resolved, an ObjectInfo[].</summary>
		internal object referenced = new ulong[0];
		/// <summary>The objects referencing this one: a ulong[] of ids or, once resolved, an ObjectInfo[].</summary>
		internal object referencers = new ulong[0];
		internal object value = noneValue;
		internal object cachedMemoryInfo;
		internal bool ChildrenModificationStatusProcessed;

		private ObjectDifferenceType differenceWithPrevious = ObjectDifferenceType.NotCalculated;
		private ObjectDifferenceType differenceWithNext = ObjectDifferenceType.NotCalculated;

		private static readonly ObjectValueNone noneValue = new ObjectValueNone();

		/// <summary>The value of an object whose content was not recorded.</summary>
		public sealed class ObjectValueNone
		{
			public override string ToString()
			{
				return string.Empty;
			}
		}

		/// <summary>The raw bytes of a reference-type object's fields.</summary>
		public sealed class ObjectValueReference
		{
			private readonly byte[] rawBundle;

			public ObjectValueReference(byte[] rawBundle)
			{
				this.rawBundle = rawBundle ?? EmptyArrays.EmptyRawBundle;
			}

			/// <summary>The bytes as stored, which identify the content.</summary>
			public byte[] UniqueId
			{
				get { return rawBundle; }
			}

			/// <summary>A copy of the bytes, for decoding.</summary>
			public byte[] RawBundle
			{
				get { return (byte[])rawBundle.Clone(); }
			}

			public override string ToString()
			{
				return string.Empty;
			}
		}

		/// <summary>The rank and length of an array object.</summary>
		public sealed class ObjectValueArray
		{
			private readonly uint dimensions;
			private readonly uint length;

			public ObjectValueArray(uint dimensions, uint length)
			{
				this.dimensions = dimensions;
				this.length = length;
			}

			public uint Dimensions
			{
				get { return dimensions; }
			}

			public uint Length
			{
				get { return length; }
			}

			public override string ToString()
			{
				return string.Format("[{0}]", length);
			}
		}

		internal static object GetNoneValue()
		{
			return noneValue;
		}

		/// <summary>A placeholder for an id that is not in the snapshot.</summary>
		internal static ObjectInfo GetEmptyObjectInfo(ulong uniqueId)
		{
			ObjectInfo objInfo = new ObjectInfo();
			objInfo.uniqueId = uniqueId;
			return objInfo;
		}

		/// <summary>The address the object was read at, which is its unique id.</summary>
		internal ulong address
		{
			get { return uniqueId; }
		}

		internal object objReferences
		{
			get { return referenced; }
			set { referenced = value; }
		}

		internal object objReferencedBy
		{
			get { return referencers; }
			set { referencers = value; }
		}

		public ulong UniqueId
		{
			get { return uniqueId; }
		}

		public ulong Size
		{
			get { return size; }
		}

		/// <summary>The size of the object and of every object reachable from it, each counted once.</summary>
		public ulong SizeWC
		{
			get
			{
				ulong total = 0;
				HashSet<ulong> seen = new HashSet<ulong>();
				Stack<ObjectInfo> pending = new Stack<ObjectInfo>();
				pending.Push(this);
				while (pending.Count > 0)
				{
					ObjectInfo current = pending.Pop();
					if (!seen.Add(current.uniqueId))
						continue;
					total += current.size;
					foreach (ObjectInfo child in current.Children)
						pending.Push(child);
				}
				return total;
			}
		}

		public ClassInfo ClassInfo
		{
			get { return classInfo; }
		}

		public MemThreadInfo ThreadInfo
		{
			get { return threadInfo; }
		}

		public string Description
		{
			get { return description; }
		}

		public object Value
		{
			get { return value; }
		}

		/// <summary>The garbage collections the object has survived (its generation).</summary>
		public uint Age
		{
			get { return generation; }
		}

		/// <summary>
		/// The collection the object was created in. The data stream of this version does not carry
		/// it, so every object reads 0.
		/// </summary>
		public uint CreationGC
		{
			get { return 0; }
		}

		public bool IsRoot
		{
			get { return rootList != 0 || rootStatic != 0; }
		}

		public bool HasParents
		{
			get { return Count(referencers) > 0; }
		}

		/// <summary>The call stack of the allocating thread, innermost first.</summary>
		public FunctionInfo[] CallStack
		{
			get { return threadInfo.CallStack; }
		}

		public string AllocationFunctionName
		{
			get { return CallStack.Length == 0 ? string.Empty : CallStack[0].FunctionName; }
		}

		public string AllocationModuleShortName
		{
			get { return CallStack.Length == 0 ? string.Empty : CallStack[0].ClassInfo.ModuleShortName; }
		}

		public bool IsAllocationFunctionExtern
		{
			get { return CallStack.Length != 0 && CallStack[0].IsExtern; }
		}

		public string AllocationMethod
		{
			get { return AllocationFunctionName; }
		}

		/// <summary>The name the snapshot knows the object by: its class and, after a dot, its id.</summary>
		public string ObjectName
		{
			get { return classInfo.ShortName + "." + uniqueId; }
		}

		public string FormattedValue
		{
			get { return ObjectLayout.FormatValue2(value); }
		}

		/// <summary>The embedded fields of the object as name=value pairs.</summary>
		public string FormattedEmbeddedFields
		{
			get
			{
				if (!(value is ObjectValueReference))
					return string.Empty;
				ObjectLayout layout = new ObjectLayout(this);
				layout.CalculateNativeFields(true, false);
				StringBuilder text = new StringBuilder();
				foreach (NativeField nativeField in layout.NativeFields)
				{
					if (text.Length > 0)
						text.Append(", ");
					text.Append(nativeField.FieldName).Append('=').Append(ObjectLayout.FormatValue2(nativeField.FieldValue));
				}
				return text.ToString();
			}
		}

		public ObjectInfo[] Children
		{
			get { return Resolved(referenced); }
		}

		public ObjectInfo[] Parents
		{
			get { return Resolved(referencers); }
		}

		internal ulong[] GetChildIds()
		{
			ulong[] ids = referenced as ulong[];
			if (ids != null)
				return ids;
			ObjectInfo[] children = (ObjectInfo[])referenced;
			ids = new ulong[children.Length];
			for (int i = 0; i < children.Length; i++)
				ids[i] = children[i].uniqueId;
			return ids;
		}

		public ObjectDifferenceType DifferenceWithPreviousSnapshot
		{
			get { return differenceWithPrevious; }
		}

		public ObjectDifferenceType DifferenceWithNextSnapshot
		{
			get { return differenceWithNext; }
		}

		public bool WasCreatedAfterLastSnaphot
		{
			get { return differenceWithPrevious == ObjectDifferenceType.Created; }
		}

		internal void SetDifferenceWithPrevious(ObjectDifferenceType difference)
		{
			differenceWithPrevious = difference;
		}

		internal void SetDifferenceWithNext(ObjectDifferenceType difference)
		{
			differenceWithNext = difference;
		}

		/// <summary>A hash of the object's class and value, equal for objects whose content is unchanged.</summary>
		internal int GetValueHash()
		{
			int hash = classInfo.typeId;
			ObjectValueReference reference = value as ObjectValueReference;
			if (reference != null)
			{
				foreach (byte b in reference.UniqueId)
					hash = unchecked(hash * 31 + b);
				return hash;
			}
			ObjectValueArray array = value as ObjectValueArray;
			if (array != null)
				return unchecked((hash * 31 + (int)array.Dimensions) * 31 + (int)array.Length);
			return unchecked(hash * 31 + (value == null ? 0 : value.GetHashCode()));
		}

		/// <summary>Unresolved lists have no objects to give.</summary>
		private static ObjectInfo[] Resolved(object references)
		{
			return references as ObjectInfo[] ?? EmptyArrays.EmptyObjectInfos;
		}

		private static int Count(object references)
		{
			Array array = references as Array;
			return array == null ? 0 : array.Length;
		}
	}
}
