using System.IO;
using System.Xml;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;

internal partial class CompareExecutor
{
    /// <summary>
    /// Writes the /report file in the format that its extension, or /reporttype, gives: XML
    /// itself, the others through their stylesheets. /includeIdentical reports identical objects
    /// too; a file that can't be written ends the run with the input/output exit code.
    /// </summary>
    public void WriteReport()
    {
        string reportFile = GetParameters()["report"] as string;
        if (reportFile == null)
            return;
        bool includeIdenticals = GetParameters()["includeIdentical"] != null;
        try
        {
            switch (GetReportType(reportFile))
            {
                case ReportFormat.Html:
                    new SimpleHtmlReport(Project, differences, Project.ComparisonOptions).RunXslt(includeIdenticals, false, reportFile);
                    break;
                case ReportFormat.Excel:
                    new ExcelReport(Project, differences, Project.ComparisonOptions).RunXslt(includeIdenticals, false, reportFile);
                    break;
                case ReportFormat.Interactive:
                    new InteractiveReport(Project, differences, Project.ComparisonOptions).RunXslt(includeIdenticals, false, reportFile);
                    break;
                default:
                    using (XmlWriter writer = XmlWriter.Create(reportFile, new XmlWriterSettings { Indent = true }))
                        new ReportGenerator(Project, differences, Project.ComparisonOptions) { Writer = writer, IncludeIdenticals = includeIdenticals }.RunXml();
                    break;
            }
        }
        catch (IOException e)
        {
            FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_EXISTS, e);
        }
    }
}
