/*
 * Answers read-only version-control callbacks by showing dialogs for certificate acceptance,
 * credentials, command-line failures and compile errors of command-line code. Each answer returns
 * the user's choice to the caller.
 */
using System;
using System.CodeDom.Compiler;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	internal class SocReadOnlyVcsCallbacks : IReadOnlyVcsCallbacks, IReadOnlyGenericCallbacks, IReadOnlySvnCallbacks
	{   
		/// <summary>
		/// The delegate is invoked at each callback rather than read once, so every dialog gets the
		/// window stack current at that moment.
		/// </summary>
		private readonly Func<WindowStack> m_WindowStack;

		public SocReadOnlyVcsCallbacks(Func<WindowStack> windowStack)
		{
			m_WindowStack = windowStack;
		}
		
		public bool ShouldAcceptHttpsCertificate(Engine.Interfaces.Vcs.IHttpsCertificateError httpsCertificateError)
		{
			var acceptCertificate = Forms.SrcCInvalidHttpsCertificate.Show(httpsCertificateError, m_WindowStack());

			return acceptCertificate;
		}

		public AuthenticationResult GetAuthentication(bool gotWrongBefore, string initialUsername, string target)
		{
			return Forms.SrcCAuthenticationForm.Show(gotWrongBefore, initialUsername, target, m_WindowStack());
		}
		
		public bool ShouldIgnoreCommandLineError(string command, string output, int exitCode, string scriptsFolder)
		{
			var result = Forms.GenericCommandLineFailedForm.Show(command, output, exitCode, scriptsFolder, m_WindowStack());
			// Only an Ignore result lets the caller continue past the error; any other dialog
			// result returns false.
			return result == DialogResult.Ignore;
		}

		public void CommandLineCompilerError(string code, CompilerErrorCollection errors)
		{
			var errorText = new StringBuilder();
			foreach (CompilerError error in errors)
			{
				// Adds one line per compiler error, giving the number, two spaces, then the text.
				// The collected lines fill {1} of the message, and the code fills {0}.
				errorText.AppendLine(error.ErrorNumber + ":  " + error.ErrorText);
			}
			MessageBox.Show(string.Format(UiStrings.CommandLineHookCompileError, code, errorText), UiStrings.CommandLineHookCompileErrorTitle);
		}
	}
}
