using System.IO;
using System.Xml;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ReportService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The main window's create report command: asks for a file and writes the current
    /// comparison's differences to it with the engine's report writers (072), HTML or Excel by the
    /// file's extension, as the command line's /report does, and XML otherwise.
    /// </summary>
    internal class ReportsService : IReportsService
    {
        private readonly ICurrentProjectService m_CurrentProjectService;
        private readonly IErrorService m_ErrorService;
        private readonly IMainFormHandleService m_MainFormHandle;

        public ReportsService(ICommandService commandService, ICurrentProjectService currentProjectService, IErrorService errorService,
            IMainFormHandleService mainFormHandle)
        {
            m_CurrentProjectService = currentProjectService;
            m_ErrorService = errorService;
            m_MainFormHandle = mainFormHandle;
            commandService[Command.ReportsCreateReport].Executer += CreateReport;
            commandService[Command.ReportsCreateReport].Enabled = true;
        }

        public string CommandText => "Create Report...";

        private void CreateReport()
        {
            if (!(m_CurrentProjectService.ComparisonState is SqlServerComparisonState))
            {
                m_ErrorService.DisplayError("Compare two data sources before creating a report.");
                return;
            }
            using (var dialog = new System.Windows.Forms.SaveFileDialog
                   { Title = "Create report", Filter = "HTML report (*.html)|*.html|Excel report (*.xls)|*.xls|XML report (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(m_MainFormHandle.DialogParent) == System.Windows.Forms.DialogResult.OK)
                    WriteReport(dialog.FileName);
            }
        }

        /// <summary>Every object with differences is reported, ticked or not; a file that can't be written is shown as an error.</summary>
        internal void WriteReport(string fileName)
        {
            var state = (SqlServerComparisonState)m_CurrentProjectService.ComparisonState;
            var project = ((SqlServerProject)state.Project).Project;
            try
            {
                switch (Path.GetExtension(fileName).ToUpperInvariant())
                {
                    case ".HTM":
                    case ".HTML":
                        new SimpleHtmlReport(project, state.Differences, project.ComparisonOptions).RunXslt(false, true, fileName);
                        break;
                    case ".XLS":
                        new ExcelReport(project, state.Differences, project.ComparisonOptions).RunXslt(false, true, fileName);
                        break;
                    default:
                        using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
                            new ReportGenerator(project, state.Differences, project.ComparisonOptions) { Writer = writer, IncludeUnselected = true }.RunXml();
                        break;
                }
            }
            catch (IOException e)
            {
                m_ErrorService.DisplayError(e, "The report could not be written to " + fileName + ".");
            }
        }
    }
}
