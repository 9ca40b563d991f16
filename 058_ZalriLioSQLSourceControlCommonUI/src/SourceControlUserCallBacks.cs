namespace ZalriLio.SQLSourceControl.CommonUI
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System.CodeDom.Compiler;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System.Collections.Generic;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System.Linq;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System.Text;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using System.Windows.Forms;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.CommonUI.Forms;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Engine.Utils;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	using ZalriLio.SQLSourceControl.UI.Services.Windows;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	/// Shows the tool's prompts and error messages. Read-only VCS prompts (HTTPS certificates,
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	/// sign-in, command-line errors) are passed on unchanged to the wrapped callbacks.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	public class SourceControlUserCallBacks : IReadOnlyVcsCallbacks,
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		ISourceControlUserCallBacks
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		readonly IReadOnlyVcsCallbacks m_ReadOnlyVcsCallbacks;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public SourceControlUserCallBacks(IReadOnlyVcsCallbacks readOnlyVcsCallbacks)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			m_ReadOnlyVcsCallbacks = readOnlyVcsCallbacks;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// Passes the GetWindowStack method itself, not its result, so the window stack is looked
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// up only when a prompt actually runs.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public SourceControlUserCallBacks() : this(
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			new SocReadOnlyVcsCallbacks(GetWindowStack)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public void PostCommitErrorOccurred(string error)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			WindowStack.DoBlockingWithParent(parent =>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				MessageBox.Show(parent, string.Format(UiStrings.PostCommitErrorOccurredText, error), UiStrings.PostCommitErrorOccurredTitle,
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			});
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// The sign-in form always starts with an empty user name, even on a retry after a wrong
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// attempt.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public UsernameResult GetUserName(bool gotWrongBefore, string target)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return SrcCAuthenticationForm.Show(gotWrongBefore, string.Empty, target, WindowStack);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public string GetCommentForCreateFolderOnLink(string folderName, out bool userCancelled)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			// The comment is returned even when the user cancels. Callers must check userCancelled
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			// before using it.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			using (var form = new CommitCommentForm(string.Format(UiStrings.CreateNewFolderOnLinkMessage, folderName),
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				UiStrings.CreateNewFolderOnLinkDefaultComment))
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				userCancelled = WindowStack.ShowDialog(form) == DialogResult.Cancel;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				return form.Comment;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// The hook failure text is shown as the prompt, and the rejected log message is offered
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// again for the user to edit.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public string GetRevisedCommentForHookFailure(string hookFailureException, string originalLogMessage, out bool userCancelled)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			using (var form = new CommitCommentForm(hookFailureException, originalLogMessage))
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				userCancelled = WindowStack.ShowDialog(form) == DialogResult.Cancel;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				return form.Comment;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// Returns false if the user declines the first dependency dialog. If unresolved conflicts
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// remain, Yes returns true, No returns false and Cancel aborts the whole operation by
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// throwing.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public bool ConfirmRetrievingDependenciesAndConflicts(IDependencies dependencies)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			if (DependenciesConfirmations.ShowForRetrieve(dependencies))
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				// Only conflicts not already resolved by taking their changes need this second
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				// confirmation.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				if (dependencies.HasConflictsNotResolvedWith(ConflictResolution.ApplyTheirChanges))
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					var result = WindowStack.GetBlockingWithParent(parent =>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
						return MessageBox.Show(parent, UiStrings.RetrieveConflictedDependenciesConfirmation + Environment.NewLine + Format(dependencies.ConflictedSatisfyingDifferences),
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
							UiStrings.RetrieveConflictedDependenciesConfirmationTitle,
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
							MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					});
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					// Cancel is turned into an exception so the caller stops rather than reading
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					// it as a No.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					if (result == DialogResult.Cancel) throw new OperationCanceledException();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
					return result == DialogResult.Yes;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				return true;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return false;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public void ConfirmNoDependenciesDueToConflicts(IDependencies dependencies)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			// Any answer other than OK, including closing the box, throws and aborts the commit.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			if (ScrollableMessageBox.Show(UiStrings.DontCommitConflictedDependenciesConfirmation + Environment.NewLine + Format(dependencies),
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				UiStrings.DontCommitConflictedDependenciesConfirmationTitle, MessageBoxButtons.OKCancel) != DialogResult.OK)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				throw new OperationCanceledException();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public bool ConfirmCommittingDependencies(IDependencies dependencies)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return DependenciesConfirmations.ShowForCommit(dependencies);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public bool ConfirmMigrationDependencies(IDependencies dependencies)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			// Always throws. Callers in this configuration must never reach it.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			throw new NotSupportedException("We should never confirm migration dependencies for migrations v1");
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public void DependenciesFailure()
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			WindowStack.DoBlockingWithParent(parent =>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				MessageBox.Show(parent, UiStrings.DependenciesFailure, UiStrings.DependenciesFailureTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			});
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public bool ShouldAcceptHttpsCertificate(IHttpsCertificateError httpsCertificateError)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return m_ReadOnlyVcsCallbacks.ShouldAcceptHttpsCertificate(httpsCertificateError);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public AuthenticationResult GetAuthentication(bool gotWrongBefore, string initialUsername, string target)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return m_ReadOnlyVcsCallbacks.GetAuthentication(gotWrongBefore, initialUsername, target);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public bool ShouldIgnoreCommandLineError(string command, string output, int exitCode, string scriptsFolder)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return m_ReadOnlyVcsCallbacks.ShouldIgnoreCommandLineError(command, output, exitCode, scriptsFolder);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		public void CommandLineCompilerError(string code, CompilerErrorCollection errors)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			m_ReadOnlyVcsCallbacks.CommandLineCompilerError(code, errors);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// The window stack is resolved again on every access rather than cached.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		private WindowStack WindowStack
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			get { return GetWindowStack(); }
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		private static WindowStack GetWindowStack()
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return NinjectExtensions.ServiceLocator.Get<WindowStack>();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		private static string Format(IDependencies dependencies)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			var sb = new StringBuilder();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			foreach (var obj in dependencies.SatisfyingObjects)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				sb.AppendLine(obj.Name);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return sb.ToString();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// <summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// Each conflict must also implement IDatabaseObjectIdDifference. Otherwise Cast throws
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// InvalidCastException while the list is enumerated. An empty sequence gives an empty
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// string.
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		/// </summary>
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		private static string Format(IEnumerable<IConflictedDifference> conflicts)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		{
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			StringBuilder sb = new StringBuilder();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			var differenceIds = conflicts.Cast<IDatabaseObjectIdDifference>();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			foreach (var diff in differenceIds)
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
				sb.AppendLine(diff.DatabaseObjectId.Name);
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
			return sb.ToString();
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
		}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
	}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
}
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
