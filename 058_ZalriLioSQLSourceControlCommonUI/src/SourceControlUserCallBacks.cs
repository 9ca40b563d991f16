/*
 * Answers the source-control engine's questions to the user through modal WinForms dialogs: commit
 * comments, credentials, dependency and conflict confirmations, and error notices. Dialogs are
 * parented through a WindowStack that is fetched from the Ninject service locator on every use, so
 * each prompt uses whatever stack is registered at that moment. HTTPS certificate, authentication,
 * command-line error and compiler-error questions are passed unchanged to a wrapped
 * IReadOnlyVcsCallbacks. By default that is a SocReadOnlyVcsCallbacks given the same locator
 * lookup. When the user cancels a confirmation, the method throws OperationCanceledException
 * instead of returning a value.
 */
namespace ZalriLio.SQLSourceControl.CommonUI
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using ZalriLio.SQLSourceControl.CommonUI.Forms;
	using ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
	using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
	using ZalriLio.SQLSourceControl.Engine.Utils;
	using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
	using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

	public class SourceControlUserCallBacks : IReadOnlyVcsCallbacks,
		ISourceControlUserCallBacks
	{
		readonly IReadOnlyVcsCallbacks m_ReadOnlyVcsCallbacks;

		public SourceControlUserCallBacks(IReadOnlyVcsCallbacks readOnlyVcsCallbacks)
		{
			m_ReadOnlyVcsCallbacks = readOnlyVcsCallbacks;
		}

		/// <summary>
		/// Hands over the GetWindowStack method itself rather than a resolved stack, so the wrapped
		/// callbacks also look the stack up only when they need it.
		/// </summary>
		public SourceControlUserCallBacks() : this(
			new SocReadOnlyVcsCallbacks(GetWindowStack)
			)
		{
		}

		public void PostCommitErrorOccurred(string error)
		{
			WindowStack.DoBlockingWithParent(parent =>
			{
				MessageBox.Show(parent, string.Format(UiStrings.PostCommitErrorOccurredText, error), UiStrings.PostCommitErrorOccurredTitle,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			});
		}

		public UsernameResult GetUserName(bool gotWrongBefore, string target)
		{
			// The initial username is always empty here, unlike GetAuthentication, which forwards
			// the caller's initial username.
			return SrcCAuthenticationForm.Show(gotWrongBefore, string.Empty, target, WindowStack);
		}

		public string GetCommentForCreateFolderOnLink(string folderName, out bool userCancelled)
		{
			using (var form = new CommitCommentForm(string.Format(UiStrings.CreateNewFolderOnLinkMessage, folderName),
				UiStrings.CreateNewFolderOnLinkDefaultComment))
			{
				// Only DialogResult.Cancel counts as cancelling. The form's comment is returned
				// either way, so callers must check userCancelled before using it.
				userCancelled = WindowStack.ShowDialog(form) == DialogResult.Cancel;
				return form.Comment;
			}
		}

		public string GetRevisedCommentForHookFailure(string hookFailureException, string originalLogMessage, out bool userCancelled)
		{
			using (var form = new CommitCommentForm(hookFailureException, originalLogMessage))
			{
				userCancelled = WindowStack.ShowDialog(form) == DialogResult.Cancel;
				return form.Comment;
			}
		}

		/// <summary>
		/// Returns false when the user declines the dependency dialog. Returns true when they
		/// accept and every conflict is resolved by taking their changes. Otherwise it asks again:
		/// Yes gives true, No gives false, and Cancel throws OperationCanceledException.
		/// </summary>
		public bool ConfirmRetrievingDependenciesAndConflicts(IDependencies dependencies)
		{
			if (DependenciesConfirmations.ShowForRetrieve(dependencies))
			{
				if (dependencies.HasConflictsNotResolvedWith(ConflictResolution.ApplyTheirChanges))
				{
					var result = WindowStack.GetBlockingWithParent(parent =>
					{
						return MessageBox.Show(parent, UiStrings.RetrieveConflictedDependenciesConfirmation + Environment.NewLine + Format(dependencies.ConflictedSatisfyingDifferences),
							UiStrings.RetrieveConflictedDependenciesConfirmationTitle,
							MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
					});

					// Cancel aborts the whole operation, whereas No only means "do not retrieve
					// the conflicted dependencies".
					if (result == DialogResult.Cancel) throw new OperationCanceledException();

					return result == DialogResult.Yes;
				}
				return true;
			}
			return false;
		}

		public void ConfirmNoDependenciesDueToConflicts(IDependencies dependencies)
		{
			// Any answer other than OK, including closing the box, cancels the operation; OK
			// returns normally.
			if (ScrollableMessageBox.Show(UiStrings.DontCommitConflictedDependenciesConfirmation + Environment.NewLine + Format(dependencies),
				UiStrings.DontCommitConflictedDependenciesConfirmationTitle, MessageBoxButtons.OKCancel) != DialogResult.OK)
				throw new OperationCanceledException();
		}

		public bool ConfirmCommittingDependencies(IDependencies dependencies)
		{
			return DependenciesConfirmations.ShowForCommit(dependencies);
		}

		public bool ConfirmMigrationDependencies(IDependencies dependencies)
		{
			// Always throws, whatever dependencies are passed.
			throw new NotSupportedException("We should never confirm migration dependencies for migrations v1");
		}

		public void DependenciesFailure()
		{
			WindowStack.DoBlockingWithParent(parent =>
			{
				MessageBox.Show(parent, UiStrings.DependenciesFailure, UiStrings.DependenciesFailureTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			});
		}

		public bool ShouldAcceptHttpsCertificate(IHttpsCertificateError httpsCertificateError)
		{
			return m_ReadOnlyVcsCallbacks.ShouldAcceptHttpsCertificate(httpsCertificateError);
		}

		public AuthenticationResult GetAuthentication(bool gotWrongBefore, string initialUsername, string target)
		{
			return m_ReadOnlyVcsCallbacks.GetAuthentication(gotWrongBefore, initialUsername, target);
		}

		public bool ShouldIgnoreCommandLineError(string command, string output, int exitCode, string scriptsFolder)
		{
			return m_ReadOnlyVcsCallbacks.ShouldIgnoreCommandLineError(command, output, exitCode, scriptsFolder);
		}

		public void CommandLineCompilerError(string code, CompilerErrorCollection errors)
		{
			m_ReadOnlyVcsCallbacks.CommandLineCompilerError(code, errors);
		}

		/// <summary>
		/// Resolved afresh on each access rather than cached.
		/// </summary>
		private WindowStack WindowStack
		{
			get { return GetWindowStack(); }
		}

		private static WindowStack GetWindowStack()
		{
			return NinjectExtensions.ServiceLocator.Get<WindowStack>();
		}

		/// <summary>
		/// Lists one satisfying object name per line. An empty set gives an empty string, so the
		/// message ends after its newline.
		/// </summary>
		private static string Format(IDependencies dependencies)
		{
			var sb = new StringBuilder();
			foreach (var obj in dependencies.SatisfyingObjects)
				sb.AppendLine(obj.Name);
			return sb.ToString();
		}

		private static string Format(IEnumerable<IConflictedDifference> conflicts)
		{
			StringBuilder sb = new StringBuilder();
			// The cast is lazy: an element that is not an IDatabaseObjectIdDifference throws
			// InvalidCastException when the loop reaches it.
			var differenceIds = conflicts.Cast<IDatabaseObjectIdDifference>();
			foreach (var diff in differenceIds)
				sb.AppendLine(diff.DatabaseObjectId.Name);
			return sb.ToString();
		}
	}
}
