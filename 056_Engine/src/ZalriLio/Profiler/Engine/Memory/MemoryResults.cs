/*
 * Wraps one MemorySnapshot as a memory profiling result. Most properties read straight through to
 * the snapshot, and the class adds session metadata: times, runtime version, guids, project and
 * file name. SaveToDisk appends the snapshot's own values and then the metadata to one list in a
 * fixed order. Load reads them back in that same order, starting at the index that
 * MemorySnapshot.FromList reports, so both methods must change together. The Save*ToXmlFile
 * methods export objects, classes, functions, threads and function flows as XmlReport tables, and
 * SaveDifferencesToXmlFile reports the per-object difference flags of two results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Transfer;

namespace ZalriLio.Profiler.Engine.Memory
{
	public sealed class MemoryResults : IProfilerResults, IDisposable
	{
		/// <summary>
		/// Orders changed objects by difference kind, then class name, then unique id, so report
		/// rows group by kind and class.
		/// </summary>
		private sealed class ObjectDifferenceComparer : IComparer
		{
			/// <summary>
			/// Sorts first by difference kind, then by class name, then by unique id, so two
			/// objects compare equal only when all three match.
			/// </summary>
			public int Compare(object x, object y)
			{
				int comparison;
				ObjectInfo objectInfo = (ObjectInfo)x;
				ObjectInfo objectInfo2 = (ObjectInfo)y;
				// Subtracting the enum values as ints gives a negative, zero or positive result,
				// which orders kinds by their declared numeric values.
				comparison = (int)objectInfo.DifferenceWithPreviousSnapshot - (int)objectInfo2.DifferenceWithPreviousSnapshot;
				if (comparison != 0)
				{
					return comparison;
				}
				comparison = objectInfo.classInfo.className.CompareTo(objectInfo2.classInfo.className);
				if (comparison != 0)
				{
					return comparison;
				}
				// Unique ids are tested with explicit greater and less comparisons rather than
				// subtraction, so no difference has to fit in an int.
				if (objectInfo.uniqueId > objectInfo2.uniqueId)
				{
					comparison = 1;
				}
				else if (objectInfo.uniqueId < objectInfo2.uniqueId)
				{
					comparison = -1;
				}
				else
				{
					comparison = 0;
				}
				return comparison;
			}
		}

		/// <summary>
		/// Sorts deleted objects by class name and then unique id. All of them share the Deleted
		/// kind, so the difference key is not needed here.
		/// </summary>
		private sealed class ObjectUniqueIdComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				int comparison;
				ObjectInfo objectInfo = (ObjectInfo)x;
				ObjectInfo objectInfo2 = (ObjectInfo)y;
				comparison = objectInfo.classInfo.className.CompareTo(objectInfo2.classInfo.className);
				if (comparison != 0)
				{
					return comparison;
				}
				if (objectInfo.uniqueId > objectInfo2.uniqueId)
				{
					comparison = 1;
				}
				else if (objectInfo.uniqueId < objectInfo2.uniqueId)
				{
					comparison = -1;
				}
				else
				{
					comparison = 0;
				}
				return comparison;
			}
		}

		/// <summary>
		/// Backing delegate for FileNameChanged; it is null while nobody is subscribed.
		/// </summary>
		private EventHandler fileNameChanged;

		private MemorySnapshot memoryState;

		private DateTime createdTime;

		private DateTime profilingStartTime;

		/// <summary>
		/// Starts as version 0.0 and keeps that value after Load when the snapshot is not in the
		/// new timing format.
		/// </summary>
		private Version runtimeVersion = new Version();

		/// <summary>
		/// A fresh id for each instance, including each one that Load builds, because it is never
		/// written to or read from the results file.
		/// </summary>
		private Guid guid = Guid.NewGuid();

		private Guid sessionGuid;

		private string fileName = string.Empty;

		/// <summary>
		/// Becomes true after SaveToDisk or Load; nothing shown here sets it back to false.
		/// </summary>
		private bool saved;

		private Project project;

		/// <summary>
		/// Results format version. Load copies it from the results file, and a new instance starts
		/// at 0. SetVersion must raise it to at least 3 before SaveToDisk will accept the results.
		/// </summary>
		public float m_Version;

		public event EventHandler FileNameChanged
		{
			// Synchronized locks the instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a handler while the delegate is being recombined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				fileNameChanged = (EventHandler)Delegate.Combine(fileNameChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				fileNameChanged = (EventHandler)Delegate.Remove(fileNameChanged, value);
			}
		}

		/// <summary>
		/// Every snapshot-backed property reads memoryState on each access, so these values follow
		/// the snapshot rather than being fixed when the results are built.
		/// </summary>
		internal MemoryResults(MemorySnapshot memoryState)
		{
			this.memoryState = memoryState;
		}

		[SpecialName]
		internal float GetVersion()
		{
			return m_Version;
		}

		[SpecialName]
		internal void SetVersion(float b)
		{
			m_Version = b;
		}

		public DateTime CreatedTime
		{
			get
			{
				return createdTime;
			}
			set
			{
				createdTime = value;
			}
		}

		public DateTime ProfilingStartTime
		{
			get
			{
				return profilingStartTime;
			}
			set
			{
				profilingStartTime = value;
			}
		}

		public Version RuntimeVersion
		{
			get
			{
				return runtimeVersion;
			}
			set
			{
				runtimeVersion = value;
			}
		}

		public Architecture Architecture => memoryState.TargetArchitecture;

		public Guid Guid => guid;

		internal void SetSessionGuid(Guid b)
		{
			sessionGuid = b;
		}

		public Guid SessionGuid => sessionGuid;

		public string FileName => fileName;

		public Project Project
		{
			get
			{
				return project;
			}
			set
			{
				project = value;
			}
		}

		/// <summary>
		/// The event fires only when the name actually changes, so saving again to the same path
		/// raises nothing.
		/// </summary>
		private void SetFileName(string b)
		{
			if (fileName != b)
			{
				fileName = b;
				if (fileNameChanged != null)
				{
					fileNameChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool Saved => saved;

		public string MachineName => memoryState.MachineName;

		public string ProcessName => memoryState.ApplicationPath;

		public ProfilerResultsType Type => ProfilerResultsType.Memory;

		public uint CurrentGC => memoryState.CurrentGC;

		public bool IsSoftOverflowed => memoryState.IsSoftOverflowed;

		public bool IsHardOverflowed => memoryState.IsHardOverflowed;

		public bool IsRuntimeVersion2 => memoryState.IsRuntimeVersion2;

		/// <summary>
		/// True when either the soft or the hard overflow flag of the snapshot is set.
		/// </summary>
		public bool IsOverflowed => memoryState.IsSoftOverflowed || memoryState.IsHardOverflowed;

		public uint Snapshot => memoryState.Snapshot;

		public uint MemoryPeakSize => memoryState.MemoryPeakSize;

		public uint MemoryPeakGC => memoryState.MemoryPeakGC;

		public FunctionInfos Functions => memoryState.FunctionInfos;

		public ClassInfos Classes => memoryState.ClassInfos;

		public ObjectInfos Objects => memoryState.ObjectInfos;

		/// <summary>
		/// Uses the entry flow when the snapshot profiled timings and the throw flow otherwise.
		/// Both flow exports and the flow tree export read whichever one is chosen here.
		/// </summary>
		public FunctionFlowInfos FunctionFlows
		{
			get
			{
				if (memoryState.ProfileTimings)
				{
					return memoryState.EntryFlow;
				}
				return memoryState.ThrowFlow;
			}
		}

		public MemThreadInfos Threads => memoryState.MemThreadInfos;

		/// <summary>
		/// Precondition: Project must be set, since its bytes are always written. The value order
		/// here must match Load: snapshot data, created time, start time, runtime version string,
		/// session guid, project bytes.
		/// </summary>
		public void SaveToDisk(string fileName)
		{
			// Results below format version 3 are rejected before anything is written.
			if (GetVersion() < 3f)
			{
				throw new Exception("These results were created in ANTS Profiler 2. This version of ANTS Profiler cannot save 2 results.");
			}
			ArrayList values = new ArrayList();
			memoryState.WriteTo(values);
			values.Add(createdTime);
			values.Add(profilingStartTime);
			values.Add(runtimeVersion.ToString());
			values.Add(sessionGuid);
			byte[] projectBytes = project.ConvertToByteArray();
			values.Add(projectBytes);
			ResultsFile resultsFile = new ResultsFile();
			resultsFile.Values = values;
			resultsFile.ResultsType = ProfilerResultsType.Memory;
			resultsFile.Save(fileName);
			// Saved and FileName change only after resultsFile.Save returns, so a failed save
			// leaves both as they were.
			saved = true;
			SetFileName(fileName);
		}

		/// <summary>
		/// FromList returns the index just past the snapshot's entries, and each read advances it.
		/// For example, if the snapshot used entries 0 to 9, the created time is at 10 and the
		/// start time at 11. In the new timing format the version string is at 12, the session guid
		/// at 13 and the project bytes at 14; otherwise each of the last two sits one slot earlier.
		/// </summary>
		internal static MemoryResults Load(ResultsFile b)
		{
			ArrayList values = b.Values;
			MemorySnapshot snapshot = MemorySnapshot.FromList(values, out int index);
			MemoryResults memoryResults = new MemoryResults(snapshot);
			memoryResults.saved = true;
			memoryResults.createdTime = (DateTime)values[index++];
			memoryResults.profilingStartTime = (DateTime)values[index++];
			if (snapshot.IsNewTimingFormat)
			{
				memoryResults.RuntimeVersion = new Version((string)values[index++]);
			}
			memoryResults.sessionGuid = new Guid((string)values[index++]);
			// The version comes from the results file, not from the value list.
			memoryResults.m_Version = b.Version;
			byte[] projectBytes = (byte[])values[index++];
			memoryResults.Project = Project.CreateFromByteToArray(projectBytes);
			memoryResults.SetFileName(b.FileName);
			return memoryResults;
		}

		/// <summary>
		/// A null side becomes an empty ObjectInfos. With no old results, for example, the new
		/// objects are compared against an empty collection.
		/// </summary>
		public static void CalculateObjectDifferences(MemoryResults memoryResultsNew, MemoryResults memoryResultsOld)
		{
			ObjectInfos newObjects = memoryResultsNew != null ? memoryResultsNew.Objects : new ObjectInfos();
			ObjectInfos oldObjects = memoryResultsOld != null ? memoryResultsOld.Objects : new ObjectInfos();
			MemorySnapshot.ComputeDifferences(newObjects, oldObjects);
		}

		public void SaveObjectsToXmlFile(string filePath)
		{
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Object ID");
			xmlReport.AddColumn("Class");
			xmlReport.AddColumn("Size");
			xmlReport.AddColumn("Allocation module");
			xmlReport.AddColumn("Allocation function");
			xmlReport.AddColumn("Value");
			xmlReport.AddColumn("Root");
			xmlReport.AddColumn("Childrens");
			xmlReport.AddColumn("Parents");
			xmlReport.AddColumn("Age");
			xmlReport.AddColumn("Thread name");
			xmlReport.AddColumn("Transition unmanaged code");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			// Rows follow the order of GetSortedUniqueIds, and each id is resolved back to its
			// object before its row is written.
			foreach (ulong key2 in Objects.GetSortedUniqueIds())
			{
				ObjectInfo fromUniqueID = Objects.GetFromUniqueID(key2);
				xmlReport.BeginRow();
				xmlReport.AddValue(fromUniqueID.UniqueId.ToString());
				xmlReport.AddValue(fromUniqueID.ClassInfo.ClassName);
				xmlReport.AddValue(fromUniqueID.Size.ToString());
				xmlReport.AddValue(fromUniqueID.AllocationModuleShortName);
				xmlReport.AddValue(fromUniqueID.AllocationFunctionName);
				xmlReport.AddValue(fromUniqueID.FormattedValue);
				xmlReport.AddValue(fromUniqueID.IsRoot ? "true" : "false");
				// Only the counts of children and parents are exported, not their ids.
				xmlReport.AddValue(fromUniqueID.Children.Length.ToString());
				xmlReport.AddValue(fromUniqueID.Parents.Length.ToString());
				xmlReport.AddValue(fromUniqueID.Age.ToString());
				xmlReport.AddValue(fromUniqueID.ThreadInfo.ThreadName);
				xmlReport.AddValue(fromUniqueID.IsAllocationFunctionExtern ? "true" : "false");
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		public static void SaveDifferencesToXmlFile(MemoryResults memoryResultsNew, MemoryResults memoryResultsOld, string filePath)
		{
			ObjectInfos newObjects = memoryResultsNew != null ? memoryResultsNew.Objects : new ObjectInfos();
			ObjectInfos oldObjects = memoryResultsOld != null ? memoryResultsOld.Objects : new ObjectInfos();
			ArrayList changedObjects = new ArrayList();
			foreach (ObjectInfo newObject in newObjects)
			{
				// Unchanged (Equals) and NotCalculated objects are left out; only actual changes become
				// rows.
				if (newObject.DifferenceWithPreviousSnapshot != ObjectDifferenceType.Equals && newObject.DifferenceWithPreviousSnapshot != ObjectDifferenceType.NotCalculated)
				{
					changedObjects.Add(newObject);
				}
			}
			changedObjects.Sort(new ObjectDifferenceComparer());
			ArrayList deletedObjects = new ArrayList();
			// Deleted objects no longer exist in the new collection, so they are found through the
			// old objects' DifferenceWithNextSnapshot flag.
			foreach (ObjectInfo oldObject in oldObjects)
			{
				if (oldObject.DifferenceWithNextSnapshot == ObjectDifferenceType.Deleted)
				{
					deletedObjects.Add(oldObject);
				}
			}
			deletedObjects.Sort(new ObjectUniqueIdComparer());
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Difference");
			xmlReport.AddColumn("Class");
			xmlReport.AddColumn("Object ID");
			xmlReport.AddColumn("Module");
			xmlReport.AddColumn("Size");
			xmlReport.AddColumn("Age");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			// All changed rows are written before any deleted row, so Deleted rows always come
			// last whatever the enum order is.
			foreach (ObjectInfo changedObject in changedObjects)
			{
				xmlReport.BeginRow();
				switch (changedObject.DifferenceWithPreviousSnapshot)
				{
				case ObjectDifferenceType.Created:
					xmlReport.AddValue("Created");
					break;
				case ObjectDifferenceType.ModifiedDirectly:
					xmlReport.AddValue("Modified directly");
					break;
				case ObjectDifferenceType.ModifiedIndirectly:
					xmlReport.AddValue("Modified indirectly");
					break;
				// Any other kind that passed the filter gets an empty Difference cell while the
				// rest of its row is still written.
				default:
					xmlReport.AddValue(string.Empty);
					break;
				}
				xmlReport.AddValue(changedObject.ClassInfo.ClassName);
				xmlReport.AddValue(changedObject.UniqueId.ToString());
				xmlReport.AddValue(changedObject.ClassInfo.ModuleShortName);
				xmlReport.AddValue(changedObject.Size.ToString());
				xmlReport.AddValue(changedObject.Age.ToString());
				xmlReport.EndRow();
			}
			foreach (ObjectInfo deletedObject in deletedObjects)
			{
				xmlReport.BeginRow();
				xmlReport.AddValue("Deleted");
				xmlReport.AddValue(deletedObject.ClassInfo.ClassName);
				xmlReport.AddValue(deletedObject.UniqueId.ToString());
				xmlReport.AddValue(deletedObject.ClassInfo.ModuleShortName);
				xmlReport.AddValue(deletedObject.Size.ToString());
				xmlReport.AddValue(deletedObject.Age.ToString());
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		/// <summary>
		/// Only classes with at least one historical instance are exported.
		/// </summary>
		public void SaveClassesToXmlFile(string filePath)
		{
			ArrayList sortedClasses = new ArrayList();
			foreach (ClassInfo classe in Classes)
			{
				if (classe.HistoryInstancesCount > 0)
				{
					sortedClasses.Add(classe);
				}
			}
			// ArrayList.Sort without a comparer relies on the elements' own comparison, so
			// ClassInfo decides the row order.
			sortedClasses.Sort();
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Class name");
			xmlReport.AddColumn("Module");
			xmlReport.AddColumn("Array");
			xmlReport.AddColumn("Alive instances");
			xmlReport.AddColumn("Alive instances size");
			xmlReport.AddColumn("History instances");
			xmlReport.AddColumn("History instances size");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			foreach (ClassInfo classInfo in sortedClasses)
			{
				xmlReport.BeginRow();
				xmlReport.AddValue(classInfo.ClassName);
				xmlReport.AddValue(classInfo.ModuleShortName);
				xmlReport.AddValue(classInfo.IsArray ? "true" : "false");
				xmlReport.AddValue(classInfo.AliveInstancesCount.ToString());
				xmlReport.AddValue(classInfo.AliveInstancesSize.ToString());
				xmlReport.AddValue(classInfo.HistoryInstancesCount.ToString());
				xmlReport.AddValue(classInfo.HistoryInstancesSize.ToString());
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		public void SaveFunctionsToXmlFile(string filePath)
		{
			ArrayList sortedFunctions = new ArrayList();
			foreach (FunctionInfo function in Functions)
			{
				// Functions are filtered by the historical instance count of their owning class,
				// not by any figure of the function itself.
				if (function.ClassInfo.HistoryInstancesCount > 0)
				{
					sortedFunctions.Add(function);
				}
			}
			sortedFunctions.Sort();
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Function name");
			xmlReport.AddColumn("Module");
			xmlReport.AddColumn("File");
			xmlReport.AddColumn("Transition unmanaged code");
			xmlReport.AddColumn("Signature");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			foreach (FunctionInfo functionInfo in sortedFunctions)
			{
				xmlReport.BeginRow();
				xmlReport.AddValue(functionInfo.FunctionName);
				xmlReport.AddValue(functionInfo.ClassInfo.ModuleShortName);
				// Only the file name is kept; the directory part of the path is dropped.
				xmlReport.AddValue(Path.GetFileName(functionInfo.FilePath));
				xmlReport.AddValue(functionInfo.IsExtern ? "true" : "false");
				xmlReport.AddValue(functionInfo.FormattedSignature);
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		/// <summary>
		/// Every thread is exported, ordered by MemThreadInfo's own comparison.
		/// </summary>
		public void SaveThreadsToXmlFile(string filePath)
		{
			ArrayList sortedThreads = new ArrayList();
			foreach (MemThreadInfo thread in Threads)
			{
				sortedThreads.Add(thread);
			}
			sortedThreads.Sort();
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Thread ID");
			xmlReport.AddColumn("CLR thread");
			xmlReport.AddColumn("Running");
			xmlReport.AddColumn("Thread name");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			foreach (MemThreadInfo thread in sortedThreads)
			{
				xmlReport.BeginRow();
				xmlReport.AddValue(thread.ThreadId.ToString());
				xmlReport.AddValue(thread.CLRId.ToString());
				xmlReport.AddValue(thread.IsRunning ? "true" : "false");
				xmlReport.AddValue(thread.ThreadName);
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		/// <summary>
		/// Writes one mainFunctions root element. Under it goes a nested fn tree for each thread
		/// whose current call stack is non-empty, starting from that thread's current main
		/// function.
		/// </summary>
		public void SaveFunctionFlowsTreeToXmlFile(string filePath)
		{
			StreamWriter textWriter = File.CreateText(filePath);
			XmlTextWriter xmlTextWriter = new XmlTextWriter(textWriter);
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.WriteStartDocument();
			xmlTextWriter.WriteStartElement("mainFunctions");
			foreach (MemThreadInfo thread in Threads)
			{
				if (thread.CurrentCallStack.Length > 0)
				{
					// A fresh set per thread, so a flow already written under one thread can
					// appear again under another.
					Hashtable hashtable = new Hashtable();
					FunctionInfo currentMainFunctionInfo = thread.CurrentMainFunctionInfo;
					// Looks up the flow by the main function's id in the flow set chosen by
					// FunctionFlows.
					FunctionFlowInfo fromFunctionInfo = FunctionFlows[currentMainFunctionInfo.GetId()];
					WriteFunctionFlow(fromFunctionInfo, hashtable, xmlTextWriter);
				}
			}
			xmlTextWriter.WriteEndDocument();
			// Closing the XmlTextWriter also flushes and closes the StreamWriter beneath it.
			xmlTextWriter.Close();
		}

		/// <summary>
		/// Writes b and its descendants recursively. e holds the flows on the current path, so a
		/// flow that calls back into an ancestor is skipped instead of recursing forever. For
		/// example, in A to B to A the inner A is not written. The flow is removed once its
		/// children are done, so it can still appear under other branches.
		/// </summary>
		private void WriteFunctionFlow(FunctionFlowInfo b, Hashtable e, XmlTextWriter l)
		{
			if (b != null && !e.Contains(b))
			{
				e.Add(b, null);
				l.WriteStartElement("fn");
				l.WriteAttributeString("name", b.FunctionInfo.FunctionName);
				l.WriteAttributeString("sizeWC", b.SizeWC.ToString());
				l.WriteAttributeString("size", b.Size.ToString());
				foreach (FunctionFlowInfo child in b.Children)
				{
					WriteFunctionFlow(child, e, l);
				}
				l.WriteEndElement();
				e.Remove(b);
			}
		}

		/// <summary>
		/// Exports every flow in the chosen set, ordered by FunctionFlowInfo's own comparison.
		/// </summary>
		public void SaveFunctionFlowsToXmlFile(string filePath)
		{
			ArrayList sortedFlows = new ArrayList();
			foreach (FunctionFlowInfo flow in FunctionFlows)
			{
				sortedFlows.Add(flow);
			}
			sortedFlows.Sort();
			XmlReport xmlReport = new XmlReport();
			xmlReport.OpenFile(filePath);
			xmlReport.BeginColumns();
			xmlReport.AddColumn("Size with children");
			xmlReport.AddColumn("Size");
			xmlReport.AddColumn("Function name");
			xmlReport.AddColumn("Module");
			xmlReport.AddColumn("File");
			xmlReport.AddColumn("Signature");
			xmlReport.EndColumns();
			xmlReport.BeginRows();
			foreach (FunctionFlowInfo flow in sortedFlows)
			{
				xmlReport.BeginRow();
				xmlReport.AddValue(flow.SizeWC.ToString());
				xmlReport.AddValue(flow.Size.ToString());
				xmlReport.AddValue(flow.FunctionInfo.FunctionName);
				xmlReport.AddValue(flow.FunctionInfo.ClassInfo.ModuleShortName);
				xmlReport.AddValue(Path.GetFileName(flow.FunctionInfo.FilePath));
				xmlReport.AddValue(flow.FunctionInfo.FormattedSignature);
				xmlReport.EndRow();
			}
			xmlReport.EndRows();
			xmlReport.CloseFile();
		}

		/// <summary>
		/// Delegates directly to Utilities; no state of this instance is used.
		/// </summary>
		public static void CreateHtmlReportFromXmlReport(string xmlFile, string htmlFile)
		{
			Utilities.CreateHtmlReportFromXmlReport(xmlFile, htmlFile);
		}

		/// <summary>
		/// The snapshot passed to the constructor is released here, so the snapshot-backed
		/// properties should not be used after Dispose.
		/// </summary>
		public void Dispose()
		{
			memoryState.Dispose();
		}
	}
}
