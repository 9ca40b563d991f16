/*
 * Holds the application's shared services, product identity strings, licensing, options and UI
 * objects in one process-wide static registry that other code assigns and reads through
 * properties. Most properties are plain get/set over a static field with no checks, so they return
 * null until something assigns them. A few substitute defaults on read (empty strings, a zero
 * Version, a fresh DefaultHelp) or create their value lazily (TemporaryFileManager,
 * SavedApplicationOptions). Two events notify subscribers with a null sender: one when the current
 * project configuration form is assigned, and one when the controller's project synchronization
 * direction changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.MainForm;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;
using Version = System.Version;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public static class ApplicationConfiguration
    {
        private static ApplicationColors profColors;
        private static IZalriLioImageRepository _imageRepository;
        private static IProjectUtilities _projectUtilities;
        private static IProjectLoader _projectLoader;
        private static ISourceControlIntegration _sourceControlIntegration;
        private static MRU_RecentFilesList _recentProjectsList;
        private static ApplicationOptions _savedApplicationOptions;
        private static SQLToolsLicensing licensingInfo;
        private static IHelp help;
        private static Icon _productIcon;
        private static MainForm.MainForm mainForm;
        private static IController _controller;
        private static IComponentSettings _componentSettings;
        private static String productName;
        private static string productNameWithLicence;
        private static EventHandler syncDirectionChanged;
        private static Version _assemblyVersion;
        private static string privateCopyrightString;
        private static string productDescription;
        private static TemporaryFileManager temporaryFileManager;

        /// <summary>
        /// Backing field for CurrentProjectConfigurationForm; assign through the property, because
        /// only the setter raises ProjectConfigurationFormChanged.
        /// </summary>
        static ProjectConfigurationForm currentProjectConfigurationFormField;

        /// <summary>
        /// MethodImplOptions.Synchronized on static accessors locks on the type, so concurrent
        /// subscribe and unsubscribe calls cannot lose a delegate; raising the event does not take
        /// that lock.
        /// </summary>
        public static event EventHandler SynchronizationDirectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { syncDirectionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { syncDirectionChanged -= value; }
        }

        static EventHandler projectConfigurationFormChangedEventHandler;

        public static event EventHandler ProjectConfigurationFormChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { projectConfigurationFormChangedEventHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { projectConfigurationFormChangedEventHandler -= value; }
        }

        /// <summary>
        /// Carries the controller's project as it was when the event was raised; being internal,
        /// handlers outside this assembly can only see it as plain EventArgs.
        /// </summary>
        internal class ProjectEventArgs : EventArgs
        {
            private readonly IProject project;

            public ProjectEventArgs(IProject project)
            {
                this.project = project;
            }

            public IProject Project
            {
                get { return project; }
            }
        }

        /// <summary>
        /// Created on first read with ProductName as it is at that moment, so a ProductName set
        /// afterwards does not reach the manager; an unset name gives it an empty string.
        /// </summary>
        public static TemporaryFileManager TemporaryFileManager
        {
            get
            {
                if (temporaryFileManager == null)
                    temporaryFileManager = new TemporaryFileManager(ProductName);
                return temporaryFileManager;
            }
        }

        public static bool CanSaveScripts
        {
            // Reads Licensing.Edition, so Licensing must be assigned before this is read; only the
            // Professional and Trial editions return true.
            get { return (Licensing.Edition == Edition.Professional
                || Licensing.Edition == Edition.Trial); }
        }
        public static ProjectConfigurationForm CurrentProjectConfigurationForm
        {
            get
            {
                return currentProjectConfigurationFormField;
            }
            set
            {
                // The field is written before the event is raised so handlers reading
                // CurrentProjectConfigurationForm see the new value; the event fires on every
                // assignment, including null or the same form again.
                currentProjectConfigurationFormField = value;
                if (projectConfigurationFormChangedEventHandler != null)
                    projectConfigurationFormChangedEventHandler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The list instance is created once and the reference is readonly; callers add to or read
        /// from its contents through Disposables.
        /// </summary>
        private static readonly IList<IDisposable> disposables = new List<IDisposable>();

        public static IList<IDisposable> Disposables
        {
            get { return disposables; }
        }

        /// <summary>
        /// Releases the temporary file manager only if a read of TemporaryFileManager has already
        /// created it, so calling this never creates one.
        /// </summary>
        public static void Dispose()
        {
            if (temporaryFileManager != null)
                temporaryFileManager.Dispose();
        }

        public static string ProductDescription
        {
            get { return productDescription; }
            set { productDescription = value; }
        }

        public static string CopyrightText
        {
            set { privateCopyrightString = value; }
            get { return privateCopyrightString; }
        }

        public static void ChangeSynchronizationDirection()
        {
            // The project flips its direction first and the event fires second, so handlers that
            // read the ProjectEventArgs project see the updated direction; Controller and its
            // Project must both be assigned.
            Controller.Project.ChangeSynchronizationDirection();
            FireSynchronizationDirectionChanged();
        }

        /// <summary>
        /// Can be called on its own to notify without changing anything; Controller.Project is only
        /// read when at least one handler is subscribed.
        /// </summary>
        public static void FireSynchronizationDirectionChanged()
        {
            if (syncDirectionChanged != null)
                syncDirectionChanged(null, new ProjectEventArgs(Controller.Project));
        }

        public static string ProductNameWithShortcut
        {
            set { productNameWithLicence = value; }
            get { return productNameWithLicence; }
        }

        public static string ProductName
        {
            // A null name becomes an empty string, so TemporaryFileManager and other readers never
            // receive null from here.
            get { return productName ?? String.Empty; }
            set { productName = value; }
        }

                public static ISourceControlIntegration SourceControlIntegration
        {
            get { return _sourceControlIntegration; }
            set { _sourceControlIntegration = value; }
        }

                public static IComponentSettings ComponentSettings
        {
            get { return (_componentSettings); }
            set { _componentSettings = (value); }
        }

        public static IController Controller
        {
            get { return (_controller); }
            set { _controller = (value); }
        }
        public static Icon ProductIcon
        {
            get { return (_productIcon); }
            set { _productIcon = (value); }
        }       
        public static MainForm.MainForm MainForm
        {
            get { return mainForm; }
            internal set { mainForm = value; }
        }
        public static IHelp Help
        {
            // No help is stored when none was set, so each read returns a new DefaultHelp instance
            // rather than a cached one.
            get { return (help) ?? new DefaultHelp(); }
            set { help = (value); }
        }
        public static SQLToolsLicensing Licensing
        {
            get { return (licensingInfo); }
            set { licensingInfo = (value); }
        }
        public static ApplicationColors Colors
        {
            get { return profColors; }
            set { profColors = value; }
        }
            public static IZalriLioImageRepository ImageRepository
        {
            get { return _imageRepository; }
            set { _imageRepository = value; }
        }
        public static IProjectLoader ProjectLoader
        {
            get { return (_projectLoader); }
            set { _projectLoader = (value); }
        }
                public static IProjectUtilities ProjectUtilities
        {
            get { return (_projectUtilities); }
            set { _projectUtilities = (value); }
        }
                public static MRU_RecentFilesList RecentProjectsList
        {
            get { return (_recentProjectsList); }
            set { _recentProjectsList = (value); }
        }

        private static MRU_RecentFilesList _savedFiles;
        public static MRU_RecentFilesList SavedFilesList
        {
            get { return (_savedFiles); }
            set { _savedFiles = (value); }
        }

                private static string _redirectForSC4Oracle;
        public static string RedirectForSC4Oracle
        {
            // Returns an empty string instead of null while unset; RedirectForSC4MySQL below
            // follows the same rule.
            get { return _redirectForSC4Oracle ?? string.Empty; }
            set { _redirectForSC4Oracle = (value); }
        }
        private static string _redirectForSC4MySql;
        public static string RedirectForSC4MySQL
        {
            get { return _redirectForSC4MySql ?? string.Empty; }
            set { _redirectForSC4MySql = (value); }
        }
        private static string _objectDetailWindowTitle;
        public static string ObjectDetailWindowTitle
        {
            get { return _objectDetailWindowTitle; }
            set { _objectDetailWindowTitle = (value); }
        }
        /// <summary>
        /// Has no setter: the first read creates a default ApplicationOptions, and callers change
        /// that shared instance in place.
        /// </summary>
        public static ApplicationOptions SavedApplicationOptions
        {
            get
            {
                if (_savedApplicationOptions == null)
                    _savedApplicationOptions = new ApplicationOptions();
                return _savedApplicationOptions;
            }
        }
        public static Version AssemblyVersion
        {
            // While unset, each read returns a new Version(), which is 0.0, rather than null.
            get { return _assemblyVersion ?? new Version(); }
            set { _assemblyVersion = (value); }
        }

        public static IDeployNowSettings DeployNowSettings
        {
            get { return _deployNowSettings; }
            set { _deployNowSettings = value; }
        }

        /// <summary>
        /// Backing field for DeployNowSettings, declared after its property.
        /// </summary>
        private static IDeployNowSettings _deployNowSettings;
        /// <summary>
        /// Public mutable field with no property wrapper; it stays null until assigned.
        /// </summary>
        public static InstalledProgram PartnerProgram;
    }
}
