using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Transfer;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;

namespace ZalriLio.Profiler.UI
{

    /// <summary>
    /// This class gets loaded by the ParamHost program.
    /// </summary>
    public class ParameterInjectionController : MarshalByRefObject, IParameterInjectionController
    {
        /// <summary>
        /// Returns an instance of the remote ParameterInjectionController object
        /// </summary>
        /// <returns>A proxy to the remoted instance</returns>
        internal static ParameterInjectionController CreateProxy()
        {
            // The port comes from a setting and falls back to 8084; the helper process must listen
            // on the same port.
            int channelPort = Convert.ToInt32(ProfilerUtilities.ReadSetting("UI Communications Port", 8084));

            IDictionary channelProperties = new Hashtable();
            channelProperties.Add("name", "UIParamChannel");
            // The channel is secure, and the formatter uses the low type filter level for what it
            // deserializes.
            channelProperties.Add("secure", true);

            IDictionary providerProperties = new Hashtable();
            providerProperties["typeFilterLevel"] = "Low";
            BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider(providerProperties, null);

            TcpChannel channel = new TcpChannel(channelProperties, clientProvider, null);
            // A second registration of the channel name "UIParamChannel" in the same domain fails,
            // so this should run only once.
            ChannelServices.RegisterChannel(channel, true);
            Logger.WriteLine((ChannelServices.GetChannel("UIParamChannel") as TcpChannel).IsSecured.ToString());

            ParameterInjectionController remoteController;
            // Activator.GetObject gives a proxy without contacting the server; connection errors
            // show up on the first call, which NoOp can test.
            remoteController = (ParameterInjectionController)Activator.GetObject(typeof(ParameterInjectionController),
                "tcp://127.0.0.1:" + channelPort + "/" + typeof(ParameterInjectionController).ToString());
            return remoteController;
        }


        // Called by the ParamHost once it's set things up
        /// <summary>
        /// Shows a message to the user - for testing purposes
        /// </summary>
        /// <param name="message">The message</param>
        public void ShowMessage(string message)
        {
            Logger.WriteLine("Received message: {0}", message );
            
            // Remote calls arrive on a remoting thread, so all UI work is marshalled to the main
            // form.
            Action showMessageBox = () => MessageBox.Show(message);
            
            Form form = AppSettings.MainWindow;
            form.Invoke(showMessageBox);
        }

        /// <summary>
        /// Loads a project or results file named on the command line
        /// </summary>
        /// <param name="args">The command line arguments</param>
        public void DealWithCommandLineArgs(string[] args)
        {
            // Ensure that the GUI is visible first off
            Logger.WriteLine("PARAMHOST - showing.");
            Form mainForm = AppSettings.MainWindow;
            
            Action showForm = () =>
                                  {
                                      AppSettings.MainWindow.Show();
                                      AppSettings.MainWindow.Activate();
                                  };
            
            // Invoke waits, so the window is shown before the profiling check and any load.
            mainForm.Invoke(showForm);

            // While a session runs the request is dropped after telling the user; nothing is
            // queued.
            if (ProfilerState.GetInstance().IsProfiling)
            {
                Action showMessageBox = () => MessageBox.Show("There is a profiling session running - please wait until it has finished.", "Profiling session", MessageBoxButtons.OK, MessageBoxIcon.Information);
                AppSettings.MainWindow.Invoke(showMessageBox);
                return;
            }

            // Only the first argument is used, and its type is chosen by extension,
            // case-insensitively; other extensions are ignored.
            if (args.Length > 0)
            {
                string filename = args[0];
                if (filename.ToLower().EndsWith(".profiler"))
                {
                    LoadProject(filename);
                    return;
                }
                if (filename.ToLower().EndsWith(".profilerresults"))
                {
                    LoadResults(filename);
                }
            }
        }

        private void LoadResults(string filename)
        {
            Logger.WriteLine("PARAMHOST - LoadResults");

            Form mainForm = AppSettings.MainWindow;
            
            Action showResults = () => MainController.Instance.LoadResults(filename, false);
            
            // BeginInvoke returns to the remote caller straight away; loading errors happen on the
            // UI thread, not in the caller.
            mainForm.BeginInvoke(showResults);
        }

        private void LoadProject(string filename)
        {
            Logger.WriteLine("PARAMHOST - LoadProject");

            Form mainForm = AppSettings.MainWindow;
            
            Action loadProject = () => LoadProjectAndSetFilenameAndLicense( filename );
            mainForm.BeginInvoke(loadProject);
        }

        /// <summary>
        /// Temporary projects are license-checked and not given a file name, so saving them asks
        /// for a new path.
        /// </summary>
        private void LoadProjectAndSetFilenameAndLicense(string filename)
        {
            Project p = ProjectLoader.OpenProjectFromPath(filename);

            if (p != null)
            {
                if (p.IsTemporaryProject)
                {
                    PerformLicenseCheck(p);

                    ProfilerState.GetInstance().SetProjectFile(string.Empty);
                }
                else
                {
                    ProfilerState.GetInstance().SetProjectFile(filename);
                }

                ProfilerState.GetInstance().ChangeProject(p);
            }
        }

        /// <summary>
        /// Loads a project from a byte array, and shows the main UI
        /// </summary>
        /// <param name="projectBytes">Byte array containing the serialized project</param>
        public void LoadProject(byte[] projectBytes)
        {
            Logger.WriteLine("PARAMHOST - LoadProject from serialized data");

            // Because we're crossing an appdomain boundary, the project object we receive is not the original
            // but a copy. We must serialize this, and pass this via another AD boundary to another copy
            Project p = Project.CreateFromByteToArray(projectBytes);
            
            if (p != null)
            {
                // The wizard is closed before the project is queued to load.
                MainController.Instance.CloseWizard();
                Form mainForm = AppSettings.MainWindow;
                Action loadProject = () => LoadProjectInvoked(projectBytes);
                mainForm.BeginInvoke(loadProject); 
            }
        }

        private void LoadProjectInvoked(byte[] projectBytes)
        {
            Logger.WriteLine("LoadProjectInvoked running on thread {0}", Thread.CurrentThread.Name);

            AppSettings.MainWindow.Activate();

            // We have to deserialize this in the same AD as the UI here
            Project p = Project.CreateFromByteToArray(projectBytes);

            if (p != null)
            {
                PerformLicenseCheck(p);
                ProfilerState.GetInstance().ChangeProject(p);
                // ChangeProject runs before the file name is cleared, so ProjectChanged handlers
                // still see the old file name.
                ProfilerState.GetInstance().SetProjectFile(string.Empty);
            }
        }

        /// <summary>
        /// Only warns; it never stops the project from loading. Licence types without a case show
        /// nothing.
        /// </summary>
        private void PerformLicenseCheck(Project p)
        {
            switch (AppSettings.CurrentLicenseType)
            {
                case LicenseType.Unlicensed:
                    MessageBox.Show("You are currently running an unlicensed version of ANTS Profiler. You will not be able to profile applications.", "ANTS Profiler 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case LicenseType.Standard:
                    if (p.ProfilerType == ProfilerType.Memory)
                    {
                        MessageBox.Show(Resources.MemoryNotInStandardModeWarning, "ANTS Profiler 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    break;
            }
        }


        /// <summary>
        /// Allows us to test connections
        /// </summary>
        public void NoOp()
        {
        }

    }
}
