/*
 * Defines the backup and restore commands as immutable objects that are built and checked through
 * mutable builders. A builder is created from an existing command, which copies every setting into
 * settable properties. ReportAndMaybeFixErrors then walks the settings and adds a BuilderError for
 * each bad value or conflicting combination; when asked to, it also changes the offending setting
 * so that the error goes away. Each subclass calls the base check first, so shared settings are
 * checked before backup- or restore-only ones. A command is then made from the builder, and its
 * constructor calls AssertNoErrors before copying any value.
 */
using ZalriLio.SQLBackup.Engine;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Functional;
using ZalriLio.SQLBackup.Engine.Parsers;
using ZalriLio.SQLBackup.Engine.Properties;
using System;

namespace ZalriLio.SQLBackup.Engine.Commands
{
	/// <summary>
	/// Editable form of a BackupCommand. It adds the backup-only settings to the shared ones kept
	/// by CommandBuilder.
	/// </summary>
	public class BackupCommandBuilder : CommandBuilder
	{
		/// <summary>
		/// Starts the builder as a field-by-field copy of an existing command, so an unchanged
		/// builder produces a command with the same settings. BackupCommand.Default can serve as
		/// the starting point for a new backup.
		/// </summary>
		public BackupCommandBuilder(BackupCommand backupCommand)
			: base(backupCommand)
		{
			Compression = backupCommand.Compression;
			SqlCompression = backupCommand.SqlCompression;
			CopyTos = backupCommand.CopyTos;
			FileCount = backupCommand.FileCount;
			Init = backupCommand.Init;
			KeySize = backupCommand.KeySize;
			MaxDataBlock = backupCommand.MaxDataBlock;
			ThreadCount = backupCommand.ThreadCount;
			Verify = backupCommand.Verify;
			MirrorFiles = backupCommand.MirrorFiles;
			Differential = backupCommand.Differential;
			NoTruncate = backupCommand.NoTruncate;
			CopyOnly = backupCommand.CopyOnly;
			Description = backupCommand.Description;
			Name = backupCommand.Name;
			WriteMode = backupCommand.WriteMode;
			UseSimpleCopy = backupCommand.UseSimpleCopy;
			CopyToHosted = backupCommand.CopyToHosted;
			CopyToHostedFolder = backupCommand.CopyToHostedFolder;
			CopyToHostedAzure = backupCommand.CopyToHostedAzure;
			CopyToHostedTags = backupCommand.CopyToHostedTags;
			FullIfRequired = backupCommand.FullIfRequired;
			SecondaryReplicaCopyOnly = backupCommand.SecondaryReplicaCopyOnly;
			CheckPreferedAgReplica = backupCommand.CheckPreferedAgReplica;
		}

		/// <summary>
		/// Checked against BackupCommand.CompressionMin..CompressionMax, which is 0..4.
		/// </summary>
		public int Compression { get; set; }

		public bool SqlCompression { get; set; }

		/// <summary>
		/// Must hold at least one entry when UseSimpleCopy is set and the build is complete.
		/// </summary>
		public FList<string> CopyTos { get; set; }

		public int? FileCount { get; set; }

		public bool Init { get; set; }

		/// <summary>
		/// Only KeySize128 and KeySize256 pass the check, and a key size also needs a Password once
		/// the build is complete.
		/// </summary>
		public KeySize? KeySize { get; set; }

		public int? MaxDataBlock { get; set; }

		public int? ThreadCount { get; set; }

		public bool Verify { get; set; }

		public FList<string> MirrorFiles { get; set; }

		public bool Differential { get; set; }

		public bool NoTruncate { get; set; }

		public bool CopyOnly { get; set; }

		public string Description { get; set; }

		public string Name { get; set; }

		public WriteMode WriteMode { get; set; }

		public bool UseSimpleCopy { get; set; }

		public bool CopyToHosted { get; set; }

		public string CopyToHostedFolder { get; set; }

		public string CopyToHostedTags { get; set; }

		public bool CopyToHostedAzure { get; set; }

		public bool FullIfRequired { get; set; }

		public bool SecondaryReplicaCopyOnly { get; set; }

		public bool CheckPreferedAgReplica { get; set; }

		/// <summary>
		/// Adds to builderErrors one error for each broken rule. When fixBuilderErrors is true, it
		/// also resets or trims the setting that caused the error. buildIsComplete gates the checks
		/// that depend on another setting being filled in, such as Password, CopyTos or
		/// RecoveryMode, so those checks only run on a finished builder.
		/// </summary>
		internal override void ReportAndMaybeFixErrors(ref FList<BuilderError> builderErrors, bool buildIsComplete, bool fixBuilderErrors)
		{
			// The shared settings and the database and device selections are checked first. Later
			// checks here read RecoveryMode, DisconnectExisting and DeviceSelectionBuilder after
			// any fixes the base has made to them.
			base.ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, fixBuilderErrors);
			int value;
			// A false result from ReportBoundedIntegerError counts as a reported error. The out
			// value is what gets written back when fixing, and the same pattern is reused for each
			// bounded number below.
			if (!ReportBoundedIntegerError(ref builderErrors, out value, Compression, BackupCommand.CompressionMin, BackupCommand.CompressionMax))
			{
				if (fixBuilderErrors)
				{
					Compression = value;
				}
			}
			if (MaxDataBlock.HasValue)
			{
				// Bounds are 65536..4194304 with a step of 65536, which gives 64 allowed sizes. A
				// null MaxDataBlock skips the check entirely.
				if (!ReportBoundedIntegerError(ref builderErrors, out value, MaxDataBlock.Value, BackupCommand.MaxDataBlockMin, BackupCommand.MaxDataBlockMax, BackupCommand.MaxDataBlockStep))
				{
					if (fixBuilderErrors)
					{
						MaxDataBlock = value;
					}
				}
			}
			if (FileCount.HasValue)
			{
				if (!ReportBoundedIntegerError(ref builderErrors, out value, FileCount.Value, BackupCommand.FileCountMin, BackupCommand.FileCountMax))
				{
					if (fixBuilderErrors)
					{
						FileCount = value;
					}
				}
				// A file count of 2..32 can still be rejected when more than one disk is selected.
				// With fixing on, this clears FileCount even if the range fix just above changed
				// it.
				if (DeviceSelectionBuilder.Disks != null && DeviceSelectionBuilder.Disks.Length > 1)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_FileCountMultipleDisks));
					if (fixBuilderErrors)
					{
						FileCount = null;
					}
				}
			}
			if (ThreadCount.HasValue)
			{
				if (!ReportBoundedIntegerError(ref builderErrors, out value, ThreadCount.Value, BackupCommand.ThreadCountMin, BackupCommand.ThreadCountMax))
				{
					if (fixBuilderErrors)
					{
						ThreadCount = value;
					}
				}
				// The same multiple-disk rule as for FileCount. Here the fix clears ThreadCount.
				if (DeviceSelectionBuilder.Disks != null && DeviceSelectionBuilder.Disks.Length > 1)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_ThreadCountMultipleDisks));
					if (fixBuilderErrors)
					{
						ThreadCount = null;
					}
				}
			}
			// Over-long text is cut, not cleared. For example, a 300-character description keeps
			// its first 255 characters.
			if (Description != null && Description.Length > BackupCommand.DescriptionMaxLength)
			{
				builderErrors = builderErrors.Cons(new BuilderError(string.Format(Resources.BuilderError_DescriptionLength, BackupCommand.DescriptionMaxLength)));
				if (fixBuilderErrors)
				{
					Description = Description.Substring(0, BackupCommand.DescriptionMaxLength);
				}
			}
			// The same rule as for Description, with a limit of 128 characters.
			if (Name != null && Name.Length > BackupCommand.NameMaxLength)
			{
				builderErrors = builderErrors.Cons(new BuilderError(string.Format(Resources.BuilderError_NameLength, BackupCommand.NameMaxLength)));
				if (fixBuilderErrors)
				{
					Name = Name.Substring(0, BackupCommand.NameMaxLength);
				}
			}
			// The outer test uses a local copy of KeySize. Because of that, the password check
			// below still runs even after an invalid size was nulled by the fix, and both errors
			// can be reported for one value.
			KeySize? keySize = KeySize;
			if (keySize.HasValue)
			{
				keySize = KeySize;
				// Within this block KeySize has a value, so this branch is taken for anything
				// except KeySize128. The inner test then lets KeySize256 through, and any other
				// size is reported.
				if (keySize.GetValueOrDefault() != ZalriLio.SQLBackup.Engine.Commands.Options.KeySize.KeySize128 || !keySize.HasValue)
				{
					keySize = KeySize;
					if (keySize.GetValueOrDefault() != ZalriLio.SQLBackup.Engine.Commands.Options.KeySize.KeySize256 || !keySize.HasValue)
					{
						builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_InvalidKeySize));
						if (fixBuilderErrors)
						{
							KeySize = null;
						}
					}
				}
				// A key size without a Password is only flagged once the build is complete. While
				// settings are still being entered, the password may simply not be set yet.
				if (buildIsComplete && Password == null)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_KeySizeWithoutPassword));
					if (fixBuilderErrors)
					{
						KeySize = null;
					}
				}
			}
			if (UseSimpleCopy)
			{
				// A null CopyTos list and an empty one are treated the same way.
				if (buildIsComplete && (CopyTos == null || CopyTos.IsEmpty))
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_UseSimpleCopyWithoutCopyTo));
					if (fixBuilderErrors)
					{
						UseSimpleCopy = false;
					}
				}
			}
			// A log command only forbids Differential and the Recovery mode. All three checks in
			// this branch run on a log command.
			if (IsLogCommand)
			{
				if (Differential)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_DifferentialWithLogBackup));
					if (fixBuilderErrors)
					{
						Differential = false;
					}
				}
				// A null RecoveryMode counts the same as Recovery here. For example,
				// DisconnectExisting with RecoveryMode null is reported once the build is
				// complete, while with NoRecovery it passes.
				if (buildIsComplete && DisconnectExisting && (RecoveryMode == null || object.Equals(RecoveryMode, ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode.Recovery)))
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_DisconnectExistingWithRecovery));
					if (fixBuilderErrors)
					{
						DisconnectExisting = false;
					}
				}
				// With RecoveryMode set to Recovery, both this error and the DisconnectExisting
				// one above may be added. Fixing clears DisconnectExisting first and then nulls
				// RecoveryMode.
				if (object.Equals(RecoveryMode, ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode.Recovery))
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_RecoveryWithLogBackup));
					if (fixBuilderErrors)
					{
						RecoveryMode = null;
					}
				}
			}
			else
			{
				// DisconnectExisting, NoTruncate and any RecoveryMode are only accepted on a log
				// command, so each one is reported on other backups.
				if (DisconnectExisting)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_DisconnectExistingWithoutLogBackup));
					if (fixBuilderErrors)
					{
						DisconnectExisting = false;
					}
				}
				if (NoTruncate)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_NoTruncateWithoutLogBackup));
					if (fixBuilderErrors)
					{
						NoTruncate = false;
					}
				}
				if (RecoveryMode != null)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_RecoveryModeWithoutLogBackup));
					if (fixBuilderErrors)
					{
						RecoveryMode = null;
					}
				}
			}
			// A null list and an empty list skip all mirror checks. Inside this block, only the
			// length check reads MirrorFiles, so the checks after it still run safely once a fix
			// has nulled the list.
			if (MirrorFiles != null && !MirrorFiles.IsEmpty)
			{
				if (MirrorFiles.Length > BackupCommand.MirrorFilesMaxLength)
				{
					builderErrors = builderErrors.Cons(new BuilderError(string.Format(Resources.BuilderError_MirrorFilesLength, BackupCommand.MirrorFilesMaxLength)));
					if (fixBuilderErrors)
					{
						// A list that is too long is cut to its first 32 entries. It is cleared
						// only by the conflict checks that follow.
						MirrorFiles = MirrorFiles.Take(BackupCommand.MirrorFilesMaxLength);
					}
				}
				// Mirror files conflict with a selection of several databases, and the fix drops
				// them completely.
				if (DatabaseSelectionBuilder.IsMultipleSelection)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_MirrorFileWithMultipleDatabases));
					if (fixBuilderErrors)
					{
						MirrorFiles = null;
					}
				}
				if (DeviceSelectionBuilder.Disks != null && DeviceSelectionBuilder.Disks.Length > 1)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_MirrorFileWithMultipleDisks));
					if (fixBuilderErrors)
					{
						MirrorFiles = null;
					}
				}
				// This reads FileCount after the multiple-disk fix above. When fixing, a FileCount
				// already cleared there no longer causes this error.
				if (FileCount.HasValue)
				{
					builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_MirrorFileWithFileCount));
					if (fixBuilderErrors)
					{
						MirrorFiles = null;
					}
				}
			}
			// A page selection is never valid for a backup, so any non-null DatabasePages is
			// reported. The fix clears it on the database selection builder.
			if (DatabaseSelectionBuilder.DatabasePages != null)
			{
				builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_PageSelectionWithBackup));
				if (fixBuilderErrors)
				{
					DatabaseSelectionBuilder.DatabasePages = null;
				}
			}
		}
	}
	/// <summary>
	/// Shared editable settings for backup and restore commands. It also holds builders for the
	/// database and device selections, which are checked together with the rest.
	/// </summary>
	public abstract class CommandBuilder : Builder
	{
		public bool IsLogCommand { get; set; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelectionBuilder DatabaseSelectionBuilder { get; set; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelectionBuilder DeviceSelectionBuilder { get; set; }

		public EraseFilesPolicy EraseFiles { get; set; }

		public EraseFilesPolicy EraseFilesRemote { get; set; }

		public FileOptionFlags FileOptions { get; set; }

		public FList<string> LogTos { get; set; }

		public string MailToAlways { get; set; }

		public string MailToJustWarningsErrors { get; set; }

		public string MailToJustErrors { get; set; }

		public int? MaxTransferSize { get; set; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.Password Password { get; set; }

		public ChecksumOption Checksum { get; set; }

		public bool ContinueAfterError { get; set; }

		public int? ThreadPriority { get; set; }

		public bool SingleResultSet { get; set; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode RecoveryMode { get; set; }

		public bool DisconnectExisting { get; set; }

		public int? DiskRetryCount { get; set; }

		public TimeSpan? DiskRetryInterval { get; set; }

		/// <summary>
		/// Copies the shared settings from the command and wraps its two selections in new
		/// builders, so those selections can be edited and checked separately.
		/// </summary>
		protected CommandBuilder(Command command)
		{
			IsLogCommand = command.IsLogCommand;
			DatabaseSelectionBuilder = new ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelectionBuilder(command.DatabaseSelection);
			DeviceSelectionBuilder = new ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelectionBuilder(command.DeviceSelection);
			EraseFiles = command.EraseFiles;
			EraseFilesRemote = command.EraseFilesRemote;
			FileOptions = command.FileOptions;
			LogTos = command.LogTos;
			MailToAlways = command.MailToAlways;
			MailToJustWarningsErrors = command.MailToJustWarningsErrors;
			MailToJustErrors = command.MailToJustErrors;
			MaxTransferSize = command.MaxTransferSize;
			Password = command.Password;
			Checksum = command.Checksum;
			ContinueAfterError = command.ContinueAfterError;
			ThreadPriority = command.ThreadPriority;
			SingleResultSet = command.SingleResultSet;
			RecoveryMode = command.RecoveryMode;
			DisconnectExisting = command.DisconnectExisting;
			DiskRetryInterval = command.DiskRetryInterval;
			DiskRetryCount = command.DiskRetryCount;
		}

		/// <summary>
		/// Selection errors are gathered before the shared option checks, and both selection
		/// builders receive the same fix flag.
		/// </summary>
		internal override void ReportAndMaybeFixErrors(ref FList<BuilderError> builderErrors, bool buildIsComplete, bool fixBuilderErrors)
		{
			DatabaseSelectionBuilder.ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, fixBuilderErrors);
			DeviceSelectionBuilder.ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, fixBuilderErrors);
			// Deleting remote files before the start is always reported. The fix stores the policy
			// returned by SetDeletePriorToStart(false) in place of the old one.
			if (EraseFilesRemote != null && EraseFilesRemote.DeletePriorToStart)
			{
				builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_EraseFilesRemoteAtStart));
				if (fixBuilderErrors)
				{
					EraseFilesRemote = EraseFilesRemote.SetDeletePriorToStart(false);
				}
			}
			int value;
			// The range is 65536..1048576 with a step of 65536, which is 16 allowed values. A null
			// MaxTransferSize is not checked.
			if (MaxTransferSize.HasValue && !ReportBoundedIntegerError(ref builderErrors, out value, MaxTransferSize.Value, Command.MaxTransferSizeMin, Command.MaxTransferSizeMax, Command.MaxTransferSizeStep))
			{
				if (fixBuilderErrors)
				{
					MaxTransferSize = value;
				}
			}
			// ThreadPriority must be in 0..6 when it is set.
			if (ThreadPriority.HasValue && !ReportBoundedIntegerError(ref builderErrors, out value, ThreadPriority.Value, Command.ThreadPriorityMin, Command.ThreadPriorityMax))
			{
				if (fixBuilderErrors)
				{
					ThreadPriority = value;
				}
			}
			// The flags are checked as a plain integer in 0..7, and a fixed value is cast back to
			// FileOptionFlags.
			if (!ReportBoundedIntegerError(ref builderErrors, out value, (int)FileOptions, 0, 7))
			{
				if (fixBuilderErrors)
				{
					FileOptions = (FileOptionFlags)value;
				}
			}
		}
	}
	/// <summary>
	/// Editable form of a restore command. It adds the restore-only settings and their conflicts
	/// with the recovery mode and the command kind.
	/// </summary>
	public class RestoreCommandBuilder : CommandBuilder
	{
		public bool Partial { get; set; }

		public FList<ZalriLio.SQLBackup.Engine.Commands.Options.MoveStatement> Moves { get; set; }

		public string MoveTo { get; set; }

		public bool Replace { get; set; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.RestorePoint RestorePoint { get; set; }

		public bool RestrictedUser { get; set; }

		public bool KeepReplication { get; set; }

		public bool OrphanCheck { get; set; }

		public DropOption DropOption { get; set; }

		public DBCCCheckSubOptions DbccCheckSubOptions { get; set; }

		public DBCCCheckOption DBCCCheckOption { get; set; }

		public RestoreCommandBuilder(RestoreCommand restoreCommand)
			: base(restoreCommand)
		{
			Partial = restoreCommand.Partial;
			Moves = restoreCommand.Moves;
			MoveTo = restoreCommand.MoveTo;
			Replace = restoreCommand.Replace;
			RestorePoint = restoreCommand.RestorePoint;
			RestrictedUser = restoreCommand.RestrictedUser;
			KeepReplication = restoreCommand.KeepReplication;
			OrphanCheck = restoreCommand.OrphanCheck;
			DropOption = restoreCommand.DropOption;
			DBCCCheckOption = restoreCommand.DBCCCheckOption;
			DbccCheckSubOptions = restoreCommand.DBCCCheckSubOptions;
		}

		/// <summary>
		/// The base checks run first, so RecoveryMode is read here after any fix the base made to
		/// it.
		/// </summary>
		internal override void ReportAndMaybeFixErrors(ref FList<BuilderError> builderErrors, bool buildIsComplete, bool fixBuilderErrors)
		{
			base.ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, fixBuilderErrors);
			// OrphanCheck is rejected only with NoRecovery. A null RecoveryMode or Recovery lets
			// it through.
			if (OrphanCheck && object.Equals(RecoveryMode, ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode.NoRecovery))
			{
				builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_OrphanCheckWithNoRecovery));
				if (fixBuilderErrors)
				{
					OrphanCheck = false;
				}
			}
			// The same NoRecovery rule as for OrphanCheck, applied to KeepReplication.
			if (KeepReplication && object.Equals(RecoveryMode, ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode.NoRecovery))
			{
				builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_KeepReplicationWithNoRecovery));
				if (fixBuilderErrors)
				{
					KeepReplication = false;
				}
			}
			// A restore point is only accepted when IsLogCommand is true, and the fix clears it.
			if (!IsLogCommand && RestorePoint != null)
			{
				builderErrors = builderErrors.Cons(new BuilderError(Resources.BuilderError_RestorePointWithoutLogRestore));
				if (fixBuilderErrors)
				{
					RestorePoint = null;
				}
			}
		}
	}
}
namespace ZalriLio.SQLBackup.Engine.Commands
{
	/// <summary>
	/// Immutable backup settings. The limits below are the bounds that BackupCommandBuilder checks
	/// against.
	/// </summary>
	public class BackupCommand : Command
	{
		public const int FileCountMin = 2;

		public const int FileCountMax = 32;

		public const int ThreadCountMin = 2;

		public const int ThreadCountMax = 32;

		public const int CompressionMin = 0;

		public const int CompressionMax = 4;

		public const int MaxDataBlockStep = 65536;

		public const int MaxDataBlockMin = 65536;

		public const int MaxDataBlockMax = 4194304;

		public const int NameMaxLength = 128;

		public const int DescriptionMaxLength = 255;

		public const int MirrorFilesMaxLength = 32;

		/// <summary>
		/// Built once through the private constructor, so it carries the property defaults and the
		/// base-class field initializers.
		/// </summary>
		private static readonly BackupCommand s_Default = new BackupCommand();

		/// <summary>
		/// The initializer only matters for Default. The builder constructor always overwrites it.
		/// </summary>
		public int Compression { get; } = 1;


		/// <summary>
		/// Worked out on each read from three inputs. A log command is always TransactionLog,
		/// whatever Differential says. Otherwise, a file, filegroup or page selection gives
		/// FileGroup or FileGroupDifferential, and any other selection gives Full or Differential.
		/// For example, a non-log command with a whole-database selection and Differential set
		/// yields Differential.
		/// </summary>
		public override BackupType BackupType
		{
			get
			{
				BackupTypes backupTypes;
				if (IsLogCommand)
				{
					backupTypes = BackupTypes.TransactionLog;
				}
				else if (DatabaseSelection.IsFileOrFilegroupOrPageSelection)
				{
					backupTypes = Differential ? BackupTypes.FileGroupDifferential : BackupTypes.FileGroup;
				}
				else
				{
					backupTypes = Differential ? BackupTypes.Differential : BackupTypes.Full;
				}
				return new BackupType(isBackup: true, backupTypes);
			}
		}

		public bool SqlCompression { get; }

		public FList<string> CopyTos { get; }

		public int? FileCount { get; }

		public bool Init { get; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.KeySize? KeySize { get; }

		public int? MaxDataBlock { get; }

		public int? ThreadCount { get; }

		public bool Verify { get; }

		public FList<string> MirrorFiles { get; }

		public bool Differential { get; }

		public bool NoTruncate { get; }

		public bool CopyOnly { get; }

		public bool CheckPreferedAgReplica { get; }

		public bool SecondaryReplicaCopyOnly { get; }

		public string Description { get; }

		public string Name { get; }

		public ZalriLio.SQLBackup.Engine.Commands.Options.WriteMode WriteMode { get; }

		public bool UseSimpleCopy { get; }

		public bool CopyToHosted { get; }

		public bool CopyToHostedAzure { get; }

		public string CopyToHostedFolder { get; }

		public string CopyToHostedTags { get; }

		public bool FullIfRequired { get; }

		public static BackupCommand Default => s_Default;

		/// <summary>
		/// Used only for Default. It skips AssertNoErrors because no builder is involved.
		/// </summary>
		private BackupCommand()
		{
		}

		/// <summary>
		/// The base constructor asserts that the builder has no errors before this copies the
		/// backup-only settings.
		/// </summary>
		public BackupCommand(BackupCommandBuilder builder)
			: base(builder)
		{
			Compression = builder.Compression;
			SqlCompression = builder.SqlCompression;
			CopyTos = builder.CopyTos;
			FileCount = builder.FileCount;
			Init = builder.Init;
			KeySize = builder.KeySize;
			MaxDataBlock = builder.MaxDataBlock;
			ThreadCount = builder.ThreadCount;
			Verify = builder.Verify;
			MirrorFiles = builder.MirrorFiles;
			Differential = builder.Differential;
			NoTruncate = builder.NoTruncate;
			CopyOnly = builder.CopyOnly;
			Description = builder.Description;
			Name = builder.Name;
			WriteMode = builder.WriteMode;
			UseSimpleCopy = builder.UseSimpleCopy;
			CopyToHosted = builder.CopyToHosted;
			CopyToHostedFolder = builder.CopyToHostedFolder;
			CopyToHostedAzure = builder.CopyToHostedAzure;
			CopyToHostedTags = builder.CopyToHostedTags;
			FullIfRequired = builder.FullIfRequired;
			SecondaryReplicaCopyOnly = builder.SecondaryReplicaCopyOnly;
			CheckPreferedAgReplica = builder.CheckPreferedAgReplica;
		}
	}
	/// <summary>
	/// Immutable settings shared by backup and restore commands. Each value is read-only and set
	/// once from a builder.
	/// </summary>
	public abstract class Command
	{
		/// <summary>
		/// These initializers give a command made without a builder its default checksum and its
		/// default database and device selections.
		/// </summary>
		private readonly ChecksumOption m_Checksum = ChecksumOption.NotSpecified;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelection m_DatabaseSelection = ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelection.Default;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelection m_DeviceSelection = ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelection.Default;

		private readonly bool m_ContinueAfterError;

		private readonly bool m_DisconnectExisting;

		private readonly int? m_DiskRetryCount;

		private readonly TimeSpan? m_DiskRetryInterval;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.EraseFilesPolicy m_EraseFiles;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.EraseFilesPolicy m_EraseFilesRemote;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.FileOptionFlags m_FileOptions;

		private readonly bool m_IsLogCommand;

		private readonly FList<string> m_LogTos;

		private readonly string m_MailToAlways;

		private readonly string m_MailToJustErrors;

		private readonly string m_MailToJustWarningsErrors;

		private readonly int? m_MaxTransferSize;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.Password m_Password;

		private readonly ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode m_RecoveryMode;

		private readonly bool m_SingleResultSet;

		private readonly int? m_ThreadPriority;

		public const int MaxTransferSizeStep = 65536;

		public const int MaxTransferSizeMin = 65536;

		public const int MaxTransferSizeMax = 1048576;

		public const int ThreadPriorityMin = 0;

		public const int ThreadPriorityMax = 6;

		public bool IsLogCommand => m_IsLogCommand;

		public ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelection DatabaseSelection => m_DatabaseSelection;

		public ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelection DeviceSelection => m_DeviceSelection;

		public ZalriLio.SQLBackup.Engine.Commands.Options.EraseFilesPolicy EraseFiles => m_EraseFiles;

		public ZalriLio.SQLBackup.Engine.Commands.Options.EraseFilesPolicy EraseFilesRemote => m_EraseFilesRemote;

		public ZalriLio.SQLBackup.Engine.Commands.Options.FileOptionFlags FileOptions => m_FileOptions;

		public FList<string> LogTos => m_LogTos;

		public string MailToAlways => m_MailToAlways;

		public string MailToJustWarningsErrors => m_MailToJustWarningsErrors;

		public string MailToJustErrors => m_MailToJustErrors;

		public int? MaxTransferSize => m_MaxTransferSize;

		public ZalriLio.SQLBackup.Engine.Commands.Options.Password Password => m_Password;

		public ChecksumOption Checksum => m_Checksum;

		public bool ContinueAfterError => m_ContinueAfterError;

		public int? ThreadPriority => m_ThreadPriority;

		public bool SingleResultSet => m_SingleResultSet;

		public ZalriLio.SQLBackup.Engine.Commands.Options.RecoveryMode RecoveryMode => m_RecoveryMode;

		public bool DisconnectExisting => m_DisconnectExisting;

		public TimeSpan? DiskRetryInterval => m_DiskRetryInterval;

		public int? DiskRetryCount => m_DiskRetryCount;

		public abstract BackupType BackupType
		{
			get;
		}

		protected Command()
		{
		}

		/// <summary>
		/// AssertNoErrors runs before any field is copied, so a builder that fails it produces no
		/// command.
		/// </summary>
		protected Command(CommandBuilder builder)
		{
			builder.AssertNoErrors();
			m_IsLogCommand = builder.IsLogCommand;
			// The selection builders are turned back into immutable selections.
			m_DatabaseSelection = new ZalriLio.SQLBackup.Engine.Commands.Options.DatabaseSelection(builder.DatabaseSelectionBuilder);
			m_DeviceSelection = new ZalriLio.SQLBackup.Engine.Commands.Options.DeviceSelection(builder.DeviceSelectionBuilder);
			m_EraseFiles = builder.EraseFiles;
			m_EraseFilesRemote = builder.EraseFilesRemote;
			m_FileOptions = builder.FileOptions;
			m_LogTos = builder.LogTos;
			m_MailToAlways = builder.MailToAlways;
			m_MailToJustWarningsErrors = builder.MailToJustWarningsErrors;
			m_MailToJustErrors = builder.MailToJustErrors;
			m_MaxTransferSize = builder.MaxTransferSize;
			m_Password = builder.Password;
			m_Checksum = builder.Checksum;
			m_ContinueAfterError = builder.ContinueAfterError;
			m_ThreadPriority = builder.ThreadPriority;
			m_SingleResultSet = builder.SingleResultSet;
			m_RecoveryMode = builder.RecoveryMode;
			m_DisconnectExisting = builder.DisconnectExisting;
			m_DiskRetryInterval = builder.DiskRetryInterval;
			m_DiskRetryCount = builder.DiskRetryCount;
		}

		/// <summary>
		/// Compares only the settings listed here. Values such as Password, MailTo addresses,
		/// MaxTransferSize and the selections do not affect the result. other must not be null,
		/// because its members are read directly.
		/// </summary>
		public bool NonUIParametersAreEqual(Command other)
		{
			// Two null lists count as equal, while null against a non-null list does not. Non-null
			// lists are compared without regard to order, so ["a","b"] equals ["b","a"].
			bool logTosEqual = (other.LogTos == null && LogTos == null) || (other.LogTos != null && LogTos != null && other.LogTos.UnorderedEquals(LogTos));
			bool othersEqual = other.Checksum == Checksum && object.Equals(other.EraseFiles, EraseFiles) && object.Equals(other.EraseFilesRemote, EraseFilesRemote) && other.FileOptions == FileOptions && logTosEqual && other.SingleResultSet == SingleResultSet;
			// ThreadPriority uses nullable equality, so two unset priorities match, and an unset
			// priority never matches a set one.
			return othersEqual && other.ThreadPriority == ThreadPriority;
		}
	}
}
