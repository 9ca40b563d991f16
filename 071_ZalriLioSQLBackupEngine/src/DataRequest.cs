/*
 * Describes a data query to be serviced later. Every request carries the hierarchy item, a
 * ProcessDataDelegate callback, an opaque tag and a fresh SessionID, and reports its kind through
 * RequestType. GenericDataRequest stores any Type with an untyped parameter array, while
 * ActivityHistoryByDatesDataRequest fixes the type and carries a start and end time. Only
 * PreProcessed can change after construction.
 */
using System;
namespace ZalriLio.SQLBackup.Engine
{
	public abstract class DataRequest : ServiceRequest
	{
		/// <summary>
		/// Members take implicit values 0 to 13 in declaration order, so inserting one shifts the
		/// numbers of all that follow.
		/// </summary>
		public enum Type
		{
			ActivityHistoryByDates,
			ActivityHistoryCount,
			ActivityHistoryRows,
			ActivityHistoryRestorableBackupRows,
			ActivityHistoryRestorableBackupRowCount,
			ActivityHistoryRequiredPreceedingRestorableBackupRows,
			FileList,
			WarningList,
			GetIndexFromID,
			GetRestorableBackupIndexFromID,
			MostRecentBackupDurationAll,
			CopyListCount,
			CopyListRows,
			BackupFileList
		}

		private readonly BaseHierarchyItem m_hierarchyItem;

		private readonly ProcessDataDelegate m_processDataDelegate;

		private readonly Guid m_sessionID;

		private readonly object m_tag;

		private bool m_preProcessed;

		public abstract DataRequest.Type RequestType
		{
			get;
		}

		public ProcessDataDelegate ProcessDataDelegate
		{
			get
			{
				return this.m_processDataDelegate;
			}
		}

		public Guid SessionID
		{
			get
			{
				return this.m_sessionID;
			}
		}

		public override BaseHierarchyItem HierarchyItem
		{
			get
			{
				return this.m_hierarchyItem;
			}
		}

		public object Tag
		{
			get
			{
				return this.m_tag;
			}
		}

		public bool PreProcessed
		{
			get
			{
				return this.m_preProcessed;
			}
			set
			{
				this.m_preProcessed = value;
			}
		}

		protected DataRequest(BaseHierarchyItem hierarchyItem, ProcessDataDelegate callback, object tag)
		{
			this.m_hierarchyItem = hierarchyItem;
			// A new Guid is made for each instance, so two requests with identical arguments are
			// still told apart.
			this.m_sessionID = Guid.NewGuid();
			this.m_processDataDelegate = callback;
			this.m_tag = tag;
		}
	}
	public class GenericDataRequest : DataRequest
	{
		private readonly object[] m_requestParams;

		private readonly DataRequest.Type m_requestType;

		public override DataRequest.Type RequestType
		{
			get
			{
				return this.m_requestType;
			}
		}

		public object[] RequestParams
		{
			get
			{
				return this.m_requestParams;
			}
		}

		public GenericDataRequest(BaseHierarchyItem hierarchyItem, DataRequest.Type type, object[] requestParams, ProcessDataDelegate callback, object tag) : base(hierarchyItem, callback, tag)
		{
			this.m_requestType = type;
			// The array reference is stored as passed, so later changes by the caller are visible
			// through RequestParams.
			this.m_requestParams = requestParams;
		}
	}
	public class ActivityHistoryByDatesDataRequest : DataRequest
	{
		private readonly DateTime m_endTime;

		private readonly DateTime m_startTime;

		public override DataRequest.Type RequestType
		{
			get
			{
				return DataRequest.Type.ActivityHistoryByDates;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return this.m_startTime;
			}
		}

		public DateTime EndTime
		{
			get
			{
				return this.m_endTime;
			}
		}

		public ActivityHistoryByDatesDataRequest(BaseHierarchyItem item, DateTime starttime, DateTime endTime, ProcessDataDelegate callback, object tag) : base(item, callback, tag)
		{
			// No check is made that starttime precedes endTime.
			this.m_startTime = starttime;
			this.m_endTime = endTime;
		}
	}
}
