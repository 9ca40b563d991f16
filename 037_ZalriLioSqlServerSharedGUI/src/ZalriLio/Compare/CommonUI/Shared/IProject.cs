using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>A comparison project as the screens see it: its file and its unsaved state.</summary>
    public interface IProject
    {
        string FileName { get; set; }

        bool IsDirty { get; }

        bool IsSsmsTempProject { get; }

        SynchronizationDirection SynchronizationDirection { get; set; }

        ZalriLio.Shared.SQL.IDataSource LeftDataSource { get; }

        ZalriLio.Shared.SQL.IDataSource RightDataSource { get; }

        /// <summary>True when either side is a live database.</summary>
        bool HasLiveDataSource { get; }

        /// <summary>Against the project as it was last compared.</summary>
        NeedsRecomparison NeedsRecomparison { get; }

        /// <summary>True until the project has been saved to a file.</summary>
        bool IsNewProject();

        void SetNotDirty();

        /// <summary>Records that the project has just been compared.</summary>
        void SetCompared();

        IProject Clone();
    }

    /// <summary>The results of one comparison run, and the project that was compared.</summary>
    public interface IComparisonState
    {
        IProject Project { get; }
    }
}
