/*
 * Holds a total and a current position for a long-running scan and turns them into a whole-number
 * percentage and a status line, which callers pass along with progress events.
 */
using System.Resources;

namespace ZalriLio.LogRescue.Engine
{
	internal class BackupProgressTracker
	{
		private ulong m_TotalSize;

		private ulong m_CurrentPosition;

		private string m_StatusString = "";

		private string m_StatusStringSkeleton = "{0}";

		private string m_CurrentBackupFile = "";
        public BackupProgressTracker(ulong totalSize, ResourceManager rm)
		{
			m_TotalSize = totalSize;
			if (rm != null)
			{
				m_StatusStringSkeleton = rm.GetString("ProgressBackup");
			}
			// Falls back to a bare "{0}" when there is no resource manager or the "ProgressBackup"
			// resource is missing, so the Format call below always has a pattern.
			if (m_StatusStringSkeleton == null)
			{
				m_StatusStringSkeleton = "{0}";
			}
		}

		internal ulong CurrentPosition
		{
			get
			{
				return m_CurrentPosition;
			}
			set
			{
				m_CurrentPosition = value;
			}
		}

		internal string StatusString
		{
			get
			{
				return m_StatusString;
			}
			set
			{
				m_StatusString = value;
			}
		}

		internal ulong Total
		{
			get
			{
				return m_TotalSize;
			}
			set
			{
				m_TotalSize = value;
			}
		}

		internal string CurrentBackupFile
		{
			set
			{
				m_CurrentBackupFile = value;
                // Setting the file name also rebuilds the status line from the pattern.
                m_StatusString = string.Format(m_StatusStringSkeleton, (object)value);
			}
		}

		internal int Percentage
		{
			get
			{
				if (m_TotalSize == 0)
				{
					return 0;
                }
                // Integer math truncates: position 250 of a total of 1000 gives 25. A zero total
                // returns 0 above instead of dividing by zero.
                return (int)((m_CurrentPosition * 100) / m_TotalSize);
			}
		}
	}
}
