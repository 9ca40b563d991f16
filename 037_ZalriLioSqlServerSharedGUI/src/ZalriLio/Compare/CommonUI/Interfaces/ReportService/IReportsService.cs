namespace ZalriLio.Compare.CommonUI.Interfaces.ReportService
{
    /// <summary>The product's reports: the main window names its create-report menu item after it.</summary>
    public interface IReportsService
    {
        string CommandText { get; }
    }
}
