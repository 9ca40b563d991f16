/*
 * Serves as the static host of a Windows Forms dependency-diagram application and holds the single
 * current project that every other member reads. Main initialises settings, logging and usage
 * tracking behind a splash screen, parses the command line, then runs the message loop and saves
 * settings when it returns. Project open, new, save and close requests go through
 * ConfirmCloseProject and the Project setter, which raises ProjectChanged, while ProjectReady
 * fires once a project is in place. Warnings and errors are reported to the current project's
 * engine, or queued in archivedMessages while ArchiveMessages is true, and a later flush replays
 * them into the project. WaitCursor and Enabled are nesting counters over the main form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using App.Dependencies;
using App.ProjectDialogs;
using Dependencies;
using DependencyReport;
using DependencyTracker.Core;
using DependencyViewer;
using DevExpress.LookAndFeel;
using ImageResources;
using ZalriLio.DependencyViewer.UI.Forms;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Interface.Contexts;
using ZalriLio.SIPFrameworkShared;
using ZalriLio.Shared.Controls.UI;
using Settings;
using Message = ZalriLio.DependencyViewer.Engine.Message;

[assembly: InternalsVisibleTo("DependencyViewer")]

namespace App.Core
{
	internal class AppHost
	{
		/// <summary>
		/// Private so no instance is made; every member is static.
		/// </summary>
		private AppHost()
		{
		}

		public static DependencyViewerProductLicence DependencyViewerProductLicence { get; private set; }

		internal static string ProductNameAndMajorVersion
		{
			get
			{
				return AppHost.productNameAndMajorVersion;
			}
		}

		public static DependencyTrackerApplicationUsageHelper ApplicationUsageHelper { get; private set; }

		private static void LoadCommandLineParameters(IList<string> commandLine)
		{
			try
			{
				if (commandLine.Count > 0)
				{
					if (commandLine[0].Equals("/context", StringComparison.OrdinalIgnoreCase) && File.Exists(commandLine[1]))
					{
						AppHost.SSMSContext = ContextLoader.DeserialiseFromFile(commandLine[1]);
					}
					else if (commandLine[0].Equals("/switcher", StringComparison.OrdinalIgnoreCase) && commandLine.Count == 2)
					{
						// The "as" cast gives null when the file holds some other kind of
						// ProductContext.
						AppHost.LiveDatabaseProductContext = (ProductContext.DeserializeFromFile(commandLine[1]) as LiveDatabaseProductContext);
					}
					else if (File.Exists(commandLine[0]))
					{
						AppHost.StartupProjectFile = commandLine[0];
					}
				}
			}
			catch
			{
			}
		}

		[STAThread]
		internal static void Main(string[] args)
		{
			// Startup stops here, before any window is shown, when the licence upgrade check
			// returns false.
			if (!ns29.LicenceChecker.UpgradeOldVersion())
			{
				return;
			}
			UserLookAndFeel.Default.UseWindowsXPTheme = true;
			UserLookAndFeel.Default.Style = LookAndFeelStyle.Flat;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			ToolStripManager.RenderMode = ToolStripManagerRenderMode.System;
			AppHost.fileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			AppHost.uiThread = Thread.CurrentThread;
			Application.ThreadException += AppHost.Application_ThreadException;
			Form form = SplashScreen.ShowSplashScreen((Image)ImageResourceAccessor.SplashScreen, ImageResourceAccessor.product, AppHost.ProductName, AppHost.CopyrightText, AppHost.Assembly.GetName().Version);
			LoggingUiProvider loggingUiProvider = new LoggingUiProvider(AppHost.ProductName);
			// Set up before the usage helper and main form are built, and while the splash screen
			// is still up.
			StartupInitializer.InstallDefaultServerLoggingInEnvironmentData();
			AppHost.ApplicationUsageHelper = new DependencyTrackerApplicationUsageHelper();
			AppHost.sourceFactory.SetSupported(ProjectType.SqlServer, true);
			Application.AddMessageFilter(new ZalriLio.SqlServer.SharedGUI.MouseWheelFilter());
			// Settings are loaded before the main form is constructed and saved again after the
			// message loop ends.
			AppHost.Settings.LoadSettings();
			AppHost.MainForm = new DependencyViewerForm(loggingUiProvider);
			// Runs after the main form exists but before it is shown, so the form can see the
			// parsed startup values when it loads.
			AppHost.LoadCommandLineParameters(args);
			form.Close();
			form.Dispose();
			// Built only once the main form exists, because it takes the form as an argument;
			// ConfirmCloseProject relies on this licence being set.
			AppHost.DependencyViewerProductLicence = new DependencyViewerProductLicence(AppHost.MainForm, AppHost.ApplicationUsageHelper);
			AppHost.MainForm.Show();
			// Blocks until the main form closes; the lines after it run only at shutdown.
			Application.Run(AppHost.MainForm);
			AppHost.MainForm.Dispose();
			ServerGroup.Initialize();
			AppHost.ApplicationUsageHelper.Dispose();
			AppHost.Settings.SaveSettings();
		}

		public static DependencyViewerForm MainForm { get; private set; }

		public static IProjectList Projects
		{
			get
			{
				return AppHost.projectList;
			}
		}

		public static IProjectNameProvider ProjectFactory
		{
			get
			{
				return AppHost.fileFilterSettings;
			}
		}

		public static ISourceFactory DataSourceFactory
		{
			get
			{
				return AppHost.sourceFactory;
			}
		}

		public static AppSettings Settings
		{
			get
			{
				return AppHost.settings;
			}
		}

		public static Project2 Project
		{
			get
			{
				return (Project2)AppHost.projectList.Current;
			}
			// Clears the current project and raises ProjectChanged before installing the new one,
			// so a non-null value makes listeners see two events: one with no project and one with
			// the new project. The handler is removed before it is added so that assigning the
			// same project again leaves a single subscription. The wait cursor is raised and
			// lowered in a try/finally so the count stays balanced when a handler throws.
			set
			{
				AppHost.WaitCursor = true;
				try
				{
					AppHost.OnCurrentProjectChanging();
					AppHost.projectList.Current = null;
					if (AppHost.ProjectChanged != null)
					{
						AppHost.ProjectChanged(null, new EventArgs());
					}
					if (value != null)
					{
						AppHost.projectList.Current = value;
						((Project2)AppHost.projectList.Current).Options.OptionsChanged -= new ConnectionEventHandler(AppHost.OnProjectOptionsChanged);
						((Project2)AppHost.projectList.Current).Options.OptionsChanged += new ConnectionEventHandler(AppHost.OnProjectOptionsChanged);
						if (AppHost.ProjectChanged != null)
						{
							AppHost.ProjectChanged(null, new EventArgs());
						}
					}
				}
				finally
				{
					AppHost.WaitCursor = false;
				}
			}
		}

		/// <summary>
		/// A nesting counter, so each true must be matched by a false. Example: true, true, false
		/// leaves the count at 1 and the cursor stays busy. Extra falses stop at zero. The setter
		/// requires MainForm to be set.
		/// </summary>
		public static bool WaitCursor
		{
			get
			{
				return AppHost.waitCursorCount > 0;
			}
			set
			{
				if (value)
				{
					AppHost.waitCursorCount++;
				}
				else
				{
					AppHost.waitCursorCount = Math.Max(0, AppHost.waitCursorCount - 1);
				}
				if (AppHost.waitCursorCount > 0)
				{
					AppHost.MainForm.Cursor = Cursors.WaitCursor;
					return;
				}
				AppHost.MainForm.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The inverse of WaitCursor: each false adds one to disabledCount and each true removes
		/// one, with a floor of zero. The form is re-enabled only when every disable has been
		/// matched; with no main form yet, only the count changes.
		/// </summary>
		public static bool Enabled
		{
			get
			{
				return AppHost.disabledCount <= 0;
			}
			set
			{
				if (!value)
				{
					AppHost.disabledCount++;
				}
				else
				{
					AppHost.disabledCount = Math.Max(0, AppHost.disabledCount - 1);
				}
				if (AppHost.MainForm != null)
				{
					if (AppHost.disabledCount > 0)
					{
						AppHost.MainForm.Enabled = false;
						return;
					}
					AppHost.MainForm.Enabled = true;
				}
			}
		}

		public static bool ArchiveMessages
		{
			get
			{
				return AppHost.archiveMessages;
			}
			set
			{
				AppHost.archiveMessages = value;
			}
		}

		/// <summary>
		/// Gives null when there is no project or any link in the chain is null, because the
		/// NullReferenceException is caught.
		/// </summary>
		public static ZalriLio.DependencyViewer.Engine.Messages Messages
		{
			get
			{
				ZalriLio.DependencyViewer.Engine.Messages result;
				try
				{
					result = AppHost.Project.Diagram.Engine.Messages;
				}
				catch (NullReferenceException)
				{
					result = null;
				}
				return result;
			}
		}

		public static string StartupProjectFile { get; private set; }

		public static ObjectExplorerNodeDescriptorBase SSMSContext { get; private set; }

		internal static LiveDatabaseProductContext LiveDatabaseProductContext { get; private set; }

		public static event System.EventHandler ProjectChanged;

		public static event System.EventHandler ProjectReady;

		/// <summary>
		/// Assigning a project goes through the Project setter, so ProjectChanged fires before
		/// ProjectReady.
		/// </summary>
		public static void OpenProject(Project2 project)
		{
			AppHost.Project = project;
			AppHost.CheckProjectReady();
		}

		public static void NewProject(IWin32Window owner)
		{
			if (!AppHost.ConfirmCloseProject(owner))
			{
				return;
			}
			Project2 project = new Project2();
			// The project is added to the list before it becomes current.
			AppHost.Projects.Add(project);
			AppHost.Project = project;
			AppHost.CheckProjectReady();
		}

		/// <summary>
		/// Prompts only when the project is dirty and the licence allows the product to run;
		/// otherwise the project is closed without asking. Yes saves first and closes only if the
		/// save succeeds, No discards changes, and Cancel returns false and leaves everything open.
		/// When the result is true the project is disposed, Current is cleared, and the project
		/// list is emptied even if there was no project.
		/// </summary>
		public static bool ConfirmCloseProject(IWin32Window owner)
		{
			bool result = true;
			if (AppHost.Project != null)
			{
				if (AppHost.Project.IsDirty && AppHost.DependencyViewerProductLicence.ProductMayRun)
				{
					DialogResult dialogResult = MessageBox.Show(AppHost.MainForm, string.Format(AppHost.resourceStrings["SaveChangesToProjectText"], AppHost.Project.Name), string.Format(AppHost.resourceStrings["SaveChangesToProjectCaption"], AppHost.ApplicationName), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					if (dialogResult == DialogResult.Yes)
					{
						result = AppHost.SaveProject(owner);
					}
					else if (dialogResult == DialogResult.No)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				if (result)
				{
					AppHost.Project.Dispose();
					// Goes through the Project setter, which raises ProjectChanged with no
					// project.
					AppHost.Project = null;
				}
			}
			if (result)
			{
				AppHost.Projects.Clear();
			}
			return result;
		}

		public static void ShowMessage(IWin32Window owner, string message)
		{
			MessageBox.Show(owner, message, AppHost.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Returns true when there is no project, or when the save succeeded. A save that fails
		/// shows an error and returns false. A project with no file name goes through Save As, which
		/// returns false if the dialog is cancelled.
		/// </summary>
		public static bool SaveProject(IWin32Window owner)
		{
			if (AppHost.Project == null)
			{
				return true;
			}
			if (!string.IsNullOrEmpty(AppHost.Project.FileName))
			{
				bool result;
				try
				{
					AppHost.Project.SaveToDisk();
					AppHost.Project.IsDirty = false;
					// The file is added to the recent-files list only after a save that succeeds.
					AppHost.Settings.MRU.Add(AppHost.Project.FileName);
					result = true;
				}
				catch (Exception ex)
				{
					AppHost.ShowOperationError(owner, string.Format(AppHost.resourceStrings["ErrorSavingProject"], ex.Message), ex);
					result = false;
				}
				return result;
			}
			return AppHost.SaveProjectAs(owner);
		}

		/// <summary>
		/// Returns true and the chosen path on OK. On cancel it returns false and sets filename to
		/// an empty string. A null title keeps the dialog's default title.
		/// </summary>
		public static bool ShowSaveFileDialog(IWin32Window owner, string fileExtension, string fileDialogFilter, string title, out string filename)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.CreatePrompt = false;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.DefaultExt = fileExtension;
			saveFileDialog.RestoreDirectory = false;
			saveFileDialog.Filter = fileDialogFilter;
			saveFileDialog.ValidateNames = true;
			if (title != null)
			{
				saveFileDialog.Title = title;
			}
			DialogResult result = saveFileDialog.ShowDialog(owner);
			saveFileDialog.Dispose();
			if (result == DialogResult.OK)
			{
				filename = saveFileDialog.FileName;
				return true;
			}
			filename = string.Empty;
			return false;
		}

		public static bool SaveProjectAs(IWin32Window owner)
		{
			if (AppHost.Project == null)
			{
				return true;
			}
			string filename;
			if (AppHost.ShowSaveFileDialog(owner, AppHost.fileFilterSettings.FileExtension, AppHost.fileFilterSettings.FileDialogFilter, null, out filename))
			{
				// Setting FileName first makes SaveProject take its direct save branch instead of
				// calling back here. The name stays on the project even if that save then fails.
				AppHost.Project.FileName = filename;
				return AppHost.SaveProject(owner);
			}
			return false;
		}

		public static void ExportXml(IWin32Window owner)
		{
			if (AppHost.Project == null)
			{
				return;
			}
			string filename;
			if (AppHost.ShowSaveFileDialog(owner, AppHost.fileFilterSettings.XMLFileExtension, AppHost.fileFilterSettings.XMLFileDialogFilter, AppHost.resourceStrings["Export"], out filename))
			{
				try
				{
					// Opening the file outside the inner try means a failure to create it is still
					// reported through the catch below.
					using (StreamWriter writer = File.CreateText(filename))
					{
						DependencyViewerReport report = new DependencyViewerReport
						{
							IncludeOnlySelected = false
						};
						// Lets the diagram controller veto each object as the report is written.
						report.ReportingObject += new ReportHandler(AppHost.XmlWriter_ReportingObject);
						report.WriteText(AppHost.Project.Diagram.Engine, writer);
						writer.Close();
					}
				}
				catch (Exception ex)
				{
					AppHost.ShowOperationError(owner, string.Format(AppHost.resourceStrings["ErrorExportingXML"], ex.Message), ex);
				}
			}
		}

		public static void ExportImage(IWin32Window owner)
		{
			if (AppHost.Project == null)
			{
				return;
			}
			string filename;
			if (AppHost.ShowSaveFileDialog(owner, AppHost.fileFilterSettings.ImageFileExtension, AppHost.fileFilterSettings.ImageFileDialogFilter, AppHost.resourceStrings["Export"], out filename))
			{
				try
				{
					// Chosen by extension, ignoring case: "diagram.EMF" is written as EMF, and
					// anything else, such as "diagram.jpg", is written as PNG.
					if (filename.ToLower().EndsWith(".emf"))
					{
						AppHost.Project.Diagram.Controller.GraphPanel.SaveCompleteToFile(filename, ImageFormat.Emf);
					}
					else
					{
						AppHost.Project.Diagram.Controller.GraphPanel.SaveCompleteToFile(filename, ImageFormat.Png);
					}
				}
				catch (Exception ex)
				{
					AppHost.ShowOperationError(owner, string.Format(AppHost.resourceStrings["ErrorExportingImage"], ex.Message), ex);
				}
			}
		}

		public static void ExportPdf(IWin32Window owner, AppHost.ExportOptions exportOptions)
		{
			if (AppHost.Project == null)
			{
				return;
			}
			string filename;
			if (AppHost.ShowSaveFileDialog(owner, AppHost.fileFilterSettings.PdfFileExtension, AppHost.fileFilterSettings.PdfFileDialogFilter, AppHost.resourceStrings["Export"], out filename))
			{
				try
				{
					// Each flag is tested on its own. Example: BothOptions (3) & FirstOption (1)
					// is 1, so the first argument is true, and 3 & 2 is 2, so the second is also
					// true.
					new GraphDependsPdfExporter().Export(filename, (exportOptions & AppHost.ExportOptions.FirstOption) == AppHost.ExportOptions.FirstOption, (exportOptions & AppHost.ExportOptions.SecondOption) == AppHost.ExportOptions.SecondOption);
				}
				catch (Exception ex)
				{
					AppHost.ShowOperationError(owner, string.Format(AppHost.resourceStrings["ErrorExportingPDF"], ex.Message), ex);
				}
			}
		}

		public static void PrintDiagram(IWin32Window owner)
		{
			if (AppHost.Project == null)
			{
				return;
			}
			// The shared ProjectPrintData is passed in, so layout changes made in the dialog carry
			// over to later prints.
			using (PrintForm printForm = new PrintForm(AppHost.ProjectPrintData))
			if (printForm.ShowDialog() == DialogResult.OK && printForm.Document != null)
			{
				try
				{
					printForm.Document.Print();
				}
				catch (InvalidPrinterException ex)
				{
					AppHost.ShowPrintError(ex);
				}
				catch (Win32Exception ex2)
				{
					AppHost.ShowPrintError(ex2);
				}
				catch (ExternalException)
				{
					AppHost.ShowPrintError(new Exception("Unknown error. The operation may have been canceled."));
				}
				catch (Exception ex3)
				{
					AppHost.ShowPrintError(ex3);
				}
			}
		}

		/// <summary>
		/// Created lazily on first use and then kept for the rest of the session.
		/// </summary>
		internal static PageLayout ProjectPrintData
		{
			get
			{
				if (AppHost.projectPrintData == null)
				{
					AppHost.projectPrintData = new PageLayout();
				}
				return AppHost.projectPrintData;
			}
		}

		public static bool ShowOpenProjectDialog(IWin32Window owner)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.CheckFileExists = true;
				openFileDialog.DefaultExt = AppHost.fileFilterSettings.FileExtension;
				openFileDialog.Filter = AppHost.fileFilterSettings.FileDialogFilter;
				openFileDialog.ValidateNames = true;
				if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
				{
					return AppHost.LoadProject(owner, openFileDialog.FileName);
				}
			}
			return false;
		}

		/// <summary>
		/// Messages raised while loading are held back and then flushed into the new project in the
		/// finally block. That flush also runs when the user cancels or loading fails, and it
		/// reports to whatever project is current at that point, or stays queued when there is none.
		/// </summary>
		public static bool LoadProject(IWin32Window owner, string filename)
		{
			// Archiving is switched on before the close prompt, so messages raised while the old
			// project closes and the new file loads are queued.
			try
			{
				AppHost.ArchiveMessages = true;
				if (!AppHost.ConfirmCloseProject(owner))
				{
					return false;
				}
				Project2 project = new Project2();
				// If this throws a ProjectException, the project is never added to the list or
				// made current.
				project.LoadFromFile(filename, AppHost.sourceFactory);
				AppHost.Projects.Add(project);
				AppHost.Project = project;
				AppHost.Settings.MRU.Add(AppHost.Project.FileName);
				AppHost.CheckProjectReady();
				return true;
			}
			catch (ProjectException ex)
			{
				MessageBox.Show(owner, string.Format(AppHost.resourceStrings["ErrorLoadingProject"], ex.Message), AppHost.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			finally
			{
				AppHost.ArchiveMessages = false;
				if (AppHost.Project != null)
				{
					AppHost.FlushDeferredMessages();
				}
			}
		}

		public static void ReloadProject()
		{
			// Reassigns the same project, which raises ProjectChanged twice and then ProjectReady,
			// so listeners rebuild their view. With no current project, only the empty change is
			// raised.
			AppHost.OpenProject(AppHost.Project);
		}

		public static Assembly Assembly
		{
			get
			{
				return System.Reflection.Assembly.GetExecutingAssembly();
			}
		}

		public static string ApplicationName
		{
			get
			{
				return AppHost.resourceStrings["Name"];
			}
		}

		public static string VersionText
		{
			get
			{
				return string.Format("{0} {1}.{2}.{3}.{4}", new object[]
				{
					AppHost.ProductName,
					AppHost.MajorVersion,
					AppHost.MinorVersion,
					AppHost.BuildVersion,
					AppHost.PrivateVersion
				});
			}
		}

		public static string CopyrightText
		{
			get
			{
				return AppHost.fileVersionInfo.LegalCopyright;
			}
		}

		public static string DefaultNamespace
		{
			get
			{
				return AppHost.DefaultNamespaceName;
			}
		}

		/// <summary>
		/// Example: "Icons" becomes "ZalriLio.DependencyViewer.UI.Icons".
		/// </summary>
		public static string QualifyResourceName(string suffix)
		{
			return AppHost.DefaultNamespace + "." + suffix;
		}

		/// <summary>
		/// Example: ("Dialogs", "Icons") gives DefaultNamespace + ".Dialogs.Icons".
		/// </summary>
		public static string QualifyNestedResourceName(string infix, string suffix)
		{
			return string.Concat(new string[]
			{
				AppHost.DefaultNamespace,
				".",
				infix,
				".",
				suffix
			});
		}

		public static ResourceManager GetResourceManager(string name)
		{
			// Example: name "Main" looks up "ZalriLio.DependencyViewer.UI.Main_Resources" in this
			// assembly.
			return new ResourceManager(AppHost.QualifyResourceName(name + "_Resources"), AppHost.Assembly);
		}

		public static ResourceStrings CreateResourceStrings(string context)
		{
			return new ResourceStrings(context);
		}

		public static ImageResources2 Images
		{
			get
			{
				return AppHost.images;
			}
		}

		public static TextFormats StringFormats
		{
			get
			{
				return AppHost.stringFormats;
			}
		}

		public static FontCache Fonts
		{
			get
			{
				return AppHost.fonts;
			}
		}

		public static ToggleStates.HelpProvider Help
		{
			get
			{
				return AppHost.help;
			}
		}

		public static string ProductName
		{
			get
			{
				return "SQL Dependency Tracker";
			}
		}

		public static int MajorVersion
		{
			get
			{
				return AppHost.fileVersionInfo.FileMajorPart;
			}
		}

		internal static string LoggingRegistryLocation
		{
			get
			{
				// The key path ends with the major version and then "Logging", so version 3 and
				// version 4 read different keys.
				return string.Format("Software\\ZalriLio\\SQL Dependency Viewer {0}\\Logging", AppHost.MajorVersion);
			}
		}

		public static int MinorVersion
		{
			get
			{
				return AppHost.fileVersionInfo.FileMinorPart;
			}
		}

		public static int BuildVersion
		{
			get
			{
				return AppHost.fileVersionInfo.FileBuildPart;
			}
		}

		public static int PrivateVersion
		{
			get
			{
				return AppHost.fileVersionInfo.FilePrivatePart;
			}
		}

		/// <summary>
		/// With a main form, Invoke runs the dialog on the UI thread, owned by the main form, and
		/// blocks the caller until it closes. Before the main form exists, the dialog is shown
		/// without an owner on the calling thread.
		/// </summary>
		public static void ShowUnhandledError(Exception ex, string message = null)
		{
			AppHost.ErrorFormInvoker invoker = new AppHost.ErrorFormInvoker();
			invoker.Form = new BadJujuForm(ex, message);
			if (AppHost.MainForm != null)
			{
				AppHost.MainForm.Invoke(new MethodInvoker(invoker.ShowOnMainWindow));
				return;
			}
			invoker.Form.ShowDialog();
		}

		public static void ShowPrintError(Exception exception)
		{
			MessageBox.Show(string.Format(AppHost.resourceStrings["ErrorPrinting"], exception.Message), AppHost.resourceStrings["ErrorPrintingCaption"], MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Context and text are trimmed first. The lock is shared with AddErrorMessage and
		/// FlushDeferredMessages so a flush cannot interleave with an add. When messages are not
		/// archived and there is no project, the NullReferenceException is caught and the message
		/// is dropped.
		/// </summary>
		public static void AddWarningMessage(string context, string text, Exception exception)
		{
			try
			{
				lock (AppHost.archivedMessages)
				{
					Message value = new Message(MessageCategory.Custom1, MessageSeverity.Warning, AppHost.Trim(context), AppHost.Trim(text), exception);
					if (AppHost.ArchiveMessages)
					{
						AppHost.archivedMessages.Add(value);
					}
					else
					{
						AppHost.Project.Diagram.Engine.Messages.Report(value);
					}
				}
			}
			catch (NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Works the same way as AddWarningMessage, but the message is raised with NonCriticalError
		/// severity.
		/// </summary>
		public static void AddErrorMessage(string context, string text, Exception exception)
		{
			try
			{
				lock (AppHost.archivedMessages)
				{
					Message value = new Message(MessageCategory.Custom1, MessageSeverity.NonCriticalError, AppHost.Trim(context), AppHost.Trim(text), exception);
					if (AppHost.ArchiveMessages)
					{
						AppHost.archivedMessages.Add(value);
					}
					else
					{
						AppHost.Project.Diagram.Engine.Messages.Report(value);
					}
				}
			}
			catch (NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Needs a current project; LoadProject checks for one before calling. Messages are
		/// replayed in the order they were added, and the queue is emptied.
		/// </summary>
		public static void FlushDeferredMessages()
		{
			lock (AppHost.archivedMessages)
			{
				foreach (Message value in AppHost.archivedMessages)
				{
					AppHost.Project.Diagram.Engine.Messages.Report(value);
				}
				AppHost.archivedMessages.Clear();
			}
		}

		/// <summary>
		/// A wrapper whose Object is null is reported as None instead of its own type.
		/// </summary>
		public static DependencyViewerObjectType GetObjectType(IDependencyObject graphObject)
		{
			if (graphObject.Object != null)
			{
				return graphObject.ObjectType;
			}
			return DependencyViewerObjectType.None;
		}

		/// <summary>
		/// Falls back to the label for None when the wrapper holds no object.
		/// </summary>
		public static string GetObjectTypeName(IDependencyObject graphObject)
		{
			if (graphObject.Object != null)
			{
				return graphObject.ObjectTypeString;
			}
			return ObjectTypeLabels.GetDependencyViewerLabel(DependencyViewerObjectType.None);
		}

		/// <summary>
		/// Meaningful only after Main has recorded uiThread; before that it compares against null.
		/// </summary>
		public static bool IsUiThread()
		{
			return Thread.CurrentThread == AppHost.uiThread;
		}

		internal static void OnProjectOptionsChanged(object sender, OptionsChangedEventArgs e)
		{
		}

		private static void CheckProjectReady()
		{
			// Fires only when there is a project, so clearing the project never raises
			// ProjectReady.
			if (AppHost.Project != null && AppHost.ProjectReady != null)
			{
				AppHost.ProjectReady(null, new EventArgs());
			}
		}

		private static void OnCurrentProjectChanging()
		{
			AppHost.CheckWriteAccess();
		}

		private static void CheckWriteAccess()
		{
		}

		private static void ShowOperationError(IWin32Window owner, string message, Exception exception)
		{
			MessageBox.Show(owner, message, AppHost.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Objects for which the controller's ShowObject returns false are marked cancelled for the
		/// report.
		/// </summary>
		private static void XmlWriter_ReportingObject(object sender, ObjectReportingEventArgs e)
		{
			if (!AppHost.Project.Diagram.Controller.ShowObject(e.Object))
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Any exception raised while showing the error dialog is swallowed so the handler itself
		/// never throws.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			try
			{
				AppHost.ShowUnhandledError(e.Exception, null);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Strips carriage returns, newlines, tabs and spaces from both ends, and null stays null.
		/// Example: "  Disk full\r\n" becomes "Disk full".
		/// </summary>
		private static string Trim(string text)
		{
			if (text == null)
			{
				return null;
			}
			char[] array = new char[]
			{
				'\r',
				'\n',
				'\t',
				' '
			};
			int num = text.IndexOfAny(array);
			int num2 = text.IndexOfAny(array);
			if (num != -1 || num2 != -1)
			{
				text = text.Trim(array);
			}
			return text;
		}

		private const string DefaultNamespaceName = "ZalriLio.DependencyViewer.UI";

		private static readonly ProjectList projectList = new ProjectList();

		private static readonly FileFilterSettings fileFilterSettings = new FileFilterSettings();

		private static readonly SourceFactory sourceFactory = new SourceFactory();

		/// <summary>
		/// Static field initialisers such as this one run when the class is first used, before
		/// Main's body starts, so they cannot depend on anything Main sets up.
		/// </summary>
		private static readonly ResourceStrings resourceStrings = AppHost.CreateResourceStrings("UI");

		private static FileVersionInfo fileVersionInfo;

		private static int waitCursorCount;

		private static int disabledCount;

		private static Thread uiThread;

		/// <summary>
		/// Queue of messages held while ArchiveMessages is true. It also serves as the lock object
		/// for adding and flushing messages.
		/// </summary>
		private static readonly ArrayList archivedMessages = new ArrayList();

		private static PageLayout projectPrintData;

		/// <summary>
		/// Taken from the assembly version, whereas MajorVersion reads the file version, so the two
		/// numbers can differ.
		/// </summary>
		private static readonly string productNameAndMajorVersion = string.Format("SQL Dependency Tracker {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major);

		private static bool archiveMessages;

		private static readonly AppSettings settings = new AppSettings();

		private static readonly ImageResources2 images = ImageResources2.FromAssembly(AppHost.Assembly);

		private static readonly TextFormats stringFormats = new TextFormats();

		private static readonly FontCache fonts = new FontCache();

		private static readonly ToggleStates.HelpProvider help = new ToggleStates.HelpProvider();

		/// <summary>
		/// Holds the error form so a parameterless MethodInvoker can show it on the UI thread.
		/// </summary>
		private sealed class ErrorFormInvoker
		{
			internal void ShowOnMainWindow()
			{
				this.Form.ShowDialog(AppHost.MainForm);
			}

			public BadJujuForm Form;
		}

		/// <summary>
		/// Bit flags for ExportPdf; BothOptions is the bitwise OR of the other two.
		/// </summary>
		[Flags]
		public enum ExportOptions
		{
			FirstOption = 1,
			SecondOption = 2,
			BothOptions = 3
		}
	}
}
