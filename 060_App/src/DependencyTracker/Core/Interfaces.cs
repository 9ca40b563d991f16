/*
 * Contracts for projects and the data sources they hold. An IProject carries two IDataSource slots
 * and loads and saves by file name. Concrete source kinds extend IDataSource and are keyed by
 * ProjectType, and ISourceFactory reports whether it handles a ProjectType and creates sources for
 * it. Options are exposed as IOption entries through the untyped IOptionCollection, with
 * IProjectAction grouping the reset, capture and restore steps.
 */
namespace DependencyTracker.Core
{
    internal interface IProjectNameProvider
    {
        IProject CreateDocument();
        string CreateFilePath(IProject project);
    }

    /// <summary>
    /// Extends non-generic IComparable, which Array.Sort and ArrayList.Sort use when no comparer is
    /// given.
    /// </summary>
    internal interface IProject : System.IComparable
    {
        bool IsNewProject { get; }
        string FileName { get; set; }
        System.DateTime LastCompared { get; set; }
        /// <summary>
        /// Clone here is a property returning IProject, while IDataSource.Clone is a method.
        /// </summary>
        IProject Clone { get; }
        IDataSource DataSource1 { get; set; }
        IDataSource DataSource2 { get; set; }

        void Load(string fileName);
        void Save();
    }

    internal interface IOptionsWriter
    {
        void LoadFromFile(string fileName, ISourceFactory factory);
    }

    internal interface ISqlServerSource : IDataSource
    {
        string ServerName { get; set; }
        bool IntegratedSecurity { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
    }

    internal interface IDataSource
    {
        /// <summary>
        /// Ties a source to a ProjectType, the same key that ISourceFactory.IsSupported and Create
        /// take.
        /// </summary>
        ProjectType Type { get; }

        bool IsSameSource(IDataSource other);
        IDataSource Clone();
        string GetDisplayName();
    }

    internal interface IProjectHolder
    {
        IOptionCollection ProjectOptions { get; }
    }

    internal interface IXmlNode
    {
        string ElementName { get; }

        void WriteXml(System.Xml.XmlTextWriter writer);
        void ReadXml(System.Xml.XmlElement element);
    }

    /// <summary>
    /// Lists IDataSource again although ISqlServerSource already extends it, and the repetition
    /// adds no members.
    /// </summary>
    internal interface IDatabaseSource : ISqlServerSource, IDataSource
    {
        string DatabaseName { get; set; }
    }

    internal interface IFileSource : IDataSource
    {
        string FileName { get; set; }
        string FileDialogFilter { get; }
    }

    internal interface IScriptFile : IDataSource
    {
        string FileName { get; set; }
    }

    internal interface IReportFile : IDataSource
    {
        string FileName { get; set; }
    }

    internal interface IFolderSource : IDataSource
    {
        System.Collections.IList Paths { get; }
        string FileDialogFilter { get; }
        bool SupportFiles { get; }
        bool SupportFolders { get; }
    }

    internal interface ISourceFactory
    {
        bool IsSupported(ProjectType type);
        IDataSource Create(ProjectType type);
    }

    /// <summary>
    /// Declares no members of its own, so enumeration yields object and each item needs a cast.
    /// </summary>
    internal interface IOptionCollection : System.Collections.IEnumerable
    {
    }

    internal interface IOption
    {
        string Name { get; }
        bool Value { get; set; }
        bool UnsavedValue { get; set; }
        bool DefaultValue { get; }
        string FriendlyName { get; }
        string HelpText { get; }
        string Category { get; }
        string SubCategory { get; }
    }

    internal interface IProjectAction
    {
        void ResetToDefaults();
        void CaptureValues();
        void RestoreValues();
    }

    internal interface ISyncOptions
    {
        SyncDirection SynchronizationDirection { get; set; }
    }

    /// <summary>
    /// IList already brings in ICollection and IEnumerable, and Current adds a settable IProject on
    /// top of the list.
    /// </summary>
    internal interface IProjectList : System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
    {
        IProject Current { get; set; }
    }
}
