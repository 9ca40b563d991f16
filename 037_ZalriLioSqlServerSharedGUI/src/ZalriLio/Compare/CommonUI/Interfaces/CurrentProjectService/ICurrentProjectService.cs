using System.Drawing;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService
{
    public enum DataSourceSide
    {
        Left,
        Right,
        /// <summary>Neither side: a scratch view model, as when the connection dialog swaps the sides.</summary>
        Temp
    }

    /// <summary>Sizes of the data source icons, in pixels.</summary>
    public enum DataSourceImageSize
    {
        Small16,
        Regular32,
        Regular48,

        Size16 = Small16,
        Sixteen = Small16,
        Size32 = Regular32
    }

    /// <summary>Sizes of the direction arrow, in pixels.</summary>
    public enum ArrowImageSize
    {
        Regular16,
        Regular20,
        Regular32,
        Regular48,
        Regular96,

        Small = Regular16,
        Large = Regular32
    }

    /// <summary>One side of the current comparison, as its header shows it.</summary>
    public interface IComparisonSource
    {
        /// <summary>SummaryLineOne and SummaryLineTwo on one line.</summary>
        string Summary { get; }

        string SummaryLineOne { get; }

        string SummaryLineTwo { get; }

        /// <summary>The source's name as used in default file names.</summary>
        string NameForFiles { get; }

        Image GetDataSourceImage(DataSourceImageSize imageSize, Color color);

        Image GetDataSourceImage(DataSourceImageSize imageSize);

        Image GetDataSourceTitleImage(DataSourceImageSize imageSize);
    }

    /// <summary>The project open in the main window, its comparison results and its commands.</summary>
    public interface ICurrentProjectService
    {
        SynchronizationDirection SynchronizationDirection { get; }

        IComparisonSource LeftComparisonSource { get; }

        IComparisonSource RightComparisonSource { get; }

        Image GetArrowImage(ArrowImageSize imageSize);

        IComparisonState ComparisonState { get; }

        ICommand SwitchSynchronizationDirection { get; }

        ICommand RefreshComparison { get; }

        ICommand ShowSynchronizationWizard { get; }

        ICommand ToggleFilterPanelVisibility { get; }

        bool IsCurrentProject { get; }

        IProject CurrentProject { get; }

        bool IncludeIdenticalRecords { get; set; }

        bool IgnoreWhiteSpace { get; set; }

        bool CaseSensitive { get; set; }

        void LoadProjectComparisonResults(IComparisonState comparisonState);

        void CloseProject();

        void UpdateProject(IProject newProject);

        bool CanDeploy();
    }
}
