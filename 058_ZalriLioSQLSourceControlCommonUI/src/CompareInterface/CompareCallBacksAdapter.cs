/*
 * Adapts compare-tool callbacks to the engine's read-only VCS callback interface, and forwards
 * only credential requests. Certificate prompts are declined, and command-line errors are neither
 * ignored nor acted on. SetCallbacks replaces the target, so one adapter instance can serve one
 * operation after another.
 */
using System.CodeDom.Compiler;
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    internal class CompareCallBacksAdapter : IReadOnlyVcsCallbacks
    {
        /// <summary>
        /// Null until SetCallbacks runs. GetAuthentication uses it without a null check, so it must
        /// be set before any credential request arrives.
        /// </summary>
        protected ISOCCompareCallBacks m_CompareCallbacks;

        internal void SetCallbacks(ISOCCompareCallBacks callBacks)
        {
            m_CompareCallbacks = callBacks;
        }

        #region IReadOnlyVcsCallbacks Members

        public bool ShouldAcceptHttpsCertificate(IHttpsCertificateError httpsCertificateError)
        {
            return false;
        }

        public AuthenticationResult GetAuthentication(bool gotWrongBefore, string initialUsername, string target)
        {
            if (m_CompareCallbacks.TryGetAuthentication(target, initialUsername, out var username, out var password))
                return new AuthenticationResult(username, password, true);

            // A default result means no credentials were supplied, because the callbacks declined.
            return new AuthenticationResult();
        }

        public bool ShouldIgnoreCommandLineError(string command, string output, int exitCode, string scriptsFolder)
        {
            return false;
        }

        public void CommandLineCompilerError(string code, CompilerErrorCollection errors)
        {
        }

        #endregion
    }
}
