namespace ZalriLio.Compare.CommonUI.Shared.Events
{
    /// <summary>Sent when the main window closes, so services can save their settings.</summary>
    public class ApplicationShuttingDown
    {
    }

    /// <summary>Sent when the filter of the differences grid changes.</summary>
    public class FilterChanged
    {
    }
}
