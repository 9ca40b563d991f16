/// <summary>
/// The report kinds of the /report switch: XML, simple HTML, Excel and interactive HTML (picked by
/// the file's extension or /reporttype). Written from CompareExecutor, its one user.
/// </summary>
internal enum ReportFormat
{
    Xml,
    Html,
    Excel,
    Interactive
}
