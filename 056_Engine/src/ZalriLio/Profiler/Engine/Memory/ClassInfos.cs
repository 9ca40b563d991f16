using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// This class represents a collection of <see cref="ClassInfo"/> objects.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
    public sealed class ClassInfos : BaseInfos
	{
		#region Private fields
		private MemorySnapshot memoryState;
		private Hashtable classesByName = new Hashtable();
		private Hashtable classesByNameAndAss = new Hashtable();
		#endregion

		#region Constructor
		internal ClassInfos(MemorySnapshot memoryState)
		{
			this.memoryState = memoryState;
		}
		#endregion

		internal void InitializeCapacity(int size)
		{
			// Replaces all three tables, dropping anything added before; call it before loading.
			Items = new Hashtable(size);
			classesByName = new Hashtable(size);
			classesByNameAndAss = new Hashtable(size);
		}

		#region Internal properties/methods

		/// Returns the class with the given ID, or an empty class if it is unknown
		internal ClassInfo GetClassInfo(ushort classID)
		{
			// An unknown id gives a placeholder that is not added to the table, so each miss
			// returns a new instance.
			ClassInfo classInfo = (ClassInfo) Items[classID];
			if (classInfo == null)
			{
				classInfo = ClassInfo.CreateWithId(classID);
				classInfo.typeArgumentSource = this.memoryState;
			}
			return classInfo;
		}

		#endregion

		#region Public properties/methods

		/// Indexer by string name
		public ClassInfo this[string className]
		{
			get
			{
				return (ClassInfo) classesByName[className];
			}
		}

		/// Indexer by string name
		public ClassInfo this[string className, string assemblyName]
		{
			get
			{
				// The key is the plain concatenation, so different name and assembly splits that
				// join to the same text share one entry.
				return (ClassInfo) classesByNameAndAss[className + assemblyName];
			}
		}

		internal void AddClassInfo(ClassInfo classInfo)
		{
			// The first class with an id wins and later duplicates are ignored; the name indexes
			// are filled only by CompleteConstruction.
			if (! this.Items.ContainsKey(classInfo.Id))
			{
				this.Items.Add(classInfo.Id, classInfo);
			}
		}

		internal void RemoveClassInfo(ClassInfo classInfo)
		{
			if (this.Items.ContainsKey(classInfo.Id))
			{
				this.Items.Remove(classInfo.Id);

                if (this.classesByName[classInfo.ClassName] == (object) classInfo)
                    this.classesByName.Remove(classInfo.ClassName);
                if (this.classesByNameAndAss[classInfo.ClassName + classInfo.AssemblyName] == (object) classInfo)
                    this.classesByNameAndAss.Remove(classInfo.ClassName + classInfo.AssemblyName);
            }
		}

        /// <summary>
        /// Builds the name indexes after loading; if names repeat, whichever class the hash order
        /// visits first is kept.
        /// </summary>
        internal void CompleteConstruction()
		{
			string name;
			foreach(ClassInfo classInfo in this.Items.Values)
			{
                if (! this.classesByName.ContainsKey(classInfo.ClassName))
                {
                    this.classesByName.Add(classInfo.ClassName, classInfo);
                }

				name = classInfo.ClassName + classInfo.AssemblyName;
				if (! this.classesByNameAndAss.ContainsKey(name))
				{
					this.classesByNameAndAss.Add(name, classInfo);
				}
				
			}
		}

		/// <summary>
		/// Swaps the ushort id array held in the ref object for the resolved ClassInfo array, so
		/// call it once per array.
		/// </summary>
		internal void ResolveClassReferences(ref object objClassInfos)
		{
            ushort[] classIds = (ushort[])objClassInfos;
            ClassInfo[] classInfos = new ClassInfo[classIds.Length];

            for (int i = 0; i < classIds.Length; i++)
            {
                classInfos[i] = this.GetClassInfo(classIds[i]);
            }

            objClassInfos = classInfos;
		}
		#endregion
	}
}
