using System;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Abstract, and its only constructor open to derived types is internal, so subclasses must
	/// live in this assembly or one it grants internal access to.
	/// </summary>
	public abstract class LOBExtract : IDisposable
	{
		/// <summary>
		/// The different states the information available about a LOB value can have.
		/// </summary>
		public enum InformationContents
		{
			/// <summary>
			/// The complete LOB value with all changes until the last part of the extraction range could be reconstructed using the information of the log. The size of this LOB value is stored in <see cref="Length"/>.
			/// </summary>
			COMPLETE_INFORMATION = 0,
			/// <summary>
			/// Some parts of the LOB value could be reconstructed using the information of the log. The size of this LOB value is stored in <see cref="Length"/>.
			/// </summary>
			PARTIAL_INFORMATION,
			/// <summary>
			/// This LOB value could not be found in the log at all.
			/// </summary>
			NO_INFORMATION
		}

		/// <summary>
		/// Holds the number of valid bytes in this extracted LOB value.
		/// </summary>
		protected long m_Size;

		/// <summary>
		/// Holds the <see cref="InformationContents">information content</see> given by information already committed.
		/// </summary>
		protected LOBExtract.InformationContents m_InformationContent;

		/// <summary>
		/// Stores the row ID.
		/// </summary>
		internal RowId RowId;

		/// <summary>
		/// Store the log sequence number of the log record which the state of this structure are based on.
		/// Its binary representation is used as a checkpoint value to reopen the connection. 
		/// </summary>
		protected LogSequenceNumber m_LSN;

		/// <summary>
		/// Stores the update sequence number for the information this 
		/// object contains.
		/// -1 means the version on the log is not determined yet or invalid.
		/// 0 represent no rows on log.
		/// >0 Version found on the log. 
		/// </summary>
		protected int m_UpdateSeqNr = -1;

		/// <summary>
		/// Private constructor to prevent creating this class without values.
		/// </summary>
		private LOBExtract()
		{
		}

		/// <summary>
		/// Create an LOB representation.
		/// </summary>
		/// <param name="rowID">Row ID of the LOB</param>
		/// <param name="lsn">Log sequence number of the log record which the state of this structure are based on.</param>
		/// <param name="size">Current size of this LOB value.</param>
		/// <param name="informationContent">Information Content available for this LOB value locally.</param>
		/// <param name="version">Stores the update sequence number for the information this object contains.</param>
		internal LOBExtract(RowId rowID, LogSequenceNumber lsn, long size, InformationContents informationContent,int version)
		{
			// Values are stored unchecked; version may be -1 (undetermined), 0 (no rows on log) or
			// a positive log version.
			RowId = rowID;
			m_LSN = lsn;
			m_Size = size;
			m_InformationContent = informationContent;
			m_UpdateSeqNr = version;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
			// Cleanup runs here with disposing true, then finalization is suppressed so the
			// finalizer never repeats it.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Empty in the base class. Overrides must not touch managed objects when disposing is
		/// false, because that call comes from the finalizer.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// the destructor
		/// </summary>
		~LOBExtract()
		{
			Dispose(false);
		}

		/// <summary>
		///  Closes the current LOBExtract instance.
		/// </summary>
		public void Close()
		{
			// Same as Dispose, so Close and Dispose can be used interchangeably.
			Dispose();
		}


		/// <summary>
		/// Getter for the log-lsn.
		/// </summary>
		/// <returns>The log-lsn</returns>
		internal LogSequenceNumber GetLSN()
		{
			return m_LSN;
		}

		/// <summary>
		/// The number of valid bytes in the extracted LOB.
		/// </summary>
		public long Length
		{
			get
			{
				return m_Size;
			}
		}

		/// <summary>
		/// Gets the <see cref="InformationContents"/> of the oridinal LOB value extracted form the log.
		/// </summary>
		public InformationContents InformationContent
		{
			get
			{
				return m_InformationContent;
			}
		}

		/// <summary>
		/// Returns the row-ID of the row this LOB belongs to
		/// </summary>
		/// <returns>The row id, eg. (LSN, SlotNr)</returns>
		internal RowId GetRowId()
		{
			return RowId;
		}

		/// <summary>
		/// Getter for the version of the log record (version on the data-page) of this LOB.
		/// </summary>
		/// <returns>Version of the LOB</returns>
		internal int GetVersion()
		{
			return m_UpdateSeqNr;
		}

		/// <summary>
		/// Stores the version of the log record (version on the data-page) of this LOB.
		/// This method should be used to invalidate the version if the LOB was accessed on the log, without
		/// testing the validity of the version.
		/// Therefore, we don't know if this LOB has the right version.
		/// </summary>
		/// <param name="version">version of the LOB</param>
		internal void SetUpdateSeqNr(int version)
		{
			// Passing -1 marks the version as undetermined, which makes Equals return false for
			// this object.
			m_UpdateSeqNr = version;
		}

		public override bool Equals(object obj)
		{
			// An undetermined version never matches anything. If only the other side is -1, the
			// version comparison below fails as well.
			if (m_UpdateSeqNr==-1) return false;
			LOBExtract other = obj as LOBExtract;
			if (other==null) return false;
			// Size, information content and LSN are ignored, so two extracts differing only in
			// those are equal.
			return (this.RowId.Equals(other.RowId) && (this.m_UpdateSeqNr.Equals(other.m_UpdateSeqNr)));
		}
	}

}
