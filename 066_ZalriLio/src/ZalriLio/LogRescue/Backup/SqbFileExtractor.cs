using System;
using System.ComponentModel;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Backup
{
	/// <summary>
	/// Thrown by the MicroLiteSql code to indicate exceptions thrown from SQB2MTF.
	/// </summary>
	[Serializable, EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Sqb2MtfException : BackupFileException
	{
    /// <summary>
    /// Integer value of the error code
    /// </summary>
	  private int m_errorCode;

	  #region Public constructors
		/// <summary>
		/// Constructor
		/// </summary>
		internal Sqb2MtfException(int errorCode, string filename)
			: base(filename)
		{
			m_errorCode = errorCode;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		internal Sqb2MtfException(int errorCode, string filename, string message)
			: base(filename, message)
		{
			m_errorCode = errorCode;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		internal Sqb2MtfException(int errorCode, string filename, string message, System.Exception innerException)
			: base(filename, message, innerException)
		{
			m_errorCode = errorCode;
		}

		/// <summary>
		/// Constructor for serialisable class support
		/// </summary>
		internal Sqb2MtfException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			m_errorCode = info.GetInt32("ErrorCode");
		}

		/// <summary>
		/// As serialisable class: add file-specific data to serialisation info
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("ErrorCode", m_errorCode);
			base.GetObjectData(info, context);
		}
		#endregion

		/// <summary>
		/// Return the error code indicating the SQL2MTF error for which the 
		/// exception is being thrown.
		/// </summary>
		internal int GetErrorCode()
		{
			return m_errorCode;
		}
	}

	/// <summary>
	/// File extractor class to extract multiple SQB files.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SqbFileExtractor : ICancellable
	{
		#region Privates
		BackupFiles m_Files;
		BackupFiles m_FailedToExtract;
		bool m_Cancelled;
		private StatusEventHandler m_Status;

		private readonly object m_UpdateSemaphore = new object();
		private int m_PercentComplete = 0;
		private BackupFile m_CurrentFile = null;
		#endregion

		/// <summary>
		/// Constructor: initialises with the files to be extracted.
		/// </summary>
		public SqbFileExtractor(BackupFiles files)
		{
			m_Files = files;
		}

		/// <summary>
		/// Returns a collection holding all those files that could not be extracted.
		/// </summary>
		public BackupFiles FailedToExtract
		{
			get
			{
				if (m_FailedToExtract == null)
				{
					throw new InvalidOperationException("Files have not yet been extracted.");
				}

				return m_FailedToExtract;
			}
		}

		/// <summary>
		/// Extracts all files passed into the constructor.
		/// </summary>
		public void ExtractAll()
		{
			if ((m_FailedToExtract != null) || (m_Cancelled == true))
			{
				throw new InvalidOperationException("Can't reuse extractor.");
			}
		
			m_FailedToExtract = new BackupFiles();

			lock (m_UpdateSemaphore)
			{
				m_CurrentFile = null;
				m_PercentComplete = 0;
			}

			int fileIndex, fileCount;
			for (fileIndex = 0, fileCount = m_Files.Count; fileIndex < fileCount ; ++fileIndex)
			{
        RaiseStatus(String.Format(Messages.FastRes("MSG_EXTRACTINGBACKUP"), fileIndex+1, fileCount), m_PercentComplete);
				
				if (m_Cancelled)
				{
					throw new OperationCancelledException();
				}

				BackupFile file;
				lock (m_UpdateSemaphore)
				{
					file = m_CurrentFile = m_Files[fileIndex];
				}

				if (!file.IsExtracted)
				{
					try
					{
						file.Extract();
					}
					catch (Sqb2MtfErrorException sqb2mtfError)
					{
						file.LastError = sqb2mtfError;
						m_FailedToExtract.Add(file);
					}
				}

				lock (m_UpdateSemaphore)
				{
					m_PercentComplete = ((fileIndex + 1) * 100) / (fileCount);
				}
			}

			RaiseStatus(Messages.FastRes("MSG_EXTRACTIONCOMPLETE"), m_PercentComplete);
		}

  	/// <summary>
  	/// Cancels the currently progressing operation.
  	/// </summary>
  	public void CancelOperation()
    {
      m_Cancelled = true;
      lock (m_UpdateSemaphore)
      {
        if (null != m_CurrentFile)
        {
          m_CurrentFile.CancelOperation();
        }
      }
    }
	
		/// <summary>
		/// Returns or sets the method for status event notifications.
		/// </summary>
		public StatusEventHandler Status
		{
			set
			{
				m_Status = value;
			}
			get
			{
				return m_Status;
			}
		}

		/// <summary>
		/// Raises status events.
		/// </summary>
		private void RaiseStatus(string message, int percentComplete)
		{
			if (m_Status != null)
			{
				m_Status(this, new StatusEventArgs(message, percentComplete));
			}
		}
	}
}
