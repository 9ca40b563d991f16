/*
 * Turns the text of a backup or restore command into a BackupCommand or RestoreCommand, together
 * with a list of ParseError values describing anything wrong with it. The public entry points peel
 * off wrapping layers: a whole stored procedure parameter, then its contents, then the bare
 * command. Each layer is run through the generated ANTLR lexer and parser. The resulting
 * RawCommand goes to BuildCommand, which fills a typed builder in a fixed order: database
 * selection, device selection, common WITH options, then backup- or restore-specific WITH options.
 * Errors are collected by consing onto an FList passed by ref. The Match helpers throw
 * ParseException, and this is caught per option, so one bad option does not stop the others from
 * being read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Auto;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Functional;
using TimeSpan = System.TimeSpan;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL
{
	internal static class CommandParser
	{

		#region External API

		/// <summary>
		/// Convenience overload for callers that do not need the extracted command text; it
		/// forwards to the full overload and discards commandString.
		/// </summary>
		public static Command ParseStoredProcedureParameterString(string parameterString, Version versionOfSqlBackupServerComponents, out FList<ParseError> parseErrors)
		{
			string commandString;
			return ParseStoredProcedureParameterString(parameterString, versionOfSqlBackupServerComponents, out commandString, out parseErrors);
		}

		/// <summary>
		/// Parses the outer stored procedure parameter, takes the string value it carries, and
		/// re-parses that value as parameter contents. A syntax error at this outer layer yields a
		/// null command, a null commandString and exactly one ParseErrorSyntax with Span.Invalid.
		/// </summary>
		public static Command ParseStoredProcedureParameterString(string parameterString, Version versionOfSqlBackupServerComponents, out string commandString, out FList<ParseError> parseErrors)
		{
			Auto.CommandParser parser = new Auto.CommandParser(
				new Antlr.Runtime.CommonTokenStream(
				new CommandLexer(new Antlr.Runtime.ANTLRStringStream(parameterString))));

			// This empty list is only seen by the caller on the exception path; on success the
			// nested call reassigns parseErrors from scratch.
			parseErrors = FList<ParseError>.Empty;
			Auto.CommandParser.stored_procedure_parameter_return returnValue;

			try
			{
				returnValue = parser.stored_procedure_parameter();
			}
			catch (Antlr.Runtime.RecognitionException e)
			{
				commandString = null;
				parseErrors = parseErrors.Cons(new ParseErrorSyntax(Span.Invalid, e));
				return null;
			}

			// The grammar's parameter value is fed back in as a new string, so the contents layer
			// is lexed independently of the outer one.
			return ParseStoredProcedureParameterContentsString(returnValue.value.Parameter.Value, versionOfSqlBackupServerComponents, out commandString, out parseErrors);
		}

		/// <summary>
		/// Convenience overload that discards the extracted command text.
		/// </summary>
		public static Command ParseStoredProcedureParameterContentsString(string parameterContentsString, Version versionOfSqlBackupServerComponents, out FList<ParseError> parseErrors)
		{
			string commandString;
			return ParseStoredProcedureParameterContentsString(parameterContentsString, versionOfSqlBackupServerComponents, out commandString, out parseErrors);
		}

		/// <summary>
		/// Parses the contents of a stored procedure parameter, extracts the command argument as
		/// text, and parses that text as a command. On a syntax error in the contents, it returns
		/// null with commandString set to null.
		/// </summary>
		public static Command ParseStoredProcedureParameterContentsString(string parameterContentsString, Version versionOfSqlBackupServerComponents, out string commandString, out FList<ParseError> parseErrors)
		{
			Auto.CommandParser parser = new Auto.CommandParser(
				new Antlr.Runtime.CommonTokenStream(
				new CommandLexer(new Antlr.Runtime.ANTLRStringStream(parameterContentsString))));

			parseErrors = FList<ParseError>.Empty;
			Auto.CommandParser.stored_procedure_parameter_contents_return returnValue;

			try
			{
				returnValue = parser.stored_procedure_parameter_contents();
			}
			catch (Antlr.Runtime.RecognitionException e)
			{
				commandString = null;
				parseErrors = parseErrors.Cons(new ParseErrorSyntax(Span.Invalid, e));
				return null;
			}

			RawStoredProcedureParameterContents stored_procedure_parameter_contents = returnValue.value;
			// commandString is assigned before the command itself is parsed, so the caller
			// receives the text even when ParseCommandString later reports syntax or build errors.
			commandString = stored_procedure_parameter_contents.Argument.Value;

			return ParseCommandString(commandString, versionOfSqlBackupServerComponents, out parseErrors);
		}

		/// <summary>
		/// Innermost entry point. It lexes and parses the bare command text, then hands the raw
		/// tree to BuildCommand. A RecognitionException becomes a single syntax error, and the
		/// method returns null without building anything.
		/// </summary>
		public static Command ParseCommandString(string commandString, Version versionOfSqlBackupServerComponents, out FList<ParseError> parseErrors)
		{
			Auto.CommandParser parser = new Auto.CommandParser(
				new Antlr.Runtime.CommonTokenStream(
					new CommandLexer(new Antlr.Runtime.ANTLRStringStream(commandString))));

			parseErrors = FList<ParseError>.Empty;
			Auto.CommandParser.command_return returnValue;

			try
			{
				returnValue = parser.command();
			}
			catch (Antlr.Runtime.RecognitionException e)
			{
				parseErrors = parseErrors.Cons(new ParseErrorSyntax(Span.Invalid, e));
				return null;
			}

			// parseErrors is passed by ref, so BuildCommand appends to the list created above
			// instead of replacing it.
			return BuildCommand(returnValue.value, ref parseErrors, versionOfSqlBackupServerComponents);
		}

		#endregion

		#region Building

		/// <summary>
		/// Builds the final command from the raw parse tree. It creates either a backup or a
		/// restore builder, starting from that command type's defaults, and runs every selection
		/// and option handler against it. It then asks the builder for a last round of validation.
		/// Every problem, whether syntactic, semantic or builder-reported, is added to parseErrors;
		/// a command object is still returned when errors exist.
		/// </summary>
		private static Command BuildCommand(RawCommand rawCommand, ref FList<ParseError> parseErrors, Version versionOfSqlBackupServerComponents)
		{
			CommandBuilder commandBuilder;

			// Exactly one of these two typed builders is non-null, chosen by IsBackup.
			// commandBuilder aliases whichever one it is, so the shared handlers can work on the
			// common base type.
			BackupCommandBuilder backupCommandBuilder;
			RestoreCommandBuilder restoreCommandBuilder;
			if (rawCommand.IsBackup)
			{
				commandBuilder = backupCommandBuilder = new BackupCommandBuilder(BackupCommand.Default);
				restoreCommandBuilder = null;
			}
			else
			{
				commandBuilder = restoreCommandBuilder = new RestoreCommandBuilder(RestoreCommand.Default);
				backupCommandBuilder = null;
			}

			commandBuilder.IsLogCommand = rawCommand.IsLog;

			// Database selection runs before device selection and before WITH options. Per-option
			// builder checks therefore see the database settings already in place.
			BuildDatabaseSelection(commandBuilder, rawCommand.RawDatabaseSelection, ref parseErrors);
			BuildDeviceSelection(commandBuilder, rawCommand.RawDeviceSelection, ref parseErrors);

			if (rawCommand.WithOptions != null)
			{
				// First pass handles options common to both command types. What it does not
				// recognise is returned and offered to the type-specific pass.
				FList<RawOption> unhandledCommandWithOptions = HandleCommandWithOptions(commandBuilder, rawCommand.WithOptions, ref parseErrors, versionOfSqlBackupServerComponents);
				// The ternary picks the handler that matches the non-null builder. An option valid
				// only for the other command type, such as a restore-only keyword on a backup,
				// passes through both passes and ends up reported as unknown.
				unhandledCommandWithOptions = rawCommand.IsBackup
					? HandleBackupCommandWithOptions(backupCommandBuilder, unhandledCommandWithOptions, ref parseErrors)
					: HandleRestoreCommandWithOptions(restoreCommandBuilder, unhandledCommandWithOptions, ref parseErrors);

				// Anything left unhandled must be unknown
				foreach (var rawOption in unhandledCommandWithOptions)
					parseErrors = parseErrors.Cons(new ParseErrorUnknownOption(rawOption));
			}

			// Final whole-command validation, called with true, unlike the per-option checks that
			// pass false. The resulting errors use Span.Invalid because they are not tied to one
			// option.
			foreach (var error in commandBuilder.ReportAndFixErrors(true))
				parseErrors = parseErrors.Cons(new ParseErrorBuilderError(Span.Invalid, error));

			if (!rawCommand.IsBackup)
				return new RestoreCommand(restoreCommandBuilder);
			return new BackupCommand(backupCommandBuilder);
		}

		/// <summary>
		/// Only the options attached to the device selection are processed here. When Options is
		/// null, nothing is added and no error is raised.
		/// </summary>
		private static void BuildDeviceSelection(CommandBuilder commandBuilder, RawDeviceSelection rawDeviceSelection, ref FList<ParseError> parseErrors)
		{
			if (rawDeviceSelection.Options != null)
			{
				// Unlike the database handler, the device handler also looks at modifiers, because
				// DISK paths carry modifier chains.
				FList<RawOption> unhandledDeviceSelectionOptions = HandleDeviceSelectionOptions(commandBuilder, rawDeviceSelection.Options, ref parseErrors);

				// Anything left unhandled must be unknown
				foreach (var rawOption in unhandledDeviceSelectionOptions)
					parseErrors = parseErrors.Cons(new ParseErrorUnknownOption(rawOption));
			}
		}

		/// <summary>
		/// Copies the database list and exclusion flag into the builder. It chooses between three
		/// cases: a wildcard that selects all databases, a comma-separated list, or a single name.
		/// It then processes any options attached to the selection.
		/// </summary>
		private static void BuildDatabaseSelection(CommandBuilder commandBuilder, RawDatabaseSelection rawDatabaseSelection, ref FList<ParseError> parseErrors)
		{
			DatabaseSelectionBuilder databaseSelectionBuilder = commandBuilder.DatabaseSelectionBuilder;

			databaseSelectionBuilder.Exclude = rawDatabaseSelection.Exclude;

			string databaseList = rawDatabaseSelection.EncodedDatabaseNames.Value;
			// A "*" counts as a wildcard only in a multiple selection; surrounding spaces are
			// ignored for this test. In a single selection, "*" falls through and is stored
			// literally as a database name.
			if (databaseList.Trim() == "*" && rawDatabaseSelection.IsMultipleSelection)
			{
				// Wildcard, set
				databaseSelectionBuilder.DatabaseNames = null;
				databaseSelectionBuilder.SelectAll = true;
			}
			else
			{
				// For explicit names, the list starts empty and is never null, in contrast to the
				// wildcard case.
				databaseSelectionBuilder.DatabaseNames = FList<string>.Empty;
				if (rawDatabaseSelection.IsMultipleSelection)
				{
					// List
					foreach (string databaseName in databaseList.Split(','))
						databaseSelectionBuilder.DatabaseNames = databaseSelectionBuilder.DatabaseNames.Cons(databaseName.Trim());
				}
				else
				{
					// Singular
					databaseSelectionBuilder.DatabaseNames = databaseSelectionBuilder.DatabaseNames.Cons(databaseList);
				}
				databaseSelectionBuilder.SelectAll = false;
			}

			if (rawDatabaseSelection.Options != null)
			{
				FList<RawOption> unhandledDatabaseSelectionOptions = HandleDatabaseSelectionOptions(commandBuilder, rawDatabaseSelection.Options, ref parseErrors);

				// Anything left unhandled must be unknown
				foreach (var rawOption in unhandledDatabaseSelectionOptions)
					parseErrors = parseErrors.Cons(new ParseErrorUnknownOption(rawOption));
			}
		}

		/// <summary>
		/// Non-throwing probe used to choose between alternative syntaxes. It returns false when
		/// there is no modifier, and compares keywords case-insensitively under the invariant
		/// culture.
		/// </summary>
		private static bool TryMatchModifier(RawOption rawOption, string modifierKeyword)
		{
			return rawOption.Modifier != null && StringComparer.InvariantCultureIgnoreCase.Equals(rawOption.Modifier.Keyword.Value, modifierKeyword);
		}

		/// <summary>
		/// Requires a specific modifier keyword. A missing modifier is reported as an incorrect
		/// signature on the option itself; a different modifier is reported as unknown, pointing at
		/// the modifier.
		/// </summary>
		private static void MatchModifier(RawOption rawOption, string modifierKeyword)
		{
			if (rawOption.Modifier == null)
				throw new ParseException(new ParseErrorOptionUsedWithIncorrectSignature(rawOption));

			if (!StringComparer.InvariantCultureIgnoreCase.Equals(rawOption.Modifier.Keyword.Value, modifierKeyword))
				throw new ParseException(new ParseErrorUnknownOption(rawOption.Modifier));
		}

		/// <summary>
		/// Rejects any modifier, and reports it as an unknown option at the modifier's own
		/// position.
		/// </summary>
		private static void MatchNoModifier(RawOption rawOption)
		{
			if (rawOption.Modifier != null)
				throw new ParseException(new ParseErrorUnknownOption(rawOption.Modifier));
		}

		/// <summary>
		/// Accepts only the bare-keyword form with no argument; a keyword written with an argument
		/// is an incorrect signature.
		/// </summary>
		private static void MatchKeyword(RawOption rawOption, bool allowModifier)
		{
			if (!allowModifier)
				MatchNoModifier(rawOption);

			if (!(rawOption is RawKeywordOption))
				throw new ParseException(new ParseErrorOptionUsedWithIncorrectSignature(rawOption));
		}

		/// <summary>
		/// Shared validator for keyword-with-argument options. Checks run in order: the modifier if
		/// it is disallowed, then the form (the option must carry an argument, and its use of "="
		/// must equal expectEquals), then the literal's type. The first failure throws
		/// ParseException. friendlyExpectedTypeName appears only in the type-mismatch error.
		/// </summary>
		private static LiteralT MatchKeywordMaybeEqualsArgument<LiteralT>(RawOption rawOption, bool expectEquals, bool allowModifier, string friendlyExpectedTypeName) where LiteralT : RawLiteral
		{
			if (!allowModifier)
				MatchNoModifier(rawOption);

			RawKeywordArgumentOption rawKeywordArgumentOption = rawOption as RawKeywordArgumentOption;
			if (rawKeywordArgumentOption == null || rawKeywordArgumentOption.UsesEquals != expectEquals)
				throw new ParseException(new ParseErrorOptionUsedWithIncorrectSignature(rawOption));

			// The as-cast turns a literal of the wrong kind into null. An integer where a string
			// is expected is therefore reported as a bad argument type rather than an invalid
			// cast.
			LiteralT result = rawKeywordArgumentOption.Argument as LiteralT;
			if (result == null)
				throw new ParseException(new ParseErrorBadArgumentType(rawKeywordArgumentOption, friendlyExpectedTypeName));

			return result;
		}

		private static LiteralT MatchKeywordArgument<LiteralT>(RawOption rawOption, bool allowModifier, string friendlyExpectedTypeName) where LiteralT : RawLiteral
		{
			return MatchKeywordMaybeEqualsArgument<LiteralT>(rawOption, false, allowModifier, friendlyExpectedTypeName);
		}

		private static LiteralT MatchKeywordEqualsArgument<LiteralT>(RawOption rawOption, bool allowModifier, string friendlyExpectedTypeName) where LiteralT : RawLiteral
		{
			return MatchKeywordMaybeEqualsArgument<LiteralT>(rawOption, true, allowModifier, friendlyExpectedTypeName);
		}

		/// <summary>
		/// Reads a string argument and parses it as a date and time using invariant culture, so the
		/// accepted format does not depend on the server's locale.
		/// </summary>
		private static DateTime MatchKeywordMaybeEqualsDateTime(RawOption rawOption, bool expectEquals, bool allowModifier)
		{
			var rawString = MatchKeywordMaybeEqualsArgument<RawStringLiteral>(rawOption, expectEquals, allowModifier, RawStringLiteral.StaticFriendlyTypeName);

			try { return DateTime.Parse(rawString.Value, DateTimeFormatInfo.InvariantInfo); }
			catch (FormatException) { throw new ParseException(new ParseErrorBadArgumentFormat((RawKeywordArgumentOption)rawOption)); }
		}

		private static DateTime MatchKeywordDateTime(RawOption rawOption, bool allowModifier)
		{
			return MatchKeywordMaybeEqualsDateTime(rawOption, false, allowModifier);
		}

		private static DateTime MatchKeywordEqualsDateTime(RawOption rawOption, bool allowModifier)
		{
			return MatchKeywordMaybeEqualsDateTime(rawOption, true, allowModifier);
		}

		private static string MatchKeywordString(RawOption rawOption, bool allowModifier)
		{
			return MatchKeywordArgument<RawStringLiteral>(rawOption, allowModifier, RawStringLiteral.StaticFriendlyTypeName).Value;
		}

		private static string MatchKeywordEqualsString(RawOption rawOption, bool allowModifier)
		{
			return MatchKeywordEqualsArgument<RawStringLiteral>(rawOption, allowModifier, RawStringLiteral.StaticFriendlyTypeName).Value;
		}

		private static int MatchKeywordEqualsInteger(RawOption rawOption, bool allowModifier)
		{
			return MatchKeywordEqualsArgument<RawIntegerLiteral>(rawOption, allowModifier, RawIntegerLiteral.StaticFriendlyTypeName).Value;
		}

		/// <summary>
		/// Converts an integer argument into an erase-files policy. Examples: 5b keeps the 5
		/// newest-counted files (EraseFilesPolicyCount 5); 12h gives a 12-hour time span; a plain 7
		/// gives 7 days. The suffix is compared in lower case, so B and H also work.
		/// deletePriorToStart is passed through unchanged to either policy.
		/// </summary>
		private static EraseFilesPolicy MatchKeywordEqualsEraseFilesPolicy(bool deletePriorToStart, RawOption rawOption, bool allowModifier)
		{
			var rawValue = MatchKeywordEqualsArgument<RawIntegerLiteral>(rawOption, allowModifier, RawIntegerLiteral.StaticFriendlyTypeName);

			// Three possible forms:
			// <digit>b (suffixed) = files to keep: a count
			// <digit>h (suffixed) = all files... up to <digit>h hours old: a timespan
			// <digit> (not suffixed) = all files .. up to <digit> days old: a timespan

			var suffixedRawValue = rawValue as RawSuffixedIntegerLiteral;

			// Suffixed literals are matched as RawIntegerLiteral first, then detected by this
			// downcast, so the plain-integer path only sees unsuffixed values.
			if (suffixedRawValue != null)
			{
				// suffixed
				switch (char.ToLowerInvariant(suffixedRawValue.Suffix))
				{
					case 'b': return new EraseFilesPolicyCount(suffixedRawValue.Value, deletePriorToStart);
					case 'h': return new EraseFilesPolicyTimeSpan(TimeSpan.FromHours(suffixedRawValue.Value), deletePriorToStart);
				}

				// Any suffix other than b or h reaches here and is reported as a bad argument
				// format.
				throw new ParseException(new ParseErrorBadArgumentFormat((RawKeywordArgumentOption)rawOption));
			}

			// not suffixed
			return new EraseFilesPolicyTimeSpan(TimeSpan.FromDays(rawValue.Value), deletePriorToStart);
		}

		/// <summary>
		/// Reads the CHECKDB option. The bare keyword means no sub-options. A string argument is
		/// parsed into DBCCCheckSubOptions, and any other argument type is an error. Modifiers are
		/// rejected before anything else.
		/// </summary>
		private static DBCCCheckSubOptions MatchKeywordMaybeEqualsDbccOptions(RawOption rawOption)
		{
			// 3 cases
			// * keyword - none
			// * keyword(argument-string) - sub-options
			// * keyword(argument-not-string) - error
			// We don't permit modifiers here

			MatchNoModifier(rawOption);

			if (rawOption is RawKeywordOption)
				return DBCCCheckSubOptions.None;

			if (!(rawOption is RawKeywordArgumentOption))
				throw new ParseException(new ParseErrorOptionUsedWithIncorrectSignature(rawOption));

			RawKeywordArgumentOption rawKeywordArgumentOption = (RawKeywordArgumentOption)rawOption;
			RawStringLiteral rawString = rawKeywordArgumentOption.Argument as RawStringLiteral;
			if (rawString == null)
				throw new ParseException(new ParseErrorBadArgumentType(rawKeywordArgumentOption, RawStringLiteral.StaticFriendlyTypeName));

			DBCCCheckSubOptions dbccCheckSubOptions = DBCCCheckSubOptions.None;

			string rawEnum = rawString.Value.Trim();
			// An empty or whitespace-only string is treated like the bare keyword and yields
			// DBCCCheckSubOptions.None.
			if (rawEnum.Length > 0)
			{
				try
				{
					// Enum.Parse is case-insensitive here. It also accepts comma-separated names
					// and numeric strings, so those forms are valid input as well. Any exception
					// it throws is reported uniformly as a bad argument format.
					dbccCheckSubOptions = (DBCCCheckSubOptions)Enum.Parse(typeof(DBCCCheckSubOptions), rawString.Value, true);
				}
				catch (Exception)
				{
					throw new ParseException(new ParseErrorBadArgumentFormat(rawKeywordArgumentOption));
				}
			}

			return dbccCheckSubOptions;
		}

		/// <summary>
		/// One ban map is shared across the whole option list, so a conflict is found however far
		/// apart the two options appear. Conflicts are only reported: both options still reach the
		/// handlers afterwards, and for single-valued settings the later one overwrites the
		/// earlier.
		/// </summary>
		private static void CheckForConflicts(IEnumerable<RawOption> rawOptions, bool checkModifiers, KeywordGroupLookup keywordGroupLookup, ref FList<ParseError> parseErrors)
		{
			IDictionary<string, RawOption> mapBannedKeywordToOriginalRawOption = new Dictionary<string, RawOption>();

			foreach (var rawOption in rawOptions)
				CheckForConflicts(rawOption, checkModifiers, keywordGroupLookup, ref parseErrors, mapBannedKeywordToOriginalRawOption);
		}

		/// <summary>
		/// Checks one option against the bans recorded so far. If its keyword is banned, a conflict
		/// naming both options is recorded. Otherwise, if the keyword belongs to a single-use
		/// group, every keyword in that group is banned, including itself. Example: with A and B in
		/// one single-use group, "A, B" or "A, A" produces a conflict on the second option that
		/// points back at the first.
		/// </summary>
		private static void CheckForConflicts(RawOption rawOption, bool checkModifiers, KeywordGroupLookup keywordGroupLookup, ref FList<ParseError> parseErrors, IDictionary<string, RawOption> mapBannedKeywordToOriginalRawOption)
		{
			RawOption originalRawOption;
			if (mapBannedKeywordToOriginalRawOption.TryGetValue(rawOption.Keyword.Value, out originalRawOption))
			{
				parseErrors = parseErrors.Cons(new ParseErrorOptionConflict(originalRawOption, rawOption));
			}
			else
			{
				KeywordGroup keywordGroup;
				if (keywordGroupLookup.MapKeywordToKeywordGroup.TryGetValue(rawOption.Keyword.Value, out keywordGroup) && keywordGroup.SingleUseOnly)
					foreach (string keyword in keywordGroup.Keywords)
						mapBannedKeywordToOriginalRawOption.Add(keyword, rawOption);
			}

			// When modifiers are checked, each modifier in the chain is tested against the same
			// map, so a modifier can conflict with a top-level option or with another modifier.
			if (checkModifiers && rawOption.Modifier != null)
				CheckForConflicts(rawOption.Modifier, true, keywordGroupLookup, ref parseErrors, mapBannedKeywordToOriginalRawOption);
		}

		/// <summary>
		/// Applies options attached to the database selection, and returns those it does not
		/// recognise. FILE, FILEGROUP and PAGE may repeat and accumulate into lists.
		/// READ_WRITE_FILEGROUPS is a bare flag.
		/// </summary>
		private static FList<RawOption> HandleDatabaseSelectionOptions(CommandBuilder builder, IEnumerable<RawOption> rawOptions, ref FList<ParseError> parseErrors)
		{
			CheckForConflicts(rawOptions, false, DatabaseSelectionKeywords.KeywordGroupLookup, ref parseErrors);

			FList<RawOption> unhandledDatabaseSelectionOptions = FList<RawOption>.Empty;
			foreach (var rawOption in rawOptions)
			{
				try
				{
					// Keywords are upper-cased with the invariant culture, so option names are
					// matched case-insensitively.
					switch (rawOption.Keyword.Value.ToUpperInvariant())
					{
						case "FILE":
							{
								// The list stays null until the first FILE option appears, which
								// lets "no files given" be told apart from an empty list.
								if (builder.DatabaseSelectionBuilder.DatabaseFiles == null)
									builder.DatabaseSelectionBuilder.DatabaseFiles = FList<string>.Empty;
								builder.DatabaseSelectionBuilder.DatabaseFiles = builder.DatabaseSelectionBuilder.DatabaseFiles.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "FILEGROUP":
							{
								if (builder.DatabaseSelectionBuilder.DatabaseFilegroups == null)
									builder.DatabaseSelectionBuilder.DatabaseFilegroups = FList<string>.Empty;
								builder.DatabaseSelectionBuilder.DatabaseFilegroups = builder.DatabaseSelectionBuilder.DatabaseFilegroups.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "PAGE":
							{
								if (builder.DatabaseSelectionBuilder.DatabasePages == null)
									builder.DatabaseSelectionBuilder.DatabasePages = FList<string>.Empty;
								builder.DatabaseSelectionBuilder.DatabasePages = builder.DatabaseSelectionBuilder.DatabasePages.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "READ_WRITE_FILEGROUPS":
							{
								MatchKeyword(rawOption, false);
								builder.DatabaseSelectionBuilder.DatabaseReadWriteFilegroups = true;
								break;
							}
						default:
							{
								unhandledDatabaseSelectionOptions = unhandledDatabaseSelectionOptions.Cons(rawOption);
								break;
							}
					}

					// The builder is checked after every option, with false. Any error it reports
					// is attached to that option's span, so the message points at the option that
					// caused it. If the option threw ParseException, this check is skipped for it.
					foreach (var error in builder.ReportAndFixErrors(false))
						parseErrors = parseErrors.Cons(new ParseErrorBuilderError(rawOption.Span, error));
				}
				catch (ParseException e)
				{
					// Catching inside the loop records the error and moves on to the next option.
					// Builder changes made before the throw are kept.
					parseErrors = parseErrors.Cons(e.ParseError);
				}
			}

			return unhandledDatabaseSelectionOptions;
		}

		/// <summary>
		/// Applies options attached to the device selection; at present only DISK is recognised.
		/// Modifiers take part in conflict checking here, because each DISK can carry its own
		/// modifier chain.
		/// </summary>
		private static FList<RawOption> HandleDeviceSelectionOptions(CommandBuilder builder, IEnumerable<RawOption> rawOptions, ref FList<ParseError> parseErrors)
		{
			CheckForConflicts(rawOptions, true, DeviceSelectionKeywords.KeywordGroupLookup, ref parseErrors);

			FList<RawOption> unhandledDeviceSelectionOptions = FList<RawOption>.Empty;
			foreach (var rawOption in rawOptions)
			{
				try
				{
					switch (rawOption.Keyword.Value.ToUpperInvariant())
					{
						case "DISK":
							{
								if (builder.DeviceSelectionBuilder.Disks == null)
									builder.DeviceSelectionBuilder.Disks = FList<string>.Empty;
								// The path is matched with modifiers allowed, because the modifier
								// chain is interpreted separately just below.
								string path = MatchKeywordEqualsString(rawOption, true);
								// The modifiers are handled before the path is stored. If a SOURCE
								// modifier throws ParseException, the catch below receives it and
								// this disk is not added.
								HandleDiskKeywordModifier(builder, rawOption.Modifier, ref parseErrors);
								builder.DeviceSelectionBuilder.Disks = builder.DeviceSelectionBuilder.Disks.Cons(path);
								break;
							}
						default:
							{
								unhandledDeviceSelectionOptions = unhandledDeviceSelectionOptions.Cons(rawOption);
								break;
							}
					}

					foreach (var error in builder.ReportAndFixErrors(false))
						parseErrors = parseErrors.Cons(new ParseErrorBuilderError(rawOption.Span, error));
				}
				catch (ParseException e)
				{
					parseErrors = parseErrors.Cons(e.ParseError);
				}
			}

			return unhandledDeviceSelectionOptions;
		}

		/// <summary>
		/// Walks a DISK modifier chain recursively, one modifier per call, until the chain ends
		/// with null. LATEST_ALL and LATEST_FULL both set Latest, so the last one wins. SOURCE
		/// needs an "=" string and may itself carry a further modifier. An unknown modifier is
		/// recorded without throwing, and the walk continues past it.
		/// </summary>
		private static void HandleDiskKeywordModifier(CommandBuilder builder, RawOption modifier, ref FList<ParseError> parseErrors)
		{
			if (modifier == null)
				return;

			switch (modifier.Keyword.Value.ToUpperInvariant())
			{
				case "LATEST_ALL":
					{
						builder.DeviceSelectionBuilder.Latest = Latest.All;
						break;
					}
				case "LATEST_FULL":
					{
						builder.DeviceSelectionBuilder.Latest = Latest.Full;
						break;
					}
				case "SOURCE":
					{
						// allowModifier is true here because the next modifier in the chain
						// belongs to the recursive call, not to SOURCE.
						builder.DeviceSelectionBuilder.SourceDatabase = MatchKeywordEqualsString(modifier, true);
						break;
					}
				default:
					{
						parseErrors = parseErrors.Cons(new ParseErrorUnknownOption(modifier));
						break;
					}
			}
			HandleDiskKeywordModifier(builder, modifier.Modifier, ref parseErrors);
		}

		/// <summary>
		/// Handles WITH options shared by backup and restore, and returns the rest for the
		/// type-specific pass. Several pairs of keywords write to the same builder field:
		/// ERASEFILES and ERASEFILES_PRIMARY, CHECKSUM and NO_CHECKSUM, and the three recovery
		/// modes. Unless the keyword groups mark such pairs as conflicting, whichever appears last
		/// is the one that takes effect.
		/// </summary>
		private static FList<RawOption> HandleCommandWithOptions(CommandBuilder builder, IEnumerable<RawOption> rawOptions, ref FList<ParseError> parseErrors, Version versionOfSqlBackupServerComponents)
		{
			CheckForConflicts(rawOptions, false, CommandWithKeywords.KeywordGroupLookup, ref parseErrors);

			FList<RawOption> unhandledCommandWithOptions = FList<RawOption>.Empty;
			foreach (var rawOption in rawOptions)
			{
				try
				{
					switch (rawOption.Keyword.Value.ToUpperInvariant())
					{
						// ERASEFILES and ERASEFILES_PRIMARY are aliases for erasing primary files
						// after the operation; only ERASEFILES_ATSTART sets deletePriorToStart.
						case "ERASEFILES":
						case "ERASEFILES_PRIMARY":
							{
								builder.EraseFiles = MatchKeywordEqualsEraseFilesPolicy(false, rawOption, false);
								break;
							}
						case "ERASEFILES_ATSTART":
							{
								builder.EraseFiles = MatchKeywordEqualsEraseFilesPolicy(true, rawOption, false);
								break;
							}
						case "ERASEFILES_SECONDARY":
						case "ERASEFILES_REMOTE":
							{
								builder.EraseFilesRemote = MatchKeywordEqualsEraseFilesPolicy(false, rawOption, false);
								break;
							}
						case "FILEOPTIONS":
							{
								// The integer is cast straight to FileOptionFlags, so its bits map
								// directly onto the enum's values.
								builder.FileOptions = (FileOptionFlags)MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "LOGTO":
							{
								// LOGTO may repeat; each use adds a destination to a list that is
								// created on first use.
								if (builder.LogTos == null)
									builder.LogTos = FList<string>.Empty;
								builder.LogTos = builder.LogTos.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "MAILTO":
							{
								builder.MailToAlways = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "MAILTO_ONERROR":
							{
								builder.MailToJustWarningsErrors = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "MAILTO_ONERRORONLY":
							{
								builder.MailToJustErrors = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "MAXTRANSFERSIZE":
							{
								builder.MaxTransferSize = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "PASSWORD":
							{
								// The password is tied to the server components version given by
								// the caller, which is threaded down from the public entry points
								// for this purpose alone.
								builder.Password = new Password(MatchKeywordEqualsString(rawOption, false), versionOfSqlBackupServerComponents);
								break;
							}
						case "CHECKSUM":
							{
								MatchKeyword(rawOption, false);
								builder.Checksum = ChecksumOption.Checksum;
								break;
							}
						case "NO_CHECKSUM":
							{
								MatchKeyword(rawOption, false);
								builder.Checksum = ChecksumOption.NoChecksum;
								break;
							}
						case "CONTINUE_AFTER_ERROR":
							{
								MatchKeyword(rawOption, false);
								builder.ContinueAfterError = true;
								break;
							}
						case "STOP_ON_ERROR":
							{
								MatchKeyword(rawOption, false);
								builder.ContinueAfterError = false;
								break;
							}
						case "THREADPRIORITY":
							{
								builder.ThreadPriority = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "SINGLERESULTSET":
							{
								MatchKeyword(rawOption, false);
								builder.SingleResultSet = true;
								break;
							}
						case "NORECOVERY":
							{
								MatchKeyword(rawOption, false);
								builder.RecoveryMode = RecoveryMode.NoRecovery;
								break;
							}
						case "STANDBY":
							{
								builder.RecoveryMode = new RecoveryMode.Standby(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "RECOVERY":
							{
								MatchKeyword(rawOption, false);
								builder.RecoveryMode = RecoveryMode.Recovery;
								break;
							}
						case "DISCONNECT_EXISTING":
							{
								MatchKeyword(rawOption, false);
								builder.DisconnectExisting = true;
								break;
							}
						case "DISKRETRYINTERVAL":
							{
								// The argument is in seconds; for example, 30 becomes a 30-second
								// TimeSpan.
								builder.DiskRetryInterval = TimeSpan.FromSeconds(MatchKeywordEqualsInteger(rawOption, false));
								break;
							}
						case "DISKRETRYCOUNT":
							{
								builder.DiskRetryCount = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						default:
							{
								unhandledCommandWithOptions = unhandledCommandWithOptions.Cons(rawOption);
								break;
							}
					}

					foreach (var error in builder.ReportAndFixErrors(false))
						parseErrors = parseErrors.Cons(new ParseErrorBuilderError(rawOption.Span, error));
				}
				catch (ParseException e)
				{
					parseErrors = parseErrors.Cons(e.ParseError);
				}
			}

			return unhandledCommandWithOptions;
		}

		/// <summary>
		/// Second pass for backup commands, run only on the options the common pass left over.
		/// Whatever is still unrecognised here is reported as unknown by BuildCommand.
		/// </summary>
		private static FList<RawOption> HandleBackupCommandWithOptions(BackupCommandBuilder builder, IEnumerable<RawOption> rawOptions, ref FList<ParseError> parseErrors)
		{
			CheckForConflicts(rawOptions, false, BackupCommandWithKeywords.KeywordGroupLookup, ref parseErrors);

			FList<RawOption> unhandledBackupCommandWithOptions = FList<RawOption>.Empty;
			foreach (var rawOption in rawOptions)
			{
				try
				{
					switch (rawOption.Keyword.Value.ToUpperInvariant())
					{
						case "COMPRESSION":
							{
								// COMPRESSION takes an integer level; SQLCOMPRESSION below is a
								// separate bare flag with its own field.
								builder.Compression = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "SQLCOMPRESSION":
							{
								MatchKeyword(rawOption, false);
								builder.SqlCompression = true;
								break;
							}
						case "COPYTO":
							{
								// COPYTO and MIRRORFILE accumulate into lists created on first
								// use, so several destinations can be given.
								if (builder.CopyTos == null)
									builder.CopyTos = FList<string>.Empty;
								builder.CopyTos = builder.CopyTos.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						// THREADS and FILECOUNT are aliases that both set FileCount; THREADCOUNT
						// sets a different field.
						case "THREADS":
						case "FILECOUNT":
							{
								builder.FileCount = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "THREADCOUNT":
							{
								builder.ThreadCount = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "INIT":
							{
								MatchKeyword(rawOption, false);
								builder.Init = true;
								break;
							}
						case "KEYSIZE":
							{
								// The integer is cast to KeySize without translation, so the
								// number written must be one of that enum's underlying values.
								builder.KeySize = (KeySize)MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "MAXDATABLOCK":
							{
								builder.MaxDataBlock = MatchKeywordEqualsInteger(rawOption, false);
								break;
							}
						case "VERIFY":
							{
								MatchKeyword(rawOption, false);
								builder.Verify = true;
								break;
							}
						case "MIRRORFILE":
							{
								if (builder.MirrorFiles == null)
									builder.MirrorFiles = FList<string>.Empty;
								builder.MirrorFiles = builder.MirrorFiles.Cons(MatchKeywordEqualsString(rawOption, false));
								break;
							}
						case "DIFFERENTIAL":
							{
								MatchKeyword(rawOption, false);
								builder.Differential = true;
								break;
							}
						case "NO_TRUNCATE":
							{
								MatchKeyword(rawOption, false);
								builder.NoTruncate = true;
								break;
							}
						case "COPY_ONLY":
							{
								MatchKeyword(rawOption, false);
								builder.CopyOnly = true;
								break;
							}
						case "CHECK_PREFERRED_AG_REPLICA":
							{
								MatchKeyword(rawOption, false);
								builder.CheckPreferedAgReplica = true;
								break;
							}
						case "SECONDARY_REPLICA_COPY_ONLY":
							{
								MatchKeyword(rawOption, false);
								builder.SecondaryReplicaCopyOnly = true;
								break;
							}
						case "DESCRIPTION":
							{
								builder.Description = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "NAME":
							{
								builder.Name = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "NOCOMPRESSWRITE":
							{
								MatchKeyword(rawOption, false);
								// NOCOMPRESSWRITE and NOWRITE both set WriteMode, so the later of
								// the two wins unless the conflict check reports them.
								builder.WriteMode = WriteMode.NoCompressWrite;
								break;
							}
						case "NOWRITE":
							{
								MatchKeyword(rawOption, false);
								builder.WriteMode = WriteMode.NoWrite;
								break;
							}
						case "USESIMPLECOPY":
							{
								MatchKeyword(rawOption, false);
								builder.UseSimpleCopy = true;
								break;
							}
						case "COPYTO_HOSTED":
							{
								MatchKeyword(rawOption, false);
								builder.CopyToHosted = true;
								break;
							}
						case "HOSTED_AZURE":
							{
								MatchKeyword(rawOption, false);
								builder.CopyToHostedAzure = true;
								break;
							}
						case "HOSTED_FOLDER":
							{
								builder.CopyToHostedFolder = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "HOSTED_TAGS":
							{
								builder.CopyToHostedTags = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "FULLIFREQUIRED":
							{
								MatchKeyword(rawOption, false);
								builder.FullIfRequired = true;
								break;
							}
						default:
							{
								unhandledBackupCommandWithOptions = unhandledBackupCommandWithOptions.Cons(rawOption);
								break;
							}
					}

					foreach (var error in builder.ReportAndFixErrors(false))
						parseErrors = parseErrors.Cons(new ParseErrorBuilderError(rawOption.Span, error));
				}
				catch (ParseException e)
				{
					parseErrors = parseErrors.Cons(e.ParseError);
				}
			}

			return unhandledBackupCommandWithOptions;
		}

		/// <summary>
		/// Second pass for restore commands, run only on the options the common pass left over.
		/// MOVE supports several modifier-based syntaxes; the STOP options build a RestorePoint.
		/// </summary>
		private static FList<RawOption> HandleRestoreCommandWithOptions(RestoreCommandBuilder builder, IEnumerable<RawOption> rawOptions, ref FList<ParseError> parseErrors)
		{
			CheckForConflicts(rawOptions, false, RestoreCommandWithKeywords.KeywordGroupLookup, ref parseErrors);

			FList<RawOption> unhandledRestoreCommandWithOptions = FList<RawOption>.Empty;
			foreach (var rawOption in rawOptions)
			{
				try
				{
					switch (rawOption.Keyword.Value.ToUpperInvariant())
					{
						case "PARTIAL":
							{
								MatchKeyword(rawOption, false);
								builder.Partial = true;
								break;
							}
						// MOVE is decided by its first modifier. DATAFILES, LOGFILES, FILESTREAMS
						// or FULLTEXTCATALOGS select a class of files, and each must be followed
						// by a TO modifier carrying the target directory. Without any of these,
						// the option itself holds the old path and a TO modifier holds the new
						// one. Every form adds a separate move statement.
						case "MOVE":
							{
								if (builder.Moves == null)
									builder.Moves = FList<MoveStatement>.Empty;

								if (TryMatchModifier(rawOption, "DATAFILES"))
								{
									// ... DATAFILES TO "<dir>" (select data files)
									MatchModifier(rawOption.Modifier, "TO");
									// The string argument is read from the TO node itself, without
									// "=" and with no further modifier allowed.
									var newPath = MatchKeywordString(rawOption.Modifier.Modifier, false);
									builder.Moves = builder.Moves.Cons(new DataFileMoveStatement(newPath));
								}
								else if (TryMatchModifier(rawOption, "LOGFILES"))
								{
									// ... LOGFILES TO "<dir>" (select log files)
									MatchModifier(rawOption.Modifier, "TO");
									var newPath = MatchKeywordString(rawOption.Modifier.Modifier, false);
									builder.Moves = builder.Moves.Cons(new LogFileMoveStatement(newPath));
								}
								else if (TryMatchModifier(rawOption, "FILESTREAMS"))
								{
									// ... FILESTREAMS TO "<dir>" (select filestreams)
									MatchModifier(rawOption.Modifier, "TO");
									var newPath = MatchKeywordString(rawOption.Modifier.Modifier, false);
									builder.Moves = builder.Moves.Cons(new FilestreamMoveStatement(newPath));
								}
								else if (TryMatchModifier(rawOption, "FULLTEXTCATALOGS"))
								{
									// ... FULLTEXTCATALOGS TO "<dir>" (select full-text catalogs)
									MatchModifier(rawOption.Modifier, "TO");
									var newPath = MatchKeywordString(rawOption.Modifier.Modifier, false);
									builder.Moves = builder.Moves.Cons(new FullTextCatalogMoveStatement(newPath));
								}
								else
								{
									// "<path>" TO "<new-path>" (normal)
									MatchModifier(rawOption, "TO");
									var newPath = MatchKeywordString(rawOption.Modifier, false);

									var oldPath = MatchKeywordString(rawOption, true);
									builder.Moves = builder.Moves.Cons(new FileMoveStatement(oldPath, newPath));
								}
								break;
							}
						case "MOVETO":
							{
								builder.MoveTo = MatchKeywordEqualsString(rawOption, false);
								break;
							}
						case "REPLACE":
							{
								MatchKeyword(rawOption, false);
								builder.Replace = true;
								break;
							}
						case "STOPAT":
							{
								// The date and time are parsed with invariant culture; an
								// unparsable value is reported as a bad argument format.
								builder.RestorePoint = new RestorePointStopAt(MatchKeywordEqualsDateTime(rawOption, false));
								break;
							}
						case "STOPATMARK":
							{
								// The mark name takes an "=" string and allows a modifier, because
								// an optional AFTER clause may follow.
								string markName = MatchKeywordEqualsString(rawOption, true);
								if (TryMatchModifier(rawOption, "AFTER"))
								{
									// The AFTER modifier carries the date and time as a plain
									// argument without "=". The check after it ensures nothing is
									// chained beyond AFTER.
									DateTime datetime = MatchKeywordDateTime(rawOption.Modifier, false);
									builder.RestorePoint = new RestorePointStopAtMark(markName, datetime);
									MatchNoModifier(rawOption.Modifier);
								}
								else
								{
									builder.RestorePoint = new RestorePointStopAtMark(markName);
									// Without AFTER, any modifier at all is rejected, so a
									// misspelt AFTER is reported as unknown.
									MatchNoModifier(rawOption);
								}

								break;
							}
						case "STOPBEFOREMARK":
							{
								// Same layout as STOPATMARK, with an optional AFTER date and time,
								// but it builds a stop-before-mark restore point.
								string markName = MatchKeywordEqualsString(rawOption, true);
								if (TryMatchModifier(rawOption, "AFTER"))
								{
									DateTime datetime = MatchKeywordDateTime(rawOption.Modifier, false);
									builder.RestorePoint = new RestorePointStopBeforeMark(markName, datetime);
									MatchNoModifier(rawOption.Modifier);
								}
								else
								{
									builder.RestorePoint = new RestorePointStopBeforeMark(markName);
									MatchNoModifier(rawOption);
								}

								break;
							}
						case "RESTRICTED_USER":
							{
								MatchKeyword(rawOption, false);
								builder.RestrictedUser = true;
								break;
							}
						case "KEEP_REPLICATION":
							{
								MatchKeyword(rawOption, false);
								builder.KeepReplication = true;
								break;
							}
						case "ORPHAN_CHECK":
							{
								MatchKeyword(rawOption, false);
								builder.OrphanCheck = true;
								break;
							}
						case "CHECKDB":
							{
								// CHECKDB accepts both the bare keyword and the keyword with a
								// sub-option string, and in both cases it turns on the DBCC
								// CHECKDB option.
								builder.DbccCheckSubOptions = MatchKeywordMaybeEqualsDbccOptions(rawOption);
								builder.DBCCCheckOption = DBCCCheckOption.DBCCCheckDB;
								break;
							}
						case "DROPDB":
							{
								MatchKeyword(rawOption, false);
								// DROPDB and DROPDBIFSUCCESSFUL share DropOption, so the later one
								// wins unless the conflict check reports the pair.
								builder.DropOption = DropOption.Always;
								break;
							}
						case "DROPDBIFSUCCESSFUL":
							{
								MatchKeyword(rawOption, false);
								builder.DropOption = DropOption.OnSuccess;
								break;
							}
						default:
							{
								unhandledRestoreCommandWithOptions = unhandledRestoreCommandWithOptions.Cons(rawOption);
								break;
							}
					}

					foreach (var error in builder.ReportAndFixErrors(false))
						parseErrors = parseErrors.Cons(new ParseErrorBuilderError(rawOption.Span, error));
				}
				catch (ParseException e)
				{
					parseErrors = parseErrors.Cons(e.ParseError);
				}
			}

			return unhandledRestoreCommandWithOptions;
		}

		#endregion
	}
}
