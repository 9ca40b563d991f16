/*
 * Lets the user pick an executable and starts it under the IDE debugger. The IVsDebugger2 service
 * comes from the DTE object through COM QueryService. Initialize runs in the constructor, in
 * Status and in Run, so a service that was unavailable at load time is fetched later. Status
 * reports Disabled while the service is null. Run shows a file dialog seeded with the last chosen
 * path. LaunchDebugger marshals one VsDebugTargetInfo2 into unmanaged memory, passes it to
 * LaunchDebugTargets2 and shows any failure in a message box.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.Reflector.Addin.Engine;
using ReflectorCustomDialog.FeatureReporting;
using UsageReporting;
using App.Resources;
using Annotations;

namespace DebuggerIntegration
{
    internal class DebugLauncher : IIntegrationCommand
    {
        private readonly DTE2 m_Dte;
        private IVsDebugger2 m_Debugger;
        private readonly IWin32Window m_Win32Window;
        private string m_LastFileName;

        public DebugLauncher(DTE2 dte, IWin32Window win32Window)
        {
            m_Dte = dte;
            m_Win32Window = win32Window;
            Initialize();
        }

        /// <summary>
        /// Gets the debugger service lazily. It is retried from Status and Run until it succeeds,
        /// and an InvalidCastException or a null service pointer leaves it null.
        /// </summary>
        private void Initialize()
        {
            if (m_Debugger != null)
            {
                return;
            }
            try
            {
                // If the DTE object does not expose the COM service provider, the cast throws
                // InvalidCastException, which is swallowed below.
                IComServiceProvider serviceProvider = (IComServiceProvider)m_Dte;
                IntPtr servicePointer;
                Guid serviceGuid = new Guid((string)StringTable2.TextAt203816Len72());
                Guid interfaceGuid = typeof(IVsDebugger2).GUID;
                serviceProvider.QueryService(ref serviceGuid, ref interfaceGuid, out servicePointer);
                if (servicePointer == IntPtr.Zero)
                {
                    throw new ApplicationException((string)StringTable2.TextAt202434Len76());
                }
                // The as-cast yields null when the object lacks the interface, which leaves
                // m_Debugger null so the next call tries again.
                m_Debugger = Marshal.GetObjectForIUnknown(servicePointer) as IVsDebugger2;
            }
            catch (InvalidCastException)
            {
            }
            catch (ApplicationException)
            {
            }
        }

        [FeatureUsage]
        private void LaunchDebugger(string fileName)
        {
            // Usage is reported before the launch attempt, so failed launches are counted as well.
            ReflectorUsageReporter.FeatureUsed(241u);
            try
            {
                VsDebugTargetInfo2 targetInfo = new VsDebugTargetInfo2();
                targetInfo.bstrExe = fileName;
                // The working directory is the executable's own folder, and no command-line
                // arguments are passed.
                targetInfo.bstrCurDir = Path.GetDirectoryName(fileName);
                targetInfo.bstrArg = "";
                // cbSize must hold the marshaled size of the structure; the size depends on the
                // layout only, not on the field values.
                targetInfo.cbSize = (uint)Marshal.SizeOf(targetInfo);
                targetInfo.dlo = 1u;
                targetInfo.LaunchFlags = 97u;
                targetInfo.guidLaunchDebugEngine = new Guid((string)StringTable2.TextAt153598Len72());

                // The buffer holds exactly one structure, which matches the target count of 1
                // passed to LaunchDebugTargets2.
                IntPtr targetPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VsDebugTargetInfo2)));
                try
                {
                    // false is correct here because the buffer was just allocated and has no
                    // earlier contents to release.
                    Marshal.StructureToPtr(targetInfo, targetPointer, false);
                    try
                    {
                        int result = m_Debugger.LaunchDebugTargets2(1u, targetPointer);
                        if (result != 0)
                        {
                            // A failing HRESULT is turned into an exception so that it reaches the
                            // message box below.
                            Marshal.ThrowExceptionForHR(result);
                        }
                    }
                    finally
                    {
                        // DestroyStructure frees the strings that StructureToPtr allocated for the
                        // string fields. FreeHGlobal must run after it to release the buffer
                        // itself.
                        Marshal.DestroyStructure(targetPointer, typeof(VsDebugTargetInfo2));
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(targetPointer);
                }
            }
            catch (OutOfMemoryException)
            {
                // Fatal runtime exceptions are rethrown. Any other failure is shown to the user
                // with the file name and the exception message.
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (ExecutionEngineException)
            {
                throw;
            }
            catch (Exception ex)
            {
                MessageBoxHelper.Show(m_Win32Window, Messages.DebugLaunchFailed(), Path.GetFileName(fileName), ex.Message);
            }
        }

        public CommandState Status
        {
            get
            {
                Initialize();
                if (m_Debugger == null)
                {
                    return CommandState.Disabled;
                }
                return CommandState.Enabled;
            }
        }

        public void Run()
        {
            Initialize();
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // This is null on the first run, so the dialog opens with no file name.
                dialog.FileName = m_LastFileName;
                dialog.CheckFileExists = true;
                dialog.Filter = (string)StringTable2.TextAt152656Len60();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LaunchDebugger(dialog.FileName);
                    // The path is remembered even when the launch failed, because LaunchDebugger
                    // handles its own errors and returns normally.
                    m_LastFileName = dialog.FileName;
                }
            }
        }
    }
}
