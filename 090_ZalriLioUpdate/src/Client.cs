using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;

namespace ZalriLio.Update
{
    /// <summary>
    /// A Client for ZalriLio.Update. Named UpdateClient, as the namespace ZalriLio.Update.Client
    /// holds the newer client in the same assembly.
    /// </summary>
	public class UpdateClient
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateClient"/> class.
        /// </summary>
        [Obsolete("Please use the new OpenDialog and CheckSysTray methods", true)]
        public UpdateClient()
		{
            throw new NotImplementedException("Please use the new OpenDialog and CheckSysTray methods");
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateClient"/> class.
        /// </summary>
        /// <param name="culture">The culture.</param>
        [Obsolete("Please use the new OpenDialog and CheckSysTray methods", true)]
        public UpdateClient(string culture)
		{
            throw new NotImplementedException("Please use the new OpenDialog and CheckSysTray methods");
		}

        /// <summary>
        /// Checks for updates.
        /// </summary>
        /// <param name="downloadName">Name of the download.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="bundleMajorVersion">Major version of the bundle.</param>
        /// <param name="licenseMajorVersion">Major version of the license.</param>
        /// <param name="licenseMinorVersion">Minor version of the license.</param>
        [Obsolete("Please use the new OpenDialog and CheckSysTray methods", true)]
        public void CheckForUpdates(string downloadName, string productName, int bundleMajorVersion, int licenseMajorVersion, int licenseMinorVersion)
		{
            throw new NotImplementedException("Please use the new OpenDialog and CheckSysTray methods");
		}

		
		#region Public methods
		/// <summary>
		/// Opens the dialog. It sets up a new dialog that begins loading updates when the dialog is visible.
		/// </summary>
		/// <param name="callingApp">The calling app.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="applicationName">The name of the application.</param>
		/// <param name="major">The major.</param>
		/// <param name="minor">The minor.</param>
		/// <param name="build">The build.</param>
		/// <param name="revision">The revision.</param>
        [Obsolete("Please use the version information obtained from the assembly")]
        public static void OpenDialog(IWin32Window callingApp, Icon icon, string applicationName, int major, int minor, int build, int revision)
		{
            OpenDialog(callingApp, icon, applicationName, applicationName, new Version(major, minor, build, revision));
		}

        /// <summary>
        /// Opens the dialog. It sets up a new dialog that begins loading updates when the dialog is visible.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        /// <param name="major">The major.</param>
        /// <param name="minor">The minor.</param>
        /// <param name="build">The build.</param>
        /// <param name="revision">The revision.</param>
        [Obsolete("Please use the version information obtained from the assembly")]
        public static void OpenDialog(IWin32Window callingApp, Icon icon, string internalName, string displayName, int major, int minor, int build, int revision)
		{
			OpenDialog(callingApp, icon, internalName, displayName, new Version(major, minor, build, revision));
		}

		/// <summary>
		/// Checks the sys tray for future updates.
		/// </summary>
		/// <param name="callingApp">The calling app.</param>
		/// <param name="icon">The icon.</param>
        /// <param name="applicationName">The name of the application checking for updates.  Also used as the display name.</param>
		/// <param name="major">The major.</param>
		/// <param name="minor">The minor.</param>
		/// <param name="build">The build.</param>
		/// <param name="revision">The revision.</param>
        [Obsolete("DANGER WILL ROBINSON!  This overload is obsolete, because it encouraged bad behaviour: it didn't force you to provide something that had a BeginInvoke method.  This meant that sometimes the check for updates would be done in the UI thread.  This causes (1) a delay when starting the application (especially if the network connection, DNS, and/or proxy servers are dodgy), see: UC-156, SP-2900, SOC-553; (2) any bugs in this method that result in hanging will cause the whole app to hang (rather than just a background thread), see: UC-155, SOC-726")]
        public static void CheckSysTray(IWin32Window callingApp, Icon icon, string applicationName, int major, int minor, int build, int revision)
		{
            CheckSysTray(callingApp, icon, applicationName, applicationName, new Version(major, minor, build, revision));
		}

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        /// <param name="major">The major.</param>
        /// <param name="minor">The minor.</param>
        /// <param name="build">The build.</param>
        /// <param name="revision">The revision.</param>
        [Obsolete("DANGER WILL ROBINSON!  This overload is obsolete, because it encouraged bad behaviour: it didn't force you to provide something that had a BeginInvoke method.  This meant that sometimes the check for updates would be done in the UI thread.  This causes (1) a delay when starting the application (especially if the network connection, DNS, and/or proxy servers are dodgy), see: UC-156, SP-2900, SOC-553; (2) any bugs in this method that result in hanging will cause the whole app to hang (rather than just a background thread), see: UC-155, SOC-726")]
        public static void CheckSysTray(IWin32Window callingApp, Icon icon, string internalName, string displayName, int major, int minor, int build, int revision)
		{
            CheckSysTray(callingApp, icon, internalName, displayName, new Version(major, minor, build, revision));
		}

        /// <summary>
        /// Opens the dialog. It sets up a new dialog that begins loading updates when the dialog is visible.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="applicationName">The name of the application.</param>
        public static void OpenDialog(IWin32Window callingApp, Icon icon, string applicationName)
        {
            // GetCallingAssembly is taken inside the public overload so that the version comes
            // from the host assembly, not from this library. Moving the call into a shared helper
            // would report this library's version instead.
            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            OpenDialog(callingApp, icon, applicationName, applicationName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Opens the dialog. It sets up a new dialog that begins loading updates when the dialog is visible.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        public static void OpenDialog(IWin32Window callingApp, Icon icon, string internalName, string displayName)
        {
            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            OpenDialog(callingApp, icon, internalName, displayName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="applicationName">The name of the application checking for updates.  Also used as the display name.</param>
        [Obsolete("DANGER WILL ROBINSON!  This overload is obsolete, because it encouraged bad behaviour: it didn't force you to provide something that had a BeginInvoke method.  This meant that sometimes the check for updates would be done in the UI thread.  This causes (1) a delay when starting the application (especially if the network connection, DNS, and/or proxy servers are dodgy), see: UC-156, SP-2900, SOC-553; (2) any bugs in this method that result in hanging will cause the whole app to hang (rather than just a background thread), see: UC-155, SOC-726")]
        public static void CheckSysTray(IWin32Window callingApp, Icon icon, string applicationName)
        {
            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(callingApp, icon, applicationName, applicationName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="callingApp">The calling app.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        [Obsolete("DANGER WILL ROBINSON!  This overload is obsolete, because it encouraged bad behaviour: it didn't force you to provide something that had a BeginInvoke method.  This meant that sometimes the check for updates would be done in the UI thread.  This causes (1) a delay when starting the application (especially if the network connection, DNS, and/or proxy servers are dodgy), see: UC-156, SP-2900, SOC-553; (2) any bugs in this method that result in hanging will cause the whole app to hang (rather than just a background thread), see: UC-155, SOC-726")]
        public static void CheckSysTray(IWin32Window callingApp, Icon icon, string internalName, string displayName)
        {
            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(callingApp, icon, internalName, displayName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="control">An object that represents the thread to invoke the check for updates on (null is not allowed)</param>
        /// <param name="icon">The icon.</param>
        /// <param name="applicationName">The name of the application checking for updates.  Also used as the display name.</param>
        public static void CheckSysTray(Control control, Icon icon, string applicationName)
        {
            // Validation runs before any work so that a null, disposed or handle-less control
            // fails at the call site. Otherwise the worker thread would find it unusable later and
            // drop the result silently.
            ValidateControlIsForUiThread(control);

            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(CheckType.OnlyIfUserHasAgreedAnd14DaysHavePassed, control, icon, applicationName, applicationName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="control">An object that represents the thread to invoke the check for updates on (null is not allowed)</param>
        /// <param name="checkType">Type of check being performed</param>
        /// <param name="icon">The icon.</param>
        /// <param name="applicationName">The name of the application checking for updates.  Also used as the display name.</param>
        public static void CheckSysTray(CheckType checkType, Control control, Icon icon, string applicationName)
        {
            ValidateControlIsForUiThread(control);

            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(checkType, control, icon, applicationName, applicationName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }
        
        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="control">An object that represents the thread to invoke the check for updates on (null is not allowed)</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        public static void CheckSysTray(Control control, Icon icon, string internalName, string displayName)
        {
            ValidateControlIsForUiThread(control);

            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(CheckType.OnlyIfUserHasAgreedAnd14DaysHavePassed, control, icon, internalName, displayName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }

        /// <summary>
        /// Checks the sys tray for future updates.
        /// </summary>
        /// <param name="control">An object that represents the thread to invoke the check for updates on (null is not allowed)</param>
        /// <param name="checkType">Type of check being performed</param>
        /// <param name="icon">The icon.</param>
        /// <param name="internalName">The name of the product to check for</param>
        /// <param name="displayName">The name of the product to display</param>
        public static void CheckSysTray(CheckType checkType, Control control, Icon icon, string internalName, string displayName)
        {
            ValidateControlIsForUiThread(control);

            System.Version v = Assembly.GetCallingAssembly().GetName().Version;
            CheckSysTray(checkType, control, icon, internalName, displayName, new Version(v.Major, v.Minor, v.Build, v.Revision));
        }
		
        /// <summary>
		/// Tries to check for an new update.
		/// </summary>
		/// <param name="applicationName">Name of the application.</param>
		/// <param name="major">The major.</param>
		/// <param name="minor">The minor.</param>
		/// <param name="build">The build.</param>
		/// <param name="revision">The revision.</param>
		/// <returns></returns>
        public static ApplicationUpdate TryCheckForUpdate(string applicationName, int major, int minor, int build, int revision)
		{
            return TryCheckForUpdate(applicationName, applicationName, new Version(major, minor, build, revision));
		}

        /// <summary>
        /// Tries to check for an new update.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="version">The version of the provided application</param>
        /// <returns></returns>
        public static ApplicationUpdate TryCheckForUpdate(string applicationName, Version version)
        {
            return TryCheckForUpdate(applicationName, applicationName, version);
        }		
		/// <summary>
		/// Trys to get the latest version.
		/// </summary>
		/// <param name="applicationName">Name of the application.</param>
		/// <returns></returns>
		public static ApplicationUpdate TryGetLatestVersion(string applicationName)
		{
			return TryCheckForUpdate(applicationName, applicationName, new Version(0, 0, 0, 0));
		}
		#endregion
		
		#region Private methods		
		/// <summary>
		/// Invoke requires a live window handle. A control that is disposing, disposed or not yet
		/// created cannot receive the marshalled result.
		/// </summary>
		static void ValidateControlIsForUiThread(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (control.Disposing)
				throw new ArgumentException("Disposing returned true", "control");
			if (control.IsDisposed)
				throw new ArgumentException("IsDisposed returned true", "control");
			if (!control.IsHandleCreated)
				throw new ArgumentException("IsHandleCreated returned false", "control");
		}		
		/// <summary>
		/// Opens the dialog internal.
		/// </summary>
		/// <param name="callingApp">The calling app.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="internalName">Name of the product.</param>
		/// <param name="displayName">The nice name of the product to display</param>
		/// <param name="version">The version.</param>
		static void OpenDialog(IWin32Window callingApp, Icon icon, string internalName, string displayName, Version version)
		{
			// The last check time is recorded before the dialog is shown, so opening the dialog
			// restarts the background interval whether or not the check succeeds.
			try
			{
				string licKey = StaticMethods.GetLicenseKey();
				string machineID = StaticMethods.GetMachineID(internalName, version.Major);
				StaticMethods.SetLastCheckTime(DateTime.Now, internalName, version.Major);

				UpdateCheckRequest request = UpdateCheckRequest.CreateUpdateCheckRequest(internalName, displayName, licKey, machineID, version);

                OpenDialog openDialog = new OpenDialog(request);
				openDialog.Icon = icon;
                openDialog.ShowDialog(callingApp);
			}
			catch (UnauthorizedAccessException ex)
			{
				ShowError(callingApp, ex);
			}
			catch (FailedHandshakeException ex)
			{
				ShowError(callingApp, ex);
			}
			catch (ApplicationException ex)
			{
				ShowError(callingApp, ex);
			}
			catch (NoLocalUpdateDLLException ex)
			{
				ShowError(callingApp, ex);
			}
			catch (ArgumentException)
			{
                ShowError(callingApp, new Exception(ErrorResource.GenericError));
			}
			catch (IOException ex)
			{
				ShowError(callingApp, ex);
			}
			catch (WebException ex)
			{
				ShowError(callingApp, ex);
			}
		}
		
		/// <summary>
		/// Shows the error.
		/// </summary>
		/// <param name="callingApp">The calling app.</param>
		/// <param name="ex">The exception to show.</param>
		static void ShowError(IWin32Window callingApp, Exception ex)
		{
			ErrorDialog ed = new ErrorDialog(ex);
			ed.ShowDialog(callingApp); 
		}

		/// <summary>
		/// Converts a window handle back to a Control so the shared path can marshal onto its
		/// thread. When callingApp is null, or the handle has no Control, the control is null and
		/// the check later runs synchronously on the calling thread.
		/// </summary>
		static void CheckSysTray(IWin32Window callingApp, Icon icon, string internalName, string displayName, Version version)
		{
            Control c = callingApp == null ? null : Control.FromHandle(callingApp.Handle);

            CheckSysTray(CheckType.OnlyIfUserHasAgreedAnd14DaysHavePassed, c, icon, internalName, displayName, version);
		}

        /// <summary>
        /// Entry point for every tray check. It is best effort: any failure is swallowed so a
        /// background check can never surface an error to the host. OutOfMemoryException,
        /// StackOverflowException and ThreadAbortException are rethrown rather than swallowed.
        /// </summary>
        static void CheckSysTray(CheckType checkType, Control control, Icon icon, string internalName, string displayName, Version version)
        {
            try
            {
                BeginCheckForUpdatesIfNewTimeBetween(checkType, control, icon, internalName, displayName, version);
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                /* We are just checking if there is a new update - yust a best effort statement. */
            }
        }

		static void BeginCheckForUpdatesIfNewTimeBetween(CheckType checkType, Control control, Icon icon, string internalName, string displayName, Version version)
		{
            Control object_to_invoke_check_for_updates_on = control;
            Icon icon_for_check_for_updates = icon;

            // The check proceeds if checkType is Always, or if StaticMethods.IsInDebugMode() is
            // true. Otherwise IsBlackListed must hold and then either the time check is waived or
            // the interval has passed. Note that && binds tighter than ||, so the debug-mode test
            // stands alone and does not require IsBlackListed.
            if (checkType == CheckType.Always ||
                (StaticMethods.IsBlackListed(internalName, version.Major) &&
                (checkType == CheckType.OnlyIfUserHasAgreedRegardlessOfTime || IsNewTimeBetweenService(internalName, version.Major)) || StaticMethods.IsInDebugMode()))
	      	{
				string licKey = StaticMethods.GetLicenseKey();
				string machineID = StaticMethods.GetMachineID(internalName, version.Major);	
				UpdateCheckRequest request = UpdateCheckRequest.CreateUpdateCheckRequest(internalName, displayName, licKey, machineID,  version);
	
				request.StartupCheck = true;

				// The last check time is recorded before the service call. A check that then fails
				// still restarts the interval.
				StaticMethods.SetLastCheckTime(DateTime.Now, internalName, version.Major);

                UpdatesService service = new UpdatesService();
                List<ApplicationUpdate> updates = null;
                // With no control there is no thread to marshal back to. The service call and the
                // UpdateAvailable notice therefore run on the caller's thread, which blocks for
                // the whole network round trip.
                if (object_to_invoke_check_for_updates_on == null)
                {
                    updates = service.CheckForUpdate(request);
                    if (updates != null && updates.Count > 0)
                    {
                        UpdateAvailable upAv = new UpdateAvailable(icon_for_check_for_updates, request, updates);
                        upAv.Show(object_to_invoke_check_for_updates_on);
                    }
                }
                else
                {
			        // The service call runs on a new thread so the UI thread is not held up by the
			        // network. The result is shown through Control.Invoke so UpdateAvailable is
			        // created on the control's thread.
			        Thread thread = new Thread(new ThreadStart(delegate(){
                        MethodInvoker handler = null;
                        try
                        {
                            updates = service.CheckForUpdate(request);
                            // The control may have been closed while the request was in flight.
                            // Invoke on a disposed control, or one without a handle, would throw,
                            // so the notice is dropped instead.
                            if (!object_to_invoke_check_for_updates_on.Disposing
                                && !object_to_invoke_check_for_updates_on.IsDisposed
                                && object_to_invoke_check_for_updates_on.IsHandleCreated)
                            {
                                if (handler == null)
                                    handler = new MethodInvoker(() =>
                                    {
                                        if (updates != null && updates.Count > 0)
                                        {
                                            UpdateAvailable upAv = new UpdateAvailable(icon_for_check_for_updates, request, updates);
                                            upAv.Show(object_to_invoke_check_for_updates_on);
                                        }
                                    });
                                object_to_invoke_check_for_updates_on.Invoke( handler );
                            }
                        }
                        catch( ThreadAbortException )
                        {
                        }
                        catch ( Exception )
                        {
                        }
                    } ));
			        thread.IsBackground = true;
			        thread.Start();
                }
			}
		}

		/// <summary>
		/// Trys to check for an update.
		/// </summary>
		/// <param name="internalName">Name of the product.</param>
		/// <param name="displayName">The name of the product to display</param>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		static ApplicationUpdate TryCheckForUpdate(string internalName, string displayName, Version version)
		{
			string licKey = StaticMethods.GetLicenseKey();
			string machineID = StaticMethods.GetMachineID(internalName, version.Major);
	
			UpdateCheckRequest request = UpdateCheckRequest.CreateUpdateCheckRequest(internalName, displayName, licKey, machineID,  version);
			request.StartupCheck = false;
	
			UpdatesService service = new UpdatesService();
				
			List<ApplicationUpdate> updates = service.CheckForUpdate(request);

			// The newest update wins by Version comparison. When two updates have equal versions,
			// the first in the service's order is kept. The method returns null when the service
			// returns null or an empty list.
			ApplicationUpdate latest = null;

			if (updates != null && updates.Count > 0)
			{
				foreach (ApplicationUpdate update in updates)
				{
					if (latest == null 
						|| update.Version > latest.Version)
						latest = update;
				}
			}

			return latest;
		}
		
		/// <summary>
		/// Determines if the the time between service has past
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [is new time between service] [the specified product name]; otherwise, <c>false</c>.
		/// </returns>
		static bool IsNewTimeBetweenService(string productName, int majorVersion)
		{
			// A value of -1 means automatic checking is off for this product and major version, so
			// no interval-based check is due.
			int tBetweenCheck = StaticMethods.GetTimeBetweenChecks(productName, majorVersion); //// time between check in days
			if (tBetweenCheck == -1)  //never has any checked been executed on this machine
				return false; //auto localhost checking is turned off
			// For example, a last check at noon on day 1 with an interval of 14 becomes due from
			// noon on day 15.
			DateTime nextLegalCheck = StaticMethods.GetLastCheckTime(productName, majorVersion).AddDays(tBetweenCheck); //nxttime = lastChecktime_datetime + time between checks
			// The comparison uses <=, so the check is due at exactly the interval boundary, not
			// only after it.
			return nextLegalCheck <= DateTime.Now;
		}
        #endregion

        internal static void OpenReportSite()
        {
            try
            {
                // Win32Exception is raised when no program is registered to open the address. It
                // is ignored so that a missing browser does not raise a second error.
                Process.Start(StringResource.HelpUrl);
            }
            catch (Win32Exception)
            {
            }
        }

        /// <summary>
        /// Determines whether a product check for new updates should happen, based on immediate/asynchronous behaviour.
        /// </summary>
        public enum CheckType
        {
            /// <summary>
            /// Only if user has agreed and 14 days has expired
            /// </summary>
            OnlyIfUserHasAgreedAnd14DaysHavePassed,
            /// <summary>
            /// Only if user has agreed, and regardless of expiry period
            /// </summary>
            OnlyIfUserHasAgreedRegardlessOfTime,
            /// <summary>
            /// Always perform check, regardless of user preferences or expiry period
            /// </summary>
            Always
        };
    }
}
