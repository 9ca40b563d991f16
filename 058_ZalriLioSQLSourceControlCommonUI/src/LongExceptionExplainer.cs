/*
 * Turns exceptions into user-facing LongExceptionExplanation objects (headline text, details and,
 * in one case, a help URI), and builds the header comment for a synchronization script that failed
 * to run. TryGetExceptionExplanation first scans the whole inner-exception chain for
 * OutOfMemoryException. It then walks the chain from the outside in, testing each exception
 * against a fixed sequence of type checks and finally an exact-type lookup table. The first
 * exception that matches decides the result. Type-specific helpers are chosen by overload, and
 * some of them return false, which ends the walk without looking deeper. GetExceptionScriptComment
 * picks a template from the operation type and the SQL error number, then fills in the target
 * database name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model;
using ZalriLio.SQLSourceControl.Engine.Model.CrossCutting.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings;
using ZalriLio.Vcs.Common;
using ZalriLio.Vcs.Common.Git;
using ZalriLio.Vcs.Common.Tfs;
using ZalriLio.Vcs.GitCommandLine;
using ZalriLio.Vcs.GitCommandLine.Process;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	/// <summary>
	///  Class responsible for look after the bad/ugly error messages and make them more friendly for users because some of them are quite horrible and 
	/// also to provide links to more details about the problem a user may be having.
	/// </summary>
	internal static class LongExceptionExplainer
	{
		/// <summary>
		/// Maps an exception's exact runtime type to a format string. The lookup uses GetType(), so
		/// a subclass of a listed type does not match here, unlike the "is" checks in the walk.
		/// Each string is formatted with the exception message as {0} and the caller's tag as {1}.
		/// </summary>
		private static readonly IDictionary<Type, string> s_KnownExceptions = new Dictionary<Type, string>
		{
			{
				typeof (ConflictException),
				ErrorStrings.Conflict
			},
			{
				typeof (InsufficientTfsPermissionsException),
				ErrorStrings.InsufficientTfsPermissions
			},
			{
				typeof (InvalidRepositoryException),
				ErrorStrings.InvalidRepository
			},
			{
				typeof (InvalidRepositoryPathException),
				ErrorStrings.InvalidRepositoryPath
			},
			{
				typeof (InvalidRepositoryPathTypeException),
				ErrorStrings.InvalidRepositoryPathType
			},
			{
				typeof (InvalidTfsTeamProjectException),
				ErrorStrings.InvalidTfsTeamProject
			},
			{
				typeof (ItemLockedException),
				ErrorStrings.ItemLocked
			},
			{
				typeof (InvalidSrcCLocationCaseException),
				ErrorStrings.PathCasingIncorrect
			},
			{
				typeof (OperationCanceledException),
				ErrorStrings.OperationCancelled
			},
			{
				typeof (ScriptOutMigrationBlocksException),
				ErrorStrings.InvalidMigrationStateOnCommit
			},
			{
				typeof (ZalriLio.Vcs.GitCommandLine.Exceptions.GitNotAvailableException),
				ErrorStrings.GitNotAvailable
			},
			{
				typeof (ZalriLio.Vcs.GitCommandLine.Exceptions.RequiresMinimumGitVersionException),
				ErrorStrings.GitOldVersion
			}
		};

		/// <summary>
		/// Tries to transform the exception into a user friendly text.
		/// </summary>
		/// <param name="exception">The exception that need to be explained.</param>
		/// <param name="explanation">The resulting text if successful, otherwise null.</param>
		/// <returns>true if friendly text could be constructed, otherwise false.</returns>
		internal static bool TryGetExceptionExplanation(Exception exception, string exceptionTag, out LongExceptionExplanation explanation)
		{
			// To make sure that the really important exceptions aren't hidden by another exception making less sense for the users.
			if (TryGetImportantInnerExplaination(exception, out explanation))
			{
				return true;
			}

			// Walks from the outermost exception inward. At each level the checks below run in
			// order, and the first match ends the method, so an outer match hides any inner one.
			// Reaching the end of the chain without a match returns false with a null explanation.
			while (exception != null)
			{
				if (exception is ErrorsOccurredDuringScriptFileParsingException)
				{
					// Several branches return the helper's result directly. When a helper returns
					// false, for example for a SqlException with an unlisted number, the walk
					// stops at that level and deeper inner exceptions are never examined.
					return TryGetExceptionExplanationInner((ErrorsOccurredDuringScriptFileParsingException) exception, out explanation);
				}
				if (exception is SqlException)
				{
					return TryGetExceptionExplanationInner((SqlException) exception, out explanation);
				}
				if (exception is UriFormatException)
				{
					return TryGetExceptionExplanationInner((UriFormatException) exception, out explanation);
				}
				if (exception is ConflictingApplicationsException)
				{
					// The conflicting-applications text needs nothing from the exception, so the
					// parameterless overload is used.
					return TryGetExceptionExplanationInner(out explanation);
				}
				if (exception is TfsPolicyViolationException)
				{
					return TryGetExceptionExplanationInner((TfsPolicyViolationException) exception, out explanation);
				}
				if (exception is InvalidRepositoryStateException)
				{
					// A repository state error always produces an explanation; the state value
					// only picks which text is shown.
					explanation = GetRepositoryStateError((InvalidRepositoryStateException) exception);
					return true;
				}
				if (exception is UserException)
				{
					UserException userException = (UserException) exception;
					// UserException already carries user-facing text, so its Description and
					// Details are passed through unchanged.
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = userException.Description,
					              	Details = userException.Details
					              };
					return true;
				}
				if (exception is SocGenerateDeploymentScriptException)
				{
					// This branch still returns true, so the walk stops here and the inner
					// exception is not explained by this method, even though Explanation is left
					// null.
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = null, // The innerexception will hold the real problem.
					              	Details = ErrorStrings.SocGenerateDeploymentScript
					              };

					return true;
				}
				if (exception is CannotExecuteSynchronizationScriptException)
				{
					// The tag is passed on so the revert and update strings can include it; a
					// commit failure comes back false from this helper.
					return TryGetExceptionExplanationInner((CannotExecuteSynchronizationScriptException) exception, exceptionTag, out explanation);
				}
				if (exception is UnexpectedGitProcessErrorException)
				{
					// Explanation holds the failing git arguments plus the process error output on
					// a new line, while Details keeps the exception message.
					explanation = new LongExceptionExplanation
					                    {
											Explanation = "Failed to execute git command '" + ((UnexpectedGitProcessErrorException) exception).CommandArguments + "'" + Environment.NewLine + ((UnexpectedGitProcessErrorException) exception).ProcessErrorOutput,
					                    	Details = exception.Message,
					                    };
					return true;
				}
				if (exception is ExpectedGitProcessErrorException)
				{
					// For expected git failures the split is the reverse of the branch above: the
					// short explanation names only the arguments, and the message plus the git
					// error output go into Details.
					var messageSuffix = exception.Message + Environment.NewLine + ((ExpectedGitProcessErrorException) exception).GitProcessErrorOutput;
					var explanationPrefix = "Git command failed: " + ((ExpectedGitProcessErrorException) exception).Arguments;
					explanation = new LongExceptionExplanation
						              {
						              	Explanation = explanationPrefix,
						              	Details = messageSuffix
					              	};
					return true;
				}

				string exceptionMatch;
				// This table is checked last, after every type-specific branch, so a type handled
				// above never reaches it.
				if (s_KnownExceptions.TryGetValue(exception.GetType(), out exceptionMatch))
				{
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = string.Format(exceptionMatch, exception.Message, exceptionTag),
					              	Details = exception.Message
					              };
					return true;
				}
				// No match at this level, so the same checks are repeated on the inner exception.
				exception = exception.InnerException;
			}
			explanation = null;
			return false;
		}

		private static bool TryGetImportantInnerExplaination(Exception exception, out LongExceptionExplanation explanation)
		{
			// Scans the whole chain before the main walk, so an OutOfMemoryException nested at any
			// depth wins over any outer exception that would otherwise match. For example, a
			// UserException wrapping an OutOfMemoryException yields the out-of-memory message, not
			// the user text.
			while (exception != null)
			{
				if (exception is OutOfMemoryException) // The end of the world, not much to do.
				{
					// Both fields get the raw message; no resource text is looked up for this
					// case.
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = exception.Message,
					              	Details = exception.Message
					              };
					return true;
				}
				exception = exception.InnerException;
			}
			explanation = null;
			return false;
		}

		private static LongExceptionExplanation GetRepositoryStateError(InvalidRepositoryStateException exception)
		{
			string explanation;
			// Any state not listed below falls to the Unknown text rather than failing.
			switch (exception.State)
			{
				case RepositoryState.DirectoryDoesNotExist:
					explanation = ErrorStrings.InvalidRepositoryState_DirectoryDoesNotExist;
					break;
				case RepositoryState.NotARepository:
					explanation = ErrorStrings.InvalidRepositoryState_NotARepository;
					break;
				case RepositoryState.IsConflicted:
					explanation = ErrorStrings.InvalidRepositoryState_IsConflicted;
					break;
				case RepositoryState.OperationInProgress:
					explanation = ErrorStrings.InvalidRepositoryState_OperationInProgress;
					break;
				case RepositoryState.UnresolvedMergeConflict:
					explanation = ErrorStrings.InvalidRepositoryState_MergeConflict;
					break;
				case RepositoryState.UnsupportedUrlProtocol:
					explanation = ErrorStrings.InvalidRepositoryState_UnsupportedUrlProtocol;
					break;
				default:
					explanation = ErrorStrings.InvalidRepositoryState_Unknown;
					break;
			}
			// Details come from the exception itself, so the state picks only the headline text.
			return new LongExceptionExplanation
			       {
			       	Explanation = explanation,
			       	Details = exception.Details
			       };
		}

		private static bool TryGetExceptionExplanationInner(CannotExecuteSynchronizationScriptException exception, string exceptionTag, out LongExceptionExplanation explanation)
		{
			// The revert case uses the revert failure string and the get case uses the update
			// failure string. Commit and any other operation return false without an explanation.
			switch (exception.OperationType)
			{
				case SourceControlOperation.RevertFromSourceControl:
					// Both handled operations format their resource string with the exception
					// message as {0} and the tag as {1}, and keep the raw message as Details.
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = string.Format(ErrorStrings.RevertSynchronizationScriptFail, exception.Message, exceptionTag),
					              	Details = exception.Message
					              };
					return true;
				case SourceControlOperation.GetFromSourceControl:
					explanation = new LongExceptionExplanation
					              {
					              	Explanation = string.Format(ErrorStrings.UpdateSynchronizationScriptFail, exception.Message, exceptionTag),
					              	Details = exception.Message
					              };
					return true;
			}
			explanation = null;
			return false;
		}

		private static bool TryGetExceptionExplanationInner(TfsPolicyViolationException tfsPolicyViolationException, out LongExceptionExplanation explanation)
		{
			// The policy-failure resource prefix and the exception message are concatenated as
			// they stand. This is the only explanation in the class that sets HelpUri, and it
			// leaves Details null.
			explanation = new LongExceptionExplanation
			              {
			              	Explanation = ZalriLio.Vcs.Common.Resources.SourceControlStrings.TfsCheckinPolicyFailure + tfsPolicyViolationException.Message,
			              	Details = null,
			              	HelpUri = ZalriLio.SQLSourceControl.Resources.CommonUI.Urls.Urls.TfsPoliciesHelpUri
			              };
			return true;
		}
		private static bool TryGetExceptionExplanationInner(out LongExceptionExplanation explanation)
		{
			// The details text is formatted with SocAppData.DefaultFolder as its {0} argument.
			explanation = new LongExceptionExplanation
			              {
			              	Explanation = ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings.ConflictingApplication,
			              	Details = string.Format(ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings.ConflictingApplicationDetails, SocAppData.DefaultFolder)
			              };
			return true;
		}

		private static bool TryGetExceptionExplanationInner(UriFormatException uriFormatException, out LongExceptionExplanation explanation)
		{
			// The test is case-sensitive, so only a message containing upper-case "URI" is
			// explained, and every occurrence is replaced: "Invalid URI" becomes "Invalid URL".
			// Any other message returns false, which ends the caller's walk.
			if (uriFormatException.Message.Contains("URI"))
			{
				explanation = new LongExceptionExplanation
				              {
				              	Explanation = uriFormatException.Message.Replace("URI", "URL"),
				              	Details = uriFormatException.Message
				              };
				return true;
			}
			explanation = null;
			return false;
		}

		private static bool TryGetExceptionExplanationInner(SqlException sqlException, out LongExceptionExplanation explanation)
		{
			// Only these two error numbers have dedicated resource texts, each formatted with the
			// server message as {0}. Any other number returns false.
			if (sqlException.Number == 4060)
			{
				explanation = new LongExceptionExplanation
				              {
				              	Explanation = string.Format(ErrorStrings.SqlError4060, sqlException.Message),
				              	Details = sqlException.Message
				              };
				return true;
			}
			else if (sqlException.Number == 10061)
			{
				explanation = new LongExceptionExplanation
				              {
				              	Explanation = string.Format(ErrorStrings.SqlError10061, sqlException.Message),
				              	Details = sqlException.Message
				              };
				return true;
			}
			explanation = null;
			return false;
		}

		private static bool TryGetExceptionExplanationInner(ErrorsOccurredDuringScriptFileParsingException exception, out LongExceptionExplanation explanation)
		{
			// Always returns true. With detailed info the text gets file name, line, column and
			// error text as {0} to {3}; without it, only the file name as {0}.
			if (exception.HaveDetailedErrorInfo)
			{
				explanation = new LongExceptionExplanation
				              {
				              	Explanation =
				              		string.Format(ErrorStrings.SqlParsingFail, exception.FileName, exception.ErrorLine, exception.ErrorColumn, exception.ErrorText),
				              	Details = exception.Message
				              };
			}
			else
			{
				explanation = new LongExceptionExplanation
				              {
				              	Explanation = string.Format(ErrorStrings.SqlParsingCompleteFail, exception.FileName),
				              	Details = exception.Message
				              };
			}
			return true;
		}

		public static string GetExceptionScriptComment(CannotExecuteSynchronizationScriptException exception)
		{
			string template;
			// Every template takes the comment-safe database name as {0} and the bracket-escaped
			// name as {1}. Unlike the explanation helper, commit is handled here, with a fixed
			// header that does not depend on the SQL error number. Any other operation throws
			// InvalidOperationException wrapping the original exception.
			switch (exception.OperationType)
			{
				case SourceControlOperation.GetFromSourceControl:
					{
						template = GetUpdateExceptionScriptTemplate(exception);
						break;
					}
				case SourceControlOperation.RevertFromSourceControl:
					{
						template = GetRevertExceptionTemplate(exception);
						break;
					}
				case SourceControlOperation.CommitToSourceControl:
					template = ErrorStrings.CommitSynchronizationScriptHeader;
					break;
				default:
					throw new InvalidOperationException(string.Format("Unable to get a script comment for unexpected operation type {0}", exception.OperationType), exception);
			}
			// Two forms of the same name are built: one cleaned for use inside a SQL comment, one
			// escaped for use inside square brackets. They match {0} and {1} of the templates.
			string targetDatabaseSafeName = SqlQueries.MakeSafeForComment(exception.TargetDatabase);
			string targetDatabaseEscaped = SqlQueries.EscapeForSquareBrackets(exception.TargetDatabase);

			return string.Format(template, targetDatabaseSafeName, targetDatabaseEscaped);
		}

		private static string GetRevertExceptionTemplate(CannotExecuteSynchronizationScriptException exception)
		{
			// Error number 515 on the inner exception selects the not-null-column header; every
			// other number gets the generic revert header.
			if (exception.InnerException.Number == 515)
				// Cannot insert the value NULL into column. The null most likely was a new row (as opposed to wiping data table)
			{
				return ErrorStrings.RevertSynchronizationScriptFailureDueToNotNullColumnHeader;
			}
			else
			{
				return ErrorStrings.RevertSynchronizationScriptHeader;
			}
		}

		public static string GetUpdateExceptionScriptTemplate(CannotExecuteSynchronizationScriptException exception)
		{
			// Makes the same 515 choice as the revert case, but between the update headers. This
			// variant is public, while the revert one is private.
			if (exception.InnerException.Number == 515)
				// Cannot insert the value NULL into column. The null most likely was a new row (as opposed to wiping data table)
			{
				return ErrorStrings.UpdateSynchronizationScriptFailureDueToNotNullColumnHeader;
			}
			else
			{
				return ErrorStrings.UpdateSynchronizationScriptHeader;
			}
		}
	}
}
