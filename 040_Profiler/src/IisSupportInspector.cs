/*
 * Decides whether IIS can run on the local Windows installation, whether it is installed and
 * running, and which IIS version applies, caching each answer for the life of the instance under
 * one lock. IsIisSupportedOnInstalledOS detects the OS once and maps major version, minor version
 * and edition to a supported flag, or leaves a FriendlyErrorMessage. GetInstalledIisVersionInfo
 * requires that flag, maps the OS version to an IIS version, and builds its result from the
 * metabase isolation setting, process and service checks, and the presence of inetinfo.exe.
 * IsIisInstalled and GetAllPossibleIisVersionInfos build on that result, and static key objects
 * make some log warnings appear only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using log4net;
using ZalriLio.Profiler.Base;
using ZalriLio.Profiler.IISSupport;
using ZalriLio.Profiler.IISSupport.Local;
using ZalriLio.Profiler.Logging;
using ZalriLio.Profiler.OS;
using ZalriLio.Profiler.Services;

/// <summary>
/// Inspects the local machine for IIS support.
/// </summary>
class IisSupportInspector : IisInspectorBase
{
	/// <summary>
	/// Static so that the static detection helpers below can log as well as the instance members.
	/// </summary>
	private static readonly ILog log = LogService.GetLogger("ZalriLio.Profiler.IISSupport.Local.LocalIisInspector");
	/// <summary>
	/// Guards every cached field. The public members take it and call each other while holding it,
	/// which works because Monitor locks are re-entrant on the same thread.
	/// </summary>
	private readonly object syncRoot = new Object();

	#region IIISInspector Members

	/// <summary>
	/// Gets a value indicating whether the installed operating system is one that IIS is supported on.
	/// Supported and verified: Windows 2000 Professional, Windows Server 2003 Standard, Windows XP Professional
	/// Supported but unverified: Vista Ultimate, WS 2008
	/// Unsupported: Windows XP Home, 
	/// </summary>
	/// <value>True if IIS is supported on the installed OS</value>
	/// <remarks>
	/// If this property returns false then attempting to access the installed IIS version information via
	/// <see cref="GetInstalledIisVersionInfo"/> will cause an exception to be thrown.
	/// </remarks>
	public override bool IsIisSupportedOnInstalledOS
	{
		get
		{
			lock (syncRoot)
			{
				// A null OS version means detection has not run yet. After a completed attempt the
				// field is non-null, even when detection fails through UnknownWindowsOsVersion, so
				// later calls just return the stored flag. Any exception type other than the one
				// caught below propagates, and if it is thrown before the assignment it leaves the
				// field null so the next call retries.
				if (this.operatingSystemVersionDetectedByHeuristic == null)
				{
					// Stays false unless a branch below positively recognises a supported edition;
					// every rejecting branch records a FriendlyErrorMessage instead.
					var isSupported = false;

					try
					{
						var windowsVersionInspectorFactory = new WindowsVersionInspectorFactory();
						var windowsVersionInspector = windowsVersionInspectorFactory.CreateWindowsVersionInspector();
						this.operatingSystemVersionDetectedByHeuristic = windowsVersionInspector.GetWindowsOsVersion();

						// Major 5 covers Windows 2000 (5.0), XP (5.1) and Server 2003 or XP x64
						// (5.2); major 6 covers Vista and Server 2008; any other major number is
						// rejected with both version numbers in the message.
						switch (this.operatingSystemVersionDetectedByHeuristic.MajorVersion)
						{
							case 5:
								switch (this.operatingSystemVersionDetectedByHeuristic.MinorVersion)
								{
									case 0: // Windows 2000
										// The version object must also be the Windows 2000 type
										// for its edition to be read; a 5.0 version of any other
										// type gets the unknown-problem message instead of an
										// edition message.
										if (this.operatingSystemVersionDetectedByHeuristic is IWindows2000Version)
										{
											var w2kVer = (IWindows2000Version)this.operatingSystemVersionDetectedByHeuristic;
											switch (w2kVer.Edition)
											{
												case Windows2000Edition.Professional:
												case Windows2000Edition.DatacenterServer:
												case Windows2000Edition.AdvancedServer:
												case Windows2000Edition.Server:
													// Support - IIS 5.0
													isSupported = true;
													break;

												case Windows2000Edition.Unknown:
												default:
													this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownWin2KEdition;
													break;
											}
										}
										else
										{
											this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownProblemWin2KEdition;
										}
										break;

									case 1: // Windows XP
										IWindowsXPVersion winXPVer;
										// A 64-bit 5.1 system is accepted without looking at the
										// edition, and GetInstalledIisVersionInfo maps this same
										// case to IIS 6 rather than IIS 5.1.
										if (this.operatingSystemVersionDetectedByHeuristic.Bitness == 64)
										{
											isSupported = true;
										}
										else if ((winXPVer = this.operatingSystemVersionDetectedByHeuristic as IWindowsXPVersion) != null)
										{
											switch (winXPVer.Edition)
											{
												case WindowsXPEdition.Professional:
													//Support - IIS 5.1
													isSupported = true;
													break;

												case WindowsXPEdition.Home:
													// Home is the only XP edition rejected by name, and
													// the edition value is formatted into the message.
													this.FriendlyErrorMessage = String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.UnsupportedXPVersion, winXPVer.Edition);
													break;

												case WindowsXPEdition.Unknown:
												default:
													this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownXPEdition;
													break;
											}
										}
										else
										{
											this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownProblemXPEdition;
										}
										break;

									case 2: // Windows .NET Server 2003 - Server OS, but may also be XP 64
										if (this.operatingSystemVersionDetectedByHeuristic is IWindowsServer2003Version)
										{
											IWindowsServer2003Version ws2003 = (IWindowsServer2003Version)this.operatingSystemVersionDetectedByHeuristic;
											switch (ws2003.Edition)
											{
												case WindowsServer2003Edition.DatacenterIA64:
												case WindowsServer2003Edition.EnterpriseIA64:
												case WindowsServer2003Edition.DatacenterX64:
												case WindowsServer2003Edition.EnterpriseX64:
												case WindowsServer2003Edition.ComputeCluster:
												case WindowsServer2003Edition.Datacenter:
												case WindowsServer2003Edition.Enterprise:
												case WindowsServer2003Edition.Web:
												case WindowsServer2003Edition.Standard:
													// Support - IIS 6
													isSupported = true;
													break;

												case WindowsServer2003Edition.Unknown:
												default:
													this.FriendlyErrorMessage = LocalIisInspectorStrings.Unknown2K3Edition;
													break;
											}
										}
										else if (this.operatingSystemVersionDetectedByHeuristic is IWindowsXPVersion)
										{
											// A 5.2 version object typed as XP rather than Server
											// 2003 is accepted regardless of edition, matching the
											// 64-bit XP case above.
											isSupported = true;
										}
										else
										{
											this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownProblem2K3Edition;
										}
										break;

									default:
										// A major 5 version with a minor number above 2 gets the
										// maybe-unsupported message, unlike unknown major
										// versions, which get the definite one below.
										this.FriendlyErrorMessage = LocalIisInspectorStrings.MaybeUnsupportedWindowsVersion;
										break;
								}
								break;
							case 6:
								// Major 6 is split on IsServerOS first, so the server flag decides
								// which edition list applies. For example, an Enterprise edition
								// is accepted on the client path but rejected on the server path.
								if (this.operatingSystemVersionDetectedByHeuristic.IsServerOS)
								{
									if (this.operatingSystemVersionDetectedByHeuristic is IWindows6Version)
									{
										Windows6Edition edition = ((IWindows6Version)this.operatingSystemVersionDetectedByHeuristic).Edition;
										switch (edition)
										{
											case Windows6Edition.StandardServer:
											case Windows6Edition.DatacenterServer:
											case Windows6Edition.SmallBusinessServer:
											case Windows6Edition.EnterpriseServer:
											case Windows6Edition.DatacenterServerCore:
											case Windows6Edition.StandardServerCore:
											case Windows6Edition.EnterpriseServerCore:
											case Windows6Edition.EnterpriseServerIA64:
											case Windows6Edition.WebServer:
											case Windows6Edition.ClusterServer:
											case Windows6Edition.HomeServer:
											case Windows6Edition.StorageExpressServer:
											case Windows6Edition.StorageStandardServer:
											case Windows6Edition.StorageWorkgroupServer:
											case Windows6Edition.StorageEnterpriseServer:
											case Windows6Edition.ServerForSmallBusiness:
											case Windows6Edition.WebServerCore:
											case Windows6Edition.MediumBusinessServerManagement:
											case Windows6Edition.MediumBusinessServerSecurity:
											case Windows6Edition.MediumBusinessServerMessaging:
											case Windows6Edition.ServerForSmallBusinessV:
											case Windows6Edition.StandardServerV:
											case Windows6Edition.DatacenterServerV:
											case Windows6Edition.EnterpriseServerV:
											case Windows6Edition.DatacenterServerCoreV:
											case Windows6Edition.StandardServerCoreV:
											case Windows6Edition.EnterpriseServerCoreV:
											case Windows6Edition.HyperV:
												// Supported IIS 7.0
												isSupported = true;
												break;
											// Client editions and Undefined that reach the server
											// path are grouped with default and get the
											// unknown-edition message; only Unlicensed has its own
											// message.
											case Windows6Edition.Undefined:
											case Windows6Edition.Ultimate:
											case Windows6Edition.HomeBasic:
											case Windows6Edition.HomePremium:
											case Windows6Edition.Enterprise:
											case Windows6Edition.HomeBasicN:
											case Windows6Edition.Business:
											case Windows6Edition.Starter:
											case Windows6Edition.BusinessN:
											case Windows6Edition.HomePremiumN:
											case Windows6Edition.EnterpriseN:
											case Windows6Edition.UltimateN:
											default:
												this.FriendlyErrorMessage = LocalIisInspectorStrings.Unknown2008Edition;
												break;
											case Windows6Edition.Unlicensed:
												this.FriendlyErrorMessage = LocalIisInspectorStrings.NotSupportedOnUnlicensed2008;
												break;
										}
									}
									else
									{
										this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownProblem2008Edition;
									}
								}
								else if (this.operatingSystemVersionDetectedByHeuristic is IWindows6Version)
								{
									Windows6Edition edition = ((IWindows6Version)this.operatingSystemVersionDetectedByHeuristic).Edition;
									switch (edition)
									{
										case Windows6Edition.Ultimate:
										case Windows6Edition.HomePremium:
										case Windows6Edition.Enterprise:
										case Windows6Edition.Business:
										case Windows6Edition.BusinessN:
										case Windows6Edition.HomePremiumN:
										case Windows6Edition.EnterpriseN:
										case Windows6Edition.UltimateN:
											// Supported IIS 7.0
											isSupported = true;
											break;

										// Basic, Basic N and Starter are rejected by name with the
										// edition in the message; Unlicensed and any other value
										// get their own messages.
										case Windows6Edition.HomeBasic:
										case Windows6Edition.HomeBasicN:
										case Windows6Edition.Starter:
											this.FriendlyErrorMessage = String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.UnsupportedVistaVersion, ((IWindows6Version)this.operatingSystemVersionDetectedByHeuristic).Edition);
											break;
										case Windows6Edition.Unlicensed:
											this.FriendlyErrorMessage = LocalIisInspectorStrings.NotSupportedOnUnlicensedVista;
											break;
										default:
											this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownVistaEdition;
											break;
									}
								}
								else
								{
									this.FriendlyErrorMessage = LocalIisInspectorStrings.UnknownProblemVistaEdition;
								}
								break;
							default:
								// For example, a detected version 10.0 reaches this branch and
								// both numbers are formatted into the message.
								this.FriendlyErrorMessage = String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.DefinitelyUnsupportedWindowsVersion, this.operatingSystemVersionDetectedByHeuristic.MajorVersion, this.operatingSystemVersionDetectedByHeuristic.MinorVersion);
								break;
						}
					}
					catch (WindowsVersionDetectionException wvde)
					{
						// Fallback - error attempting to detect OS version
						// This class will flag that Windows is not supported
						this.operatingSystemVersionDetectedByHeuristic = new UnknownWindowsOsVersion();
						// The placeholder version makes the null check above pass on later calls,
						// so a failed detection is not repeated and the answer stays unsupported.
						this.FriendlyErrorMessage = String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.ErrOccurredDetectingWindowsVersion, wvde.Message);
						if (log.IsWarnEnabled)
						{
							log.Warn("Unable to determine Windows OS version.", wvde);
						}
					}


					// Logged at warning level whether or not IIS is supported, once per detection
					// run.
					if (log.IsWarnEnabled)
					{
						log.Warn(isSupported ? "IIS is supported on installed OS version" : "IIS is not supported on installed OS version.");
					}

					// Written only inside the first-run block; every later call returns this
					// cached value.
					this.operatingSystemDiscoveredToBeOneThatIisIsSupportedOn = isSupported;
				}

				return this.operatingSystemDiscoveredToBeOneThatIisIsSupportedOn;
			}
		}
	}

	// life of IIS inspector (GC covered)
	private bool operatingSystemDiscoveredToBeOneThatIisIsSupportedOn;
	/// <summary>
	/// Null until the first detection. GetInstalledIisVersionInfo reads its major version, minor
	/// version and bitness, and relies on IsIisSupportedOnInstalledOS to fill it.
	/// </summary>
	private IWindowsOsVersion operatingSystemVersionDetectedByHeuristic;

	/// <summary>
	/// Gets a three-state value that indicates whether IIS supported on the installed OS is installed
	/// </summary>
	/// <value>True if IIS Support on the installed OS is installed, False if IIS Support is not installed, Unknown if there
	/// is not enough information to make a True/False decision.</value>
	/// <remarks>
	/// If the value of this property equals <see cref="TriState.True"/> then accessing the installed IIS version information via
	/// <see cref="GetInstalledIisVersionInfo"/> might successfully return a value.
	/// </remarks>
	public override TriState IsIisInstalled
	{
		get
		{
			lock (this.syncRoot)
			{
				// An unsupported OS short-circuits to False without touching the cached fields,
				// because GetInstalledIisVersionInfo would only throw in that case.
				if (IsIisSupportedOnInstalledOS)
				{
					if (!this.hasProcessedIsIisInstalledAlready)
					{
						// Set before the work so that detection is attempted at most once per
						// instance, even if it throws one of the exceptions caught below or one
						// that propagates.
						this.hasProcessedIsIisInstalledAlready = true;
						try
						{
							IIisVersionInfo iisVersionInfo = this.GetInstalledIisVersionInfo();
							// A null info cannot be classified, so the answer is Unknown.
							if (iisVersionInfo == null)
							{
								this.isIisInstalled = TriState.Unknown;
							}
							else
							{
								// Known IIS versions count as installed only when the info reports
								// itself verified. For example, IIS7 with IsVerified false yields
								// Unknown, not True.
								switch (this.GetInstalledIisVersionInfo().VersionNumber)
								{
									case IisVersionNumber.IIS50:
									case IisVersionNumber.IIS51:
									case IisVersionNumber.IIS6:
									case IisVersionNumber.IIS7:
										this.isIisInstalled = iisVersionInfo.IsVerified ? TriState.True : TriState.Unknown;
										break;

									case IisVersionNumber.NotInstalled:
										// NotInstalled is the only non-exception outcome that
										// yields False, and it also sets the user-facing message.
										this.SetFriendlyErrorMessage(LocalIisInspectorStrings.IisNotInstalled);
										this.isIisInstalled = TriState.False;
										break;

									default:
										this.SetFriendlyErrorMessage(LocalIisInspectorStrings.CannotDetermineIfIisInstalled);
										this.isIisInstalled = TriState.Unknown;
										break;
								}
							}
						}
						catch (IisNotSupportedOnInstalledOSException unsupportedOSException)
						{
							// Exceptions meaning unsupported or not installed map to False, while
							// a failed version lookup maps to Unknown.
							if (log.IsWarnEnabled)
							{
								LogService.ReportWarning(log, unsupportedOSException);
							}
							this.isIisInstalled = TriState.False;
						}
						catch (IisNotInstalledException notInstalledException)
						{
							if (log.IsWarnEnabled)
							{
								LogService.ReportWarning(log, notInstalledException);
							}
							this.isIisInstalled = TriState.False;
						}
						catch (CouldNotDetermineInstalledIisVersionException couldNotDetectVersionException)
						{
							if (log.IsErrorEnabled)
							{
								LogService.ReportError(log, couldNotDetectVersionException);
							}
							this.isIisInstalled = TriState.Unknown;
						}
						catch (COMException comException)
						{
							if (log.IsErrorEnabled)
							{
								LogService.ReportError(log, comException);
							}
							// A COMException, such as one raised while reading the IIS metabase
							// entry in IsInstalledToTheOSFolderStructureTheOSExpects, is also
							// treated as not installed.
							this.isIisInstalled = TriState.False;
						}
					}

					// The one-shot ID is a static key shared by all instances, so the result is
					// logged once for the log service rather than once per call or per instance.
					if (log.IsWarnEnabled && !LogService.GetLogService().HasOneShotMessageBeenReported(hasReportedIsIisInstalledResult))
					{
						LogService.GetLogService().AddIDForReportedOneShotMessage(hasReportedIsIisInstalledResult);
						log.Warn(isIisInstalled == TriState.True ? "Checks confirm that IIS is installed." : (isIisInstalled == TriState.False ? "Checks confirm that IIS is not installed." : "Unable to determine whether or not IIS is installed."));
					}

					return this.isIisInstalled;
				}

				return TriState.False;
			}
		}
	}

	// life of IIS inspector (single operation):
	private bool hasProcessedIsIisInstalledAlready;
	/// <summary>
	/// Meaningful only once hasProcessedIsIisInstalledAlready is true; until then it holds the
	/// enum's default value.
	/// </summary>
	private TriState isIisInstalled;

	/// <summary>
	/// Identity-only key for the one-shot log message; the log service records this object
	/// reference, not any value.
	/// </summary>
	private static readonly object hasReportedIsIisInstalledResult = new object();

	/// <summary>
	/// Determines whether [is installed to the OS folder structure the OS expects] [the specified IIS version number].
	/// </summary>
	/// <param name="iisVersionNumber">The IIS version number.</param>
	/// <returns><c>true</c> if [is installed to the OS folder structure the OS expects] [the specified IIS version number]; otherwise, <c>false</c>.</returns>
	private static bool IsInstalledToTheOSFolderStructureTheOSExpects(IisVersionNumber iisVersionNumber)
	{
		// Only IIS 6 is examined; every other version reports false.
		switch (iisVersionNumber)
		{
			case IisVersionNumber.IIS6:
				// have to check isolation mode to detect if installed correctly
				bool IsolationModeWorkaroundEnabled = false;
				DirectoryEntry DirEntry = null;
				try
				{
					// Reads the w3svc node of the local IIS metabase through the ADSI provider. A
					// COMException from reading it is not caught here and propagates to the
					// caller.
					DirEntry = new DirectoryEntry(@"IIS://localhost/w3svc");
					try
					{
						// A missing property leaves the result false and only logs a warning.
						object IsolationProp = DirEntry.Properties["IIs5IsolationModeEnabled"].Value;
						if (IsolationProp != null)
						{
							// depends on type of prop whether we can just cast it to a bool, or if we use bool.TryParse
							if (IsolationProp is Boolean)
							{
								IsolationModeWorkaroundEnabled = (Boolean)IsolationProp;
							}
							else
							{
								// Non-Boolean values go through their string form. For example,
								// text 'True' becomes 'true' and parses to true, while text such
								// as '1' fails bool.Parse, is logged, and leaves false.
								string IsolationValue = IsolationProp.ToString();
								if (IsolationValue.Length > 0)
								{
									try
									{
										IsolationModeWorkaroundEnabled = bool.Parse((IsolationValue.ToLower()));
									}
									catch (FormatException fe)
									{
										IisSupportInspector.log.Warn(String.Format(CultureInfo.CurrentCulture, "Could not resolve value '{0}' to a boolean when attempting to detect IIS5 isolation mode for IIS 6.", IsolationValue), fe);
									}
								}
								else
								{
									IisSupportInspector.log.Warn("Encountered zero length string value when attempting to detect IIS5 isolation mode for IIS 6.");
								}
							}
						}
						else
						{
							IisSupportInspector.log.Warn(@"Could not find IIs5IsolationModeEnabled value in IIS://localhost/w3svc.");
						}
					}
					catch (System.Security.SecurityException secEx)
					{
						IisSupportInspector.log.Warn("Could not read isolation mode for IIS 6 because the invoking user has insufficient privileges.", secEx);
					}
					catch (UnauthorizedAccessException uaEx)
					{
						IisSupportInspector.log.Warn("Could not read isolation mode for IIS 6 because access was denied.", uaEx);
					}

					// Closed and nulled on the success path so that the finally block skips it. If
					// anything above threw, finally closes it instead and swallows any error from
					// Close, so the original exception keeps propagating.
					DirEntry.Close();
					DirEntry = null;
				}
				finally
				{
					if (DirEntry != null)
					{
						try
						{
							DirEntry.Close();
						}
						catch (System.Exception)
						{
						}
					}
				}
				// True only when the isolation property was found and read as true; every failure
				// path above leaves it false.
				return IsolationModeWorkaroundEnabled;

			default:
				return false;
		}
	}

	/// <summary>
	/// Determines whether the specified iis version number is verified.
	/// </summary>
	/// <param name="iisVersionNumber">The iis version number.</param>
	/// <returns><c>true</c> if the specified iis version number is verified; otherwise, <c>false</c>.</returns>
	private static bool IsVerified(IisVersionNumber iisVersionNumber)
	{
		// A running IIS counts as verification by itself. Only when that check gives False or
		// Unknown does the method fall back to looking for inetinfo.exe on disk.
		if (IsRunningAndInstalledQueryServices(iisVersionNumber)==TriState.True)
		{
			// can't get much more verified than this!
			return true;
		}

		switch (iisVersionNumber)
			{
			// attempt to read the executable file
			case IisVersionNumber.IIS50:
			case IisVersionNumber.IIS51:
			case IisVersionNumber.IIS6:
			case IisVersionNumber.IIS7:
				try
				{
					// Builds the path to inetinfo.exe under the system directory's inetsrv folder.
					// The same file is checked for every listed IIS version, so a missing file
					// makes all of them unverified unless IIS was found running.
					string path = System.IO.Path.Combine(Environment.SystemDirectory, @"inetsrv\inetinfo.exe");
					if (log.IsWarnEnabled)
					{
						log.Warn(String.Format(CultureInfo.CurrentCulture, "Checking for existence of inetinfo.exe at '{0}'", path));
					}
					if (File.Exists(path))
					{							
						if (log.IsWarnEnabled)
						{
							log.Warn("Found inetinfo.exe");
						}
						return true;
					}
				}
				catch (IOException ioe)
				{
					// Each caught exception is logged and falls through to the not-found result,
					// so a failed check reads as unverified rather than throwing.
					LogService.ReportWarning(log, "Caught IOException whilst checking whether IIS installation verified", ioe);
				}
				catch (InvalidOperationException ioe)
				{
					LogService.ReportWarning(log, "Caught InvalidOperationException whilst checking whether IIS installation verified", ioe);
				}
				catch (FormatException fe)
				{
					LogService.ReportWarning(log, "Caught FormatException whilst checking whether IIS installation verified", fe);
				}
				catch (UnauthorizedAccessException uae)
				{
					LogService.ReportWarning(log, "Caught UnauthorizedAccessException whilst checking whether IIS installation verified", uae);
				}

				if (log.IsWarnEnabled)
				{
					log.Warn("Unable to find inetinfo.exe");
				}
				return false;

			default:
				return false;
		}
	}

	/// <summary>
	/// Determines whether inetinfo.exe from the system folder is running.
	/// </summary>
	/// <returns>TriState.True if inetinfo.exe is running; TriState.False if not; TriState.Unknown if the check failed.</returns>
	private static TriState IsInetInfoRunning()
	{
		// Starts as Unknown, so an exception before the scan finishes returns Unknown unless a
		// match had already set it to True.
		TriState isRunning = TriState.Unknown;

		try
		{
			Process[] processes = Process.GetProcesses();

			foreach (Process process in processes)
			{
				// Once a match is found, the remaining processes are not inspected, but the loop
				// keeps going so that each Process object is still disposed.
				if (isRunning != TriState.True)
				{
					string processFileName = process.ProcessName;
					// ProcessName normally has no extension, so both the bare and the .exe form
					// are compared, lower-cased with the current culture.
					if (processFileName != null &&
						(processFileName.ToLower(CultureInfo.CurrentCulture) == "inetinfo.exe" || processFileName.ToLower(CultureInfo.CurrentCulture) == "inetinfo"))
					{
						// Reading MainModule can throw for processes the caller may not inspect.
						// That lands in the general catch below and yields Unknown unless a match
						// came earlier.
						ProcessModule processModule = process.MainModule;
						if (processModule != null)
						{
							string path = processModule.FileName;
							if (path != null)
							{
								path = path.ToLower(CultureInfo.CurrentCulture);
								string systemFolderPath = Environment.SystemDirectory.ToLower(CultureInfo.CurrentCulture);
								// Accepts only the copy under the system directory's inetsrv
								// folder. For example, with system directory
								// 'c:\windows\system32', the path
								// 'c:\windows\system32\inetsrv\inetinfo.exe' matches, while an
								// inetinfo.exe elsewhere leaves the state unchanged.
								if (path.StartsWith(systemFolderPath) && path.EndsWith(@"\inetsrv\inetinfo.exe"))
								{
									isRunning = TriState.True;
								}
							}
						}
					}
				}
				process.Dispose();
			}

			// A completed scan with no match is a definite False.
			if (isRunning != TriState.True)
			{
				isRunning = TriState.False;
			}

			// This one-shot message has its own key, so the running state is logged on the first
			// successful scan only; the error path below logs every time.
			if (log.IsWarnEnabled && !LogService.GetLogService().HasOneShotMessageBeenReported(hasReportedIsRunningStatus))
			{
				LogService.GetLogService().AddIDForReportedOneShotMessage(hasReportedIsRunningStatus);
				log.Warn("Result of check to see if inetinfo.exe running: " + isRunning);
			}

			return isRunning;
		}
			// in the event of error or not being able to query we just return unknown
		catch (OutOfMemoryException)
		{
			// Fatal runtime exceptions are rethrown instead of being turned into Unknown by the
			// general handler below.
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
		catch (Exception e)
		{
			if (log.IsWarnEnabled)
			{
				log.Warn(string.Format(CultureInfo.CurrentCulture, "Exception occurred whilst trying to determine whether or not IIS admin service is running: {0}", e.Message), e);
				log.Warn("Result of check to see if inetinfo.exe running: " + isRunning);
			}
			// Returns whatever state the scan had reached, usually Unknown.
			return isRunning;
		}
	}

	/// <summary>
	/// Determines whether the W3SVC service is running.
	/// </summary>
	/// <returns>TriState.True if W3SVC is running; TriState.False if not; TriState.Unknown if the check failed.</returns>
	private static TriState IsW3SvcRunning()
	{
		// Stays Unknown only if one of the caught exceptions is raised; a completed listing
		// without a running W3SVC becomes False.
		TriState isRunning = TriState.Unknown;

		try
		{
			IList<ServiceInfo> serviceInfos = ServiceInfoFactory.GetAllServices(false);
			foreach (ServiceInfo serviceInfo in serviceInfos)
			{
				// The service name is compared exactly and case-sensitively, and an installed but
				// stopped W3SVC does not count.
				if (serviceInfo.ServiceName == @"W3SVC" && serviceInfo.IsRunning)
				{
					isRunning = TriState.True;
					break;
				}
			}

			if (isRunning == TriState.Unknown)
			{
				isRunning = TriState.False;
			}
		}
			// drop through - if not, we just return unknown
		catch (NotSupportedException e)
		{
			if (log.IsWarnEnabled)
			{
				LogService.ReportWarning(log, "Caught NotSupportedException whilst trying to check if W3SVC running.", e);
			}
		}
		catch (System.Security.SecurityException se)
		{
			if (log.IsWarnEnabled)
			{
				LogService.ReportWarning(log, "Caught SecurityException whilst trying to check if W3SVC running.", se);
			}
		}
		catch (COMException comEx)
		{
			if (log.IsWarnEnabled)
			{
				LogService.ReportWarning(log, "Caught COMException whilst trying to check if W3SVC running.", comEx);
			}
		}
		catch (System.ComponentModel.Win32Exception w32Ex)
		{
			if (log.IsWarnEnabled)
			{
				LogService.ReportWarning(log, "Caught Win32Exception whilst trying to check if W3SVC running.", w32Ex);
			}
		}
		catch (SEHException sehEx)
		{
			if (log.IsWarnEnabled)
			{
				LogService.ReportWarning(log, "Caught SEHException whilst trying to check if W3SVC running.", sehEx);
			}
		}

		// Unlike the inetinfo check, this result is logged on every call.
		if (log.IsWarnEnabled)
		{
			log.Warn(@"Result of check to see if W3SVC running: " + isRunning);
		}

		return isRunning;
	}

	/// <summary>
	/// Combines the process and service checks per IIS version. IIS 5.0, 5.1 and 6 rely on
	/// inetinfo.exe alone; IIS 7 accepts a running inetinfo.exe and otherwise asks about W3SVC; any
	/// other version is False. For example, IIS 7 with inetinfo False and W3SVC Unknown gives
	/// Unknown.
	/// </summary>
	private static TriState IsRunningAndInstalledQueryServices(IisVersionNumber iisVersionNumber)
	{
		TriState isRunning = TriState.Unknown;
		switch (iisVersionNumber)
		{
			case IisVersionNumber.IIS50:
			case IisVersionNumber.IIS51:
			case IisVersionNumber.IIS6:
				isRunning = IsInetInfoRunning();
				break;

			case IisVersionNumber.IIS7:
				TriState iisProccessIsRunning = IsInetInfoRunning();
				switch (iisProccessIsRunning)
				{
					case TriState.True:
						isRunning = TriState.True;
						break;

					default:
						isRunning = IsW3SvcRunning();
						break;
				}
				break;

			default:
				isRunning = TriState.False;
				break;
		}

		// Only the first result per log service is summarised, although IsVerified and
		// WasJustInstalled each call this method during one detection.
		if (log.IsWarnEnabled && !LogService.GetLogService().HasOneShotMessageBeenReported(hasReportedIsRunningAndInstalledQueryServicesResult))
		{
			LogService.GetLogService().AddIDForReportedOneShotMessage(hasReportedIsRunningAndInstalledQueryServicesResult);
			switch (isRunning)
			{
				case TriState.False:
					log.Warn("Checks suggest that IIS does not appear to be running.");
					break;

				case TriState.True:
					log.Warn("Checks confirm that IIS is running.");
					break;

				case TriState.Unknown:
				default:
					log.Warn("Unable to determine if IIS is running - user may not have sufficient privileges to access information.");
					break;
			}
		}

		return isRunning;
	}

	/// <summary>
	/// Reports whether IIS is enabled from the same running checks, turning Unknown into False for
	/// version numbers outside IIS 5.0 to 7. The finally block registers its one-shot ID even when
	/// the checks throw, so its messages appear only on the first call.
	/// </summary>
	private static TriState WasJustInstalled(IisVersionNumber iisVersionNumber)
	{
		bool first;
		try
		{
			// Captured before the finally block registers the ID, so only the first call ever sees
			// true here.
			first = !LogService.GetLogService().HasOneShotMessageBeenReported(hasReportedReasonForJustInstalledResult);

			switch (IsRunningAndInstalledQueryServices(iisVersionNumber))
			{
				case TriState.False:
					if (log.IsWarnEnabled)
					{
						if (first)
						{
							log.Warn("Checks confirm that IIS is not enabled.");
						}
					}
					return TriState.False;

				case TriState.True:
					if (log.IsWarnEnabled)
					{
						if (first)
						{
							log.Warn("Checks confirm that IIS is enabled.");
						}
					}
					return TriState.True;

				default:
					// An Unknown running state stays Unknown for a known IIS version but is
					// reported as False when no IIS version applies.
					switch (iisVersionNumber)
					{
						case IisVersionNumber.IIS50:
						case IisVersionNumber.IIS51:
						case IisVersionNumber.IIS6:
						case IisVersionNumber.IIS7:
							if (log.IsWarnEnabled)
							{
								if (first)
								{
									log.Warn("Unable to determine whether or not IIS is enabled - user may not have sufficient privileges to access information.");
								}
							}
							return TriState.Unknown;

						case IisVersionNumber.NotInstalled:
						case IisVersionNumber.Unknown:
						default:
							if (log.IsWarnEnabled)
							{
								if (first)
								{
									log.Warn("Checks confirm that IIS is not enabled.");
								}
							}
							return TriState.False;
					}
			}
		}
		finally
		{
			LogService.GetLogService().AddIDForReportedOneShotMessage(hasReportedReasonForJustInstalledResult);
		}
	}

// ReSharper disable ArrangeModifiersOrder
	static private readonly object hasReportedReasonForJustInstalledResult = new object();
	/// <summary>
	/// Separate static keys give each helper's summary its own once-only log entry.
	/// </summary>
	static private readonly object hasReportedIsRunningStatus = new object();
	static private readonly object hasReportedIsRunningAndInstalledQueryServicesResult = new object();
// ReSharper restore ArrangeModifiersOrder

	/// <summary>
	/// Gets an <see cref="IIisVersionInfo"/> instance that describes the IIS installation installed on the machine.
	/// </summary>
	public override IIisVersionInfo GetInstalledIisVersionInfo()
	{
		// Evaluated outside the lock, but the property takes the same lock itself and fills
		// operatingSystemVersionDetectedByHeuristic, which the mapping below needs.
		if (!IsIisSupportedOnInstalledOS)
		{
			if (log.IsWarnEnabled)
			{
				log.Warn("Attempted to access installed IIS version information when IIS is not supported on installed OS.");
			}
			// The lock is taken so that the detected OS version is read under the same guard as
			// its writes when formatting the exception message.
			lock (this.syncRoot)
			{
				throw new IisNotSupportedOnInstalledOSException(String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.IisNotSupported, this.operatingSystemVersionDetectedByHeuristic));
			}
		}

		IisVersionNumber iisVersionNumber;

		lock (this.syncRoot)
		{
			// Built once. If any helper throws, the field stays null and the next call tries
			// again.
			if (this.detectedIisVersionInfo == null)
			{
				// Maps the OS version to an IIS version: 5.0 to IIS 5.0, 5.1 to IIS 5.1 (or IIS 6
				// when 64-bit), 5.2 to IIS 6, and any 6.x to IIS 7. Other versions throw.
				switch (this.operatingSystemVersionDetectedByHeuristic.MajorVersion)
				{
					case 5:
						switch (this.operatingSystemVersionDetectedByHeuristic.MinorVersion)
						{
							case 0:
								iisVersionNumber = IisVersionNumber.IIS50;
								break;
							case 1:
								if (this.operatingSystemVersionDetectedByHeuristic.Bitness == 64)
								{
									iisVersionNumber = IisVersionNumber.IIS6;
								}
								else
								{
									iisVersionNumber = IisVersionNumber.IIS51;
								}
								break;
							case 2:
								iisVersionNumber = IisVersionNumber.IIS6;
								break;
							default:
								throw new IisNotSupportedOnInstalledOSException(String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.IisNotSupported, this.operatingSystemVersionDetectedByHeuristic));
						}
						break;
					case 6:
						iisVersionNumber = IisVersionNumber.IIS7;
						break;
					default:
						throw new IisNotSupportedOnInstalledOSException(String.Format(CultureInfo.CurrentCulture, LocalIisInspectorStrings.IisNotSupported, this.operatingSystemVersionDetectedByHeuristic));
				}

				// Arguments are positional: the IIS 6 isolation-mode result, a constant true, the
				// verification result, and the running state from WasJustInstalled. The running
				// checks therefore run twice, once inside IsVerified and once in WasJustInstalled.
				this.detectedIisVersionInfo = new DefaultIisVersionInfo(iisVersionNumber, IsInstalledToTheOSFolderStructureTheOSExpects(iisVersionNumber), true, IsVerified(iisVersionNumber), WasJustInstalled(iisVersionNumber));

				if (log.IsWarnEnabled)
				{
					log.Warn("Successfully detected IIS installation: " + this.detectedIisVersionInfo);
				}
			}

			return this.detectedIisVersionInfo;
		}
	}

	// Life of IIS inspector
	private IIisVersionInfo detectedIisVersionInfo;

	/// <summary>
	/// Gets all possible <see cref="IIisVersionInfo"/> instances that could pertain to a machine
	/// </summary>
	/// <returns>All possible <see cref="IIisVersionInfo"/> instances</returns>
	public override IList<IIisVersionInfo> GetAllPossibleIisVersionInfos()
	{
		lock (this.syncRoot)
		{
			if (listOfAllPossibleIisVersionInfos == null)
			{
				// A C5 array list serves as the IList, and the same cached instance is handed to
				// every caller.
				listOfAllPossibleIisVersionInfos = new C5.ArrayList<IIisVersionInfo>();

				// Five fixed candidates: one per IIS version plus a second IIS 6 entry that
				// differs only in the second constructor argument, the position where
				// GetInstalledIisVersionInfo passes the isolation-mode result.
				listOfAllPossibleIisVersionInfos.Add(new DefaultIisVersionInfo(IisVersionNumber.IIS50, false, false, false, TriState.False));
				listOfAllPossibleIisVersionInfos.Add(new DefaultIisVersionInfo(IisVersionNumber.IIS51, false, false, false, TriState.False));
				listOfAllPossibleIisVersionInfos.Add(new DefaultIisVersionInfo(IisVersionNumber.IIS6, true, false, false, TriState.False));
				listOfAllPossibleIisVersionInfos.Add(new DefaultIisVersionInfo(IisVersionNumber.IIS6, false, false, false, TriState.False));
				listOfAllPossibleIisVersionInfos.Add(new DefaultIisVersionInfo(IisVersionNumber.IIS7, false, false, false, TriState.False));

				// Only a confirmed installation is merged in. Because the list is cached, an
				// Unknown or False answer on the first call leaves the defaults in place for the
				// life of the instance.
				if (IsIisSupportedOnInstalledOS && IsIisInstalled == TriState.True)
				{
					IIisVersionInfo installedIisVersionInfo = GetInstalledIisVersionInfo();

					int listOfPossibleIisVersionInfosCount = listOfAllPossibleIisVersionInfos.Count;
					for (int i = 0; i < listOfPossibleIisVersionInfosCount; i++)
					{
						// The first candidate that the detected info's Equals accepts is replaced
						// by the detected instance itself; if none match, the list keeps only the
						// defaults.
						if (installedIisVersionInfo.Equals(listOfAllPossibleIisVersionInfos[i]))
						{
							listOfAllPossibleIisVersionInfos[i] = installedIisVersionInfo;
							break;
						}
					}
				}
			}

			return listOfAllPossibleIisVersionInfos;
		}
	}

	// Life of IIS inspector
	IList<IIisVersionInfo> listOfAllPossibleIisVersionInfos;

	#endregion

	/// <summary>
	/// Class for a fail-safe WindowsOsVersion, provides a front-end for storing a WindowsOsVersion
	/// on which <see cref="IisInspectorBase.GetInstalledIisVersionInfo"/> exceptions will always be thrown
	/// </summary>
	private class UnknownWindowsOsVersion : WindowsOsVersionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IisSupportInspector.UnknownWindowsOsVersion"/> class.
		/// </summary>
		public UnknownWindowsOsVersion() : base(0, 0, 0, false) { }
	}
}
