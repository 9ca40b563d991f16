/*
 * Turns a backup or restore Command into text by building a tree of Raw* intermediate nodes and
 * reading its Generated property. The three public entry points nest: the command text is wrapped
 * as quoted-identifier contents, and that result is wrapped again as a string-literal parameter.
 * BuildRawCommand gathers options into one list, the shared ones first and then the backup- or
 * restore-specific ones, so the list order is the order options appear in the output. The
 * MakeKeyword* helpers build each option as a keyword with an optional argument, an optional
 * equals sign and an optional modifier option chained after it. Every node is created with
 * Span.Invalid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
using ZalriLio.SQLBackup.Engine.Extensions;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL
{
	/// <summary>
	/// Holds no state; each call builds fresh option lists, so calls can be made in any order and
	/// from any number of callers.
	/// </summary>
	public static class CommandGenerator
	{
		/// <summary>
		/// Outermost form: the command text, wrapped as quoted-identifier contents, then wrapped as
		/// a string literal. Each layer calls the next public method, so one call builds the
		/// command tree once.
		/// </summary>
		public static string GenerateStoredProcedureParameterString(Command command)
		{
			return BuildRawStoredProcedureParameter(command).Generated;
		}

		/// <summary>
		/// Middle form: the command text wrapped as quoted-identifier contents, without the outer
		/// string literal.
		/// </summary>
		public static string GenerateStoredProcedureParameterContentsString(Command command)
		{
			return BuildRawStoredProcedureParameterContents(command).Generated;
		}

		public static string GenerateCommandString(Command command)
		{
			return BuildRawCommand(command).Generated;
		}

		private static RawStoredProcedureParameter BuildRawStoredProcedureParameter(Command command)
		{
			// The contents are fully generated first, so the string literal's rendering is applied
			// on top of the text the quoted-identifier layer has already produced.
			string contents = GenerateStoredProcedureParameterContentsString(command);
            return new RawStoredProcedureParameter(new RawStringLiteral(Span.Invalid, contents));
		}

        private static RawStoredProcedureParameterContents BuildRawStoredProcedureParameterContents(Command command)
        {
            // The whole command is rendered to a string before wrapping, so this layer only sees
            // flat text, not the option tree.
            string contents = GenerateCommandString(command);
            return new RawStoredProcedureParameterContents(new RawQuotedIdentifier(Span.Invalid, contents));
        }

		private static RawCommand BuildRawCommand(Command command)
		{
			BackupCommand backupCommand = command as BackupCommand;
			RestoreCommand restoreCommand = command as RestoreCommand;
			bool isBackupCommand;
			// IsLogCommand is read from the base Command, so it applies to both backup and restore
			// forms.
			bool isLogCommand = command.IsLogCommand;
			RawDatabaseSelection rawDatabaseSelection = BuildRawDatabaseSelection(command.DatabaseSelection);
			RawDeviceSelection rawDeviceSelection = BuildRawDeviceSelection(command.DeviceSelection);
			IList<RawOption> rawOptions = new List<RawOption>();
			// Shared options are added first, so in the generated text they come before every
			// backup- or restore-specific option.
			AddCommandWithOptions(command, rawOptions);
			// Any command that is not a BackupCommand goes down the restore path.
			if (backupCommand != null)
			{
				isBackupCommand = true;
				AddBackupCommandWithOptions(backupCommand, rawOptions);
			}
			else
			{
				isBackupCommand = false;
				AddRestoreCommandWithOptions(restoreCommand, rawOptions);
			}
			return new RawCommand(isBackupCommand, isLogCommand, rawDatabaseSelection, rawDeviceSelection, rawOptions);
		}

        private static RawDeviceSelection BuildRawDeviceSelection(DeviceSelection deviceSelection)
        {
            IList<RawOption> rawOptions = new List<RawOption>();
            AddDeviceSelectionOptions(deviceSelection, rawOptions);
            return new RawDeviceSelection(rawOptions);
        }

	    /// <summary>
	    /// SelectAll is tested first, so it wins over any names. Otherwise the names are
	    /// comma-joined, e.g. ["A","B"] gives "A,B", and with no names the argument is empty. The
	    /// result is always wrapped as a bracketed identifier.
	    /// </summary>
	    private static RawDatabaseSelection BuildRawDatabaseSelection(DatabaseSelection databaseSelection)
		{
			bool isMultipleSelection = databaseSelection.IsMultipleSelection;
            string databasesArgument;
            if(databaseSelection.SelectAll) {
                databasesArgument = "*";
            } else if(databaseSelection.DatabaseNames != null) {
                databasesArgument = StringExtensions.Join(",", databaseSelection.DatabaseNames);
            } else {
                databasesArgument = "";
            }
		    RawIdentifier databases = new RawBracketedIdentifier(Span.Invalid, databasesArgument);
			bool exclude = databaseSelection.Exclude;
			IList<RawOption> rawOptions = new List<RawOption>();
            // File, filegroup and page options belong to the database selection node, not to the
            // command's main option list.
            AddDatabaseSelectionOptions(databaseSelection, rawOptions);
			return new RawDatabaseSelection(isMultipleSelection, databases, exclude, rawOptions);
		}

		/// <summary>
		/// Uses the invariant sortable pattern yyyy'-'MM'-'dd'T'HH':'mm':'ss, so output does not
		/// depend on the current culture and no time zone is appended.
		/// </summary>
		private static string DateTimeToString(DateTime dt)
		{
			return dt.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern, DateTimeFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// A bare keyword with no argument; the modifier, if not null, is another option attached
		/// after it.
		/// </summary>
		private static RawOption MakeKeyword(string keyword, RawOption modifier)
		{
			return new RawKeywordOption(new RawBasicIdentifier(Span.Invalid, keyword), modifier);
		}

        /// <summary>
        /// Common builder for keywords that take an argument; the Equals helpers pass usesEquals as
        /// true and the plain ones as false.
        /// </summary>
        private static RawOption MakeKeywordMaybeEqualsArgument(string keyword, bool usesEquals, RawLiteral argument, RawOption modifier)
        {
            return new RawKeywordArgumentOption(new RawBasicIdentifier(Span.Invalid, keyword), usesEquals, argument, modifier);
        }

		private static RawOption MakeKeywordArgument(string keyword, RawLiteral argument, RawOption modifier)
		{
			return MakeKeywordMaybeEqualsArgument(keyword, false, argument, modifier);
		}

		private static RawOption MakeKeywordEqualsArgument(string keyword, RawLiteral argument, RawOption modifier)
		{
            return MakeKeywordMaybeEqualsArgument(keyword, true, argument, modifier);
		}

		private static RawOption MakeKeywordDateTime(string keyword, DateTime value, RawOption modifier)
		{
			string valueString = DateTimeToString(value);
			return MakeKeywordArgument(keyword, new RawStringLiteral(Span.Invalid, valueString), modifier);
		}

		private static RawOption MakeKeywordEqualsDateTime(string keyword, DateTime value, RawOption modifier)
		{
			string valueString = DateTimeToString(value);
			return MakeKeywordEqualsArgument(keyword, new RawStringLiteral(Span.Invalid, valueString), modifier);
		}

		private static RawOption MakeKeywordString(string keyword, string value, RawOption modifier)
		{
			return MakeKeywordArgument(keyword, new RawStringLiteral(Span.Invalid, value), modifier);
		}

		private static RawOption MakeKeywordEqualsString(string keyword, string value, RawOption modifier)
		{
			return MakeKeywordEqualsArgument(keyword, new RawStringLiteral(Span.Invalid, value), modifier);
		}

		private static RawOption MakeKeywordEqualsInteger(string keyword, int value, RawOption modifier)
		{
			return MakeKeywordEqualsArgument(keyword, new RawIntegerLiteral(Span.Invalid, value), modifier);
		}

        /// <summary>
        /// A count policy becomes a suffixed integer with 'b'. A time-span policy uses whole days
        /// when the span's Hours component is zero, otherwise total hours with suffix 'h'. For
        /// example, 2 days gives 2, 36 hours has Hours 12 and gives 36 with 'h', and 48 hours has
        /// Hours 0 and gives 2. Convert.ToInt32 rounds to nearest, with halves going to the even
        /// number.
        /// </summary>
        private static RawOption MakeKeywordEqualsEraseFilesPolicy(string keyword, EraseFilesPolicy value, RawOption modifier)
        {
            EraseFilesPolicyCount count = value as EraseFilesPolicyCount;
            if (count != null)
            {
                return MakeKeywordEqualsArgument(keyword, new RawSuffixedIntegerLiteral(Span.Invalid, count.Count, 'b'), modifier);
            }
            EraseFilesPolicyTimeSpan timeSpan = value as EraseFilesPolicyTimeSpan;
            if (timeSpan != null)
            {
                RawIntegerLiteral timeSpanArgument = timeSpan.TimeSpan.Hours == 0
                                                        ? new RawIntegerLiteral(Span.Invalid, Convert.ToInt32(timeSpan.TimeSpan.TotalDays))
                                                        : new RawSuffixedIntegerLiteral(Span.Invalid, Convert.ToInt32(timeSpan.TimeSpan.TotalHours), 'h');
                return MakeKeywordEqualsArgument(keyword, timeSpanArgument, modifier);
            }
            // Any other policy subtype ends in a plain Exception.
            throw new Exception();
        }

		/// <summary>
		/// STOPAT takes a date with an equals sign. Both mark forms take the mark or LSN string,
		/// with an optional AFTER date as a modifier. Subtypes other than the three handled here
		/// throw.
		/// </summary>
		private static RawOption MakeRestorePoint(RestorePoint value)
		{
			RestorePointStopAt stopAt = value as RestorePointStopAt;
			if (stopAt != null)
			{
				return MakeKeywordEqualsDateTime("STOPAT", stopAt.DateTime, null);	
			}
			RestorePointStopMark stopAtMark = value as RestorePointStopMark;
			if (stopAtMark != null)
			{
				// AFTER is built without an equals sign, unlike STOPAT and the mark keywords.
				RawOption afterModifier = stopAtMark.DateTime.HasValue ? MakeKeywordDateTime("AFTER", stopAtMark.DateTime.Value, null) : null;
				if (stopAtMark is RestorePointStopAtMark)
				{
					return MakeKeywordEqualsString("STOPATMARK", stopAtMark.MarkOrLSN, afterModifier);
				}
				if (stopAtMark is RestorePointStopBeforeMark)
				{
					return MakeKeywordEqualsString("STOPBEFOREMARK", stopAtMark.MarkOrLSN, afterModifier);
				}
				throw new Exception();
			}
			throw new Exception();
		}

		/// <summary>
		/// Each file, filegroup and page is emitted as its own repeated option, one per entry, in
		/// that order. READ_WRITE_FILEGROUPS comes last, as a bare keyword.
		/// </summary>
		private static void AddDatabaseSelectionOptions(DatabaseSelection databaseSelection, ICollection<RawOption> rawOptions)
		{
			if (databaseSelection.DatabaseFiles != null)
			{
				foreach (string file in databaseSelection.DatabaseFiles)
					rawOptions.Add(MakeKeywordEqualsString("FILE", file, null));
			}
			if (databaseSelection.DatabaseFilegroups != null)
			{
				foreach (string filegroup in databaseSelection.DatabaseFilegroups)
					rawOptions.Add(MakeKeywordEqualsString("FILEGROUP", filegroup, null));
			}
			if (databaseSelection.DatabasePages != null)
			{
				foreach (string page in databaseSelection.DatabasePages)
					rawOptions.Add(MakeKeywordEqualsString("PAGE", page, null));
			}
			if (databaseSelection.DatabaseReadWriteFilegroups)
			{
				rawOptions.Add(MakeKeyword("READ_WRITE_FILEGROUPS", null));
			}
		}

		/// <summary>
		/// Builds a modifier chain: SOURCE = name, whose own modifier is LATEST_ALL or LATEST_FULL,
		/// or just the LATEST keyword when there is no source. The chain is attached only to the
		/// last DISK. For example, disks a and b with source X give DISK a, then DISK b followed by
		/// SOURCE X and its LATEST keyword. With Disks null or empty, no option is added.
		/// </summary>
		private static void AddDeviceSelectionOptions(DeviceSelection deviceSelection, ICollection<RawOption> rawOptions)
		{
			RawOption sourceModifier = null;
			if (deviceSelection.Latest == Latest.All)
				sourceModifier = MakeKeyword("LATEST_ALL", null);
			if (deviceSelection.Latest == Latest.Full)
				sourceModifier = MakeKeyword("LATEST_FULL", null);
			if (deviceSelection.SourceDatabase != null)
			{
                RawLiteral argument = new RawStringLiteral(Span.Invalid, deviceSelection.SourceDatabase);
                sourceModifier = MakeKeywordEqualsArgument("SOURCE", argument, sourceModifier);
			}
			if (deviceSelection.Disks != null)
			{
				for (int i = 0; i < deviceSelection.Disks.Length; i++)
				{
					string disk = deviceSelection.Disks[i];
					if (i == deviceSelection.Disks.Length - 1)
						rawOptions.Add(MakeKeywordEqualsString("DISK", disk, sourceModifier));
					else
						rawOptions.Add(MakeKeywordEqualsString("DISK", disk, null));
				}
			}
		}

		/// <summary>
		/// Options shared by backup and restore, in a fixed order. The erase keywords depend on
		/// primary, which holds when there is no delete-at-start and no file options. In that case
		/// the keywords are ERASEFILES_PRIMARY and ERASEFILES_SECONDARY; otherwise they are
		/// ERASEFILES and ERASEFILES_REMOTE.
		/// </summary>
		private static void AddCommandWithOptions(Command command, ICollection<RawOption> rawOptions)
		{
            bool primary = (command.EraseFiles == null || !command.EraseFiles.DeletePriorToStart) && (command.FileOptions == FileOptionFlags.None);
		    string erasefiles = primary ? "ERASEFILES_PRIMARY" : "ERASEFILES";
            string remote_erasefiles = primary ? "ERASEFILES_SECONDARY" : "ERASEFILES_REMOTE";
			if (command.EraseFiles != null)
			{
                // DeletePriorToStart overrides the local keyword with ERASEFILES_ATSTART. The
                // remote keyword still follows primary, which that same flag has already made
                // false.
                string keyword = command.EraseFiles.DeletePriorToStart ? "ERASEFILES_ATSTART" : erasefiles;
                rawOptions.Add(MakeKeywordEqualsEraseFilesPolicy(keyword, command.EraseFiles, null));
			}
            if (command.EraseFilesRemote != null)
            {
                var keyword = remote_erasefiles;
                rawOptions.Add(MakeKeywordEqualsEraseFilesPolicy(keyword, command.EraseFilesRemote, null));
			}
			// The flags enum is written as its integer value, so combined flags come out as one
			// number.
			if ((command.FileOptions != FileOptionFlags.None))
				rawOptions.Add(MakeKeywordEqualsInteger("FILEOPTIONS", (int) command.FileOptions, null));
			if (command.LogTos != null)
			{
				foreach (var logFile in command.LogTos)
					rawOptions.Add(MakeKeywordEqualsString("LOGTO", logFile, null));
			}
			if (command.MailToAlways != null)
				rawOptions.Add(MakeKeywordEqualsString("MAILTO", command.MailToAlways, null));
			if (command.MailToJustWarningsErrors != null)
				rawOptions.Add(MakeKeywordEqualsString("MAILTO_ONERROR", command.MailToJustWarningsErrors, null));
			if (command.MailToJustErrors != null)
				rawOptions.Add(MakeKeywordEqualsString("MAILTO_ONERRORONLY", command.MailToJustErrors, null));
			if (command.MaxTransferSize.HasValue)
				rawOptions.Add(MakeKeywordEqualsInteger("MAXTRANSFERSIZE", command.MaxTransferSize.Value, null));
			// Restore commands emit the Decrypted password and backup commands the Encrypted one.
			if (command.Password != null)
				rawOptions.Add(MakeKeywordEqualsString("PASSWORD", command is RestoreCommand ? command.Password.Decrypted : command.Password.Encrypted, null));
			// Only these two enum values emit a keyword; any other Checksum value adds nothing.
			if (command.Checksum == ChecksumOption.Checksum)
				rawOptions.Add(MakeKeyword("CHECKSUM", null));
			if (command.Checksum == ChecksumOption.NoChecksum)
				rawOptions.Add(MakeKeyword("NO_CHECKSUM", null));
			if (command.ContinueAfterError)
				rawOptions.Add(MakeKeyword("CONTINUE_AFTER_ERROR", null));
			if (command.ThreadPriority.HasValue)
				rawOptions.Add(MakeKeywordEqualsInteger("THREADPRIORITY", command.ThreadPriority.Value, null));
			if (command.SingleResultSet)
				rawOptions.Add(MakeKeyword("SINGLERESULTSET", null));
			// Recovery and NoRecovery are matched by reference against their shared instances.
			// Every other value is cast to Standby, and a different subtype would raise
			// InvalidCastException.
			if (command.RecoveryMode != null)
			{
				if (ReferenceEquals(command.RecoveryMode, RecoveryMode.Recovery))
					rawOptions.Add(MakeKeyword("RECOVERY", null));
				else if (ReferenceEquals(command.RecoveryMode, RecoveryMode.NoRecovery))
					rawOptions.Add(MakeKeyword("NORECOVERY", null));
				else
				{
					var standbyMode = (RecoveryMode.Standby)command.RecoveryMode;
                    rawOptions.Add(MakeKeywordEqualsString("STANDBY", standbyMode.UndoFileName, null));
				}
			}
			if (command.DisconnectExisting)
				rawOptions.Add(MakeKeyword("DISCONNECT_EXISTING", null));
			// The int cast truncates to whole seconds, e.g. 1.9 seconds gives 1.
			if (command.DiskRetryInterval.HasValue)
				rawOptions.Add(MakeKeywordEqualsInteger("DISKRETRYINTERVAL", (int) command.DiskRetryInterval.Value.TotalSeconds, null));
			if (command.DiskRetryCount.HasValue)
				rawOptions.Add(MakeKeywordEqualsInteger("DISKRETRYCOUNT", command.DiskRetryCount.Value, null));
		}

        private static void AddBackupCommandWithOptions(BackupCommand backupCommand, ICollection<RawOption> rawOptions)
        {
            // COMPRESSION is emitted only when it differs from the value on BackupCommand.Default.
            // It is also suppressed when SqlCompression is set, which adds SQLCOMPRESSION further
            // down instead.
            if (backupCommand.Compression != BackupCommand.Default.Compression && !backupCommand.SqlCompression)
                rawOptions.Add(MakeKeywordEqualsInteger("COMPRESSION", backupCommand.Compression, null));
            if (backupCommand.CopyTos != null)
            {
                foreach (var copyTo in backupCommand.CopyTos)
                    rawOptions.Add(MakeKeywordEqualsString("COPYTO", copyTo, null));
            }
            if (backupCommand.FileCount.HasValue)
                rawOptions.Add(MakeKeywordEqualsInteger("FILECOUNT", backupCommand.FileCount.Value, null));
            if (backupCommand.Init)
                rawOptions.Add(MakeKeyword("INIT", null));
            if (backupCommand.KeySize.HasValue)
                rawOptions.Add(MakeKeywordEqualsInteger("KEYSIZE", (int)backupCommand.KeySize.Value, null));
            if (backupCommand.MaxDataBlock.HasValue)
                rawOptions.Add(MakeKeywordEqualsInteger("MAXDATABLOCK", backupCommand.MaxDataBlock.Value, null));
            if (backupCommand.ThreadCount.HasValue)
                rawOptions.Add(MakeKeywordEqualsInteger("THREADCOUNT", backupCommand.ThreadCount.Value, null));
            if (backupCommand.Verify)
                rawOptions.Add(MakeKeyword("VERIFY", null));
            if (backupCommand.MirrorFiles != null)
            {
                foreach (var mirrorFile in backupCommand.MirrorFiles)
                    rawOptions.Add(MakeKeywordEqualsString("MIRRORFILE", mirrorFile, null));
            }
            // NO_TRUNCATE is considered only for log backups and DIFFERENTIAL only for non-log
            // backups; each flag is ignored for the other kind.
            if (backupCommand.IsLogCommand)
            {
                if (backupCommand.NoTruncate)
                    rawOptions.Add(MakeKeyword("NO_TRUNCATE", null));
            }
            else
            {
                if (backupCommand.Differential)
                    rawOptions.Add(MakeKeyword("DIFFERENTIAL", null));
            }
            if (backupCommand.CheckPreferedAgReplica)
                rawOptions.Add(MakeKeyword("CHECK_PREFERRED_AG_REPLICA", null));
            if (backupCommand.SecondaryReplicaCopyOnly)
                rawOptions.Add(MakeKeyword("SECONDARY_REPLICA_COPY_ONLY", null));
            if (backupCommand.CopyOnly)
                rawOptions.Add(MakeKeyword("COPY_ONLY", null));
            if (backupCommand.Name != null)
                rawOptions.Add(MakeKeywordEqualsString("NAME", backupCommand.Name, null));
            if (backupCommand.Description != null)
                rawOptions.Add(MakeKeywordEqualsString("DESCRIPTION", backupCommand.Description, null));
			// NoWrite and NoCompressWrite add their own keyword and then jump to the Write case,
			// so all three modes get the remaining options. Any other value throws. The position
			// of default does not change which case matches.
			switch (backupCommand.WriteMode)
			{
				case WriteMode.NoWrite:
					rawOptions.Add(MakeKeyword("NOWRITE", null));
					goto case WriteMode.Write;
				case WriteMode.NoCompressWrite:
					rawOptions.Add(MakeKeyword("NOCOMPRESSWRITE", null));
					goto case WriteMode.Write;
				default:
					throw new Exception();
				case WriteMode.Write:
					if (backupCommand.UseSimpleCopy)
						rawOptions.Add(MakeKeyword("USESIMPLECOPY", null));
					if (backupCommand.CopyToHosted)
						rawOptions.Add(MakeKeyword("COPYTO_HOSTED", null));
					if (backupCommand.CopyToHostedAzure)
						rawOptions.Add(MakeKeyword("HOSTED_AZURE", null));
					if (!String.IsNullOrEmpty(backupCommand.CopyToHostedFolder))
						rawOptions.Add(MakeKeywordEqualsString("HOSTED_FOLDER", backupCommand.CopyToHostedFolder, null));
					if (!String.IsNullOrEmpty(backupCommand.CopyToHostedTags))
						rawOptions.Add(MakeKeywordEqualsString("HOSTED_TAGS", backupCommand.CopyToHostedTags, null));
					if (backupCommand.FullIfRequired)
						rawOptions.Add(MakeKeyword("FULLIFREQUIRED", null));
					if (backupCommand.SqlCompression)
						rawOptions.Add(MakeKeyword("SQLCOMPRESSION", null));
					return;
			}
        }

		/// <summary>
		/// Restore-specific options, appended after the shared ones.
		/// </summary>
		private static void AddRestoreCommandWithOptions(RestoreCommand restoreCommand, ICollection<RawOption> rawOptions)
		{
			if (restoreCommand.Partial)
				rawOptions.Add(MakeKeyword("PARTIAL", null));
			if (restoreCommand.Moves != null)
			{
				foreach (var move in restoreCommand.Moves)
				{
					// TO is attached as a modifier without an equals sign. A keyword move emits
					// From as a bare keyword; otherwise From is emitted as a string literal.
					RawOption toModifier = MakeKeywordString("TO", move.To, null);
                    if(move.IsKeywordMove) {
                        rawOptions.Add(MakeKeyword("MOVE", MakeKeyword(move.From, toModifier)));
                    } else {
					    rawOptions.Add(MakeKeywordString("MOVE", move.From, toModifier));
                    }
				}
			}
			// MOVETO is independent of the Moves list; both can appear together.
			if (restoreCommand.MoveTo != null)
				rawOptions.Add(MakeKeywordEqualsString("MOVETO", restoreCommand.MoveTo, null));
			if (restoreCommand.Replace)
				rawOptions.Add(MakeKeyword("REPLACE", null));
			// A restore point is emitted only for log restores; it is ignored on other restores
			// even when set.
			if (restoreCommand.IsLogCommand && restoreCommand.RestorePoint != null)
				rawOptions.Add(MakeRestorePoint(restoreCommand.RestorePoint));
			if (restoreCommand.RestrictedUser)
				rawOptions.Add(MakeKeyword("RESTRICTED_USER", null));
			if (restoreCommand.KeepReplication)
				rawOptions.Add(MakeKeyword("KEEP_REPLICATION", null));
			if (restoreCommand.OrphanCheck)
				rawOptions.Add(MakeKeyword("ORPHAN_CHECK", null));
			// PHYSICAL_ONLY emits a bare CHECKDB. Any other sub-option emits CHECKDB = the enum
			// member's name as a string literal. A DBCCCheckOption other than DBCCCheckDB adds
			// nothing.
			if (restoreCommand.DBCCCheckOption == DBCCCheckOption.DBCCCheckDB)
			{
                if(restoreCommand.DBCCCheckSubOptions == DBCCCheckSubOptions.PHYSICAL_ONLY) {
				    rawOptions.Add(MakeKeyword("CHECKDB", null));
                } else {
                    RawLiteral argument = new RawStringLiteral(Span.Invalid, restoreCommand.DBCCCheckSubOptions.ToString());
                    rawOptions.Add(MakeKeywordEqualsArgument("CHECKDB", argument, null));
                }
			}
            // OnSuccess and Always each map to one drop keyword; any other DropOption adds
            // nothing.
            if(restoreCommand.DropOption == DropOption.OnSuccess) {
                rawOptions.Add(MakeKeyword("DROPDBIFSUCCESSFUL", null));
            }
            if(restoreCommand.DropOption == DropOption.Always)
			{
                rawOptions.Add(MakeKeyword("DROPDB", null));
            }
		}
	}
}
