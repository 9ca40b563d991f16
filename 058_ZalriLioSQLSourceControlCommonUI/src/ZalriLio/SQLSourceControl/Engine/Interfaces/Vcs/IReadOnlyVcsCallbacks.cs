using System.CodeDom.Compiler;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// The prompts a version-control operation that only reads may raise: an untrusted HTTPS
    /// certificate, a sign-in, and a failed command-line hook.
    /// </summary>
    public interface IReadOnlyVcsCallbacks
    {
        bool ShouldAcceptHttpsCertificate(IHttpsCertificateError httpsCertificateError);

        AuthenticationResult GetAuthentication(bool gotWrongBefore, string initialUsername, string target);

        bool ShouldIgnoreCommandLineError(string command, string output, int exitCode, string scriptsFolder);

        void CommandLineCompilerError(string code, CompilerErrorCollection errors);
    }
}
