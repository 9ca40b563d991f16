using System;
using System.Reflection;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio.OLE.Interop;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    // Implement IOleCommandTarget to get raw access to command executions, so the commands can be looked up
    public class VsPriorityCommandTarget : IOleCommandTarget
    {
        /// <summary>
        /// This is OLECMDERR_E_NOTSUPPORTED, so the shell treats the command as not handled here
        /// and keeps routing it to other targets.
        /// </summary>
        const int CommandNotSupported = -2147221248;

        readonly DTE m_Dte;
        readonly ILogger m_Logger = LogManager.GetLogger<VsPriorityCommandTarget>();

        public VsPriorityCommandTarget(DTE dte)
        {
            m_Dte = dte;
        }

        /// <summary>
        /// Every status query reports unsupported, so this target never enables or claims any
        /// command.
        /// </summary>
        public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return CommandNotSupported;
        }

        public int Exec(
            ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // A ref parameter cannot be captured in a lambda, so the guid is copied first.
            var cmdGroup = pguidCmdGroup;
            Forms.ErrorDialog.Reporter.Do(() => TryGetCommand(cmdGroup, nCmdID));
            // Returned after the lookup so the command still runs through its normal handler; this
            // target only observes it.
            return CommandNotSupported;
        }

        void TryGetCommand(Guid commandGuid, uint commandId)
        {
            try
            {
                // This will throw an exception if we can't find the command. It's OK to ignore the exception.
                m_Dte.Commands.Item(VisualStudioStyleGuid.ToString(commandGuid), (int)commandId);
            }
            catch (Exception ex)
            {
                // The list of exceptions is guessed at by looking the various .NET wrappers into Visual Studio core functions.
                if (!IsExpectedException(ex))
                {
                    // Anything outside the expected list goes on to the error reporter wrapping
                    // the call in Exec.
                    throw;
                }
                m_Logger.Warn(ex, $"Unknown command {commandGuid} {commandId}");
            }
        }

        static bool IsExpectedException(Exception exception)
        {
            return exception is ArgumentException ||
                   exception is InvalidComObjectException ||
                   exception is NullReferenceException ||
                   exception is IndexOutOfRangeException ||
                   exception is UriFormatException ||
                   exception is TargetInvocationException;
        }
    }
}
