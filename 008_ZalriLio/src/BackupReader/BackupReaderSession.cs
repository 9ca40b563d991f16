/*
 * Reads database backup files and opens one chosen backup set so its pages, system tables, schema
 * and rows can be read. The file paths become streams, either one per plain MTF file or several
 * per SQB container, and are parsed into MTF files. The database backups found in them are grouped
 * into masters, differentials and their RAID members, marked complete or incomplete, and sorted.
 * OpenSession needs ParseBackupSets to have run first; it then joins a master with an optional
 * differential and reads the boot page to pick version-specific table and schema readers. Sessions
 * are reference counted, and the streams are released when the last holder disposes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.BackupReader.LogRescue.MTF;
using ZalriLio.BackupReader.SqbReader;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.DBFullBackup;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.LogRescue.Engine.MTF;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReader
{
	/// <summary>
	/// One session owns a fixed list of backup streams from construction on. ParseBackupSets parses
	/// them and caches the result, OpenSession builds the readable database from one chosen set,
	/// and the getters expose it. AddRef and Dispose share the session between holders.
	/// </summary>
	internal sealed class BackupReaderSession : IDisposable
	{
		/// <summary>
		/// Set by OpenSession to the store for the detected version; it stays null until then.
		/// </summary>
		private ISysTableStore m_SysTableStore;
		/// <summary>
		/// The master backup, with any differential applied, that every page read goes through;
		/// OpenSession creates it.
		/// </summary>
		private FullDatabaseBackupInstance m_FDBI;
		private SQLVersion m_Version;
		private SQLVersion m_CompatibilityVersion;
		private ISchemaProvider m_SchemaProvider;
		private RowProviderBase m_RowProvider;
		private DatabaseInfo m_DatabaseInfo;
		/// <summary>
		/// Streams opened by the constructor and kept in the same order as m_FileNames; every later
		/// parse step indexes both arrays with the same number.
		/// </summary>
		private readonly Stream[] m_Streams;
		private readonly string[] m_FileNames;
		/// <summary>
		/// Null until ParseBackupSets succeeds, then reused by every later ParseBackupSets and
		/// OpenSession call.
		/// </summary>
		private MTFFile[] m_MtfFiles;
		/// <summary>
		/// Bytes processed per stream while it was parsed, indexed like m_Streams; OpenSession adds
		/// these up to size its progress total.
		/// </summary>
		private ulong[] m_TrackerSizes;

		/// <summary>
		/// Never null after construction, so later code reads its Status without checking it.
		/// </summary>
		private readonly ICancellable m_Cancellable;
		/// <summary>
		/// Passed by ref into the differential and extent-mapping steps of OpenSession, so a
		/// CancelOperation call during those steps is seen by them.
		/// </summary>
		private bool m_Cancelled;
		/// <summary>
		/// Tracker of the system-table import, set only while OpenSession runs it, so
		/// CancelOperation can forward the cancel to it.
		/// </summary>
		private ProgressTracker m_TaskInProgress;
		/// <summary>
		/// Starts at 1 for the creator; AddRef adds a holder and each Dispose removes one.
		/// </summary>
		private int m_RefCount = 1;
		private readonly object m_Lock = new object();

		[SqbReader.SmartAssemblyAttributes.DoNotCaptureVariables]
		public BackupReaderSession(BackupConnection conn, string[] filenames, ICollection<string> passwords, ICancellable cancellable)
		{
			// Falls back to a SimpleCancellable so the rest of the class never needs a null check
			// on m_Cancellable.
			m_Cancellable = cancellable ?? new SimpleCancellable();
			// Every file is opened here at construction; a bad file makes the constructor throw
			// after GetStreams has disposed whatever it had already opened.
			m_Streams = GetStreams(conn, filenames, passwords, out m_FileNames);
			Logger.Default.Log("Starting file open...");
		}

		/// <summary>
		/// Each extra holder must be matched by one Dispose, or the streams stay open.
		/// </summary>
		public void AddRef()
		{
			lock (m_Lock)
			{
				m_RefCount++;
			}
		}

		public bool Cancelled => m_Cancelled;

		/// <summary>
		/// Only raises flags: the running steps check m_Cancelled or their tracker and stop at
		/// their next check.
		/// </summary>
		public void CancelOperation()
		{
			m_Cancelled = true;
			// Copied to a local first, so the field being cleared by OpenSession between the check
			// and the assignment cannot cause a null dereference.
			ProgressTracker taskInProgress = m_TaskInProgress;
			if (taskInProgress != null)
				taskInProgress.Cancelled = true;
		}

		/// <summary>
		/// Splits sets into masters, differentials, RAID members and others, attaches each RAID
		/// member to the first matching primary, and sets IsIncomplete on each set. The result
		/// holds every input set at most once, since ret.Contains guards every add.
		/// </summary>
		static List<IBackupSet> ProcessBackupSets(IEnumerable<BackupSet> backupSets)
		{
			Dictionary<BackupSet, List<bool>> raidDependentsToProcess = new Dictionary<BackupSet, List<bool>>();
			List<IBackupSet> ret = new List<IBackupSet>();
			List<BackupSet> masterBackups = new List<BackupSet>();
			List<BackupSet> masterBackupRaidDependents = new List<BackupSet>();
			List<BackupSet> differentialBackups = new List<BackupSet>();
			List<BackupSet> differentialBackupRaidDependents = new List<BackupSet>();

			// Every set lands in exactly one branch: multi-file sets go to the dictionary, and the
			// others go by backup type and RAID sequence.
			foreach (BackupSet set in backupSets)
			{
				// If this backup set is a RAID dependent, trigger processing of the dependent backup instead of/as well as this backup
				if (set.FileCount > 0)
				{
					// This backup set is a RAIDed backup file
					List<bool> isPresentList;
					// Sets that share a dictionary key share one presence list, and each of them
					// fills its own slot.
					if (!raidDependentsToProcess.TryGetValue(set, out isPresentList))
					{
						raidDependentsToProcess.Add(set, isPresentList = new List<bool>());
						// The list gets one false slot per file; FileIndex counts from 1, so
						// FileIndex 2 of a 3-file set marks slot 1.
						for (int i = 0; i < set.FileCount; i++)
							isPresentList.Add(false);
					}
					// Mark that this RAID dependant backup exists
					isPresentList[set.FileIndex - 1] = true;
				}
				else if (set.BackupType == ZalriLio.BackupReaderInterfaces.BackupType.Master)
				{
					// A set that is not RAIDed, or is RAID sequence 1, is a primary; higher
					// sequence numbers are members waiting to be linked.
					if (!set.IsRaided || set.RaidSequenceNumber == 1)
						masterBackups.Add(set);
					else
						masterBackupRaidDependents.Add(set);
				}
				else if (set.BackupType == ZalriLio.BackupReaderInterfaces.BackupType.Differential)
				{
					if (!set.IsRaided || set.RaidSequenceNumber == 1)
						differentialBackups.Add(set);
					else
						differentialBackupRaidDependents.Add(set);
				}
				else
				{
					// Sets that are neither master nor differential are always returned as
					// incomplete.
					set.IsIncomplete = true;
					if (!ret.Contains(set))
						ret.Add(set);
				}
			}

			foreach (BackupSet backupSetWithPossibleRaidDependents in raidDependentsToProcess.Keys)
			{
				List<bool> isPresentList;
				raidDependentsToProcess.TryGetValue(backupSetWithPossibleRaidDependents, out isPresentList);

				// ANDs every slot: one missing file, for example [true, false, true], leaves
				// allPresent false.
				bool allPresent = true;
				foreach (bool isPresent in isPresentList)
					allPresent &= isPresent;
				// A complete multi-file set is classified just like a single-file set in the first
				// loop.
				if (allPresent)
				{
					// This RAID set exists, process it
					if (backupSetWithPossibleRaidDependents.BackupType == ZalriLio.BackupReaderInterfaces.BackupType.Master)
					{
						// This is a master backup, start by excluding backups that we know are incompatible
						if (!backupSetWithPossibleRaidDependents.IsRaided || backupSetWithPossibleRaidDependents.RaidSequenceNumber == 1)
							masterBackups.Add(backupSetWithPossibleRaidDependents);
						else
							masterBackupRaidDependents.Add(backupSetWithPossibleRaidDependents);
					}
					else if (backupSetWithPossibleRaidDependents.BackupType == ZalriLio.BackupReaderInterfaces.BackupType.Differential)
					{
						// This is a differential backup, start by excluding backups that we know are incompatible
						if (!backupSetWithPossibleRaidDependents.IsRaided || backupSetWithPossibleRaidDependents.RaidSequenceNumber == 1)
							differentialBackups.Add(backupSetWithPossibleRaidDependents);
						else
							differentialBackupRaidDependents.Add(backupSetWithPossibleRaidDependents);
					}
					else
					{
						backupSetWithPossibleRaidDependents.IsIncomplete = true;
						if (!ret.Contains(backupSetWithPossibleRaidDependents))
							ret.Add(backupSetWithPossibleRaidDependents);
					}
				}
				else
				{
					// The RAID set is missing members, add it as-is
					if (!ret.Contains(backupSetWithPossibleRaidDependents))
						ret.Add(backupSetWithPossibleRaidDependents);
				}
			}

			// Link the RAID dependant backups to their masters
			foreach (BackupSet masterBackup in masterBackups)
			{
				// Each member is nulled once linked, so it can be attached to only one primary,
				// and the final loops can tell linked members from unlinked ones.
				for (int i = 0; i < masterBackupRaidDependents.Count; i++)
				{
					if (masterBackupRaidDependents[i] != null && masterBackup.MatchesBackup(masterBackupRaidDependents[i]))
					{
						masterBackup.AddRaidDependent(masterBackupRaidDependents[i]);
						masterBackupRaidDependents[i] = null;
					}
				}
			}
			foreach (BackupSet differentialBackup in differentialBackups)
			{
				for (int i = 0; i < differentialBackupRaidDependents.Count; i++)
				{
					if (differentialBackupRaidDependents[i] != null && differentialBackup.MatchesBackup(differentialBackupRaidDependents[i]))
					{
						differentialBackup.AddRaidDependent(differentialBackupRaidDependents[i]);
						differentialBackupRaidDependents[i] = null;
					}
				}
			}

			// A master is incomplete when any of its RAID members was not found among the input
			// sets.
			foreach (BackupSet source in masterBackups)
			{
				source.IsIncomplete = !source.HasAllRaidDependents();
				if (!ret.Contains(source))
					ret.Add(source);
			}

			foreach (BackupSet source in differentialBackups)
			{
				// A differential needs a matching master that has all its RAID members; the loop
				// stops at the first such master.
				bool hasCompleteMaster = false;
				foreach (BackupSet masterBackup in masterBackups)
				{
					if (source.MatchesBackup(masterBackup))
						hasCompleteMaster = masterBackup.HasAllRaidDependents();
					if (hasCompleteMaster)
						break;
				}

				// Example: a differential with all its members but whose matching master lacks one
				// is still marked incomplete.
				source.IsIncomplete = !hasCompleteMaster || !source.HasAllRaidDependents();
				if (!ret.Contains(source))
					ret.Add(source);
			}

			// RAID members that matched no primary are still returned, so the caller sees them.
			foreach (BackupSet set in masterBackupRaidDependents)
			{
				if (set != null && !ret.Contains(set))
					ret.Add(set);
			}
			foreach (BackupSet set in differentialBackupRaidDependents)
			{
				if (set != null && !ret.Contains(set))
					ret.Add(set);
			}

			return ret;
		}

		/// <summary>
		/// Lists the backup sets in the given files without building a session, opening and closing
		/// each file in turn. Progress is split evenly per file, SQB files are read through their
		/// first stream only, and the result goes through ProcessBackupSets and is then sorted.
		/// </summary>
		[SqbReader.SmartAssemblyAttributes.DoNotCaptureVariables]
		public static IList<IBackupSet> GetBackupSetsFast(BackupConnection conn, string[] filenames, ICollection<string> passwords, ICancellable cancellable)
		{
			// The first status report uses percentage 0.
			if (cancellable != null && cancellable.Status != null)
				cancellable.Status.Invoke(cancellable, new StatusEventArgs(Strings.Progress_GettingBackupSets, 0));

			ProgressTracker tracker = new ProgressTracker(cancellable, 0, 100);
			List<BackupSet> rawBackupSets = new List<BackupSet>();

			int globalBackupInstanceCounter = 0;
			for (int i = 0; i < filenames.Length; i++)
			{
				string filename = filenames[i];
				// With integer division, 3 files get the ranges 0–33, 33–66 and 66–100.
				ProgressTracker subTracker = new ProgressTracker(cancellable, 100 * i / filenames.Length, 100 * (i + 1) / filenames.Length);
				ulong processedBytes;
				if (SqbFile.IsSqbFile(filename))
				{
					bool sqbStreamCheckPasswordFailed = false;
					// When wrong passwords are to be ignored, the flag is set to true only if some
					// password, or the empty one when none are given, passes CheckPassword;
					// otherwise the file is skipped with no error.
					if (conn.IgnoreWrongPasswords)
					{
						if (passwords.Count > 0)
						{
							// Make sure that at least one of the passwords is correct
							//
							foreach (string password in passwords)
							{
								try
								{
									// An InvalidOperationException from one password is swallowed
									// so the next password can still be tried.
									if (SqbFile.CheckPassword(filenames[i], password))
									{
										sqbStreamCheckPasswordFailed = true;
										break;
									}
								}
								catch (InvalidOperationException)
								{
								}
							}
						}
						else if (SqbFile.CheckPassword(filenames[i], ""))
						{
							// Make sure the password is correct
							//
							sqbStreamCheckPasswordFailed = true;
						}
					}
					// When IgnoreWrongPasswords is off, the file is opened anyway, and a bad
					// password surfaces from the SqbFile calls below.
					if (sqbStreamCheckPasswordFailed || !conn.IgnoreWrongPasswords)
					{
						// An SQB file yields one set, built from its header plus the fields of the
						// last database backup in its first stream.
						BackupSet backupSet = new BackupSet(SqbFile.GetHeader(filename, passwords));
						using (SqbFile sqbFile = new SqbFile(filename, passwords))
						{
							// The MTF file is closed after use; the using block then disposes the
							// SQB container.
							MTFFile mtfFile = new MTFFile(sqbFile.Streams[0], subTracker, out processedBytes, true, filename);
							backupSet.PopulateWithExtraMtfFields(mtfFile.LastDatabaseBackup);
							backupSet.Encrypted = IsBackupSetEncrypted(mtfFile.LastDatabaseBackup);
							mtfFile.Close();
							rawBackupSets.Add(backupSet);
						}
					}
				}
				else if (MTFFile.IsMTFFile(filename))
				{
					using (Stream mtfStream = new BufferedStream(
						new FileStream(
							filename,
							FileMode.Open,
							FileAccess.Read,
							FileShare.Read)))
					{
						MTFFile mtfFile = new MTFFile(
							mtfStream,
							subTracker,
							out processedBytes,
							false,
							filename);
						// A plain MTF file yields one set per database backup it contains.
						for (int i2 = 0;i2 < mtfFile.DataBaseBackups.Count;i2++)
						{
							DatabaseBackup db = mtfFile.DataBaseBackups[i2];
							BackupSet backupSet = new BackupSet(db);
							backupSet.Encrypted = IsBackupSetEncrypted(db);
							// The counter runs across all files, so the second backup of the
							// second file, after 3 in the first, gets position 5.
							backupSet.PositionInFile = ++globalBackupInstanceCounter;
							rawBackupSets.Add(backupSet);
						}

						mtfFile.Close();
					}
				}
				else
					throw new BackupReaderException(string.Format(Strings.Error_NotABackupFile, filename));
				
				// Marks the file's full share done, for example 67 after the second of 3 files.
				tracker.SetStatus(100 * (i + 1) / filenames.Length);
			}

			// Sorting puts complete sets first; see BackupSetComparer.
			List<IBackupSet> ret = ProcessBackupSets(rawBackupSets);
			ret.Sort(new BackupSetComparer());
			return ret;
		}

		/// <summary>
		/// Parses the session's streams once and caches them in m_MtfFiles, then lists the backup
		/// sets the same way GetBackupSetsFast does. Parsing progress goes up to
		/// upperStatusPercentage.
		/// </summary>
		public IList<IBackupSet> ParseBackupSets(int upperStatusPercentage)
		{
			if (m_Cancellable != null && m_Cancellable.Status != null)
				m_Cancellable.Status.Invoke(this, new StatusEventArgs(Strings.Progress_ParsingBackupSets, 0));

			List<BackupSet> rawBackupSets = new List<BackupSet>();

			int globalBackupInstanceCounter;
			// A later call skips parsing and rebuilds the set list from the cached files.
			if (m_MtfFiles == null)
			{
				// Results go into locals and are published to m_MtfFiles only after every parse
				// succeeds, so a failure leaves the cache null.
				MTFFile[] mtfFiles = new MTFFile[m_Streams.Length];
				m_TrackerSizes = new ulong[m_Streams.Length];
				MtfInitParameters[] parameters = new MtfInitParameters[m_Streams.Length];
				List<System.Threading.Thread> tHandles = new List<System.Threading.Thread>();
				// With several streams, each is parsed on its own thread; only stream 0 reports
				// progress, and the other streams get a null tracker.
				if (m_Streams.Length > 1)
				{
					for (int i = 0; i < m_Streams.Length; i++)
					{
						// The thread writes only its own slot of mtfFiles and m_TrackerSizes, so
						// the threads never write to the same element.
						System.Threading.Thread t = new System.Threading.Thread((object o) =>
						{
							MtfInitParameters p = o as MtfInitParameters;
							if (p != null)
							{
								try
								{
									int i2 = p.ID;
									ulong processedBytes;
									mtfFiles[i2] = new MTFFile(m_Streams[i2],
										(i2 == 0) ? new ProgressTracker(m_Cancellable, 0, upperStatusPercentage) : null,
										out processedBytes,
										false,
										m_FileNames[i2]);
									m_TrackerSizes[i2] = processedBytes;
								}
								catch (Exception e)
								{
									// The exception is kept for the joining thread, since an
									// exception escaping a worker thread would not reach the
									// caller.
									p.LastException = e;
								}
							}
						});
						parameters[i] = new MtfInitParameters();
						parameters[i].ID = i;
						// The thread runs with its own parameter object, which carries its stream
						// index in and any failure out.
						t.Start(parameters[i]);
						t.Name = "MTF-Init-" + i.ToString();
						Logger.Default.Log("Started {0}", t.Name);
						tHandles.Add(t);
					}

					// Joins every thread in index order; the first stored failure by index is
					// rethrown, and any threads after it are not joined.
					for (int i = 0; i < tHandles.Count; i++)
					{
						System.Threading.Thread t = tHandles[i];
						Logger.Default.Log("Waiting for {0}...", t.Name);
						t.Join();
						if (parameters[i].LastException != null)
							throw parameters[i].LastException;
						Logger.Default.Log("\t- done");
					}
				}
				else if (m_Streams.Length == 1)
				{
					ulong processedBytes;
					mtfFiles[0] = new MTFFile(
						m_Streams[0],
						new ProgressTracker(m_Cancellable, 0, upperStatusPercentage),
						out processedBytes,
						false,
						m_FileNames[0]);
					m_TrackerSizes[0] = processedBytes;
				}
				m_MtfFiles = mtfFiles;
			}

			// Position numbers restart at 1 on every call and run across all streams.
			globalBackupInstanceCounter = 0;
			for (int i = 0; i < m_MtfFiles.Length; i++)
			{
				for (int i2 = 0; i2 < m_MtfFiles[i].DataBaseBackups.Count; i2++)
				{
					BackupSet backupSet = new BackupSet(m_MtfFiles[i].DataBaseBackups[i2]);
					backupSet.PositionInFile = ++globalBackupInstanceCounter;
					rawBackupSets.Add(backupSet);
				}
			}

			List<IBackupSet> ret = ProcessBackupSets(rawBackupSets);
			ret.Sort(new BackupSetComparer());
			return ret;
		}

		/// <summary>
		/// Empty until the system tables have been loaded by OpenSession.
		/// </summary>
		public Guid DatabaseGuid
		{
			get
			{
				if (!m_SysTableStore.Initialised)
					return Guid.Empty;
				return m_DatabaseInfo.m_DbiFamilyGUID;
			}
		}

		/// <summary>
		/// Opens only the boot page of the backup and tests the encryption flag byte. Returns false
		/// when the answer cannot be found: missing RAID members, no boot page, or a version before
		/// SQL Server 2008.
		/// </summary>
		static bool IsBackupSetEncrypted(DatabaseBackup dbb)
		{
			if (!dbb.HasAllRaidDependants())
				return false; // We don't know
			// Builds a throwaway backup instance for this one check, with a no-op cancellable.
			FullDatabaseBackupInstance fdbi = new FullDatabaseBackupInstance(dbb);
			BackupProgressTracker tracker = new BackupProgressTracker(0, null);
			bool cancelled = false;
			// Maps only the boot page's extents, so the read below needs no full extent map.
			fdbi.ExtentMapOnlyBootPage(tracker, new DummyCancellable(), ref cancelled);
			// Buffer of one 8 KB page.
			byte[] pageBytes = new byte[8192];
			if (!fdbi.GetPage(new PageAndFileID(9, 1), pageBytes))
				return false; // no boot page -- this is an error.

			// The value in the last two bytes of the page is passed to the parser and also offsets
			// the flag byte below.
			DatabaseInfo dbi = DatabaseInfo.Parse(pageBytes, BitConverter.ToUInt16(pageBytes,8190));
			// before SQL Server 2008, we'll never find the information we need.
			if ((int)GetVersion(dbi) < (int)SQLVersion.SqlServer2008)
				return false;
			// The low bit of the byte 401 past that offset decides the result; OpenSession makes
			// the same test.
			if ((pageBytes[401 + BitConverter.ToInt16(pageBytes, 8190)] & 0x01) > 0)
				return true;
			return false;
		}

		/// <summary>
		/// Builds the readable database for one backup set from the cached MTF files. It joins the
		/// master with its RAID members and any differential, maps extents, reads the boot page for
		/// version checks, and loads the system tables. Progress runs from startPercentage to 25
		/// for the differential, then to 50 for mapping, then to 100 for the table import.
		/// </summary>
		public void OpenSession(IBackupSet iset, int startPercentage, bool metaInformationOnly)
		{
			BackupProgressTracker tracker = new BackupProgressTracker(0, null);

			BackupSet set = iset as BackupSet;
			if (Cancelled)
				throw new OperationCanceledException();
			if (set == null)
				throw new ArgumentException("Must specify BackupSet when opening session");
			// ParseBackupSets must have run first.
			if (m_MtfFiles == null)
				throw new InvalidOperationException("MTF file collection not yet initialised");

			DatabaseBackup masterBackup = null;
			List<DatabaseBackup> masterRaidChildren = new List<DatabaseBackup>();
			DatabaseBackup differentialBackup = null;
			List<DatabaseBackup> differentialRaidChildren = new List<DatabaseBackup>();
			ulong dataSize = 0;
			// Scans every backup in every stream; when several entries match, the last matching
			// primary found wins.
			for (int i = 0; i < m_MtfFiles.Length; i++)
			{
				for (int i2 = 0; i2 < m_MtfFiles[i].DataBaseBackups.Count; i2++)
				{
					DatabaseBackup db = m_MtfFiles[i].DataBaseBackups[i2];
					// Backup type 68 fills the master slots; any other type fills the differential
					// slots.
					if (db.SqlConfigInfo.BackupType == 68)
					{
						if (set.MatchesBackup(db))
						{
							if (!db.IsRaided || db.RAIDInformation.m_SequenceNumber == 1)
								masterBackup = db;
							else
								masterRaidChildren.Add(db);
						}
						dataSize += m_TrackerSizes[i];
					}
					else
					{
						if (set.MatchesBackup(db))
						{
							if (!db.IsRaided || db.RAIDInformation.m_SequenceNumber == 1)
								differentialBackup = db;
							else
								differentialRaidChildren.Add(db);
							dataSize += m_TrackerSizes[i];
						}
					}
				}
			}

			// No master at all means no master backup; RAID members without their primary mean an
			// incomplete set.
			if (masterBackup == null)
			{
				if (masterRaidChildren.Count == 0)
					throw new BackupReaderException(Strings.Error_NoMasterBackup);
				throw new BackupReaderException(Strings.Error_IncompleteRaidSet);
			}

			foreach (DatabaseBackup db in masterRaidChildren)
				masterBackup.AddRaidDependant(db);

			// The differential is optional, but when present all its RAID members are required.
			if (differentialBackup != null)
			{
				foreach (DatabaseBackup db in differentialRaidChildren)
					differentialBackup.AddRaidDependant(db);
				if (!differentialBackup.HasAllRaidDependants())
					throw new BackupReaderException(Strings.Error_IncompleteRaidSet);
			}

			if (!masterBackup.HasAllRaidDependants())
				throw new BackupReaderException(Strings.Error_IncompleteRaidSet);

			m_FDBI = new FullDatabaseBackupInstance(masterBackup);
			// The total is the sum of the stream byte counts added in the scan above.
			tracker.Total = dataSize;

			if (differentialBackup != null)
			{
				if (m_Cancellable.Status != null)
					m_Cancellable.Status.Invoke(this, new StatusEventArgs(Strings.Progress_SettingDifferentialBackup));
				// The differential is applied before extent mapping, so the mapping covers the
				// merged pages.
				m_FDBI.SetIncrementalBackup(
					differentialBackup,
					new SubTask(m_Cancellable, startPercentage, 25),
					ref m_Cancelled);
				// The later steps then run from 25, so the differential step takes the first
				// share.
				startPercentage = 25;
			}

			if (Cancelled)
				throw new OperationCanceledException();
			if (m_Cancellable.Status != null)
				m_Cancellable.Status.Invoke(this, new StatusEventArgs(Strings.Progress_ParsingBackups, -1));
			// The page read below works from the mapping built here.
			m_FDBI.InitializePublicExtentMapping(
				tracker,
				new SubTask(m_Cancellable, startPercentage, 50),
				ref m_Cancelled);

			byte[] pageBytes = new byte[8192];
			// Page 9 of file 1 is the boot page the version data comes from.
			if (!m_FDBI.GetPage(new PageAndFileID(9, 1), pageBytes))
				throw new BackupReaderException(Strings.IntErr_BootPageNotFound);

			m_DatabaseInfo = DatabaseInfo.Parse(pageBytes, BitConverter.ToUInt16(pageBytes, 8190));
			// The compatibility level is mapped before the version check, so an unknown level
			// throws before an unknown version does.
			m_CompatibilityVersion = GetCompatibilityVersion();
			m_Version = GetVersion(m_DatabaseInfo);
			// An encrypted backup from SQL Server 2008 on is refused, using the same flag test as
			// IsBackupSetEncrypted.
			if (m_Version == SQLVersion.Unknown)
				throw new BackupReaderException(
					string.Format(Strings.Error_UnknownDbVersion, m_DatabaseInfo.m_Dbiversion));
			else if ((int)m_Version >= (int)SQLVersion.SqlServer2008 && (pageBytes[401 + BitConverter.ToInt16(pageBytes, 8190)] & 0x01) > 0)
				throw new ApplicationException(Strings.Error_EncryptedBackup);

			Logger.Default.Log("Database was created as version {0}, now version {1}", m_DatabaseInfo.m_DbicreateVersion, m_DatabaseInfo.m_Dbiversion);

			if (m_Cancellable.Status != null)
				m_Cancellable.Status.Invoke(this, new StatusEventArgs(Strings.Progress_ImportingSysTables, -1));

			// Each supported version has its own table store and schema provider; both share
			// m_FDBI.
			switch (m_Version)
			{
				case SQLVersion.SqlServer2000:
					m_SysTableStore = new MTFReader.SQL2000.SysTableStore();
					m_SchemaProvider = new MTFReader.SQL2000.SchemaProvider(m_FDBI, m_SysTableStore);
					break;
				case SQLVersion.SqlServer2005:
					m_SysTableStore = new MTFReader.SQL2005.SysTableStore();
					m_SchemaProvider = new MTFReader.SQL2005.SchemaProvider(m_FDBI, m_SysTableStore);
					break;
				case SQLVersion.SqlServer2008:
				case SQLVersion.SqlServer2012:
				case SQLVersion.SqlServer2014:
				case SQLVersion.SqlServer2016:
				case SQLVersion.SqlServer2017:
				case SQLVersion.SqlServer2019:
				case SQLVersion.SqlServer2022:
					m_SysTableStore = new MTFReader.SQL2008AndLater.SysTableStore();
					m_SchemaProvider = new MTFReader.SQL2008AndLater.SchemaProvider(m_FDBI, m_SysTableStore);
					break;
				default:
					throw new ApplicationException(Strings.Error_UnsupportedSqlServerVersion);
			}
			// The flag passed is true for every version but SQL Server 2000.
			m_RowProvider = new RowProvider(m_FDBI, m_Version != SQLVersion.SqlServer2000);

			// Published while the import runs so CancelOperation can reach it, and cleared right
			// after.
			m_TaskInProgress = new ProgressTracker(m_Cancellable, 50, 100);
			if (metaInformationOnly)
				m_SysTableStore.InitialiseMetaInformation(m_FDBI, m_TaskInProgress);
			else
				m_SysTableStore.Initialise(m_FDBI, m_TaskInProgress);
			// Not cleared if the import throws.
			m_TaskInProgress = null;
		}

		/// <summary>
		/// Loads further system tables by name after OpenSession. Tables that the given database
		/// version lacks are created empty with a built-in schema, and all others are read from the
		/// backup.
		/// </summary>
		public void PopulateAdditionalTables(List<ITableName> tableNames)
		{
			// OpenSession must have finished its table import first.
			if (!m_SysTableStore.Initialised)
				throw new InvalidOperationException("System table store not yet initialised");

			MissingSystemTableInfo[] missingTables = GetMissingSystemTables(m_DatabaseInfo);
			foreach (ITableName name in tableNames)
			{
				// Names are matched exactly; a null or empty name never matches and so is read
				// from the backup.
				bool missingTableFound = false;
				foreach (MissingSystemTableInfo info in missingTables)
					if (!string.IsNullOrEmpty(name.Name) && name.Name == info.m_Name)
					{
						m_SysTableStore.CreateEmptyTable(name, info.m_Schema);
						missingTableFound = true;
						break;
					}

				if (!missingTableFound)
					m_SysTableStore.PopulateTable(
						name,
						m_FDBI,
						m_SchemaProvider,
						null);
			}
		}

		/// <summary>
		/// Opens a stream for each backup file and a display name for each stream. An SQB container
		/// adds one stream per internal stream, and a plain MTF file adds one buffered stream. On
		/// any failure, everything opened so far is disposed before the exception is rethrown.
		/// </summary>
		[SqbReader.SmartAssemblyAttributes.DoNotCaptureVariables]
		static Stream[] GetStreams(BackupConnection conn, string[] filenames, ICollection<string> passwords, out string[] names)
		{
			List<Stream> backupStreams = new List<Stream>();
			List<string> backupStreamFileNames = new List<string>();
			// SQB containers are tracked only so the catch block can dispose them.
			List<SqbFile> sqbFiles = new List<SqbFile>();
			try
			{
				for (int i = 0; i < filenames.Length; i++)
				{
					if (SqbFile.IsSqbFile(filenames[i]))
					{
						bool sqbStreamCheckPasswordFailed = false;
						if (conn.IgnoreWrongPasswords)
						{
							if (passwords.Count > 0)
							{
								// Make sure that at least one of the passwords is correct
								//
								foreach (string password in passwords)
								{
									try
									{
										if (SqbFile.CheckPassword(filenames[i], password))
										{
											sqbStreamCheckPasswordFailed = true;
											break;
										}
									}
									catch (InvalidOperationException)
									{
									}
								}
							}
							else if (SqbFile.CheckPassword(filenames[i], ""))
							{
								// Make sure the password is correct
								//
								sqbStreamCheckPasswordFailed = true;
							}
						}
						// Same password rule as GetBackupSetsFast: with IgnoreWrongPasswords set,
						// a file whose passwords all fail is skipped.
						if (sqbStreamCheckPasswordFailed || !conn.IgnoreWrongPasswords)
						{
							SqbFile sqbFile = new SqbFile(filenames[i], passwords);
							sqbFiles.Add(sqbFile);
							backupStreams.AddRange(sqbFile.Streams);
							for (int streamId = 0;
								streamId < sqbFile.Streams.Count();
								streamId++)
							{
								// Names follow the container path with a per-stream suffix, so
								// names stay aligned with the stream list.
								backupStreamFileNames.Add(Path.Combine(filenames[i], ".Stream " + streamId.ToString()));
							}
						}
					}
					else if (MTFFile.IsMTFFile(filenames[i]))
					{
						backupStreams.Add(new BufferedStream(new ResilientFileStream(filenames[i])));
						backupStreamFileNames.Add(filenames[i]);
					}
					else
						throw new BackupReaderException(string.Format(Strings.Error_NotABackupFile, filenames[i]));
				}
			}
			catch
			{
				foreach (Stream s in backupStreams)
				{
					if (s != null)
						s.Dispose();
				}
				foreach (SqbFile f in sqbFiles)
					f.Dispose();
				// Rethrows the original exception after the cleanup.
				throw;
			}

			// Both arrays are built in step, so index i of names describes index i of the returned
			// streams.
			names = backupStreamFileNames.ToArray();
			return backupStreams.ToArray();
		}

		/// <summary>
		/// Maps the boot-page compatibility level to a version; for example, level 100 gives
		/// SqlServer2008, and any unlisted level throws.
		/// </summary>
		private SQLVersion GetCompatibilityVersion()
		{
			switch (m_DatabaseInfo.m_DbiCmptLevel)
			{
				case (short)DBCompatLevel.CMPTLEVEL_70:
					return SQLVersion.SqlServer7;
				case (short)DBCompatLevel.CMPTLEVEL_80:
					return SQLVersion.SqlServer2000;
				case (short)DBCompatLevel.CMPTLEVEL_90:
					return SQLVersion.SqlServer2005;
				case (short)DBCompatLevel.CMPTLEVEL_100:
					return SQLVersion.SqlServer2008;
				case (short)DBCompatLevel.CMPTLEVEL_110:
					return SQLVersion.SqlServer2012;
				case (short)DBCompatLevel.CMPTLEVEL_120:
					return SQLVersion.SqlServer2014;
				case (short)DBCompatLevel.CMPTLEVEL_130:
					return SQLVersion.SqlServer2016;
				case (short)DBCompatLevel.CMPTLEVEL_140:
					return SQLVersion.SqlServer2017;
				case (short)DBCompatLevel.CMPTLEVEL_150:
					return SQLVersion.SqlServer2019;
				case (short)DBCompatLevel.CMPTLEVEL_160:
					return SQLVersion.SqlServer2022;
				default:
					throw new BackupReaderException(string.Format(Strings.Error_UnknownDbCompatVersion, m_DatabaseInfo.m_DbiCmptLevel));
			}
		}

		/// <summary>
		/// A system table name with the schema to use when the backup holds no data for it.
		/// </summary>
		internal class MissingSystemTableInfo
		{
			internal string m_Name;
			internal TableSchema m_Schema;

			internal MissingSystemTableInfo(string name, TableSchema schema)
			{
				m_Name = name;
				m_Schema = schema;
			}
		}

		/// <summary>
		/// Returns one built-in table for versions 639 and 626, and an empty array for every other
		/// version.
		/// </summary>
		private static MissingSystemTableInfo[] GetMissingSystemTables(DatabaseInfo dbi)
		{
			if (dbi.m_Dbiversion == 639 || dbi.m_Dbiversion == 626)
			{
				// SQL2008 and beta and ctp releases of SQL2008R2 require this table
				return new MissingSystemTableInfo[]
				{
					new MissingSystemTableInfo("sysftstops", new TableSchema(new MTFReader.SQL2008AndLater.Schemas.SysFtStops()))
				};
			}

			return new MissingSystemTableInfo[0];
		}

		/// <summary>
		/// Maps the boot-page version number by ascending thresholds; for example, 655 is not below
		/// 626 but is below 666, so it gives SqlServer2008. Anything below 539 is Unknown, and 947
		/// and above is SqlServer2022.
		/// </summary>
		private static SQLVersion GetVersion(DatabaseInfo dbi)
		{
			if (dbi.m_Dbiversion < 539)
				return SQLVersion.Unknown;
			if (dbi.m_Dbiversion < 611)
				return SQLVersion.SqlServer2000;
			if (dbi.m_Dbiversion < 626)
				return SQLVersion.SqlServer2005;
			if (dbi.m_Dbiversion < 666)
				return SQLVersion.SqlServer2008;
			if (dbi.m_Dbiversion < 707)
				return SQLVersion.SqlServer2012;
			if (dbi.m_Dbiversion < 783)
				return SQLVersion.SqlServer2014;
			if (dbi.m_Dbiversion < 853)
				return SQLVersion.SqlServer2016;
			if (dbi.m_Dbiversion < 870)
				return SQLVersion.SqlServer2017;
			if (dbi.m_Dbiversion < 947)
				return SQLVersion.SqlServer2019;
			return SQLVersion.SqlServer2022;
		}

		/// <summary>
		/// These getters return null or default values until OpenSession has run.
		/// </summary>
		public FullDatabaseBackupInstance FDBI => m_FDBI;
		public ISysTableStore SysTableStore => m_SysTableStore;
		public ISchemaProvider SchemaProvider => m_SchemaProvider;
		public RowProviderBase RowProvider => m_RowProvider;
		public SQLVersion Version => m_Version;
		internal int DBIVersion => m_DatabaseInfo.m_Dbiversion;
		public SQLVersion CompatibilityVersion => m_CompatibilityVersion;

		/// <summary>
		/// Releases resources only when the last holder disposes. The backup instance, the streams
		/// and the system table store are disposed, and the fields for the instance and the table
		/// store are nulled.
		/// </summary>
		public void Dispose()
		{
			bool shouldClose;
			// The count is changed under the lock, so two holders disposing at once cannot both
			// miss zero or both reach it.
			lock (m_Lock)
			{
				m_RefCount--;
				shouldClose = (m_RefCount == 0);
			}

			if (!shouldClose)
				return;

			if (m_FDBI != null)
				m_FDBI.Dispose();
			m_FDBI = null;

			if (m_Streams != null)
			{
				foreach (Stream s in m_Streams)
				{
					if (s != null)
						s.Dispose();
				}
			}
			if (m_SysTableStore != null)
				m_SysTableStore.Dispose();
			m_SysTableStore = null;
		}

		/// <summary>
		/// Orders complete sets before incomplete ones. Sets with different BindingID values are
		/// ordered by PositionInFile, and sets that share one are ordered by FirstLsn.
		/// </summary>
		internal sealed class BackupSetComparer : IComparer<IBackupSet>
		{
			#region IComparer Members

			int IComparer<IBackupSet>.Compare(
				IBackupSet ib1,
				IBackupSet ib2)
			{
				if (ib1.IsIncomplete && !ib2.IsIncomplete)
					return 1;
				else if (ib2.IsIncomplete && !ib1.IsIncomplete)
					return -1;

				BackupSet b1 = ib1 as BackupSet;
				BackupSet b2 = ib2 as BackupSet;

				if (b1 == null)
				{
					if (b2 != null)
						return 1;
					return -1;
				}
				else if (b2 == null)
					return -1;

				// Different bindings keep their scan order; for example, positions 5 and 2 give 3,
				// so the set at position 2 comes first.
				if (b1.BindingID != b2.BindingID)
					return b1.PositionInFile - b2.PositionInFile;

				// Within one binding, the earlier first LSN comes first, which orders a master
				// before backups taken after it.
				return b1.FirstLsn.CompareTo(b2.FirstLsn);
			}

			#endregion
		}

		/// <summary>
		/// Used where a cancellable is required but no cancel or status reporting is wanted; both
		/// handlers do nothing.
		/// </summary>
		private class DummyCancellable : ICancellable
		{
			private StatusEventHandler m_Handler;

			internal DummyCancellable()
			{
				m_Handler = new StatusEventHandler(DummyStatusHandler);
			}
			#region ICancellable Members

			public void CancelOperation()
			{   // NOP.
			}

			public StatusEventHandler Status
			{
				get
				{
					return m_Handler;
				}
				set
				{
					m_Handler = value;
				}
			}

			private static void DummyStatusHandler(
				object sender,
				StatusEventArgs ea)
			{   // NOP.
			}

			#endregion
		}

		/// <summary>
		/// Per-thread input and output for the parallel parse in ParseBackupSets.
		/// </summary>
		private class MtfInitParameters
		{
			/// <summary>
			/// Index of the stream and of the output slots that this thread fills.
			/// </summary>
			public int ID;
			/// <summary>
			/// Set by the worker when parsing throws, and rethrown by the joining thread.
			/// </summary>
			public Exception LastException;
		}
	}
}
