using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;

namespace ZalriLio.LogRescue.Backup
{
	public delegate void BackupFileEventHandler(object sender, BackupFileEventArgs e);

	/// <summary>
	/// The backup file an examiner event is about.
	/// </summary>
	public class BackupFileEventArgs : EventArgs
	{
		private readonly BackupFile m_File;

		public BackupFileEventArgs(BackupFile file)
		{
			m_File = file;
		}

		public BackupFile File
		{
			get { return m_File; }
		}
	}

	/// <summary>
	/// Examines backup files one after another on a worker thread (in no file: written from its
	/// caller, the backup file chooser): each file queued raises BackupFileAdded, then
	/// BackupFileProcessed once BackupFile.Examine has read its headers, or
	/// BackupFileProcessingFailed when that threw. The events come from the worker thread.
	/// </summary>
	public class BackupFileExaminer : Component
	{
		private readonly Queue m_Queue = new Queue();
		private Thread m_Worker;
		private bool m_Disposed;

		public event BackupFileEventHandler BackupFileAdded;
		public event BackupFileEventHandler BackupFileProcessed;
		public event BackupFileEventHandler BackupFileProcessingFailed;

		public BackupFileExaminer(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		/// <summary>
		/// The files queued or being examined.
		/// </summary>
		public int Pending
		{
			get
			{
				lock (m_Queue)
				{
					return m_Queue.Count;
				}
			}
		}

		public void Examine(IEnumerable backups)
		{
			foreach (BackupFile backup in backups)
			{
				Examine(backup);
			}
		}

		public void Examine(BackupFile backup)
		{
			lock (m_Queue)
			{
				if (m_Disposed)
				{
					return;
				}
				m_Queue.Enqueue(backup);
				if (m_Worker == null)
				{
					m_Worker = new Thread(Run);
					m_Worker.IsBackground = true;
					m_Worker.Name = "Backup file examiner";
					m_Worker.Start();
				}
			}
			Raise(BackupFileAdded, backup);
		}

		private void Run()
		{
			while (true)
			{
				BackupFile backup;
				lock (m_Queue)
				{
					if (m_Queue.Count == 0 || m_Disposed)
					{
						m_Worker = null;
						return;
					}
					backup = (BackupFile)m_Queue.Peek();
				}
				bool examined;
				try
				{
					backup.Examine();
					examined = true;
				}
				catch (Exception)
				{
					examined = false;
				}
				lock (m_Queue)
				{
					m_Queue.Dequeue();
				}
				Raise(examined ? BackupFileProcessed : BackupFileProcessingFailed, backup);
			}
		}

		private void Raise(BackupFileEventHandler handler, BackupFile backup)
		{
			if (handler != null)
			{
				handler(this, new BackupFileEventArgs(backup));
			}
		}

		protected override void Dispose(bool disposing)
		{
			lock (m_Queue)
			{
				m_Disposed = true;
				m_Queue.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
