/*
 * Keeps the application's shared state in static members: the main window, the cached licence,
 * recent-item lists, temporary files, cached service names and objects parked between sessions.
 * Persistent values go through ProfilerUtilities.ReadSetting and WriteSetting under fixed setting
 * names. The static constructor loads the recent lists from settings and pushes the file entries
 * into the main window's menu. The Add methods change the in-memory arrays, and SaveRecentLists
 * must be called to persist them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.IIS;
using LicenseType = ZalriLio.Profiler.Transfer.LicenseType;

/// <summary>
/// Stores static data between sessions.
/// </summary>
internal sealed class AppSettings
{
	#region Fields (16) 

	/// <summary>
	/// Field initializers run in textual order before the static constructor body, so this window
	/// exists when the constructor calls UpdateRecentFilesMenu.
	/// </summary>
	private static MainForm _mainForm = new MainForm();
	private static Licence _licence;

	/// <summary>
	/// Two slots each for project files and report files, and twenty for applications; loading and
	/// saving loop over these lengths, so resizing an array changes how many numbered settings are
	/// read and written.
	/// </summary>
	private static string[] _sRecentFile = new string[2];
	private static string[] _sRecentFile2 = new string[2];
	/// <summary>
	/// Holds several kinds of target in one list, told apart by prefix: "app:", "webdev:",
	/// "complusclient:", or a URL starting with "http".
	/// </summary>
	private static string[] _sRecentApplication = new string[20];

	private static ArrayList _sTempFiles = new ArrayList();
	private static List<string> _sServiceNames = null;
	private static object _savedState;
	private static object _savedTarget;
	private static object _savedSession;
	private static string _licenceKey;
	private static string _licenceName;
	private static object _savedOptions;
	private static object _savedFilter;
	private static Hashtable _guidSummary = new Hashtable();
	private static ParameterHostListener _activeProfile;

	#endregion Fields 

	#region Constructors (1) 

	static AppSettings()
	{
		LoadRecentFileList();
		UpdateRecentFilesMenu();
		// Caches the licence at type load; CurrentLicence reloads it only if it is still null.
		_licence = Licence.GetLicence(5, "ANTS Profiler", 3, 0);
	}

	#endregion Constructors 

	#region Properties (22) 

	public static LicenseType CurrentLicenseType
	{
		get
		{
			// Checks run in order: an unactivated licence with an incomplete trial is Evaluation;
			// an activated "professional" or "standard" edition maps to that type; anything else,
			// such as an activated licence with another edition, is Expired.
			if (!CurrentLicence.Activated && CurrentLicence.TrialStatus == TrialStatus.Incomplete)
				return LicenseType.Evaluation;
			if (CurrentLicence.Edition == "professional" && CurrentLicence.Activated)
				return LicenseType.Professional;
			if (CurrentLicence.Edition == "standard" && CurrentLicence.Activated)
				return LicenseType.Standard;
			return LicenseType.Expired;
		}
	}

	public static MainForm MainWindow
	{
		get { return _mainForm; }
	}

	public static Licence CurrentLicence
	{
		get
		{
			if (_licence == null)
				_licence = Licence.GetLicence(5, "ANTS Profiler", 3, 0);
			return _licence;
		}
	}

	public static object SavedSession
	{
		get { return _savedSession; }
		set { _savedSession = value; }
	}

	public static object SavedState
	{
		get { return _savedState; }
		set { _savedState = value; }
	}

	public static object SavedFilter
	{
		get { return _savedFilter; }
		set { _savedFilter = value; }
	}

	public static object SavedOptions
	{
		get { return _savedOptions; }
		set { _savedOptions = value; }
	}

	public static object SavedTarget
	{
		get { return _savedTarget; }
		set { _savedTarget = value; }
	}

	public static string LicenceKey
	{
		get { return _licenceKey; }
		set { _licenceKey = value; }
	}

	public static string LicenceName
	{
		get { return _licenceName; }
		set { _licenceName = value; }
	}

	public static string ProjectDirectory
	{
		get { return (string)ProfilerUtilities.ReadSetting("Project directory", ""); }
		set { ProfilerUtilities.WriteSetting("Project directory", value); }
	}

	public static string ResultsDirectory
	{
		get { return (string)ProfilerUtilities.ReadSetting("Results directory", ""); }
		set { ProfilerUtilities.WriteSetting("Results directory", value); }
	}

	public static FormWindowState InitialWindowState
	{
		get
		{
			FormWindowState state = (FormWindowState)ProfilerUtilities.ReadSetting("Initial window state", FormWindowState.Maximized);
			// A window saved while minimized reopens as Normal rather than minimized.
			if (state == FormWindowState.Minimized)
			{
				state = FormWindowState.Normal;
			}
			return state;
		}
		set { ProfilerUtilities.WriteSetting("Initial window state", (int)value); }
	}

	public static Point InitialWindowLocation
	{
		get
		{
			Point location = new Point();
			location.X = (int)ProfilerUtilities.ReadSetting("Initial window x", 0);
			location.Y = (int)ProfilerUtilities.ReadSetting("Initial window y", 0);
			// Negative coordinates are clamped, so a saved position of (-8, -8) reads back as (0,
			// 0).
			if (location.X < 0)
			{
				location.X = 0;
			}
			if (location.Y < 0)
			{
				location.Y = 0;
			}
			return location;
		}
		set
		{
			ProfilerUtilities.WriteSetting("Initial window x", value.X);
			ProfilerUtilities.WriteSetting("Initial window y", value.Y);
		}
	}

	public static Size InitialWindowSize
	{
		get
		{
			Size size = new Size();
			size.Width = (int)ProfilerUtilities.ReadSetting("Initial window width", 640);
			size.Height = (int)ProfilerUtilities.ReadSetting("Initial window height", 480);
			// Sizes below 640x480 are raised to it, so a saved 500x300 reads back as 640x480.
			if (size.Width < 640)
			{
				size.Width = 640;
			}
			if (size.Height < 480)
			{
				size.Height = 480;
			}
			return size;
		}
		set
		{
			ProfilerUtilities.WriteSetting("Initial window width", value.Width);
			ProfilerUtilities.WriteSetting("Initial window height", value.Height);
		}
	}

	public static List<string> RecentApplications
	{
		get
		{
			List<string> list = new List<string>();
			foreach (string entry in _sRecentApplication)
			{
				// The prefix is stripped, so "app:C:\tool.exe" yields "C:\tool.exe"; URL entries
				// below keep their full text.
				if (entry != null && entry.StartsWith("app:"))
				{
					list.Add(entry.Substring("app:".Length));
				}
			}
			return list;
		}
	}

	public static List<string> RecentUrls
	{
		get
		{
			List<string> list = new List<string>();
			foreach (string entry in _sRecentApplication)
			{
				if (entry != null && entry.StartsWith("http"))
				{
					list.Add(entry);
				}
			}
			return list;
		}
	}

	public static List<string> RecentWebDevServers
	{
		get
		{
			List<string> list = new List<string>();
			foreach (string entry in _sRecentApplication)
			{
				if (entry != null && entry.StartsWith("webdev:"))
				{
					list.Add(entry.Substring("webdev:".Length));
				}
			}
			return list;
		}
	}

	public static List<string> RecentComPlusClients
	{
		get
		{
			List<string> list = new List<string>();
			foreach (string entry in _sRecentApplication)
			{
				if (entry != null && entry.StartsWith("complusclient:"))
				{
					list.Add(entry.Substring("complusclient:".Length));
				}
			}
			return list;
		}
	}

	public static ParameterHostListener ActiveProfile
	{
		get { return _activeProfile; }
		set { _activeProfile = value; }
	}

	#endregion Properties 

	#region Methods (18) 

	internal static void CheckLicenceIfTrial()
	{
		if (!CurrentLicence.Activated)
		{
			// Shown modally, so the caller is blocked until the user closes the dialog.
			using (var trialDialog = new TrialDialog())
			{
				trialDialog.ShowDialog();
				trialDialog.Dispose();
			}
		}
	}

	public static void RefreshLicence()
	{
		// Replaces the cached licence so CurrentLicence and CurrentLicenseType reflect a new
		// activation or edition.
		_licence = Licence.GetLicence(5, "ANTS Profiler", 3, 0);
	}

	/// <summary>
	/// Clears only the five parked objects; the licence key, licence name and ActiveProfile keep
	/// their values.
	/// </summary>
	public static void ClearSavedState()
	{
		_savedSession = null;
		_savedState = null;
		_savedFilter = null;
		_savedOptions = null;
		_savedTarget = null;
	}

	public static GuidCacheEntry GetOrCreateGuidEntry(Guid guid)
	{
		// The Hashtable indexer yields null for a missing key, so each guid gets one entry on
		// first request and later calls return that same instance.
		if (_guidSummary[guid] == null)
			_guidSummary[guid] = new GuidCacheEntry();
		return (GuidCacheEntry)_guidSummary[guid];
	}

	private static void LoadRecentFileList()
	{
		for (int i = 0; i < _sRecentFile.Length; i++)
		{
			// Missing settings default to "", so empty slots load as empty strings, which the menu
			// update skips.
			_sRecentFile[i] = (string)ProfilerUtilities.ReadSetting("Recent file " + i, "");
		}
		for (int i = 0; i < _sRecentFile2.Length; i++)
		{
			_sRecentFile2[i] = (string)ProfilerUtilities.ReadSetting("Recent report file " + i, "");
		}
		for (int i = 0; i < _sRecentApplication.Length; i++)
		{
			_sRecentApplication[i] = (string)ProfilerUtilities.ReadSetting("Recent application " + i, "");
		}
	}

	public static void SaveDockingLayout(System.Xml.XmlDocument xmlDockingLayout)
	{
		var sw = new StringWriter();
		xmlDockingLayout.Save(sw);

		string layout = sw.ToString();

		ProfilerUtilities.WriteSetting("DockingLayout", layout);
		// The version number is stored with the layout so LoadDockingLayout can reject layouts
		// saved under another version.
		ProfilerUtilities.WriteSetting("DockingLayoutVersion", 4);
	}

	public static System.Xml.XmlDocument LoadDockingLayout()
	{
		int version = (int)ProfilerUtilities.ReadSetting("DockingLayoutVersion", -1);
		// A missing version reads as -1 and fails this check, so a null result means there is no
		// usable layout: none saved, another version, or XML that fails to parse.
		if (version != 4)
		{
			return null;
		}

		object layout = ProfilerUtilities.ReadSetting("DockingLayout", null);
		if (layout == null)
		{
			return null;
		}

		try
		{
			string layoutString = (string)layout;

			System.Xml.XmlDocument docLayout = new System.Xml.XmlDocument();
			docLayout.LoadXml(layoutString);

			return docLayout;
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static void SaveLastProject()
	{
		// write project file
		byte[] projectFile = ProfilerUtilities.SerializeToBytes(ProfilerState.GetInstance().Project);
		// Stores the current project, serialized to bytes, in a single setting.
		ProfilerUtilities.WriteSetting("Last project", projectFile);
	}

	public static void SaveRecentLists()
	{
		for (int i = 0; i < _sRecentFile.Length; i++)
		{
			// Null slots are written as "", matching the default used when loading.
			ProfilerUtilities.WriteSetting("Recent file " + i, _sRecentFile[i] == null ? "" : _sRecentFile[i]);
		}
		for (int i = 0; i < _sRecentFile2.Length; i++)
		{
			ProfilerUtilities.WriteSetting("Recent report file " + i, _sRecentFile2[i] == null ? "" : _sRecentFile2[i]);
		}
		for (int i = 0; i < _sRecentApplication.Length; i++)
		{
			ProfilerUtilities.WriteSetting("Recent application " + i, _sRecentApplication[i] == null ? "" : _sRecentApplication[i]);
		}
	}

	public static void AddRecentFile(string file)
	{
		// The array is passed by ref, so AddToRecentList may replace it; the menu is then rebuilt
		// from the updated arrays.
		ProfilerUtilities.AddToRecentList(file, ref _sRecentFile);
		UpdateRecentFilesMenu();
	}

	public static void AddRecentReportFile(string file)
	{
		ProfilerUtilities.AddToRecentList(file, ref _sRecentFile2);
		UpdateRecentFilesMenu();
	}

	public static void AddRecentApplication(string application)
	{
		// The menu is not refreshed here because UpdateRecentFilesMenu reads only the two file
		// arrays.
		ProfilerUtilities.AddToRecentList(application, ref _sRecentApplication);
	}

	private static void UpdateRecentFilesMenu()
	{
		ArrayList files = new ArrayList();
		foreach (string file in _sRecentFile)
		{
			if (file != null && file.Length != 0)
			{
				files.Add(file);
			}
		}

		ArrayList reportFiles = new ArrayList();
		foreach (string file in _sRecentFile2)
		{
			if (file != null && file.Length != 0)
			{
				reportFiles.Add(file);
			}
		}
		// Project files come first, then report files, with blank slots dropped; for example,
		// ["a.prj", ""] and ["r.rpt", "s.rpt"] give a.prj, r.rpt, s.rpt.
		files.AddRange(reportFiles);
		MainWindow.UpdateRecentFiles(files);
	}

	public static void TrackTempFile(string file)
	{
		// Locked because both adding and deleting go through this list, so each runs alone against
		// it.
		lock (_sTempFiles)
		{
			_sTempFiles.Add(file);
		}
	}

	public static void DeleteTempFiles()
	{
		lock (_sTempFiles)
		{
			foreach (string file in _sTempFiles)
			{
				try
				{
					// A file that cannot be deleted is skipped, and the list is still cleared
					// below, so it is no longer tracked.
					File.Delete(file);
				}
				catch
				{
				}
			}
			_sTempFiles.Clear();
		}
	}

	public static List<string> GetServiceNames(bool refresh)
	{
		// The list is built on the first call or when refresh is true; otherwise the cached list
		// is returned as is, and callers share that instance.
		if (refresh | _sServiceNames == null)
		{
			ServiceController[] services = ServiceController.GetServices();
			List<string> names = new List<string>();
			string imagePath, serviceName;
			foreach (ServiceController service in services)
			{
				serviceName = service.ServiceName;
				// The non-short-circuit & means TryGetServiceImagePath is called for every
				// service; a name is kept only when an image path is found and it is not the one
				// name excluded here.
				if (ProfilerUtilities.TryGetServiceImagePath(serviceName, out imagePath) & serviceName != "ANTSProfiler")
				{
					names.Add(service.ServiceName);
				}
			}
			names.Sort();
			_sServiceNames = names;
		}
		return _sServiceNames;
	}

	public static List<string> GetMetaBaseUrls(bool reparse)
	{
		if (reparse)
		{
			MetaBaseStore.Singleton.Parse();
		}
		List<string> urls = new List<string>();
		// Copies the store's URLs into a new list, so changing the result leaves UrlList
		// untouched.
		urls.AddRange(MetaBaseStore.Singleton.UrlList);
		return urls;
	}

	/// <summary>
	/// The sites of IIS 7 and later (application host configuration), one address a binding.
	/// </summary>
	public static List<string> GetApplicationHostUrls()
	{
		List<string> urls = new List<string>();
		try
		{
			foreach (Site site in IISUtilities.GetInstance(IISVersion.IIS7).GetSites())
				foreach (SiteBinding binding in site.Bindings)
					urls.Add(string.Format("{0}://{1}:{2}/", binding.Protocol, binding.HostName.Length == 0 ? "localhost" : binding.HostName, binding.Port));
		}
		catch (Exception ex)
		{
			// Any failure is logged, and the URLs gathered before it are still returned.
			Logger.WriteLine("UI - IIS sites could not be listed: " + ex.Message);
		}
		return urls;
	}

	public static Version GetFrameworkVersion(string url)
	{
		try
		{
			return MetaBaseStore.Singleton.GetFrameworkVersion(url);
		}
		catch
		{
			// Any failure to find the URL's framework version falls back to the most recent
			// version known to the store.
			return MetaBaseStore.Singleton.GetMostRecentFrameworkVersion();
		}
	}

	#endregion Methods 
}
