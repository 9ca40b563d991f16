using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLToolsUI
{
    /// <summary>
    /// Static tools for application UI
    /// </summary>
    public static class UITools
    {
        /// <summary>
        /// Delegate for invoking Custom Startup actions
        /// </summary>
        public delegate void CustomStartupActions();

        /// <summary>
        /// Start your application. 
        /// This function contains all the default Zalrilio code that is typically used to start a Zalrilio Windows UI application.
        /// A small delegate is provided for any custom startup activities you may need. 
        /// </summary>
        /// <param name="args">Standard Main()(string[]args) arguments</param>
        /// <param name="csua">Additional startup code to execute</param>
        public static void StartApplication(string[] args, CustomStartupActions csua)
        {
            // The handlers are attached before anything else runs, so failures in the splash
            // screen and the main form are logged as well. ThreadException only takes effect for
            // exceptions raised on UI threads.
            Application.EnableVisualStyles();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            var splash = SplashScreen.ShowSplashScreen(ApplicationConfiguration.ImageRepository.ProductImage,
                ApplicationConfiguration.ProductIcon, ApplicationConfiguration.ProductName, ApplicationConfiguration.CopyrightText,
                ApplicationConfiguration.AssemblyVersion, ApplicationConfiguration.Licensing.Licence.Activated,
                ApplicationConfiguration.Licensing.Licence.Edition);

            UserLookAndFeel.Default.UseWindowsXPTheme = true;
            UserLookAndFeel.Default.Style = LookAndFeelStyle.Flat;

            MainForm.MainForm _form = new MainForm.MainForm();
            // The form is published before custom startup actions run, so those actions can reach
            // it through ApplicationConfiguration.
            ApplicationConfiguration.MainForm = _form;

            SQLServerInstances.Init();

            // run any custom startup stuff your application may need...
            if (csua != null)
            {
                csua();
            }

            // The message filters are added once here and stay active for the life of the
            // application.
            Application.AddMessageFilter(new NavigationKeyFilter());
            Application.AddMessageFilter(new KeyboardMessageFilter());

            ProgramInstalledLocation.RegisterInstalledProgram(
                new InstalledProgram(
                    ApplicationConfiguration.ProductName, 
                    (uint)ApplicationConfiguration.AssemblyVersion.Major, 
                    (uint)ApplicationConfiguration.AssemblyVersion.Minor), 
                Application.ExecutablePath);

            // Show the main form
            ApplicationConfiguration.MainForm.Show();
            // need to explicitly create the form
            if (!ApplicationConfiguration.MainForm.IsDisposed)
                ApplicationConfiguration.MainForm.CreateControl();
            // The splash is disposed only after the main form's handle exists, which avoids a gap
            // with no window on screen.
            splash.Hide();
            splash.Dispose();

            // Startup code may already have closed the main form. In that case the arguments are
            // ignored and Application.Run is skipped.
            if (!ApplicationConfiguration.MainForm.IsDisposed)
            	if (args.Length > 0 && !string.IsNullOrEmpty(args[0]))
            	{
            		string paramFlag = args[0].ToLowerInvariant();
            		switch (paramFlag)
            		{
						case "/projectchooser":
							ApplicationConfiguration.MainForm.ShowChooseProject();
				   			break;
						default:
				  		{
				     		// OK, so the first parameter must be a path that we are supposed to open.
							// see if the 2nd parameter is an optional Compare flag
							bool autoCompare = false;
	            			if(args.Length > 1 && !string.IsNullOrEmpty(args[1]))
							{
								string optionalParam = args[1].ToLowerInvariant();
				    			// This is a substring test, so any second argument containing
				    			// "compare" turns on auto-compare.
				    			if(optionalParam.Contains("compare"))
									autoCompare = true;
				   			}
				     		// Any first argument other than "/projectchooser" is treated as a
				     		// project path and is passed unchanged, keeping its original case.
				     		ApplicationConfiguration.MainForm.LoadProject(args[0], autoCompare, true);
				  			break;
				  		}
						}
            	}
            	else
					ApplicationConfiguration.MainForm.ShowProject();			// start it up on the Project page...
            
            if (!ApplicationConfiguration.MainForm.IsDisposed)
            	Application.Run(ApplicationConfiguration.MainForm);
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Logger.UI.LogFatal(e.Exception, string.Format("Exception in main thread"));
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.UI.LogFatal(e.ExceptionObject as Exception, string.Format("Exception in thread {0} '{1}'", System.Threading.Thread.CurrentThread.ManagedThreadId, System.Threading.Thread.CurrentThread.Name));
        }
    }
}
